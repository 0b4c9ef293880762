// Stand-in for the publisher's ad bridge (CcClass), not rebuilt: no ad is shown; a rewarded video pays only
// after a test's own Services.AdsManager.WatchNextAd().
using System;

public static class CcClass
{
    public static void post_show_video(Action onRewarded)
    {
        if (Services.AdsManager.TakeWatched()) onRewarded?.Invoke();
    }

    public static void post_show_video(int type, long value) { }
    public static void post_show_banner(int type, long value) { }
    public static void post_hind_banner(int type, long value) { }
    public static void post_show_inter(int type, long value) { }
}
