/*
 * Result screen for the watermelon mini-game. On Start it consumes one play via ReduceTimes, wires
 * the close and double-reward buttons, and fills the score, best score, surpassed-percent and coin
 * texts from TTWatermelonGameController. Closing grants the normal coins, swaps the game and
 * reward views for the playground, resumes the tutorial, and shows an interstitial when
 * TTAdsController says one is due. The double button needs a loaded rewarded video and grants
 * double coins only from the video callback.
 */
using BranoLio;
using PrivaTix;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TTWatermelonRewardView : MonoBehaviour
{
    [SerializeField]
    private Button mCloseButton;

    [SerializeField]
    private Button mDoubleRewardButton;

    [SerializeField]
    private TextMeshProUGUI mScoreText;

    [SerializeField]
    private TextMeshProUGUI mBestScoreText;

    [SerializeField]
    private TextMeshProUGUI mSurpassPlayerPercentText;

    [SerializeField]
    private TextMeshProUGUI mCoinText;



    void Start()
    {
        // ReduceTimes runs each time this view starts, so every showing of the screen uses up one
        // play.
        RefreshPlayTimes();
        InitButtons();
        InitText();
    }

    void RefreshPlayTimes()
    {
        Singleton<TTWatermelonGameController>.Instance.ReduceTimes();
    }

    void InitButtons()
    {
        mCloseButton.onClick.AddListener(() =>
        {
            TTSoundController.PlayButtonClick();
            Singleton<TTWatermelonGameController>.Instance.ReceiveCoin();
            TTWindowController.CloseView(TTViewNameConst.TT_WATERMELON_GAME_VIEW);
            TTWindowController.CloseView(TTViewNameConst.TT_WATERMELON_REWARD_VIEW);
            TTWindowController.ShowNormalView(TTViewNameConst.TT_PLAYGROUND_VIEW);

            Singleton<TTPlaygroundController>.Instance.ContinueTutorial();

            // The interstitial comes after navigation and its completion callback does nothing, so
            // the playground is already showing behind it.
            if (MonoSingleton<TTAdsController>.Instance.ShouldShowInterAdsAfterFailOrRestart())
            {
                MonoSingleton<TTAdsController>.Instance.ShowInterstitial(() =>
                {
                }, "TinyGameReward");
            }
        });

        mDoubleRewardButton.onClick.AddListener(() => {
            if (!MonoSingleton<TTAdsController>.Instance.IsRewardedVideoLoaded())
            {
                // Without a loaded video the player only gets a localized "VideoNotReady" toast
                // and the view stays open.
                ToastController.ShowToast(LocalizationManager.GetTermTranslation("VideoNotReady", true, 0, true, false, null, null));
                return;
            }

            MonoSingleton<TTAdsController>.Instance.ShowRewardedVideo(() =>
            {
                // The reward work is queued onto the main-thread queue so the sound, coin and view
                // calls run on Unity's main thread.
                BranoLio.DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
                {
                    TTSoundController.PlayButtonClick();
                    Singleton<TTWatermelonGameController>.Instance.DoubleReceiveCoin();
                    TTWindowController.CloseView(TTViewNameConst.TT_WATERMELON_GAME_VIEW);
                    TTWindowController.CloseView(TTViewNameConst.TT_WATERMELON_REWARD_VIEW);
                    TTWindowController.ShowNormalView(TTViewNameConst.TT_PLAYGROUND_VIEW);

                    Singleton<TTPlaygroundController>.Instance.ContinueTutorial();
                });
            }, "WatermelonVideo");
        });
    }

    void InitText()
    {
        mScoreText.text = Singleton<TTWatermelonGameController>.Instance.GetCurScore().ToString();
        mBestScoreText.text = Singleton<TTWatermelonGameController>.Instance.GetBestRecord().ToString();
        mSurpassPlayerPercentText.text = Singleton<TTWatermelonGameController>.Instance.GetSurpassedPlayerPercent();
        mCoinText.text = Singleton<TTWatermelonGameController>.Instance.GetRewardCoin().ToString();
    }

    void Update()
    {
    }
}
