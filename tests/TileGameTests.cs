using System.Collections.Generic;
using System.Linq;
using BrameTo;
using PrivaTix;
using UnityEngine;
using Xunit;

public class TileGameTests
{
    private static TTUserDataController Data => Singleton<TTUserDataController>.Instance;

    // The stack bar sits at y = -600 on the game canvas; the board is above it.
    private static List<TTEmojiTile> Board() =>
        GameObject.Find("mTilesGameCanvas").GetComponentsInChildren<TTEmojiTile>()
            .Where(t => t.transform.localPosition.y > -500).ToList();

    private static List<TTEmojiTile> Stack() =>
        GameObject.Find("mTilesGameCanvas").GetComponentsInChildren<TTEmojiTile>()
            .Where(t => t.transform.localPosition.y <= -500).OrderBy(t => t.transform.localPosition.x).ToList();

    private static List<TTEmojiTile> Uncovered() => Board().Where(t => !t.GetImgMask().gameObject.activeSelf).ToList();

    private static void Tap(TTEmojiTile tile)
    {
        tile.SendMessage("OnMouseUpAsButton");
        TestGame.Run(1f);
    }

    private static GameObject Find(string name) => GameObject.Find(name);

    // Presses a button on the game canvas, and lets a frame pass.
    private static void PressInGame(string name)
    {
        Find(name).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        TestGame.Run(0.1f);
    }

    // A fresh start at that level (tutorials done unless a step is given), the level started from Home.
    private static void PlayLevel(int level, int coins = 0, int tutorialStep = 5)
    {
        TestGame.Start();
        Data.UserLevelData.MaxUnlockLevel = level;
        Data.UserLevelData.CurrentLevel = level;
        Data.UserLevelData.TutorialStep = tutorialStep;
        Data.UserBackPackData.UserCoin = coins;
        Data.SaveData();
        TestGame.Restart();
        PlayFromHome();
    }

    // Home's Play, then Start on the start-game view.
    private static void PlayFromHome()
    {
        TestGame.Press(TestGame.View(TTViewNameConst.TT_HOME_VIEW), "mStartGameButton");
        TestGame.Run(1.5f);
        TestGame.Press(TestGame.View(TTViewNameConst.TT_START_GAME_VIEW), "mStartGameButton");
        TestGame.Run(3f);
    }

    // Taps tiles of kinds that the stack holds fewer than two of, until the stack holds that many
    // tiles or the level fails; it stops when every open kind already has two in the stack.
    private static void Lose(int tiles = 8)
    {
        for (int i = 0; i < 50 && Stack().Count < tiles && TestGame.View(TTViewNameConst.TT_LEVEL_FAILED_VIEW) == null; i++)
        {
            var names = Stack().Select(t => t.GetName()).ToList();
            var tile = Uncovered().FirstOrDefault(t => names.Count(n => n == t.GetName()) < 2);
            if (tile == null) break;
            Tap(tile);
        }
        TestGame.Run(1f);
    }

    // Level 3 (four kinds) played until it fails; a deal that leaves no way to fail is played again.
    private static GameObject PlayAndLose()
    {
        for (int attempt = 0; attempt < 10; attempt++)
        {
            PlayLevel(3);
            Lose();
            var failed = TestGame.View(TTViewNameConst.TT_LEVEL_FAILED_VIEW);
            if (failed != null) return failed;
        }
        return null;
    }

    // Play deals the level's JSON into layers that fly in; then the uncovered tiles can be tapped.
    [Fact]
    public void PlayDealsTheLevelFromHome()
    {
        TestGame.Start();
        PlayFromHome();

        Assert.Null(TestGame.View(TTViewNameConst.TT_HOME_VIEW));
        var level = TTLevelConfig.LoadFromJson("Level_1");
        Assert.Equal(level.amounts.Sum(a => a.count), Board().Count);
        Assert.NotEmpty(Uncovered());
        Assert.True(Uncovered().Count < Board().Count);
        Assert.Equal("LevelNum1", Find("mGameLevelName").GetComponent<TMPro.TextMeshProUGUI>().text);
    }

