// Part of the engine stand-in: a plain replacement for Unity's runtime, without drawing.
// Virtual time: each frame adds 1/Application.targetFrameRate seconds (30 fps when unset), so runs repeat exactly.
namespace UnityEngine
{
    public sealed class Time
    {
        internal static double clock;       // scaled game time
        internal static double realClock;   // unscaled time since start
        internal static double levelLoadClock;
        internal static int frameIndex;     // the frame running now, or the next one to run
        internal static bool inFrame, inEndOfFrame;
        static float scale = 1f;

        // The frame a yield or request belongs to: between frames it counts as the last frame run.
        internal static int StampFrame { get { return inFrame ? frameIndex : frameIndex - 1; } }
        internal static float FrameStep { get { int fps = Application.targetFrameRate; return 1f / (fps <= 0 ? 30 : fps); } }

        internal static void Advance()
        {
            clock += FrameStep * scale;
            realClock += FrameStep;
            frameIndex++;
        }
        internal static void Reset() { clock = realClock = levelLoadClock = 0; frameIndex = 0; scale = 1f; inFrame = inEndOfFrame = false; }

        public static float time { get { return (float)clock; } }
        public static float unscaledTime { get { return (float)realClock; } }
        public static float realtimeSinceStartup { get { return (float)realClock; } }
        public static float timeSinceLevelLoad { get { return (float)(clock - levelLoadClock); } }
        public static float deltaTime { get { return FrameStep * scale; } }
        public static float unscaledDeltaTime { get { return FrameStep; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return (float)clock; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get { return frameIndex; } }
        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }
    }
}
