// Stand-in for the analytics SDK (Umeng): GA, writes level starts and finishes to the log
using UnityEngine;

namespace Umeng
{
    public static class GA
    {
        public static void StartLevel(string level)
        {
            Debug.Log("[analytics] level start " + level);
        }

        public static void FinishLevel(string level)
        {
            Debug.Log("[analytics] level finish " + level);
        }
    }
}
