// Stand-in for the game engine (UnityEngine): Sprite, a part of a texture as data
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect };
        }
    }
}
