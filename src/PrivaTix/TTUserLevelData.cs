/*
 * Holds the player's level progress and mini-game counters as public fields and persists them
 * through the ES3 helper, using one string key per field. Init only calls Load, which reads every
 * field with a fallback value passed as the second argument. Save writes every field back under
 * the same keys. Within this class nothing is stored until Save is called, so changes to the
 * public fields exist only in memory until then. Each key must keep the same value type in Save
 * and Load, because the stored value is read back as the type that Load names.
 */
using BranoLio;
using System;
using System.Collections.Generic;

namespace PrivaTix
{
    public class TTUserLevelData : TTUserDataBase
    {
        /// <summary>
        /// These constants are the storage keys shared by Save and Load. Renaming one makes Load
        /// look up a different key than the one previously saved.
        /// </summary>
        public const string TIMOJI_USER_CURRENT_LEVEL = "TIMOJI_USER_CURRENT_LEVEL";
        public const string TIMOJI_USER_MAX_UNLOCK_LEVEL = "TIMOJI_USER_MAX_UNLOCK_LEVEL";
        public const string TIMOJI_USER_CURRENT_LEVEL_FINISHED = "TIMOJI_USER_CURRENT_LEVEL_FINISHED";
        public const string TIMOJI_USER_LEVEL_STARS = "TIMOJI_USER_LEVEL_STARS";
        public const string TIMOJI_USER_LEVEL_TUTORIAL_STEP = "TIMOJI_USER_LEVEL_TUTORIAL_STEP";
        public const string TIMOJI_USER_RED_DOT = "TIMOJI_USER_RED_DOT";
        public const string TIMOJI_TRIPLE_TILES_REMOVED_COUNT = "TIMOJI_TRIPLE_TILES_REMOVED_COUNT";
        public const string TIMOJI_PUZZLE_GAME_CURRENT_LEVEL = "TIMOJI_PUZZLE_GAME_CURRENT_LEVEL";
        public const string TIMOJI_PUZZLE_GAME_MAX_LEVEL = "TIMOJI_PUZZLE_GAME_MAX_LEVEL";
        public const string TIMOJI_IS_SHOW_PLAYGROUND_UNLOCK_VIEW = "TIMOJI_IS_SHOW_PLAYGROUND_UNLOCK_VIEW";
        public const string TIMOJI_LAST_TIME_ENTER_PLAYGROUND = "TIMOJI_LAST_TIME_ENTER_PLAYGROUND";
        public const string TIMOJI_ZUMA_PlAY_TIMES = "TIMOJI_ZUMA_PlAY_TIMES";
        public const string TIMOJI_KLOTSKI_PLAY_TIMES = "TIMOJI_KLOTSKI_PLAY_TIMES";
        public const string TIMOJI_WATERMELON_PLAY_TIMES = "TIMOJI_WATERMELON_PLAY_TIMES";
        public const string TIMOJI_WATERMELON_BEST_RECORD = "TIMOJI_WATERMELON_BEST_RECORD";

        public int CurrentLevel;
        public int MaxUnlockLevel;
        public bool CurrentLevelFinished;
        /// <summary>
        /// The whole map is saved and loaded as a single value under one key, rather than as one
        /// entry per level.
        /// </summary>
        public Dictionary<int, int> LevelStars;
        public int TutorialStep;
        public bool NewEmojiPackageRedDotNotice;
        public int TripleTilesRemovedCount;
        public int PuzzleGameCurrentLevel;
        public int PuzzleGameMaxLevel;
        public bool IsShowPlaygroundUnlockView;
        public DateTime LastTimeEnterPlayGround;
        public int ZumaPlayTimes;
        public int KlotskiPlayTimes;
        public int WatermelonPlayTimes;
        public int WatermelonBestScore;

        /// <summary>
        /// Fills every field from storage. Until this runs, the fields hold language defaults, such
        /// as 0, false and a null LevelStars.
        /// </summary>
        public void Init()
        {
            this.Load();
        }

