/*
 * Drives the level-complete popup. Start locks the eighth space, starts an endless pulse on the
 * wallpaper preview, shows the finished level as CurrentLevel minus one, reveals one to three
 * stars, and wires the video, continue, home, restart and emoji package buttons. It then unlocks
 * an emoji package on every tenth level up to 70 and sets up the wallpaper preview, which can be
 * tried after a rewarded video. Interstitials started by Continue, Home and Restart use empty
 * callbacks, so navigation does not wait for them. The pulse tween and the banner are cleaned up
 * in OnDestroy.
 */
using BrameTo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using BranoLio;
using I2.Loc;
using System.Text;

namespace PrivaTix
{
	public class TTLevelFinishView : MonoBehaviour
	{
		#region Serializable members
		[SerializeField]
		private Button mContinueButton;

		[SerializeField]
		private Button mHomeButton;

		[SerializeField]
		private Button mRestartButton;

		[SerializeField]
		private Button mVideoButton;

		[SerializeField]
		private Button mEmojiPackageButton;

		[SerializeField]
		private Image mStar1;

		[SerializeField]
		private Image mStar2;

		[SerializeField]
		private Image mStar3;

		[SerializeField]
		private Image mWallPaperImg;

		[SerializeField]
		private GameObject mContentObj;

		[SerializeField]
		private TextMeshProUGUI mLevelText;
		#endregion

		#region private members
		private const float STAR_SCALE = 2f;

		/// <summary>
		/// Set in InitWallPaper and read later by showVideo, so the trial wallpaper is the one
		/// shown in the preview.
		/// </summary>
		private int randTryWallPaperIndex;

		/// <summary>
		/// Kept so the infinite pulse loop can be killed in OnDestroy.
		/// </summary>
		private Tweener wallPaperTweener;
		#endregion

		private void Awake()
		{
			// Replaces the field initializer of 11 with the current topic count minus one before
			// Start runs.
			basicIndex = TTTopicController.Instance.GetCurrentTopicCount () - 1;
		}

