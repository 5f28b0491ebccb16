using System;
using System.Collections.Generic;
using System.Linq;
using PrivaTix;
using UnityEngine;
using Xunit;
using static PlaygroundTests;

// The rules the playground's games rest on.
public class PlaygroundRuleTests
{
    // Zuma: choosing an unlike tile moves the choice to it and removes nothing; choosing pairs until
    // the path is empty brings the next path.
    [Fact]
    public void ZumaUnlikeChoiceMovesTheChoiceAndAClearedPathBringsTheNext()
    {
        StartAtLevel17();
        var (zuma, f, s) = EnterZuma(OpenPlayground()[1], (e, f, s) => e[f + 1] != e[f]);
        var chain = ZumaChain(zuma);
        RunUntilMoving(chain[f + 1]);
        Choose(chain[f]);
        Assert.True(chain[f].transform.Find("SelectedBg").gameObject.activeSelf);
        Choose(chain[f + 1]);
        TestGame.Run(0.5f);
        Assert.False(chain[f].transform.Find("SelectedBg").gameObject.activeSelf);
        Assert.True(chain[f + 1].transform.Find("SelectedBg").gameObject.activeSelf);
        Assert.Equal(chain.Count, ZumaChain(zuma).Count);
        Assert.Equal("0", TestGame.Text(zuma, "Bg/Content/BalanceBg/CoinCountText"));

        int total = chain.Count;
        float next = 0f;
        RunUntil(() =>
        {
            var pair = ZumaChain(zuma).Where(t => t.IsTileMove()).GroupBy(Emoji).FirstOrDefault(g => g.Count() > 1);
            if (pair != null && Time.time > next) { Choose(pair.First()); Choose(pair.Last()); next = Time.time + 1.2f; }
            return ZumaChain(zuma).Count == 0;
        }, 60f);
        Assert.Empty(ZumaChain(zuma));
        Assert.True(int.Parse(TestGame.Text(zuma, "Bg/Content/BalanceBg/CoinCountText")) >= total);
        TestGame.Run(1.5f);
        Assert.NotEmpty(ZumaChain(zuma));
        RunUntilMoving(ZumaChain(zuma)[0]);
        Assert.Null(TestGame.View(TTViewNameConst.TT_REWARD_COIN_VIEW));
        Assert.Empty(Engine.Errors);
    }

    // Klotski: a tile goes only into a free cell in its own row or column that it can reach through
    // free cells.
    [Fact]
    public void KlotskiTileMovesAlongItsLineIntoFreeCellsItCanReach()
    {
        StartAtLevel17();
        var view = Enter(OpenPlayground()[2], TTViewNameConst.TT_KLOTSKI_VIEW);
        var free = new Vector2Int(1, 7);
        foreach (var blocked in new[] { new Vector2Int(3, 7), new Vector2Int(2, 6) })
        {
            Drag(Board(view)[blocked], free);
            Assert.True(Board(view).ContainsKey(blocked));
        }
        Drag(Board(view)[new Vector2Int(1, 6)], free);
        Assert.True(Board(view).ContainsKey(free));
        Assert.False(Board(view).ContainsKey(new Vector2Int(1, 6)));

        var moves = MovesToAChain(view);
        foreach (var (from, to) in moves) Drag(Board(view)[from], to);
        TestGame.Run(0.6f);
        var chain = Cells.Where(c => !Board(view).ContainsKey(c) && c != moves.Last().Item1).ToList();
        Assert.Equal(3, chain.Count);
        // Two free cells x, y side by side: a tile beside x cannot turn the corner into y; the tile in
        // line behind x slides over x into y.
        var board = Board(view);
        var freeCells = Cells.Where(c => !board.ContainsKey(c)).ToList();
        Vector2Int At(Vector2Int c, int dx, int dy) => new Vector2Int(c.x + dx, c.y + dy);
        var (x, y, beside, behind) = (from a in freeCells from b in freeCells let dx = b.x - a.x let dy = b.y - a.y
            where Math.Abs(dx) + Math.Abs(dy) == 1
            from side in new[] { At(a, dy, dx), At(a, -dy, -dx) }
            where board.ContainsKey(side) && board.ContainsKey(At(a, -dx, -dy))
            select (a, b, side, At(a, -dx, -dy))).First();
        Drag(board[beside], y);
        Assert.True(Board(view).ContainsKey(beside));
        Assert.False(Board(view).ContainsKey(y));
        Drag(board[behind], y);
        Assert.False(Board(view).ContainsKey(behind));
        Assert.Equal(Cell(board[behind]), y);
        Assert.Empty(Engine.Errors);
    }

