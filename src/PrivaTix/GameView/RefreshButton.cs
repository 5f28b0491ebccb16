/*
 * Drives the refresh booster button, which shuffles the level's tiles. A click is refused below
 * level 7 and is free during tutorial step 5 of level 7. At zero refreshes it opens the store;
 * otherwise it plays the refresh sound, shuffles, spends one refresh and reports it to analytics
 * and the server. UpdateCount redraws the lock and badge each frame, and pressing scales the
 * button to 0.9.
 */
using DG.Tweening;
using I2.Loc;
using BrameTo;
using SuperScrollView;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PrivaTix.GameView
{
    public class RefreshButton : MonoBehaviour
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

        void Start()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                TTSoundController.PlayButtonClick();
                var level = Singleton<TTUserDataController>.Instance.UserLevelData.CurrentLevel;
                var tutorialStep = Singleton<TTUserDataController>.Instance.UserLevelData.TutorialStep;

                // Refresh unlocks at level 7.
                if (level < 7)
                {
                    ToastController.ShowToast(LocalizationManager.GetTermTranslation("UnlockAtLevel_7"));
                    return;
                }

                // Tutorial shuffle: no sound, no count change and no reports.
                if (level == 7 && tutorialStep == 5)
                {
                    Singleton<TTLevelController>.Instance.ShuffleTiles();
                    return;
                }

                if (Singleton<TTUserDataController>.Instance.UserBackPackData.ItemRefreshCount == 0)
                {
                    TTWindowController.ShowNormalView(TTViewNameConst.TT_STORE_VIEW);
                    return;
                }
                // Unlike hint and recall, there is no check that anything can be shuffled; the
                // refresh is spent whenever the count is nonzero.
                PlayRefreshSound();
                Singleton<TTLevelController>.Instance.ShuffleTiles();
                Singleton<TTUserDataController>.Instance.UserBackPackData.ItemRefreshCount--;

                GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "BoostRefresh", 1, "GamePlay", "Refresh");
                MonoSingleton<Server>.Instance.ReportLevelRefresh("World_01", "Stage_01", Singleton<TTLevelController>.Instance.GetCurrentLevel());
            });

            ButtonScaleChange();
        }

        private void UpdateCount()
        {
            var level = Singleton<TTUserDataController>.Instance.UserLevelData.CurrentLevel;
            var levelStars = Singleton<TTUserDataController>.Instance.UserLevelData.LevelStars;
            var tutorialStep = Singleton<TTUserDataController>.Instance.UserLevelData.TutorialStep;

            // Lock shows while fewer than 6 level-star entries exist.
            if (levelStars.Count < 6)
            {
                mItemLock.gameObject.SetActive(true);
                mItemCount.SetActive(false);
                return;
            }

            // ∞ shows only while MaxUnlockLevel is 7 or less. With MaxUnlockLevel 8, isMaxLevel is
            // true and the real count shows on level 7 step 5, though the click handler still
            // shuffles for free there.
            var isMaxLevel = Singleton<TTUserDataController>.Instance.UserLevelData.MaxUnlockLevel > 7;
            if (level == 7 && tutorialStep == 5 && !isMaxLevel)
            {
                mItemLock.gameObject.SetActive(false);
                mItemCount.SetActive(true);
                mItemPlus.gameObject.SetActive(false);
                mItemCountTxt.text = "∞";
                return;
            }

            mItemLock.gameObject.SetActive(false);
            mItemCount.SetActive(true);
            // Zero shows the plus icon; otherwise the badge shows the count.
            if (Singleton<TTUserDataController>.Instance.UserBackPackData.ItemRefreshCount == 0)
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
                mItemCountTxt.text = $"{Singleton<TTUserDataController>.Instance.UserBackPackData.ItemRefreshCount}";
            }
        }

        void Update()
        {
            UpdateCount();
        }

        private void ButtonScaleChange()
        {
            ClickEventListener.Get(gameObject.gameObject).SetPointerDownHandler(OnDownScale);
            ClickEventListener.Get(gameObject.gameObject).SetPointerUpHandler(OnUpScale);
        }

        private void OnDownScale(GameObject obj)
        {
            obj.transform.DOScale(Vector3.one * ENTER_BUTTON_SCALE, 0.3f);
        }

        private void OnUpScale(GameObject obj)
        {
            obj.transform.DOScale(Vector3.one, 0.3f);
        }

        /// <summary>
        /// Plays the shared refresh sound; called only on the paid path.
        /// </summary>
        private void PlayRefreshSound()
        {
            TTSoundController.PlayRefresh();
        }
    }
}
