/*
 * Purchase dialog for the topic currently selected in TTTopicController. It shows the topic's coin
 * cost and preview image. On unlock it pays the coins, unlocks and applies the topic, saves, and
 * refreshes the game background.
 */
using DG.Tweening;
using SuperScrollView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using PrivaTix;

public class TTUlnlockTopicView : MonoBehaviour
{
    [SerializeField] private Button mCloseButton;
    [SerializeField] private Button mUnlockButton;
    [SerializeField] private TextMeshProUGUI mCostText;
    [SerializeField] private Image mTopicImage;
    [SerializeField] private Image mUnlockBgImage;

    private int costCoin;
    
    private void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        // The index is read once here and captured by the unlock handler, so a later change of
        // selection does not affect this dialog.
        int selectedIndex = Singleton<TTTopicController>.Instance.GetSelectedTopic();
        costCoin = Singleton<TTTopicController>.Instance.GetTopicCostCoinByIndex(selectedIndex);
        mCostText.GetComponent<TextMeshProUGUI>().text = costCoin.ToString();
        // Resources.Load returns null for a missing path, and the as cast gives null for an asset
        // that is not a sprite, leaving the image with no sprite.
        mTopicImage.GetComponent<Image>().sprite = Resources.Load(Singleton<TTTopicController>.Instance.GetTopicPreviewPathByIndex(selectedIndex), typeof(Sprite)) as Sprite;
        
        mCloseButton.onClick.AddListener(() =>
        {
            TTSoundController.PlayButtonClick();
            TTWindowController.CloseView(TTViewNameConst.TT_UNLOCK_TOPIC_VIEW);
        });
        
        mUnlockButton.onClick.AddListener(() =>
        {
            TTSoundController.PlayButtonClick();
            // An equal balance is enough: with 100 coins and a cost of 100, the unlock goes
            // through and leaves 0.
            if (TTUserDataController.Instance.UserBackPackData.UserCoin< costCoin)
            {
                PrivaTix.ToastController.ShowToast(I2.Loc.LocalizationManager.GetTranslation("NotEnoughCoin"));
                return;
            }
            
            // Coins are deducted, and the topic is unlocked and made current, before
            // UserSettingData.Save is called.
            TTUserDataController.Instance.UserBackPackData.UserCoin -= costCoin;
            Singleton<TTTopicController>.Instance.UnlockNewTopic(selectedIndex, true);
            Singleton<TTTopicController>.Instance.SetCurrentTopicIndex(selectedIndex);
            TTUserDataController.Instance.UserSettingData.Save();
            MonoSingleton<PrivaTixManager>.Instance.GameChangeBg();
            PrivaTix.ToastController.ShowToast(I2.Loc.LocalizationManager.GetTranslation("SuySucc"));
            TTWindowController.CloseView(TTViewNameConst.TT_UNLOCK_TOPIC_VIEW);
        });
    }

    private void OnDestroy()
    {
        // Kills tweens that target the background image and both buttons.
        mUnlockBgImage?.DOKill();
        mCloseButton?.DOKill();
        mUnlockButton?.DOKill();
    }
}
