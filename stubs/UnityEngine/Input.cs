// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode (Unity engine): no touches; keys are pressed by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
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

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static int touchCount
        {
            get { return 0; }
        }

        public static Touch[] touches
        {
            get { return new Touch[0]; }
        }

        public static Touch GetTouch(int index)
        {
            throw new System.ArgumentException("Index out of bounds.");
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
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
        }

        internal static void EndFrame()
        {
            s_FrameKeys.Clear();
        }

        internal static void ResetInput()
        {
            s_PendingKeys.Clear();
            s_FrameKeys.Clear();
        }
    }
}
