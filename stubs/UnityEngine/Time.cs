// Stand-in for the Unity engine: Time (a fixed step a frame, scaled by timeScale; no clock read).
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static double s_FixedTime;
        internal static double s_Unscaled;
        internal static float s_Delta;
        internal static float s_UnscaledDelta;
        internal static bool s_InFixedStep;

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; internal set; }

        // Inside FixedUpdate (and coroutines resumed by WaitForFixedUpdate) the fixed step is the frame.
        public static float deltaTime
        {
            get { return s_InFixedStep ? fixedDeltaTime : s_Delta; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_UnscaledDelta; }
        }

        public static float time
        {
            get { return (float)Now; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)s_Unscaled; }
        }

        internal static double Now
        {
            get { return s_InFixedStep ? s_FixedTime : s_Time; }
        }

        internal static void Reset()
        {
            s_Time = s_FixedTime = s_Unscaled = 0;
            s_Delta = s_UnscaledDelta = 0f;
            s_InFixedStep = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
