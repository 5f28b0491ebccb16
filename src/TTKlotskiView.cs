/*
 * Screen for the sliding-block mini game. Start sets the game type, wires the pause button, clears
 * the coin text and hides the warning background. It then gives the controller the tile parent,
 * warning image, coin targets and callbacks, builds the game, reports an event and shows a banner
 * ad. BuildGame runs after InitController, so the controller already has its parent and callbacks.
 * OnDestroy hides the banner, and Update refreshes the progress bar every frame.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using PrivaTix;
using BrameTo;

public class TTKlotskiView : MonoBehaviour
{
    // 暂停按钮
    [SerializeField]
    private Button mPauseButton;

    [SerializeField]
    private Transform mTilesTrans;

    // 进度条
    [SerializeField]
    private Image mProgressImage;

    // 金币
    [SerializeField]
    private TextMeshProUGUI mCoinCountText;
    [SerializeField]
    private Image mCoinIcon;

    // Warning背景
    [SerializeField]
    private Image mWarningBg;

    // Use this for initialization
    void Start()
    {
        Singleton<TTPlaygroundController>.Instance.SetTinyGameType(TinyGameType.Klotski);
        InitButtons();
        InitProgressBar();
        InitCoin();
        InitWarningBg();
        InitController();
        BuildGame();
        Server.Instance.ReportEvent("sliding_block");
        TTAdsController.Instance.ShowBannerAd("Klotski", false);
    }


    private void InitButtons()
    {
        mPauseButton.onClick.AddListener(() =>
        {
            TTSoundController.PlayButtonClick();
            TTWindowController.ShowPopupView(TTViewNameConst.TT_TINY_GAME_PAUSE_VIEW);
        });
    }

    private void OnDestroy()
    {
        TTAdsController.Instance.HideBannerAd();
    }

    private void InitController()
    {
        Singleton<TTKlotskiController>.Instance.SetParent(mTilesTrans);
        Singleton<TTKlotskiController>.Instance.SetWarningBg(mWarningBg);
        Singleton<TTKlotskiController>.Instance.ShowCoinFly = ShowAni;
        Singleton<TTKlotskiController>.Instance.SetCoinProperty(mCoinCountText, mCoinIcon.transform);
    }

    private void BuildGame()
    {
        Singleton<TTKlotskiController>.Instance.BuildGame();
    }

    // 初始化警告背景
    private void InitWarningBg()
    {
        // 警告背景
        mWarningBg.gameObject.SetActive(false);
    }

    // 进度条
    private void InitProgressBar()
    {
        // 进度条图片
        mProgressImage = transform.Find("Bg/Content/ProgressObj/ProgressImg").GetComponent<Image>();
        // mProgressImage was just replaced by a path lookup, overriding the serialized reference;
        // the controller then drives that image's fill through this delegate.
        Singleton<TTKlotskiController>.Instance.SetProgressBar = SetProgressBar;
    }

    void SetProgressBar(float amount)
    {
        mProgressImage.fillAmount = amount;
    }

    void ShowAni()
    {
        // Unlike the puzzle view, the flight uses the current level's coin amount from the
        // controller.
        CoinAnimationController.CoinFlyAnim(mCoinCountText, mCoinIcon.transform, transform.position, Singleton<TTKlotskiController>.Instance.GetcurLevelCoin(), 0, 5);
    }

    void InitCoin()
    {
        mCoinCountText.text = "0";
    }

    // Update is called once per frame
    void Update()
    {
        Singleton<TTKlotskiController>.Instance.RefreshProgressBar();
        
    }
}