    // Watermelon: alike fruit that touch become one of the next kind where they met and score its
    // kind; unlike fruit that touch stay; a fruit resting in the warning line ends the game after 2 s.
    [Fact]
    public void WatermelonAlikeMergeUnlikeStayAndTwoSecondsInTheLineEndTheGame()
    {
        StartAtLevel17();
        var view = Enter(OpenPlayground()[0], TTViewNameConst.TT_WATERMELON_GAME_VIEW);
        Drop(540f);
        Drop(540f);
        Drop(540f);
        TestGame.Run(1.5f);
        var landed = Fruit(view).Where(e => e.HasLanded).OrderBy(e => e.transform.localPosition.y).ToList();
        Assert.Equal(new[] { 2, 1 }, landed.Select(e => e.EmojiIndex));
        Assert.Equal(0f, landed[0].transform.localPosition.x, 1);
        Assert.Equal("1", TestGame.Text(view, "mScoreText"));
        Drop(700f);
        TestGame.Run(1.5f);
        Assert.Equal(new[] { 1, 3 }, Fruit(view).Where(e => e.HasLanded).Select(e => e.EmojiIndex).OrderBy(i => i));
        Assert.Equal("3", TestGame.Text(view, "mScoreText"));

        // Piling fruit on the top one, one every 3 s: since when each landed fruit has touched the line
        // (y 390..410; fruit radius 80 times its scale).
        var inLine = new Dictionary<WatermelonEmoji, float>();
        for (int frame = 0; TestGame.View(TTViewNameConst.TT_WATERMELON_GAME_CONTINUE_VIEW) == null && frame < 60 * 120; frame++)
        {
            if (frame % 180 == 0) Engine.MousePosition = new Vector3(540f + Fruit(view).Where(e => e.HasLanded).OrderBy(e => e.transform.localPosition.y).Last().transform.localPosition.x, 1500f, 0f);
            Engine.MouseButton = frame % 180 < 6;
            Engine.Step();
            inLine = Fruit(view).Where(e => e.HasLanded && Math.Abs(e.transform.localPosition.y - 400f) < 10f + 80f * Math.Abs(e.transform.localScale.x))
                .ToDictionary(e => e, e => inLine.TryGetValue(e, out var since) ? since : Time.time);
        }
        Assert.InRange(Time.time - inLine.Values.Min(), 1.95f, 2.1f);
        Assert.Empty(Engine.Errors);
    }

    // The link-up puzzle checks the lines once every tile is linked on each side: a link must join
    // neighbouring columns, a new link from a tile replaces its old one, and then only the lines that
    // join other chains turn red.
    [Fact]
    public void PuzzleChecksTheLinesOnceEveryTileIsLinked()
    {
        TestGame.Start();
        Data.UserLevelData.PuzzleGameCurrentLevel = 17;
        Data.SaveData();
        TestGame.Restart();
        var view = TTWindowController.ShowNormalView(TTViewNameConst.TT_EMOJI_PUZZLE_VIEW);
        TestGame.Run(0.1f);
        Link(Tile(view, 0, 0), Tile(view, 2, 0));
        Assert.Empty(Lines(view));
        Link(Tile(view, 0, 0), Tile(view, 1, 0));
        Link(Tile(view, 0, 0), Tile(view, 1, 1));
        TestGame.Run(1.1f);
        Assert.Single(Lines(view));

        Link(Tile(view, 0, 1), Tile(view, 1, 0));
        Link(Tile(view, 0, 2), Tile(view, 1, 2));
        for (int r = 0; r < 3; r++) Link(Tile(view, 1, r), Tile(view, 2, r));
        Assert.Equal(2, Lines(view).Count(l => l.startColor.Equals(Color.red)));
        Assert.Equal(6, Lines(view).Count);
        Assert.Equal(0, Data.UserBackPackData.UserCoin);
        Assert.Empty(Engine.Errors);
    }

    // The plays left are kept through the day and come back to four for each game the next day.
    [Fact]
    public void PlaysLeftComeBackTheNextDay()
    {
        StartAtLevel17();
        Data.UserLevelData.WatermelonPlayTimes = 2;
        Data.UserLevelData.ZumaPlayTimes = 0;
        var cards = OpenPlayground();
        Assert.Equal(new[] { "1_icon", "0_icon", "3_icon" }, cards.Select(PlaysLeft));
        TestGame.Press(TestGame.View(TTViewNameConst.TT_PLAYGROUND_VIEW), "mCloseButton");
        Data.UserLevelData.LastTimeEnterPlayGround = DateTime.Now.AddDays(-1);
        Data.SaveData();
        TestGame.Restart();
        cards = OpenPlayground();
        Assert.All(cards, c => Assert.Equal("3_icon", PlaysLeft(c)));
        Assert.Equal(4, Data.UserLevelData.ZumaPlayTimes);
        Assert.Empty(Engine.Errors);
    }
}
