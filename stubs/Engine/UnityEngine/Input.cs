// Stand-in for UnityEngine's Input, Touch, TouchPhase and KeyCode. The host sets the state with
// SetButton, SetKey, SetMouse, SetTouch and ClearTouches; a press or release shows for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only Escape is defined here, with Unity's value of 27; Unity's KeyCode lists the full
        /// set of keys and mouse buttons.
        /// </summary>
        Escape = 27
    }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> pressed = new HashSet<string>();
        static readonly HashSet<string> released = new HashSet<string>();
        static readonly List<Touch> touches = new List<Touch>();

        public static Vector3 mousePosition { get; private set; }

        static void Set(string name, bool down)
        {
            if (down ? held.Add(name) : held.Remove(name))
            {
                (down ? pressed : released).Add(name);
            }
        }

        public static void SetButton(string name, bool down)
        {
            Set("button " + name, down);
        }

        public static void SetKey(KeyCode key, bool down)
        {
            Set("key " + key, down);
        }

        public static void SetMouse(float x, float y, int button, bool down)
        {
            mousePosition = new Vector3(x, y, 0);
            Set("mouse " + button, down);
        }

        public static void SetTouch(int fingerId, float x, float y, TouchPhase phase)
        {
            touches.RemoveAll(t => t.fingerId == fingerId);
            touches.Add(new Touch { fingerId = fingerId, position = new Vector2(x, y), phase = phase });
            // As on a device (Input.simulateMouseWithTouches), the first finger also drives the mouse.
            if (fingerId == 0)
            {
                SetMouse(x, y, 0, phase != TouchPhase.Ended && phase != TouchPhase.Canceled);
            }
        }

        public static void ClearTouches()
        {
            touches.Clear();
        }

        /// <summary>
        /// Any name is accepted here, and a button that was never set reads false, while Unity
        /// throws an ArgumentException for a button that is not set up in the input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return pressed.Contains("button " + buttonName); }
        public static bool GetButtonUp(string buttonName) { return released.Contains("button " + buttonName); }
        public static bool GetKeyUp(KeyCode key) { return released.Contains("key " + key); }
        public static bool GetMouseButtonDown(int button) { return pressed.Contains("mouse " + button); }

        public static int touchCount { get { return touches.Count; } }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        // After a frame, a began or moved touch rests, and an ended or canceled one is gone.
        internal static void EndFrame()
        {
            pressed.Clear();
            released.Clear();
            touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touches.Count; i++)
            {
                Touch t = touches[i];
                t.phase = TouchPhase.Stationary;
                touches[i] = t;
            }
        }

        internal static void Reset()
        {
            held.Clear();
            EndFrame();
            touches.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
