/*
 * Shows the continue-after-game-over countdown. Start sets up the continue controller with the
 * countdown text and progress image, and Update asks it to refresh every frame. Watching a
 * rewarded video marks the game as continued, closes this view and resumes the watermelon game.
 */
using I2.Loc;
using BranoLio;
using TMPro;
using PrivaTix;
using UnityEngine;
using UnityEngine.UI;

public class TTWatermelonGameContinueView : MonoBehaviour
{
	[SerializeField]
	private Button mContinueButton;

	[SerializeField]
	private TextMeshProUGUI mCountDownNumText;

	[SerializeField]
	private Image mProgressBarImage;

	private void Start()
	{
		InitButton();
		InitViewController();
	}

	private void InitButton()
	{
		mContinueButton.onClick.AddListener(delegate
		{
			TTSoundController.PlayButtonClick();
			if (!TTAdsController.Instance.IsRewardedVideoLoaded())
			{
				ToastController.ShowToast(LocalizationManager.GetTermTranslation("VideoNotReady"));
			}
			else
			{
				TTAdsController.Instance.ShowRewardedVideo(delegate
				{
					DoOnMainThread.ExecuteOnMainThread.Enqueue(delegate
					{
						TTSoundController.PlayButtonClick();
						// Set before the view closes and the game resumes.
						Singleton<TTWatermelonGameContinueController>.Instance.IsContinue = true;
						TTWindowController.CloseView(TTViewNameConst.TT_WATERMELON_GAME_CONTINUE_VIEW);
						Singleton<TTWatermelonGameController>.Instance.ContinueGameAfterGameOver();
					});
				}, "WaterRetry");
			}
		});
	}

	private void InitViewController()
	{
		Singleton<TTWatermelonGameContinueController>.Instance.InitController();
		Singleton<TTWatermelonGameContinueController>.Instance.SetProgressParams(mCountDownNumText, mProgressBarImage);
	}

	/// <summary>
	/// Start runs before the first Update, so the progress controls are already set when the first
	/// refresh happens.
	/// </summary>
	private void Update()
	{
		Singleton<TTWatermelonGameContinueController>.Instance.RefreshProgress();
	}
}
