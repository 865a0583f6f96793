// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): ads load at once, nothing is shown, a rewarded ad grants its reward at once.
using System;

namespace GoogleMobileAds.Api
{
    public class InitializationStatus { }
    public class AdRequest { }
    public class LoadAdError { }
    public class Reward { public string Type = "coins"; public double Amount = 1; }

    public static class MobileAds
    {
        public static void Initialize(Action<InitializationStatus> initCompleteAction) { initCompleteAction?.Invoke(new InitializationStatus()); }
    }

    public class RewardedAd
    {
        bool shown;
        /// <summary>
        /// Loading never fails here, so the error is always null; the SDK reports a failed load
        /// with a LoadAdError and a null ad.
        /// </summary>
        public static void Load(string adUnitId, AdRequest request, Action<RewardedAd, LoadAdError> callback) { callback(new RewardedAd(), null); }
        public bool CanShowAd() { return !shown; }
        public void Show(Action<Reward> userRewardEarnedCallback)
        {
            if (shown) return;
            shown = true;
            userRewardEarnedCallback?.Invoke(new Reward());
        }
    }

    public class InterstitialAd
    {
        bool shown;
        public static void Load(string adUnitId, AdRequest request, Action<InterstitialAd, LoadAdError> callback) { callback(new InterstitialAd(), null); }
        public bool CanShowAd() { return !shown; }
        public void Show()
        {
            if (shown) return;
            shown = true;
            Console.Error.WriteLine("[ads] interstitial shown");
        }
    }
}
