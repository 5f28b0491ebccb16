/*
 * Runs the in-game pause panel: Start wires the buttons, shows the current level number, starts an
 * endless pulsing scale tween on the wallpaper preview, pauses level progress and shows a banner
 * ad. CloseView closes the panel and resumes progress, pairing with the pause made in Start.
 * Reward and interstitial callbacks queue their work on
 * BranoLio.DoOnMainThread.ExecuteOnMainThread rather than running it directly. OnDestroy kills the
 * tween and hides the banner.
 */
using UnityEngine;
using UnityEngine.UI;
using PrivaTix;
using TMPro;
using SuperScrollView;
using I2.Loc;
using DG.Tweening;

namespace PrivaTix
{
	public class TTPauseView : MonoBehaviour
	{

		[SerializeField]
		Button mCloseButton;

		[SerializeField]
		Button mContinueButton;

		[SerializeField]
		Button mRestartButton;

		[SerializeField]
		Button mHomeButton;

		[SerializeField]
		Button mEmojiPackageButton;

		[SerializeField]
		Button mVideoButton;

		[SerializeField]
		TextMeshProUGUI mLevelTxt;


		[SerializeField]
		Image mPauseBgImg;

		[SerializeField]
		Image mWallPaperImg;


		/// <summary>
		/// Topic index picked by InitWallPaper; showVideo reuses it, so the wallpaper tried after
		/// the ad is the one whose sprite was shown.
		/// </summary>
		int randTryWallPaperIndex;

		/// <summary>
		/// Kept so OnDestroy can kill the tween, which loops with -1 and so never completes on its
		/// own.
		/// </summary>
		Tweener wallPaperTweener;

		void Awake()
		{
		}

		void Start()
		{
			AddBtnListener ();
			var level = Singleton<TTLevelController>.Instance.GetCurrentLevel ();
			mLevelTxt.SetText (LocalizationManager.GetTermTranslation ("LevelNum") + level);

			// The target is the current scale minus 0.1 on each axis, e.g. 1 becomes 0.9; with
			// Yoyo looping the image swings between the two every 2 seconds.
			Vector3 WallPaperScale = mWallPaperImg.transform.localScale - new Vector3 (0.1f,0.1f,0.1f);
			wallPaperTweener = mWallPaperImg.transform.DOScale (WallPaperScale, 2f);
			wallPaperTweener.SetLoops (-1, LoopType.Yoyo);
			wallPaperTweener.Play ();
			Singleton<TTLevelController>.Instance.PauseGameProgress ();

			MonoSingleton<TTAdsController>.Instance.ShowBannerAd ("PauseView");
		}

		void OnDestroy(){

			if (wallPaperTweener != null) {
				wallPaperTweener.Kill ();//清除补间
			}

			// Hides the banner shown in Start, however the view was closed.
			MonoSingleton<TTAdsController>.Instance.HideBannerAd ();
		}


		/// <summary>
		/// Also calls InitWallPaper at its end, so the wallpaper sprite and its click handler are
		/// set up once, from Start.
		/// </summary>
		void AddBtnListener()
		{
			mCloseButton.onClick.AddListener (() => {
				TTSoundController.PlayButtonClick ();
				CloseView ();

			});

			mVideoButton.onClick.AddListener (() => {
				if(MonoSingleton<TTAdsController>.Instance.IsRewardedVideoLoaded()){
					MonoSingleton<TTAdsController>.Instance.ShowRewardedVideo (() => {

						// The 100-coin grant is queued rather than applied inside the ad callback;
						// SaveData follows the increment so the new total is stored before the
						// toast appears.
						BranoLio.DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
							{
								Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin+=100;
								Singleton<TTUserDataController>.Instance.SaveData();
								ToastController.ShowToast(LocalizationManager.GetTermTranslation("get_100_coins"));
							});

					},"PauseVideoCoin");
				}else{
					ToastController.ShowToast(LocalizationManager.GetTermTranslation("VideoNotReady"));
				}

			});