		public void Start()
		{
			Singleton<TTStackEighthSpaceController>.Instance.LockEighthSpace();
			Singleton<TTStackController>.Instance.UpdateUnlockEighthSpace();

			// The target is 0.1 smaller on each axis, and STAR_SCALE doubles as the duration. A
			// scale of 1 pulses to 0.9 and back, two seconds each way.
			Vector3 localScale = mWallPaperImg.transform.localScale - new Vector3(0.1f, 0.1f, 0.1f);
			wallPaperTweener = mWallPaperImg.transform.DOScale (localScale, STAR_SCALE);
			// A loop count of -1 repeats forever, and Yoyo alternates direction on each pass.
			wallPaperTweener.SetLoops (-1, LoopType.Yoyo);
			wallPaperTweener.Play ();
			int starCount = Singleton<TTLevelController> .Instance.GetLevelStarCount();
			StringBuilder sb = new StringBuilder(LocalizationManager.GetTermTranslation("LevelNum"));
			// With CurrentLevel 12, the text reads the "LevelNum" translation followed by 11.
			mLevelText.text = sb.Append(TTUserDataController.Instance.UserLevelData.CurrentLevel - 1).ToString();
			Singleton<TTLevelController>.Instance.PauseGameProgress ();
			// All stars start hidden; StarScaleChange reactivates only the earned ones.
			mStar1.gameObject.SetActive (false);
			mStar2.gameObject.SetActive (false);
			mStar3.gameObject.SetActive (false);
			// Counts above 3 show three stars, and zero or negative counts show none.
			if (starCount >= 3) {
				List<GameObject> stars = new List<GameObject> ();
				stars.Add (mStar1.gameObject);
				stars.Add (mStar2.gameObject);
				stars.Add (mStar3.gameObject);
				StartCoroutine (StarScaleChange (stars));
			} else if (starCount >= 2) {
				mStar3.gameObject.SetActive (false);
				List<GameObject> stars = new List<GameObject> ();
				stars.Add (mStar1.gameObject);
				stars.Add (mStar2.gameObject);
				StartCoroutine (StarScaleChange (stars));
			} else if (starCount >= 1) {
				mStar2.gameObject.SetActive (false);
				mStar3.gameObject.SetActive (false);
				List<GameObject> stars = new List<GameObject> ();
				stars.Add (mStar1.gameObject);
				StartCoroutine (StarScaleChange (stars));
			} else {
				mStar1.gameObject.SetActive (false);
				mStar2.gameObject.SetActive (false);
				mStar3.gameObject.SetActive (false);
			}
			mVideoButton.onClick.AddListener (() =>
			{
				if (false == TTAdsController.Instance.IsRewardedVideoLoaded()) {
					ToastController.ShowToast (LocalizationManager.GetTermTranslation ("VideoNotReady"));
					return;
				}
				TTAdsController.Instance.ShowRewardedVideo (() => {
					DoOnMainThread.ExecuteOnMainThread.Enqueue (() => {
					// Adds 100 coins and saves immediately, so the reward persists even if the
					// popup is left right after.
					TTUserDataController.Instance.UserBackPackData.UserCoin = TTUserDataController.Instance.UserBackPackData.UserCoin + 100;
					TTUserDataController.Instance.SaveData ();
					ToastController.ShowToast (LocalizationManager.GetTermTranslation ("get_100_coins"));
					});
				},"FinishVideoCoin");
			});
			mContinueButton.onClick.AddListener(() =>
			{
				// The interstitial is only started here; closing the view and moving on happen
				// straight away.
				if (MonoSingleton<TTAdsController>.Instance.ShouldShowInterAdsAfterLevel())
				{
					MonoSingleton<TTAdsController>.Instance.ShowInterstitial(()=>{
					},"AfterLevel");
				}
				TTSoundController.PlayButtonClick();
				TTWindowController.CloseView(TTViewNameConst.TT_LEVEL_FINISH_VIEW);
				// While UnlockStackSpaceLeftTimes is above zero, the player goes to the start game
				// view and NextLevel is not called here.
				if (TTUserDataController.Instance.UserSettingData.UnlockStackSpaceLeftTimes > 0)
				{
					TTWindowController.ShowNormalView(TTViewNameConst.TT_START_GAME_VIEW);
				}
				else
				{
					Singleton<TTLevelController>.Instance.NextLevel();
				}
			});
			mHomeButton.onClick.AddListener(()=>
			{
				if (MonoSingleton<TTAdsController>.Instance.ShouldShowInterAdsAfterLevel())
				{
					MonoSingleton<TTAdsController>.Instance.ShowInterstitial(()=>{
					},"AfterLevel");
				}
				TTSoundController.PlayButtonClick();
				// The emoji package popup flag is reset and trial wallpapers are removed before
				// returning home.
				TTUnlockEmojiPackageController.Instance.SetIsShowEmojiPackageView(false);
				Singleton<TTTryWallPaperController>.Instance.RemoveAllTryWallPaper();

				TTWindowController.CloseView(TTViewNameConst.TT_LEVEL_FINISH_VIEW);
				TTWindowController.ShowNormalView(TTViewNameConst.TT_HOME_VIEW);
				TTPlaygroundController.Instance.ShowUnlockView ();
			});
			mRestartButton.onClick.AddListener(() =>
				{
					if (MonoSingleton<TTAdsController>.Instance.ShouldShowInterAdsAfterLevel())
					{
						MonoSingleton<TTAdsController>.Instance.ShowInterstitial(()=>{
						},"AfterLevel");
					}
					TTSoundController.PlayButtonClick();
					// Uses the same minus-one offset as the level text, so the level just finished
					// is the one replayed.
					TTLevelController.Instance.StartLevel(TTLevelController.Instance.GetCurrentLevel() - 1);
					TTWindowController.CloseView(TTViewNameConst.TT_LEVEL_FINISH_VIEW);
					TTWindowController.ShowNormalView(TTViewNameConst.TT_START_GAME_VIEW);
				});
			mEmojiPackageButton.onClick.AddListener (()=>
			{
				TTSoundController.PlayButtonClick();
				TTWindowController.ShowPopupView(TTViewNameConst.TT_EMOJI_PACKAGE_VIEW);
			});

			UnlockNewEmojiPackage ();
			InitWallPaper ();

			MonoSingleton<TTAdsController>.Instance.ShowBannerAd("LevelFinish");
		}

		private void OnDestroy()
		{
			wallPaperTweener?.Kill ();
			MonoSingleton<TTAdsController>.Instance.HideBannerAd();
		}

