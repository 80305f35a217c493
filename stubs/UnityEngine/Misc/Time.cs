// Stand-in for the Unity engine: Time, advanced by EngineLoop.Step.
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_fTimeScale = 1f;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }

        public static float timeScale
        {
            get { return s_fTimeScale; }
            set { s_fTimeScale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            s_fTimeScale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            frameCount = 0;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            // No cap is put on a long step, whereas Unity limits deltaTime to
            // Time.maximumDeltaTime.
            deltaTime = dt * s_fTimeScale;
            time += deltaTime;
        }
    }
}
