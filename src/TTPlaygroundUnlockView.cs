/*
 * Confirmation popup for unlocking the playground. Both of its buttons play the click sound and
 * close the view, and neither does anything else.
 */
using DG.Tweening;
using BrameTo;
using TMPro;
using PrivaTix;
using UnityEngine;
using UnityEngine.UI;

public class TTPlaygroundUnlockView : MonoBehaviour
{
    [SerializeField]
    private Button mCloseButton;
    [SerializeField]
    private Button mConfirmButton;

    private void Start()
    {
        InitButtons();
    }

    /// <summary>
    /// 初始化按钮
    /// </summary>
    private void InitButtons()
    {
        // The close and confirm buttons do the same thing.
        mCloseButton.onClick.AddListener(delegate ()
        {
            TTSoundController.PlayButtonClick();
            TTWindowController.CloseView(TTViewNameConst.TT_PLAYGROUND_UNLOCK_VIEW);
        });
        mConfirmButton.onClick.AddListener(delegate ()
        {
            TTSoundController.PlayButtonClick();
            TTWindowController.CloseView(TTViewNameConst.TT_PLAYGROUND_UNLOCK_VIEW);
        });
    }
}
