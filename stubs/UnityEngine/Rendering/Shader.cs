// Stand-in for the game engine (UnityEngine): Shader, known by its name only
namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }
}
