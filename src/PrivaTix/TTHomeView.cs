/*
 * Drives the home screen. On start it picks which topic background to show, resets the daily count
 * of stack-space unlocks when the calendar day has changed, and wires each button to a click sound
 * plus a window opened or closed through TTWindowController. Every frame it follows three values
 * held by the controller singletons: the selected topic, the emoji-package notice flag and the
 * coin balance. Other views can change those values and the home screen picks up the change. A
 * short coroutine opens the daily bonus by itself for returning players who have not claimed it
 * today.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using BrameTo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PrivaTix
{
    public class TTHomeView : MonoBehaviour
    {
        [SerializeField] private Button mSettingButton;
        [SerializeField] private Button mBalanceButton;
        [SerializeField] private Button mStartGameButton;
        [SerializeField] private Button mGameLevelSelectButton;
        [SerializeField] private Button mEmojiPackageButton;
        [SerializeField] private Button mTopicButton;
        [SerializeField] private Button mVideoCoinButton;
        [SerializeField] private Button mRouletteButton;
        [SerializeField] private Button mDailyBonusButton;
        [SerializeField] private Button mPlaygroundButton;

        [SerializeField] private TextMeshProUGUI mGameLevelText;
        /// <summary>
        /// Not serialized. Awake takes it from the balance button's child text, and Update reads it
        /// every frame, so the button must contain a TextMeshProUGUI.
        /// </summary>
        private TextMeshProUGUI mStoreCoinBalanceText;
        [SerializeField] private Image mBgImage;
        [SerializeField] private Image mEmojiPackageRedDot;
        [SerializeField] private Image mDailyBonusRedDot;
        [SerializeField] private Image mRouletteRedDot;
        [SerializeField] private Image mCenterImage;

        /// <summary>
        /// Index of the topic whose background is on screen. Update compares it with the selected
        /// topic to decide when to reload the sprite.
        /// </summary>
        private int currentTopicIndex;

        private void Awake()
        {
            currentTopicIndex = Singleton<TTTopicController>.Instance.GetSelectedTopic();
            // Starts hidden. SetEmojiPackageRedDot in Update turns it back on whenever the saved
            // notice flag is set.
            mEmojiPackageRedDot.gameObject.SetActive(false);
            mStoreCoinBalanceText = mBalanceButton.GetComponentInChildren<TextMeshProUGUI>();
        }

        private void Start()
        {
            // The coroutine runs up to its first yield here, before the listeners below are added.
            // Its 0.3 second wait lets Start finish, so the daily bonus listener exists when the
            // coroutine invokes the click.
            StartCoroutine(ShowDailyBonus());

            SetPlaygroundButtonImage();
            Singleton<TTPlaygroundController>.Instance.ShowUnlockView();

            int maxTopicIndex=Singleton<TTTopicController>.Instance.GetCurrentTopicIndex();
            int selectedIndex=Singleton<TTTopicController>.Instance.GetSelectedTopic();
            Singleton<TTStackEighthSpaceController>.Instance.LockEighthSpace();//每次进入首页，第八空间强制锁定
            // If the selected topic is not unlocked, the view falls back to the current topic
            // index and saves that index as the selection. The stored selection and the shown
            // background then agree.
            if (Singleton<TTTopicController>.Instance.IsUnlocked(selectedIndex))
            {
                currentTopicIndex = selectedIndex;
            }
            else
            {
                currentTopicIndex = maxTopicIndex;
                Singleton<TTTopicController>.Instance.SetSelectedTopic(maxTopicIndex);
            }
            var topic = Resources.Load(Singleton<TTTopicController>.Instance.GetTopicPathByIndex(currentTopicIndex), typeof(Sprite)) as Sprite;
            mBgImage.GetComponent<Image>().sprite = topic;
            mVideoCoinButton.onClick.AddListener(
               () =>
               {
                   TTSoundController.PlayButtonClick();
                   TTWindowController.ShowNormalView(TTViewNameConst.TT_VIDEO_COIN_VIEW);
               });
            mSettingButton.onClick.AddListener(
                () =>
                {
                    TTSoundController.PlayButtonClick();
                    TTWindowController.ShowNormalView(TTViewNameConst.TT_SETTING_VIEW);
                });
            mBalanceButton.onClick.AddListener(
                () =>
                {
                    TTSoundController.PlayButtonClick();
                    TTWindowController.ShowNormalView(TTViewNameConst.TT_STORE_VIEW);
                });
            
            // Compares calendar dates only. Example: a stored time from yesterday resets
            // UnlockStackSpaceLeftTimes to 5 and saves it. A stored time earlier today leaves the
            // count alone.
            DateTime dt = Singleton<TTUserDataController>.Instance.UserSettingData.UnlockStackSpaceVideoTime;
            if (DateTime.Now.Date > dt.Date)
            {
                Singleton<TTUserDataController>.Instance.UserSettingData.UnlockStackSpaceLeftTimes = 5;
                Singleton<TTUserDataController>.Instance.SaveData();
            }
            mStartGameButton.onClick.AddListener(
                () =>
                {
                    // With uses left, the player gets the start-game view. With none, home closes
                    // and the highest unlocked level starts directly. The click_play event is
                    // reported in both cases.
                    if (Singleton<TTUserDataController>.Instance.UserSettingData.UnlockStackSpaceLeftTimes > 0)
                    {
                        TTWindowController.ShowNormalView(TTViewNameConst.TT_START_GAME_VIEW);
                    }
                    else
                    {
                        TTWindowController.CloseView(TTViewNameConst.TT_HOME_VIEW, null);
                        MonoSingleton<PrivaTixManager>.Instance.StartMaxUnlockLevel();
                    }
                    MonoSingleton<BrameTo.Server>.Instance.ReportEvent("click_play");
                });
           
            mGameLevelSelectButton.onClick.AddListener(
                () =>
                {
                    TTSoundController.PlayButtonClick();
                    // Home is closed before the level list opens. The level list's back button
                    // reopens it.
                    TTWindowController.CloseView(TTViewNameConst.TT_HOME_VIEW, null);
                    TTWindowController.ShowNormalView(TTViewNameConst.TT_LEVEL_VIEW);
                });
            mEmojiPackageButton.onClick.AddListener(
                () =>
                {
                    TTSoundController.PlayButtonClick();
                    // Hides the dot and clears the saved flag together. Hiding only the dot would
                    // let SetEmojiPackageRedDot turn it back on next frame.
                    mEmojiPackageRedDot.gameObject.SetActive(false);
                    Singleton<TTUserDataController>.Instance.UserLevelData.NewEmojiPackageRedDotNotice = false;
                    TTWindowController.ShowNormalView(TTViewNameConst.TT_EMOJI_PACKAGE_VIEW);
                }
                );
            mTopicButton.onClick.AddListener(
                () =>
                {
                    TTSoundController.PlayButtonClick();
                    TTWindowController.ShowNormalView(TTViewNameConst.TT_TOPIC_VIEW);
                });
            mRouletteButton.onClick.AddListener(
                () =>
                {
                    TTSoundController.PlayButtonClick();
                    // Only the dot is hidden here. Nothing in this class turns the roulette dot
                    // back on.
                    mRouletteRedDot.gameObject.SetActive(false);
                    TTWindowController.ShowNormalView(TTViewNameConst.TT_ROULETTE_VIEW);
                }
            );
            
            mDailyBonusButton.onClick.AddListener(
                () =>
                {
                    TTSoundController.PlayButtonClick();
                    // Hidden on tap. SetDailyBonusRedDot runs only in Start, so the dot is checked
                    // again only the next time this view starts.
                    mDailyBonusRedDot.gameObject.SetActive(false);
                    TTWindowController.ShowNormalView(TTViewNameConst.TT_DAILY_BONUS_VIEW);
                }
            );
            
            mPlaygroundButton.onClick.AddListener(
                () =>
                {
                    TTSoundController.PlayButtonClick();
                Singleton<TTPlaygroundController>.Instance.RefreshTinyGamePlayTimes();
                    TTWindowController.ShowNormalView(TTViewNameConst.TT_PLAYGROUND_VIEW);
                }
            );

         
            // The localized LevelNum term and the level number are joined with no separator added
            // between them.
            mGameLevelText.text = LocalizationManager.GetTermTranslation("LevelNum") +
                                  Singleton<TTUserDataController>.Instance.UserLevelData.CurrentLevel;
            SetDailyBonusRedDot();
        }

        /// <summary>
        /// Only a locked playground changes the button sprite, to the gray background. When it is
        /// unlocked, the button keeps whatever sprite it already has.
        /// </summary>
        public void SetPlaygroundButtonImage()
        {
            Image playgroundButtonImage = mPlaygroundButton.transform.GetComponent<Image>();
            var WatermelonButtonBg = Resources.Load("Images/HomeView/playground_gray_bg", typeof(Sprite)) as Sprite;
            if (!Singleton<TTPlaygroundController>.Instance.IsWatermelonUnlock())
            {
                playgroundButtonImage.sprite = WatermelonButtonBg;
            }
            

        }
        
        private void Update()
        {
            // Switches only when the new selection is unlocked. A locked selection leaves the old
            // background in place, and the check repeats every frame.
            if (currentTopicIndex != Singleton<TTTopicController>.Instance.GetSelectedTopic() && IsTopicUnlocked())
            {
                currentTopicIndex = Singleton<TTTopicController>.Instance.GetSelectedTopic();
                var topic = Resources.Load(Singleton<TTTopicController>.Instance.GetTopicPathByIndex(currentTopicIndex), typeof(Sprite)) as Sprite;
                mBgImage.sprite = topic;
            }
            
            SetEmojiPackageRedDot();
            UpdateBalanceText();
        }

        private bool IsTopicUnlocked()
        {
            return Singleton<TTTopicController>.Instance.IsUnlocked(Singleton<TTTopicController>.Instance.GetSelectedTopic());
        }

        private void SetEmojiPackageRedDot()
        {
            TTUserLevelData userLevelData = Singleton<TTUserDataController>.Instance.UserLevelData;
            // Only ever turns the dot on. Turning it off is left to Awake and the emoji button's
            // click handler.
            if (!mEmojiPackageRedDot.gameObject.activeSelf && userLevelData.NewEmojiPackageRedDotNotice)
            {
                mEmojiPackageRedDot.gameObject.SetActive(true);
            }
        }

        private void SetDailyBonusRedDot()
        {
            if (!MonoSingleton<TTDailyBonusController>.Instance.IsTodayGetDailyBonus())
            {
                mDailyBonusRedDot.gameObject.SetActive(true);
            }
            else
            {
                mDailyBonusRedDot.gameObject.SetActive(false);
            }
        }
        
        private void UpdateBalanceText()
        {
            // Comparing the text first avoids writing the label every frame when the coin count
            // has not changed.
            if (mStoreCoinBalanceText.text !=
                Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin.ToString())
            {
                mStoreCoinBalanceText.text = Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin.ToString();
            }
        }
        
        private IEnumerator ShowDailyBonus()
        {
            yield return new WaitForSeconds(0.3f);
            // AppRunCount above 1 skips the first launch. On later launches an unclaimed bonus is
            // opened by invoking the button's click, which also plays the sound and hides the red
            // dot.
            if (Singleton<TTUserDataController>.Instance.UserSettingData.AppRunCount > 1 &&
                !MonoSingleton<TTDailyBonusController>.Instance.IsTodayGetDailyBonus())
            {
                mDailyBonusButton.onClick.Invoke();
            }
        }
    }
}
