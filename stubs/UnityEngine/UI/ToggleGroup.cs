// Stand-in for the game engine (UnityEngine.UI): ToggleGroup, of whose toggles one is on
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class ToggleGroup : MonoBehaviour
    {
        public IEnumerable<Toggle> ActiveToggles() { return Toggle.live.Where(t => t.group == this && t.isOn).ToList(); }
    }
}
