// Stand-in for the TopOn/AnyThink SDK's interstitial API (ATInterstitialAd and
// ATInterstitialAdListener): a load is answered at once by ATAdNetwork (loaded, or load failed
// when there is no fill); a loaded interstitial shows and is closed. A shown ad is used up until
// it is loaded again. Showing one that is not loaded only reports the failure to show.
using System.Collections.Generic;

namespace AnyThinkAds.Api
{
    public interface ATInterstitialAdListener
    {
        void onInterstitialAdLoad(string placementId);
        void onInterstitialAdLoadFail(string placementId, string code, string message);
        void onInterstitialAdShow(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdFailedToShow(string placementId);
        void onInterstitialAdClose(string placementId, ATCallbackInfo callbackInfo);
    }

    public class ATInterstitialAd
    {
        private static readonly ATInterstitialAd instance = new ATInterstitialAd();

        private readonly ATLoadedAds mAds = new ATLoadedAds();
        private ATInterstitialAdListener mListener;

        public static ATInterstitialAd Instance
        {
            get { return instance; }
        }

        public void setListener(ATInterstitialAdListener listener)
        {
            mListener = listener;
        }

        public void loadInterstitialAd(string placementId, Dictionary<string, string> pairs)
        {
            ATInterstitialAdListener listener = mListener;
            if (mAds.Request(placementId))
            {
                listener?.onInterstitialAdLoad(placementId);
            }
            else
            {
                listener?.onInterstitialAdLoadFail(placementId, ATAdNetwork.NoFillCode, ATAdNetwork.NoFillMessage);
            }
        }

        public bool hasInterstitialAdReady(string placementId)
        {
            return mAds.IsReady(placementId);
        }

        public void showInterstitialAd(string placementId)
        {
            ATInterstitialAdListener listener = mListener;
            if (!mAds.Take(placementId))
            {
                listener?.onInterstitialAdFailedToShow(placementId);
                return;
            }

            ATCallbackInfo callbackInfo = new ATCallbackInfo(ATAdNetwork.AdSourceId);
            if (listener == null)
            {
                return;
            }
            listener.onInterstitialAdShow(placementId, callbackInfo);
            listener.onInterstitialAdClose(placementId, callbackInfo);
        }

        internal void Reset()
        {
            mAds.Clear();
            mListener = null;
        }
    }
}
