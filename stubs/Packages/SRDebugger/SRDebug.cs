// Stand-in for the SRDebugger package (asset store, not served), written from what the callers use:
// SRDebug.Init() and SRDebug.Instance.ShowDebugPanel(bool). The debug panel is a plain console: Init makes the
// service (printing `SRDEBUGGER ready`), and showing the panel prints `SRDEBUGGER debug panel shown`. Before Init
// there is no service (Instance is null).
using System;

namespace SRDebugger
{
    public static class SRDebug
    {
        public static DebugService Instance { get; private set; }

        public static void Init()
        {
            if (Instance != null) return;
            Instance = new DebugService();
            Console.WriteLine("SRDEBUGGER ready");
        }
    }

    public class DebugService
    {
        /// <summary>Shows the panel; no entry code is set up here, so the flag has nothing to ask for.</summary>
        public void ShowDebugPanel(bool requireEntryCode)
        {
            Console.WriteLine("SRDEBUGGER debug panel shown");
        }
    }
}
