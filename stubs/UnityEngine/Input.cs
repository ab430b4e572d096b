// Engine stand-in: Input (touches, mouse, keys), fed by a host or a test; nothing pressed by default.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32
    }

    /// <summary>
    /// The game reads input here; a host or a test feeds it with SetTouches, SetMouse, SetKey and
    /// SetAxis. The player loop calls NextFrame at the start of each frame, which is what the
    /// Down/Up answers and the ageing of touches are measured against.
    /// </summary>
    public static class Input
    {
        private const int MouseButtonCount = 3;

        private static Touch[] s_Touches = new Touch[0];
        private static bool s_TouchesSetThisFrame;

        private static Vector3 s_MousePosition;
        private static readonly bool[] s_MouseButtons = new bool[MouseButtonCount];
        private static readonly bool[] s_MouseButtonsAtFrameStart = new bool[MouseButtonCount];
        private static readonly bool[] s_MouseButtonsLastFrame = new bool[MouseButtonCount];

        private static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_KeysAtFrameStart = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_KeysLastFrame = new HashSet<KeyCode>();

        private static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        // The device the game is built for is a phone: touch, no mouse. A host may change either.
        public static bool touchSupported { get; set; } = true;

        public static bool mousePresent { get; set; } = false;

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])s_Touches.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Length)
            {
                throw new ArgumentException("Index out of bounds.");
            }

            return s_Touches[index];
        }

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        public static bool GetMouseButton(int button)
        {
            CheckButton(button);
            return s_MouseButtons[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            CheckButton(button);
            return s_MouseButtons[button] && !s_MouseButtonsLastFrame[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            CheckButton(button);
            return !s_MouseButtons[button] && s_MouseButtonsLastFrame[button];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Keys.Contains(key) && !s_KeysLastFrame.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            float value;
            return s_Axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        /// <summary>
        /// The touches on the screen from now on, with the phases the host gives them. At each later
        /// frame that brings no new SetTouches, Ended and Canceled touches are lifted and Began and
        /// Moved ones become Stationary.
        /// </summary>
        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
            s_TouchesSetThisFrame = true;
        }

        /// <summary>
        /// The mouse position and whether the left button is held.
        /// </summary>
        public static void SetMouse(Vector3 position, bool button0)
        {
            s_MousePosition = position;
            s_MouseButtons[0] = button0;
        }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
            {
                s_Keys.Add(key);
            }
            else
            {
                s_Keys.Remove(key);
            }
        }

        /// <summary>
        /// The value GetAxis answers for axisName (e.g. "Mouse ScrollWheel") until changed.
        /// </summary>
        public static void SetAxis(string axisName, float value)
        {
            s_Axes[axisName] = value;
        }

        /// <summary>
        /// Called by the player loop at the start of each frame. A button or key is Down in a frame
        /// when held now but not in the previous frame, and Up the other way round.
        /// </summary>
        public static void NextFrame()
        {
            Array.Copy(s_MouseButtonsAtFrameStart, s_MouseButtonsLastFrame, MouseButtonCount);
            Array.Copy(s_MouseButtons, s_MouseButtonsAtFrameStart, MouseButtonCount);

            s_KeysLastFrame = s_KeysAtFrameStart;
            s_KeysAtFrameStart = new HashSet<KeyCode>(s_Keys);

            if (!s_TouchesSetThisFrame)
            {
                List<Touch> aged = new List<Touch>();
                foreach (Touch touch in s_Touches)
                {
                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        continue;
                    }

                    Touch held = touch;
                    held.phase = TouchPhase.Stationary;
                    aged.Add(held);
                }

                s_Touches = aged.ToArray();
            }

            s_TouchesSetThisFrame = false;
        }

        private static void CheckButton(int button)
        {
            if (button < 0 || button >= MouseButtonCount)
            {
                throw new ArgumentException("Invalid mouse button index.");
            }
        }
    }
}
