// Stand-in for the TopOn/AnyThink SDK's banner API (ATBannerAd and ATBannerAdListener): a load is
// answered at once by ATAdNetwork (loaded, or load failed when there is no fill); a loaded banner
// shows until it is hidden, and stays loaded, so it can be shown again. Showing a banner that is
// already shown, or hiding one that is not, changes nothing. Showing one that is not loaded only
// reports the failure to show.
using System.Collections.Generic;

namespace AnyThinkAds.Api
{
    public interface ATBannerAdListener
    {
        void onBannerAdLoad(string placementId);
        void onBannerAdLoadFail(string placementId, string code, string message);
        void onBannerAdShow(string placementId, ATCallbackInfo callbackInfo);
        void onBannerAdFailedToShow(string placementId);
        void onBannerAdClose(string placementId, ATCallbackInfo callbackInfo);
    }

    public class ATBannerAd
    {
        private static readonly ATBannerAd instance = new ATBannerAd();

        private readonly ATLoadedAds mAds = new ATLoadedAds();
        private readonly HashSet<string> mShown = new HashSet<string>();
        private ATBannerAdListener mListener;

        public static ATBannerAd Instance
        {
            get { return instance; }
        }

        public void setListener(ATBannerAdListener listener)
        {
            mListener = listener;
        }

        public void loadBannerAd(string placementId, Dictionary<string, object> pairs)
        {
            ATBannerAdListener listener = mListener;
            if (mAds.Request(placementId))
            {
                listener?.onBannerAdLoad(placementId);
            }
            else
            {
                listener?.onBannerAdLoadFail(placementId, ATAdNetwork.NoFillCode, ATAdNetwork.NoFillMessage);
            }
        }

        public void showBannerAd(string placementId)
        {
            ATBannerAdListener listener = mListener;
            if (!mAds.IsReady(placementId))
            {
                listener?.onBannerAdFailedToShow(placementId);
                return;
            }
            if (!mShown.Add(placementId))
            {
                return;
            }
            listener?.onBannerAdShow(placementId, new ATCallbackInfo(ATAdNetwork.AdSourceId));
        }

        public void hideBannerAd(string placementId)
        {
            if (placementId == null || !mShown.Remove(placementId))
            {
                return;
            }
            mListener?.onBannerAdClose(placementId, new ATCallbackInfo(ATAdNetwork.AdSourceId));
        }

        internal void Reset()
        {
            mAds.Clear();
            mShown.Clear();
            mListener = null;
        }
    }
}
