/*
 * Wraps the TopOn interstitial API behind a small load, check and show contract. Load registers
 * the wrapper as the SDK's listener and requests an ad. Show stores the placement name and close
 * callback, and the SDK then drives the listener methods, which forward events to AdsManager. On
 * close the wrapper requests the next ad at once and then runs the stored callback.
 */
using System;
using System.Collections.Generic;
using AnyThinkAds.Api;

namespace BrameTo
{
    public abstract class RDInterstitialAd 
    {
        public abstract void Init();
        public abstract bool IsLoaded();
        public abstract void Load();
        public abstract void Show(Action onClose, string placement = null);
    }

    public class ToponInterstitialAd : RDInterstitialAd, ATInterstitialAdListener
    {
        private string mPlacementId;
        private string mPlacementName;
        private string mShowedPlacementName;
        /// <summary>
        /// Callback given to Show and run on close; it stays set until the next Show replaces it.
        /// </summary>
        private Action mOnCloseAction;

        public ToponInterstitialAd(string name, string id)
        {
            mPlacementId = id;
            mPlacementName = name;
        }

        public override void Init()
        {
        }

        public override bool IsLoaded()
        {
            return ATInterstitialAd.Instance.hasInterstitialAdReady(mPlacementId);
        }

        public override void Load()
        {
            Dictionary<string, string> extra = new Dictionary<string, string>();
            extra.Add("UserId", "");

            // The listener is set on every load, so the SDK's shared interstitial instance reports
            // to whichever wrapper loaded last.
            ATInterstitialAd.Instance.setListener(this);
            ATInterstitialAd.Instance.loadInterstitialAd(mPlacementId, extra);
        }

        public override void Show(Action onClose, string placement = null)
        {
            // Load and error events report the fixed name, while show and click events report this
            // one; Show(cb, "level_end") reports "level_end" and Show(cb) reports "INTER".
            mShowedPlacementName = placement == null ? mPlacementName : placement;
            mOnCloseAction = onClose;
            ATInterstitialAd.Instance.showInterstitialAd(mPlacementId);
        }

        //回调 ATInterstitialAdListener
        public void onInterstitialAdLoad(string placementId)
        {
            AdsManager.Instance.OnInterstitialLoaded("Topon", mPlacementName);
        }

        public void onInterstitialAdLoadFail(string placementId, string code, string message)
        {
            AdsManager.Instance.OnInterstitialError("Topon", mPlacementName, message);
        }

        public void onInterstitialAdShow(string placementId, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
            AdsManager.Instance.OnInterstitialShowed("Topon", mShowedPlacementName);
        }

        public void onInterstitialAdFailedToShow(string placementId)
        {
            // A show failure reports an error but does not run the stored callback.
            AdsManager.Instance.OnInterstitialError("Topon", mPlacementName, "failed to show.");
        }

        public void onInterstitialAdClose(string placementId, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
            AdsManager.Instance.OnInterstitialClosed("Topon", mPlacementName);
            // The reload comes before the callback, so a new ad is already requested when the game
            // continues.
            Load();

            mOnCloseAction?.Invoke();
        }

        public void onInterstitialAdClick(string placementId, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
            AdsManager.Instance.OnInterstitialClicked("Topon", mShowedPlacementName);
        }

        public void onInterstitialAdStartPlayingVideo(string placementId, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
        }


        public void onInterstitialAdEndPlayingVideo(string placementId, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
        {
        }

        public void onInterstitialAdFailedToPlayVideo(string placementId, string code, string message)
        {
        }
    }
}
