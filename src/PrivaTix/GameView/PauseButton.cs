/*
 * Pause button. A click plays the click sound, opens the pause popup and saves user data. Pressing
 * tweens its scale to 0.9 and back, and Awake moves it down by the top safe-area height when a
 * vertical safe area is present.
 */
using BrameTo;
using SuperScrollView;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

namespace PrivaTix.GameView
{
    public class PauseButton : MonoBehaviour
    {
        private const float ENTER_BUTTON_SCALE = 0.9f;

        // Start is called before the first frame update
        void Start()
        {

            GetComponent<Button>().onClick.AddListener(() =>
            {
                TTSoundController.PlayButtonClick();
                TTWindowController.ShowPopupView(TTViewNameConst.TT_PAUSE_VIEW);

                // User data is saved on every pause click, right after the popup is requested.
                Singleton<TTUserDataController>.Instance.SaveData();
            });

            ButtonScaleChange();
        }

        void Awake()
        {
            SetUiLayout();
        }

        private void SetUiLayout()
        {
            if (!BranoLio.SafeAreaManager.VerticalSafeAreaIsPresent)
            {
                return;
            }

            var rectTransform = GetComponent<RectTransform>();
            var newPos = rectTransform.localPosition;
            // Subtracting from y moves the button below the top inset, the same shift GameStatus
            // applies.
            newPos.y -= BranoLio.SafeAreaManager.TopSafeAreaHeight;
            rectTransform.localPosition = newPos;

            rectTransform.ForceUpdateRectTransforms();
        }

        private void ButtonScaleChange()
        {
            ClickEventListener.Get(gameObject.gameObject).SetPointerDownHandler(OnDownScale);
            ClickEventListener.Get(gameObject.gameObject).SetPointerUpHandler(OnUpScale);
        }

        private void OnDownScale(GameObject obj)
        {
            // 0.3 s tween to 90% scale; OnUpScale restores full size.
            obj.transform.DOScale(Vector3.one * ENTER_BUTTON_SCALE, 0.3f);
        }

        private void OnUpScale(GameObject obj)
        {
            obj.transform.DOScale(Vector3.one, 0.3f);
        }
    }
}
