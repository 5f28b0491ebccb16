/*
 * Shows the piggy-bank coin total on a button, plus a red dot once the total reaches 1000 coins;
 * both are refreshed every frame from user data. A click opens the piggy-bank view. Awake must run
 * before Start: it finds the child text and dot by name and puts the button into the list that
 * Start hands to the press-scale setup.
 */
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using SuperScrollView;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PrivaTix.GameView
{
    public class PiggyBankButton : MonoBehaviour
    {
        private const float ENTER_BUTTON_SCALE = 0.9f;

        private Button mButton;
        private TextMeshProUGUI mPiggyCoinCount;
        private Image mRedDotImage;

        private void Awake()
        {
            mButton = GetComponent<Button>();
            // Children are found by name; Find returns null when no child has that name, so
            // renaming either child breaks this lookup.
            mPiggyCoinCount = mButton.transform.Find("CoinCountText").GetComponent<TextMeshProUGUI>();
            mRedDotImage = mButton.transform.Find("RedDotIcon").GetComponent<Image>();

            // Cleared first, so the list holds only this button.
            btns.Clear();
            btns.Add(mButton);
        }

        // Start is called before the first frame update
        private void Start()
        {
            mButton.onClick.AddListener(() =>
            {
                TTSoundController.PlayButtonClick();
                TTWindowController.ShowNormalView(TTViewNameConst.TT_PIGGY_BANK_VIEW);
            });

            ButtonScaleChange(btns);

            UpdateRedDot();
        }

        void Update()
        {
            // The text is reassigned only when the coin string differs from what is shown.
            if (mPiggyCoinCount.text !=
            Singleton<TTUserDataController>.Instance.UserBackPackData.PiggyBankCoin.ToString())
            {
                mPiggyCoinCount.text =
                Singleton<TTUserDataController>.Instance.UserBackPackData.PiggyBankCoin.ToString();
            }

            UpdateRedDot();
        }

        private void UpdateRedDot()
        {
            // The threshold is inclusive: 1000 coins shows the dot, 999 hides it.
            if (Singleton<TTUserDataController>.Instance.UserBackPackData.PiggyBankCoin >= 1000)
            {
                mRedDotImage.gameObject.SetActive(true);
                return;
            }

            mRedDotImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Filled in Awake and read in Start; it holds just this object's button.
        /// </summary>
        private List<Button> btns = new List<Button>();

        private void ButtonScaleChange(List<Button> btns)
        {
            foreach (var item in btns)
            {
                ClickEventListener.Get(item.gameObject).SetPointerDownHandler(OnDownScale);
                ClickEventListener.Get(item.gameObject).SetPointerUpHandler(OnUpScale);
            }
        }

        private void OnDownScale(GameObject obj)
        {
            obj.transform.DOScale(Vector3.one * ENTER_BUTTON_SCALE, 0.3f);
        }

        private void OnUpScale(GameObject obj)
        {
            obj.transform.DOScale(Vector3.one, 0.3f);
        }
    }
}
