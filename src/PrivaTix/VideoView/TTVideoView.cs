/*
 * Offers one free booster in exchange for a rewarded video. SetUpUI shows only the recall, hint or
 * refresh button that matches FreeBoostController's wanted boost. If a video is loaded, each
 * button plays it; the reward callback then adds one of that booster, logs an analytics source
 * event, closes the view and reports the video to the server. With no video loaded, a toast
 * appears and nothing else happens.
 */
using DG.Tweening;
using GameAnalyticsSDK;
using I2.Loc;
using BrameTo;
using SuperScrollView;
using PrivaTix.GameView;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PrivaTix.VideoView
{
    public class TTVideoView : MonoBehaviour
    {
        [SerializeField]
        private Button mCloseButton;

        [SerializeField]
        private Button mRecallButton;

        [SerializeField]
        private Button mHintButton;

        [SerializeField]
        private Button mRefreshButton;

        [SerializeField]
        private Image mVideoBgImage;

        private void Awake()
        {
        }

        private void Start()
        {
            mCloseButton.onClick.AddListener(() =>
            {
                // Closes without the click sound that the booster buttons play.
                TTWindowController.CloseView(TTViewNameConst.TT_VIDEO_VIEW);

            });

            mRecallButton.onClick.AddListener(() =>
            {
                TTSoundController.PlayButtonClick();

                // Checked before showing, so an unloaded video gives a toast instead of a call to
                // ShowRewardedVideo.
                if (!MonoSingleton<TTAdsController>.Instance.IsRewardedVideoLoaded())
                {
                    ToastController.ShowToast(LocalizationManager.GetTermTranslation("VideoNotReady"));
                    return;
                }

                // Every grant happens inside this callback, so nothing is added unless the ads
                // controller invokes it.
                MonoSingleton<TTAdsController>.Instance.ShowRewardedVideo(() =>
                {
                    // Adds exactly one recall; RecallButton's per-frame UpdateCount then shows it.
                    Singleton<TTUserDataController>.Instance.UserBackPackData.ItemRecallCount++;
                    GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "BoostRecall", 1, "Ads", "Video");
                    TTWindowController.CloseView(TTViewNameConst.TT_VIDEO_VIEW);
                    MonoSingleton<Server>.Instance.ReportLevelVideo("World_01", "Stage_01", Singleton<TTLevelController>.Instance.GetCurrentLevel());
                }, "VideoViewRecall");

            });

            mHintButton.onClick.AddListener(() =>
            {
                TTSoundController.PlayButtonClick();

                if (!MonoSingleton<TTAdsController>.Instance.IsRewardedVideoLoaded())
                {
                    ToastController.ShowToast(LocalizationManager.GetTermTranslation("VideoNotReady"));
                    return;
                }

                MonoSingleton<TTAdsController>.Instance.ShowRewardedVideo(() =>
                {
                    // Adds one hint, shown by HintButton on its next Update.
                    Singleton<TTUserDataController>.Instance.UserBackPackData.ItemHintCount++;
                    GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "BoostHint", 1, "Ads", "Video");
                    TTWindowController.CloseView(TTViewNameConst.TT_VIDEO_VIEW);
                    MonoSingleton<Server>.Instance.ReportLevelVideo("World_01", "Stage_01", Singleton<TTLevelController>.Instance.GetCurrentLevel());
                }, "VideoViewHint");
            });

            mRefreshButton.onClick.AddListener(() =>
            {
                TTSoundController.PlayButtonClick();

                if (!MonoSingleton<TTAdsController>.Instance.IsRewardedVideoLoaded())
                {
                    ToastController.ShowToast(LocalizationManager.GetTermTranslation("VideoNotReady"));
                    return;
                }

                MonoSingleton<TTAdsController>.Instance.ShowRewardedVideo(() =>
                {
                    // Adds one refresh, shown by RefreshButton on its next Update.
                    Singleton<TTUserDataController>.Instance.UserBackPackData.ItemRefreshCount++;
                    GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "BoostRefresh", 1, "Ads", "Video");
                    TTWindowController.CloseView(TTViewNameConst.TT_VIDEO_VIEW);
                    MonoSingleton<Server>.Instance.ReportLevelVideo("World_01", "Stage_01", Singleton<TTLevelController>.Instance.GetCurrentLevel());
                }, "VideoViewRefresh");
            });

            // Runs once in Start after the listeners are attached; it is public and can be called
            // again to reapply the wanted boost.
            SetUpUI();
        }

        public void SetUpUI()
        {
            // The three checks are independent; a boost type other than these three leaves every
            // button in its scene-authored active state.
            var boostWanted = MonoSingleton<FreeBoostController>.Instance.GetBoostWanted();

            if (boostWanted == FreeBoostController.BoostType.Hint)
            {
                mRecallButton.gameObject.SetActive(false);
                mHintButton.gameObject.SetActive(true);
                mRefreshButton.gameObject.SetActive(false);
            }

            if (boostWanted == FreeBoostController.BoostType.Recall)
            {
                mRecallButton.gameObject.SetActive(true);
                mHintButton.gameObject.SetActive(false);
                mRefreshButton.gameObject.SetActive(false);
            }

            if (boostWanted == FreeBoostController.BoostType.Refresh)
            {
                mRecallButton.gameObject.SetActive(false);
                mHintButton.gameObject.SetActive(false);
                mRefreshButton.gameObject.SetActive(true);
            }
        }
    }
}
