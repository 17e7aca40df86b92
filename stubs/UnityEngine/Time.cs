// Stand-in for UnityEngine.Time (Unity engine): a simulated clock advanced only by EngineLoop.Step.
namespace UnityEngine
{
    /// <summary>
    /// A simulated clock that moves only when Advance is called; unlike Unity, realtimeSinceStartup
    /// here reports this simulated unscaled total, not wall-clock time.
    /// </summary>
    public static class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        private static float s_TimeScale = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * s_TimeScale;
            s_UnscaledTime += dt;
            s_Time += deltaTime;
        }

        internal static void ResetClock()
        {
            s_Time = 0.0;
            s_UnscaledTime = 0.0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
            s_TimeScale = 1f;
        }
    }
}
