/*
 * Popup that unlocks the currently selected emoji package in exchange for a rewarded video. Start
 * shows that package's image and wires the buttons: close kills the tweens and closes the view.
 * The video button shows a toast when no video is loaded; otherwise it plays one and queues its
 * completion step onto the main thread. That step marks the package unlocked, closes the popup,
 * unlocks the related topic, makes it both current and selected, saves the settings and changes
 * the background.
 */
using UnityEngine;
using UnityEngine.UI;
using PrivaTix;
using BranoLio;
using I2.Loc;
using BrameTo;
using DG.Tweening;
public class TTEmojiPackageUnlockView : MonoBehaviour
{
    [SerializeField]
    private Button mCloseButton;
    [SerializeField]
    private Image mPackageImage;
    [SerializeField]
    private Button mVideoUnlockButton;
    [SerializeField]
    private Image mBgImage;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {

        TTUserSettingData settingData = Singleton<TTUserDataController>.Instance.UserSettingData;
        // Relies on the grid button having set the selected package before it opened this popup.
        string package_name = Singleton<TTEmojiPackageController>.Instance.GetSelectedEmojiPackage();
        string package_path = "Images/EmojiPackageView/" + package_name;
        mPackageImage.GetComponent<Image>().sprite = Resources.Load(package_path, typeof(Sprite)) as Sprite;

        mCloseButton.onClick.AddListener(() =>
        {
            mBgImage.DOKill();
            mCloseButton.DOKill();
            mVideoUnlockButton.DOKill();

            TTWindowController.CloseView(TTViewNameConst.TT_EMOJI_PACKAGE_UNLOCK_VIEW);
        });

        mVideoUnlockButton.onClick.AddListener(() =>
        {
            TTSoundController.PlayButtonClick();
            if (!TTAdsController.Instance.IsRewardedVideoLoaded())
            {
                ToastController.ShowToast(LocalizationManager.GetTermTranslation("VideoNotReady"));
            }
            else
            {

                TTAdsController.Instance.ShowRewardedVideo(() =>
                {

                    {
                        // Queued so the Unity and controller calls run on the main thread rather
                        // than inside the ad callback.
                        DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
                        {
                            Singleton<TTEmojiPackageController>.Instance.SetUnlockEmojiPackageByName(Singleton<TTEmojiPackageController>.Instance.GetSelectedEmojiPackage(), true, true);
                            TTWindowController.CloseView(TTViewNameConst.TT_EMOJI_PACKAGE_UNLOCK_VIEW);
                            // The topic index comes from the package controller's own mapping, not
                            // from the grid button's buttonIndex + basicIndex formula.
                            int topicIndex=Singleton<TTEmojiPackageController>.Instance.GetEmojiPackageRelatedTopicIndex(Singleton<TTEmojiPackageController>.Instance.GetSelectedEmojiPackage());
                            Singleton<TTTopicController>.Instance.UnlockNewTopic(topicIndex,true);
                            Singleton<TTTopicController>.Instance.SetCurrentTopicIndex(topicIndex);
                            Singleton<TTTopicController>.Instance.SetSelectedTopic(topicIndex);

                            settingData.Save();
                            PrivaTixManager.Instance.GameChangeBg();
                        });
                    }

                }, "UnlockEmojiPackage");
            }
        });
    }

    // Update is called once per frame
    void Update()
    {

    }
}
