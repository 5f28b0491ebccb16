// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK.GameAnalytics and its event enums):
// there is no analytics service to send to, so Initialize and each event are written to the log,
// one line each with the event's values. Only the enum values that the game uses are declared;
// the game never depends on their numbers.
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start,
        Complete,
        Fail
    }

    public enum GAResourceFlowType
    {
        Source,
        Sink
    }

    public static class GameAnalytics
    {
        public static void Initialize()
        {
            Debug.Log("GameAnalytics: Initialize");
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01,
            string progression02, string progression03)
        {
            Debug.Log("GameAnalytics: progression " + progressionStatus + " " + progression01 + ":" + progression02
                + ":" + progression03);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01,
            string progression02, string progression03, int score)
        {
            Debug.Log("GameAnalytics: progression " + progressionStatus + " " + progression01 + ":" + progression02
                + ":" + progression03 + " score " + score.ToString(CultureInfo.InvariantCulture));
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount,
            string itemType, string itemId)
        {
            Debug.Log("GameAnalytics: resource " + flowType + " " + amount.ToString(CultureInfo.InvariantCulture)
                + " " + currency + " " + itemType + ":" + itemId);
        }
    }
}
