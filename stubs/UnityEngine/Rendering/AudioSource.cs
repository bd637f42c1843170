// Stand-in for the game engine (UnityEngine): AudioSource, a sound player's settings (no sound is made)
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
    }
}
