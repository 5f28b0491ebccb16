/*
 * Drives one card of a mini-game hub. The index given to Init picks watermelon merge (0), Zuma (1)
 * or Klotski (2), and Start then runs the matching setup. Setup fills the title, remaining-plays
 * display and start button, and starts a looping demo animation inside the card's example area.
 * Tapping the button or the example goes through an Enter method, which checks unlock state,
 * rewarded-video mode and remaining plays, then closes the playground view and opens the game
 * view. Each demo is a coroutine that spawns prefabs and a finger pointer, tweens them with
 * DOTween, destroys them and starts itself again. Pause and continue callbacks registered with
 * TTPlaygroundController tear a demo down and rebuild it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using BranoLio;
using SuperScrollView;
using TMPro;
using PrivaTix;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TinyGame : MonoBehaviour
{
	/// <summary>
	/// Inspector references. Init hides all five example objects, and each Init method for a game
	/// turns only its own example back on.
	/// </summary>
	[SerializeField] private TextMeshProUGUI mTitleNameText;
	[SerializeField] private TextMeshProUGUI mLeftTimesText;
	[SerializeField] private Button mStartButton;
	[SerializeField] private TextMeshProUGUI mNotEnoughTimesText;
	/// <summary>
	/// Each example object does two jobs: it is the parent area for that game's demo animation, and
	/// it is a click target that calls the same Enter method as the start button.
	/// </summary>
	[SerializeField] private GameObject mZumaExampleObj;
	[SerializeField] private GameObject mLinkUpExampleObj;
	[SerializeField] private GameObject mKlotskiExampleObj;
	[SerializeField] private GameObject mJigsawExampleObj;
	[SerializeField] private GameObject mWatermelonExampleObj;
	/// <summary>
	/// Selects the game in Start, RefreshVideoButton, RefreshNotEnoughTimes and RefreshLeftTimes: 0
	/// is watermelon, 1 Zuma, 2 Klotski. Any other value falls through those switches and changes
	/// nothing.
	/// </summary>
	private int mItemIndex = 0;
	/// <summary>
	/// Zuma demo tiles in chain order. MoveBack removes matched entries during a run, so the
	/// indices used later in BuildTiles refer to whichever tiles have shifted into those slots.
	/// </summary>
	private List<TileInfo> mZumaTiles;
	/// <summary>
	/// Klotski demo tiles. Entry i sits at cell i of GetTileLogicPos. During a run, entries are
	/// only scaled to zero and never removed, so fixed indices stay valid until the loop restarts.
	/// </summary>
	private List<TileInfo> mKlotskiTiles;
	private Dictionary<int, int> mMatchWatermelonDic;
	/// <summary>
	/// Hash codes of emoji transforms that have already merged. MergeEmoji checks this list so a
	/// pair is merged at most once, even if both emojis report the same contact.
	/// </summary>
	private List<int> mMatchWatermelonIdList;
	/// <summary>
	/// Live demo emojis. BuildWatermelon appends, while BuildNewWatermelon inserts at index 0, so
	/// Last() in the coroutine finds the most recently dropped emoji and not a merge result.
	/// </summary>
	private List<WatermelonEmojiInfo> mWatermelons;
	/// <summary>
	/// Read position in GetWatermelonIndexList. It is reset to 0 at the start of each demo loop and
	/// incremented once per BuildWatermelon call.
	/// </summary>
	private int BuildWatermelonCount = 0;
	/// <summary>
	/// Finger pointers are kept in fields so the Reset methods can destroy them when a demo is
	/// paused from outside its coroutine.
	/// </summary>
	private GameObject mZumaFinger;
	private GameObject mKlotskiFinger;
	private GameObject mWatermelonFinger;

	/// <summary>
	/// Init must run before Unity calls Start, otherwise mItemIndex keeps its default 0 and the
	/// watermelon card is built.
	/// </summary>
	private void Start()
	{
		switch (mItemIndex)
		{
			case 0:
				InitWatermelon();
				break;
			case 1:
				InitZuma();
				break;
			case 2:
				InitKlotski();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Called before opening a game view, so the hub is closed when the game appears.
	/// </summary>
	private void ClosePlaygroundView()
	{
		TTWindowController.CloseView(TTViewNameConst.TT_PLAYGROUND_VIEW);
	}

	/// <summary>
	/// Only stores the index and hides every example object. The real setup waits until Start calls
	/// one of the Init methods for a game.
	/// </summary>
	public void Init(int index)
	{
		mItemIndex = index;
		mZumaExampleObj.gameObject.SetActive(false);
		mLinkUpExampleObj.gameObject.SetActive(false);
		mKlotskiExampleObj.gameObject.SetActive(false);
		mJigsawExampleObj.gameObject.SetActive(false);
		mWatermelonExampleObj.gameObject.SetActive(false);
	}

	/// <summary>
	/// Order matters here. The demo starts and RefreshNotEnoughTimes runs before the button face is
	/// chosen, so a card with no plays left still runs its demo but has its start button hidden.
	/// </summary>
	public void InitZuma()
	{
		mZumaTiles = new List<TileInfo>();
		mTitleNameText.text = LocalizationManager.GetTermTranslation("祖玛");
		Singleton<TTPlaygroundController>.Instance.RefreshTinyGameTimesText();
		mStartButton.gameObject.SetActive(true);
		mNotEnoughTimesText.gameObject.SetActive(false);
		mZumaExampleObj.gameObject.SetActive(true);
		InitZumaTutorialAni();
		RefreshNotEnoughTimes();
	    // All three button sprites are loaded on each call; only one ends up assigned.
	    var launchImage = (Resources.Load("Images/Widgets/icon_by_hint", typeof(Sprite))) as Sprite;
        var unLaunchImage = (Resources.Load("Images/Widgets/icon_legal_info", typeof(Sprite))) as Sprite;
        var videoImage = (Resources.Load("Images/PlaygroundView/video_btn", typeof(Sprite))) as Sprite;
		// Resets the button to its text face first. The video branch below is the only place that
		// swaps to the video icon.
		mStartButton.transform.Find("VideoImage").gameObject.SetActive(false);
		mStartButton.transform.Find("StartGameText").gameObject.SetActive(true);
		if (Singleton<TTPlaygroundController>.Instance.IsZumaUnlock())
		{
			mStartButton.GetComponent<Image>().sprite = launchImage;
		}
		else
		{
			mStartButton.GetComponent<Image>().sprite = unLaunchImage;
		}
		
		// Checked after the unlock check, so in video mode the video sprite replaces either unlock
		// sprite.
		if (Singleton<TTPlaygroundController>.Instance.isZumaVideoPlay())
		{
			mStartButton.GetComponent<Image>().sprite = videoImage;
			mStartButton.transform.Find("VideoImage").gameObject.SetActive(true);
			mStartButton.transform.Find("StartGameText").gameObject.SetActive(false);
		}
		
		// Tapping the demo area behaves exactly like the start button, except that no click sound
		// is played.
		ClickEventListener.Get(mZumaExampleObj).SetClickEventHandler(OnZumaExample);
		mStartButton.onClick.AddListener(()=>
		{
			TTSoundController.PlayButtonClick();
			EnterZuma();
		});
		// Lets TTPlaygroundController stop and restart this demo. EnterZuma calls PauseTutorial
		// just before opening the game view.
		Singleton<TTPlaygroundController>.Instance.PauseTutorialList.Add(PauseZumaTutorial);
		Singleton<TTPlaygroundController>.Instance.ContinueTutorialList.Add(ContinueZumaTutorail);
	}

	/// <summary>
	/// Checks run in a fixed order: unlock first, then video mode, then plays left. In video mode
	/// the method returns before CanEnter is consulted, so the video path does not depend on the
	/// remaining play count.
	/// </summary>
	private void EnterZuma()
	{
		var videoImage = (Resources.Load("Images/PlaygroundView/video_btn", typeof(Sprite))) as Sprite;
		if (!Singleton<TTPlaygroundController>.Instance.IsZumaUnlock())
		{
			// The toast text is the localized term followed by the unlock level number taken from
			// TTPlaygroundController.
			ToastController.ShowToast(LocalizationManager.GetTermTranslation("关通关后解锁")+TTPlaygroundController.unlockZumaLevel);
			return;
		}

		if (Singleton<TTPlaygroundController>.Instance.isZumaVideoPlay())
		{
			// When no rewarded video is loaded, the player only gets a toast and the card stays
			// open.
			if (!MonoSingleton<TTAdsController>.Instance.IsRewardedVideoLoaded())
			{
				ToastController.ShowToast(LocalizationManager.GetTermTranslation("VideoNotReady"));
				return;
			}
			// The success callback does not touch the UI directly; it queues that work on
			// DoOnMainThread.ExecuteOnMainThread. The string argument is passed unchanged to the
			// ads controller.
			MonoSingleton<TTAdsController>.Instance.ShowRewardedVideo(delegate()
			{
				DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
				{	
					ClosePlaygroundView();
					RefreshNotEnoughTimes();
					Singleton<TTPlaygroundController>.Instance.PauseTutorial();
					TTWindowController.ShowNormalView(TTViewNameConst.TT_ZUMA_VIEW);
				});
			},"ZumaVideoExtraChance");
			return;
		}
		// Normal path: only reached when video mode is off.
		if (Singleton<TTZumaController>.Instance.CanEnter())
		{
			ClosePlaygroundView();
			RefreshNotEnoughTimes();
			// Re-applies the video face when the controller now reports video mode. This matches
			// what InitZuma would show if the card were rebuilt.
			if(Singleton<TTPlaygroundController>.Instance.isZumaVideoPlay()){
				mStartButton.GetComponent<Image>().sprite = videoImage;
                mStartButton.transform.Find("VideoImage").gameObject.SetActive(true);
                mStartButton.transform.Find("StartGameText").gameObject.SetActive(false);
			}

			// Stops every registered demo before the game view opens.
			Singleton<TTPlaygroundController>.Instance.PauseTutorial();
			TTWindowController.ShowNormalView(TTViewNameConst.TT_ZUMA_VIEW);
		}
		else
		{
			// Shown when CanEnter is false.
			ToastController.ShowToast(LocalizationManager.GetTermTranslation("今日次数已用完"));
		}

		// Runs after both the entry and the toast outcomes, but not after the early returns above.
		Singleton<TTPlaygroundController>.Instance.RefreshTinyGameTimesText();
	}

	private void OnZumaExample(GameObject obj)
	{
		EnterZuma();
	}

	/// <summary>
	/// Shows a fixed "3/3" count and applies no unlock or play checks. Start never calls it; the
	/// button opens the emoji puzzle view directly.
	/// </summary>
	public void InitLinkUp()
	{
		mTitleNameText.text = LocalizationManager.GetTermTranslation("连线");
		mLeftTimesText.text = "3/3";
		mStartButton.gameObject.SetActive(true);
		mNotEnoughTimesText.gameObject.SetActive(false);
		mLinkUpExampleObj.gameObject.SetActive(true);
		mStartButton.onClick.AddListener(() =>
		{
			TTSoundController.PlayButtonClick();
			TTWindowController.ShowNormalView(TTViewNameConst.TT_EMOJI_PUZZLE_VIEW);
		});
	}

	/// <summary>
	/// Same setup as InitZuma, using the Klotski unlock, video and plays checks and the Klotski
	/// demo coroutine.
	/// </summary>
	public void InitKlotski()
	{
		mKlotskiTiles = new List<TileInfo>();
		mTitleNameText.text = LocalizationManager.GetTermTranslation("华容道");
		Singleton<TTPlaygroundController>.Instance.RefreshTinyGameTimesText();
		mStartButton.gameObject.SetActive(true);
		mNotEnoughTimesText.gameObject.SetActive(false);
		mKlotskiExampleObj.gameObject.SetActive(true);
		InitKlotsKiTutorial();
		RefreshNotEnoughTimes();
	    var launchImage = (Resources.Load("Images/Widgets/icon_by_hint", typeof(Sprite))) as Sprite;
        var unLaunchImage = (Resources.Load("Images/Widgets/icon_legal_info", typeof(Sprite))) as Sprite;
        var videoImage = (Resources.Load("Images/PlaygroundView/video_btn", typeof(Sprite))) as Sprite;
		mStartButton.transform.Find("VideoImage").gameObject.SetActive(false);
		mStartButton.transform.Find("StartGameText").gameObject.SetActive(true);
		if (Singleton<TTPlaygroundController>.Instance.IsKlotskiUnlock())
		{
			mStartButton.GetComponent<Image>().sprite = launchImage;
		}
		else
		{
			mStartButton.GetComponent<Image>().sprite = unLaunchImage;
		}
		if (Singleton<TTPlaygroundController>.Instance.isKlotskiVideoPlay())
		{
			mStartButton.GetComponent<Image>().sprite = videoImage;
			mStartButton.transform.Find("VideoImage").gameObject.SetActive(true);
			mStartButton.transform.Find("StartGameText").gameObject.SetActive(false);
		}
		ClickEventListener.Get(mKlotskiExampleObj).SetClickEventHandler(OnKlotskiExample);
		mStartButton.onClick.AddListener(() =>
		{
			TTSoundController.PlayButtonClick();
			EnterKlotski();
		});
		Singleton<TTPlaygroundController>.Instance.PauseTutorialList.Add(PauseKlotskiTutorial);
		Singleton<TTPlaygroundController>.Instance.ContinueTutorialList.Add(ContinueKlotskiTutorial);
	}

	/// <summary>
	/// Unlike EnterZuma and EnterWatermelon, CanEnter is checked before video mode. Here the
	/// rewarded-video path is offered only while plays remain, and with no plays the toast is shown
	/// even in video mode.
	/// </summary>
	private void EnterKlotski()
	{
		var videoImage = (Resources.Load("Images/PlaygroundView/video_btn", typeof(Sprite))) as Sprite;
		if (!Singleton<TTPlaygroundController>.Instance.IsKlotskiUnlock())
		{
			ToastController.ShowToast(LocalizationManager.GetTermTranslation("关通关后解锁")+TTPlaygroundController.unlockKlotskiLevel);
			return;
		}
		if (Singleton<TTKlotskiController>.Instance.CanEnter())
		{
			if (Singleton<TTPlaygroundController>.Instance.isKlotskiVideoPlay())
			{
				if (!MonoSingleton<TTAdsController>.Instance.IsRewardedVideoLoaded())
				{
					ToastController.ShowToast(LocalizationManager.GetTermTranslation("VideoNotReady"));
					return;
				}
				// The queued callback closes the hub, pauses the demos and opens the Klotski view,
				// as the direct path below does.
				MonoSingleton<TTAdsController>.Instance.ShowRewardedVideo(delegate()
				{
					DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
					{	
						ClosePlaygroundView();
						RefreshNotEnoughTimes();
						Singleton<TTPlaygroundController>.Instance.PauseTutorial();
						TTWindowController.ShowNormalView(TTViewNameConst.TT_KLOTSKI_VIEW);
					});
				},"KlotskiVideoExtraChance");
				return;
			}
			ClosePlaygroundView();
			RefreshNotEnoughTimes();
			if (Singleton<TTPlaygroundController>.Instance.isKlotskiVideoPlay())
			{
				mStartButton.GetComponent<Image>().sprite = videoImage;
				mStartButton.transform.Find("VideoImage").gameObject.SetActive(true);
				mStartButton.transform.Find("StartGameText").gameObject.SetActive(false);
			}
			Singleton<TTPlaygroundController>.Instance.PauseTutorial();
			TTWindowController.ShowNormalView(TTViewNameConst.TT_KLOTSKI_VIEW);
		}
		else
		{
			ToastController.ShowToast(LocalizationManager.GetTermTranslation("今日次数已用完"));
		}

		Singleton<TTPlaygroundController>.Instance.RefreshTinyGameTimesText();
	}

	private void OnKlotskiExample(GameObject obj)
	{
		EnterKlotski();
	}

	/// <summary>
	/// Only switches the button to its video face when the current game reports video mode. It
	/// never switches back to the text face.
	/// </summary>
	public void RefreshVideoButton()
	{
		var videoImage = (Resources.Load("Images/PlaygroundView/video_btn", typeof(Sprite))) as Sprite;
		switch (mItemIndex)
		{
			case 0:
				if (Singleton<TTPlaygroundController>.Instance.isWatermelonVideoPlay())
				{
					mStartButton.GetComponent<Image>().sprite = videoImage;
					mStartButton.transform.Find("VideoImage").gameObject.SetActive(true);
					mStartButton.transform.Find("StartGameText").gameObject.SetActive(false);
				}
				break;
			case 1:
				if (Singleton<TTPlaygroundController>.Instance.isZumaVideoPlay())
				{
					mStartButton.GetComponent<Image>().sprite = videoImage;
					mStartButton.transform.Find("VideoImage").gameObject.SetActive(true);
					mStartButton.transform.Find("StartGameText").gameObject.SetActive(false);
				}
				break;
			case 2:
				if (Singleton<TTPlaygroundController>.Instance.isKlotskiVideoPlay())
				{
					mStartButton.GetComponent<Image>().sprite = videoImage;
					mStartButton.transform.Find("VideoImage").gameObject.SetActive(true);
					mStartButton.transform.Find("StartGameText").gameObject.SetActive(false);
				}
				break;
		}
	}

	/// <summary>
	/// One-way: when CanEnter is false it hides the start button, the count and the NumberBg child
	/// and shows the no-plays text. When CanEnter is true it changes nothing, so it does not reveal
	/// a button that was hidden earlier.
	/// </summary>
	public void RefreshNotEnoughTimes()
	{
		switch (mItemIndex)
		{
			case 0:
				if (!Singleton<TTWatermelonGameController>.Instance.CanEnter())
				{
					mNotEnoughTimesText.gameObject.SetActive(true);
					mLeftTimesText.gameObject.SetActive(false);
					mStartButton.gameObject.SetActive(false);
					// Looks up a child named NumberBg by path, so the card prefab must contain
					// that child.
					this.transform.Find("NumberBg").gameObject.SetActive(false);
				}

				break;
			case 1:
				if (!Singleton<TTZumaController>.Instance.CanEnter())
				{
					mNotEnoughTimesText.gameObject.SetActive(true);
					mLeftTimesText.gameObject.SetActive(false);
					mStartButton.gameObject.SetActive(false);
					this.transform.Find("NumberBg").gameObject.SetActive(false);
				}

				break;
			case 2:
				if (!Singleton<TTKlotskiController>.Instance.CanEnter())
				{
					mNotEnoughTimesText.gameObject.SetActive(true);
					mLeftTimesText.gameObject.SetActive(false);
					mStartButton.gameObject.SetActive(false);
					this.transform.Find("NumberBg").gameObject.SetActive(false);
				}

				break;
		}
	}

	/// <summary>
	/// Same setup as InitZuma, using the watermelon unlock, video and plays checks and the
	/// watermelon demo coroutine.
	/// </summary>
	public void InitWatermelon()
	{
		mTitleNameText.text = LocalizationManager.GetTermTranslation("合成大西瓜");
		Singleton<TTPlaygroundController>.Instance.RefreshTinyGameTimesText();
		mStartButton.gameObject.SetActive(true);
		mNotEnoughTimesText.gameObject.SetActive(false);
		mWatermelonExampleObj.gameObject.SetActive(true);
		InitWatermelonTutorialAni();
		RefreshNotEnoughTimes();
	    var launchImage = (Resources.Load("Images/Widgets/icon_by_hint", typeof(Sprite))) as Sprite;
        var unLaunchImage = (Resources.Load("Images/Widgets/icon_legal_info", typeof(Sprite))) as Sprite;
        var videoImage = (Resources.Load("Images/PlaygroundView/video_btn", typeof(Sprite))) as Sprite;
		mStartButton.transform.Find("VideoImage").gameObject.SetActive(false);
		mStartButton.transform.Find("StartGameText").gameObject.SetActive(true);
		if (Singleton<TTPlaygroundController>.Instance.IsWatermelonUnlock())
		{
			mStartButton.GetComponent<Image>().sprite = launchImage;
		}
		else
		{
			mStartButton.GetComponent<Image>().sprite = unLaunchImage;
		}
		if (Singleton<TTPlaygroundController>.Instance.isWatermelonVideoPlay())
		{
			mStartButton.GetComponent<Image>().sprite = videoImage;
			mStartButton.transform.Find("VideoImage").gameObject.SetActive(true);
			mStartButton.transform.Find("StartGameText").gameObject.SetActive(false);
		}
		ClickEventListener.Get(mWatermelonExampleObj).SetClickEventHandler(OnWatermelonExample);
		mStartButton.onClick.AddListener(() =>
		{
			TTSoundController.PlayButtonClick();
			EnterWatermelon();
		});
		Singleton<TTPlaygroundController>.Instance.PauseTutorialList.Add(PauseWatermelonTutorial);
		Singleton<TTPlaygroundController>.Instance.ContinueTutorialList.Add(ContinueWatermelonTutorial);
	}

	private void OnWatermelonExample(GameObject obj)
	{
		EnterWatermelon();
	}

	/// <summary>
	/// Same check order as EnterZuma: unlock, then video mode (which returns without consulting
	/// CanEnter), then remaining plays.
	/// </summary>
	private void EnterWatermelon()
	{
		var videoImage = (Resources.Load("Images/PlaygroundView/video_btn", typeof(Sprite))) as Sprite;
		if (!Singleton<TTPlaygroundController>.Instance.IsWatermelonUnlock())
		{
			ToastController.ShowToast(LocalizationManager.GetTermTranslation("关通关后解锁")+TTPlaygroundController.unlockWatermelonLevel);
			return;
		}
		if (Singleton<TTPlaygroundController>.Instance.isWatermelonVideoPlay())
		{
			if (!MonoSingleton<TTAdsController>.Instance.IsRewardedVideoLoaded())
			{
				ToastController.ShowToast(LocalizationManager.GetTermTranslation("VideoNotReady"));
				return;
			}
			MonoSingleton<TTAdsController>.Instance.ShowRewardedVideo(() =>
			{
				DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
				{	
					ClosePlaygroundView();
					RefreshNotEnoughTimes();
					Singleton<TTPlaygroundController>.Instance.PauseTutorial();
					TTWindowController.ShowNormalView(TTViewNameConst.TT_WATERMELON_GAME_VIEW);
				});
			},"WatermelonVideoExtraChance");
			return;
		}
		
		if (Singleton<TTWatermelonGameController>.Instance.CanEnter())
		{
			ClosePlaygroundView();
			RefreshNotEnoughTimes();
			if(Singleton<TTPlaygroundController>.Instance.isWatermelonVideoPlay()){
				mStartButton.GetComponent<Image>().sprite = videoImage;
                mStartButton.transform.Find("VideoImage").gameObject.SetActive(true);
                mStartButton.transform.Find("StartGameText").gameObject.SetActive(false);
			}

			Singleton<TTPlaygroundController>.Instance.PauseTutorial();
			TTWindowController.ShowNormalView(TTViewNameConst.TT_WATERMELON_GAME_VIEW);
		}
		else
		{
			ToastController.ShowToast(LocalizationManager.GetTermTranslation("今日次数已用完"));
		}

		Singleton<TTPlaygroundController>.Instance.RefreshTinyGameTimesText();
	}

	/// <summary>
	/// Applies no unlock or play checks, shows a fixed "3/3", and is not called from Start.
	/// </summary>
	public void InitJigsaw()
	{
		mTitleNameText.text = LocalizationManager.GetTermTranslation("拼图");
		mLeftTimesText.text = "3/3";
		mStartButton.gameObject.SetActive(true);
		mNotEnoughTimesText.gameObject.SetActive(false);
		mJigsawExampleObj.gameObject.SetActive(true);
		mStartButton.onClick.AddListener(() =>
		{
			TTSoundController.PlayButtonClick();
			
			TTWindowController.ShowNormalView(TTViewNameConst.TT_ZUMA_VIEW);
		});
	}

	/// <summary>
	/// Fixed drop order for the demo; value n loads sprite icon_n. One demo loop calls
	/// BuildWatermelon eight times, so it reads entries 0 to 7 only.
	/// </summary>
	private List<int> GetWatermelonIndexList()
	{
		var indexList = new List<int>();
		indexList.Add(8);
		indexList.Add(8);
		indexList.Add(9);
		indexList.Add(9);
		indexList.Add(8);
		indexList.Add(10);
		indexList.Add(9);
		indexList.Add(8);
		indexList.Add(9);
		indexList.Add(9);
		return indexList;
	}

	/// <summary>
	/// Spawns a drop emoji near the top of the example area, at y = maskHeight / 2.3 above the
	/// example's local position (a 460-high area gives y = 200). It does not call EnableComponent;
	/// the coroutine does that after the finger has slid the emoji sideways, so the emoji only
	/// starts acting once it is in place.
	/// </summary>
	private void BuildWatermelon(int emojiIndex)
	{
		var waterSprite = (Resources.Load("Images/WatermelonGameView/icon_" + emojiIndex, typeof(Sprite))) as Sprite;
		var emojiObj =
			(UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/PlaygroundView/TinyWatermelonEmoji"))) as
			GameObject;
		emojiObj.transform.SetParent(mWatermelonExampleObj.transform.Find("Bg/Mask/TutorialArea"));
		emojiObj.transform.GetComponent<Image>().sprite = waterSprite;
		emojiObj.transform.GetComponent<Image>().SetNativeSize();
		emojiObj.transform.GetComponent<TinyWatermelonEmoji>().InitComponent();
		emojiObj.transform.GetComponent<TinyWatermelonEmoji>().EmojiIndex = emojiIndex;
		emojiObj.transform.GetComponent<TinyWatermelonEmoji>().MergeAction = MergeEmoji;
		// Starts at scale zero and grows to 0.3 over 0.2 seconds. The coroutine waits 0.3 seconds
		// after each build before moving it.
		emojiObj.transform.localScale = Vector3.zero;
		var maskHeight = mWatermelonExampleObj.transform.GetComponent<RectTransform>().rect.height;
		var localPos = mWatermelonExampleObj.transform.localPosition + new Vector3(0, maskHeight / 2.3f);
		emojiObj.transform.localPosition = localPos;
		emojiObj.transform.DOScale(Vector3.one * 0.3f, 0.2f);
		mWatermelons.Add(new WatermelonEmojiInfo()
		{
			emojiIndex = emojiIndex,
			trans = emojiObj.transform,
		});
		BuildWatermelonCount++;
	}

	/// <summary>
	/// Merge callback handed to every emoji. Using max and min of the two hash codes gives the same
	/// pair whichever emoji reports the contact. If either emoji has merged already, the call is
	/// ignored. Example: two icon_8 emojis at (-40, -100) and (20, -120) are both destroyed, and an
	/// icon_9 appears at their midpoint (-10, -110).
	/// </summary>
	public void MergeEmoji(Transform a, Transform b, int emojiIndex)
	{
		int id1 = Math.Max(a.GetHashCode(), b.GetHashCode());
		int id2 = Math.Min(a.GetHashCode(), b.GetHashCode());
		if (mMatchWatermelonIdList.Contains(id1) || mMatchWatermelonIdList.Contains(id2))
		{
			return;
		}
		
		mMatchWatermelonIdList.Add(id1);
		mMatchWatermelonIdList.Add(id2);
        
		float newPosX = (a.localPosition.x + b.localPosition.x) / 2;
		float newPosY = (a.localPosition.y + b.localPosition.y) / 2;
        
		// Both entries are removed from mWatermelons before their objects are destroyed, so
		// ResetWatermelonTutorial will not meet them later.
		mWatermelons.Remove(mWatermelons.Find(x => x.trans == a));
		mWatermelons.Remove(mWatermelons.Find(x => x.trans == b));
		UnityEngine.Object.Destroy(a.gameObject);
		UnityEngine.Object.Destroy(b.gameObject);
        
		BuildNewWatermelon(new Vector3(newPosX, newPosY), emojiIndex + 1);
	}

	/// <summary>
	/// Builds a merge result at a given position. Unlike BuildWatermelon, it enables the emoji at
	/// once so it can merge again, and it inserts at index 0 so the coroutine's Last() still points
	/// at a dropped emoji. It does not change BuildWatermelonCount.
	/// </summary>
	private void BuildNewWatermelon(Vector3 localPos, int emojiIndex)
	{
		var waterSprite = (Resources.Load("Images/WatermelonGameView/icon_" + emojiIndex, typeof(Sprite))) as Sprite;
		var emojiObj =
			(UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/PlaygroundView/TinyWatermelonEmoji"))) as
			GameObject;
		emojiObj.transform.SetParent(mWatermelonExampleObj.transform.Find("Bg/Mask/TutorialArea"));
		emojiObj.transform.GetComponent<Image>().sprite = waterSprite;
		emojiObj.transform.GetComponent<Image>().SetNativeSize();
		emojiObj.transform.GetComponent<TinyWatermelonEmoji>().InitComponent();
		emojiObj.transform.GetComponent<TinyWatermelonEmoji>().EnableComponent();
		emojiObj.transform.GetComponent<TinyWatermelonEmoji>().EmojiIndex = emojiIndex;
		emojiObj.transform.GetComponent<TinyWatermelonEmoji>().MergeAction = MergeEmoji;
		emojiObj.transform.localScale = Vector3.zero;
		emojiObj.transform.localPosition = localPos;
		emojiObj.transform.DOScale(Vector3.one * 0.3f, 0.2f);
		mWatermelons.Insert(0, new WatermelonEmojiInfo()
		{
			emojiIndex = emojiIndex,
			trans = emojiObj.transform,
		});
	}

	public void InitWatermelonTutorialAni()
	{
		StartCoroutine(BuildWatermelonTutorial());
	}

	/// <summary>
	/// One full demo loop: eight drops, each one slid left or right by the finger and then
	/// released, followed by a teardown and a restart. The shared lists and the counter are
	/// replaced at the top, so a fresh loop does not depend on what the Reset method left behind.
	/// </summary>
	private IEnumerator BuildWatermelonTutorial()
	{
		mMatchWatermelonDic = new Dictionary<int, int>();
		mWatermelons = new List<WatermelonEmojiInfo>();
		mMatchWatermelonIdList = new List<int>();
		BuildWatermelonCount = 0;
		BuildWatermelon(GetWatermelonIndexList()[BuildWatermelonCount]);
		// Horizontal travel is measured against half the example width. With a width of 600,
		// maxMoveLocalX is 300, so the first drop moves to x = 100 and then to x = -200.
		var maxMoveLocalX = mWatermelonExampleObj.transform.GetComponent<RectTransform>().rect.width / 2;
		var maskHeight = mWatermelonExampleObj.transform.GetComponent<RectTransform>().rect.height / 2;
		var finger = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/PlaygroundView/Finger")) as GameObject;
		finger.transform.SetParent(mWatermelonExampleObj.transform.Find("Bg/Mask/TutorialArea"));
		finger.transform.localScale = Vector3.one;
		// maskHeight here is already half the height, so the finger starts maskHeight / 1.3 below
		// the example's centre, i.e. well below the drop point.
		finger.transform.localPosition = mWatermelonExampleObj.transform.localPosition - new Vector3(0, maskHeight/ 1.3f);
		mWatermelonFinger = finger;
		var waterTrans = mWatermelons.Last().trans;
		// Keeps the finger drawn above the newly spawned emoji.
		finger.transform.SetAsLastSibling();
		finger.transform.GetComponent<Finger>().MoveHorizontal(maxMoveLocalX / 3, .5f);
		waterTrans.DOLocalMoveX(maxMoveLocalX / 3, 0.5f);
		// Each wait equals the tween duration, so the finger and the emoji arrive together before
		// the release.
		yield return new WaitForSeconds(0.5f);
		finger.transform.GetComponent<Finger>().MoveHorizontal(-maxMoveLocalX / 1.5f, 0.8f);
		waterTrans.DOLocalMoveX(-maxMoveLocalX / 1.5f, 0.8f);
		yield return new WaitForSeconds(0.8f);
		finger.transform.GetComponent<Finger>().ToOriginPlace();
		// Releases the emoji. Only emojis enabled this way (or created by a merge) take part in
		// merges.
		waterTrans.GetComponent<TinyWatermelonEmoji>().EnableComponent();
		yield return new WaitForSeconds(0.5f);
		BuildWatermelon(GetWatermelonIndexList()[BuildWatermelonCount]);
		yield return new WaitForSeconds(0.3f);
		var waterTrans2 = mWatermelons.Last().trans;
		finger.transform.SetAsLastSibling();
		finger.transform.GetComponent<Finger>().MoveHorizontal(-maxMoveLocalX / 1.5f, 0.4f);
		waterTrans2.DOLocalMoveX(-maxMoveLocalX / 1.5f, 0.4f);
		yield return new WaitForSeconds(0.4f);
		finger.transform.GetComponent<Finger>().ToOriginPlace();
		waterTrans2.GetComponent<TinyWatermelonEmoji>().EnableComponent();
		yield return new WaitForSeconds(0.5f);
		BuildWatermelon(GetWatermelonIndexList()[BuildWatermelonCount]);
		yield return new WaitForSeconds(0.3f);
		var waterTrans3 = mWatermelons.Last().trans;
		finger.transform.SetAsLastSibling();
		finger.transform.GetComponent<Finger>().MoveHorizontal(maxMoveLocalX / 2, 0.6f);
		waterTrans3.DOLocalMoveX(maxMoveLocalX / 2, 0.6f);
		yield return new WaitForSeconds(0.6f);
		finger.transform.GetComponent<Finger>().ToOriginPlace();
		waterTrans3.GetComponent<TinyWatermelonEmoji>().EnableComponent();
		yield return new WaitForSeconds(0.5f);
		BuildWatermelon(GetWatermelonIndexList()[BuildWatermelonCount]);
		yield return new WaitForSeconds(0.3f);
		var waterTrans4 = mWatermelons.Last().trans;
		finger.transform.SetAsLastSibling();
		finger.transform.GetComponent<Finger>().MoveHorizontal(-maxMoveLocalX / 1.5f, 0.5f);
		waterTrans4.DOLocalMoveX(-maxMoveLocalX / 1.5f, 0.5f);
		yield return new WaitForSeconds(0.5f);
		finger.transform.GetComponent<Finger>().ToOriginPlace();
		waterTrans4.GetComponent<TinyWatermelonEmoji>().EnableComponent();
		yield return new WaitForSeconds(0.5f);
		BuildWatermelon(GetWatermelonIndexList()[BuildWatermelonCount]);
		yield return new WaitForSeconds(0.3f);
		var waterTrans5 = mWatermelons.Last().trans;
		finger.transform.SetAsLastSibling();
		finger.transform.GetComponent<Finger>().MoveHorizontal(maxMoveLocalX / 2.3f, 0.5f);
		waterTrans5.DOLocalMoveX(maxMoveLocalX / 2.3f, 0.5f);
		yield return new WaitForSeconds(0.5f);
		finger.transform.GetComponent<Finger>().ToOriginPlace();
		waterTrans5.GetComponent<TinyWatermelonEmoji>().EnableComponent();
		yield return new WaitForSeconds(0.5f);
		BuildWatermelon(GetWatermelonIndexList()[BuildWatermelonCount]);
		yield return new WaitForSeconds(0.3f);
		var waterTrans6 = mWatermelons.Last().trans;
		finger.transform.SetAsLastSibling();
		finger.transform.GetComponent<Finger>().MoveHorizontal(-maxMoveLocalX / 2, 0.4f);
		waterTrans6.DOLocalMoveX(-maxMoveLocalX / 2, 0.4f);
		// The wait is longer than the 0.4 second move here, so the finger rests before returning.
		yield return new WaitForSeconds(0.7f);
		finger.transform.GetComponent<Finger>().ToOriginPlace();
		waterTrans6.GetComponent<TinyWatermelonEmoji>().EnableComponent();
		yield return new WaitForSeconds(0.5f);
		BuildWatermelon(GetWatermelonIndexList()[BuildWatermelonCount]);
		yield return new WaitForSeconds(0.3f);
		var waterTrans7 = mWatermelons.Last().trans;
		finger.transform.SetAsLastSibling();
		finger.transform.GetComponent<Finger>().MoveHorizontal(maxMoveLocalX / 2.5f, 0.7f);
		waterTrans7.DOLocalMoveX(maxMoveLocalX / 2.5f, 0.7f);
		yield return new WaitForSeconds(0.8f);
		finger.transform.GetComponent<Finger>().ToOriginPlace();
		waterTrans7.GetComponent<TinyWatermelonEmoji>().EnableComponent();
		yield return new WaitForSeconds(0.5f);
		BuildWatermelon(GetWatermelonIndexList()[BuildWatermelonCount]);
		yield return new WaitForSeconds(0.3f);
		var waterTrans8 = mWatermelons.Last().trans;
		finger.transform.SetAsLastSibling();
		finger.transform.GetComponent<Finger>().MoveHorizontal(-maxMoveLocalX / 2.3f, 0.4f);
		waterTrans8.DOLocalMoveX(-maxMoveLocalX / 2.3f, 0.4f);
		yield return new WaitForSeconds(0.5f);
		// The last drop is carried left and then right before it is released.
		finger.transform.GetComponent<Finger>().MoveHorizontal(maxMoveLocalX / 2.4f, 1.2f);
		waterTrans8.DOLocalMoveX(maxMoveLocalX / 2.4f, 1.2f);
		yield return new WaitForSeconds(1.3f);
		finger.transform.GetComponent<Finger>().ToOriginPlace();
		waterTrans8.GetComponent<TinyWatermelonEmoji>().EnableComponent();
		finger.transform.SetAsLastSibling();
		yield return new WaitForSeconds(1f);
		// Tears down this loop's objects and starts a new coroutine. This one ends right after, so
		// only one demo loop runs at a time.
		ResetWatermelonTutorial();
		StartCoroutine(BuildWatermelonTutorial());
	}

	/// <summary>
	/// Kills tweens before destroying objects so DOTween does not keep animating destroyed
	/// transforms. The Unity null check skips emojis that were already destroyed. mWatermelons
	/// itself is left as is until the next loop replaces it.
	/// </summary>
	private void ResetWatermelonTutorial()
	{
		foreach (var tile in mWatermelons)
		{
			if (tile.trans == null || tile.trans.gameObject == null)
			{
				continue;
			}

			tile.trans.DOKill();
			UnityEngine.Object.Destroy(tile.trans.gameObject);
		}

		UnityEngine.Object.Destroy(mWatermelonFinger);
	}

	/// <summary>
	/// StopAllCoroutines stops every coroutine on this component, not only the watermelon demo.
	/// </summary>
	public void PauseWatermelonTutorial()
	{
		StopAllCoroutines();
		ResetWatermelonTutorial();
		// Hides the example while paused; ContinueWatermelonTutorial shows it again.
		mWatermelonExampleObj.SetActive(false);
	}

	/// <summary>
	/// Restarts the demo from the first drop, not from where it was paused.
	/// </summary>
	public void ContinueWatermelonTutorial()
	{
		mWatermelonExampleObj.SetActive(true);
		InitWatermelonTutorialAni();
	}

	private void InitZumaTutorialAni()
	{
		StartCoroutine(BuildTiles());
	}

	/// <summary>
	/// Waypoints of the Zuma demo path, relative to the example's centre. With a 600 x 380 rect:
	/// pos1 = (-300, -200), pos2 = (-300, 190), pos3 = (-100, 190), pos4 = (-100, -63.3), pos5 =
	/// (150, -63.3).
	/// </summary>
	private List<Vector3> GetLocalPos()
	{
		var rect = mZumaExampleObj.transform.GetComponent<RectTransform>().rect;
		var pos1 = mZumaExampleObj.transform.localPosition + new Vector3(-rect.width / 2, -rect.height / 1.9f);
		var pos2 = mZumaExampleObj.transform.localPosition + new Vector3(-rect.width / 2, rect.height / 2);
		var pos3 = mZumaExampleObj.transform.localPosition + new Vector3(-rect.width / 6, rect.height / 2);
		var pos4 = mZumaExampleObj.transform.localPosition + new Vector3(-rect.width / 6, -rect.height / 6);
		var pos5 = mZumaExampleObj.transform.localPosition + new Vector3(rect.width / 4, -rect.height / 6);
		var pos6 = mZumaExampleObj.transform.localPosition + new Vector3(rect.width / 4, -rect.height / 6);
		var localPoss = new List<Vector3>();
		localPoss.Add(pos1);
		localPoss.Add(pos2);
		localPoss.Add(pos3);
		localPoss.Add(pos4);
		localPoss.Add(pos5);
		localPoss.Add(pos6);
		return localPoss;
	}

	/// <summary>
	/// Tile faces in chain order, arranged so the scripted picks always match. Indices 1 and 3 are
	/// both 2; after they are removed the chain is [1,5,1,3,5,4,6,3]. Indices 0 and 2 are then both
	/// 1, leaving [5,3,5,4,6,3]. Indices 0 and 2 are then both 5.
	/// </summary>
	private List<int> GetEmojiList()
	{
		var emojiIndexes = new List<int>();
		emojiIndexes.Add(1);
		emojiIndexes.Add(2);
		emojiIndexes.Add(5);
		emojiIndexes.Add(2);
		emojiIndexes.Add(1);
		emojiIndexes.Add(3);
		emojiIndexes.Add(5);
		emojiIndexes.Add(4);
		emojiIndexes.Add(6);
		emojiIndexes.Add(3);
		return emojiIndexes;
	}

	/// <summary>
	/// One Zuma demo loop. It builds ten tiles, sends them along the waypoint path, scripts three
	/// pair matches with the finger, then destroys everything and restarts.
	/// </summary>
	private IEnumerator BuildTiles()
	{
		var localPoss = GetLocalPos();
		var tilesPrent = mZumaExampleObj.transform.Find("Mask/Tiles");
		List<int> emojiIndexs = GetEmojiList();
		mZumaTiles.Clear();
		foreach (var index in emojiIndexs)
		{
			var info = new TileInfo();
			info.emojiIndex = index;
			// Package 1 maps to the "default" folder in GetEmojiPackageByIndex, so the sprites
			// load from Images/Tiles/default/tile_N.
			info.emojiPackageIndex = 1;
			mZumaTiles.Add(info);
		}

		foreach (var info in mZumaTiles)
		{
			var tileObj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/PlaygroundView/ZumaTutorialMovingTile")) as GameObject;
			tileObj.transform.SetParent(tilesPrent);
			tileObj.transform.localScale = Vector3.one;
			// Spawns each tile 1000 units to the left of its prefab position, before TileMove
			// sends it along the path.
			tileObj.transform.localPosition = new Vector3(tileObj.transform.localPosition.x - 1000,
				tileObj.transform.localPosition.y);
			var emojiSp = (Resources.Load("Images/Tiles/" + GetEmojiPackageByIndex(info.emojiPackageIndex) + "/tile_" + info.emojiIndex, typeof(Sprite))) as Sprite;
			tileObj.transform.Find("Emoji").GetComponent<Image>().sprite = emojiSp;
            info.tileTrans = tileObj.transform;
		}

		// Hard-coded end points for the first three tiles. The other tiles end at the first
		// waypoint.
		var localPosList = new List<Vector3>
		{
			new Vector3(-229.1f, 161.5f),
			new Vector3(-341.5f, 130.1f),
			new Vector3(-341.5f, -19.3f),
		};
		for (int i = 0; i < 3; i++)
		{
			var info = mZumaTiles[i];
			info.tileTrans.GetComponent<ZumaTutorialMovingTile>().InitParams();
			var movedLocalPoss = new List<Vector3>();
			foreach (var pos in localPoss)
			{
				movedLocalPoss.Add(pos);
			}

			// The lead tile uses the path without its first waypoint.
			if (i == 0)
			{
				movedLocalPoss.RemoveAt(0);
			}
			info.tileTrans.GetComponent<ZumaTutorialMovingTile>().TileMove(0, movedLocalPoss, localPosList[i]);
		}

		// Tiles 3 to 9 pass i - 3 (0 to 6) as the first argument of TileMove.
		for (int i = 3; i < mZumaTiles.Count; i++)
		{
			var info = mZumaTiles[i];

			info.tileTrans.GetComponent<ZumaTutorialMovingTile>().InitParams();
			info.tileTrans.GetComponent<ZumaTutorialMovingTile>().TileMove(i - 3, localPoss, localPoss[0]);
		}
		var finger = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/PlaygroundView/Finger")) as GameObject;
		finger.transform.SetParent(tilesPrent);
		finger.transform.localScale = Vector3.one;
		// The finger is placed at the tile parent's own local position while parented to that same
		// transform.
		finger.transform.localPosition = tilesPrent.localPosition;
		finger.transform.GetComponent<Finger>().Shake();
		mZumaFinger = finger;
		yield return new WaitForSeconds(0.5f);
		finger.transform.GetComponent<Finger>().MoveTo(mZumaTiles[1].tileTrans.localPosition);
		yield return new WaitForSeconds(0.5f);
		mZumaTiles[1].tileTrans.GetComponent<ZumaTutorialMovingTile>().SetSelectedBgActive(true);
		yield return new WaitForSeconds(1f);
		finger.transform.GetComponent<Finger>().MoveTo(mZumaTiles[3].tileTrans.localPosition);
		yield return new WaitForSeconds(0.5f);
		mZumaTiles[3].tileTrans.GetComponent<ZumaTutorialMovingTile>().SetSelectedBgActive(true);
		yield return new WaitForSeconds(0.5f);
		ShowCoinFLy(mZumaTiles[1].tileTrans);
		ShowCoinFLy(mZumaTiles[3].tileTrans);
		mZumaTiles[1].tileTrans.GetComponent<ZumaTutorialMovingTile>().TileDisppear();
		mZumaTiles[3].tileTrans.GetComponent<ZumaTutorialMovingTile>().TileDisppear();
		yield return new WaitForSeconds(0.5f);
		// Runs after the disappear call, so the chain closes up and indices 1 and 3 are removed.
		// The next MoveTo(mZumaTiles[0]) uses the shifted list.
		MoveBack(1, 3);
		yield return new WaitForSeconds(0.5f);
		finger.transform.GetComponent<Finger>().MoveTo(mZumaTiles[0].tileTrans.localPosition);
		yield return new WaitForSeconds(0.5f);
		mZumaTiles[0].tileTrans.GetComponent<ZumaTutorialMovingTile>().SetSelectedBgActive(true);
		yield return new WaitForSeconds(0.5f);
		finger.transform.GetComponent<Finger>().MoveTo(mZumaTiles[2].tileTrans.localPosition);
		yield return new WaitForSeconds(0.5f);
		mZumaTiles[2].tileTrans.GetComponent<ZumaTutorialMovingTile>().SetSelectedBgActive(true);
		yield return new WaitForSeconds(0.5f);
		ShowCoinFLy(mZumaTiles[0].tileTrans);
		ShowCoinFLy(mZumaTiles[2].tileTrans);
		mZumaTiles[0].tileTrans.GetComponent<ZumaTutorialMovingTile>().TileDisppear();
		mZumaTiles[2].tileTrans.GetComponent<ZumaTutorialMovingTile>().TileDisppear();
		yield return new WaitForSeconds(0.5f);
		MoveBack(0, 2);
		yield return new WaitForSeconds(0.5f);
		finger.transform.GetComponent<Finger>().MoveTo(mZumaTiles[0].tileTrans.localPosition);
		yield return new WaitForSeconds(0.5f);
		mZumaTiles[0].tileTrans.GetComponent<ZumaTutorialMovingTile>().SetSelectedBgActive(true);
		yield return new WaitForSeconds(0.5f);
		finger.transform.GetComponent<Finger>().MoveTo(mZumaTiles[2].tileTrans.localPosition);
		yield return new WaitForSeconds(0.5f);
		mZumaTiles[2].tileTrans.GetComponent<ZumaTutorialMovingTile>().SetSelectedBgActive(true);
		yield return new WaitForSeconds(0.5f);
		ShowCoinFLy(mZumaTiles[0].tileTrans);
		ShowCoinFLy(mZumaTiles[2].tileTrans);
		mZumaTiles[0].tileTrans.GetComponent<ZumaTutorialMovingTile>().TileDisppear();
		mZumaTiles[2].tileTrans.GetComponent<ZumaTutorialMovingTile>().TileDisppear();
		yield return new WaitForSeconds(0.5f);
		MoveBack(0, 2);
		finger.transform.GetComponent<Finger>().ToOriginPlace();
		yield return new WaitForSeconds(1);
		// By now three MoveBack calls have removed six entries, so this loop destroys the four
		// tiles still in the list.
		foreach (var item in mZumaTiles)
		{
			UnityEngine.Object.Destroy(((item.tileTrans).gameObject));
		}

		UnityEngine.Object.Destroy(mZumaFinger);
		mZumaTiles.Clear();
		StartCoroutine(BuildTiles());
	}

	/// <summary>
	/// Needs first &lt; second. Tiles before first step back 2 slots and tiles between them step
	/// back 1. Index second is removed before first so first still points at the right entry.
	/// Example: MoveBack(1, 3) moves tile 0 back 2 and tile 2 back 1, then removes indices 3 and 1.
	/// Tiles after second are not moved.
	/// </summary>
	public void MoveBack(int first, int second)
	{
		for (int i = 0; i < first; i++)
		{
			mZumaTiles[i].tileTrans.GetComponent<ZumaTutorialMovingTile>().MoveBack(2);
		}

		for (int i = first + 1; i < second; i++)
		{
			mZumaTiles[i].tileTrans.GetComponent<ZumaTutorialMovingTile>().MoveBack(1);
		}

		mZumaTiles.RemoveAt(second);
		mZumaTiles.RemoveAt(first);
	}

	/// <summary>
	/// Maps a package number 1 to 8 to its folder name under Images/Tiles. Both demos in this class
	/// pass 1.
	/// </summary>
	public string GetEmojiPackageByIndex(int index)
	{
		string packageName = "";
		switch (index)
        {
            case 1:
                packageName = "default";
                break;
            case 2:
                packageName = "fruits";
                break;
            case 3:
                packageName = "Japanese";
                break;
            case 4:
                packageName = "foods";
                break;
            case 5:
                packageName = "animals";
                break;
            case 6:
                packageName = "sports";
                break;
            case 7:
                packageName = "career";
                break;
            case 8:
                packageName = "transportation";
                break;
        }

		return packageName;
	}

	/// <summary>
	/// Kills tweens before destroying, skips tiles that are already destroyed, then destroys the
	/// finger and empties the list so a restart begins clean.
	/// </summary>
	private void ResetZumaTutorial()
	{
		foreach (var tile in mZumaTiles)
		{
			if (tile.tileTrans == null || tile.tileTrans.gameObject == null)
			{
				continue;
			}

			tile.tileTrans.DOKill();
			UnityEngine.Object.Destroy(tile.tileTrans.gameObject);
		}

		mZumaFinger.transform.DOKill();
		UnityEngine.Object.Destroy(mZumaFinger);
		mZumaTiles.Clear();
	}

	/// <summary>
	/// StopAllCoroutines also stops any other demo coroutine running on this component.
	/// </summary>
	public void PauseZumaTutorial()
	{
		StopAllCoroutines();
		ResetZumaTutorial();
	}

	/// <summary>
	/// Starts a fresh loop; BuildTiles rebuilds every tile.
	/// </summary>
	public void ContinueZumaTutorail()
	{
		InitZumaTutorialAni();
	}

	public void InitKlotsKiTutorial()
	{
		StartCoroutine(BuildKlotskiTutorial());
	}

	/// <summary>
	/// Grid cells of the 15 Klotski demo tiles, as 1-based (column, row). The order matches
	/// GetKlotskiEmojiList, so tile i has face i and sits at cell i.
	/// </summary>
	private List<Vector2Int> GetTileLogicPos()
	{
		var localPoss = new List<Vector2Int>();
		localPoss.Add(new Vector2Int(1, 4));
		localPoss.Add(new Vector2Int(2, 4));
		localPoss.Add(new Vector2Int(3, 4));
		localPoss.Add(new Vector2Int(3, 3));
		localPoss.Add(new Vector2Int(4, 3));
		localPoss.Add(new Vector2Int(5, 3));
		localPoss.Add(new Vector2Int(6, 3));
		localPoss.Add(new Vector2Int(1, 2));
		localPoss.Add(new Vector2Int(2, 2));
		localPoss.Add(new Vector2Int(6, 2));
		localPoss.Add(new Vector2Int(1, 1));
		localPoss.Add(new Vector2Int(2, 1));
		localPoss.Add(new Vector2Int(4, 1));
		localPoss.Add(new Vector2Int(5, 1));
		localPoss.Add(new Vector2Int(6, 1));
		return localPoss;
	}

	/// <summary>
	/// Overload of GetLocalPos for grid cells: 82 units per cell, offset from the Tiles rect.
	/// rect.x and rect.y are the rect's minimum corner. For a centred 500 x 400 rect they are -250
	/// and -200, so cell (1,1) maps to (-205, -143) and cell (4,1) to (41, -143).
	/// </summary>
	private Vector3 GetLocalPos(Vector2Int pos)
	{
		var rect = mKlotskiExampleObj.transform.Find("TilesBg/Tiles").GetComponent<RectTransform>().rect;
		var offset = new Vector3((pos.x - 1) * 82,
			(pos.y - 1) * 82);
		var initOffset = new Vector3(rect.x / 2 - 80, rect.y / 2 - 43);
		return offset + initOffset;
	}

	/// <summary>
	/// Faces come in triples that the script clears together: tiles 3, 4 and 13 are face 3; tiles
	/// 1, 5 and 11 are face 2; tiles 6, 7 and 8 are face 4; tiles 0, 2 and 12 are face 1; tiles 9,
	/// 10 and 14 are face 5.
	/// </summary>
	private List<int> GetKlotskiEmojiList()
	{
		var emojiIndexes = new List<int>();
		emojiIndexes.Add(1);
		emojiIndexes.Add(2);
		emojiIndexes.Add(1);
		emojiIndexes.Add(3);
		emojiIndexes.Add(3);
		emojiIndexes.Add(2);
		emojiIndexes.Add(4);
		emojiIndexes.Add(4);
		emojiIndexes.Add(4);
		emojiIndexes.Add(5);
		emojiIndexes.Add(5);
		emojiIndexes.Add(2);
		emojiIndexes.Add(1);
		emojiIndexes.Add(3);
		emojiIndexes.Add(5);
		return emojiIndexes;
	}

	/// <summary>
	/// One Klotski demo loop. It lays the 15 tiles on their cells, then performs five scripted
	/// drags. Each drag is followed by coin flights and the shrinking of the moved tile and its two
	/// same-face partners. At the end it destroys everything and restarts.
	/// </summary>
	private IEnumerator BuildKlotskiTutorial()
	{
		var tileLogicPoses = GetTileLogicPos();
		var localPoss = new List<Vector3>();
		var emojiIndexs = GetKlotskiEmojiList();
		var tilesPrent = mKlotskiExampleObj.transform.Find("TilesBg/Tiles");
		mKlotskiTiles.Clear();
		foreach (var pos in tileLogicPoses)
		{
			localPoss.Add(GetLocalPos(pos));
		}

		foreach (var index in emojiIndexs)
		{
			var info = new TileInfo();
			info.emojiIndex = index;
			info.emojiPackageIndex = 1;
			mKlotskiTiles.Add(info);
		}

		for (int i = 0; i < mKlotskiTiles.Count; i++)
		{
			var tileObj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/PlaygroundView/KlotskiTutorialTile")) as GameObject;
			tileObj.transform.SetParent(tilesPrent);
			tileObj.transform.localScale = Vector3.one;
			tileObj.transform.localPosition = localPoss[i];
			var emojiSp = (Resources.Load("Images/Tiles/" + GetEmojiPackageByIndex(mKlotskiTiles[i].emojiPackageIndex) + "/tile_" + mKlotskiTiles[i].emojiIndex, typeof(Sprite))) as Sprite;
			tileObj.transform.GetComponent<Image>().sprite = emojiSp;
            mKlotskiTiles[i].tileTrans = tileObj.transform;
		}

		var finger = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/PlaygroundView/Finger")) as GameObject;
		finger.transform.SetParent(tilesPrent);
		finger.transform.localScale = Vector3.one;
		// Shrinks the finger to 70% of its prefab size to fit the smaller grid cells.
		finger.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(
			finger.transform.GetComponent<RectTransform>().rect.width * 0.7f,
			finger.transform.GetComponent<RectTransform>().rect.height * 0.7f);
		finger.transform.localPosition = tilesPrent.localPosition;
		finger.transform.GetComponent<Finger>().Shake();
		mKlotskiFinger = finger;
		yield return new WaitForSeconds(0.5f);
		finger.transform.GetComponent<Finger>().GoToTile(mKlotskiTiles[13].tileTrans.localPosition);
		yield return new WaitForSeconds(0.5f);
		finger.transform.GetComponent<Finger>().DragTile(new List<Vector3>()
		{
			GetLocalPos(new Vector2Int(5, 2)),
			GetLocalPos(new Vector2Int(4, 2)),
		});
		// Moves in two steps, up one cell and then left one cell. The 0.45 second wait below
		// covers both 0.2 second tweens.
		mKlotskiTiles[13].tileTrans.DOLocalMove(GetLocalPos(new Vector2Int(5, 2)), 0.2f).OnComplete(() =>
		{
			mKlotskiTiles[13].tileTrans.DOLocalMove(GetLocalPos(new Vector2Int(4, 2)), 0.2f);
		});
		yield return new WaitForSeconds(0.45f);
		ShowCoinFLy(mKlotskiTiles[13].tileTrans);
		ShowCoinFLy(mKlotskiTiles[3].tileTrans);
		ShowCoinFLy(mKlotskiTiles[4].tileTrans);
		// Tiles are hidden by scaling to zero and stay in the list, so later fixed indices still
		// point at the same tiles.
		mKlotskiTiles[13].tileTrans.DOScale(Vector3.zero, 0.2f);
		mKlotskiTiles[3].tileTrans.DOScale(Vector3.zero, 0.2f);
		mKlotskiTiles[4].tileTrans.DOScale(Vector3.zero, 0.2f);
		yield return new WaitForSeconds(0.5f);
		finger.transform.GetComponent<Finger>().GoToTile(mKlotskiTiles[5].tileTrans.localPosition);
		yield return new WaitForSeconds(0.5f);
		finger.transform.GetComponent<Finger>().DragTile(new List<Vector3>()
		{
			GetLocalPos(new Vector2Int(2, 3)),
		});
		// The second move is sequenced with callbacks rather than waits. Tile 11 is already at
		// scale one, so its 0.45 second DOScale acts only as a delay before it is dragged down and
		// back up. The coroutine's 1 second wait covers most of this chain.
		mKlotskiTiles[5].tileTrans.DOLocalMove(GetLocalPos(new Vector2Int(2, 3)), 0.2f).OnComplete(() =>
		{
			finger.transform.GetComponent<Finger>().GoToTile(mKlotskiTiles[11].tileTrans.localPosition);
			mKlotskiTiles[11].tileTrans.DOScale(Vector3.one, 0.45f).OnComplete(() =>
			{
				finger.transform.GetComponent<Finger>().DragTile(new List<Vector3>()
				{
					GetLocalPos(new Vector2Int(3, 1)),
					GetLocalPos(new Vector2Int(3, 3)),
				});
				mKlotskiTiles[11].tileTrans.DOLocalMove(GetLocalPos(new Vector2Int(3, 1)), 0.2f).OnComplete(() =>
				{
					mKlotskiTiles[11].tileTrans.DOLocalMove(GetLocalPos(new Vector2Int(3, 3)), 0.2f);
				});
			});
		});
		yield return new WaitForSeconds(1f);
		ShowCoinFLy(mKlotskiTiles[1].tileTrans);
		ShowCoinFLy(mKlotskiTiles[5].tileTrans);
		ShowCoinFLy(mKlotskiTiles[11].tileTrans);
		mKlotskiTiles[1].tileTrans.DOScale(Vector3.zero, 0.2f);
		mKlotskiTiles[5].tileTrans.DOScale(Vector3.zero, 0.2f);
		mKlotskiTiles[11].tileTrans.DOScale(Vector3.zero, 0.2f);
		yield return new WaitForSeconds(0.5f);
		finger.transform.GetComponent<Finger>().GoToTile(mKlotskiTiles[6].tileTrans.localPosition);
		yield return new WaitForSeconds(0.5f);
		finger.transform.GetComponent<Finger>().DragTile(new List<Vector3>()
		{
			GetLocalPos(new Vector2Int(2, 3)),
		});
		mKlotskiTiles[6].tileTrans.DOLocalMove(GetLocalPos(new Vector2Int(2, 3)), 0.2f);
		yield return new WaitForSeconds(0.4f);
		ShowCoinFLy(mKlotskiTiles[6].tileTrans);
		ShowCoinFLy(mKlotskiTiles[7].tileTrans);
		ShowCoinFLy(mKlotskiTiles[8].tileTrans);
		mKlotskiTiles[6].tileTrans.DOScale(Vector3.zero, 0.2f);
		mKlotskiTiles[7].tileTrans.DOScale(Vector3.zero, 0.2f);
		mKlotskiTiles[8].tileTrans.DOScale(Vector3.zero, 0.2f);
		yield return new WaitForSeconds(0.5f);
		finger.transform.GetComponent<Finger>().GoToTile(mKlotskiTiles[12].tileTrans.localPosition);
		yield return new WaitForSeconds(0.5f);
		finger.transform.GetComponent<Finger>().DragTile(new List<Vector3>()
		{
			GetLocalPos(new Vector2Int(2, 1)),
			GetLocalPos(new Vector2Int(2, 4)),
		});
		mKlotskiTiles[12].tileTrans.DOLocalMove(GetLocalPos(new Vector2Int(2, 1)), 0.2f).OnComplete(() =>
		{
			mKlotskiTiles[12].tileTrans.DOLocalMove(GetLocalPos(new Vector2Int(2, 4)), 0.2f);
		});
		yield return new WaitForSeconds(0.45f);
		ShowCoinFLy(mKlotskiTiles[0].tileTrans);
		ShowCoinFLy(mKlotskiTiles[2].tileTrans);
		ShowCoinFLy(mKlotskiTiles[12].tileTrans);
		mKlotskiTiles[0].tileTrans.DOScale(Vector3.zero, 0.2f);
		mKlotskiTiles[2].tileTrans.DOScale(Vector3.zero, 0.2f);
		mKlotskiTiles[12].tileTrans.DOScale(Vector3.zero, 0.2f);
		yield return new WaitForSeconds(0.5f);
		finger.transform.GetComponent<Finger>().GoToTile(mKlotskiTiles[10].tileTrans.localPosition);
		yield return new WaitForSeconds(0.5f);
		finger.transform.GetComponent<Finger>().DragTile(new List<Vector3>()
		{
			GetLocalPos(new Vector2Int(5, 1)),
		});
		mKlotskiTiles[10].tileTrans.DOLocalMove(GetLocalPos(new Vector2Int(5, 1)), 0.2f);
		yield return new WaitForSeconds(0.25f);
		ShowCoinFLy(mKlotskiTiles[9].tileTrans);
		ShowCoinFLy(mKlotskiTiles[10].tileTrans);
		ShowCoinFLy(mKlotskiTiles[14].tileTrans);
		mKlotskiTiles[9].tileTrans.DOScale(Vector3.zero, 0.2f);
		mKlotskiTiles[10].tileTrans.DOScale(Vector3.zero, 0.2f);
		mKlotskiTiles[14].tileTrans.DOScale(Vector3.zero, 0.2f);
		// The last triple shrinks while the finger returns. After a one second pause, every tile,
		// hidden or not, is destroyed.
		finger.transform.GetComponent<Finger>().ToOriginPlace();
		yield return new WaitForSeconds(1);
		foreach (var item in mKlotskiTiles)
		{
			UnityEngine.Object.Destroy(((item.tileTrans).gameObject));
		}
		UnityEngine.Object.Destroy(mKlotskiFinger);
		StartCoroutine(BuildKlotskiTutorial());
	}

	/// <summary>
	/// Kills tile tweens before destroying the tiles. The list is emptied at the start of
	/// BuildKlotskiTutorial, not here.
	/// </summary>
	private void ResetKlotskiTutorial()
	{
		foreach (var tile in mKlotskiTiles)
		{
			if (tile.tileTrans == null || tile.tileTrans.gameObject == null)
			{
				continue;
			}

			tile.tileTrans.DOKill();
			UnityEngine.Object.Destroy(tile.tileTrans.gameObject);
		}

		UnityEngine.Object.Destroy(mKlotskiFinger);
	}

	/// <summary>
	/// StopAllCoroutines also stops any other demo coroutine running on this component.
	/// </summary>
	private void PauseKlotskiTutorial()
	{
		StopAllCoroutines();
		ResetKlotskiTutorial();
	}

	private void ContinueKlotskiTutorial()
	{
		InitKlotsKiTutorial();
	}

	/// <summary>
	/// Plays a coin animation from the tile's world position toward the card's RewardImage child,
	/// using the card's CoinText child. Both children are found by name and must exist in the
	/// prefab.
	/// </summary>
	private void ShowCoinFLy(Transform trans)
	{
		var coinText = this.transform.Find("CoinText").GetComponent<TextMeshProUGUI>();
		var rewardTrans = this.transform.Find("RewardImage");
		BrameTo.CoinAnimationController.CoinFlyAnim(coinText, rewardTrans, new Vector2(trans.position.x, trans.position.y), 0, 0, 1);
	}

	/// <summary>
	/// Shows the remaining count as a sprite named after the number. For example, 2 plays left
	/// loads Images/PlaygroundView/2_icon onto the LeftCountImage child of the count text.
	/// </summary>
	public void RefreshLeftTimes()
	{
		switch (mItemIndex)
		{
			case 0:
				var watermelonImage =
					(Resources.Load(
						"Images/PlaygroundView/" + Singleton<TTWatermelonGameController>.Instance.GetLeftTimes() +
						"_icon", typeof(Sprite))) as Sprite;
				mLeftTimesText.transform.Find("LeftCountImage").GetComponent<Image>().sprite = watermelonImage;
				break;
			case 1:
				var zumaImage =
					(Resources.Load("Images/PlaygroundView/" + Singleton<TTZumaController>.Instance.GetLeftTimes() + "_icon", typeof(Sprite))) as Sprite;
				mLeftTimesText.transform.Find("LeftCountImage").GetComponent<Image>().sprite = zumaImage;
				break;
			case 2:
				var klotskiImage =
					(Resources.Load(
						"Images/PlaygroundView/" + Singleton<TTKlotskiController>.Instance.GetLeftTimes() + "_icon",
						typeof(Sprite))) as Sprite;
				mLeftTimesText.transform.Find("LeftCountImage").GetComponent<Image>().sprite = klotskiImage;
				break;
		}
	}

	private void Update()
	{
	}

    /// <summary>
    /// Stops any demo coroutine still running on this component when it is destroyed.
    /// </summary>
    private void OnDestroy()
    {
		StopAllCoroutines();
	}
}
