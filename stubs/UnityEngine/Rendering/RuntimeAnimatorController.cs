// Stand-in for the game engine (UnityEngine): RuntimeAnimatorController, the clips an Animator can play
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }
}
