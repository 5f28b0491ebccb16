// Stand-in for the TopOn/AnyThink SDK's ATCallbackInfo: the details of a shown ad that the SDK
// passes to the listeners. The game reads only the ad source id.
namespace AnyThinkAds.Api
{
    public class ATCallbackInfo
    {
        public readonly string adsource_id;

        internal ATCallbackInfo(string adsourceId)
        {
            adsource_id = adsourceId;
        }
    }
}
