// Stands in for UnityEngine.Time: a fixed step of 1/30 s a frame; realtimeSinceStartup is the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;
        static int frames;
        static float dt;
        public static float time { get { return (float)timeD; } }
        public static float deltaTime { get { return dt; } }
        /// <summary>
        /// Any value is kept here and scales each step, while Unity refuses a time scale below 0 or
        /// above 100 and logs an error.
        /// </summary>
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return frames; } }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        internal static void Advance(float step)
        {
            frames++;
            dt = step * timeScale;
            timeD += dt;
        }

        internal static void Reset() { timeD = 0; frames = 0; dt = 0; timeScale = 1f; }
    }
}
