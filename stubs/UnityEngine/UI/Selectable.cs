// Stand-in for the game engine (UnityEngine.UI): Selectable, the base of UI controls that can be switched off
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }
}
