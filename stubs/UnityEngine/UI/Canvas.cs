// Stand-in for the game engine (UnityEngine): Canvas, the root of a UI tree and its camera
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }
}
