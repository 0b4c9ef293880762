// Stands in for Unity's Time; StandIn.Engine advances it 1/60 s a frame.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, fixedNow;
        internal static float dt;
        internal static bool inFixed;

        // Inside FixedUpdate, deltaTime and time are the fixed step's, as in Unity.
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float time => (float)(inFixed ? fixedNow : now);
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount => Engine.FrameCount;

        internal static void Reset()
        {
            now = fixedNow = 0;
            dt = 0;
            inFixed = false;
            timeScale = 1;
            fixedDeltaTime = 0.02f;
        }
    }
}
