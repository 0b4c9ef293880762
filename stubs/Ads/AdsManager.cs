// Stand-in for the ad SDK's manager (Services.AdsManager), not rebuilt: no ad is ready and none is watched,
// so reward callbacks run only after a test's own WatchNextAd().
using System;
using UnityEngine.StandIn;

namespace Services
{
    public static class AdsManager
    {
        static bool watchNext;

        static AdsManager()
        {
            Engine.Resetting += () => { watchNext = false; IsAdsEnded = false; };
        }

        public static bool IsAdsEnded { get; private set; }

        // Stand-in only: the next rewarded video (here or CcClass.post_show_video) counts as watched.
        public static void WatchNextAd() => watchNext = true;

        public static bool IsAvailable() => watchNext;
        public static bool IsInterAdsAvailable() => false;

        internal static bool TakeWatched()
        {
            IsAdsEnded = watchNext;
            watchNext = false;
            return IsAdsEnded;
        }

        // Not watched: the ad fails to show. Watched: reward, then close.
        public static void ShowVideoAds(Action onRewarded, Action onClosed, Action onFailed, string placement)
        {
            if (!TakeWatched()) { onFailed?.Invoke(); return; }
            onRewarded?.Invoke();
            onClosed?.Invoke();
        }

        // No interstitial is shown.
        public static void ShowInterAds(Action onClosed, Action onFailed, string placement) => onFailed?.Invoke();
    }
}
