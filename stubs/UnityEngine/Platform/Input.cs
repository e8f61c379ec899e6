// Stand-in for UnityEngine.Input and UnityEngine.Touch (Unity engine): input state that the host (a test) sets
// through the stand-in's own methods (PressKey, ReleaseKey, SetMouse, SetScroll, TypeText, PressButton,
// ReleaseButton, SetAxis, SetAcceleration, SetTouches). "Down"/"Up" flags, typed text and the scroll delta last for
// the frame being run and are cleared at EngineHost.FrameEnded; then Began/Moved touches become Stationary and
// Ended/Canceled touches are removed, as a device that stops moving would report them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static partial class Input
    {
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly HashSet<string> buttonsHeld = new HashSet<string>(), buttonsDown = new HashSet<string>(), buttonsUp = new HashSet<string>();
        static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static List<Touch> touchList = new List<Touch>();
        static string typed = "";

        static Input()
        {
            EngineHost.FrameEnded += EndFrame;
            EngineHost.Resetting += Clear;
        }

        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get; private set; }
        public static Vector3 acceleration { get; private set; }
        public static string inputString => typed;
        public static bool mousePresent => !Application.isMobilePlatform;
        public static bool touchSupported => Application.isMobilePlatform;
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool anyKey => keysHeld.Count > 0 || buttonsHeld.Count > 0 || mouseHeld.Any(b => b);
        public static bool anyKeyDown => keysDown.Count > 0 || buttonsDown.Count > 0 || mouseDown.Any(b => b) || typed.Length > 0;

        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        public static bool GetMouseButton(int button) => button >= 0 && button < 3 && mouseHeld[button];
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && mouseDown[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && mouseUp[button];

        /// <summary>
        /// An axis never set gives 0 here, while Unity throws an ArgumentException for an axis
        /// missing from the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        /// <summary>
        /// Returns exactly the value given to SetAxis, the same as GetAxis; in Unity the raw value
        /// skips the smoothing that GetAxis applies.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        /// <summary>
        /// A button never pressed gives false here, while Unity throws an ArgumentException for a
        /// button name missing from the Input Manager.
        /// </summary>
        public static bool GetButton(string buttonName) => buttonsHeld.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => buttonsUp.Contains(buttonName);

        public static int touchCount => touchList.Count;
        public static Touch[] touches => touchList.ToArray();
        public static Touch GetTouch(int index) => touchList[index];

        // The stand-in's own API: the host sets the input state.

        public static void PressKey(KeyCode key)
        {
            if (keysHeld.Add(key)) keysDown.Add(key);
        }

        public static void ReleaseKey(KeyCode key)
        {
            if (keysHeld.Remove(key)) keysUp.Add(key);
        }

        public static void PressButton(string buttonName)
        {
            if (buttonsHeld.Add(buttonName)) buttonsDown.Add(buttonName);
        }

        public static void ReleaseButton(string buttonName)
        {
            if (buttonsHeld.Remove(buttonName)) buttonsUp.Add(buttonName);
        }

        // Moves the mouse; a button of 0..2 is then pressed (down true) or released (down false); -1 only moves.
        public static void SetMouse(Vector3 position, int button = -1, bool down = false)
        {
            mousePosition = position;
            if (button < 0 || button > 2 || mouseHeld[button] == down) return;
            mouseHeld[button] = down;
            if (down) mouseDown[button] = true; else mouseUp[button] = true;
        }

        public static void SetScroll(Vector2 delta) => mouseScrollDelta = delta;
        public static void TypeText(string text) => typed += text;
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void SetAcceleration(Vector3 value) => acceleration = value;
        public static void SetTouches(params Touch[] newTouches) => touchList = newTouches.ToList();

        static void EndFrame()
        {
            keysDown.Clear();
            keysUp.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
            for (int i = 0; i < 3; i++) mouseDown[i] = mouseUp[i] = false;
            mouseScrollDelta = Vector2.zero;
            typed = "";
            touchList = touchList
                .Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; })
                .ToList();
        }

        static void Clear()
        {
            EndFrame();
            keysHeld.Clear();
            buttonsHeld.Clear();
            for (int i = 0; i < 3; i++) mouseHeld[i] = false;
            axes.Clear();
            touchList.Clear();
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
        }
    }
}
