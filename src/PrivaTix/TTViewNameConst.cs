/*
 * Holds the resource paths, in folder/prefab form, that name each view in calls to
 * TTWindowController such as ShowNormalView, ShowPopupView and CloseView. The views here close
 * themselves by passing their own constant, for example the pause view closes with TT_PAUSE_VIEW
 * and the toast with TT_TOAST. The fields are plain static strings rather than const, so each use
 * reads the field's value at run time.
 */
namespace PrivaTix
{
	public class TTViewNameConst
	{
		public static string TT_HOME_VIEW = "HomeView/TTHomeView";
		public static string TT_RESULT_VIEW = "ResultView/TTResultView";
		public static string TT_LEVEL_VIEW = "LevelView/TTLevelView";
		public static string TT_SETTING_VIEW = "SettingView/TTSettingView";
		public static string TT_PAUSE_VIEW = "PauseView/TTPauseView";

		/// <summary>
		/// The failed and finish views share the FinishView folder.
		/// </summary>
		public static string TT_LEVEL_FAILED_VIEW = "FinishView/TTLevelFailedView";
		public static string TT_LEVEL_FINISH_VIEW = "FinishView/TTLevelFinishView";


		public static string TT_STORE_VIEW = "StoreView/TTStoreView";
		public static string TT_VIDEO_VIEW = "VideoView/TTVideoView";

		/// <summary>
		/// Toast closes itself with this path once its fade finishes.
		/// </summary>
		public static string TT_TOAST = "Widgets/Toast";
		public static string TT_TUTORIAL_VIEW = "TutorialView/TTTutorialView";
		public static string TT_TOPIC_VIEW = "TopicView/TTTopicView";

		public static string TT_EMOJI_PACKAGE_VIEW = "EmojiPackageView/TTEmojiPackageView";

		public static string TT_EMOJI_PACKAGE_UNLOCK_VIEW = "EmojiPackageView/TTEmojiPackageUnlockView";
		/// <summary>
		/// Nested one level deeper than the other views, inside the TopicView folder.
		/// </summary>
		public static string TT_UNLOCK_TOPIC_VIEW = "TopicView/UnlockTopicView/TTUnlockTopicView";

		public static string TT_VIDEO_COIN_VIEW = "VideoCoinView/TTVideoCoinView";
		public static string TT_START_GAME_VIEW = "StartGameView/TTStartGameView";

		public static string TT_UNLOCK_STACK_SPACE_VIEW = "UnlockStackSpaceView/TTUnlockStackSpaceView";

		public static string TT_PIGGY_BANK_VIEW = "PiggyBankView/TTPiggyBankView";
		public static string TT_ROULETTE_VIEW = "RouletteView/TTRouletteView";

		public static string TT_UNLOCK_EMOJI_PACKAGE_VIEW = "UnlockEmojiPackageView/TTUnlockEmojiPackageView";

		/// <summary>
		/// The three daily bonus views share the DailyBonus folder.
		/// </summary>
		public static string TT_DAILY_BONUS_VIEW = "DailyBonus/TTDailyBonusView";
		public static string TT_GET_DAILY_BONUS_VIEW = "DailyBonus/TTGetDailyBonusView";
		public static string TT_DAILY_TOPIC_BONUS_VIEW = "DailyBonus/TTDailyTopicBonusView";


		public static string TT_EMOJI_PUZZLE_VIEW = "EmojiPuzzleView/TTEmojiPuzzleView";
		public static string TT_PLAYGROUND_VIEW = "PlaygroundView/TTPlaygroundView";

		public static string TT_ZUMA_VIEW = "ZumaView/TTZumaView";

		public static string TT_REWARD_COIN_VIEW = "RewardCoinView/TTRewardCoinView";
		public static string TT_TINY_GAME_PAUSE_VIEW = "TinyGamePauseView/TTTinyGamePauseView";


		public static string TT_KLOTSKI_VIEW = "KlotskiView/TTKlotskiView";
		public static string TT_PLAYGROUND_UNLOCK_VIEW = "PlaygroundUnlockView/TTPlaygroundUnlockView";

		public static string TT_WATERMELON_GAME_VIEW = "WatermelonGameView/TTWatermelonGameView";
		/// <summary>
		/// The game and reward views share the WatermelonGameView folder, while the continue view
		/// has its own.
		/// </summary>
		public static string TT_WATERMELON_REWARD_VIEW = "WatermelonGameView/TTWatermelonRewardView";

		public static string TT_WATERMELON_GAME_CONTINUE_VIEW = "WatermelonGameContinueView/TTWatermelonGameContinueView";
	}
}
