// Stand-in for Unity's Input: the mouse button, mouse position and touches, set by the host through SetMouse/SetTouches.
namespace UnityEngine
{
    public static class Input
    {
        private static bool s_MouseDown;
        private static Vector3 s_MousePosition;
        private static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition => s_MousePosition;
        public static int touchCount => s_Touches.Length;

        /// <summary>Only the primary (left) button 0 is ever down here.</summary>
        public static bool GetMouseButton(int button) => button == 0 && s_MouseDown;

        public static Touch GetTouch(int index) => s_Touches[index];

        /// <summary>For the host: the primary button state and the pointer position in screen pixels.</summary>
        public static void SetMouse(bool down, Vector3 position)
        {
            s_MouseDown = down;
            s_MousePosition = position;
        }

        /// <summary>For the host: the fingers now on the screen (none when called without arguments).</summary>
        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches ?? new Touch[0];
        }
    }
}
