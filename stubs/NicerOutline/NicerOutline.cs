// Stand-in for the UI extensions plug-in (UnityEngine.UI.Extensions): NicerOutline, a text outline (its colour as data)
namespace UnityEngine.UI.Extensions
{
    public class NicerOutline : MonoBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }
}
