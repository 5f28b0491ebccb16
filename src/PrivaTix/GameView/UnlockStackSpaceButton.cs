/*
 * Opens the unlock-stack-space view when the Button on the same GameObject is clicked, and shrinks
 * the button while it is pressed. Awake caches the Button, so the GameObject must have one. Start
 * adds the click listener and attaches pointer handlers through SuperScrollView's
 * ClickEventListener.
 */
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;
using DG.Tweening;
using System.Collections.Generic;
namespace PrivaTix.GameView
{
    public class UnlockStackSpaceButton : MonoBehaviour
    {
        private Button mButton;
        private const float ENTER_BUTTON_SCALE = 0.9f;
        private List<Button> btns = new List<Button>();
        private void Awake()
        {
            mButton = GetComponent<Button>();
            // The list holds only this button, and handlers are attached for each entry.
            btns.Clear();
            btns.Add(mButton);
        }
        private void Start()
        {
            mButton.onClick.AddListener(() =>
            {
                TTSoundController.PlayButtonClick();
                TTWindowController.ShowNormalView(TTViewNameConst.TT_UNLOCK_STACK_SPACE_VIEW);
            });
            ButtonScaleChange(btns);
        }
        private void ButtonScaleChange(List<Button> btns)
        {
            foreach (var btn in btns)
            {
                ClickEventListener eventListener = ClickEventListener.Get(btn.gameObject);
                eventListener.SetPointerDownHandler(OnDownScale);
                eventListener.SetPointerUpHandler(OnUpScale);
            }
        }
        private void OnDownScale(GameObject obj)
        {
            // A press scales the button to 0.9 over 0.3 s; a release tweens it back to 1 from
            // wherever the press tween had reached.
            obj.transform.DOScale(Vector3.one * ENTER_BUTTON_SCALE, 0.3f);
        }
        private void OnUpScale(GameObject obj)
        {
            obj.transform.DOScale(Vector3.one, 0.3f);
        }
    }
}