    // One item per viewable level, locked beyond the highest unlocked; only unlocked ones start.
    [Fact]
    public void LevelListStartsOnlyUnlockedLevels()
    {
        TestGame.Start();
        Data.UserLevelData.MaxUnlockLevel = 2;
        Data.UserLevelData.LevelStars[1] = 2;
        TestGame.Press(TestGame.View(TTViewNameConst.TT_HOME_VIEW), "mGameLevelSelectButton");
        TestGame.Run(0.5f);

        var list = TestGame.View(TTViewNameConst.TT_LEVEL_VIEW);
        var items = list.transform.Find("mScrollRect/Viewport/Content").GetComponentsInChildren<TTLevel>();
        Assert.Equal(Singleton<TTLevelController>.Instance.GetLevelSummary().TotalViewableCount, items.Length);
        Assert.True(items[0].transform.Find("mStar2").gameObject.activeSelf);
        Assert.False(items[0].transform.Find("mStar3").gameObject.activeSelf);
        Assert.True(items[2].transform.Find("mLock").gameObject.activeSelf);
        Assert.Equal("2/3000", TestGame.Text(list, "mStarProgress/StarText"));

        TestGame.Press(items[2].gameObject, "mButton");
        TestGame.Run(0.5f);
        Assert.NotNull(TestGame.View(TTViewNameConst.TT_LEVEL_VIEW));

        TestGame.Press(items[1].gameObject, "mButton");
        TestGame.Run(3f);
        Assert.Null(TestGame.View(TTViewNameConst.TT_LEVEL_VIEW));
        Assert.Equal(2, Data.UserLevelData.CurrentLevel);
        Assert.Equal(TTLevelConfig.LoadFromJson("Level_2").amounts.Sum(a => a.count), Board().Count);
    }

    // Only uncovered tiles move; a tile lands next to its like; three alike vanish.
    [Fact]
    public void TappedTilesGroupInTheStackAndTriplesVanish()
    {
        PlayLevel(2);
        Tap(Board().First(t => t.GetImgMask().gameObject.activeSelf));
        Assert.Empty(Stack());

        int tiles = Board().Count;
        while (Data.UserLevelData.TripleTilesRemovedCount == 0)
        {
            var names = Stack().Select(t => t.GetName()).ToList();
            var tile = Uncovered().OrderBy(t => names.Contains(t.GetName()) ? 0 : 1).ThenBy(t => t.GetName() == names.LastOrDefault() ? 1 : 0).First();
            Tap(tile);
            names = Stack().Select(t => t.GetName()).ToList();
            Assert.Equal(names.Distinct().SelectMany(n => names.Where(m => m == n)), names);
        }
        Assert.All(Stack().GroupBy(t => t.GetName()), g => Assert.True(g.Count() < 3));
        Assert.Equal(tiles - 3 - Stack().Count, Board().Count);
    }

    // An empty board and stack open the finish view; the level and the highest level go up and are saved.
    [Fact]
    public void WinningOpensTheFinishViewAndSavesTheNextLevel()
    {
        TestGame.Start();
        PlayFromHome();
        TestGame.Press(TestGame.View(TTViewNameConst.TT_TUTORIAL_VIEW), "mCloseButton");
        TestGame.Run(0.5f);
        MetaGameTests.PlayTriples();

        var finish = TestGame.View(TTViewNameConst.TT_LEVEL_FINISH_VIEW);
        Assert.NotNull(finish);
        Assert.Equal("LevelNum1", TestGame.Text(finish, "mLevelText"));
        Assert.True(finish.transform.Find("mStar3").gameObject.activeSelf);
        Assert.Equal(3, Data.UserLevelData.LevelStars[1]);

        TestGame.Press(finish, "mVideoButton");
        TestGame.Run(0.1f);
        Assert.Equal(100, Data.UserBackPackData.UserCoin);

        TestGame.Restart();
        Assert.Equal(2, Data.UserLevelData.CurrentLevel);
        Assert.Equal(2, Data.UserLevelData.MaxUnlockLevel);
        Assert.Equal(100, Data.UserBackPackData.UserCoin);
        Assert.Equal("LevelNum2", TestGame.Text(TestGame.View(TTViewNameConst.TT_HOME_VIEW), "mGameLevelText"));
    }

