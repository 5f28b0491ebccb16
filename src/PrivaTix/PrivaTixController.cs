/*
 * MonoBehaviour singleton that owns the main game canvas and hands its UI references to the level
 * and stack controllers. Awake registers the instance. Start copies the current topic index into
 * the selected topic, saves user data, applies the background and, on tablets, switches the canvas
 * to height matching. Init is called from TTLoadingGame during startup and passes on the level
 * name, layer text, status view, tile canvas and tile stack; the level methods then delegate to
 * TTLevelController. OnDestroy clears tried wallpapers and saves settings. The same file declares
 * DeviceHardware, a plain record of hardware figures.
 */
using Core.Timoji.Scripts.Util.Device;
using DG.Tweening;
using BrameTo;
using BranoLio;
using PrivaTix.GameView;
using UnityEngine;
using UnityEngine.UI;

namespace PrivaTix
{
    public class PrivaTixManager : MonoSingleton<PrivaTixManager>
    {
        [SerializeField] private GameObject mObjGameCanvas;

        [SerializeField] private GameObject mTilesGameCanvas;

        [SerializeField] private Image mGameBgImage;
        [SerializeField] private TTEmojiTileStack mObjTileStack;
        [SerializeField] private TMPro.TextMeshProUGUI mGameLevelName;
        [SerializeField] private Image mGameStatus;

        [SerializeField] private Button mPauseButton;
        [SerializeField] private TMPro.TextMeshProUGUI mLayerInfo;

        /// <summary>
        /// Starts at 1; Close resets it to 0.
        /// </summary>
        [SerializeField] [Unity.Collections.ReadOnly] private int mCurLayer = 1;

        private void Awake()
        {
            // Sets the singleton instance in Awake, so code reaching PrivaTixManager through
            // MonoSingleton gets this scene object.
            instance = this;
        }

        private void Start()
        {
            // Init level and selected topic
            Singleton<TTTopicController>.Instance.SetSelectedTopic(Singleton<TTTopicController>.Instance
                .GetCurrentTopicIndex());
            // Saves user data right after the selected topic is overwritten.
            Singleton<TTUserDataController>.Instance.SaveData();

            // Update bg skin from selected topic
            GameChangeBg();

            // Update canvas scale
            if (DeviceUtil.IsPadOrTablet())
            {
                // A match value of 1 scales the canvas by height rather than by width.
                mObjGameCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
            }
        }


        public void GameChangeBg()
        {
            var currentTopic = Singleton<TTTopicController>.Instance.GetCurrentTopicIndex();
            var selectedTopic = Singleton<TTTopicController>.Instance.GetSelectedTopic();

            // A locked selection falls back to the current topic's background. A sprite that fails
            // to load comes back as null and clears the image.
            if (Singleton<TTTopicController>.Instance.IsUnlocked(selectedTopic))
            {
                var selectedTopicImage =
                    Resources.Load(Singleton<TTTopicController>.Instance.GetTopicPathByIndex(selectedTopic),
                        typeof(Sprite)) as Sprite;

                mGameBgImage.GetComponent<Image>().sprite = selectedTopicImage;
            }
            else
            {
                var currentTopicImage =
                    Resources.Load(Singleton<TTTopicController>.Instance.GetTopicPathByIndex(currentTopic),
                        typeof(Sprite)) as Sprite;

                mGameBgImage.GetComponent<Image>().sprite = currentTopicImage;
            }
        }

        private void OnDestroy()
        {
            Singleton<TTTryWallPaperController>.Instance.RemoveAllTryWallPaper();
            Singleton<TTUserDataController>.Instance.UserSettingData.Save();
        }

        /// <summary>
        /// TTLoadingGame.Start calls this after TTLevelController and TTStackController have run
        /// their own Init.
        /// </summary>
        public void Init()
        {
            SetUpUI();
        }


        public void InitLevel()
        {
            Singleton<TTLevelController>.Instance.StartLevel(0);
        }

        public void StartMaxUnlockLevel()
        {
            // Starts the highest unlocked level recorded in user level data. InitLevel, by
            // contrast, always starts index 0.
            var levelIndex = Singleton<TTUserDataController>.Instance.UserLevelData.MaxUnlockLevel;
            Singleton<TTLevelController>.Instance.StartLevel(levelIndex);
        }

        public void Close()
        {
            mCurLayer = 0;

            mObjGameCanvas.SetActive(false);
        }

        public void Show()
        {
        }


        private void SetUpUI()
        {
            Singleton<TTLevelController>.Instance.SetGameLevelName(mGameLevelName);
            Singleton<TTLevelController>.Instance.SetGameLayerInfo(mLayerInfo);
            // The status object must carry a GameStatus component; otherwise GetComponent passes
            // null on.
            Singleton<TTLevelController>.Instance.SetGameStatus(mGameStatus.GetComponent<GameStatus>());
            Singleton<TTLevelController>.Instance.SetGameCanvas(mTilesGameCanvas.transform);
            Singleton<TTStackController>.Instance.SetTileStack(mObjTileStack);
        }

        public GameObject GetGameCanvas()
        {
            return mObjGameCanvas;
        }
    }

    public struct DeviceHardware
    {
        public DeviceHardware(int processorCount, int graphicsMemorySize, int systemMemorySize)
        {
            ProcessorCount = processorCount;
            GraphicsMemorySize = graphicsMemorySize;
            SystemMemorySize = systemMemorySize;
        }

        public int ProcessorCount;
        public int GraphicsMemorySize;
        public int SystemMemorySize;
    }
}
