// Stand-in for Unity Ads, an ad service that is not rebuilt: after Initialize an ad is always
// ready, and Show plays nothing and reports it finished.
using System;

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
        public static bool isSupported { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isSupported = true;
        }

        public static bool IsReady()
        {
            return isSupported;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine("[ads] video shown");
            if (showOptions.resultCallback != null)
            {
                showOptions.resultCallback(ShowResult.Finished);
            }
        }
    }
}
