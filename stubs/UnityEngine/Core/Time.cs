// Stand-in for the game engine (UnityEngine): Time, a frame clock of fixed 1/30 s frames stepped by the host
namespace UnityEngine
{
    public static class Time
    {
        public const float FrameSeconds = 1f / 30f;
        internal static double clock, realClock;

        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get { return FrameSeconds * timeScale; } }
        public static float unscaledDeltaTime { get { return FrameSeconds; } }
        public static float time { get { return (float)clock; } }
        public static float unscaledTime { get { return (float)realClock; } }
        public static float realtimeSinceStartup { get { return (float)realClock; } }

        internal static void Advance()
        {
            frameCount++;
            clock += FrameSeconds * timeScale;
            realClock += FrameSeconds;
        }
    }
}
