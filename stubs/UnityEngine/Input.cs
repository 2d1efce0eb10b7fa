// Stand-in for UnityEngine.Input, fed by the host program (pointer position, mouse buttons and
// the wheel; a press is "Down" for one frame), Sprite (a named placeholder) and Resources.
namespace UnityEngine
{
    public static class Input
    {
        private static readonly bool[] held = new bool[3], down = new bool[3];
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;

        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        /// <summary>"Mouse ScrollWheel" is the wheel's delta times 0.1, as in Unity's default input settings.</summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? mouseScrollDelta.y * 0.1f : 0;

        public static void SetMouseButton(int button, bool pressed)
        {
            if (held[button] == pressed) return;
            held[button] = pressed;
            if (pressed) down[button] = true;
        }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) down[i] = false;
            mouseScrollDelta = Vector2.zero;
        }
    }

    public class Sprite : Object { }
}

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's Resources: the host program hands in the loader of its assets.</summary>
    public static class Resources
    {
        public static System.Func<System.Type, string, Object> Loader;
        public static T Load<T>(string path) where T : Object => Loader?.Invoke(typeof(T), path) as T;
    }
}
