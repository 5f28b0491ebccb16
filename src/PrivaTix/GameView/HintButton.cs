/*
 * Drives the hint booster button. A click reads the player's level and tutorial state, then does
 * one of four things: it refuses with a toast, gives a free tutorial hint, opens the store when no
 * hints are left, or spends one hint to send the level's hint tiles to the stack. Every frame
 * UpdateCount redraws the lock, the plus icon and the count badge from the same user data.
 * Pressing and releasing the button tweens its scale to 0.9 and back.
 */
using DG.Tweening;
using I2.Loc;
using BrameTo;
using SuperScrollView;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Linq;
using GameAnalyticsSDK;

namespace PrivaTix.GameView
{
    public class HintButton : MonoBehaviour
    {
        [SerializeField]
        private Image mItemPlus;

        [SerializeField]
        private Image mItemCountBg;

        [SerializeField]
        private TextMeshProUGUI mItemCountTxt;

        [SerializeField]
        private GameObject mItemCount;

        private const float ENTER_BUTTON_SCALE = 0.9f;

        [SerializeField]
        private Image mItemLock;

        // Start is called before the first frame update
        void Start()
        {

            GetComponent<Button>().onClick.AddListener(() =>
            {
                TTSoundController.PlayButtonClick();
                var level = Singleton<TTUserDataController>.Instance.UserLevelData.CurrentLevel;
                var tutorialStep = Singleton<TTUserDataController>.Instance.UserLevelData.TutorialStep;

                // Below level 5 the hint is refused with a toast, and no count changes.
                if (Singleton<TTUserDataController>.Instance.UserLevelData.CurrentLevel < 5)
                {
                    ToastController.ShowToast(LocalizationManager.GetTermTranslation("UnlockAtLevel_5"));
                    return;
                }

                // Tutorial case on level 5, step 4: the hint is applied without checking or
                // spending ItemHintCount.
                if (level == 5 && tutorialStep == 4)
                {
                    var hintTiles = Singleton<TTLevelController>.Instance.GetHintTiles().ToList();
                    // With no hint tiles, nothing happens.
                    if (!hintTiles.Any())
                    {
                        return;
                    }

                    foreach (var item in hintTiles)
                    {
                        item.SetActive(true);
                        item.DoMoveToStack();
                    }

                    return;
                }

                // A count of zero opens the store instead of using a hint.
                if (Singleton<TTUserDataController>.Instance.UserBackPackData.ItemHintCount == 0)
                {
                    TTWindowController.ShowNormalView(TTViewNameConst.TT_STORE_VIEW);
                    return;
                }

                // Tiles are looked up before the count is decremented, so an empty result returns
                // early and leaves the hint unspent.
                var hintTales = Singleton<TTLevelController>.Instance.GetHintTiles().ToList();
                if (!hintTales.Any())
                {
                    return;
                }

                foreach (var item in hintTales)
                {
                    item.SetActive(true);
                    item.DoMoveToStack();
                }

                // Spent only after the tiles have been sent; the analytics sink event and the
                // server report follow.
                Singleton<TTUserDataController>.Instance.UserBackPackData.ItemHintCount--;

                GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "BoostHint", 1, "GamePlay", "Hint");
                MonoSingleton<Server>.Instance.ReportLevelHint("World_01", "Stage_01", Singleton<TTLevelController>.Instance.GetCurrentLevel());
            });

            ButtonScaleChange();
        }

        private void UpdateCount()
        {
            var level = Singleton<TTUserDataController>.Instance.UserLevelData.CurrentLevel;
            var levelStars = Singleton<TTUserDataController>.Instance.UserLevelData.LevelStars;
            var tutorialStep = Singleton<TTUserDataController>.Instance.UserLevelData.TutorialStep;

            // The lock shows while fewer than 4 level-star entries exist. The click handler gates
            // on CurrentLevel < 5 instead, so the two checks read different data.
            if (levelStars.Count < 4)
            {
                mItemLock.gameObject.SetActive(true);
                mItemCount.SetActive(false);
                return;
            }

            // During the level 5 tutorial step the badge shows ∞ and the plus icon is hidden,
            // matching the free hint in the click handler.
            if (level == 5 && tutorialStep == 4)
            {
                mItemLock.gameObject.SetActive(false);
                mItemCount.gameObject.SetActive(true);
                mItemPlus.gameObject.SetActive(false);
                mItemCountTxt.text = "∞";

                return;
            }

            mItemLock.gameObject.SetActive(false);
            mItemCount.SetActive(true);
            // Zero hints shows the plus icon (a click opens the store); otherwise the badge shows
            // the count.
            if (Singleton<TTUserDataController>.Instance.UserBackPackData.ItemHintCount == 0)
            {
                mItemPlus.gameObject.SetActive(true);
                mItemCountBg.gameObject.SetActive(false);
                mItemCountTxt.gameObject.SetActive(false);
            }
            else
            {
                mItemPlus.gameObject.SetActive(false);
                mItemCountBg.gameObject.SetActive(true);
                mItemCountTxt.gameObject.SetActive(true);
                mItemCountTxt.text = $"{Singleton<TTUserDataController>.Instance.UserBackPackData.ItemHintCount}";
            }
        }

        void Update()
        {
            // Polled every frame, so the badge follows count changes made elsewhere, such as the
            // grant in TTVideoView.
            UpdateCount();
        }

        private void ButtonScaleChange()
        {
            // Registers pointer-down and pointer-up handlers on this object for the press-scale
            // effect.
            ClickEventListener.Get(gameObject.gameObject).SetPointerDownHandler(OnDownScale);
            ClickEventListener.Get(gameObject.gameObject).SetPointerUpHandler(OnUpScale);
        }

        private void OnDownScale(GameObject obj)
        {
            // Tweens to 90% scale over 0.3 s; OnUpScale tweens back to full size over the same
            // time.
            obj.transform.DOScale(Vector3.one * ENTER_BUTTON_SCALE, 0.3f);
        }

        private void OnUpScale(GameObject obj)
        {
            obj.transform.DOScale(Vector3.one, 0.3f);
        }
    }
}
