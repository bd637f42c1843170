// Stand-in for the game engine (UnityEngine): ParticleSystem, whose Play is only recorded
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            isPlaying = true;
            if (withChildren)
                foreach (var p in GetComponentsInChildren<ParticleSystem>())
                    p.isPlaying = true;
        }
    }
}
