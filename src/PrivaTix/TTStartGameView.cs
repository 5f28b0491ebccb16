/*
 * Shows the screen shown before a level, with a header for the highest unlocked level, a count of
 * video unlocks left, and two ways into that level. Start sets the text, wires both buttons and
 * shows a banner ad, which OnDestroy hides again. The start button plays the level directly. The
 * other button first plays a rewarded video and, once it finishes, calls UnlockEighthSpaceByVideo
 * before starting the same level. Either path closes this view and the home view before calling
 * StartMaxUnlockLevel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using I2.Loc;
using BranoLio;
using SuperScrollView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PrivaTix
{
    public class TTStartGameView : MonoBehaviour
    {
        [SerializeField] private Button mUnlockStackSpaceButton;
        [SerializeField] private Button mStartGameButton;
        [SerializeField] private Image mBgImage;
        [SerializeField] private TextMeshProUGUI mLevelText;
        [SerializeField] private TextMeshProUGUI mVideoTimes;
        
        private void Awake()
        {
        }

        // Start is called before the first frame update
        void Start()
        {

            StringBuilder headerStr = new StringBuilder(LocalizationManager.GetTranslation("关卡"));
            int level = TTUserDataController.Instance.UserLevelData.MaxUnlockLevel;

            // With a translated header of "Level" and a MaxUnlockLevel of 12, the label reads
            // "Level-12".
            mLevelText.gameObject.GetComponent<TextMeshProUGUI>().text = headerStr.Append("-").Append(level).ToString();
            
            InitButtons();
            // Reads UnlockStackSpaceLeftTimes from user settings. The reward path calls it again,
            // so the count is re-read after UnlockEighthSpaceByVideo runs.
            refreshVideoTimes();
            MonoSingleton<TTAdsController>.Instance.ShowBannerAd("StartGame");
            MonoSingleton<BrameTo.Server>.Instance.ReportEvent("play");
        }
        
        private void OnDestroy()
        {
            MonoSingleton<TTAdsController>.Instance.HideBannerAd();
        }

        private void refreshVideoTimes()
        {
            mVideoTimes.text = TTUserDataController.Instance.UserSettingData.UnlockStackSpaceLeftTimes.ToString();
        }
    
        private void InitButtons()
        {
            mUnlockStackSpaceButton.onClick.AddListener(() =>
            {
                TTSoundController.PlayButtonClick();
                // Without a loaded rewarded video, the click only shows a toast and nothing is
                // unlocked.
                if (!MonoSingleton<TTAdsController>.Instance.IsRewardedVideoLoaded())
                {
                    ToastController.ShowToast(I2.Loc.LocalizationManager.GetTranslation("VideoNotReady"));
                    return;
                }
                
                MonoSingleton<TTAdsController>.Instance.ShowRewardedVideo(() =>
                {
                    // The reward callback does its unlock, view and level work through the
                    // DoOnMainThread queue instead of directly. The unlock runs before the views
                    // close and the level starts.
                    DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
                    {
                        TTStackEighthSpaceController.Instance.UnlockEighthSpaceByVideo();
                        refreshVideoTimes();
                        TTWindowController.CloseView(TTViewNameConst.TT_START_GAME_VIEW);
                        TTWindowController.CloseView(TTViewNameConst.TT_HOME_VIEW);
                        MonoSingleton<PrivaTixManager>.Instance.StartMaxUnlockLevel();
                    });
                }, "StartGrid+1");
            });
            
            // This starts before the start button's listener is added, and the coroutine hides the
            // button at once, in its first step.
            StartCoroutine(WaitAndShowStartGameBtn());
            
            mStartGameButton.onClick.AddListener(() =>
            {
                TTSoundController.PlayButtonClick();
                TTWindowController.CloseView(TTViewNameConst.TT_START_GAME_VIEW);
                TTWindowController.CloseView(TTViewNameConst.TT_HOME_VIEW);
                MonoSingleton<PrivaTixManager>.Instance.StartMaxUnlockLevel();
                int level = TTUserDataController.Instance.UserLevelData.CurrentLevel;
                // CurrentLevel is read after StartMaxUnlockLevel has run, so the emoji package
                // check uses whatever level that call left as current.
                TTUnlockEmojiPackageController.Instance.ShowUnlockEmojiPackage(level);
            });
        }

        /// <summary>
        /// Keeps the start button hidden for one second, then grows it from zero back to its
        /// authored scale over 0.3 seconds.
        /// </summary>
        IEnumerator WaitAndShowStartGameBtn()
        {
            mStartGameButton.gameObject.SetActive(false);
            yield return new WaitForSeconds(1);
            mStartGameButton.gameObject.SetActive(true);
            Vector3 originScale = mStartGameButton.transform.localScale;
            mStartGameButton.transform.localScale = Vector3.zero;
            mStartGameButton.transform.DOScale(originScale, 0.3f);
        }
    }
}
