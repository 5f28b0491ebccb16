using PrivaTix;
using UnityEngine;
using Xunit;

public class StartTests
{
    // After the start and a few frames, Home shows the level and the coins, and the loading
    // background is gone.
    [Fact]
    public void StartOpensHomeWithLevelAndCoins()
    {
        TestGame.Start();

        var home = TestGame.View(TTViewNameConst.TT_HOME_VIEW);
        Assert.NotNull(home);
        Assert.Equal("LevelNum1", TestGame.Text(home, "mGameLevelText"));
        Assert.Equal("0", TestGame.Text(home, "Bg/Content/balanceButton/balance_text"));
        Assert.False(GameObject.Find("TTLoadingGame").transform.Find("mLoadingBG").gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    // Coins earned and a setting changed are on disk, and the next start shows them.
    [Fact]
    public void ProgressSurvivesARestart()
    {
        TestGame.Start();
        TTWindowController.ShowNormalView(TTViewNameConst.TT_VIDEO_COIN_VIEW);
        TestGame.Run(0.1f);
        TestGame.Press(TestGame.View(TTViewNameConst.TT_VIDEO_COIN_VIEW), "mConfirmButton");
        TTWindowController.ShowNormalView(TTViewNameConst.TT_SETTING_VIEW);
        TestGame.Run(0.1f);
        TestGame.Press(TestGame.View(TTViewNameConst.TT_SETTING_VIEW), "mMusicButton");
        TestGame.Run(1f);

        TestGame.Restart();

        var home = TestGame.View(TTViewNameConst.TT_HOME_VIEW);
        Assert.Equal("100", TestGame.Text(home, "Bg/Content/balanceButton/balance_text"));
        TTWindowController.ShowNormalView(TTViewNameConst.TT_SETTING_VIEW);
        TestGame.Run(0.1f);
        var settings = TestGame.View(TTViewNameConst.TT_SETTING_VIEW);
        Assert.False(settings.transform.Find("mMusicOnImg").gameObject.activeSelf);
        Assert.True(settings.transform.Find("mMusicOffImg").gameObject.activeSelf);
    }
}
