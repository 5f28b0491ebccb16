/*
 * Prepares the Zuma mini-game screen. It records the game type, finds the game area and coin
 * widgets by child path, and hides the warning background. It then hands these to
 * TTZumaController, builds the game and places the hole where the controller reports. Start also
 * shows a banner and reports a "zuma" event, and OnDestroy kills warning-background tweens and
 * hides the banner.
 */
using BranoLio;
using PrivaTix;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TTZumaView : MonoBehaviour
{
    [SerializeField]
    private Button mPauseButton;

    [SerializeField]
    private Image mWarningBg;

    private Transform mParent;
    private Transform mHole;

    private TextMeshProUGUI mCoinText;
    private Image mCoinImage;

    void Start()
    {
        InitButtons();
        InitParams();
        InitWwarningBg();
        // Order matters: the controller needs mParent and the coin widgets from InitParams before
        // BuildGame, and InitHole reads GetHolePos only after BuildGame.
        InitController();
        InitHole();

        MonoSingleton<TTAdsController>.Instance.ShowBannerAd("ZumaView", false);
        MonoSingleton<BrameTo.Server>.Instance.ReportEvent("zuma");
    }

    void InitParams()
    {
        Singleton<TTPlaygroundController>.Instance.SetTinyGameType(TinyGameType.Zuma);
        mParent = transform.Find("Bg/Content/GameArea");
        // These paths must match the view's child hierarchy; a missing child makes Find return
        // null and the GetComponent call throw.
        mCoinText = transform.Find("Bg/Content/BalanceBg/CoinCountText").GetComponent<TextMeshProUGUI>();
        mCoinImage = transform.Find("Bg/Content/BalanceBg/CoinIcon").GetComponent<Image>();
        mCoinText.text = "0";
    }

    void InitButtons()
    {
        mPauseButton.onClick.AddListener(() =>
        {
            TTSoundController.PlayButtonClick();
            TTWindowController.ShowPopupView(PrivaTix.TTViewNameConst.TT_TINY_GAME_PAUSE_VIEW);
        });
    }

    void InitController()
    {
        Singleton<TTZumaController>.Instance.SetGameParent(mParent);
        Singleton<TTZumaController>.Instance.SetWarningBg(mWarningBg);
        Singleton<TTZumaController>.Instance.InitCoinParams(mCoinText, mCoinImage);
        Singleton<TTZumaController>.Instance.BuildGame();
    }

    void InitHole()
    {
        mHole = transform.Find("Bg/Content/GameArea/TilesCanvas/Hole");
        mHole.position = Singleton<TTZumaController>.Instance.GetHolePos();
    }

    void InitWwarningBg()
    {
        mWarningBg.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        mWarningBg.transform.DOKill();
        MonoSingleton<TTAdsController>.Instance.HideBannerAd();
    }

    void Update()
    {  
    }
}
