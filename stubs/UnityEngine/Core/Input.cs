// Stand-in for the game engine (UnityEngine): Input, the mouse state the host sets
namespace UnityEngine
{
    public enum KeyCode { None }

    public static class Input
    {
        static readonly bool[] held = new bool[3], up = new bool[3];

        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButtonUp(int button) { return up[button]; }

        // Presses or releases a button; Up holds until the end of the next frame.
        internal static void SetButton(int button, bool pressed)
        {
            if (!pressed && held[button]) up[button] = true;
            held[button] = pressed;
        }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) up[i] = false;
        }
    }
}
