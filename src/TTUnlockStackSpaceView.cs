/*
 * Shows the offer to unlock the eighth stack space for coins. Game progress pauses while the view
 * is open and the close button resumes it. The coin count and button look are set once in Start,
 * and the purchase click checks the balance again before spending.
 */
using System.Text;
using I2.Loc;
using TMPro;
using PrivaTix;
using UnityEngine;
using UnityEngine.UI;

public class TTUnlockStackSpaceView : MonoBehaviour
{
	[SerializeField]
	private Button mCloseButton;

	[SerializeField]
	private Button mPurchaseButton;

	[SerializeField]
	private Image mBgImage;

	[SerializeField]
	private TextMeshProUGUI mCurCoin;

	[SerializeField]
	private TextMeshProUGUI mPurchaseButtonText;

	private void Awake()
	{
	}

	private void Start()
	{
		Singleton<TTLevelController>.Instance.PauseGameProgress();
		InitButtons();
		int curCoin = TTUserDataController.Instance.UserBackPackData.UserCoin;
		StringBuilder sb = new StringBuilder();
		// Only a balance strictly below the cost counts as short; a balance equal to the cost
		// takes the purchase styling.
		if (curCoin < TTStackEighthSpaceController.UnlockStackSpaceCostCoin)
		{
			sb.Append("<color=#DE412C>");
			sb.Append(curCoin);
			mCurCoin.text = sb.ToString();
			Sprite spriteInsufficientCoins = Resources.Load("Images/Widgets/icon_legal_info", typeof(Sprite)) as Sprite;
			mPurchaseButton.GetComponent<Image>().sprite = spriteInsufficientCoins;
			mPurchaseButtonText.text = LocalizationManager.GetTermTranslation("金币不足");
			// Returning here keeps the purchase styling below from overwriting the short-of-coins
			// look.
			return;
		}
		sb.Append("<color=#30BEC1>");
		sb.Append(curCoin);
		mCurCoin.text = sb.ToString();
		Sprite spriteToPurchase = Resources.Load("Images/Widgets/icon_buy_recall", typeof(Sprite)) as Sprite;
		mPurchaseButton.GetComponent<Image>().sprite = spriteToPurchase;
		mPurchaseButtonText.text = LocalizationManager.GetTermTranslation("购买");
	}

	private void InitButtons()
	{
		mCloseButton.onClick.AddListener(delegate
		{
			TTSoundController.PlayButtonClick();
			Singleton<TTLevelController>.Instance.StartGameProgress();
			TTWindowController.CloseView(TTViewNameConst.TT_UNLOCK_STACK_SPACE_VIEW);
		});
		mPurchaseButton.onClick.AddListener(delegate
		{
			TTSoundController.PlayButtonClick();
			// Checked again at click time rather than relying on the styling chosen in Start.
			if (TTUserDataController.Instance.UserBackPackData.UserCoin < TTStackEighthSpaceController.UnlockStackSpaceCostCoin)
			{
				ToastController.ShowToast(LocalizationManager.GetTermTranslation("金币不足"));
			}
			else
			{
				Singleton<TTStackEighthSpaceController>.Instance.UnlockEighthSpaceByCoins();
				TTWindowController.CloseView(TTViewNameConst.TT_UNLOCK_STACK_SPACE_VIEW);
			}
		});
	}
}
