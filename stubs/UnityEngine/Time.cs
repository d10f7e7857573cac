// Stands in for UnityEngine.Time: a fixed step of 1/30 s a frame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;
        static int frames;
        static float dt;
        public static float time { get { return (float)timeD; } }
        public static float deltaTime { get { return dt; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return frames; } }

        internal static void Advance(float step)
        {
            frames++;
            dt = step * timeScale;
            timeD += dt;
        }

        internal static void Reset() { timeD = 0; frames = 0; dt = 0; timeScale = 1f; }
    }
}
