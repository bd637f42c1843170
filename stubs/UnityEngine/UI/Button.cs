// Stand-in for the game engine (UnityEngine.UI): Button; a host "clicks" it with button.onClick.Invoke()
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }
}
