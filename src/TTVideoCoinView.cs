/*
 * Offers 100 coins for watching a rewarded video. The confirm button plays the video if one is
 * loaded. The reward callback queues its work on the main-thread queue, where it adds and saves
 * coins, flies coins toward the home view's balance and closes this view. The balance button opens
 * the store.
 */
using DG.Tweening;
using I2.Loc;
using BrameTo;
using BranoLio;
using TMPro;
using PrivaTix;
using UnityEngine;
using UnityEngine.UI;

public class TTVideoCoinView : MonoBehaviour
{
	[SerializeField]
	private Button mCloseButton;

	[SerializeField]
	private Button mConfirmButton;

	[SerializeField]
	private Button mBalanceButton;

	[SerializeField]
	private Image mBgImage;

	private TextMeshProUGUI mStoreCoinBalanceText;

	private void Awake()
	{
		// Cached in Awake so UpdateBalanceText in Start can use it; it picks the first text
		// component under the balance button.
		mStoreCoinBalanceText = mBalanceButton.GetComponentInChildren<TextMeshProUGUI>();
	}

	private void Start()
	{
		InitButtons();
		UpdateBalanceText();
		BrameTo.Server.Instance.ReportEvent("video_coin");
	}

	private void InitButtons()
	{
		mCloseButton.onClick.AddListener(delegate
		{
			TTSoundController.PlayButtonClick();
			TTWindowController.CloseView(TTViewNameConst.TT_VIDEO_COIN_VIEW);
		});
		mBalanceButton.onClick.AddListener(delegate
		{
			TTSoundController.PlayButtonClick();
			TTWindowController.ShowNormalView(TTViewNameConst.TT_STORE_VIEW);
		});
		mConfirmButton.onClick.AddListener(delegate
		{
			if (!TTAdsController.Instance.IsRewardedVideoLoaded())
			{
				ToastController.ShowToast(LocalizationManager.GetTermTranslation("VideoNotReady"));
			}
			else
			{
				TTAdsController.Instance.ShowRewardedVideo(delegate
				{
					// The ad callback's work is queued onto this main-thread queue instead of
					// being done in the callback itself.
					DoOnMainThread.ExecuteOnMainThread.Enqueue(delegate
					{
						Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin += 100;
						Singleton<TTUserDataController>.Instance.SaveData();
						// Taken as a world position, so the coins start from the confirm button on
						// screen.
						Vector3 startPos = mConfirmButton.transform.position;
						Transform homeView = TTWindowController.GetView(TTViewNameConst.TT_HOME_VIEW).transform;
						if (homeView != null)
						{
							// These child paths must match the home view's hierarchy, or Find
							// returns null.
							TextMeshProUGUI text = homeView.Find("Bg/Content/balanceButton/balance_text").GetComponent<TextMeshProUGUI>();
							Transform target = homeView.Find("Bg/Content/balanceButton/coin_img");
							CoinAnimationController.CoinFlyAnim(text, target, startPos, Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin, 0);
						}
						TTWindowController.CloseView(TTViewNameConst.TT_VIDEO_COIN_VIEW);
					});
				}, "VideoCoin");
			}
		});
	}

	private void UpdateBalanceText()
	{
		// Writes the text only when the shown balance differs from the saved coin count.
		if (mStoreCoinBalanceText.text != Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin.ToString())
		{
			mStoreCoinBalanceText.text = Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin.ToString();
		}
	}
}
