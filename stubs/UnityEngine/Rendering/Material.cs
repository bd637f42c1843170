// Stand-in for the game engine (UnityEngine): Material, colour and main texture as data
namespace UnityEngine
{
    public class Material : Object
    {
        internal Renderer owner;

        public Color color = Color.white;
        public Texture mainTexture;

        public Material(Shader shader) { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
        }

    }
}
