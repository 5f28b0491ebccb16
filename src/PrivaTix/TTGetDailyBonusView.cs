/*
 * Fills the daily bonus popup from the controller's current bonus and wires its two claim buttons.
 * The popup shows either the coin item alone, or the coin and wallpaper items side by side with
 * the topic sprite loaded from Resources. Single claim calls GetTodayBonus(false), flies coins to
 * the home view's balance and closes the popup. Double claim needs a loaded rewarded video; after
 * the ad it calls GetTodayBonus(true) through the main-thread queue and does the same coin flight
 * and close. The single claim button is revealed with a scale-in after a two-second delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BrameTo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;
using BranoLio;

namespace PrivaTix
{
	public class TTGetDailyBonusView : MonoBehaviour
	{
		#region Serializable
		[SerializeField]
		private Button DoubleClaimButton;

		[SerializeField]
		private Button SingleClaimButton;

		[SerializeField]
		private TTDailyBonusItem CoinBonusItem;

		[SerializeField]
		private Image CoinBonusImage;

		[SerializeField]
		private TextMeshProUGUI CoinsText;

		[SerializeField]
		private TextMeshProUGUI TitleText;

		[SerializeField]
		private Image WallpaperBonusItem;

		[SerializeField]
		private Image WallpaerBonusImg;
		#endregion

		private void Start()
		{
			DailyBonus d = TTDailyBonusController.Instance.GetCurrentDailyBonus();
			// A wallpaper-type bonus still falls back to the coin-only layout when no topic is
			// available, so the wallpaper item never shows with nothing to load.
			if (d.bonusType == DailyBonus.DailyBonusType_Coins || !d.isAnyTopicAvailable)
			{
				//show coin only
				CoinBonusItem.gameObject.SetActive(true);
				WallpaperBonusItem.gameObject.SetActive(false);

				TitleText.SetText(LocalizationManager.GetTermTranslation(d.dayName));
				CoinsText.SetText(d.bonusAmount.ToString());
			}
			else
			{
				GameObject coinItem = CoinBonusItem.gameObject;
				GameObject wallpaperItem = WallpaperBonusItem.gameObject;
				coinItem.SetActive(true);
				wallpaperItem.SetActive(true);
				// The coin item moves 150 local units right and the wallpaper item 150 left. The
				// offsets are added to the positions set in the scene, so the layout depends on
				// both items starting at the prefab's centre positions.
				Vector3 itemPosition = coinItem.transform.localPosition;
				itemPosition.x += 150;
				coinItem.transform.localPosition = itemPosition;
				itemPosition = wallpaperItem.transform.localPosition;
				itemPosition.x -= 150;
				wallpaperItem.transform.localPosition = itemPosition;
				// The sprite is loaded by the topic path for bonusTopicId. The `as Sprite` cast
				// leaves the image sprite null if the asset at that path is not a Sprite.
				Sprite sp = Resources.Load (TTTopicController.Instance.GetTopicPathByIndex (d.bonusTopicId), typeof(Sprite)) as Sprite;
				WallpaerBonusImg.sprite = sp;
				TitleText.SetText(LocalizationManager.GetTermTranslation(d.dayName));
				CoinsText.SetText(d.bonusAmount.ToString());
			}

			SingleClaimButton.onClick.AddListener(() =>
				{
					TTSoundController.PlayButtonClick();
					TTDailyBonusController.Instance.GetTodayBonus(false);
					Vector3 endPosition = SingleClaimButton.transform.position;
					Transform homeViewTrans = TTWindowController.GetView(TTViewNameConst.TT_HOME_VIEW).transform;
					// The coin flight runs only when the home view transform is found; the popup
					// closes either way.
					if (homeViewTrans != null) {
						var coinText = homeViewTrans.Find ("Bg/Content/balanceButton/balance_text").GetComponent<TextMeshProUGUI> ();
						var coinIcon = homeViewTrans.Find ("Bg/Content/balanceButton/coin_img");
						// The UserCoin passed here is read after GetTodayBonus has run, and the
						// coins fly from the claim button's world position.
						CoinAnimationController.CoinFlyAnim (coinText, coinIcon, endPosition, TTUserDataController.Instance.UserBackPackData.UserCoin, 0);
					}

					TTWindowController.CloseView(TTViewNameConst.TT_GET_DAILY_BONUS_VIEW);
				});

			DoubleClaimButton.onClick.AddListener(() =>
				{
					TTSoundController.PlayButtonClick();
					if (false == TTAdsController.Instance.IsRewardedVideoLoaded())
					{
						ToastController.ShowToast(LocalizationManager.GetTermTranslation("VideoNotReady"));
						return;
					}
					TTAdsController.Instance.ShowRewardedVideo(()=>
						{
							// The reward callback only enqueues work on
							// DoOnMainThread.ExecuteOnMainThread, so the claim and the UI changes
							// run from that queue rather than directly inside the ad callback.
							DoOnMainThread.ExecuteOnMainThread.Enqueue (() => {
						TTDailyBonusController.Instance.GetTodayBonus(true);
						Vector3 endPosition = DoubleClaimButton.transform.position;
						Transform homeViewTrans = TTWindowController.GetView(TTViewNameConst.TT_HOME_VIEW).transform;
						if (homeViewTrans != null) {
							var coinText = homeViewTrans.Find ("Bg/Content/balanceButton/balance_text").GetComponent<TextMeshProUGUI> ();
							var coinIcon = homeViewTrans.Find ("Bg/Content/balanceButton/coin_img");
							// Same flight as the single claim, but with an extra final argument of
							// 20.
							CoinAnimationController.CoinFlyAnim (coinText, coinIcon, endPosition, TTUserDataController.Instance.UserBackPackData.UserCoin, 0, 20);
						}
						TTWindowController.CloseView(TTViewNameConst.TT_GET_DAILY_BONUS_VIEW);
							});
					},"DailyBonus");
				});
			StartCoroutine (WaitAndShowSingleClaimBtn ());
		}

		private IEnumerator WaitAndShowSingleClaimBtn()
		{
			// The original scale is captured before being zeroed. The button then tweens back to
			// its editor scale over 0.3 seconds rather than to a fixed size.
			yield return new WaitForSeconds (2f);
			SingleClaimButton.gameObject.SetActive(true);
			Vector3 localScale = SingleClaimButton.transform.localScale;
			SingleClaimButton.transform.localScale = Vector3.zero;
			SingleClaimButton.transform.DOScale (localScale, 0.3f);
		}
	}
}
