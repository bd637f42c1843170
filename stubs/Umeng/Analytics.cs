// Stand-in for the analytics SDK (Umeng): Analytics, writes each event with its parameters to the log
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void Event(string eventId)
        {
            Debug.Log("[analytics] " + eventId);
        }

        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            Debug.Log("[analytics] " + eventId + " " + string.Join(", ", attributes.Select(a => a.Key + "=" + a.Value)));
        }
    }
}
