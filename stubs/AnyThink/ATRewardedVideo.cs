// Stand-in for the TopOn/AnyThink SDK's rewarded video API (ATRewardedVideo and
// ATRewardedVideoListener): a load is answered at once by ATAdNetwork (loaded, or load failed when
// there is no fill); a loaded video shows and is watched to the end: play start, reward, play end,
// closed with the reward given (or, when ATAdNetwork.WatchToEnd is false, closed early: play start,
// closed without the reward). A shown video is used up until it is loaded again. Showing one that
// is not loaded only reports the play failure.
using System.Collections.Generic;

namespace AnyThinkAds.Api
{
    public interface ATRewardedVideoListener
    {
        void onRewardedVideoAdLoaded(string placementId);
        void onRewardedVideoAdLoadFail(string placementId, string code, string message);
        void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayFail(string placementId, string code, string message);
        void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo);
        void onReward(string placementId, ATCallbackInfo callbackInfo);
    }

    public class ATRewardedVideo
    {
        private static readonly ATRewardedVideo instance = new ATRewardedVideo();

        private readonly ATLoadedAds mAds = new ATLoadedAds();
        private ATRewardedVideoListener mListener;

        public static ATRewardedVideo Instance
        {
            get { return instance; }
        }

        public void setListener(ATRewardedVideoListener listener)
        {
            mListener = listener;
        }

        public void loadVideoAd(string placementId, Dictionary<string, string> pairs)
        {
            ATRewardedVideoListener listener = mListener;
            if (mAds.Request(placementId))
            {
                listener?.onRewardedVideoAdLoaded(placementId);
            }
            else
            {
                listener?.onRewardedVideoAdLoadFail(placementId, ATAdNetwork.NoFillCode, ATAdNetwork.NoFillMessage);
            }
        }

        public bool hasAdReady(string placementId)
        {
            return mAds.IsReady(placementId);
        }

        public void showAd(string placementId)
        {
            ATRewardedVideoListener listener = mListener;
            if (!mAds.Take(placementId))
            {
                listener?.onRewardedVideoAdPlayFail(placementId, "not_ready", "no rewarded video loaded for this placement");
                return;
            }

            ATCallbackInfo callbackInfo = new ATCallbackInfo(ATAdNetwork.AdSourceId);
            if (listener == null)
            {
                return;
            }
            listener.onRewardedVideoAdPlayStart(placementId, callbackInfo);
            if (ATAdNetwork.WatchToEnd)
            {
                listener.onReward(placementId, callbackInfo);
                listener.onRewardedVideoAdPlayEnd(placementId, callbackInfo);
            }
            listener.onRewardedVideoAdPlayClosed(placementId, ATAdNetwork.WatchToEnd, callbackInfo);
        }

        internal void Reset()
        {
            mAds.Clear();
            mListener = null;
        }
    }
}
