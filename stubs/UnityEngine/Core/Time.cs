// Stand-in for UnityEngine.Time (Unity engine): the frame clock, advanced by EngineHost.Step.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeSinceLevelLoad
        {
            get { return time - LevelLoadTime; }
        }
        /// <summary>
        /// Fixed at 1 with no setter; in Unity, scripts can set timeScale to slow or pause time.
        /// </summary>
        public static float timeScale { get; } = 1f;

        internal static float LevelLoadTime;

        internal static void Advance(float delta)
        {
            frameCount++;
            unscaledDeltaTime = delta;
            unscaledTime += delta;
            deltaTime = delta * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = LevelLoadTime = 0f;
            frameCount = 0;
        }
    }
}
