// Stand-in for the game engine (UnityEngine): AnimationClip, a clip's length in seconds (nothing is animated)
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
    }
}
