// Stand-in for the ad network behind the TopOn/AnyThink SDK (no part of the real SDK): the
// network's answer to an ad request, and the ads that it has handed out. An ad is not rebuilt
// here; a request is answered at once.
using System.Collections.Generic;

namespace AnyThinkAds.Api
{
    public static class ATAdNetwork
    {
        // The network's answer: true fills every request. A test sets it false to have no ad loaded.
        public static bool Fill = true;

        // The viewer: true watches every rewarded video to its end; false closes it early, so it
        // closes without the reward. A test sets it false to skip a video.
        public static bool WatchToEnd = true;

        // The ad source reported in ATCallbackInfo for every ad this network serves.
        internal const string AdSourceId = "stand-in-network";

        internal const string NoFillCode = "no_fill";
        internal const string NoFillMessage = "no ad available for this placement";
    }

    // The placements of one ad format that hold a loaded ad.
    internal class ATLoadedAds
    {
        private readonly HashSet<string> mReady = new HashSet<string>();

        public bool IsReady(string placementId)
        {
            return placementId != null && mReady.Contains(placementId);
        }

        // Asks the network for an ad; true when one was filled and is now ready.
        public bool Request(string placementId)
        {
            if (!ATAdNetwork.Fill || placementId == null)
            {
                return false;
            }
            mReady.Add(placementId);
            return true;
        }

        // Uses up the ready ad of a placement; false when there was none.
        public bool Take(string placementId)
        {
            return placementId != null && mReady.Remove(placementId);
        }

        public void Clear()
        {
            mReady.Clear();
        }
    }
}
