/*
 * Hosts the watermelon merge mini-game screen. Start marks the tiny game type, wires pause, places
 * the floor for short screens, hides the warning visuals, builds the game and shows a banner ad.
 * OnDestroy hides that banner. While the game is not over, Update forwards pointer input to the
 * game controller each frame. The controller calls back to refresh the coin and score texts.
 */
using System.Collections;
using DG.Tweening;
using I2.Loc;
using TMPro;
using PrivaTix;
using UnityEngine;
using UnityEngine.UI;

public class TTWatermelonGameView : MonoBehaviour
{
    [SerializeField]
    private Transform mWatermelonTrans;

    [SerializeField]
    private Button mPauseButton;

    [SerializeField]
    private TextMeshProUGUI mCoinText;

    [SerializeField]
    private TextMeshProUGUI mScoreText;

    private int curScore;

    private void Start()
    {
        TTPlaygroundController.Instance.SetTinyGameType(TinyGameType.Watermelon);
        InitButtons();
        AdjustFloorPos();
        InitWarning();
        InitViewController();
        TTAdsController.Instance.ShowBannerAd("WatermelonView", true);
    }

    private void OnDestroy()
    {
        TTAdsController.Instance.HideBannerAd();
    }

    private void AdjustFloorPos()
    {
        // A 1920x1080 screen gives about 1.78, below 1.8, so the floor moves to half the screen
        // height (960) below this view's local y. A 2340x1080 screen gives about 2.17 and leaves
        // the floor where it is.
        if (1f * Screen.height / Screen.width < 1.8f)
        {
            Transform floor = base.transform.Find("Obtacle/Floor");
            Vector3 floorPos = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y - 1f * Screen.height / 2f);
            floor.localPosition = floorPos;
        }
    }

    private void InitWarning()
    {
        base.transform.Find("WarningBg").gameObject.SetActive(value: false);
        base.transform.Find("WarningLine").gameObject.SetActive(value: false);
    }

    private void InitButtons()
    {
        mPauseButton.onClick.AddListener(delegate
        {
            TTSoundController.PlayButtonClick();
            TTWindowController.ShowPopupView(TTViewNameConst.TT_TINY_GAME_PAUSE_VIEW);
        });
    }

    public void RefreshCoinCount(int count)
    {
        mCoinText.text = count.ToString();
    }

    public void RefreshScore(int count)
    {
        StartCoroutine(ScoreUp(count));
    }

    /// <summary>
    /// Counts the shown score up by one every 0.01 seconds through count inclusive. With curScore 5
    /// and count 8 it shows 5, 6, 7 and 8 and leaves curScore at 9.
    /// </summary>
    private IEnumerator ScoreUp(int count)
    {
        while (curScore <= count)
        {
            yield return new WaitForSeconds(0.01f);
            mScoreText.text = curScore.ToString();
            curScore++;
        }
    }

    private void InitViewController()
    {
        // The transform is set before BuildGame so the game is built under it.
        Singleton<TTWatermelonGameController>.Instance.SetWatermelonTrans(mWatermelonTrans);
        Singleton<TTWatermelonGameController>.Instance.BuildGame();
    }

    private void Update()
    {
        if (!Singleton<TTWatermelonGameController>.Instance.IsGameOver())
        {
            // Press, drag and release are checked in this order every frame, and no input is
            // polled once the game is over.
            Singleton<TTWatermelonGameController>.Instance.OnMouseDown();
            Singleton<TTWatermelonGameController>.Instance.OnMouseDrag();
            Singleton<TTWatermelonGameController>.Instance.OnReleaseMouse();
        }
    }
}
