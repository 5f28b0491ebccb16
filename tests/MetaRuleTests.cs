// The rules that Home and the ads rest on: the check-in's day count, the piggy bank's
// thresholds, prices, and when an interstitial may follow a level.
using System.Linq;
using BranoLio;
using PrivaTix;
using Xunit;
using static MetaGameTests;

public class MetaRuleTests
{
    // The check-in day counts the days claimed: after six, the seventh pays its coins and the first
    // locked daily-bonus wallpaper; the day after the seventh claim the count starts over at day one.
    [Fact]
    public void DailyBonusSeventhDayGivesAWallpaperThenStartsOver()
    {
        TestGame.Start();
        Data.UserDailyData.CurrentDailyCheckInDays = 6;
        Data.UserDailyData.LastCheckTime = TimeUtils.GetCurrentUTSeconds() - TimeUtils.DayInSeconds;
        Data.SaveData();
        TestGame.Restart();
        var daily = TestGame.View(TTViewNameConst.TT_DAILY_BONUS_VIEW);
        Assert.True(Active(daily, "DaySixItem/ItemAlreadyGotBg"));
        Assert.True(Active(daily, "DaySevenItem/WallpaperBonusCurrentBg"));
        Assert.Equal("home_bg_2", Sprite(daily, "DaySevenItem/WallpaperImage"));

        Tap(daily, "GetBonusBtn");
        var claim = TestGame.View(TTViewNameConst.TT_GET_DAILY_BONUS_VIEW);
        Assert.True(Active(claim, "WallpaperBonusItem"));
        Assert.Equal("200", TestGame.Text(claim, "CoinsText"));
        TestGame.Run(2.5f);
        Tap(claim, "SingleClaimButton");
        Assert.Equal(200, Data.UserBackPackData.UserCoin);
        Assert.True(Singleton<TTTopicController>.Instance.IsUnlocked(2));
        Assert.True(Active(daily, "DaySevenItem/AlreadyGot"));

        ClaimedADayAgo();
        TestGame.Restart();
        daily = TestGame.View(TTViewNameConst.TT_DAILY_BONUS_VIEW);
        Assert.True(Active(daily, "DayOneItem/ItemCurrentBg"));
        Assert.False(Active(daily, "DayOneItem/ItemAlreadyGotBg"));
        Assert.Equal("home_bg_3", Sprite(daily, "DaySevenItem/WallpaperImage"));
        Assert.Empty(UnityEngine.Engine.Errors);
    }

    // Triples never fill the bank past 1500; below 1000 it pays nothing; from 1000 it pays ×2 only
    // after 8 videos and ×5 only after 15, each press before that being one more video.
    [Fact]
    public void PiggyBankThresholds()
    {
        AtLevel(2);
        Data.UserBackPackData.PiggyBankCoin = 1480;
        Data.UserLevelData.TripleTilesRemovedCount = 3;
        Play();
        PlayTriples(1);
        Assert.Equal(1500, Data.UserBackPackData.PiggyBankCoin);

        Data.UserBackPackData.PiggyBankCoin = 999;
        TestGame.Get<UnityEngine.UI.Button>("PiggyBankButton").onClick.Invoke();
        TestGame.Run(0.1f);
        var piggy = TestGame.View(TTViewNameConst.TT_PIGGY_BANK_VIEW);
        Tap(piggy, "mFiveTimesButton");
        Assert.Equal("PiggyBankNotEnoughCoin", TestGame.ToastText());
        Assert.Equal(0, Data.UserBackPackData.PiggyBankVideoTimes);

        int coins = Data.UserBackPackData.UserCoin;
        Data.UserBackPackData.PiggyBankCoin = 1000;
        for (int i = 0; i < 8; i++) Tap(piggy, "mDoubleButton");
        Assert.True(Active(piggy, "mCanReceiveDoubleText"));
        Assert.False(Active(piggy, "mCanReceiveFiveTimesText"));
        Tap(piggy, "mDoubleButton");
        Assert.Equal(coins + 2000, Data.UserBackPackData.UserCoin);

        Data.UserBackPackData.PiggyBankCoin = 1000;
        for (int i = 0; i < 15; i++) Tap(piggy, "mFiveTimesButton");
        Assert.Equal("15", TestGame.Text(piggy, "mCurFiveTimesPiggyCoinText"));
        Tap(piggy, "mFiveTimesButton");
        Assert.Equal(coins + 7000, Data.UserBackPackData.UserCoin);
        Assert.Empty(UnityEngine.Engine.Errors);
    }

    // Nothing is sold below its price: a 300-coin wallpaper and, once the coins are spent, a
    // store booster both say "NotEnoughCoin" and take nothing.
    [Fact]
    public void TooFewCoinsBuyNothing()
    {
        TestGame.Start();
        Tap(Open("mVideoCoinButton", TTViewNameConst.TT_VIDEO_COIN_VIEW), "mConfirmButton");
        var list = Open("mTopicButton", TTViewNameConst.TT_TOPIC_VIEW);
        var wallpaper = list.GetComponentsInChildren<TopicViewItem>()[5].gameObject;
        Tap(wallpaper, "mTopicButton");
        Tap(TestGame.View(TTViewNameConst.TT_UNLOCK_TOPIC_VIEW), "mUnlockButton");
        Assert.Equal("NotEnoughCoin", TestGame.ToastText());
        Assert.True(Active(wallpaper, "mLockedImage"));
        Assert.Equal(100, Data.UserBackPackData.UserCoin);

        var store = Open("Bg/Content/balanceButton", TTViewNameConst.TT_STORE_VIEW);
        Tap(store, "mBuyHintButton");
        Tap(store, "mBuyRecallButton");
        Assert.Equal("NotEnoughCoin", TestGame.ToastText());
        var pack = Data.UserBackPackData;
        Assert.Equal((0, 5, 6, 5), (pack.UserCoin, pack.ItemRecallCount, pack.ItemHintCount, pack.ItemRefreshCount));
        Assert.Empty(UnityEngine.Engine.Errors);
    }

    // An interstitial may follow a level only past level 3, on an even level, and 90 s after the
    // last ad; a rewarded video counts as an ad.
    [Fact]
    public void InterstitialOnlyPastLevelThreeOnEvenLevelsNinetySecondsApart()
    {
        TestGame.Start();
        var ads = MonoSingleton<TTAdsController>.Instance;
        bool After(int level, long secondsSinceLastAd)
        {
            Data.UserLevelData.CurrentLevel = level;
            Data.UserDailyData.LastAdsShowTime = TimeUtils.GetCurrentUTSeconds() - secondsSinceLastAd;
            return ads.ShouldShowInterAdsAfterLevel();
        }
        Assert.Equal(new[] { false, false, true, false, true }, new[] { 2, 3, 4, 5, 6 }.Select(l => After(l, 90)));
        Assert.False(After(4, 80));

        After(4, 90);
        Tap(Open("mVideoCoinButton", TTViewNameConst.TT_VIDEO_COIN_VIEW), "mConfirmButton");
        Assert.False(ads.ShouldShowInterAdsAfterLevel());
        Assert.Empty(UnityEngine.Engine.Errors);
    }
}
