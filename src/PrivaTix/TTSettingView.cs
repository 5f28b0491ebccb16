/*
 * Drives the settings panel: Start syncs the music and sound toggle images with the saved
 * settings, then wires the buttons. The toggles pass the flipped stored flag to TTSoundController
 * and then re-read it to refresh the images. The other buttons close the panel, open the store
 * page through an Android intent, or open web pages in the browser.
 */
using UnityEngine;
using UnityEngine.UI;
namespace PrivaTix
{
	public class TTSettingView : MonoBehaviour
	{
		[SerializeField]
		Image mMusicOnImg;

		[SerializeField]
		Image mMusicOffImg;

		[SerializeField]
		Image mSoundOnImg;

		[SerializeField]
		Image mSoundOffImg;



		[SerializeField]
		Image mSettingBgImg;

		[SerializeField]
		Button mCloseButton;

		[SerializeField]
		Button mMusicButton;

		[SerializeField]
		Button mSoundButton;

		[SerializeField]
		Button mRateButton;

		[SerializeField]
		Button mLegalButton;

		[SerializeField]
		Button mPrivacyButton;

		[SerializeField]
		Button mTosButton;

		void Awake()
		{
		}

		public void Start()
		{
			SetMusicButtonStatus ();
			SetSoundButtonStatus ();
			mCloseButton.onClick.AddListener (() => {
				TTSoundController.PlayButtonClick();
				TTWindowController.CloseView (TTViewNameConst.TT_SETTING_VIEW);
			});

			mMusicButton.onClick.AddListener (() => {
				TTSoundController.PlayButtonClick();
				// Passes the negation of the current saved flag; SetMusicButtonStatus runs
				// afterwards and reads the flag again, so the images follow whatever state is
				// stored after the call.
				TTSoundController.ChangeMusicState(!Singleton<TTUserDataController>.Instance.UserSettingData.IsMusicOn);
				SetMusicButtonStatus();
			});
			mSoundButton.onClick.AddListener (() => {
				TTSoundController.PlayButtonClick();
				TTSoundController.ChangeSoundState(!Singleton<TTUserDataController>.Instance.UserSettingData.IsSoundOn);
				SetSoundButtonStatus();
			});
			mRateButton.onClick.AddListener (() => {
				TTSoundController.PlayButtonClick();

				// Builds an ACTION_VIEW intent for a market URI and starts it from the current
				// activity through JNI calls; these classes exist only on an Android player.
				AndroidJavaClass UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				AndroidJavaClass Intent = new AndroidJavaClass ("android.content.Intent");
				AndroidJavaClass Uri = new AndroidJavaClass ("android.net.Uri");
				AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");


				AndroidJavaObject uriStr = new AndroidJavaObject ("java.lang.String", "market://details?id=com.example.timoji");
				AndroidJavaObject openLinkIntent = new AndroidJavaObject ("android.content.Intent", Intent.GetStatic<AndroidJavaObject> ("ACTION_VIEW"), Uri.CallStatic<AndroidJavaObject> ("parse",uriStr));
				currentActivity.Call ("startActivity",openLinkIntent);
			});
			mLegalButton.onClick.AddListener (() => {
				TTSoundController.PlayButtonClick();
				Application.OpenURL("https://studio.example/timoji_legal_info.html");
			});
			mPrivacyButton.onClick.AddListener (() => {
				TTSoundController.PlayButtonClick();
				Application.OpenURL("https://studio.example/timoji_privacy.html");
			});
			mTosButton.onClick.AddListener (() => {
				TTSoundController.PlayButtonClick();
				Application.OpenURL("https://studio.example/timoji_tos.html");
			});

		}


		/// <summary>
		/// Exactly one of the two images is active, chosen by the saved music flag.
		/// </summary>
		void SetMusicButtonStatus(){
			if(Singleton<TTUserDataController>.Instance.UserSettingData.IsMusicOn){
				mMusicOnImg.gameObject.SetActive (true);
				mMusicOffImg.gameObject.SetActive (false);
			}else{
				mMusicOnImg.gameObject.SetActive (false);
				mMusicOffImg.gameObject.SetActive (true);
			}
		}

		/// <summary>
		/// Same scheme as SetMusicButtonStatus, driven by the saved sound flag.
		/// </summary>
		void SetSoundButtonStatus(){
			if(Singleton<TTUserDataController>.Instance.UserSettingData.IsSoundOn){
				mSoundOnImg.gameObject.SetActive (true);
				mSoundOffImg.gameObject.SetActive (false);
			}else{
				mSoundOnImg.gameObject.SetActive (false);
				mSoundOffImg.gameObject.SetActive (true);
			}
		}


	
	}
}
