/*
 * Screen for the link-up mini game. Start marks the game type, finds child UI by path, builds the
 * board under the GameArea transform and gives the controller callbacks for progress, coin flight
 * and level finish. Order matters: parent is found before BuildGame uses it, and the coin text and
 * icon are found before InitController passes them on. Update asks the controller to refresh the
 * progress bar every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using PrivaTix;
using BrameTo;
using BranoLio;

public class TTEmojiPuzzleView : MonoBehaviour
{
    [SerializeField]
    private Button mPauseButton;
    Transform parent;

    TextMeshProUGUI mLevelText;
    Image mProgressImage;

    Image mCoinIcon;
    TextMeshProUGUI mCoinCountText;
    // Use this for initialization
    void Start ()
    {
        Singleton<TTPlaygroundController>.Instance.SetTinyGameType(TinyGameType.LinkUp);
        InitButton();
        SetParent();
        InitMatchObj();
        InitLevelText();
        SetActionOnLevelFinish();
        InitProgressBar();
        InitCoinParams();
        InitController();
    }

    private void InitButton()
    {
        mPauseButton.onClick.AddListener(() =>
        {
            TTWindowController.ShowPopupView(TTViewNameConst.TT_TINY_GAME_PAUSE_VIEW);
        });
    }

    private void InitCoinParams()
    {
        mCoinIcon = transform.Find("Bg/Content/BalanceBg/CoinIcon").GetComponent<Image>();
        mCoinCountText = transform.Find("Bg/Content/BalanceBg/CoinCountText").GetComponent<TextMeshProUGUI>();
    }

    private void SetParent()
    {
        parent = transform.Find("Bg/Content/GameArea");
    }

    private void InitMatchObj()
    {
        Singleton<TTEmojiPuzzleController>.Instance.BuildGame(parent);
    }

    private void InitLevelText()
    {
        mLevelText = transform.Find("Bg/Content/LevelText").GetComponent<TextMeshProUGUI>();
        RefreshLevelText();
    }

    void RefreshLevelText()
    {
        int level = Singleton<TTEmojiPuzzleController>.Instance.GetCurrentPuzzleGameLevel();
        // The label is the localized LevelNum term followed by the number; it is refreshed again
        // after each finished level.
        mLevelText.text = LocalizationManager.GetTermTranslation("LevelNum") + level;
    }

    void InitProgressBar()
    {
        mProgressImage = transform.Find("Bg/Content/ProgressObj/ProgressImg").GetComponent<Image>();
        Singleton<TTEmojiPuzzleController>.Instance.SetProgressBar = SetProgressBar;
    }

    void SetProgressBar(float amount)
    {
        mProgressImage.fillAmount = amount;
    }

    void InitController()
    {
        Singleton<TTEmojiPuzzleController>.Instance.ResetProgress();
        Singleton<TTEmojiPuzzleController>.Instance.ShowCoinFly = ShowAni;
        Singleton<TTEmojiPuzzleController>.Instance.SetCoinParams(mCoinCountText, mCoinIcon);
    }

    void SetActionOnLevelFinish()
    {
        Singleton<TTEmojiPuzzleController>.Instance.OnFinishLevel = OnFinishLevel;
    }

    void OnFinishLevel()
    {
        // Finishing waits one second in a coroutine, which stops if this view is disabled or
        // destroyed first.
        StartCoroutine(WaitAndDoFinish());
    }

    IEnumerator WaitAndDoFinish()
    {
        yield return new WaitForSeconds(1f);
        // The label refresh comes after Finishlevel, so it shows the level number the controller
        // holds afterwards.
        Singleton<TTEmojiPuzzleController>.Instance.Finishlevel();
        RefreshLevelText();
    }

    void ShowAni()
    {
        // Coins fly from this view's position toward the balance icon, using the user's total coin
        // count.
        CoinAnimationController.CoinFlyAnim(mCoinCountText, mCoinIcon.transform, transform.position, Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin, 0, 5);
    }

    // Update is called once per frame
    void Update ()
    {
        Singleton<TTEmojiPuzzleController>.Instance.RefreshProgressBar();
    }

    public void OnMouseDrag()
    {
    }

    public void OnMouseUp()
    {
    }
}
