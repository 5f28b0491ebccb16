/*
 * Offers the emoji package unlocked at the current level. Start wires the buttons and loads the
 * package sprite from Resources. Every close path clears the controller's show flag, and Confirm
 * also switches to the new package before closing.
 */
using PrivaTix;
using UnityEngine;
using UnityEngine.UI;

public class TTUnlockEmojiPackageView : MonoBehaviour
{
	[SerializeField]
	private Button mCloseButton;

	[SerializeField]
	private Button mConfirmButton;

	[SerializeField]
	private Image mEmojiPackageImage;

	[SerializeField]
	private Button mNoThanksTutton;

	private void Start()
	{
		InitButton();
		InitEmojiPackageImage();
	}

	private void InitButton()
	{
		mCloseButton.onClick.AddListener(delegate
		{
			TTSoundController.PlayButtonClick();
			TTWindowController.CloseView(TTViewNameConst.TT_UNLOCK_EMOJI_PACKAGE_VIEW);
			Singleton<TTUnlockEmojiPackageController>.Instance.SetIsShowEmojiPackageView(false);
		});
		mConfirmButton.onClick.AddListener(delegate
		{
			TTSoundController.PlayButtonClick();
			UseNewEmojiPackage();
			TTWindowController.CloseView(TTViewNameConst.TT_UNLOCK_EMOJI_PACKAGE_VIEW);
			Singleton<TTUnlockEmojiPackageController>.Instance.SetIsShowEmojiPackageView(false);
		});
		mNoThanksTutton.onClick.AddListener(delegate
		{
			TTSoundController.PlayButtonClick();
			CloseView(mNoThanksTutton.gameObject);
			Singleton<TTUnlockEmojiPackageController>.Instance.SetIsShowEmojiPackageView(false);
		});
	}

	private void InitEmojiPackageImage()
	{
		string path = Singleton<TTUnlockEmojiPackageController>.Instance.GetEmojiPackagePath(TTLevelController.Instance.GetCurrentLevel());
		// The as-cast leaves the sprite null when nothing at that path loads as a Sprite.
		Sprite emojiPackageSprite = Resources.Load(path, typeof(Sprite)) as Sprite;
		mEmojiPackageImage.sprite = emojiPackageSprite;
	}

	private void CloseView(GameObject obj)
	{
		TTWindowController.CloseView(TTViewNameConst.TT_UNLOCK_EMOJI_PACKAGE_VIEW);
	}

	/// <summary>
	/// Selects the level's package, and moves the topic to that package's topic only when the
	/// player is not already on an extra topic. Tiles are then reshuffled and the background is
	/// changed to match.
	/// </summary>
	private void UseNewEmojiPackage()
	{
		int currentTopicIndex = Singleton<TTTopicController>.Instance.GetCurrentTopicIndex();
		int currentTopicCount = Singleton<TTTopicController>.Instance.GetCurrentTopicCount();
		// True only for indices 2 through the topic count: with a count of 3, index 1 gives false
		// and the topic switches, while index 2 gives true and the current topic stays.
		bool isExtraTopics = currentTopicIndex <= currentTopicCount && currentTopicIndex > 1;
		string emojiPackage = Singleton<TTUnlockEmojiPackageController>.Instance.GetEmojiPackage(TTUserDataController.Instance.UserLevelData.CurrentLevel);
		int emojiPackageTopicIndex = Singleton<TTEmojiPackageController>.Instance.GetEmojiPackageRelatedTopicIndex(emojiPackage);
		Singleton<TTEmojiPackageController>.Instance.SetSelectedEmojiPackage(emojiPackage);
		if (!isExtraTopics)
		{
			Singleton<TTTopicController>.Instance.SetSelectedTopic(emojiPackageTopicIndex);
			Singleton<TTTopicController>.Instance.SetCurrentTopicIndex(emojiPackageTopicIndex);
		}
		TTLevelController.Instance.ShuffleTiles();
		PrivaTixManager.Instance.GameChangeBg();
	}
}
