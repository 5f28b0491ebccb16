/*
 * Declares the splash ad contract of init, load-state check and load; the TopOn variant adds
 * nothing.
 */
using AnyThinkAds.Api;

namespace BrameTo
{
    public abstract class RDSplashAd 
    {
        public abstract void Init();
        public abstract bool IsLoaded();
        public abstract void Load();
    }

    public abstract class ToponSplashAd : RDSplashAd
    {
    }

    
}
