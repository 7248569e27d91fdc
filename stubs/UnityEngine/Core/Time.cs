// Stand-in for Unity's engine: Time, advanced by EngineLoop one frame at a time.
namespace UnityEngine
{
    public static class Time
    {
        static double time_;
        static double fixedTime_;
        static float deltaTime_;
        static bool inFixedStep_;

        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        public static float time { get { return (float)(inFixedStep_ ? fixedTime_ : time_); } }
        public static double timeAsDouble { get { return inFixedStep_ ? fixedTime_ : time_; } }
        public static float deltaTime { get { return inFixedStep_ ? fixedDeltaTime : deltaTime_; } }

        internal static void BeginFrame(float delta)
        {
            ++frameCount;
            deltaTime_ = delta * timeScale;
            time_ += deltaTime_;
        }

        // True while another fixed step fits into the time of this frame; time reads the fixed time meanwhile.
        internal static bool NextFixedStep()
        {
            if (fixedTime_ + fixedDeltaTime > time_ + 1e-6)
            {
                inFixedStep_ = false;
                return false;
            }
            fixedTime_ += fixedDeltaTime;
            inFixedStep_ = true;
            return true;
        }

        internal static void EndFixedSteps()
        {
            inFixedStep_ = false;
        }

        internal static void Reset()
        {
            time_ = 0;
            fixedTime_ = 0;
            deltaTime_ = 0f;
            frameCount = 0;
            inFixedStep_ = false;
            timeScale = 1f;
        }
    }
}
