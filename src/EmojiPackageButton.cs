/*
 * Drives one tile of the emoji package grid. When the grid calls InitButton, the tile places
 * itself and loads its artwork. Start then reads its unlock state, and on click the tile selects
 * its package and topic, or opens the unlock popup if the package is locked. Update re-derives the
 * mask and check overlay every frame from the controllers' selected package, selected topic and
 * current topic, and notices an unlock granted elsewhere. InitButton must run before Start,
 * because Start reads buttonIndex to check the lock and build the unlock label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using I2.Loc;
using PrivaTix;
using SuperScrollView;
using BranoLio;

public class EmojiPackageButton : MonoBehaviour
{
    [SerializeField]
    private Button mEmojiButton;
    [SerializeField]
    private Image mCheckedImage;
    [SerializeField]
    private Image mButtonMask;
    [SerializeField]
    private Image mLockedImage;
    [SerializeField]
    private TextMeshProUGUI mUnlockLevelText;

    TTUserSettingData settingData = Singleton<TTUserDataController>.Instance.UserSettingData;

    /// <summary>
    /// Holds only mEmojiButton, added in Awake; ButtonScaleChange attaches the press-scale handlers
    /// to each entry.
    /// </summary>
    private List<Button> btns = new List<Button>();
    private int buttonIndex;
    private Sprite mMaskSprite;
    private Sprite mSelectedFrameSprite;
    private bool IsUnlocked;

    private const float ENTER_BUTTON_SCALE = 0.9f;
    /// <summary>
    /// One less than the topic count taken in Awake; added to buttonIndex to map every package
    /// except the first to a topic index.
    /// </summary>
    int basicIndex;
    void Awake()
    {
        btns.Add(mEmojiButton);
        basicIndex = Singleton<TTTopicController>.Instance.GetCurrentTopicCount()-1;
    }
    // Use this for initialization
    void Start()
    {
        mMaskSprite = Resources.Load("Images/EmojiPackageView/locked_mask", typeof(Sprite)) as Sprite;
        mSelectedFrameSprite = Resources.Load("Images/EmojiPackageView/checked_frame", typeof(Sprite)) as Sprite;
        mButtonMask.GetComponent<Image>().sprite = mMaskSprite;
        mCheckedImage.gameObject.SetActive(false);
        mButtonMask.gameObject.SetActive(true);
        mLockedImage.gameObject.SetActive(true);

        IsUnlocked = Singleton<TTEmojiPackageController>.Instance.IsEmojiPackageUnlockByIndex(buttonIndex);

        // The label is the localized term followed by (buttonIndex - 1) * 10, so button 6 shows
        // the term plus 50; it is hidden again below when the package is already unlocked.
        mUnlockLevelText.GetComponent<TextMeshProUGUI>().text = LocalizationManager.GetTermTranslation("关卡") + ((buttonIndex - 1) * 10 );
        mUnlockLevelText.gameObject.SetActive(true);
        if (IsUnlocked)
        {
            mButtonMask.GetComponent<Image>().sprite = mSelectedFrameSprite;
            mButtonMask.gameObject.SetActive(false);
            mLockedImage.gameObject.SetActive(false);
            mUnlockLevelText.gameObject.SetActive(false);
        }

        // A click makes the package selected even when it is locked, so Update shows this button's
        // selected state; a locked package then opens the unlock popup, which reads that selected
        // package.
        mEmojiButton.onClick.AddListener(() =>
        {
            TTSoundController.PlayButtonClick();
            Singleton<TTEmojiPackageController>.Instance.SetSelectedEmojiPackage(Singleton<TTEmojiPackageController>.Instance.GetEmojiPackageByIndex(buttonIndex));
            // Package 1 maps to topic 1 and the others to buttonIndex + basicIndex; with 5 topics
            // basicIndex is 4, so button 3 selects topic 7.
            int topicIndex=buttonIndex==1?1:buttonIndex+basicIndex;
            Singleton<TTTopicController>.Instance.SetSelectedTopic(topicIndex);
            
            if (IsUnlocked)
            {
                mButtonMask.gameObject.SetActive(true);
                mCheckedImage.gameObject.SetActive(true);

                int currentTopicIndex = buttonIndex == 1 ? 1 : buttonIndex + basicIndex;
                Singleton<TTTopicController>.Instance.SetCurrentTopicIndex(currentTopicIndex);
                PrivaTixManager.Instance.GameChangeBg();

                // The board is touched only while a level is in progress: tiles are shuffled if
                // any remain, then the stack tile images are refreshed.
                if (!Singleton<TTLevelController>.Instance.GameNotReady())
                {
                    if (!Singleton<TTLevelController>.Instance.IsEmpty())
                    {
                        Singleton<TTLevelController>.Instance.ShuffleTiles();
                    }
                    Singleton<TTStackController>.Instance.RefreshStackTilesImg();
                }

                Singleton<TTUserDataController>.Instance.SaveData();
            }
            else
            {
                TTWindowController.ShowPopupView(TTViewNameConst.TT_EMOJI_PACKAGE_UNLOCK_VIEW);
            }
        });

        ButtonScaleChange(btns);
    }

    public void InitButton(int r, int c)
    {
        transform.localScale = Vector3.one;
        // Lays buttons on a grid with 300-unit columns and 360-unit rows: r=1, c=1 gives (-450,
        // 540) and r=2, c=3 gives (150, 180).
        transform.localPosition = new Vector3((c - 1) * 300 - 450, -(r - 1) * 360 + 540, 0);

        // Row-major and 1-based, so r=2, c=3 gives 6; this index keys the package name, the unlock
        // check, the label and the topic mapping.
        buttonIndex = (r - 1) * 3 + c;
        string package_name = Singleton<TTEmojiPackageController>.Instance.GetEmojiPackageByIndex(buttonIndex);
        string package_path = "Images/EmojiPackageView/" + package_name;

        mEmojiButton.GetComponent<Image>().sprite = Resources.Load(package_path, typeof(Sprite)) as Sprite;
    }

    private void ButtonScaleChange(List<Button> btns)
    {
        foreach (var b in btns)
        {
            // Pressing tweens the button to 0.9 scale over 0.3 s, and releasing tweens it back to
            // full size.
            var listener = ClickEventListener.Get(b.gameObject);
            listener.SetPointerDownHandler(OnDownScale);
            listener.SetPointerUpHandler(OnUpScale);
        }
    }

    void OnDownScale(GameObject obj)
    {
        obj.transform.DOScale(Vector3.one * ENTER_BUTTON_SCALE, 0.3f);
    }

    void OnUpScale(GameObject obj)
    {
        obj.transform.DOScale(Vector3.one, 0.3f);
    }

    // Update is called once per frame
    void Update() {

        // For the selected package, an unlocked button shows the check only while its topic is
        // also the selected topic. A locked one polls the controller each frame and switches to
        // the unlocked, checked look once the unlock lands, for example after the unlock view's
        // rewarded video.
        if (Singleton<TTEmojiPackageController>.Instance.GetSelectedEmojiPackage() == Singleton<TTEmojiPackageController>.Instance.GetEmojiPackageByIndex(buttonIndex))
        {
            if (IsUnlocked)
            {
                mButtonMask.gameObject.SetActive(true);
                mCheckedImage.gameObject.SetActive(true);
                int topicIndex=buttonIndex==1?1:buttonIndex+basicIndex;
                if(Singleton<TTTopicController>.Instance.GetSelectedTopic()!=topicIndex)
                {
                    mButtonMask.gameObject.SetActive(false);
                    mCheckedImage.gameObject.SetActive(false);
                }
            }
            else
            {
                bool nowUnlocked = Singleton<TTEmojiPackageController>.Instance.IsEmojiPackageUnlockByIndex(buttonIndex);
                if (nowUnlocked)
                {
                    IsUnlocked = nowUnlocked;

                    mButtonMask.GetComponent<Image>().sprite = mSelectedFrameSprite;
                    mButtonMask.gameObject.SetActive(true);
                    mCheckedImage.gameObject.SetActive(true);
                    mLockedImage.gameObject.SetActive(false);
                    mUnlockLevelText.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // For any other package, an unlocked button still shows the check when its topic is
            // the current topic, so the applied theme stays marked while another package is
            // selected; locked buttons keep the mask.
            if (IsUnlocked)
            {
                mButtonMask.gameObject.SetActive(false);
                mCheckedImage.gameObject.SetActive(false);
                //是当前主题
                int topicIndex=buttonIndex==1?1:buttonIndex+basicIndex;
                if(topicIndex==Singleton<TTTopicController>.Instance.GetCurrentTopicIndex())
                {
                    mButtonMask.gameObject.SetActive(true);
                    mCheckedImage.gameObject.SetActive(true);
                }
                else
                {
                    mButtonMask.gameObject.SetActive(false);
                    mCheckedImage.gameObject.SetActive(false);
                }
            }
            else
            {
                mButtonMask.gameObject.SetActive(true);
            }
        }
    }

    private void OnDestroy()
    {
        mEmojiButton.transform.DOKill();
    }
}
