// Stand-in for the FancyMob ad SDK (Fancy.Mob), an ad network that can't be had here. No ad is
// fetched or shown: by default none is loaded and the service is off, and only a test's own call
// sets what is loaded, enabled and watched. Shows and events are recorded.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Fancy.Mob
{
    public static class FancyMob
    {
        public static bool adLoaded, adsServiceEnabled, analyticsEnabled, videoWatched;
        public static readonly List<string> shown = new List<string>(), events = new List<string>();

        internal static void Reset()
        {
            adLoaded = adsServiceEnabled = analyticsEnabled = videoWatched = false;
            shown.Clear();
            events.Clear();
        }

        public static void Init(Action onInitialized) => onInitialized();
        public static bool IsAdsServiceEnabled() => adsServiceEnabled;
        public static bool IsAnalyticsEnabled() => analyticsEnabled;
        public static bool IsRewardedVdieoAdAvailable() => adLoaded;
        public static bool IsInterstitialAdAvailable() => adLoaded;
        public static bool IsFullscreenVideoAdAvailable() => adLoaded;
        public static bool IsBannerAdAvailable() => adLoaded;
        public static bool IsSplashAdAvailable() => adLoaded;

        /// <summary>Calls back at once with whether the video counts as watched to the end.</summary>
        public static void ShowRewardedVideoAd(int id, Action<bool> onComplete)
        {
            shown.Add("RewardedVideo");
            onComplete(videoWatched);
        }
        public static void ShowInterstitialAd() => shown.Add("Interstitial");
        public static void ShowFullscreenVideoAd() => shown.Add("FullscreenVideo");
        public static void ShowBannerAd() => shown.Add("Banner");
        public static void HideBannerAd() => shown.Add("HideBanner");
        public static void ShowSplashAd() => shown.Add("Splash");
        public static void TrackCustomEvent(string eventName) => events.Add(eventName);
    }
}

namespace Fancy.Mob.Internal.Ads
{
    public class ConfigResponse
    {
        public bool adsEnabled, analyticsEnabled;
    }

    public static class AdsServerConfig
    {
        /// <summary>Answers the next frame from the stand-in's own state; no server is asked.</summary>
        public static IEnumerator CheckServerConfig(Action<ConfigResponse> onResponse)
        {
            yield return null;
            onResponse(new ConfigResponse { adsEnabled = FancyMob.adsServiceEnabled, analyticsEnabled = FancyMob.analyticsEnabled });
        }
    }
}
