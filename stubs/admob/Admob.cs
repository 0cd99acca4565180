// Stand-in for the AdMob plug-in: no network and no reward of its own; a load raises onAdLoaded, a show prints an [ad] line.
using System;

namespace admob
{
    public delegate void AdmobEventHandler(string eventName, string msg);

    public class AdmobEvent
    {
        public const string onAdLoaded = "onAdLoaded";
        public const string onAdFailedToLoad = "onAdFailedToLoad";
        public const string onAdLeftApplication = "onAdLeftApplication";
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdPosition
    {
        public const int BOTTOM_RIGHT = 8;
    }

    public class Admob
    {
        private static Admob instance;

        public event AdmobEventHandler bannerEventHandler;
        public event AdmobEventHandler interstitialEventHandler;
        public event AdmobEventHandler rewardedVideoEventHandler;

        public static Admob Instance()
        {
            if (instance == null) instance = new Admob();
            return instance;
        }

        /// <summary>
        /// initAdmob ignores both IDs and does nothing here, whereas the plug-in sets up its ad
        /// units with them.
        /// </summary>
        public void initAdmob(string bannerID, string fullID) { }

        public void loadInterstitial()
        {
            if (interstitialEventHandler != null) interstitialEventHandler(AdmobEvent.onAdLoaded, string.Empty);
        }

        public void showInterstitial() { Console.WriteLine("[ad] interstitial shown"); }

        public void loadRewardedVideo(string rewardedVideoID)
        {
            if (rewardedVideoEventHandler != null) rewardedVideoEventHandler(AdmobEvent.onAdLoaded, string.Empty);
        }

        public void showRewardedVideo() { Console.WriteLine("[ad] rewarded video shown"); }

        public void showBannerRelative(AdSize size, int position, int marginY)
        {
            Console.WriteLine("[ad] banner shown");
            if (bannerEventHandler != null) bannerEventHandler(AdmobEvent.onAdLoaded, string.Empty);
        }

        public void removeBanner() { Console.WriteLine("[ad] banner removed"); }
    }
}
