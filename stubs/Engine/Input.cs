// Stand-in for UnityEngine's Time and Input (keys, mouse, axes, joysticks, touches) and their enums.
using System.Collections.Generic;

namespace UnityEngine
{
    /// Each frame is a fixed 1/30 s step times timeScale; realtimeSinceStartup advances 1/30 s regardless.
    public static class Time
    {
        internal const double Step = 1.0 / 30.0;
        internal static double now, real;
        static float scale = 1f, delta = (float)Step;

        public static float deltaTime { get { return delta; } }
        public static float time { get { return (float)now; } }
        public static float realtimeSinceStartup { get { return (float)real; } }
        public static float timeScale { get { return scale; } set { scale = value; } }

        internal static void Advance()
        {
            delta = (float)(Step * scale);
            now += Step * scale;
            real += Step;
        }

        internal static void Reset() { now = real = 0; scale = 1f; delta = (float)Step; }
    }

    /// <summary>
    /// Only some of Unity's key codes, with Unity's numbers; JoystickButton8 is absent.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27, Space = 32, P = 112, R = 114, S = 115, T = 116, U = 117,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, F4 = 285, LeftControl = 306, LeftAlt = 308,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton9 = 339
    }

    /// <summary>
    /// Only three phases, and Stationary and Ended are 1 and 2 here, whereas Unity's TouchPhase
    /// also has Moved (1) and Canceled, with Stationary 2 and Ended 3.
    /// </summary>
    public enum TouchPhase { Began, Stationary, Ended }

    public struct Touch
    {
        public TouchPhase phase { get; }
        public Vector2 position { get; }
    }

    /// Keys and mouse buttons are held from the frame after the driver presses them; Down/Up last exactly one frame.
    public static class Input
    {
        internal sealed class Buttons<T>
        {
            internal readonly HashSet<T> held = new HashSet<T>(), down = new HashSet<T>(), up = new HashSet<T>(),
                pressed = new HashSet<T>(), released = new HashSet<T>();

            internal void Advance()
            {
                down.Clear(); up.Clear();
                foreach (T k in pressed) if (held.Add(k)) down.Add(k);
                foreach (T k in released) if (held.Remove(k)) up.Add(k);
                pressed.Clear(); released.Clear();
            }

            internal void Clear() { held.Clear(); down.Clear(); up.Clear(); pressed.Clear(); released.Clear(); }
        }

        internal static readonly Buttons<KeyCode> keys = new Buttons<KeyCode>();
        internal static readonly Buttons<int> mouse = new Buttons<int>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Vector3 mousePos;

        public static bool GetKey(KeyCode key) { return keys.held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keys.up.Contains(key); }
        public static bool GetMouseButton(int button) { return mouse.held.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return mouse.down.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return mouse.up.Contains(button); }
        public static Vector3 mousePosition { get { return mousePos; } }
        /// <summary>
        /// An axis name that was never set reads 0, whereas Unity throws an exception for an axis
        /// that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static string[] GetJoystickNames() { return EngineDriver.JoystickNames; }

        /// No touch screen: always empty.
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        internal static void Advance() { keys.Advance(); mouse.Advance(); }
        internal static void Reset() { keys.Clear(); mouse.Clear(); axes.Clear(); mousePos = Vector3.zero; }
    }
}
