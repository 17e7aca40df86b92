// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode (Unity engine): no touches; keys are pressed by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public enum TouchPhase
    {
        Began,
        Ended
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_FrameKeys = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; }

        // A tap of one finger: it begins in one frame and ends in the next.
        private static bool s_TapPending;
        private static bool s_TapEnding;
        private static TouchPhase? s_Phase;
        private static Vector2 s_TouchPosition;

        public static Vector3 mousePosition
        {
            get { return s_TouchPosition; }
        }

        public static int touchCount
        {
            get { return s_Phase.HasValue ? 1 : 0; }
        }

        public static Touch[] touches
        {
            get { return s_Phase.HasValue ? new[] { GetTouch(0) } : new Touch[0]; }
        }

        public static Touch GetTouch(int index)
        {
            if (!s_Phase.HasValue || index != 0)
            {
                throw new System.ArgumentException("Index out of bounds.");
            }
            return new Touch { phase = s_Phase.Value };
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_Phase == TouchPhase.Began;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && s_Phase == TouchPhase.Ended;
        }

        // Host side: a tap on the screen at that point, over the next two EngineLoop.Steps.
        public static void Tap(Vector2 position)
        {
            s_TouchPosition = position;
            s_TapPending = true;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_FrameKeys.Contains(key);
        }

        // Host side: the key counts as pressed down during the next EngineLoop.Step only.
        public static void PressKey(KeyCode key)
        {
            s_PendingKeys.Add(key);
        }

        internal static void BeginFrame()
        {
            s_FrameKeys.Clear();
            s_FrameKeys.UnionWith(s_PendingKeys);
            s_PendingKeys.Clear();
            s_Phase = s_TapPending ? TouchPhase.Began : s_TapEnding ? TouchPhase.Ended : (TouchPhase?)null;
            s_TapEnding = s_TapPending;
            s_TapPending = false;
        }

        internal static void EndFrame()
        {
            s_FrameKeys.Clear();
        }

        internal static void ResetInput()
        {
            s_PendingKeys.Clear();
            s_FrameKeys.Clear();
            s_TapPending = false;
            s_TapEnding = false;
            s_Phase = null;
        }
    }
}
