// Stand-in for the game engine (UnityEngine.UI): VerticalLayoutGroup, a column layout (no layout is computed)
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : MonoBehaviour
    {
    }
}
