/*
 * Piggy-bank popup: the stored coins can be claimed at 1x, 2x or 5x once enough rewarded videos
 * have been watched. `Start` pauses level progress, and only the close button saves data and
 * restarts it. The popup fills the texts, progress bar and buttons from `UserBackPackData`. Each
 * claim button routes to `btnCallBack`, which either pays out or plays a video. All three buttons
 * share one `PiggyBankVideoTimes` counter. A successful claim zeroes both that counter and the
 * stored coins, and every change is followed by the Refresh* methods so the UI matches the data.
 */
using DG.Tweening;
using I2.Loc;
using BrameTo;
using BranoLio;
using TMPro;
using PrivaTix;
using UnityEngine;
using UnityEngine.UI;

public class TTPiggyBankView : MonoBehaviour
{
    [SerializeField]
    private Button mCloseButton;
    [SerializeField]
    private Button mVideoOrReceiveButton;
    [SerializeField]
    private Button mDoubleButton;
    [SerializeField]
    private Button mFiveTimesButton;
    [SerializeField]
    private Button mBalanceButton;
    [SerializeField]
    private Image mBgImage;
    [SerializeField]
    private Image mProgress;
    [SerializeField]
    private TextMeshProUGUI mCurCoinText;
    [SerializeField]
    private TextMeshProUGUI mDoubleCurCoinText;
    [SerializeField]
    private TextMeshProUGUI mFiveTimesCurCoinText;
    [SerializeField]
    private Image mCurVideoImage;
    [SerializeField]
    private Image mDoubleVideoImage;
    [SerializeField]
    private Image mFiveTimesVideoImage;
    [SerializeField]
    private TextMeshProUGUI mCurPiggyCoinText;
    [SerializeField]
    private TextMeshProUGUI mCurDoublePiggyCoinText;
    [SerializeField]
    private TextMeshProUGUI mCurFiveTimesPiggyCoinText;
    [SerializeField]
    private TextMeshProUGUI mCanReceiveCurText;
    [SerializeField]
    private TextMeshProUGUI mCanReceiveDoubleText;
    [SerializeField]
    private TextMeshProUGUI mCanReceiveFiveTimesText;
    [SerializeField]
    private Image mBalanceCoinIcon;
    [SerializeField]
    private TextMeshProUGUI mBalanceTxt;

    /// <summary>
    /// Denominator for the progress bar only; the claim threshold in `canReceiveCoin` is a separate
    /// 1000.
    /// </summary>
    private int maxPiggyCoin = 1500;

    private void Awake()
    {

    }

    private void Start()
    {
        TTLevelController.Instance.PauseGameProgress();
        RefreshCoinText();
        InitButtons();
        RefreshProgress();
        Server.Instance.ReportEvent("piggy_bank");
    }

    private void RefreshProgress()
    {
        // Dividing by 1f forces float division, e.g. 750 coins gives 750 / 1500 = 0.5 fill instead
        // of integer 0.
        float progress = TTUserDataController.Instance.UserBackPackData.PiggyBankCoin/1f / maxPiggyCoin;
        mProgress.fillAmount = progress;
    }

    /// <summary>
    /// 初始化按钮
    /// </summary>
    private void InitButtons()
    {
        // Shows the video state first; `RefreshBtn` below then switches each button to its real
        // state from the counter.
        mCurVideoImage.gameObject.SetActive(true);
        mDoubleVideoImage.gameObject.SetActive(true);
        mFiveTimesVideoImage.gameObject.SetActive(true);
        mCanReceiveCurText.gameObject.SetActive(false);
        mCanReceiveDoubleText.gameObject.SetActive(false);
        mCanReceiveFiveTimesText.gameObject.SetActive(false);
        // 关闭
        mCloseButton.onClick.AddListener(() =>
        {
            TTSoundController.PlayButtonClick();
            TTUserDataController.Instance.SaveData();
            TTLevelController.Instance.StartGameProgress();
            TTWindowController.CloseView(TTViewNameConst.TT_PIGGY_BANK_VIEW);
        });
        // Runs before the listeners are attached, so the buttons already reflect the saved count
        // when the view appears.
        RefreshBtn();
        // 播放视频或者领取金币
        mVideoOrReceiveButton.onClick.AddListener(delegate ()
        {
            TTSoundController.PlayButtonClick();
            btnCallBack(1);
        });
        // 播放视频或者领取金币2倍
        mDoubleButton.onClick.AddListener(delegate ()
        {
            TTSoundController.PlayButtonClick();
            btnCallBack(2);
        });
        // 播放视频或者领取金币5倍
        mFiveTimesButton.onClick.AddListener(delegate ()
        {
            TTSoundController.PlayButtonClick();
            btnCallBack(5);
        });

        // 购买金币
        mBalanceButton.onClick.AddListener(delegate ()
        {
            TTSoundController.PlayButtonClick();
            TTWindowController.ShowPopupView(TTViewNameConst.TT_STORE_VIEW);
        });
    }

