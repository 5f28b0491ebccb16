/*
 * The game's own reporting of events, level progress and ad impressions. There is no server to
 * send them to, so each report is written to the log as one line with its name and its values.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace BrameTo
{
    /// <summary>
    /// Turns each report into one Debug.Log line that begins with "Server " and the report's name.
    /// ReportEvent builds its line from the name and any parameter pairs. Each level method and
    /// each ad method only passes its own name, as a fixed string, to the shared static ReportLevel
    /// or ReportAd, which format the rest. No state is kept between calls, so they can come in any
    /// order.
    /// </summary>
    public class Server : MonoSingleton<Server>
    {
        public void ReportEvent(string name, Dictionary<string, string> param = null)
        {
            var line = new StringBuilder("Server ReportEvent: name=").Append(name);
            // A null dictionary logs the name alone, and an empty one gives the same line. Pairs
            // follow in the dictionary's enumeration order: name "win" with coins=5 gives "Server
            // ReportEvent: name=win, coins=5".
            if (param != null)
            {
                foreach (var kv in param)
                {
                    line.Append(", ").Append(kv.Key).Append('=').Append(kv.Value);
                }
            }
            Debug.Log(line.ToString());
        }

        /// <summary>
        /// Each level report passes its own method name as the label, so ReportLevelStart("W1",
        /// "S2", 3) logs "Server ReportLevelStart: world=W1, stage=S2, level=3".
        /// </summary>
        public void ReportLevelStart(string world, string stage, int level)
        {
            ReportLevel("ReportLevelStart", world, stage, level);
        }

        public void ReportLevelSucceed(string world, string stage, int level)
        {
            ReportLevel("ReportLevelSucceed", world, stage, level);
        }

        public void ReportLevelFail(string world, string stage, int level)
        {
            ReportLevel("ReportLevelFail", world, stage, level);
        }

        public void ReportLevelRestart(string world, string stage, int level)
        {
            ReportLevel("ReportLevelRestart", world, stage, level);
        }

        public void ReportLevelHint(string world, string stage, int level)
        {
            ReportLevel("ReportLevelHint", world, stage, level);
        }

        public void ReportLevelRecall(string world, string stage, int level)
        {
            ReportLevel("ReportLevelRecall", world, stage, level);
        }

        public void ReportLevelRefresh(string world, string stage, int level)
        {
            ReportLevel("ReportLevelRefresh", world, stage, level);
        }

        public void ReportLevelRevive(string world, string stage, int level)
        {
            ReportLevel("ReportLevelRevive", world, stage, level);
        }

        public void ReportLevelVideo(string world, string stage, int level)
        {
            ReportLevel("ReportLevelVideo", world, stage, level);
        }

        /// <summary>
        /// The ad reports work the same way through ReportAd: ("Topon", "Home") logs "Server
        /// ReportRewardedVideoAdShow: platform=Topon, placement=Home".
        /// </summary>
        public void ReportRewardedVideoAdShow(string platform, string placement)
        {
            ReportAd("ReportRewardedVideoAdShow", platform, placement);
        }

        public void ReportRewardedVideoAdClick(string platform, string placement)
        {
            ReportAd("ReportRewardedVideoAdClick", platform, placement);
        }

        public void ReportInterstitialAdShow(string platform, string placement)
        {
            ReportAd("ReportInterstitialAdShow", platform, placement);
        }

        public void ReportInterstitialAdClick(string platform, string placement)
        {
            ReportAd("ReportInterstitialAdClick", platform, placement);
        }

        public void ReportBannerAdShow(string platform, string placement)
        {
            ReportAd("ReportBannerAdShow", platform, placement);
        }

        public void ReportBannerAdClick(string platform, string placement)
        {
            ReportAd("ReportBannerAdClick", platform, placement);
        }

        /// <summary>
        /// It is static because it reads nothing from the instance. A null world or stage is
        /// concatenated as an empty string.
        /// </summary>
        private static void ReportLevel(string report, string world, string stage, int level)
        {
            Debug.Log("Server " + report + ": world=" + world + ", stage=" + stage + ", level=" + level);
        }

        /// <summary>
        /// The same null rule holds here, so a null placement leaves "placement=" at the end of the
        /// line.
        /// </summary>
        private static void ReportAd(string report, string platform, string placement)
        {
            Debug.Log("Server " + report + ": platform=" + platform + ", placement=" + placement);
        }
    }
}
