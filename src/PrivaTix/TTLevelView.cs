/*
 * Shows the level list as a scrolling grid of TTLevel cells. Each cell is bound to a grid index
 * and shows that level's number, lock, current-level highlight and earned stars, all read from
 * saved user data. TTLevelView sizes the grid from the level summary's viewable count and scrolls
 * to the current level. It also shows the total of saved stars and keeps the background matched to
 * the selected topic while that topic is unlocked. Tapping an unlocked cell starts that level and
 * closes the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using BrameTo;
using SuperScrollView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace PrivaTix
{
    /// <summary>
    /// One grid cell. ScrollCellIndex must be called each time the cell is bound to an index, since
    /// all of the cell's shown state and its click target come from it.
    /// </summary>
    public class TTLevel : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI mLevelNum;
        [SerializeField] private Image mStar1;
        [SerializeField] private Image mStar2;
        [SerializeField] private Image mStar3;
        [SerializeField] private Image mStarGrey1;
        [SerializeField] private Image mStarGrey2;
        [SerializeField] private Image mStarGrey3;
        [SerializeField] private Image mCurrentLevelBg;
        [SerializeField] private Image mLock;
        [SerializeField] private Button mButton;

        /// <summary>
        /// One-based level number shown by this cell. The click handler reads it at click time.
        /// </summary>
        private int mLevelIndex;

        public void ScrollCellIndex(int idx)
        {
            TTUserLevelData userLevelData = Singleton<TTUserDataController>.Instance.UserLevelData;
            _ = Singleton<TTLevelController>.Instance.GetLevelSummary().TotalViewableCount / 5;

            // These expressions reduce to idx + 1. For idx 7: 7/5 - 1 + 1 is 1, then 1*5 + 7%5 + 1
            // is 8. Grid index 0 is therefore level 1.
            int levelGroupIdx = (idx / 5 - 1) + 1;
            mLevelIndex = levelGroupIdx * 5 + idx % 5 + 1;

            mLevelNum.text = "" + mLevelIndex;
            int unlockedLevel = userLevelData.MaxUnlockLevel;
            // Levels above MaxUnlockLevel show only the lock. The number, highlight and every star
            // image are hidden.
            if (mLevelIndex > unlockedLevel)
            {
                mLevelNum.gameObject.SetActive(false);
                mLock.gameObject.SetActive(true);
                mCurrentLevelBg.gameObject.SetActive(false);
                mStar1.gameObject.SetActive(false);
                mStar2.gameObject.SetActive(false);
                mStar3.gameObject.SetActive(false);
                mStarGrey1.gameObject.SetActive(false);
                mStarGrey2.gameObject.SetActive(false);
                mStarGrey3.gameObject.SetActive(false);
            }
            else
            {
                // The highlight is cleared first, so a cell rebound away from the current level
                // does not keep it.
                mCurrentLevelBg.gameObject.SetActive(false);
                if (mLevelIndex == unlockedLevel)
                {
                    mCurrentLevelBg.gameObject.SetActive(true);
                }

                mLevelNum.gameObject.SetActive(true);
                mLock.gameObject.SetActive(false);
                ShowStars();
            }

            AddBtnListener();
        }

        private void ShowStars()
        {
            Dictionary<int, int> levelStars = Singleton<TTUserDataController>.Instance.UserLevelData.LevelStars;
            // Grey stars are the empty background for any unlocked level, and colored stars are
            // laid over them. With 2 saved stars, stars 1 and 2 show colored and the third stays
            // grey. Any value of 3 or more shows all three.
            if (levelStars.Keys.Contains(mLevelIndex))
            {
                mStarGrey1.gameObject.SetActive(true);
                mStarGrey2.gameObject.SetActive(true);
                mStarGrey3.gameObject.SetActive(true);

                if (levelStars[mLevelIndex] >= 3)
                {
                    mStar1.gameObject.SetActive(true);
                    mStar2.gameObject.SetActive(true);
                    mStar3.gameObject.SetActive(true);
                }
                else if (levelStars[mLevelIndex] >= 2)
                {
                    mStar1.gameObject.SetActive(true);
                    mStar2.gameObject.SetActive(true);
                    mStar3.gameObject.SetActive(false);
                }
                else if (levelStars[mLevelIndex] >= 1)
                {
                    mStar1.gameObject.SetActive(true);
                    mStar2.gameObject.SetActive(false);
                    mStar3.gameObject.SetActive(false);
                }
                else
                {
                    mStar1.gameObject.SetActive(false);
                    mStar2.gameObject.SetActive(false);
                    mStar3.gameObject.SetActive(false);
                }
            }
            else
            {
                // A level with no saved entry looks the same as an entry of 0: three grey stars.
                mStarGrey1.gameObject.SetActive(true);
                mStarGrey2.gameObject.SetActive(true);
                mStarGrey3.gameObject.SetActive(true);
                mStar1.gameObject.SetActive(false);
                mStar2.gameObject.SetActive(false);
                mStar3.gameObject.SetActive(false);
            }
        }

        private void AddBtnListener()
        {
            // ScrollCellIndex can run many times on the same cell. Old listeners are cleared so
            // only one handler, for the level now shown, stays bound.
            mButton.onClick.RemoveAllListeners();
            mButton.onClick.AddListener(
                () =>
                {
                    // Checks the unlock again at click time instead of relying on the lock
                    // display.
                    if (mLevelIndex <= Singleton<TTUserDataController>.Instance.UserLevelData.MaxUnlockLevel)
                    {
                        Singleton<TTLevelController>.Instance.StartLevel(mLevelIndex);
                        TTWindowController.CloseView(TTViewNameConst.TT_LEVEL_VIEW, null);
                    }
                });
        }
    }

    public class TTLevelView : MonoBehaviour
    {
        [SerializeField] private Button mBackButton;
        [SerializeField] private LoopGridView mScrollRect;
        [SerializeField] private Image mStarProgress;
        [SerializeField] private Image mBgImage;

        private int currentTopicIndex;

        private void Awake()
        {
        }

        public void Start()
        {
            // Starts from the current topic index and switches to the selected topic only if it is
            // unlocked. The background is loaded only in that case; otherwise the sprite already
            // on the image stays.
            currentTopicIndex = Singleton<TTTopicController>.Instance.GetCurrentTopicIndex();
            Debug.Log("currentTopicIndex" + currentTopicIndex);
            int selectedTopicIndex = Singleton<TTTopicController>.Instance.GetSelectedTopic();

            if (Singleton<TTTopicController>.Instance.IsUnlocked(selectedTopicIndex))
            {
                currentTopicIndex = selectedTopicIndex;
                var topic = Resources.Load(Singleton<TTTopicController>.Instance.GetTopicPathByIndex(currentTopicIndex), typeof(Sprite)) as Sprite;
                mBgImage.GetComponent<Image>().sprite = topic;
            }
            TTLevelSummary levelSummary = Resources.Load<TTLevelSummary>("Data/Levels/Level_Summary");
            // The grid length comes from the level summary asset. OnGetItemByRowColumn builds each
            // cell the grid asks for.
            mScrollRect.InitGridView(levelSummary.TotalViewableCount, OnGetItemByRowColumn);

            int currentLevel = Singleton<TTLevelController>.Instance.GetCurrentLevel();
            // Minus one because grid index 0 shows level 1.
            mScrollRect.MovePanelToItemByIndex(currentLevel - 1);

            mBackButton.onClick.AddListener(
                () =>
                {
                    TTSoundController.PlayButtonClick();
                    TTWindowController.CloseView(TTViewNameConst.TT_LEVEL_VIEW, null);
                    TTWindowController.ShowNormalView(TTViewNameConst.TT_HOME_VIEW);
                });
            int totalStars = 0;
            // Sums saved stars across all levels and shows them over 3000, so 45 earned stars
            // reads 45/3000.
            foreach (KeyValuePair<int, int> keyValuePair in Singleton<TTUserDataController>.Instance.UserLevelData.LevelStars)
            {
                if (keyValuePair.Value != 0)
                {
                    totalStars += keyValuePair.Value;
                }
            }

            mStarProgress.GetComponentInChildren<TextMeshProUGUI>().text = totalStars + "/3000";
            MonoSingleton<BrameTo.Server>.Instance.ReportEvent("levels_list");
        }

        public LoopGridViewItem OnGetItemByRowColumn(LoopGridView gridView, int itemIndex,
            int row, int column)
        {
            // Each request asks the grid for an ItemPrefab0 item and rebinds it. TTLevel must
            // therefore reset every visual on each call.
            LoopGridViewItem item = gridView.NewListViewItem("ItemPrefab0");
            item.GetComponent<TTLevel>().ScrollCellIndex(itemIndex);
            return item;
        }

        private void Update()
        {
            // Reloads only when the new selection is unlocked. A locked selection keeps
            // currentTopicIndex unchanged, so the check repeats each frame. The sprite path is
            // built from the home_bg_ prefix and the topic index.
            if (currentTopicIndex != Singleton<TTTopicController>.Instance.GetSelectedTopic())
            {
                int selectedTopicIndex = Singleton<TTTopicController>.Instance.GetSelectedTopic();
                if (Singleton<TTTopicController>.Instance.IsUnlocked(selectedTopicIndex))
                {
                    currentTopicIndex = selectedTopicIndex;
                    var topic = Resources.Load(
                            "Images/HomeView/home_bg_" + currentTopicIndex,
                            typeof(Sprite)) as
                        Sprite;
                    mBgImage.GetComponent<Image>().sprite = topic;
                }
            }
        }
    }
}
