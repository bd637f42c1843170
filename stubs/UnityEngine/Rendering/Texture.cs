// Stand-in for the game engine (UnityEngine): Texture, an image's size (no pixels are drawn)
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }
}
