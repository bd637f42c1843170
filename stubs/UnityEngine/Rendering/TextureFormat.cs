// Stand-in for the game engine (UnityEngine): TextureFormat, the pixel layout of a texture
namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3 }
}
