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
        public static float unscaledDeltaTime { get { return Engine.Step; } }
        public static float smoothDeltaTime { get { return dt; } }
        public static float fixedDeltaTime { get; set; } = Engine.Step;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return frames; } }
        public static float realtimeSinceStartup { get { return frames * Engine.Step; } }
        public static float timeSinceLevelLoad { get { return (float)(timeD - levelLoadTime); } }
        public static float unscaledTime { get { return frames * Engine.Step; } }
        internal static double levelLoadTime;

        internal static void Advance(float step)
        {
            frames++;
            dt = step * timeScale;
            timeD += dt;
        }

        internal static void Reset() { timeD = 0; frames = 0; dt = 0; timeScale = 1f; levelLoadTime = 0; }
    }
}
