// Stand-in for the game engine (UnityEngine.Events): UnityEvent<T0>, listeners called with one argument
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> list;
        List<UnityAction<T0>> calls { get { return list ?? (list = new List<UnityAction<T0>>()); } }

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}