    // The finish view's Continue goes on to the next level (level 7 deals Level_2, as the
    // five level files cycle), Restart plays the level again and Home leaves it.
    [Fact]
    public void FinishViewContinuesRestartsAndGoesHome()
    {
        PlayLevel(6);
        MetaGameTests.PlayTriples();
        TestGame.Press(TestGame.View(TTViewNameConst.TT_LEVEL_FINISH_VIEW), "mContinueButton");
        TestGame.Run(1.5f);
        TestGame.Press(TestGame.View(TTViewNameConst.TT_START_GAME_VIEW), "mStartGameButton");
        TestGame.Run(3f);
        Assert.Equal(7, Data.UserLevelData.CurrentLevel);
        Assert.Equal(TTLevelConfig.LoadFromJson("Level_2").amounts.Sum(a => a.count), Board().Count);

        MetaGameTests.PlayTriples();
        TestGame.Press(TestGame.View(TTViewNameConst.TT_LEVEL_FINISH_VIEW), "mRestartButton");
        TestGame.Run(1.5f);
        Assert.NotNull(TestGame.View(TTViewNameConst.TT_START_GAME_VIEW));
        Assert.Equal(7, Data.UserLevelData.CurrentLevel);

        TestGame.Press(TestGame.View(TTViewNameConst.TT_START_GAME_VIEW), "mStartGameButton");
        TestGame.Run(3f);
        MetaGameTests.PlayTriples();
        TestGame.Press(TestGame.View(TTViewNameConst.TT_LEVEL_FINISH_VIEW), "mHomeButton");
        TestGame.Run(0.5f);
        Assert.NotNull(TestGame.View(TTViewNameConst.TT_HOME_VIEW));
    }

    // A full stack without a triple opens the failed view, with only the revive for 3 s, then
    // Close and Restart too; revive sends three tiles back.
    [Fact]
    public void FullStackFailsAndAVideoRevives()
    {
        var failed = PlayAndLose();
        Assert.NotNull(failed);
        Assert.Equal("0.00%", TestGame.Text(failed, "mProgressText"));
        Assert.Equal(7, Stack().Count);
        string[] buttons = { "mRetryButton", "mCloseButton", "mRestartButton" };
        Assert.Equal(new[] { true, false, false }, buttons.Select(b => MetaGameTests.Active(failed, b)));
        TestGame.Run(2.5f);
        Assert.Equal(new[] { true, true, true }, buttons.Select(b => MetaGameTests.Active(failed, b)));

        TestGame.Press(failed, "mRetryButton");
        TestGame.Run(3f);
        Assert.Null(TestGame.View(TTViewNameConst.TT_LEVEL_FAILED_VIEW));
        Assert.Equal(4, Stack().Count);
        Assert.NotEmpty(Uncovered());
    }

    // Close restarts the level and goes Home; Restart goes to the start-game view.
    [Fact]
    public void FailedViewClosesToHomeAndRestarts()
    {
        PlayAndLose();
        TestGame.Run(3f);
        TestGame.Press(TestGame.View(TTViewNameConst.TT_LEVEL_FAILED_VIEW), "mCloseButton");
        TestGame.Run(3f);
        Assert.NotNull(TestGame.View(TTViewNameConst.TT_HOME_VIEW));
        Assert.Empty(Stack());
        Assert.Equal(TTLevelConfig.LoadFromJson("Level_3").amounts.Sum(a => a.count), Board().Count);

        PlayAndLose();
        TestGame.Run(3f);
        TestGame.Press(TestGame.View(TTViewNameConst.TT_LEVEL_FAILED_VIEW), "mRestartButton");
        TestGame.Run(0.5f);
        Assert.NotNull(TestGame.View(TTViewNameConst.TT_START_GAME_VIEW));
        Assert.Empty(Stack());
    }

    // From level 5 a hint sends three matching tiles to the stack; at 0 the store opens.
    [Fact]
    public void HintSendsThreeMatchingTilesAndOpensTheStoreWhenUsedUp()
    {
        PlayLevel(4);
        PressInGame("HintButton");
        Assert.Equal("UnlockAtLevel_5", TestGame.ToastText());

        PlayLevel(5);
        int tiles = Board().Count;
        PressInGame("HintButton");
        TestGame.Run(1.5f);
        Assert.Equal(tiles - 3, Board().Count);
        Assert.Empty(Stack());
        Assert.Equal(4, Data.UserBackPackData.ItemHintCount);

        Data.UserBackPackData.ItemHintCount = 0;
        PressInGame("HintButton");
        Assert.NotNull(TestGame.View(TTViewNameConst.TT_STORE_VIEW));
    }

