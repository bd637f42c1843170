// Stand-in for the game engine (UnityEngine): Camera, one fixed screen-to-world mapping (100 pixels a unit, centred)
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                var cams = FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                return cams.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? cams.FirstOrDefault();
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3((p.x - 360f) / 100f, (p.y - 640f) / 100f, p.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(p.x * 100f + 360f, p.y * 100f + 640f, p.z); }

        public void Render() { }
    }
}
