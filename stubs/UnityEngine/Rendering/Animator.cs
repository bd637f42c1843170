// Stand-in for the game engine (UnityEngine): Animator; Play records the state by layer, and a state lasts 0 s
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [System.NonSerialized] Dictionary<int, string> states;

        // None by default, so every state has no clip and lasts 0 s.
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (states == null) states = new Dictionary<int, string>();
            states[layer < 0 ? 0 : layer] = stateName;
        }

        // For the host and tests: the state last played on a layer, or null.
        public string GetPlayedState(int layer)
        {
            string s = null;
            states?.TryGetValue(layer, out s);
            return s;
        }
    }
}
