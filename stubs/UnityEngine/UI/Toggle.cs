// Stand-in for the game engine (UnityEngine.UI): Toggle; setting isOn fires onValueChanged when it changes and switches off the others of its group
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        // Toggles that are enabled and active; a group's members are found among them.
        internal static readonly List<Toggle> live = new List<Toggle>();

        [SerializeField] bool m_IsOn;
        public ToggleGroup group;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && group != null)
                    foreach (var t in live.ToArray())
                        if (t != this && t.group == group) t.isOn = false;
                onValueChanged.Invoke(value);
            }
        }

        void OnEnable() { live.Add(this); }
        void OnDisable() { live.Remove(this); }
        void OnDestroy() { live.Remove(this); }
    }
}
