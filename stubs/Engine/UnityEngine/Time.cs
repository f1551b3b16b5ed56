// Stand-in for UnityEngine's Time: simulated, 30 frames a second, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameLength = 1f / 30f;
        internal static double now;
        internal static double unscaledNow;
        internal static int frameCount;
        static float scale = 1f;

        public static float time { get { return (float)now; } }
        public static float deltaTime { get; private set; }
        internal static float unscaledTime { get { return (float)unscaledNow; } }
        public static float unscaledDeltaTime { get; private set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value; }
        }

        internal static void Advance()
        {
            frameCount++;
            // Every frame lasts exactly 1/30 s here, unlike Unity, where deltaTime follows the
            // real time between frames.
            unscaledDeltaTime = FrameLength;
            deltaTime = FrameLength * scale;
            unscaledNow += unscaledDeltaTime;
            now += deltaTime;
        }

        internal static void Reset()
        {
            now = unscaledNow = 0;
            frameCount = 0;
            scale = 1f;
            deltaTime = unscaledDeltaTime = 0;
        }
    }
}
