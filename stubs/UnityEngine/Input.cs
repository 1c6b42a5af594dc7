// Stand-in for the Unity engine: Input (touches, mouse, keys), set by the driver's commands (Engine.Tap,
// Engine.MouseDown/Up/Move, Engine.KeyDown) for the next frame. A touch also moves and presses the mouse.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        internal Vector2 m_Position;
        internal TouchPhase m_Phase;

        public Vector2 position { get { return m_Position; } }
        public TouchPhase phase { get { return m_Phase; } }
    }

    public static class Input
    {
        static Touch[] s_Touches = new Touch[0];
        internal static Vector3 s_MousePosition;
        static readonly bool[] s_Held = new bool[3], s_Down = new bool[3], s_Up = new bool[3];
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        internal static GameObject s_TouchTarget;
        internal static Camera s_TouchCamera;

        // Queued changes: each frame applies the next one (a touch, a button or key press, a mouse move).
        static readonly Queue<Action> s_Queue = new Queue<Action>();

        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static Vector3 mousePosition { get { return s_MousePosition; } }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_Down[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_Up[button]; }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

        internal static void Queue(Action apply) { s_Queue.Enqueue(apply); }

        internal static void BeginFrame()
        {
            if (s_Queue.Count > 0) s_Queue.Dequeue()();
        }

        internal static void EndFrame()
        {
            s_Touches = new Touch[0];
            s_TouchTarget = null;
            s_TouchCamera = null;
            for (int i = 0; i < 3; i++) { s_Down[i] = false; s_Up[i] = false; }
            s_KeysDown.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            s_Queue.Clear();
            s_MousePosition = Vector3.zero;
            for (int i = 0; i < 3; i++) s_Held[i] = false;
        }

        internal static void SetMouse(int button, bool down, Vector2 position)
        {
            s_MousePosition = position;
            if (button < 0 || button >= 3 || s_Held[button] == down) return;
            s_Held[button] = down;
            if (down) s_Down[button] = true; else s_Up[button] = true;
        }

        // A touch on the object: placed at the object's screen point as seen by the camera that shows it.
        internal static void SetTouch(GameObject target, TouchPhase phase)
        {
            s_TouchTarget = target;
            s_TouchCamera = Camera.Showing(target);
            Vector2 pos = s_TouchCamera != null
                ? (Vector2)s_TouchCamera.WorldToScreenPoint(target.transform.position)
                : new Vector2(Screen.width / 2f, Screen.height / 2f);
            s_Touches = new[] { new Touch { m_Position = pos, m_Phase = phase } };
            // As on a device, the first touch is also the mouse: button 0 down when it begins, up when it ends.
            if (phase == TouchPhase.Began) SetMouse(0, true, pos);
            else if (phase == TouchPhase.Ended) SetMouse(0, false, pos);
            else s_MousePosition = pos;
        }
    }

    public static class Physics2D
    {
        // There is no renderer to place objects on the screen: a ray hits the object the driver's touch was
        // put on, while it is active and has an enabled Collider2D, when it is cast from that touch's point
        // as seen by the camera that shows the object.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            GameObject target = Input.s_TouchTarget;
            if (target == null || !target.activeInHierarchy || Input.touchCount == 0) return new RaycastHit2D();
            Collider2D col = target.GetComponent<Collider2D>();
            if (col == null || !col.enabled) return new RaycastHit2D();
            Camera cam = Input.s_TouchCamera;
            if (cam != null)
            {
                Vector2 expected = cam.ScreenToWorldPoint(Input.GetTouch(0).position);
                if ((expected - origin).magnitude > 1e-3f) return new RaycastHit2D();
            }
            return new RaycastHit2D { m_Collider = col };
        }
    }

    public struct RaycastHit2D
    {
        internal Collider2D m_Collider;

        public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
    }

    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }
    public class CircleCollider2D : Collider2D { }

    public enum TouchScreenKeyboardType { Default = 0 }

    // The on-screen keyboard: the driver's typed text (Engine.KeyboardText) fills the open one and marks it done.
    public class TouchScreenKeyboard
    {
        static TouchScreenKeyboard s_Open;
        string m_Text;
        bool m_Done;

        public string text { get { return m_Text; } set { m_Text = value; } }
        public bool done { get { return m_Done; } }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
        {
            s_Open = new TouchScreenKeyboard { m_Text = text ?? string.Empty };
            return s_Open;
        }

        internal static void Type(string text)
        {
            if (s_Open == null) return;
            s_Open.m_Text = text;
            s_Open.m_Done = true;
        }

        internal static void Reset() { s_Open = null; }
    }
}
