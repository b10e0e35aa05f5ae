// Stands in for Unity Ads 2.x (UnityEngine.Advertisements): a plain ad service. Once initialized an ad is always
// ready, and Show plays it at once and reports it watched to the end (failed before Initialize).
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
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool _initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            _initialized = true;
        }

        public static bool IsReady()
        {
            return _initialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("UnityAds Show " + placementId);
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(_initialized ? ShowResult.Finished : ShowResult.Failed);
            }
        }
    }
}