        /// <summary>
        /// Writes fifteen values, one per field, each through its own helper lookup. Adding a field
        /// means adding a key constant, a line here and a matching line in Load.
        /// </summary>
        public override void Save()
        {
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<int>(TIMOJI_USER_CURRENT_LEVEL, this.CurrentLevel);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<int>(TIMOJI_USER_MAX_UNLOCK_LEVEL, this.MaxUnlockLevel);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<bool>(TIMOJI_USER_CURRENT_LEVEL_FINISHED, this.CurrentLevelFinished);
            // The entire dictionary is stored at once. Any entry added since the last Save exists
            // only in memory until this runs.
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<Dictionary<int, int>>(TIMOJI_USER_LEVEL_STARS, this.LevelStars);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<int>(TIMOJI_USER_LEVEL_TUTORIAL_STEP, this.TutorialStep);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<bool>(TIMOJI_USER_RED_DOT, this.NewEmojiPackageRedDotNotice);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<int>(TIMOJI_TRIPLE_TILES_REMOVED_COUNT, this.TripleTilesRemovedCount);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<int>(TIMOJI_PUZZLE_GAME_CURRENT_LEVEL, this.PuzzleGameCurrentLevel);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<int>(TIMOJI_PUZZLE_GAME_MAX_LEVEL, this.PuzzleGameMaxLevel);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<bool>(TIMOJI_IS_SHOW_PLAYGROUND_UNLOCK_VIEW, this.IsShowPlaygroundUnlockView);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<DateTime>(TIMOJI_LAST_TIME_ENTER_PLAYGROUND, this.LastTimeEnterPlayGround);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<int>(TIMOJI_ZUMA_PlAY_TIMES, this.ZumaPlayTimes);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<int>(TIMOJI_KLOTSKI_PLAY_TIMES, this.KlotskiPlayTimes);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<int>(TIMOJI_WATERMELON_PLAY_TIMES, this.WatermelonPlayTimes);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<int>(TIMOJI_WATERMELON_BEST_RECORD, this.WatermelonBestScore);
        }

        /// <summary>
        /// Fallbacks for a fresh store: CurrentLevel 1, MaxUnlockLevel 1, CurrentLevelFinished
        /// true, TutorialStep 1, both puzzle levels 1, and the three play-time counters 4 each. The
        /// remaining counters fall back to 0 or false.
        /// </summary>
        protected override void Load()
        {
            CurrentLevel = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<int>(TIMOJI_USER_CURRENT_LEVEL, 1);
            MaxUnlockLevel = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<int>(TIMOJI_USER_MAX_UNLOCK_LEVEL, 1);
            CurrentLevelFinished = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<bool>(TIMOJI_USER_CURRENT_LEVEL_FINISHED, true);
            // The type argument is inferred from the fallback, Dictionary<int, int>, which matches
            // the type used in Save.
            LevelStars = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load(TIMOJI_USER_LEVEL_STARS, new Dictionary<int, int>() { });
            TutorialStep = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<int>(TIMOJI_USER_LEVEL_TUTORIAL_STEP, 1);
            NewEmojiPackageRedDotNotice = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<bool>(TIMOJI_USER_RED_DOT, false);
            TripleTilesRemovedCount = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<int>(TIMOJI_TRIPLE_TILES_REMOVED_COUNT, 0);
            PuzzleGameCurrentLevel = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<int>(TIMOJI_PUZZLE_GAME_CURRENT_LEVEL, 1);
            PuzzleGameMaxLevel = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<int>(TIMOJI_PUZZLE_GAME_MAX_LEVEL, 1);
            IsShowPlaygroundUnlockView = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<bool>(TIMOJI_IS_SHOW_PLAYGROUND_UNLOCK_VIEW, false);
            // DateTime.Today is evaluated on each Load, so this fallback is midnight of the local
            // date at load time rather than a constant. A store without this key can therefore
            // produce different values on different days until Save writes one.
            LastTimeEnterPlayGround = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<DateTime>(TIMOJI_LAST_TIME_ENTER_PLAYGROUND, DateTime.Today);
            ZumaPlayTimes = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<int>(TIMOJI_ZUMA_PlAY_TIMES, 4);
            KlotskiPlayTimes = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<int>(TIMOJI_KLOTSKI_PLAY_TIMES, 4);
            WatermelonPlayTimes = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<int>(TIMOJI_WATERMELON_PLAY_TIMES, 4);
            WatermelonBestScore = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<int>(TIMOJI_WATERMELON_BEST_RECORD, 0);
        }
    }
}
