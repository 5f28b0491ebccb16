/*
 * Runs a 6-second continue countdown. The view hands over its number text and fill image through
 * SetProgressParams, InitController clears the timer, and RefreshProgress advances it on each
 * call. When time runs out it shows 0, closes the continue view and opens the reward view. Setting
 * IsContinue pauses the countdown.
 */
using PrivaTix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TTWatermelonGameContinueController : Singleton<TTWatermelonGameContinueController>
{
    public bool IsContinue { get => isContinue; set => isContinue = value; }

    //倒计时总时间
    private static float maxTime = 6.0f;

    //当前经过的时间
    private float passedTime = 0;

    private TextMeshProUGUI mCountDownNumText;
    private Image mProgressBarImage;
    private bool isContinue = false;


    public void InitController()
    {
        passedTime = 0;
        isContinue = false;
    }

    public void SetProgressParams(TextMeshProUGUI text, Image image)
    {
        mCountDownNumText = text;
        mProgressBarImage = image;
    }

    public void RefreshProgress()
    {
        if(passedTime >= maxTime)
        {
            return;
        }

        if (isContinue)
        {
            return;
        }

        passedTime += Time.deltaTime;

        // Shows whole seconds left, rounded up: at passedTime 1.2, Ceiling(4.8) is 5 and the fill
        // is 0.8.
        mCountDownNumText.text = ((int)System.Math.Ceiling(maxTime - passedTime)).ToString();
        mProgressBarImage.fillAmount = (maxTime - passedTime) / maxTime;

        if (passedTime >= maxTime)
        {
            mCountDownNumText.text = "0";
            mProgressBarImage.fillAmount = 0;

            //关闭当前弹窗
            TTWindowController.CloseView(TTViewNameConst.TT_WATERMELON_GAME_CONTINUE_VIEW, null);

            TTWindowController.ShowPopupView(TTViewNameConst.TT_WATERMELON_REWARD_VIEW);
        }
    }
}
