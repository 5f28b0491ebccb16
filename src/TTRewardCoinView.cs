/*
 * Reward dialog shown when a tiny game ends. On open it pauses the Zuma and Klotski warnings, uses
 * up one play of the current tiny game, and offers a base coin reward. The player can take the
 * base amount by clicking the receive text, which appears after three seconds, or double it by
 * watching a rewarded video. Either path credits the controller first. WaitAndClose then plays the
 * coin fly, counts the offer text down, shakes the balance and closes the tiny-game views back to
 * the playground. isReceived lets only the first claim take effect.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using BrameTo;
using BranoLio;
using SuperScrollView;
using TMPro;
using PrivaTix;
using UnityEngine;
using UnityEngine.UI;

public class TTRewardCoinView : MonoBehaviour
{
    [SerializeField] private Button mDoubleReceiveButton;
    [SerializeField] private Image mBalanceImage;
    [SerializeField] private TextMeshProUGUI mReceiveText;
    [SerializeField] private TextMeshProUGUI mAvailableCoinText;

    /// <summary>
    /// Both claim paths check this before crediting coins, and it is set at the start of
    /// WaitAndClose.
    /// </summary>
    private bool isReceived;
    
    // Start is called before the first frame update
    void Start()
    {
        isReceived = false;
        TTSoundController.PlayLevelCompleted();
        Singleton<TTZumaController>.Instance.PauseWarning();
        Singleton<TTKlotskiController>.Instance.PauseWarning();
        // init buttons
        InitButtons();
        InitText();
        
        InitCoinParams();

        // Only the Zuma, Klotski and Watermelon types lose a play, and any other type changes
        // nothing here.
        if (Singleton<TTPlaygroundController>.Instance.GetTinyGameType() == TinyGameType.Zuma)
        {
            Singleton<TTZumaController>.Instance.ReducePlayTimes();
        }
        else if (Singleton<TTPlaygroundController>.Instance.GetTinyGameType() == TinyGameType.Klotski)
        {
            Singleton<TTKlotskiController>.Instance.ReduceTimes();
        }
        else if (Singleton<TTPlaygroundController>.Instance.GetTinyGameType() == TinyGameType.Watermelon)
        {
            Singleton<TTWatermelonGameController>.Instance.ReduceTimes();
        }
    }
    
    private void InitButtons()
    {
        mDoubleReceiveButton.onClick.AddListener(() =>
        {
            if (!MonoSingleton<TTAdsController>.Instance.IsRewardedVideoLoaded())
            {
                ToastController.ShowToast(I2.Loc.LocalizationManager.GetTranslation("VideoNotReady"));
                return;
            }

            MonoSingleton<TTAdsController>.Instance.ShowRewardedVideo(() =>
            {
                DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
                {
                    // If a single receive finished while the video played, isReceived is already
                    // set and the doubled reward is skipped.
                    if (isReceived)
                    {
                        return;
                    }
                    TTSoundController.PlayButtonClick();
                    Singleton<TTRewardCoinController>.Instance.ReceiveCoin(2);
                    ShowCoinFlyAndCloseVew(Singleton<TTRewardCoinController>.Instance.baseCoinCount * 2);
                });
            }, "TinyGameRewardDoubleCoin");
        });
    }

    private void InitCoinParams()
    {
        mBalanceImage.transform.Find("CoinCount").GetComponent<TextMeshProUGUI>().text =
            Singleton<TTRewardCoinController>.Instance.GetCurrentCoin().ToString();
        // The balance label shows the current coins and the offer label shows the base amount, for
        // example "+20".
        mAvailableCoinText.text = "+" + Singleton<TTRewardCoinController>.Instance.baseCoinCount.ToString();
    }

    private void AvailabeCoinChange()
    {
        StartCoroutine(AvailabeCoinReduce());
    }

    /// <summary>
    /// Counts the offer label down by 5 each frame and stops at zero, so a base of 12 shows +7, +2,
    /// then +0.
    /// </summary>
    private IEnumerator AvailabeCoinReduce()
    {
        int count = Singleton<TTRewardCoinController>.Instance.baseCoinCount;

        while (count > 0)
        {
            count -= 5;
            if (count <= 0)
            {
                count = 0;
            }

            mAvailableCoinText.text = "+" + count;
            yield return 0;
        }
    }

    public void ShowCoinFlyAni()
    {
        var countText = mBalanceImage.transform.Find("CoinCount").GetComponent<TextMeshProUGUI>();
        var coinIcon = mBalanceImage.transform.Find("CoinImage");
        // This runs after the controller has credited the coins, so the balance passed in is
        // already the new total, and the coins fly from the ItemBg position.
        CoinAnimationController.CoinFlyAnim(countText, coinIcon,
            transform.Find("PauseMask/Content/ItemBg").position, 
            Singleton<TTRewardCoinController>.Instance.GetCurrentCoin(),
            0);
    }

    /// <summary>
    /// For 0.4 seconds, repeatedly scales the balance image toward this view's own scale plus 0.1
    /// on each axis and back, then kills the tween.
    /// </summary>
    IEnumerator BalanceShake()
    {
        var endValue = gameObject.transform.localScale + new Vector3(0.1f,0.1f,0.1f);
        var _tweener = mBalanceImage.transform.DOScale(endValue,0.01f);
        _tweener.SetLoops(-1,LoopType.Yoyo);
        _tweener.Play();
        yield return new WaitForSeconds(0.4f);
        _tweener.Kill();
    }
    
    private void InitText()
    { 
        mReceiveText.gameObject.SetActive(false);
        // The receive text serves as the single-claim button and stays hidden for its first three
        // seconds.
        ClickEventListener.Get(mReceiveText.gameObject).SetClickEventHandler(ReceiveCoin);
        StartCoroutine(WaitAndShowReceive());
    }
    
    // signle-receive coin
    private void ReceiveCoin(GameObject obj)
    {
        if (isReceived)
        {
            return;
        }
        Singleton<TTRewardCoinController>.Instance.ReceiveCoin(1);
        ShowCoinFlyAndCloseVew(Singleton<TTRewardCoinController>.Instance.baseCoinCount);
    }

    IEnumerator WaitAndShowReceive()
    {
        yield return new WaitForSeconds(3);
        mReceiveText.gameObject.SetActive(true);
    }

    // close coin flay and -> close view
    private void ShowCoinFlyAndCloseVew(int count)
    {
        mAvailableCoinText.text = "+" + Singleton<TTRewardCoinController>.Instance.baseCoinCount.ToString();
        // StartCoroutine runs WaitAndClose up to its first yield at once, so isReceived is already
        // true when this call returns and a second click in the same frame is ignored.
        StartCoroutine(WaitAndClose(count));
    }

    IEnumerator WaitAndClose(int count)
    {
        if (!isReceived)
        {
            isReceived = true;
            
            ShowCoinFlyAni();
            AvailabeCoinChange();
        
            // The view closes about one second after the claim: 0.5 seconds of waiting, the
            // 0.4-second shake, then 0.1 seconds more.
            yield return new WaitForSeconds(0.5f);
        
            yield return StartCoroutine(BalanceShake());
            
            TTPlaygroundController.Instance.ContinueTutorial();
            
            yield return new WaitForSeconds(0.1f);
            
            // The interstitial is requested before the views close, with an empty close callback.
            if (MonoSingleton<TTAdsController>.Instance.ShouldShowInterAdsAfterFailOrRestart())
            {
                MonoSingleton<TTAdsController>.Instance.ShowInterstitial(() => { }, "TinyGameReward");
            }

            TTWindowController.CloseView(TTViewNameConst.TT_REWARD_COIN_VIEW);        // out of tinygame
            TTWindowController.CloseView(TTViewNameConst.TT_ZUMA_VIEW);
            TTWindowController.CloseView(TTViewNameConst.TT_KLOTSKI_VIEW);
            TTWindowController.CloseView(TTViewNameConst.TT_WATERMELON_GAME_VIEW);
            TTWindowController.ShowNormalView(TTViewNameConst.TT_PLAYGROUND_VIEW);

            TTPlaygroundController.Instance.ContinueTutorial();
        }
    }

    private void OnDestroy()
    {
        // Kills tweens whose target is this view's own transform.
        this.transform.DOKill();
    }
}
