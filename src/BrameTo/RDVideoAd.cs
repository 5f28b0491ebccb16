/*
 * Wraps the TopOn rewarded-video API in the same load, check and show shape as the interstitial
 * wrapper, with a callback that receives whether the reward was earned. Load sets this object as
 * the SDK listener and requests a video. Show stores the placement name and callback before asking
 * the SDK to play. Closing the video reloads the next one and then passes the SDK's reward flag to
 * the callback.
 */
using System;
using System.Collections.Generic;
using AnyThinkAds.Api;

namespace BrameTo
{
    public abstract class RDVideoAd 
    {
        public abstract void Init();
        public abstract bool IsLoaded();
        public abstract void Load();
        public abstract void Show(Action<bool> onReward, string placement = null);
    }
    public class ToponVideoAd : RDVideoAd, ATRewardedVideoListener
    {
        private string mPlacementId;
        private string mPlacementName;
        private string mShowedPlacementName;
        private Action<bool> mOnRewardAction;

        public ToponVideoAd(string name, string id)
        {
            mPlacementId = id;
            mPlacementName = name;
        }

        public override void Init()
        {
        }

        public override bool IsLoaded()
        {
            return ATRewardedVideo.Instance.hasAdReady(mPlacementId);
        }

        public override void Load()
        {
            Dictionary<string, string> extra = new Dictionary<string, string>();
            extra.Add("UserId", "");

            ATRewardedVideo.Instance.setListener(this);
            ATRewardedVideo.Instance.loadVideoAd(mPlacementId, extra);
        }

        public override void Show(Action<bool> onReward, string placement = null)
        {
            // Falls back to the name given at construction when no placement is passed.
            mShowedPlacementName = placement == null ? mPlacementName : placement;
            mOnRewardAction = onReward;
            ATRewardedVideo.Instance.showAd(mPlacementId);
        }

        public void onRewardedVideoAdLoaded(string placementId)
        {
            AdsManager.Instance.OnVideoLoaded("Topon", mPlacementName);
        }

        public void onRewardedVideoAdLoadFail(string placementId, string code, string message)
        {
            AdsManager.Instance.OnVideoError("Topon", mPlacementName, message);
        }

        public void onRewardedVideoAdPlayStart(string placementId, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
            // Show and click events report the SDK's ad source id as the platform, whereas the
            // other events report "Topon".
            AdsManager.Instance.OnVideoShowed(callbackInfo.adsource_id, mShowedPlacementName);
        }

        public void onRewardedVideoAdPlayEnd(string placementId, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
        }

        public void onRewardedVideoAdPlayFail(string placementId, string code, string message)
        {
            // A play failure reports an error but never calls the stored callback, so the caller
            // receives no result at all.
            AdsManager.Instance.OnVideoError("Topon", mPlacementName, message);
        }

        public void onRewardedVideoAdPlayClosed(string placementId, bool isReward, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
            AdsManager.Instance.OnVideoClosed("Topon", mPlacementName);
            Load();

            // isReward comes from the SDK's close event; the separate onReward event is only
            // forwarded to AdsManager and does not trigger the callback.
            mOnRewardAction?.Invoke(isReward);
        }

        public void onRewardedVideoAdPlayClicked(string placementId, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
            AdsManager.Instance.OnVideoClicked(callbackInfo.adsource_id, mShowedPlacementName);
        }

        public void onReward(string placementId, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
            AdsManager.Instance.OnVideoRewarded("Topon", mPlacementName);
        }
    }
}
