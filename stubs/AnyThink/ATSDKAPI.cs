// Stand-in for the TopOn/AnyThink SDK's ATSDKAPI: starting the SDK. A started SDK holds no ads
// yet, so initSDK forgets every ad loaded before it and every listener set before it (a new start
// of the game begins with an empty ad cache).
using UnityEngine;

namespace AnyThinkAds.Api
{
    public class ATSDKAPI
    {
        public static void initSDK(string appId, string appKey)
        {
            ATRewardedVideo.Instance.Reset();
            ATInterstitialAd.Instance.Reset();
            ATBannerAd.Instance.Reset();
            Debug.Log("ATSDKAPI: initSDK " + appId);
        }
    }
}
