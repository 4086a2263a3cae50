// Stand-in for the outside ad networks: Unity Ads (UnityEngine.Advertisements), the AdMob plugin
// (AdmobAd) and the Amazon ads plugin (AmazonAds, AmazonAdListener). No ad network is reachable here:
// no ad is ever loaded, so none is ready, a video shown ends failed, and interstitials never show.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Finished
    }

    public class ShowOptions
    {
        public bool pause;
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static void Initialize(string appId, bool testMode)
        {
        }

        public static bool IsReady()
        {
            return false;
        }

        public static void Show()
        {
            Show(null, null);
        }

        // Nothing is ready, so the video cannot play: the caller hears that it failed.
        public static void Show(string placementId, ShowOptions options)
        {
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Failed);
        }
    }
}

public class AdmobAd
{
    static AdmobAd instance;

    public static AdmobAd Instance()
    {
        if (instance == null) instance = new AdmobAd();
        return instance;
    }

    public void Init(string bannerId, string interstitialId, string bannerIdIOS, string interstitialIdIOS, string testDeviceId)
    {
    }

    // The request never fills, so there is never an interstitial to show.
    public void LoadInterstitialAd(bool show_when_loaded)
    {
    }

    public void ShowInterstitialAd()
    {
    }
}

public static class AmazonAds
{
    // The request never fills: the listener never hears that an ad is ready.
    public static void loadInterstitialAd(int timeout)
    {
    }

    public static void showInterstitialAd()
    {
    }
}

public static class AmazonAdListener
{
    public static bool AdReady;
}
