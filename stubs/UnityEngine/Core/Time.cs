// Stand-in for the game engine (UnityEngine): Time, a frame clock of fixed 1/30 s frames stepped by the host
namespace UnityEngine
{
    public static class Time
    {
        const float FrameSeconds = 1f / 30f;
        internal static double clock;

        public static int frameCount { get; private set; }
        public static float deltaTime { get { return FrameSeconds; } }
        public static float time { get { return (float)clock; } }
        public static float realtimeSinceStartup { get { return (float)clock; } }

        internal static void Advance()
        {
            frameCount++;
            clock += FrameSeconds;
        }
    }
}
