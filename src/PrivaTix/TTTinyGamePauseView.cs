/*
 * Pause dialog for the tiny games. Opening it pauses the running game through
 * TTTinyGamePauseController and shows how many times remain, taken from the same controller.
 * Cancel resumes the game and closes only this dialog, while confirm leaves the tiny game and
 * returns to the playground.
 */
using BrameTo;
using BranoLio;
using SuperScrollView;
using TMPro;
using PrivaTix;
using UnityEngine;
using UnityEngine.UI;

namespace PrivaTix
{
    public class TTTinyGamePauseView : MonoBehaviour
    {
        [SerializeField] private Button mConfirmButton;
        [SerializeField] private Button mCancelButton;
        
        private TextMeshProUGUI mLeftTimesText;
        
        // Start is called before the first frame update
        void Start()
        {
            Singleton<TTTinyGamePauseController>.Instance.PauseTinyGame();
            
            InitButtons();
            // InitLeftTimes must run before RefreshLeftTimes, because the text field is looked up
            // at runtime rather than assigned in the inspector.
            InitLeftTimes();
            RefreshLeftTimes();
        }

        private void InitButtons()
        {
            mConfirmButton.onClick.AddListener(() =>
            {
                // Closes this dialog and each tiny-game view it may sit over, then shows the
                // playground and continues the tutorial.
                TTWindowController.CloseView(TTViewNameConst.TT_TINY_GAME_PAUSE_VIEW);
                TTWindowController.CloseView(TTViewNameConst.TT_EMOJI_PUZZLE_VIEW);
                TTWindowController.CloseView(TTViewNameConst.TT_ZUMA_VIEW);
                TTWindowController.CloseView(TTViewNameConst.TT_KLOTSKI_VIEW);
                TTWindowController.CloseView(TTViewNameConst.TT_WATERMELON_GAME_VIEW);
                TTWindowController.ShowNormalView(TTViewNameConst.TT_PLAYGROUND_VIEW);

                TTPlaygroundController.Instance.ContinueTutorial();
                // An interstitial is shown only when the ads controller allows one after a fail or
                // restart, and its close callback does nothing.
                if(MonoSingleton<TTAdsController>.Instance.ShouldShowInterAdsAfterFailOrRestart())
                {
                    MonoSingleton<TTAdsController>.Instance.ShowInterstitial(() => {}, "TinyPauseQuit");
                }
            });
            
            mCancelButton.onClick.AddListener(() =>
            {
                Singleton<TTTinyGamePauseController>.Instance.ContinueGame();
                TTWindowController.CloseView(TTViewNameConst.TT_TINY_GAME_PAUSE_VIEW);
            });
        }

        private void InitLeftTimes()
        {
            // If this hierarchy path is renamed, Find returns null and the GetComponent call
            // throws.
            mLeftTimesText = transform.Find("PauseMask/PauseBg/TimesBg/TimesText").GetComponent<TextMeshProUGUI>();
        }
        
        private void RefreshLeftTimes()
        {
            mLeftTimesText.text = Singleton<TTTinyGamePauseController>.Instance.GetLeftTimes().ToString();
        }
    }
}
