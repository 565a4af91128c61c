// Stands in for UnityEngine.Time: simulated time advanced by StandIn.Step, never the wall clock.
// Inside FixedUpdate and physics, time and deltaTime are the fixed step's.
namespace UnityEngine
{
    public partial class Time
    {
        static double s_Time, s_FixedTime;
        static float s_DeltaTime;
        static bool s_InFixed;
        static int s_FrameCount;
        const float FixedStep = 0.02f;

        public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }
        public static float deltaTime { get { return s_InFixed ? FixedStep : s_DeltaTime; } }
        public static float fixedDeltaTime { get { return FixedStep; } }
        public static int frameCount { get { return s_FrameCount; } }

        /// <summary>Simulated seconds since start (no time scale here, so the frame time).</summary>
        public static float realtimeSinceStartup { get { return (float)s_Time; } }

        internal static void BeginFrame(float dt)
        {
            s_FrameCount++;
            s_DeltaTime = dt;
            s_Time += s_DeltaTime;
        }

        internal static void BeginFixed()
        {
            s_InFixed = true;
            s_FixedTime += FixedStep;
        }

        internal static void EndFixed() { s_InFixed = false; }

        internal static void Reset()
        {
            s_Time = s_FixedTime = 0;
            s_DeltaTime = 0f;
            s_InFixed = false;
            s_FrameCount = 0;
        }
    }
}