    // Recall sends the stack's last tile back to its place; an empty stack toasts.
    [Fact]
    public void RecallReturnsTheLastTileToItsPlace()
    {
        PlayLevel(3);
        PressInGame("RecallButton");
        Assert.Equal("无可逆操作", TestGame.ToastText());

        var tile = Uncovered()[0];
        var place = tile.transform.localPosition;
        Tap(tile);
        PressInGame("RecallButton");
        TestGame.Run(1f);
        Assert.Empty(Stack());
        Assert.Equal(place, tile.transform.localPosition);
        Assert.Contains(tile, Uncovered());
        Assert.Equal(4, Data.UserBackPackData.ItemRecallCount);
    }

    // From level 7 refresh reshuffles the remaining board tiles.
    [Fact]
    public void RefreshReshufflesTheBoard()
    {
        PlayLevel(8);
        var before = Board().Select(t => t.GetName() + t.transform.localPosition).ToList();
        PressInGame("RefreshButton");
        TestGame.Run(3f);
        var after = Board().Select(t => t.GetName() + t.transform.localPosition).ToList();
        Assert.Equal(before.Count, after.Count);
        Assert.NotEqual(before.OrderBy(s => s), after.OrderBy(s => s));
        Assert.Equal(4, Data.UserBackPackData.ItemRefreshCount);
    }

    // The eighth slot, bought for 300 coins, lets the stack hold 8; too few coins toasts.
    [Fact]
    public void EighthSlotBoughtWithCoinsHoldsAnEighthTile()
    {
        PlayLevel(3, coins: 299);
        var unlock = Find("UnlockNewPlaceButton");
        PressInGame("UnlockNewPlaceButton");
        TestGame.Press(TestGame.View(TTViewNameConst.TT_UNLOCK_STACK_SPACE_VIEW), "mPurchaseButton");
        TestGame.Run(0.1f);
        Assert.Equal("金币不足", TestGame.ToastText());
        Assert.False(Data.UserSettingData.IsStackSpaceUnlock);

        Data.UserBackPackData.UserCoin = 300;
        TestGame.Press(TestGame.View(TTViewNameConst.TT_UNLOCK_STACK_SPACE_VIEW), "mPurchaseButton");
        TestGame.Run(0.5f);
        Assert.True(Data.UserSettingData.IsStackSpaceUnlock);
        Assert.Equal(0, Data.UserBackPackData.UserCoin);
        Assert.False(unlock.activeSelf);

        // A deal whose open tiles run out of kinds before eight is dealt again and the slot bought again.
        Lose();
        for (int attempt = 0; attempt < 10 && Stack().Count < 8; attempt++)
        {
            PlayLevel(3, coins: 300);
            PressInGame("UnlockNewPlaceButton");
            TestGame.Press(TestGame.View(TTViewNameConst.TT_UNLOCK_STACK_SPACE_VIEW), "mPurchaseButton");
            TestGame.Run(0.5f);
            Lose();
        }
        Assert.Equal(8, Stack().Count);
    }

    // The start-game view's video unlocks the slot (5 a day); Home locks it again.
    [Fact]
    public void EighthSlotByVideoLastsUntilHome()
    {
        TestGame.Start();
        TestGame.Press(TestGame.View(TTViewNameConst.TT_HOME_VIEW), "mStartGameButton");
        TestGame.Run(1.5f);
        var start = TestGame.View(TTViewNameConst.TT_START_GAME_VIEW);
        Assert.Equal("5", TestGame.Text(start, "mVideoTimes"));
        TestGame.Press(start, "mUnlockStackSpaceButton");
        TestGame.Run(3f);
        Assert.True(Data.UserSettingData.IsStackSpaceUnlock);
        Assert.Equal(4, Data.UserSettingData.UnlockStackSpaceLeftTimes);
        Assert.NotEmpty(Board());

        TTWindowController.ShowNormalView(TTViewNameConst.TT_HOME_VIEW);
        TestGame.Run(0.5f);
        Assert.False(Data.UserSettingData.IsStackSpaceUnlock);
        Assert.True(Find("UnlockNewPlaceButton").activeSelf);
    }

