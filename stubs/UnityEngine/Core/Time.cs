// Stand-in for UnityEngine's Time (Unity engine is not available here): every frame lasts 1/30 s of game time.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameLength = 1f / 30f;

        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_LevelLoadTime;
        internal static double s_FixedTime;
        internal static int s_FrameCount;
        static float s_TimeScale = 1f;
        static float s_FixedDeltaTime = 0.02f;

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get { return FrameLength * s_TimeScale; } }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return FrameLength; } }
        /// <summary>
        /// This equals unscaled game time, which advances 1/30 s each frame, rather than wall-clock
        /// time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }
        public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoadTime); } }
        public static float fixedTime { get { return (float)s_FixedTime; } }
        public static int frameCount { get { return s_FrameCount; } }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
            set { s_FixedDeltaTime = value < 0.0001f ? 0.0001f : value; }
        }

        internal static void Advance()
        {
            s_Time += FrameLength * s_TimeScale;
            s_UnscaledTime += FrameLength;
            s_FrameCount++;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_UnscaledTime = 0;
            s_LevelLoadTime = 0;
            s_FixedTime = 0;
            s_FrameCount = 0;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
        }
    }
}