			mContinueButton.onClick.AddListener (() => {
				TTSoundController.PlayButtonClick ();
				CloseView ();

			});
			mRestartButton.onClick.AddListener (() => {
				TTSoundController.PlayButtonClick ();
				// Restart and Home share this check: when it is true, the reset work waits in the
				// interstitial's completion callback; otherwise it runs at once.
				if(MonoSingleton<TTAdsController>.Instance.ShouldShowInterAdsAfterFailOrRestart()){
					

					MonoSingleton<TTAdsController>.Instance.ShowInterstitial(()=>{
						BranoLio.DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
							{

								// The stack is cleared before CloseView resumes progress and the
								// start-game view is opened.
								Singleton<TTStackController>.Instance.Clear ();
								CloseView ();
								TTWindowController.ShowNormalView (TTViewNameConst.TT_START_GAME_VIEW);
							});
					},"PauseRestart");
				}else{
					Singleton<TTStackController>.Instance.Clear ();
					CloseView ();
					TTWindowController.ShowNormalView (TTViewNameConst.TT_START_GAME_VIEW);
				}



			});
			mHomeButton.onClick.AddListener (() => {
				
				TTSoundController.PlayButtonClick ();

				if(MonoSingleton<TTAdsController>.Instance.ShouldShowInterAdsAfterFailOrRestart()){
					

					MonoSingleton<TTAdsController>.Instance.ShowInterstitial(()=>{
						BranoLio.DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
							{
								// Tears down the current level: clears level and stack state,
								// stops shuffling, resets the emoji package flag and removes tried
								// wallpapers, then closes this view.
								TTWindowController.ShowNormalView (TTViewNameConst.TT_HOME_VIEW);
								Singleton<TTPlaygroundController>.Instance.ShowUnlockView ();
								Singleton<TTLevelController>.Instance.Clear ();
								Singleton<TTStackController>.Instance.Clear ();
								Singleton<TTLevelController>.Instance.StopShuffling ();
								Singleton<TTUnlockEmojiPackageController>.Instance.SetIsShowEmojiPackageView(false);
								Singleton<TTTryWallPaperController>.Instance.RemoveAllTryWallPaper();
								CloseView ();
							});
					},"PauseRestart");
				}else{
					TTWindowController.ShowNormalView (TTViewNameConst.TT_HOME_VIEW);

					Singleton<TTLevelController>.Instance.Clear ();
					Singleton<TTStackController>.Instance.Clear ();
					Singleton<TTLevelController>.Instance.StopShuffling ();
					Singleton<TTUnlockEmojiPackageController>.Instance.SetIsShowEmojiPackageView(false);
					Singleton<TTTryWallPaperController>.Instance.RemoveAllTryWallPaper();
					CloseView ();
				}

			});
			mEmojiPackageButton.onClick.AddListener (() => {
				TTSoundController.PlayButtonClick ();
				CloseView ();
				TTWindowController.ShowPopupView (TTViewNameConst.TT_EMOJI_PACKAGE_VIEW);
			});

			//壁纸
			InitWallPaper();


		}

		/// <summary>
		/// Used by the Close, Continue, Restart, Home and emoji package buttons; besides removing
		/// the view it restarts the level progress paused in Start.
		/// </summary>
		void CloseView()
		{
			TTWindowController.CloseView (TTViewNameConst.TT_PAUSE_VIEW);
			Singleton<TTLevelController>.Instance.StartGameProgress ();
		}

		void InitWallPaper(){
			randTryWallPaperIndex = Singleton<TTTryWallPaperController>.Instance.GetTryWallPaper ();

			// The index from GetTryWallPaper is turned into a resource path by the topic
			// controller, and the sprite is loaded from that path.
			Sprite loadSprite = Resources.Load(Singleton<TTTopicController>.Instance.GetTopicPathByIndex(randTryWallPaperIndex), typeof(Sprite)) as Sprite;

			// The sprite goes on the Mask/WallPaperImage child, so that hierarchy must exist under
			// mWallPaperImg.
			mWallPaperImg.transform.Find ("Mask").Find ("WallPaperImage").GetComponent<Image> ().sprite = loadSprite;

			// Tapping anywhere on the wallpaper object calls showVideo.
			ClickEventListener.Get(mWallPaperImg.gameObject).SetClickEventHandler(showVideo);
		}
		/// <summary>
		/// After a rewarded ad, records a wallpaper try for the user's current level with the index
		/// from InitWallPaper and asks the manager to change the game background; if no ad is
		/// loaded, only a toast is shown.
		/// </summary>
		void showVideo(GameObject obj){
			if(MonoSingleton<TTAdsController>.Instance.IsRewardedVideoLoaded()){
				MonoSingleton<TTAdsController>.Instance.ShowRewardedVideo (() => {
					BranoLio.DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
						{
							
							Singleton<TTTryWallPaperController>.Instance.TryWallPaper (Singleton<TTUserDataController>.Instance.UserLevelData.CurrentLevel,randTryWallPaperIndex);
							MonoSingleton<PrivaTixManager>.Instance.GameChangeBg();
						});
				}, "PauseTryWallpaper");
			}else{
				ToastController.ShowToast(LocalizationManager.GetTermTranslation("VideoNotReady"));
			}

		}

	}
}
