// Stand-in for the game engine (UnityEngine.Events): UnityEvent, listeners called without arguments
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> list;
        List<UnityAction> calls { get { return list ?? (list = new List<UnityAction>()); } }

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.RemoveAll(c => c.Equals(call)); }
        public void RemoveAllListeners() { calls.Clear(); }
        /// <summary>
        /// Calls only AddListener listeners; Unity also calls Inspector-set ones.
        /// </summary>
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }
}
