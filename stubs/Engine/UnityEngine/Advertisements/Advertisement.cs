// Stand-in for UnityEngine.Advertisements (Unity Ads): no ad is shown. Ready after Initialize;
// Show reports one frame later Finished, or what env GAME_ADS says (skipped, failed; none: never ready).
using System;
using System.Collections;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool isInitialized;

        public static bool isShowing { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        public static bool IsReady()
        {
            return isInitialized && Environment.GetEnvironmentVariable("GAME_ADS") != "none";
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            isShowing = true;
            GameObject carrier = new GameObject("Advertisement");
            carrier.AddComponent<AdReport>().StartCoroutine(Report(options, carrier));
        }

        static IEnumerator Report(ShowOptions options, GameObject carrier)
        {
            yield return null;
            isShowing = false;
            GameObject.Destroy(carrier);
            string ads = Environment.GetEnvironmentVariable("GAME_ADS");
            ShowResult result = ads == "skipped" ? ShowResult.Skipped : ads == "failed" ? ShowResult.Failed : ShowResult.Finished;
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(result);
            }
        }

        // Runs the report's coroutine on an object made for it.
        class AdReport : MonoBehaviour
        {
        }
    }
}
