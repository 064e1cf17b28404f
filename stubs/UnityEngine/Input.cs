// Stand-in for Unity's Input and Camera: the host sets the mouse and the buttons; a press, a
// release and a button are seen in one frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static bool mouseDown, mouseUp;
        static readonly HashSet<string> buttonsDown = new HashSet<string>();

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);

        /// <summary>Host hook: moves the mouse to a screen point; a press or a release is seen in
        /// the next frame.</summary>
        public static void SetMouse(Vector3 screenPoint, bool press, bool release)
        {
            mousePosition = screenPoint;
            mouseDown |= press;
            mouseUp |= release;
        }

        /// <summary>Host hook: the button is down for the next frame.</summary>
        public static void PressButton(string buttonName) => buttonsDown.Add(buttonName);

        internal static void EndFrame()
        {
            mouseDown = mouseUp = false;
            buttonsDown.Clear();
        }
    }

    /// <summary>An orthographic camera on a fixed 1920x1080 screen.</summary>
    public class Camera : Behaviour
    {
        public const float screenWidth = 1920f, screenHeight = 1080f;
        public float orthographicSize = 5f;

        public static Camera main => System.Array.Find(Object.FindObjectsOfType<Camera>(), c => c.enabled);

        float UnitsPerPixel => 2f * orthographicSize / screenHeight;

        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            transform.position + new Vector3(p.x - screenWidth / 2f, p.y - screenHeight / 2f, 0f) * UnitsPerPixel;

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = (p - transform.position) * (1f / UnitsPerPixel);
            return new Vector3(d.x + screenWidth / 2f, d.y + screenHeight / 2f, 0f);
        }
    }
}
