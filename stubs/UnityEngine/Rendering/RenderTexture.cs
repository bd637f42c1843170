// Stand-in for the game engine (UnityEngine): RenderTexture, a camera's target (nothing is rendered into it)
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }
}
