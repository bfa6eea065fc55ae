// Stand-in for the Crosstales OnlineCheck package (Crosstales.OnlineCheck.OnlineCheck; asset store, not served),
// written from what the callers use: Instance.Refresh(bool) then Instance.isInternetAvailable. There is no internet
// here; the machine's web setting stands in for it: Refresh sends a GET to PLAYER_WEB_ROOT (the
// environment setting that UnityWebRequest maps https URLs to) and waits for it; online when that server answers
// (any HTTP status), offline when the setting is unset or nothing answers within a few seconds. Refresh finishes
// before it returns, so the callers read the fresh state right after it.
using System;
using System.Threading;
using Crosstales.Common.Util;
using UnityEngine;
using UnityEngine.Networking;

namespace Crosstales.OnlineCheck
{
    public class OnlineCheck : Singleton<OnlineCheck>
    {
        const int TimeoutSeconds = 5;

        public bool isInternetAvailable { get; private set; }

        /// <summary>Checks now. The flag (whether to fire change callbacks) has nothing to act on: no caller subscribes any.</summary>
        public void Refresh(bool triggerCallbacks)
        {
            isInternetAvailable = WebRootAnswers();
        }

        static bool WebRootAnswers()
        {
            string root = Environment.GetEnvironmentVariable("PLAYER_WEB_ROOT");
            if (string.IsNullOrEmpty(root)) return false;
            using (var request = UnityWebRequest.Get(root))
            {
                request.timeout = TimeoutSeconds;
                request.SendWebRequest();
                var deadline = DateTime.UtcNow.AddSeconds(TimeoutSeconds + 1);
                while (!request.isDone && DateTime.UtcNow < deadline) Thread.Sleep(5);
                if (!request.isDone)
                {
                    request.Abort();
                    return false;
                }
                return request.result == UnityWebRequest.Result.Success || request.result == UnityWebRequest.Result.ProtocolError;
            }
        }
    }
}
