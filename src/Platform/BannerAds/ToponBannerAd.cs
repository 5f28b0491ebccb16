/*
 * Wraps the TopOn banner API in the same init, load and show shape as the video and interstitial
 * wrappers. Load registers the wrapper as the SDK's banner listener and requests a banner. Show
 * stores the placement name before asking the SDK to show the loaded banner, and Hide asks the SDK
 * to take it down; a banner stays loaded after it is hidden, so it is not reloaded. The listener
 * methods forward the SDK's events to AdsManager.
 */
using System.Collections.Generic;
using AnyThinkAds.Api;
using BrameTo;

namespace Platform.BannerAds
{
    public class ToponBannerAd : ATBannerAdListener
    {
        private string mPlacementId;
        private string mPlacementName;
        private string mShowedPlacementName;

        public ToponBannerAd(string name, string id)
        {
            mPlacementId = id;
            mPlacementName = name;
        }

        public void Init()
        {
        }

        public void Load()
        {
            Dictionary<string, object> extra = new Dictionary<string, object>();
            extra.Add("UserId", "");

            ATBannerAd.Instance.setListener(this);
            ATBannerAd.Instance.loadBannerAd(mPlacementId, extra);
        }

        public void Show(string placement = null)
        {
            // As with the other wrappers, the show event reports the placement passed here and
            // falls back to the name given at construction.
            mShowedPlacementName = placement == null ? mPlacementName : placement;
            ATBannerAd.Instance.showBannerAd(mPlacementId);
        }

        public void Hide()
        {
            ATBannerAd.Instance.hideBannerAd(mPlacementId);
        }

        //回调 ATBannerAdListener
        public void onBannerAdLoad(string placementId)
        {
            AdsManager.Instance.OnBannerLoaded("Topon", mPlacementName);
        }

        public void onBannerAdLoadFail(string placementId, string code, string message)
        {
            AdsManager.Instance.OnBannerError("Topon", mPlacementName, message);
        }

        public void onBannerAdShow(string placementId, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
            AdsManager.Instance.OnBannerShowed("Topon", mShowedPlacementName);
        }

        public void onBannerAdFailedToShow(string placementId)
        {
            AdsManager.Instance.OnBannerError("Topon", mPlacementName, "failed to show.");
        }

        public void onBannerAdClose(string placementId, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
            AdsManager.Instance.OnBannerClosed("Topon", mPlacementName);
        }
    }
}