    // The pause view stops the clock; continue goes on, video pays, home leaves the level.
    [Fact]
    public void PauseStopsTheClockAndItsButtonsWork()
    {
        PlayLevel(2);
        MetaGameTests.PlayTriples(1);
        Assert.False(Singleton<TTLevelController>.Instance.IsGamePaused());

        PressInGame("mPauseButton");
        var pause = TestGame.View(TTViewNameConst.TT_PAUSE_VIEW);
        Assert.Equal("LevelNum2", TestGame.Text(pause, "mLevelTxt"));
        float fill = Find("mProgressImg").GetComponent<UnityEngine.UI.Image>().fillAmount;
        TestGame.Run(5f);
        Assert.Equal(fill, Find("mProgressImg").GetComponent<UnityEngine.UI.Image>().fillAmount);

        TestGame.Press(pause, "mVideoButton");
        TestGame.Run(0.1f);
        Assert.Equal(100, Data.UserBackPackData.UserCoin);

        TestGame.Press(pause, "mContinueButton");
        TestGame.Run(1f);
        Assert.Null(TestGame.View(TTViewNameConst.TT_PAUSE_VIEW));
        Assert.True(Find("mProgressImg").GetComponent<UnityEngine.UI.Image>().fillAmount < fill);

        PressInGame("mPauseButton");
        TestGame.Press(TestGame.View(TTViewNameConst.TT_PAUSE_VIEW), "mRestartButton");
        TestGame.Run(1.5f);
        Assert.NotNull(TestGame.View(TTViewNameConst.TT_START_GAME_VIEW));
        TestGame.Press(TestGame.View(TTViewNameConst.TT_START_GAME_VIEW), "mStartGameButton");
        TestGame.Run(3f);

        PressInGame("mPauseButton");
        TestGame.Press(TestGame.View(TTViewNameConst.TT_PAUSE_VIEW), "mHomeButton");
        TestGame.Run(0.5f);
        Assert.NotNull(TestGame.View(TTViewNameConst.TT_HOME_VIEW));
        Assert.Empty(Board());
    }

    // Levels 1, 3, 5 and 7 open the tutorial, which plays its demo on the guide levels;
    // closing it advances the saved step.
    [Fact]
    public void TutorialPlaysAtItsLevelsAndAdvancesTheStep()
    {
        foreach (var (level, step) in new[] { (1, 1), (3, 2), (5, 3), (7, 4) })
        {
            PlayLevel(level, tutorialStep: step);

            var tutorial = TestGame.View(TTViewNameConst.TT_TUTORIAL_VIEW);
            Assert.NotNull(tutorial);
            Assert.NotEmpty(tutorial.transform.Find("mTilesCanvas").GetComponentsInChildren<TTEmojiTile>());
            TestGame.Run(10f);
            Assert.Empty(Engine.Errors);

            TestGame.Press(tutorial, "mCloseButton");
            TestGame.Run(0.5f);
            Assert.Null(TestGame.View(TTViewNameConst.TT_TUTORIAL_VIEW));
            Assert.Equal(step + 1, Data.UserLevelData.TutorialStep);
        }
    }

    // The clock starts at the first triple, runs down, and the stars follow the time left.
    [Fact]
    public void ClockRunsFromTheFirstTripleAndSetsTheStars()
    {
        PlayLevel(2);
        var status = Find("mGameStatus").GetComponent<PrivaTix.GameView.GameStatus>();
        TestGame.Run(5f);
        Assert.Equal(3, status.GetStarCount());
        MetaGameTests.PlayTriples(1);

        TestGame.Run(25f);
        Assert.Equal(2, status.GetStarCount());
        Assert.True(status.transform.Find("mStar2").gameObject.activeSelf);
        Assert.False(status.transform.Find("mStar3").gameObject.activeSelf);
        TestGame.Run(60f);
        Assert.Equal(0, status.GetStarCount());
        MetaGameTests.PlayTriples();
        Assert.Equal(1, Data.UserLevelData.LevelStars[2]);
    }
}
