// Stands in for UnityEngine.Time: simulated time advanced by StandIn.Step, never the wall clock.
// Inside FixedUpdate and physics, time and deltaTime are the fixed step's.
namespace UnityEngine
{
    public partial class Time
    {
        static double s_Time, s_UnscaledTime, s_FixedTime;
        static float s_DeltaTime;
        static bool s_InFixed;
        static int s_FrameCount;
        static float s_TimeScale = 1f;
        static float s_FixedDeltaTime = 0.02f;

        public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }
        public static float deltaTime { get { return s_InFixed ? s_FixedDeltaTime : s_DeltaTime; } }
        public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value; } }
        public static int frameCount { get { return s_FrameCount; } }

        /// <summary>Simulated seconds since start (unscaled), like unscaledTime.</summary>
        public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }

        internal static void BeginFrame(float dt)
        {
            s_FrameCount++;
            s_UnscaledTime += dt;
            s_DeltaTime = dt * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        internal static void BeginFixed()
        {
            s_InFixed = true;
            s_FixedTime += s_FixedDeltaTime;
        }

        internal static void EndFixed() { s_InFixed = false; }

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_FixedTime = 0;
            s_DeltaTime = 0f;
            s_InFixed = false;
            s_FrameCount = 0;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
        }
    }
}
