// Stand-in for UnityEngine.Input (Unity engine): touches, the mouse (which follows the first touch,
// as Unity simulates it on a phone), keys, acceleration and the gyroscope, all set by the host
// through EngineHost for each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum TouchType { Direct, Indirect, Stylus }

    /// <summary>
    /// Holds only some of Unity's key codes, with the same numbers as Unity's; the rest of Unity's
    /// keys cannot be named here.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadMultiply = 268, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323, Mouse1 = 324
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
        public float pressure { get; set; }
        public float maximumPossiblePressure { get; set; }
        public float radius { get; set; }
        public float radiusVariance { get; set; }
        public float altitudeAngle { get; set; }
        public float azimuthAngle { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; set; } = Quaternion.identity;
        public Vector3 rotationRate { get; set; }
        public Vector3 gravity { get; set; } = Input.Gravity;
        public Vector3 userAcceleration { get; set; }
    }

    public static class Input
    {
        internal static Touch[] Touches = new Touch[0];
        internal static readonly HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        private static Vector3 _mousePosition;
        private static bool _mouseHeld, _mouseDown;

        // The device lies face up: gravity pulls along its -z.
        internal static readonly Vector3 Gravity = new Vector3(0f, 0f, -1f);

        public static Gyroscope gyro { get; internal set; } = new Gyroscope();
        public static Vector3 acceleration { get; internal set; } = Gravity;

        public static Touch[] touches
        {
            get { return (Touch[])Touches.Clone(); }
        }

        public static int touchCount
        {
            get { return Touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return Touches[index];
        }

        public static Vector3 mousePosition
        {
            get { return _mousePosition; }
        }

        /// <summary>
        /// Only button 0 can report a press here, and it follows the first touch; Unity also
        /// reports buttons 1 and 2 from a real mouse.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && _mouseDown;
        }

        public static bool GetKey(KeyCode key)
        {
            return KeysHeld.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return KeysDown.Contains(key);
        }

        public static bool anyKeyDown
        {
            get { return KeysDown.Count > 0 || _mouseDown; }
        }

        // Sets this frame's touches; the mouse follows the first of them.
        internal static void SetFrame(Touch[] frameTouches)
        {
            Touches = frameTouches;
            bool wasHeld = _mouseHeld;
            if (frameTouches.Length > 0)
            {
                var first = frameTouches[0];
                _mousePosition = first.position;
                _mouseHeld = first.phase != TouchPhase.Ended && first.phase != TouchPhase.Canceled;
            }
            else
            {
                _mouseHeld = false;
            }
            _mouseDown = _mouseHeld && !wasHeld;
        }

        internal static void Reset()
        {
            Touches = new Touch[0];
            KeysHeld.Clear();
            KeysDown.Clear();
            _mousePosition = Vector3.zero;
            _mouseHeld = _mouseDown = false;
            gyro = new Gyroscope();
            acceleration = Gravity;
        }
    }
}