    /// <summary>
    /// `receiveLevel` is the payout multiplier (1, 2 or 5) and picks the required video count: 5, 8
    /// or 15. The coin check comes first, so below 1000 coins neither a payout nor a video happens.
    /// If the count is met, the stored coins are paid out. Otherwise the call falls through to the
    /// rewarded video, and so does any other `receiveLevel` value.
    /// </summary>
    private void btnCallBack(int receiveLevel)
    {
        int videoTimes = TTUserDataController.Instance.UserBackPackData.PiggyBankVideoTimes;
        // 未满足到达最大容量1000
        if (!canReceiveCoin())
        {
            ToastController.ShowToast(LocalizationManager.GetTranslation("PiggyBankNotEnoughCoin"));
            return;
        }
        if (receiveLevel == 1)
        {
            if (videoTimes >= 5)
            {
                // The counter is shared across all three buttons, so claiming at 1x with 5 videos
                // also gives up progress toward the 2x and 5x tiers.
                TTUserDataController.Instance.UserBackPackData.PiggyBankVideoTimes = 0;
                int coin = TTUserDataController.Instance.UserBackPackData.PiggyBankCoin;
                // `UserCoin` is raised before `ShowCoinFly` because the animation reads the new
                // balance as its end value.
                TTUserDataController.Instance.UserBackPackData.UserCoin += coin;
                ShowCoinFly(mVideoOrReceiveButton.transform.position, 10);
                TTUserDataController.Instance.UserBackPackData.PiggyBankCoin = 0;
                RefreshCoinText();
                RefreshProgress();
                RefreshBtn();
                return;
            }
        } else if (receiveLevel == 2)
        {
            if (videoTimes >= 8)
            {
                TTUserDataController.Instance.UserBackPackData.PiggyBankVideoTimes = 0;
                int coin = TTUserDataController.Instance.UserBackPackData.PiggyBankCoin;
                // For example, 1200 stored coins claimed with 8 videos adds 2400.
                TTUserDataController.Instance.UserBackPackData.UserCoin += coin*2;
                ShowCoinFly(mDoubleButton.transform.position, 15);
                TTUserDataController.Instance.UserBackPackData.PiggyBankCoin = 0;
                RefreshCoinText();
                RefreshProgress();
                RefreshBtn();
                return;
            }
        } else if (receiveLevel == 5)
        {
            if (videoTimes >= 15)
            {
                TTUserDataController.Instance.UserBackPackData.PiggyBankVideoTimes = 0;
                int coin = TTUserDataController.Instance.UserBackPackData.PiggyBankCoin;
                TTUserDataController.Instance.UserBackPackData.UserCoin += coin * 5;
                ShowCoinFly(mFiveTimesButton.transform.position, 20);
                TTUserDataController.Instance.UserBackPackData.PiggyBankCoin = 0;
                RefreshCoinText();
                RefreshProgress();
                RefreshBtn();
                return;
            }
        }

        // Below the required count, a click spends this one on a rewarded video instead.
        if (!TTAdsController.Instance.IsRewardedVideoLoaded())
        {
            ToastController.ShowToast(LocalizationManager.GetTranslation("VideoNotReady"));
            return;
        }

        //播放视频
        TTAdsController.Instance.ShowRewardedVideo(delegate ()
        {
            // The reward callback is queued onto the main thread before Unity UI objects are
            // touched.
            DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
            {
                // Each completed video adds one to the counter, which all three buttons compare
                // against their own threshold.
                TTUserDataController.Instance.UserBackPackData.PiggyBankVideoTimes++;
                RefreshBtn();
                RefreshProgress();
                RefreshCoinText();
                RefreshProgress();
            });
        }, "PiggyBank");
    }

    private void ShowCoinFly(Vector3 pos, int count)
    {
        // Coins fly from the clicked button toward the balance icon. `count` sets the number of
        // coins, scaled with the tier: 10, 15 or 20.
        CoinAnimationController.CoinFlyAnim(mBalanceTxt, mBalanceCoinIcon.transform, pos, TTUserDataController.Instance.UserBackPackData.UserCoin
            , 0, count, true);
    }

    private bool canReceiveCoin()
    {
        // The bar holds up to 1500 coins, but claiming unlocks at 1000.
        if (TTUserDataController.Instance.UserBackPackData.PiggyBankCoin < 1000)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 刷新按钮
    /// </summary>
    private void RefreshBtn()
    {
        // Sprites are loaded again on every refresh; `videoSprite` marks "watch video" and
        // `receiveSprite` marks "claim".
        Sprite videoSprite = Resources.Load("Images/Widgets/icon_by_hint", typeof(Sprite)) as Sprite;
        Sprite receiveSprite = Resources.Load("Images/Widgets/icon_buy_recall", typeof(Sprite)) as Sprite;
        int videoTimes = TTUserDataController.Instance.UserBackPackData.PiggyBankVideoTimes;
        // All three labels show the same shared counter, since each tier compares it against a
        // different threshold.
        mCurPiggyCoinText.GetComponent<TextMeshProUGUI>().text = videoTimes.ToString();
        mCurDoublePiggyCoinText.GetComponent<TextMeshProUGUI>().text = videoTimes.ToString();
        mCurFiveTimesPiggyCoinText.GetComponent<TextMeshProUGUI>().text = videoTimes.ToString();
        // Each tier switches on its own threshold, so with 8 videos the 1x and 2x buttons show
        // claim while 5x still shows video.
        if (videoTimes < 5)
        {
            mVideoOrReceiveButton.GetComponent<Image>().sprite = videoSprite;
            mCurVideoImage.gameObject.SetActive(true);
            mCanReceiveCurText.gameObject.SetActive(false);
        }
        else
        {
            mVideoOrReceiveButton.GetComponent<Image>().sprite = receiveSprite;
            mCurVideoImage.gameObject.SetActive(false);
            mCanReceiveCurText.gameObject.SetActive(true);
        }
        if (videoTimes < 8)
        {
            mDoubleButton.GetComponent<Image>().sprite = videoSprite;
            mDoubleVideoImage.gameObject.SetActive(true);
            mCanReceiveDoubleText.gameObject.SetActive(false);
        }
        else
        {
            mDoubleButton.GetComponent<Image>().sprite = receiveSprite;
            mDoubleVideoImage.gameObject.SetActive(false);
            mCanReceiveDoubleText.gameObject.SetActive(true);
        }
        if (videoTimes < 15)
        {
            mFiveTimesButton.GetComponent<Image>().sprite = videoSprite;
            mFiveTimesVideoImage.gameObject.SetActive(true);
            mCanReceiveFiveTimesText.gameObject.SetActive(false);
        }
        else
        {
            mFiveTimesButton.GetComponent<Image>().sprite = receiveSprite;
            mFiveTimesVideoImage.gameObject.SetActive(false);
            mCanReceiveFiveTimesText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 刷新金币数量
    /// </summary>
    private void RefreshCoinText()
    {
        int count = TTUserDataController.Instance.UserBackPackData.PiggyBankCoin;
        mCurCoinText.gameObject.GetComponent<TextMeshProUGUI>().text = count.ToString();
        // Shows what each button would pay: stored coins times 1, 2 or 5.
        mDoubleCurCoinText.gameObject.GetComponent<TextMeshProUGUI>().text = (count*2).ToString();
        mFiveTimesCurCoinText.gameObject.GetComponent<TextMeshProUGUI>().text = (count*5).ToString();
        mBalanceTxt.text = TTUserDataController.Instance.UserBackPackData.UserCoin.ToString();
    }
}
