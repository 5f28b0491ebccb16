/*
 * Drives the level-failed popup. Start refreshes the eighth-space unlock state, pauses level
 * progress, shows the level number and progress percentage, shows a banner, and wires three
 * buttons. Close and Restart both lock the eighth space and clear the stack. Close also restarts
 * the level and goes to the home view; Restart goes to the start game view. When the ad controller
 * asks for an interstitial, the navigation is deferred to the ad callback on the main-thread
 * queue. Retry needs a rewarded video and sends up to three stack tiles back to the level. Close
 * and Restart appear after three seconds, and the banner is hidden on destroy.
 */
using BrameTo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using BranoLio;
using I2.Loc;

namespace PrivaTix
{
	public class TTLevelFailedView : MonoBehaviour 
	{
		#region Serializable members
		[SerializeField]
		private Button mCloseButton;

		[SerializeField]
		private Button mRetryButton;

		[SerializeField]
		private Button mRestartButton;

		[SerializeField]
		private TextMeshProUGUI mLevelText;

		[SerializeField]
		private GameObject mContentObj;

		[SerializeField]
		private Image mProgressBar;

		[SerializeField]
		private TextMeshProUGUI mProgressText;
		#endregion

		private void Awake()
		{

		}

		public void Start()
		{
			Singleton<TTStackController>.Instance.UpdateUnlockEighthSpace();
			mLevelText.text = LocalizationManager.GetTermTranslation("LevelNum") + Singleton<TTLevelController>.Instance.GetCurrentLevel();
			// Progress stays paused while the popup is open; none of the buttons here resume it
			// directly.
			Singleton<TTLevelController>.Instance.PauseGameProgress ();

			mCloseButton.onClick.AddListener(() =>
				{
					TTSoundController.PlayButtonClick();
					Singleton<TTStackEighthSpaceController>.Instance.LockEighthSpace();
					Singleton<TTStackController>.Instance.Clear();
					Singleton<TTLevelController>.Instance.RestartLevel();
					if (MonoSingleton<TTAdsController>.Instance.ShouldShowInterAdsAfterFailOrRestart())
					{
						MonoSingleton<TTAdsController>.Instance.ShowInterstitial(()=>{
							DoOnMainThread.ExecuteOnMainThread.Enqueue (() => {
								TTWindowController.CloseView(TTViewNameConst.TT_LEVEL_FAILED_VIEW);
								TTWindowController.ShowNormalView(TTViewNameConst.TT_HOME_VIEW);
								// The unlock view is shown only on the interstitial path; the
								// no-ad branch below goes home without it.
								Singleton<TTPlaygroundController>.Instance.ShowUnlockView();
							});
						},"FailToHome");
					}
					else
					{
						TTWindowController.CloseView(TTViewNameConst.TT_LEVEL_FAILED_VIEW);
						TTWindowController.ShowNormalView(TTViewNameConst.TT_HOME_VIEW);
					}
				});
			mRetryButton.onClick.AddListener(() =>
				{
					TTSoundController.PlayButtonClick();
					if (false == TTAdsController.Instance.IsRewardedVideoLoaded())
					{
						ToastController.ShowToast(LocalizationManager.GetTermTranslation("VideoNotReady"));
						return;
					}
					TTAdsController.Instance.ShowRewardedVideo(() =>
						{
							DoOnMainThread.ExecuteOnMainThread.Enqueue (() => {
						// `moveCounter` is captured by all three completion callbacks. The shuffle
						// runs only after the third tile finishes moving, so if GetRecallTile
						// returns null on any pass, fewer callbacks fire and no shuffle happens.
						int moveCounter = 0;
						for (int k = 0; k < 3; k++)
						{
							TTEmojiTile moveTile = Singleton<TTStackController>.Instance.GetRecallTile();
							if (moveTile != null) {
								moveTile.MoveBackToLevel(() =>
									{
										++moveCounter;
										// The tiles are refreshed after every returned tile, not
										// just the last one.
										Singleton<TTLevelController>.Instance.RefreshTiles();
										if (moveCounter == 3) {
											Singleton<TTLevelController>.Instance.ShuffleTiles();
										}
									});
							}
						}

						// The popup closes and the revive is reported right away, without waiting
						// for the tile move animations to complete.
						TTWindowController.CloseView(TTViewNameConst.TT_LEVEL_FAILED_VIEW);
						// Revive and video reports use the fixed world and stage strings
						// "World_01" and "Stage_01" together with the current level number.
						MonoSingleton<Server>.Instance.ReportLevelRevive("World_01", "Stage_01", Singleton<TTLevelController>.Instance.GetCurrentLevel());
						MonoSingleton<Server>.Instance.ReportLevelVideo("World_01", "Stage_01", Singleton<TTLevelController>.Instance.GetCurrentLevel());
							});
					},"Retry");
				});

			mRestartButton.onClick.AddListener(() =>
				{
					TTSoundController.PlayButtonClick();
					Singleton<TTStackEighthSpaceController>.Instance.LockEighthSpace();
					Singleton<TTStackController>.Instance.Clear();
					if (MonoSingleton<TTAdsController>.Instance.ShouldShowInterAdsAfterFailOrRestart())
					{
						MonoSingleton<TTAdsController>.Instance.ShowInterstitial(()=>{
							DoOnMainThread.ExecuteOnMainThread.Enqueue (() => {
								TTWindowController.CloseView(TTViewNameConst.TT_LEVEL_FAILED_VIEW);
								TTWindowController.ShowNormalView(TTViewNameConst.TT_START_GAME_VIEW);
							});
						},"RestartLevel");
					}
					else
					{
						TTWindowController.CloseView(TTViewNameConst.TT_LEVEL_FAILED_VIEW);
						TTWindowController.ShowNormalView(TTViewNameConst.TT_START_GAME_VIEW);
					}
				});

			float curLevelProgress = Singleton<TTLevelController>.Instance.GetCurLevelProgress ();
			// Progress is on a 0–100 scale. For example, 37.5 gives fillAmount 0.375 and the text
			// "37.50%".
			mProgressBar.fillAmount = curLevelProgress/100f;
			mProgressText.text = curLevelProgress.ToString ("f2") + "%";
			StartCoroutine (WaitAndShowCloseNReStartGameBtn ());

			MonoSingleton<TTAdsController>.Instance.ShowBannerAd("LevelFaile");
		}

		private void OnDestroy()
		{
			// Pairs with the ShowBannerAd call at the end of Start, so the banner lasts only as
			// long as this popup.
			MonoSingleton<TTAdsController>.Instance.HideBannerAd();
		}

		private IEnumerator WaitAndShowCloseNReStartGameBtn()
		{
			// Close and Restart stay hidden for three seconds, then each scales up from zero to
			// its editor scale over 0.3 seconds.
			yield return new WaitForSeconds (3f);
			mCloseButton.gameObject.SetActive(true);
			Vector3 localScale = mCloseButton.transform.localScale;
			mCloseButton.transform.localScale = Vector3.zero;
			mCloseButton.transform.DOScale (localScale, 0.3f);
			mRestartButton.gameObject.SetActive(true);
			Vector3 localScaleBtn2 = mRestartButton.transform.localScale;
			mRestartButton.transform.localScale = Vector3.zero;
			mRestartButton.transform.DOScale (localScaleBtn2, 0.3f);
		}
	}
}
