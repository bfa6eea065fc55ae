// Stand-in for UnityEngine.Rendering.OnDemandRendering (IdleDetection lowers the render rate with it), written from
// what the callers use: renderFrameInterval. Nothing is rendered here, so a change of the interval is printed with
// the rate settings it goes with (Application.targetFrameRate, QualitySettings.vSyncCount), for the console to see:
// `RENDER every <n> frame(s), target frame rate <fps>, vSync <count>`.
using System;

namespace UnityEngine.Rendering
{
    public static class OnDemandRendering
    {
        static int interval = 1;

        /// <summary>Renders one frame in this many (1: every frame).</summary>
        public static int renderFrameInterval
        {
            get => interval;
            set
            {
                if (interval == value) return;
                interval = value;
                Console.WriteLine("RENDER every " + interval + " frame(s), target frame rate " + Application.targetFrameRate + ", vSync " + QualitySettings.vSyncCount);
            }
        }
    }
}
