/*
 * Drives the tutorial screen for the user's saved tutorial step. Awake prepares the tutorial tile
 * and stack controllers, and Start fills them, wires the buttons and runs the coroutine for step 1
 * to 4. That coroutine gets the title, the description and, from step 2 on, the matching item
 * button and count text. The skip controls stay hidden for three seconds. Opening and closing each
 * send a "guide" event carrying the step.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using BrameTo;
using BranoLio;
using SuperScrollView;
using TMPro;
using PrivaTix;
using UnityEngine;
using UnityEngine.UI;

public class TTTutorialView : MonoBehaviour
{
	[SerializeField]
	private Button mCloseButton;

	[SerializeField]
	private Button mRecallButton;

	[SerializeField]
	private Button mHintButton;

	[SerializeField]
	private Button mRefreshButton;

	[SerializeField]
	private GameObject mTutorialImage;

	[SerializeField]
	private GameObject mTutorialBg;

	[SerializeField]
	private GameObject mTilesCanvas;

	[SerializeField]
	private Image mTutorialStackImage;

	[SerializeField]
	private TextMeshProUGUI mRecallCountText;

	[SerializeField]
	private TextMeshProUGUI mHintCountText;

	[SerializeField]
	private TextMeshProUGUI mRefreshCount;

	[SerializeField]
	private TextMeshProUGUI mTapToSkipText;

	[SerializeField]
	private TextMeshProUGUI mTutorialTitle;

	[SerializeField]
	private TextMeshProUGUI mTutorialDesc;

	private bool IsSkipTutorial;

	private void Awake()
	{
		// Both controllers are initialised here in Awake so that Start can build tiles and assign
		// the stack image on prepared controllers.
		Singleton<TTTutorialController>.Instance.Init();
		Singleton<TTTutorialStackController>.Instance.Init();
		// Must precede InitTiles in Start, which places tiles under this parent.
		Singleton<TTTutorialController>.Instance.SetLayoutParent(mTilesCanvas.transform);
	}

	private void Start()
	{
		DelayShowSkip();
		Singleton<TTTutorialController>.Instance.InitTiles();
		Singleton<TTTutorialStackController>.Instance.SetTileStack(mTutorialStackImage);
		mCloseButton.onClick.AddListener(delegate
		{
			IsSkipTutorial = true;
			TTSoundController.PlayButtonClick();
			TTWindowController.CloseView(TTViewNameConst.TT_TUTORIAL_VIEW);
			CloseEvent();
		});
		mRecallButton.onClick.AddListener(delegate
		{
			TTSoundController.PlayButtonClick();
		});
		mHintButton.onClick.AddListener(delegate
		{
			TTSoundController.PlayButtonClick();
		});
		mRefreshButton.onClick.AddListener(delegate
		{
			TTSoundController.PlayButtonClick();
		});
		// Steps outside 1 to 4 match no case, so no step content starts, but the "Show" event is
		// still reported.
		switch (Singleton<TTUserDataController>.Instance.UserLevelData.TutorialStep)
		{
		case 1:
			TutorialStepOne();
			break;
		case 2:
			TutorialStepTwo();
			break;
		case 3:
			TutorialStepThree();
			break;
		case 4:
			TutorialStepFour();
			break;
		}
		Dictionary<string, string> param = new Dictionary<string, string>
		{
			{ "action", "Show" },
			{
				"step",
				Singleton<TTUserDataController>.Instance.UserLevelData.TutorialStep.ToString()
			}
		};
		BrameTo.Server.Instance.ReportEvent("guide", param);
	}

	/// <summary>
	/// The first step only explains play, so all three item buttons are hidden.
	/// </summary>
	private void TutorialStepOne()
	{
		mTutorialTitle.text = LocalizationManager.GetTermTranslation("游戏玩法");
		mTutorialDesc.text = LocalizationManager.GetTermTranslation("游戏玩法描述");
		StartCoroutine(Singleton<TTTutorialController>.Instance.TutorialStepOne(IsSkipTutorial));
		mRecallButton.transform.gameObject.SetActive(false);
		mHintButton.transform.gameObject.SetActive(false);
		mRefreshButton.transform.gameObject.SetActive(false);
	}

	/// <summary>
	/// Steps two to four show every item button and hand the controller the one being taught
	/// together with its count text.
	/// </summary>
	private void TutorialStepTwo()
	{
		mRecallButton.transform.gameObject.SetActive(true);
		mHintButton.transform.gameObject.SetActive(true);
		mRefreshButton.transform.gameObject.SetActive(true);
		mTutorialTitle.text = LocalizationManager.GetTermTranslation("逆转道具");
		mTutorialDesc.text = LocalizationManager.GetTermTranslation("逆转道具描述");
		StartCoroutine(Singleton<TTTutorialController>.Instance.TutorialStepTwo(IsSkipTutorial, mRecallButton, mRecallCountText));
	}

	private void TutorialStepThree()
	{
		mRecallButton.transform.gameObject.SetActive(true);
		mHintButton.transform.gameObject.SetActive(true);
		mRefreshButton.transform.gameObject.SetActive(true);
		mTutorialTitle.text = LocalizationManager.GetTermTranslation("发现道具");
		mTutorialDesc.text = LocalizationManager.GetTermTranslation("发现道具描述");
		StartCoroutine(Singleton<TTTutorialController>.Instance.TutorialStepThree(IsSkipTutorial, mHintButton, mHintCountText));
	}

	private void TutorialStepFour()
	{
		mRecallButton.transform.gameObject.SetActive(true);
		mHintButton.transform.gameObject.SetActive(true);
		mRefreshButton.transform.gameObject.SetActive(true);
		mTutorialTitle.text = LocalizationManager.GetTermTranslation("变换道具");
		mTutorialDesc.text = LocalizationManager.GetTermTranslation("变换道具描述");
		StartCoroutine(Singleton<TTTutorialController>.Instance.TutorialStepFour(IsSkipTutorial, mRefreshButton, mRefreshCount));
	}

	/// <summary>
	/// Runs when the tutorial image is tapped. Unlike the close button, it neither plays a click
	/// sound nor sets IsSkipTutorial.
	/// </summary>
	private void OnClickSkip(GameObject obj)
	{
		TTWindowController.CloseView(TTViewNameConst.TT_TUTORIAL_VIEW);
		CloseEvent();
	}

	private void HideIconBottomIcon()
	{
		mRecallButton.gameObject.SetActive(false);
		mHintButton.gameObject.SetActive(false);
		mRefreshButton.gameObject.SetActive(false);
	}

	private void DelayShowSkip()
	{
		// Hidden at once so nothing can skip during the first three seconds.
		mTapToSkipText.gameObject.SetActive(false);
		mCloseButton.gameObject.SetActive(false);
		StartCoroutine(WaitForThreeSeconds());
	}

	private IEnumerator WaitForThreeSeconds()
	{
		yield return new WaitForSeconds(3f);
		mTapToSkipText.gameObject.SetActive(true);
		mCloseButton.gameObject.SetActive(true);
		// The scale set in the editor is kept as the target, so the button pops from zero back to
		// its authored size in 0.3 seconds.
		Vector3 originalScale = mCloseButton.transform.localScale;
		mCloseButton.transform.localScale = Vector3.zero;
		mCloseButton.transform.DOScale(originalScale, 0.3f);
		// Tapping anywhere on the tutorial image counts as a skip only after the delay.
		ClickEventListener.Get(mTutorialImage).SetClickEventHandler(OnClickSkip);
	}

	private void CloseEvent()
	{
		// The step is read at close time, so the report carries whatever step is saved then.
		int currentStep = Singleton<TTUserDataController>.Instance.UserLevelData.TutorialStep;
		Dictionary<string, string> param = new Dictionary<string, string>
		{
			{ "action", "Close" },
			{
				"step",
				currentStep.ToString()
			}
		};
		BrameTo.Server.Instance.ReportEvent("guide", param);
	}
}
