// Stand-in for Unity's Input and IMGUI Event: key and mouse state per frame, set by the host (the
// player or a test) through the Host* calls and read by the scripts.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly List<KeyValuePair<KeyCode, bool>> queued = new List<KeyValuePair<KeyCode, bool>>();
        static readonly List<Event> guiEvents = new List<Event>();
        static Vector3 mouse, lastMouse, mouseDelta;
        static Vector2 scroll, queuedScroll;

        public static Vector3 mousePosition { get { return mouse; } }
        public static Vector2 mouseScrollDelta { get { return scroll; } }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

        /// <summary>
        /// Unknown axis names give 0 here, while Unity throws an ArgumentException for an axis that
        /// its input manager does not define.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X": return mouseDelta.x * 0.1f;
                case "Mouse Y": return mouseDelta.y * 0.1f;
                case "Mouse ScrollWheel": return scroll.y * 0.1f;
                // Horizontal and Vertical jump straight to -1, 0 or 1 from the held keys, and
                // holding both sides gives 0; Unity's GetAxis smooths keyboard axes toward that
                // target over several frames, which only GetAxisRaw skips.
                case "Horizontal": return (held.Contains(KeyCode.RightArrow) || held.Contains(KeyCode.D) ? 1f : 0f) - (held.Contains(KeyCode.LeftArrow) || held.Contains(KeyCode.A) ? 1f : 0f);
                case "Vertical": return (held.Contains(KeyCode.UpArrow) || held.Contains(KeyCode.W) ? 1f : 0f) - (held.Contains(KeyCode.DownArrow) || held.Contains(KeyCode.S) ? 1f : 0f);
                default: return 0f;
            }
        }

        /// <summary>Host input: a key or mouse button (KeyCode.Mouse0..) goes down at the next frame.</summary>
        public static void HostKeyDown(KeyCode key)
        {
            queued.Add(new KeyValuePair<KeyCode, bool>(key, true));
            // Only keyboard keys queue an IMGUI Event, and this holds for key up as well; mouse
            // buttons get no Event here, while Unity also sends MouseDown and MouseUp events.
            if (key < KeyCode.Mouse0)
            {
                guiEvents.Add(new Event { type = EventType.KeyDown, keyCode = key });
            }
        }

        /// <summary>Host input: a key or mouse button goes up at the next frame.</summary>
        public static void HostKeyUp(KeyCode key)
        {
            queued.Add(new KeyValuePair<KeyCode, bool>(key, false));
            if (key < KeyCode.Mouse0) guiEvents.Add(new Event { type = EventType.KeyUp, keyCode = key });
        }

        /// <summary>Host input: the mouse moves to this screen position (pixels, origin bottom left).</summary>
        public static void HostMouseMove(float x, float y)
        {
            mouse = new Vector3(x, y, 0);
        }

        /// <summary>Host input: the scroll wheel turns by dy at the next frame.</summary>
        public static void HostScroll(float dy)
        {
            queuedScroll += new Vector2(0, dy);
        }

        /// <summary>Forgets all input state (a new player run or test).</summary>
        public static void HostReset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            queued.Clear();
            guiEvents.Clear();
            mouse = lastMouse = mouseDelta = Vector3.zero;
            scroll = queuedScroll = Vector2.zero;
        }

        internal static void BeginFrame()
        {
            foreach (var q in queued)
            {
                if (q.Value)
                {
                    if (held.Add(q.Key)) down.Add(q.Key);
                }
                else if (held.Remove(q.Key))
                {
                    up.Add(q.Key);
                }
            }
            queued.Clear();
            mouseDelta = mouse - lastMouse;
            lastMouse = mouse;
            scroll = queuedScroll;
            queuedScroll = Vector2.zero;
        }

        internal static List<Event> TakeGuiEvents()
        {
            var list = new List<Event>(guiEvents);
            guiEvents.Clear();
            return list;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            mouseDelta = Vector3.zero;
            scroll = Vector2.zero;
        }
    }

    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8,
        Used = 12
    }

    public class Event
    {
        public static Event current { get; internal set; }

        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }

        public bool isKey
        {
            get { return type == EventType.KeyDown || type == EventType.KeyUp; }
        }
    }
}
