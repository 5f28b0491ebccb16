/*
 * Drives the recall booster button, which moves the tile returned by the stack's GetRecallTile
 * back into the level. A click is refused below level 3 and is free during tutorial step 3 of
 * level 3. With no recalls left it opens the store; otherwise it spends one recall, but only if a
 * tile could be recalled. UpdateCount redraws the lock, plus icon and count badge every frame, and
 * the button scales to 0.9 while pressed.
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
    public class RecallButton : MonoBehaviour
    {
        [SerializeField]
        private Image mItemPlus;

        [SerializeField]
        private Image mItemCountBg;

        [SerializeField]
        private TextMeshProUGUI mItemCountTxt;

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

                // Recall unlocks at level 3; below that a toast appears and nothing changes.
                if (level < 3)
                {
                    ToastController.ShowToast(LocalizationManager.GetTermTranslation("UnlockAtLevel_3"));
                    return;
                }

                // Tutorial case: the recall is free and never reads or changes ItemRecallCount.
                if (level == 3 && tutorialStep == 3)
                {
                    var recallTile = Singleton<TTStackController>.Instance.GetRecallTile();
                    if (recallTile != null)
                    {
                        // RefreshTiles is passed as MoveBackToLevel's callback rather than called
                        // directly here.
                        recallTile.MoveBackToLevel(() =>
                        {
                            Singleton<TTLevelController>.Instance.RefreshTiles();
                        });
                    }
                    else
                    {
                        // Toast shown when the stack has no tile to recall.
                        ToastController.ShowToast(LocalizationManager.GetTermTranslation("无可逆操作"));
                    }

                    return;
                }

                // Zero recalls opens the store, and no tile is looked up.
                if (Singleton<TTUserDataController>.Instance.UserBackPackData.ItemRecallCount == 0)
                {
                    TTWindowController.ShowNormalView(TTViewNameConst.TT_STORE_VIEW);
                    return;
                }

                // The recall is spent only when a tile exists; with none, a toast shows and the
                // early return keeps the count.
                var tile = Singleton<TTStackController>.Instance.GetRecallTile();
                if (tile != null)
                {
                    tile.MoveBackToLevel(() =>
                    {
                        Singleton<TTLevelController>.Instance.RefreshTiles();
                    });
                }
                else
                {
                    ToastController.ShowToast(LocalizationManager.GetTermTranslation("无可逆操作"));
                    return;
                }

                // Decremented right after the move is started, without waiting for its callback.
                Singleton<TTUserDataController>.Instance.UserBackPackData.ItemRecallCount--;

                GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "BoostRecall", 1, "GamePlay", "Recall");
                MonoSingleton<Server>.Instance.ReportLevelRecall("World_01", "Stage_01", Singleton<TTLevelController>.Instance.GetCurrentLevel());
            });

            ButtonScaleChange();
        }

        private void UpdateCount()
        {
            var level = Singleton<TTUserDataController>.Instance.UserLevelData.CurrentLevel;
            var levelStars = Singleton<TTUserDataController>.Instance.UserLevelData.LevelStars;
            var tutorialStep = Singleton<TTUserDataController>.Instance.UserLevelData.TutorialStep;

            // Locked while fewer than 2 level-star entries exist; all three badge parts are
            // hidden.
            if (levelStars.Count < 2)
            {
                mItemLock.gameObject.SetActive(true);
                mItemPlus.gameObject.SetActive(false);
                mItemCountBg.gameObject.SetActive(false);
                mItemCountTxt.gameObject.SetActive(false);
                return;
            }

            // The tutorial step shows ∞ on the badge, with the plus icon hidden.
            if (level == 3 && tutorialStep == 3)
            {
                mItemLock.gameObject.SetActive(false);
                mItemLock.gameObject.SetActive(false);
                mItemPlus.gameObject.SetActive(false);
                mItemCountBg.gameObject.SetActive(true);
                mItemCountTxt.gameObject.SetActive(true);
                mItemCountTxt.text = "∞";
                return;
            }

            // Each branch sets the lock and every badge part itself, since this class has no
            // single count container to toggle.
            if (Singleton<TTUserDataController>.Instance.UserBackPackData.ItemRecallCount == 0)
            {
                mItemLock.gameObject.SetActive(false);
                mItemPlus.gameObject.SetActive(true);
                mItemCountBg.gameObject.SetActive(false);
                mItemCountTxt.gameObject.SetActive(false);
            }
            else
            {
                mItemLock.gameObject.SetActive(false);
                mItemPlus.gameObject.SetActive(false);
                mItemCountBg.gameObject.SetActive(true);
                mItemCountTxt.gameObject.SetActive(true);
                mItemCountTxt.text = $"{Singleton<TTUserDataController>.Instance.UserBackPackData.ItemRecallCount}";
            }
        }

        void Update()
        {
            // Polled each frame, so counts granted by TTVideoView appear at once.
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
    }
}
