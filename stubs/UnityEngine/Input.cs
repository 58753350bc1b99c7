// Stand-in for UnityEngine.Input, a device: nothing is pressed unless the host or a test says so through
// Input.PressKey (stand-in only): the key is down for the next frame and comes up on the frame after.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        /// <summary>Stand-in only: presses a key for the next frame, as a device would.</summary>
        public static void PressKey(KeyCode key) { queued.Add(key); }

        internal static void BeginFrame()
        {
            up.Clear();
            up.UnionWith(held);
            up.ExceptWith(queued);
            held.Clear();
            down.Clear();
            down.UnionWith(queued);
            held.UnionWith(queued);
            queued.Clear();
        }

        internal static void Reset() { queued.Clear(); down.Clear(); held.Clear(); up.Clear(); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        /// <summary>
        /// This stub lets a host or test set the pointer position; in Unity mousePosition is
        /// read-only and follows the device.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds."); }

        static KeyCode[] ButtonKeys(string buttonName)
        {
            switch (buttonName)
            {
                case "Fire1": return new[] { KeyCode.LeftControl, KeyCode.Mouse0 };
                case "Fire2": return new[] { KeyCode.LeftAlt, KeyCode.Mouse1 };
                case "Fire3": return new[] { KeyCode.LeftShift, KeyCode.Mouse2 };
                case "Jump": return new[] { KeyCode.Space };
                case "Submit": return new[] { KeyCode.Return };
                case "Cancel": return new[] { KeyCode.Escape };
                default: throw new System.ArgumentException("Input Button " + buttonName + " is not setup.");
            }
        }

        public static bool GetButtonDown(string buttonName) { foreach (var k in ButtonKeys(buttonName)) if (GetKeyDown(k)) return true; return false; }
        public static bool GetButtonUp(string buttonName) { foreach (var k in ButtonKeys(buttonName)) if (GetKeyUp(k)) return true; return false; }

        /// <summary>
        /// Here GetAxis gives the same raw -1, 0 or 1 as GetAxisRaw, unlike Unity, which smooths
        /// the value over frames by the axis's sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1f : 0f);
                default: throw new System.ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }
    }
}