		/// <summary>
		/// After 0.2 seconds, each star snaps to 2x scale and, 0.1 seconds later, shrinks to 1 over
		/// 0.5 seconds (STAR_SCALE / 4). The next star starts 0.2 seconds after that. With three
		/// stars, they appear at 0.2, 0.5 and 0.8 seconds.
		/// </summary>
		private IEnumerator StarScaleChange(List<GameObject> objs)
		{
			yield return new WaitForSeconds (0.2f);
			foreach (var obj in objs) {
				obj.SetActive (true);
				obj.transform.DOScale (Vector3.one * STAR_SCALE, 0);
				yield return new WaitForSeconds (0.1f);
				obj.transform.DOScale (Vector3.one, STAR_SCALE / 4);
				yield return new WaitForSeconds (0.2f);
			}
		}

		private void InitWallPaper()
		{
			randTryWallPaperIndex = Singleton<TTTryWallPaperController>.Instance.GetTryWallPaper ();
			Sprite sp = (Sprite)Resources.Load (TTTopicController.Instance.GetTopicPathByIndex (randTryWallPaperIndex), typeof(Sprite));
			// The sprite goes on the child "Mask/WallPaperImage", not on mWallPaperImg itself,
			// which is the pulsing, clickable frame.
			mWallPaperImg.transform.Find ("Mask").Find ("WallPaperImage").GetComponent<Image> ().sprite = sp;
			// Clicking anywhere on the wallpaper preview triggers showVideo.
			ClickEventListener.Get (mWallPaperImg.gameObject).SetClickEventHandler (showVideo);
		}

		private void showVideo(GameObject obj)
		{
			if (false == TTAdsController.Instance.IsRewardedVideoLoaded())
			{
				ToastController.ShowToast(LocalizationManager.GetTermTranslation("VideoNotReady"));
				return;
			}
			TTAdsController.Instance.ShowRewardedVideo(()=>
				{
					DoOnMainThread.ExecuteOnMainThread.Enqueue (() => {
					// After the ad, the stored preview index is applied as a trial wallpaper keyed
					// by the current level, and the game background is refreshed.
					Singleton<TTTryWallPaperController>.Instance.TryWallPaper(TTUserDataController.Instance.UserLevelData.CurrentLevel, randTryWallPaperIndex);
					MonoSingleton<PrivaTixManager>.Instance.GameChangeBg();
					});
				},"FinishTryWallpaper");
		}

		private int basicIndex = 11;
		private void UnlockNewEmojiPackage()
		{
			TTUserLevelData userLevel = TTUserDataController.Instance.UserLevelData;
			TTUserSettingData userSetting = TTUserDataController.Instance.UserSettingData;
			// Same minus-one offset as the level text, so this is the level just completed.
			int curLevel = Singleton<TTLevelController> .Instance.GetCurrentLevel() - 1;

			// No package unlocks past level 70.
			if (curLevel > 70)
			{
				return; 
			}

			// The package index is curLevel / 10 + 1, so level 30 maps to index 4. Levels 30 to 39
			// share index 4, but only the multiple of ten reaches the unlock below.
			string unlockEmojiPackageName = Singleton<TTEmojiPackageController>.Instance.GetEmojiPackageByIndex (curLevel / 10 + 1);
			int emojiPackageIndex = curLevel / 10 + 1;
			bool isEmojiPackageUnlock = Singleton<TTEmojiPackageController>.Instance.IsEmojiPackageUnlockByIndex (emojiPackageIndex);

			//unlock new package
			switch (curLevel)
			{
			case 10:
			case 20:
			case 30:
			case 40:
			case 50:
			case 60:
			case 70:
				// Already-unlocked packages are left alone. Otherwise the red dot is set, the
				// package is unlocked by name, and the package popup is flagged to show.
				if (!isEmojiPackageUnlock)
				{
					userLevel.NewEmojiPackageRedDotNotice = true;
					Singleton<TTEmojiPackageController>.Instance.SetUnlockEmojiPackageByName (unlockEmojiPackageName, true, false);
					Singleton<TTUnlockEmojiPackageController>.Instance.SetIsShowEmojiPackageView (true);
				}
				break;
			}
		}
	}
}
