// Stand-in for Unity's UnityEngine.Input: mouse, touch and typed-text state, set by the host through EngineHost; as
// Unity simulates the mouse with touches by default, the first touch is also the left mouse button and its position.
namespace UnityEngine
{
    public static class Input
    {
        internal static bool[] mouseButtons = new bool[2];

        /// <summary>Pixels, y up from the bottom of the screen.</summary>
        public static Vector3 mousePosition { get; internal set; }

        /// <summary>The characters typed this frame.</summary>
        public static string inputString { get; internal set; } = "";

        public static Touch[] touches { get; internal set; } = new Touch[0];

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static bool GetMouseButton(int button)
        {
            return button >= 0 && button < mouseButtons.Length && mouseButtons[button];
        }
    }
}
