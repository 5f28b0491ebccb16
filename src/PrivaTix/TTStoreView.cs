/*
 * Runs the coin store panel: Start wires the buttons, shows the coin balance, pauses level
 * progress and shows a banner ad, and CloseView resumes progress. Each of the three buy buttons
 * spends 100 coins for one item (recall, hint or refresh), refreshes the balance text and sends a
 * GameAnalytics sink event. The video button grants 100 coins after a rewarded ad and plays a
 * coin-fly animation. OnDestroy hides the banner.
 */
using UnityEngine;
using UnityEngine.UI;

using PrivaTix;
using TMPro;
using BrameTo;
using GameAnalyticsSDK;
namespace PrivaTix
{
	public class TTStoreView : MonoBehaviour
	{
		[SerializeField]
		TextMeshProUGUI mUserCoinText;

		[SerializeField]
		Button mCloseButton;

		[SerializeField]
		Button mBuyRecallButton;

		[SerializeField]
		Button mBuyHintButton;

		[SerializeField]
		Button mBuyRefreshButton;


		[SerializeField]
		Button mVideoCoinButton;

		[SerializeField]
		Image mStoreBgImage;

		[SerializeField]
		Image mCoinImage;

		void Awake()
		{
		}

		void Start()
		{
			AddBtnListener ();
			UpdateUserCoin ();
			Singleton<TTLevelController>.Instance.PauseGameProgress ();
			MonoSingleton<TTAdsController>.Instance.ShowBannerAd ("StoreView");
		}

		void OnDestroy(){
			MonoSingleton<TTAdsController>.Instance.HideBannerAd ();
		}

		void AddBtnListener()
		{
			mCloseButton.onClick.AddListener (() => {
				TTSoundController.PlayButtonClick ();
				CloseView ();

			});

			mVideoCoinButton.onClick.AddListener (() => {
				
				TTSoundController.PlayButtonClick ();

				if(MonoSingleton<TTAdsController>.Instance.IsRewardedVideoLoaded()){
					MonoSingleton<TTAdsController>.Instance.ShowRewardedVideo (() => {

							BranoLio.DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
							{

								// Coins are added and saved before the animation, which is given
								// the new total.
								Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin+=100;
								Singleton<TTUserDataController>.Instance.SaveData();

								// The fly animation starts from the video button's world position
								// and heads for the coin image.
								var startPosi = mVideoCoinButton.transform.position;

								CoinAnimationController.CoinFlyAnim (mUserCoinText, mCoinImage.transform, startPosi, Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin, 0, 10, true);

								TTWindowController.CloseView (TTViewNameConst.TT_VIDEO_COIN_VIEW);
							});

					},"VideoCoin");
				}else{
					ToastController.ShowToast (I2.Loc.LocalizationManager.GetTermTranslation ("VideoNotReady"));
				}

			});

			mBuyRecallButton.onClick.AddListener (() => {
				
				TTSoundController.PlayButtonClick ();

				// The balance must be at least 100: with 99 only the toast appears and nothing
				// changes; with 100 the balance drops to 0 and the item count rises by one.
				if(Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin<100){
					ToastController.ShowToast (I2.Loc.LocalizationManager.GetTermTranslation ("NotEnoughCoin"));
				}else{

					Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin-=100;
					Singleton<TTUserDataController>.Instance.UserBackPackData.ItemRecallCount+=1;

					ToastController.ShowToast (I2.Loc.LocalizationManager.GetTermTranslation ("SuySucc"));


					UpdateUserCoin ();

					// Reports 100 coins spent under item type Boost, with the item name as the id.
					GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Coin", 100, "Boost", "Recall");

				}



			});
			mBuyHintButton.onClick.AddListener (() => {
				
				TTSoundController.PlayButtonClick ();

				// Same 100-coin rule as the recall purchase, adding one hint.
				if(Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin<100){
					ToastController.ShowToast (I2.Loc.LocalizationManager.GetTermTranslation ("NotEnoughCoin"));
				}else{

					Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin-=100;
					Singleton<TTUserDataController>.Instance.UserBackPackData.ItemHintCount+=1;

					ToastController.ShowToast (I2.Loc.LocalizationManager.GetTermTranslation ("SuySucc"));
					

					UpdateUserCoin ();


					GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Coin", 100, "Boost", "Hint");

				}

			});
			mBuyRefreshButton.onClick.AddListener (() => {

				TTSoundController.PlayButtonClick ();

				// Same 100-coin rule as the recall purchase, adding one refresh.
				if(Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin<100){
					ToastController.ShowToast (I2.Loc.LocalizationManager.GetTermTranslation ("NotEnoughCoin"));
				}else{

					Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin-=100;
					Singleton<TTUserDataController>.Instance.UserBackPackData.ItemRefreshCount+=1;

					ToastController.ShowToast (I2.Loc.LocalizationManager.GetTermTranslation ("SuySucc"));


					UpdateUserCoin ();

					GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Coin", 100, "Boost", "Refresh");

				}



			});

		}

		/// <summary>
		/// Writes the stored coin count as plain text; called from Start and after each purchase.
		/// </summary>
		public void UpdateUserCoin(){
			mUserCoinText.text = Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin.ToString();

		}


		/// <summary>
		/// Pairs with PauseGameProgress in Start.
		/// </summary>
		public void CloseView()
		{


			TTWindowController.CloseView (TTViewNameConst.TT_STORE_VIEW);
			Singleton<TTLevelController>.Instance.StartGameProgress ();

		}




	}
}
