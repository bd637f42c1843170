// Stand-in for the game engine (UnityEngine): MeshRenderer, the renderer of a mesh
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
