// Stand-in for the game engine (UnityEngine.UI): GridLayoutGroup, the cell size of a grid layout (no layout is computed)
namespace UnityEngine.UI
{
    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
    }
}
