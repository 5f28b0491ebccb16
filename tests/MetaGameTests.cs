// Home and the economy and the ads, each played from a fresh start.
using System.Collections.Generic;
using System.Linq;
using AnyThinkAds.Api;
using BrameTo;
using BranoLio;
using PrivaTix;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MetaGameTests
{
    internal static TTUserDataController Data => Singleton<TTUserDataController>.Instance;

    internal static GameObject Home() => TestGame.View(TTViewNameConst.TT_HOME_VIEW);

    internal static bool Active(GameObject root, string path) => root.transform.Find(path).gameObject.activeSelf;

    internal static string Sprite(GameObject root, string path) => root.transform.Find(path).GetComponent<Image>().sprite?.name;

    // The wallpaper behind the game (PrivaTixManager's background).
    internal static string GameBackground() => TestGame.Get<Image>("mGameBgImage").sprite?.name;

    // Presses a Home button and lets the view it opens start.
    internal static GameObject Open(string homeButton, string viewName)
    {
        TestGame.Press(Home(), homeButton);
        TestGame.Run(0.1f);
        return TestGame.View(viewName);
    }

    // Presses a button and lets what it does (a video's reward comes a frame later) happen.
    internal static void Tap(GameObject root, string path)
    {
        TestGame.Press(root, path);
        TestGame.Run(0.1f);
    }

    // The saved last claim moved a day back, as if it had been made yesterday.
    internal static void ClaimedADayAgo()
    {
        Data.UserDailyData.LastCheckTime -= TimeUtils.DayInSeconds;
        Data.SaveData();
    }

    // A fresh start that has reached this level (tutorials done), on Home.
    internal static void AtLevel(int level)
    {
        TestGame.Start();
        Data.UserLevelData.MaxUnlockLevel = level;
        Data.UserLevelData.CurrentLevel = level;
        Data.UserLevelData.TutorialStep = 5;
        Data.SaveData();
        TestGame.Restart();
        var daily = TestGame.View(TTViewNameConst.TT_DAILY_BONUS_VIEW);
        if (daily) Tap(daily, "CloseButton");
    }

    // Play on Home, then Start on the start-game view: the level is dealt.
    internal static void Play()
    {
        TestGame.Press(Home(), "mStartGameButton");
        TestGame.Run(1.5f);
        TestGame.Press(TestGame.View(TTViewNameConst.TT_START_GAME_VIEW), "mStartGameButton");
        TestGame.Run(3f);
    }

    internal static GameObject Pause()
    {
        TestGame.Get<Button>("mPauseButton").onClick.Invoke();
        TestGame.Run(0.1f);
        return TestGame.View(TTViewNameConst.TT_PAUSE_VIEW);
    }

    // The tiles on the board, and those in the stack bar (which sits at y = -600).
    internal static List<TTEmojiTile> Tiles(bool inStack) =>
        GameObject.Find("mTilesGameCanvas").GetComponentsInChildren<TTEmojiTile>()
            .Where(t => t.transform.localPosition.y <= -500 == inStack).ToList();

    // Taps uncovered tiles, one that completes a triple first, until that many triples have gone
    // (or, with none given, until the board is empty); from level 5, when the stack fills up with
    // no triple in sight, the hint booster sends a triple to it. A lost deal is played again
    // from the failed view's Restart, as a player would.
    internal static void PlayTriples(int triples = int.MaxValue)
    {
        long goal = (long)Data.UserLevelData.TripleTilesRemovedCount + triples;
        for (int i = 0; i < 400 && Data.UserLevelData.TripleTilesRemovedCount < goal && Tiles(false).Count > 0; i++)
        {
            var failed = TestGame.View(TTViewNameConst.TT_LEVEL_FAILED_VIEW);
            if (failed)
            {
                TestGame.Run(3f);
                TestGame.Press(failed, "mRestartButton");
                TestGame.Run(1.5f);
                TestGame.Press(TestGame.View(TTViewNameConst.TT_START_GAME_VIEW), "mStartGameButton");
                TestGame.Run(3f);
                continue;
            }
            var stack = Tiles(true).Select(t => t.GetName()).ToList();
            var open = Tiles(false).Where(t => !t.GetImgMask().gameObject.activeSelf).ToList();
            int InStack(TTEmojiTile t) => stack.Count(n => n == t.GetName());
            var triple = open.Where(t => InStack(t) + open.Count(o => o.GetName() == t.GetName()) >= 3).OrderByDescending(InStack).FirstOrDefault();
            if (triple == null && stack.Count >= 5 && Data.UserLevelData.CurrentLevel >= 5 && Data.UserBackPackData.ItemHintCount > 0)
                TestGame.Get<Button>("HintButton").onClick.Invoke();
            else
                (triple ?? open.OrderByDescending(InStack).First()).SendMessage("OnMouseUpAsButton");
            TestGame.Run(0.6f);
        }
        TestGame.Run(1f);
    }

    // The check-in marks today; a claim pays today's coins once; the next day's bonus opens by
    // itself at the start and pays double for a video.
    [Fact]
    public void DailyBonusPaysOnceADayAndOpensByItselfTheNextDay()
    {
        TestGame.Start();
        var daily = Open("mDailyBonusButton", TTViewNameConst.TT_DAILY_BONUS_VIEW);
        Assert.True(Active(daily, "DayOneItem/ItemCurrentBg"));
        Assert.False(Active(daily, "DayTwoItem/ItemCurrentBg"));

        Tap(daily, "GetBonusBtn");
        var claim = TestGame.View(TTViewNameConst.TT_GET_DAILY_BONUS_VIEW);
        Assert.Equal("50", TestGame.Text(claim, "CoinsText"));
        TestGame.Run(2.5f);
        Tap(claim, "SingleClaimButton");
        Assert.Null(TestGame.View(TTViewNameConst.TT_GET_DAILY_BONUS_VIEW));
        Assert.Equal("50", TestGame.Text(Home(), "Bg/Content/balanceButton/balance_text"));
        Assert.True(Active(daily, "DayOneItem/ItemAlreadyGotBg"));
        Assert.False(Active(daily, "GetBonusBtn"));
        Assert.True(Active(daily, "AlreadyGotBonusText"));

        ClaimedADayAgo();
        TestGame.Restart();
        daily = TestGame.View(TTViewNameConst.TT_DAILY_BONUS_VIEW);
        Assert.NotNull(daily);
        Assert.True(Active(daily, "DayTwoItem/ItemCurrentBg"));
        Tap(daily, "GetBonusBtn");
        Tap(TestGame.View(TTViewNameConst.TT_GET_DAILY_BONUS_VIEW), "DoubleClaimButton");
        Assert.Equal("170", TestGame.Text(Home(), "Bg/Content/balanceButton/balance_text"));
        Assert.Empty(Engine.Errors);
    }

    // The store sells recall, hint and refresh for 100 coins each; its video pays 100 coins.
    [Fact]
    public void StoreSellsBoostersForCoinsAndPaysCoinsForAVideo()
    {
        TestGame.Start();
        var store = Open("Bg/Content/balanceButton", TTViewNameConst.TT_STORE_VIEW);
        for (int i = 0; i < 3; i++) Tap(store, "mVideoCoinButton");
        Assert.Equal("300", TestGame.Text(store, "mUserCoinText"));

        Tap(store, "mBuyRecallButton");
        Tap(store, "mBuyHintButton");
        Tap(store, "mBuyRefreshButton");
        Assert.Equal("0", TestGame.Text(store, "mUserCoinText"));
        Assert.Equal("SuySucc", TestGame.ToastText());
        var pack = Data.UserBackPackData;
        Assert.Equal((6, 6, 6), (pack.ItemRecallCount, pack.ItemHintCount, pack.ItemRefreshCount));
        Assert.Empty(Engine.Errors);
    }

    // Each video in the video-coin view pays 100 coins, shown on Home.
    [Fact]
    public void VideoCoinViewPaysAHundredCoinsAVideo()
    {
        TestGame.Start();
        for (int i = 1; i <= 2; i++)
        {
            Tap(Open("mVideoCoinButton", TTViewNameConst.TT_VIDEO_COIN_VIEW), "mConfirmButton");
            Assert.Null(TestGame.View(TTViewNameConst.TT_VIDEO_COIN_VIEW));
            Assert.Equal((i * 100).ToString(), TestGame.Text(Home(), "Bg/Content/balanceButton/balance_text"));
        }
        Assert.Empty(Engine.Errors);
    }

    // The video view offers the booster that was asked for, and a video gives one of it.
    [Fact]
    public void VideoViewGivesTheBoosterAskedFor()
    {
        TestGame.Start();
        var pack = Data.UserBackPackData;
        var kinds = new (FreeBoostController.BoostType kind, string button, System.Func<int> count)[]
        {
            (FreeBoostController.BoostType.Hint, "mHintButton", () => pack.ItemHintCount),
            (FreeBoostController.BoostType.Recall, "mRecallButton", () => pack.ItemRecallCount),
            (FreeBoostController.BoostType.Refresh, "mRefreshButton", () => pack.ItemRefreshCount),
        };
        foreach (var (kind, button, count) in kinds)
        {
            MonoSingleton<FreeBoostController>.Instance.SetBoostWanted(kind);
            TTWindowController.ShowNormalView(TTViewNameConst.TT_VIDEO_VIEW);
            TestGame.Run(0.1f);
            var view = TestGame.View(TTViewNameConst.TT_VIDEO_VIEW);
            Assert.Equal(new[] { button }, kinds.Select(k => k.button).Where(b => Active(view, b)));

            Tap(view, button);
            Assert.Null(TestGame.View(TTViewNameConst.TT_VIDEO_VIEW));
            Assert.Equal(6, count());
        }
        Assert.Empty(Engine.Errors);
    }

    // A spin costs a video, turns the wheel for 5 s and pays the prize that stops under the
    // pointer at the top; spun on from where it stopped, every one of the six prizes is paid so.
    [Fact]
    public void RouletteSpinsPayThePrizeTheyStopOn()
    {
        TestGame.Start();
        var roulette = Open("mRouletteButton", TTViewNameConst.TT_ROULETTE_VIEW);
        var items = roulette.transform.Find("PauseMask/content/Roulette/mRouletteBg/Items").Cast<Transform>().ToList();
        Assert.Equal(6, items.Count);

        var paid = new HashSet<string>();
        for (int spin = 0; spin < 100 && paid.Count < 6; spin++)
        {
            var pack = Data.UserBackPackData;
            int coins = pack.UserCoin, hints = pack.ItemHintCount, recalls = pack.ItemRecallCount;
            TestGame.Press(roulette, "mVideoButton");
            TestGame.Run(5.5f);

            var prize = TestGame.Text(items.OrderByDescending(t => t.position.y).First().gameObject, "reward_text");
            int amount = int.Parse(prize.Substring(prize.IndexOf('×') + 1));
            bool boosters = prize.StartsWith("道具");
            Assert.Equal(boosters ? coins : coins + amount, pack.UserCoin);
            Assert.Equal(boosters ? (hints + 10, recalls + 10) : (hints, recalls), (pack.ItemHintCount, pack.ItemRecallCount));
            Assert.Equal(boosters ? "获得道具×10" : "获得" + amount + "金币", TestGame.ToastText());
            Assert.Equal(pack.UserCoin.ToString(), TestGame.Text(roulette, "mBalanceButton/balance_text"));
            paid.Add(prize);
        }
        Assert.Equal(6, paid.Count);
        Assert.Empty(Engine.Errors);
    }

    // Every fourth triple drops 35–49 coins into the bank, shown on its button in the level;
    // from 1000 coins, five videos let the bank pay out.
    [Fact]
    public void PiggyBankFillsFromTriplesAndPaysAfterFiveVideos()
    {
        AtLevel(2);
        Play();
        PlayTriples(4);
        int bank = Data.UserBackPackData.PiggyBankCoin;
        Assert.InRange(bank, 35, 49);
        Assert.Equal(bank.ToString(), TestGame.Text(GameObject.Find("PiggyBankButton"), "CoinCountText"));

        Data.UserBackPackData.PiggyBankCoin = 1000;
        TestGame.Get<Button>("PiggyBankButton").onClick.Invoke();
        TestGame.Run(0.1f);
        var piggy = TestGame.View(TTViewNameConst.TT_PIGGY_BANK_VIEW);
        for (int i = 0; i < 5; i++) Tap(piggy, "mVideoOrReceiveButton");
        Assert.Equal("5", TestGame.Text(piggy, "mCurPiggyCoinText"));
        Assert.True(Active(piggy, "mCanReceiveCurText"));

        int coins = Data.UserBackPackData.UserCoin;
        Tap(piggy, "mVideoOrReceiveButton");
        Assert.Equal(coins + 1000, Data.UserBackPackData.UserCoin);
        Assert.Equal("0", TestGame.Text(piggy, "mCurCoinText"));
        Assert.Equal("0", TestGame.Text(piggy, "mCurPiggyCoinText"));
        Assert.Empty(Engine.Errors);
    }

    // In the wallpaper list a locked wallpaper is bought for its coins and becomes the
    // background, an unlocked one is the background at once, a daily-bonus one sends to the bonus.
    [Fact]
    public void WallpapersAreBoughtPickedOrSentToTheDailyBonus()
    {
        TestGame.Start();
        for (int i = 0; i < 3; i++) Tap(Open("mVideoCoinButton", TTViewNameConst.TT_VIDEO_COIN_VIEW), "mConfirmButton");
        var list = Open("mTopicButton", TTViewNameConst.TT_TOPIC_VIEW);
        var topics = list.GetComponentsInChildren<TopicViewItem>().Select(t => t.gameObject).ToList();
        Assert.Equal(24, topics.Count);
        Assert.True(Active(topics[5], "mLockedImage"));
        Assert.Equal("300", TestGame.Text(topics[5], "mCostText"));

        Tap(topics[5], "mTopicButton");
        var unlock = TestGame.View(TTViewNameConst.TT_UNLOCK_TOPIC_VIEW);
        Assert.Equal("300", TestGame.Text(unlock, "mCostText"));
        Tap(unlock, "mUnlockButton");
        Assert.Null(TestGame.View(TTViewNameConst.TT_UNLOCK_TOPIC_VIEW));
        Assert.Equal(0, Data.UserBackPackData.UserCoin);
        Assert.False(Active(topics[5], "mLockedImage"));
        Assert.Equal("home_bg_6", GameBackground());
        Assert.Equal("home_bg_6", Sprite(Home(), "mBgImage"));

        Tap(topics[0], "mTopicButton");
        Assert.Equal("home_bg_1", GameBackground());
        Assert.Equal("home_bg_1", Sprite(Home(), "mBgImage"));

        Tap(topics[1], "mTopicButton");
        Tap(TestGame.View(TTViewNameConst.TT_DAILY_TOPIC_BONUS_VIEW), "mGoButton");
        Assert.Null(TestGame.View(TTViewNameConst.TT_DAILY_TOPIC_BONUS_VIEW));
        Assert.NotNull(TestGame.View(TTViewNameConst.TT_DAILY_BONUS_VIEW));
        Assert.Empty(Engine.Errors);
    }

    // A wallpaper tried by video in a level is the background for that level only.
    [Fact]
    public void TriedWallpaperLastsOneLevel()
    {
        AtLevel(2);
        Play();
        var pause = Pause();
        string tried = Sprite(pause, "mWallPaperImg/Mask/WallPaperImage");
        int topic = int.Parse(tried.Substring("home_bg_".Length));
        pause.transform.Find("mWallPaperImg").GetComponent<ClickEventListener>().OnPointerClick(null);
        TestGame.Run(0.1f);
        Assert.Equal(tried, GameBackground());
        Assert.True(Singleton<TTTopicController>.Instance.IsUnlocked(topic));

        Tap(pause, "mHomeButton");
        Assert.Equal("home_bg_1", GameBackground());
        Assert.False(Singleton<TTTopicController>.Instance.IsUnlocked(topic));
        Assert.Empty(Engine.Errors);
    }

    // A locked package is unlocked by a video and deals the next level; picked during a level,
    // a package changes the tiles on the board and in the stack.
    [Fact]
    public void EmojiPackagesUnlockByVideoAndChangeTheTiles()
    {
        AtLevel(2);
        var view = Open("mEmojiPackageButton", TTViewNameConst.TT_EMOJI_PACKAGE_VIEW);
        var packages = view.GetComponentsInChildren<EmojiPackageButton>().Select(p => p.gameObject).ToList();
        Assert.Equal(8, packages.Count);
        Assert.True(Active(packages[0], "mCheckedImage"));
        Assert.True(Active(packages[1], "mLockedImage"));
        Assert.Equal("关卡10", TestGame.Text(packages[1], "mUnlockLevelText"));

        Tap(packages[1], "mEmojiButton");
        Tap(TestGame.View(TTViewNameConst.TT_EMOJI_PACKAGE_UNLOCK_VIEW), "mVideoUnlockButton");
        Assert.Null(TestGame.View(TTViewNameConst.TT_EMOJI_PACKAGE_UNLOCK_VIEW));
        Assert.False(Active(packages[1], "mLockedImage"));
        Assert.True(Active(packages[1], "mCheckedImage"));
        Assert.Equal("home_bg_25", GameBackground());
        Tap(view, "mCloseButton");

        Play();
        Assert.NotEmpty(Tiles(false));
        Assert.All(Tiles(false), t => Assert.Contains("/fruits/", t.GetComponent<DisposeSelf>().AssetPath));

        var tile = Tiles(false).First(t => !t.GetImgMask().gameObject.activeSelf);
        tile.SendMessage("OnMouseUpAsButton");
        TestGame.Run(1f);
        Assert.Equal(new[] { tile }, Tiles(true));
        Tap(Pause(), "mEmojiPackageButton");
        view = TestGame.View(TTViewNameConst.TT_EMOJI_PACKAGE_VIEW);
        Tap(view.GetComponentsInChildren<EmojiPackageButton>()[0].gameObject, "mEmojiButton");
        TestGame.Run(3f);
        Assert.NotEmpty(Tiles(false));
        Assert.All(Tiles(false), t => Assert.Contains("/default/", t.GetComponent<DisposeSelf>().AssetPath));
        Assert.Same(Resources.Load<UnityEngine.Sprite>("Images/Tiles/default/" + tile.GetName()), tile.GetComponent<Image>().sprite);
        Assert.Equal("home_bg_1", GameBackground());
        Assert.Empty(Engine.Errors);
    }

    // A package unlocked by winning level 10 offers itself when level 11 starts; taken, its
    // tiles are dealt.
    [Fact]
    public void PackageUnlockedByALevelOffersItselfAtTheNextStart()
    {
        AtLevel(10);
        Play();
        PlayTriples();
        TestGame.Press(TestGame.View(TTViewNameConst.TT_LEVEL_FINISH_VIEW), "mContinueButton");
        TestGame.Run(1.5f);
        TestGame.Press(TestGame.View(TTViewNameConst.TT_START_GAME_VIEW), "mStartGameButton");
        TestGame.Run(0.1f);
        var offer = TestGame.View(TTViewNameConst.TT_UNLOCK_EMOJI_PACKAGE_VIEW);
        Assert.Equal("fruits", Sprite(offer, "mEmojiPackageImage"));
        TestGame.Run(1f);

        Tap(offer, "mConfirmButton");
        TestGame.Run(3f);
        Assert.Null(TestGame.View(TTViewNameConst.TT_UNLOCK_EMOJI_PACKAGE_VIEW));
        Assert.NotEmpty(Tiles(false));
        Assert.All(Tiles(false), t => Assert.Contains("/fruits/", t.GetComponent<DisposeSelf>().AssetPath));
        Assert.Equal("home_bg_25", GameBackground());
        Assert.False(Data.UserSettingData.IsShowUnlockEmojiPackageView);
        Assert.Empty(Engine.Errors);
    }

    // The music toggle stops and restarts the music, the sound toggle mutes and unmutes the
    // effects, and both are kept; rate, legal, privacy and terms open.
    [Fact]
    public void SettingsToggleMusicAndSoundAndOpenTheLinks()
    {
        bool Music() => Object.FindObjectsOfType<AudioSource>().Any(s => s.clip?.name == "TTBackgroundMusic" && s.isPlaying);
        float[] Clicks() => Object.FindObjectsOfType<AudioSource>().Where(s => s.clip?.name == "TTButtonClick" && s.isPlaying)
            .Select(s => s.volume).Distinct().ToArray();

        TestGame.Start();
        Assert.True(Music());
        var settings = Open("mSettingButton", TTViewNameConst.TT_SETTING_VIEW);
        Tap(settings, "mMusicButton");
        Assert.False(Music());
        Assert.True(Active(settings, "mMusicOffImg"));
        Tap(settings, "mMusicButton");
        Assert.True(Music());

        Tap(settings, "mSoundButton");
        Assert.True(Active(settings, "mSoundOffImg"));
        var log = TestGame.Logged(() => Tap(settings, "mLegalButton"));
        Assert.Equal(new[] { 0f }, Clicks());
        Assert.Contains("OpenURL https://studio.example/timoji_legal_info.html", log);
        Tap(settings, "mSoundButton");
        TestGame.Run(1f);
        log = TestGame.Logged(() =>
        {
            Tap(settings, "mPrivacyButton");
            Tap(settings, "mTosButton");
            Tap(settings, "mRateButton");
        });
        Assert.Equal(new[] { 1f }, Clicks());
        Assert.Contains("OpenURL https://studio.example/timoji_privacy.html", log);
        Assert.Contains("OpenURL https://studio.example/timoji_tos.html", log);

        Tap(settings, "mMusicButton");
        Tap(settings, "mSoundButton");
        TestGame.Restart();
        Assert.False(Music());
        settings = Open("mSettingButton", TTViewNameConst.TT_SETTING_VIEW);
        Assert.True(Active(settings, "mMusicOffImg"));
        Assert.True(Active(settings, "mSoundOffImg"));
        Assert.Empty(Engine.Errors);
    }

    // A video pays only when it closes with its reward; once the network has no video to
    // load, a video button says so and pays nothing.
    [Fact]
    public void VideosPayOnlyWhenWatchedAndRefuseWhenNoneIsLoaded()
    {
        TestGame.Start();
        ATAdNetwork.WatchToEnd = false;
        Tap(Open("mVideoCoinButton", TTViewNameConst.TT_VIDEO_COIN_VIEW), "mConfirmButton");
        Assert.Equal(0, Data.UserBackPackData.UserCoin);
        Assert.NotNull(TestGame.View(TTViewNameConst.TT_VIDEO_COIN_VIEW));
        ATAdNetwork.WatchToEnd = true;

        ATAdNetwork.Fill = false;
        Tap(TestGame.View(TTViewNameConst.TT_VIDEO_COIN_VIEW), "mConfirmButton");
        Assert.Equal(100, Data.UserBackPackData.UserCoin);
        var videoCoin = Open("mVideoCoinButton", TTViewNameConst.TT_VIDEO_COIN_VIEW);
        Tap(videoCoin, "mConfirmButton");
        Assert.Equal("VideoNotReady", TestGame.ToastText());
        Assert.NotNull(TestGame.View(TTViewNameConst.TT_VIDEO_COIN_VIEW));
        Tap(videoCoin, "mCloseButton");

        Tap(Open("mRouletteButton", TTViewNameConst.TT_ROULETTE_VIEW), "mVideoButton");
        Assert.Equal("VideoNotReady", TestGame.ToastText());
        TestGame.Run(5.5f);
        Assert.Equal(100, Data.UserBackPackData.UserCoin);
        Assert.Equal(5, Data.UserBackPackData.ItemHintCount);
        Assert.Empty(Engine.Errors);
    }

    // An interstitial follows the win of level 7 (the next level is even and past 3) once 90 s
    // have passed since the last ad.
    [Fact]
    public void InterstitialFollowsAWinOnceNinetySecondsHavePassed()
    {
        AtLevel(7);
        Play();
        Data.UserDailyData.LastAdsShowTime -= 90;
        PlayTriples();
        var log = TestGame.Logged(() => Tap(TestGame.View(TTViewNameConst.TT_LEVEL_FINISH_VIEW), "mContinueButton"));
        Assert.Contains("ReportInterstitialAdShow: platform=Topon, placement=AfterLevel", log);
        Assert.Empty(Engine.Errors);
    }

    // Banners show on the views that ask for them; on this 9:16 screen only a view that asks
    // regardless of the screen's shape gets one.
    [Fact]
    public void BannersShowOnTheViewsThatAskForThem()
    {
        TestGame.Start();
        var log = TestGame.Logged(() => Open("Bg/Content/balanceButton", TTViewNameConst.TT_STORE_VIEW));
        Assert.DoesNotContain("ReportBannerAdShow", log);
        log = TestGame.Logged(() =>
        {
            TTWindowController.ShowNormalView(TTViewNameConst.TT_KLOTSKI_VIEW);
            TestGame.Run(0.1f);
        });
        Assert.Contains("ReportBannerAdShow: platform=Topon, placement=Klotski", log);
        Assert.Empty(Engine.Errors);
    }
}
