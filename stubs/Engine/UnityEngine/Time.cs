// Stand-in for Unity's UnityEngine.Time (engine host, not rebuilt): clocks that follow EngineHost's fixed frame step.
namespace UnityEngine
{
    public static class Time
    {
        static double s_time, s_unscaledTime;
        static float s_deltaTime, s_unscaledDeltaTime;
        static int s_frameCount;
        public static float time => (float)s_time;
        public static float deltaTime => s_deltaTime;
        public static float unscaledTime => (float)s_unscaledTime;
        public static float unscaledDeltaTime => s_unscaledDeltaTime;
        /// <summary>
        /// realtimeSinceStartup reads the same unscaled clock that the fixed frame steps advance,
        /// unlike Unity, which reports real wall-clock seconds since startup.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_unscaledTime;
        public static int frameCount => s_frameCount;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        internal static void Advance(float step)
        {
            s_frameCount++;
            s_unscaledDeltaTime = step;
            s_deltaTime = step * timeScale;
            s_unscaledTime += step;
            s_time += (double)step * timeScale;
        }
        internal static void ResetClock()
        {
            s_time = s_unscaledTime = 0;
            s_deltaTime = s_unscaledDeltaTime = 0f;
            s_frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
