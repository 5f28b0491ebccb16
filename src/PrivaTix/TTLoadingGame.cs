/*
 * Bootstraps the app. Awake fixes the frame rate at 60, disables multi-touch, and sets up the
 * sprite loader, user data and a 1080x1920 design resolution. Start requests the splash ad. It
 * then initialises analytics, sound, windows, the topic, emoji package, daily bonus, level and
 * stack controllers, and the game manager. After that it configures pooling and DOTween, counts
 * the app run, opens the home view and initialises the mini-game controllers. A final coroutine
 * hides the loading background one frame later and loads ads.
 */
using System.Collections.Generic;
using DG.Tweening;
using BrameTo;
using BranoLio;
using UnityEngine;

namespace PrivaTix
{
    public class TTLoadingGame : MonoSingleton<TTLoadingGame>
    {
        [SerializeField] private GameObject mLoadingBG;

        private bool mLoginIsOver = false;

        private int mLoadingTimeout = 8;

        /// <summary>
        /// Three hardware tiers, ascending in processor count and in graphics and system memory.
        /// </summary>
        private static List<DeviceHardware> mDeviceHardware = new List<DeviceHardware>
        {
            new DeviceHardware(4, 512, 2000),
            new DeviceHardware(5, 1000, 4000),
            new DeviceHardware(7, 1000, 5000)
        };

        public void Awake()
        {
            Application.targetFrameRate = 60;
            Input.multiTouchEnabled = false;
            SpriteLoader.Init();

            // Loading user data in Awake makes it available to every Start, including the game
            // manager's, which saves it.
            Singleton<TTUserDataController>.Instance.Init();
            WindowManager.SetDesignResolution(new Vector2(1080, 1920));
        }

        public void Start()
        {
            // The coroutine runs synchronously up to its only yield, so ads are initialised and
            // the splash ad is requested before the rest of Start.
            StartCoroutine(ShowSplashAd());

            // Analytics
            GameAnalyticsSDK.GameAnalytics.Initialize();

            MonoSingleton<TTApplicationController>.Instance.Init();

            // for Number unit convert 
            NumberUnit.InitSuffixes();

            TTSoundController.PreloadAll();
            TTWindowController.Init();
            TTWindowController.PreloadAsync();

            Singleton<TTTopicController>.Instance.Init();
            Singleton<TTEmojiPackageController>.Instance.Init();

            MonoSingleton<TTDailyBonusController>.Instance.Init();

            Singleton<TTLevelController>.Instance.Init();
            Singleton<TTStackController>.Instance.Init();
            
            // Runs after the level and stack controllers' Init and passes them the manager's UI
            // references.
            MonoSingleton<PrivaTixManager>.Instance.Init();

            SetObjectPoolAssetDeleteTime();

            TTSoundController.PlayGameBgMusic();

            // Sizes DOTween's pools up front for 1500 tweeners and 50 sequences.
            DOTween.SetTweensCapacity(1500, 50);

            Singleton<TTUserDataController>.Instance.UserSettingData.IncreaseAppRunCount();

            TTWindowController.ShowNormalView(TTViewNameConst.TT_HOME_VIEW);
            
            MonoSingleton<TTAdsController>.Instance.ResetLastAdsShowTime();

            // new game init
            Singleton<TTEmojiPuzzleController>.Instance.InitController();
            Singleton<TTZumaController>.Instance.initController();
            Singleton<TTPlaygroundController>.Instance.InitController();
            Singleton<TTKlotskiController>.Instance.InitController();
            Singleton<TTWatermelonGameController>.Instance.InitController();
            StartCoroutine(Loading());
        }

        private void SetObjectPoolAssetDeleteTime()
        {
            // OBJECT POOL: EmojiTile
            MonoSingleton<ObjectPool>.Instance.SetDeleteTime<GameObject>(
                ObjectPool.GetGamePath("EmojiTile"),
                ObjectPool.LoadMode.Resource,
                -1,
                -1
            );
        }


        System.Collections.IEnumerator Loading()
        {
            // Yields one frame so the rest of Start, including opening the home view, has run
            // before the loading background is hidden.
            yield return null;
            mLoadingBG.SetActive(false);
            MonoSingleton<AdsManager>.Instance.Load();
        }

        System.Collections.IEnumerator ShowSplashAd()
        {
            MonoSingleton<AdsManager>.Instance.Init();
            MonoSingleton<AdsManager>.Instance.ShowSplashAd();
            yield return null;
        }

        private QualityLevel CheckDevice()
        {
            return QualityLevel.Ultra;
        }
    }
}
