/*
 * Wraps the ad manager for gameplay. Each show call pauses background music, resumes it when the
 * ad closes, and stamps the daily data's LastAdsShowTime. That timestamp lets the two
 * ShouldShowInterAds checks keep interstitials at least 90 seconds apart. Banners are filtered by
 * screen aspect ratio, and the rewarded callback fires only when the ad reports a reward.
 */
using BrameTo;
using BranoLio;
using UnityEngine;

namespace PrivaTix
{
    public class TTAdsController : MonoSingleton<TTAdsController>
    {
        /// <summary>
        /// Stamps the current time as the last ad show and saves it, which restarts the 90-second
        /// cooldown even when no ad was shown.
        /// </summary>
        public void ResetLastAdsShowTime()
        {
            Singleton<TTUserDataController>.Instance.UserDailyData.LastAdsShowTime = TimeUtils.GetCurrentUTSeconds();
            Singleton<TTUserDataController>.Instance.SaveData();
        }

        public bool IsRewardedVideoLoaded()
        {
            return MonoSingleton<AdsManager>.Instance.IsRewardedVideoLoaded();
        }
        
        public void ShowInterstitial(System.Action onClose, string placement = null)
        {
            TTSoundController.StopGameBgMusic();
            MonoSingleton<AdsManager>.Instance.ShowInterstitial(() =>
            {
                TTSoundController.PlayGameBgMusic();
                onClose?.Invoke();
            }, placement);
            // The timestamp is taken right after the show request is issued, not when the ad
            // closes.
            Singleton<TTUserDataController>.Instance.UserDailyData.LastAdsShowTime = TimeUtils.GetCurrentUTSeconds();
            Singleton<TTUserDataController>.Instance.SaveData();
        }
        public void ShowRewardedVideo(System.Action onRewarded, string placement)
        {
            TTSoundController.StopGameBgMusic();
            // Music resumes whether or not the reward was earned, but onRewarded runs only when
            // isReward is true.
            MonoSingleton<AdsManager>.Instance.ShowRewardedVideo((isReward) =>
            {
                TTSoundController.PlayGameBgMusic();
                if (isReward)
                {
                    onRewarded?.Invoke();
                }
            }, placement);
            Singleton<TTUserDataController>.Instance.UserDailyData.LastAdsShowTime = TimeUtils.GetCurrentUTSeconds();
            Singleton<TTUserDataController>.Instance.SaveData();
        }

        public bool ShouldShowInterAdsAfterLevel()
        {
            var lastShowTime = Singleton<TTUserDataController>.Instance.UserDailyData.LastAdsShowTime;
            var diffSecondsToLastShow = TimeUtils.GetCurrentUTSeconds() - lastShowTime;
            var preMinSecondToShowAds = 90;
            bool isTimeOk = diffSecondsToLastShow >= preMinSecondToShowAds;

            var currLevel = Singleton<TTUserDataController>.Instance.UserLevelData.CurrentLevel;
            // Example: level 4 with 100 seconds since the last ad and a loaded interstitial gives
            // true, while level 5 or a 60-second gap gives false.
            return currLevel > 3 && currLevel % 2 == 0 &&
                   MonoSingleton<AdsManager>.Instance.IsInterstitialLoaded() &&
                   isTimeOk;
        }
        
        public bool ShouldShowInterAdsAfterFailOrRestart()
        {
            var lastShowTime = Singleton<TTUserDataController>.Instance.UserDailyData.LastAdsShowTime;
            var diffSecondsToLastShow = TimeUtils.GetCurrentUTSeconds() - lastShowTime;
            var preMinSecondToShowAds = 90;
            bool isTimeOk = diffSecondsToLastShow >= preMinSecondToShowAds;
            // Same cooldown and level rule as after a level, but without the even-level
            // requirement.
            return Singleton<TTUserDataController>.Instance.UserLevelData.CurrentLevel > 3 &&
                   MonoSingleton<AdsManager>.Instance.IsInterstitialLoaded() && isTimeOk;
        }
        
        public void ShowBannerAd(string placement, bool ignoreShortScreen = true)
        {
            // 在矮屏手机全面屏手机上，不显示 Banner 广告
            if (ignoreShortScreen && (float)Screen.width / (float) Screen.height >= 0.5625)
            {
                return;
            }
            
            MonoSingleton<AdsManager>.Instance.ShowBannerAd(placement);
        }

        public void HideBannerAd()
        {
            MonoSingleton<AdsManager>.Instance.HideBannerAd();
        }
    }
}
