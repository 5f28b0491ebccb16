/*
 * Routes all ad work through one singleton. Init starts the TopOn SDK and builds one rewarded
 * video wrapper, one interstitial wrapper and one banner wrapper; Load requests all three. Show
 * calls go through only when the SDK reports an ad ready. The wrappers call back into the On...
 * methods here, and only show and click events are sent on to the game's server with the platform
 * and placement they supply. Init must run before every other call, since the wrapper fields are
 * null until then.
 */
using System;
using UnityEngine;

namespace BrameTo
{
    /// <summary>
    /// Placement identifiers passed to the SDK; AdsManager.Init reads the TopOn values.
    /// </summary>
    public class AdsConstIds
    {
        public static string TOPON_APP_ID = "YOUR_TOPON_APP_ID";
        public static string TOPON_APP_KEY = "YOUR_TOPON_APP_KEY";
        public static string TOPON_VIDEO_REVIVE = "YOUR_TOPON_VIDEO_PLACEMENT_ID";
        public static string TOPON_INTERSTITIAL_AFTER_LEVEL = "YOUR_TOPON_INTERSTITIAL_PLACEMENT_ID";
        public static string TOPON_BANNER = "YOUR_TOPON_BANNER_PLACEMENT_ID";
        
        public static string MAX_SDK_KEY = "YOUR_MAX_SDK_KEY";
        public static string MAX_REWARDED_VIDEO = "YOUR_MAX_REWARDED_VIDEO_ID";
        public static string MAX_INTERSTITIAL = "YOUR_MAX_INTERSTITIAL_ID";
    }

    public class AdsManager : MonoSingleton<AdsManager>
    {
        private String mCurrentRegion;
        private bool mIsInChina;
        private bool mIsIOS;

        //国内国外都是 Topon
        private ToponVideoAd mToponVideoAd;
        private ToponInterstitialAd mToponInterstitialAd;
        private Platform.BannerAds.ToponBannerAd mToponBannerAd;

        public void Init()
        {
            // The SDK is initialised before any wrapper is built or loaded.
            AnyThinkAds.Api.ATSDKAPI.initSDK(AdsConstIds.TOPON_APP_ID, AdsConstIds.TOPON_APP_KEY);

            mCurrentRegion = I2.Loc.LocalizationManager.CurrentLanguageCode;
            mIsInChina = mCurrentRegion.ToLower().Contains("cn");


            // The first argument is the placement name reported with load, close and error events,
            // and used when Show is given no placement.
            mToponVideoAd = new ToponVideoAd("RV", AdsConstIds.TOPON_VIDEO_REVIVE);
            mToponVideoAd.Init();

            mToponInterstitialAd = new ToponInterstitialAd("INTER", AdsConstIds.TOPON_INTERSTITIAL_AFTER_LEVEL);
            mToponInterstitialAd.Init();

            mToponBannerAd = new Platform.BannerAds.ToponBannerAd("BANNER", AdsConstIds.TOPON_BANNER);
            mToponBannerAd.Init();
        }

        /// <summary>
        /// Requests one ad of each format; the video and interstitial wrappers also reload
        /// themselves after their ad closes.
        /// </summary>
        public void Load()
        {
            LoadRewardedVideo();
            LoadInterstitial();
            LoadBannerAd();
        }

        public void LoadInterstitial()
        {
            mToponInterstitialAd.Load();
        }

        public bool IsInterstitialLoaded()
        {
            return mToponInterstitialAd.IsLoaded();
        }

        /// <summary>
        /// When no interstitial is ready, nothing is shown and onClose is never invoked, so callers
        /// waiting on it must handle that case.
        /// </summary>
        public void ShowInterstitial(Action onClose, string placement = null)
        {
            ShowInterstitialCN(onClose, placement);
        }

        public void ShowInterstitialCN(Action onClose, string placement = null)
        {
            if (mToponInterstitialAd.IsLoaded())
            {
                mToponInterstitialAd.Show(onClose, placement);
            }
        }

        public void LoadRewardedVideo()
        {
            mToponVideoAd.Load();
        }

        public bool IsRewardedVideoLoaded()
        {
            return mToponVideoAd.IsLoaded();
        }

        /// <summary>
        /// As with interstitials, onReward is not called when no video is ready.
        /// </summary>
        public void ShowRewardedVideo(Action<bool> onReward, string placement = null)
        {
            ShowRewardedVideoCN(onReward, placement);
        }

        public void ShowRewardedVideoCN(Action<bool> onReward, string placement = null)
        {
            if (mToponVideoAd.IsLoaded())
            {
                mToponVideoAd.Show(onReward, placement);
            }
        }

        public void LoadBannerAd()
        {
            mToponBannerAd.Load();
        }

        /// <summary>
        /// Does nothing before Init has created the banner wrapper.
        /// </summary>
        public void ShowBannerAd(string placement = null)
        {
            mToponBannerAd?.Show(placement);
        }

        public void HideBannerAd()
        {
            mToponBannerAd?.Hide();
        }

        //激励视频回调
        public void OnVideoLoaded(string platform, string placement)
        {
        }

        /// <summary>
        /// Show and click events are reported for all three formats; load, close, reward and error
        /// events are accepted but not acted on.
        /// </summary>
        public void OnVideoShowed(string platform, string placement)
        {
            Server.Instance.ReportRewardedVideoAdShow(platform, placement);
        }

        public void OnVideoClosed(string platform, string placement)
        {
        }

        public void OnVideoRewarded(string platform, string placement)
        {
        }

        public void OnVideoClicked(string platform, string placement)
        {
            Server.Instance.ReportRewardedVideoAdClick(platform, placement);
        }

        public void OnVideoError(string platform, string placement, string errMsg)
        {
        }

        //插屏视频回调
        public void OnInterstitialLoaded(string platform, string placement)
        {
        }

        public void OnInterstitialShowed(string platform, string placement)
        {
            Server.Instance.ReportInterstitialAdShow(platform, placement);
        }

        public void OnInterstitialClosed(string platform, string placement)
        {
        }

        public void OnInterstitialClicked(string platform, string placement)
        {
            Server.Instance.ReportInterstitialAdClick(platform, placement);
        }

        public void OnInterstitialError(string platform, string placement, string errMsg)
        {
        }

        //Banner广告
        public void OnBannerLoaded(string platform, string placement)
        {
        }

        public void OnBannerShowed(string platform, string placement)
        {
            Server.Instance.ReportBannerAdShow(platform, placement);
        }

        public void OnBannerClosed(string platform, string placement)
        {
        }

        public void OnBannerClicked(string platform, string placement)
        {
            Server.Instance.ReportBannerAdClick(platform, placement);
        }

        public void OnBannerError(string platform, string placement, string errMsg)
        {
        }

        //topon开屏
        public void ShowSplashAd()
        {
            // Reaches the current Android activity through JNI and calls its ShowSplashAd method
            // with no arguments; this needs the Android player and that method on the activity.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("ShowSplashAd", new object[] { });
        }
    }
}
