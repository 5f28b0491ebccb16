using System;
using System.Collections.Generic;
using System.Linq;
using PrivaTix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlaygroundTests
{
    internal static TTUserDataController Data => Singleton<TTUserDataController>.Instance;

    internal static string Sprite(Component c, string path) => c.transform.Find(path).GetComponent<Image>().sprite.name;

    // A fresh start with level 17 reached (saved, then started again): the playground's games are open.
    internal static void StartAtLevel17()
    {
        TestGame.Start();
        Data.UserLevelData.MaxUnlockLevel = 17;
        Data.SaveData();
        TestGame.Restart();
    }

    // Home's playground button; the cards: Watermelon, Zuma, Klotski.
    internal static TinyGame[] OpenPlayground()
    {
        TestGame.Press(TestGame.View(TTViewNameConst.TT_HOME_VIEW), "mPlaygroundButton");
        TestGame.Run(0.5f);
        return Cards();
    }

    internal static TinyGame[] Cards() => TestGame.View(TTViewNameConst.TT_PLAYGROUND_VIEW).GetComponentsInChildren<TinyGame>();

    internal static string PlaysLeft(TinyGame card) => Sprite(card, "mLeftTimesText/LeftCountImage");

    // A tap on an object that takes clicks through its ClickEventListener.
    internal static void Tap(GameObject root, string path) => root.transform.Find(path).GetComponent<SuperScrollView.ClickEventListener>().OnPointerClick(null);

    internal static GameObject Enter(TinyGame card, string view)
    {
        TestGame.Press(card.gameObject, "mStartButton");
        TestGame.Run(0.2f);
        return TestGame.View(view);
    }

    // A tile that takes pointer events: one that is removed has its EventTrigger switched off.
    internal static bool Live(Component tile) => tile.GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled;

    // ---- Zuma: the tiles on the path, in the order they run, and their emoji ----

    internal static List<MovingTile> ZumaChain(GameObject zuma) => zuma.GetComponentsInChildren<MovingTile>().Where(Live).ToList();

    internal static string Emoji(MovingTile t) => Sprite(t, "MatchImg");

    internal static void Choose(MovingTile t) => t.SendMessage("OnMouseClick");

    // Runs until the tile has come onto the path.
    internal static void RunUntilMoving(MovingTile t)
    {
        while (!t.IsTileMove()) TestGame.Run(0.1f);
    }

    internal static void RunUntil(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 10 && !done(); i++) TestGame.Run(0.1f);
    }

    // Enters Zuma from its card until the level drawn has a pair (first, second) that suits; quitting
    // through the pause view takes no play.
    internal static (GameObject, int, int) EnterZuma(TinyGame card, Func<List<string>, int, int, bool> suits)
    {
        for (int tries = 0; tries < 30; tries++)
        {
            var zuma = Enter(card, TTViewNameConst.TT_ZUMA_VIEW);
            var e = ZumaChain(zuma).Select(Emoji).ToList();
            var pair = Enumerable.Range(1, 12).SelectMany(s => Enumerable.Range(0, s), (s, f) => (f, s))
                .Where(p => p.s < e.Count - 1 && e[p.f] == e[p.s] && suits(e, p.f, p.s)).DefaultIfEmpty((f: -1, s: -1)).First();
            if (pair.f >= 0) return (zuma, pair.f, pair.s);
            TestGame.Press(zuma, "mPauseButton");
            TestGame.Run(0.1f);
            TestGame.Press(TestGame.View(TTViewNameConst.TT_TINY_GAME_PAUSE_VIEW), "mConfirmButton");
            TestGame.Run(0.5f);
            card = Cards()[1];
        }
        throw new Exception("no Zuma level suits");
    }

    // How far along the drawn path a tile has come, in world units.
    internal static float Along(MovingTile tile)
    {
        var points = Singleton<TTZumaController>.Instance.GetTileMovePoint();
        float run = 0f, best = float.MaxValue, at = 0f;
        for (int i = 1; i < points.Count; i++)
        {
            Vector2 a = points[i - 1], seg = (Vector2)points[i] - a, d = (Vector2)tile.transform.position - a;
            float len = seg.magnitude, t = len == 0f ? 0f : Mathf.Clamp01((d.x * seg.x + d.y * seg.y) / (len * len));
            if ((d - seg * t).magnitude < best) { best = (d - seg * t).magnitude; at = run + t * len; }
            run += len;
        }
        return at;
    }

    // ---- Klotski: the board by cells (1..7, row 1 at the bottom), and dragging a tile ----

    internal static Vector2Int Cell(Component t) =>
        new Vector2Int((int)Math.Round((t.transform.localPosition.x + 423) / 140) + 1, (int)Math.Round((t.transform.localPosition.y + 423) / 140) + 1);

    internal static Dictionary<Vector2Int, KlotskiTile> Board(GameObject view) =>
        view.GetComponentsInChildren<KlotskiTile>().Where(Live).ToDictionary(Cell);

    // Presses on the tile, moves the pointer over the cell and lets go, as Unity sends it from the tile's collider.
    internal static void Drag(KlotskiTile tile, Vector2Int to)
    {
        var target = tile.transform.parent.TransformPoint(new Vector3((to.x - 1) * 140 - 423, (to.y - 1) * 140 - 423));
        Engine.MouseButton = true;
        tile.SendMessage("OnMouseDown");
        TestGame.Run(0.05f);
        Engine.MousePosition = Camera.main.WorldToScreenPoint(target);
        tile.SendMessage("OnMouseDrag");
        TestGame.Run(0.1f);
        Engine.MouseButton = false;
        tile.SendMessage("OnMouseUp");
        TestGame.Run(0.05f);
    }

    internal static readonly Vector2Int[] Cells = Enumerable.Range(0, 49).Select(i => new Vector2Int(i % 7 + 1, i / 7 + 1)).ToArray();

    // A player's plan: the fewest single moves into the free cell that bring three alike into a chain
    // (in a line or an L), searched best first.
    internal static List<(Vector2Int, Vector2Int)> MovesToAChain(GameObject view)
    {
        var start = Board(view).ToDictionary(kv => kv.Key, kv => Sprite(kv.Value, "emoji"));
        int Spread(Dictionary<Vector2Int, string> b) => b.GroupBy(kv => kv.Value).Min(g =>
            g.SelectMany(a => g, (a, c) => Math.Abs(a.Key.x - c.Key.x) + Math.Abs(a.Key.y - c.Key.y)).Sum() / 2 - 4);
        string Key(Dictionary<Vector2Int, string> b) => string.Join(",", Cells.Select(c => b.GetValueOrDefault(c)));
        var queue = new PriorityQueue<(Dictionary<Vector2Int, string>, List<(Vector2Int, Vector2Int)>), int>();
        var seen = new HashSet<string> { Key(start) };
        queue.Enqueue((start, new List<(Vector2Int, Vector2Int)>()), 0);
        while (queue.TryDequeue(out var item, out _))
        {
            var (board, moves) = item;
            if (Spread(board) == 0) return moves;
            var free = Cells.First(c => !board.ContainsKey(c));
            foreach (var d in new[] { new Vector2Int(0, 1), new Vector2Int(0, -1), new Vector2Int(-1, 0), new Vector2Int(1, 0) })
            {
                var from = free + d;
                if (!board.ContainsKey(from)) continue;
                var next = new Dictionary<Vector2Int, string>(board) { [free] = board[from] };
                next.Remove(from);
                if (seen.Add(Key(next))) queue.Enqueue((next, new List<(Vector2Int, Vector2Int)>(moves) { (from, free) }), 4 * Spread(next) + moves.Count);
            }
        }
        throw new Exception("no chain can be made");
    }

    // ---- Watermelon: dropping the fruit held at the top ----

    internal static List<WatermelonEmoji> Fruit(GameObject view) => view.GetComponentsInChildren<WatermelonEmoji>().ToList();

    // Presses at a screen x (the held fruit follows it), lets go, and waits for the next fruit.
    internal static void Drop(float screenX)
    {
        Engine.MousePosition = new Vector3(screenX, 1500f, 0f);
        Engine.MouseButton = true;
        TestGame.Run(0.1f);
        Engine.MouseButton = false;
        TestGame.Run(0.6f);
    }

    // ---- The link-up puzzle: each tile with its column and its chain (the row of the level's data) ----

    internal static List<(MatchObj tile, int col, int chain)> Puzzle(GameObject view)
    {
        var rows = BrameTo.TTEmojiPuzzleSummary.LoadFromJson("Level_" + Data.UserLevelData.PuzzleGameCurrentLevel).emojiPuzzleInfo.Package_Emoji;
        var tiles = view.transform.Find("Bg/Content/GameArea/TilesCanvas").GetComponentsInChildren<MatchObj>();
        var xs = tiles.Select(t => t.transform.localPosition.x).Distinct().OrderBy(x => x).ToList();
        return tiles.Select(t => (t, xs.IndexOf(t.transform.localPosition.x))).Select(tc =>
            (tc.t, tc.Item2, rows.FindIndex(r => "tile_" + r[tc.Item2].Substring(1) == Sprite(tc.t, "MatchImg")))).ToList();
    }

    internal static MatchObj Tile(GameObject view, int col, int chain) => Puzzle(view).Single(t => t.col == col && t.chain == chain).tile;

    internal static List<LineRenderer> Lines(GameObject view) =>
        view.transform.Find("Bg/Content/GameArea/Lines").GetComponentsInChildren<LineRenderer>().Where(l => l.enabled).ToList();

    // Presses on one tile, drags over to another and lets go there, as Unity sends it from the colliders.
    internal static void Link(MatchObj from, MatchObj to)
    {
        Engine.MousePosition = Camera.main.WorldToScreenPoint(from.transform.position);
        Engine.MouseButton = true;
        from.SendMessage("OnMouseDown");
        TestGame.Run(0.05f);
        Engine.MousePosition = Camera.main.WorldToScreenPoint(to.transform.position);
        from.SendMessage("OnMouseDrag");
        from.SendMessage("OnMouseExit");
        to.SendMessage("OnMouseEnter");
        TestGame.Run(0.05f);
        Engine.MouseButton = false;
        from.SendMessage("OnMouseUp");
        TestGame.Run(0.05f);
    }

    // Links every chain's tile to the tile of chain + shift in the next column (shift 0: all right).
    internal static void LinkAll(GameObject view, int shift)
    {
        var tiles = Puzzle(view);
        int rows = tiles.Max(t => t.chain) + 1, cols = tiles.Max(t => t.col) + 1;
        for (int c = 0; c + 1 < cols; c++)
            for (int r = 0; r < rows; r++) Link(Tile(view, c, r), Tile(view, c + 1, (r + shift) % rows));
    }

    // Home shows the three cards with their plays left; the games open at level 17 (a popup
    // says so once); three plays a day, a fourth by video, then "used up today".
    [Fact]
    public void PlaygroundOpensAtLevel17WithThreePlaysADayAndAFourthByVideo()
    {
        TestGame.Start();
        var cards = OpenPlayground();
        Assert.Equal(3, cards.Length);
        Assert.All(cards, c => Assert.Equal("3_icon", PlaysLeft(c)));
        Assert.All(cards, c => Assert.Equal("icon_legal_info", Sprite(c, "mStartButton")));
        Assert.Null(Enter(cards[1], TTViewNameConst.TT_ZUMA_VIEW));
        Assert.Equal("关通关后解锁16", TestGame.Text(TestGame.View(TTViewNameConst.TT_TOAST), "mMessageTxt"));

        Data.UserLevelData.MaxUnlockLevel = 17;
        Data.SaveData();
        TestGame.Restart();
        TestGame.Press(TestGame.View(TTViewNameConst.TT_PLAYGROUND_UNLOCK_VIEW), "mConfirmButton");
        TestGame.Run(0.1f);
        Assert.Null(TestGame.View(TTViewNameConst.TT_PLAYGROUND_UNLOCK_VIEW));
        TestGame.Restart();
        Assert.Null(TestGame.View(TTViewNameConst.TT_PLAYGROUND_UNLOCK_VIEW));

        cards = OpenPlayground();
        Assert.All(cards, c => Assert.Equal("icon_by_hint", Sprite(c, "mStartButton")));
        // The cards' examples play on a loop: the Watermelon example's fruit merge up to an 11, and
        // the Zuma example's tiles go round without ending a game.
        RunUntil(() => cards[0].GetComponentsInChildren<TinyWatermelonEmoji>().Any(e => e.EmojiIndex == 11), 14f);
        Assert.Contains(cards[0].GetComponentsInChildren<TinyWatermelonEmoji>(), e => e.EmojiIndex == 11);
        Assert.NotEmpty(cards[1].GetComponentsInChildren<ZumaTutorialMovingTile>());
        Assert.Null(TestGame.View(TTViewNameConst.TT_REWARD_COIN_VIEW));
        for (int left = 3; left >= 0; left--)
        {
            var zuma = cards[1];
            Assert.Equal(left + "_icon", PlaysLeft(zuma));
            Assert.Equal(left == 0, zuma.transform.Find("mStartButton/VideoImage").gameObject.activeSelf);
            Assert.NotNull(Enter(zuma, TTViewNameConst.TT_ZUMA_VIEW));
            Assert.Null(TestGame.View(TTViewNameConst.TT_PLAYGROUND_VIEW));
            RunUntil(() => TestGame.View(TTViewNameConst.TT_REWARD_COIN_VIEW) != null, 60f);
            TestGame.Run(3f);
            Tap(TestGame.View(TTViewNameConst.TT_REWARD_COIN_VIEW), "mReceiveText");
            TestGame.Run(1.5f);
            cards = Cards();
        }
        Assert.False(cards[1].transform.Find("mStartButton").gameObject.activeSelf);
        Assert.True(cards[1].transform.Find("mNotEnoughTimesText").gameObject.activeSelf);
        Assert.Equal("3_icon", PlaysLeft(cards[2]));
        Tap(cards[1].gameObject, "mZumaExampleObj");
        TestGame.Run(0.1f);
        Assert.Equal("今日次数已用完", TestGame.Text(TestGame.View(TTViewNameConst.TT_TOAST), "mMessageTxt"));
        Assert.Null(TestGame.View(TTViewNameConst.TT_ZUMA_VIEW));
        Assert.Equal(0, Data.UserLevelData.ZumaPlayTimes);
        Assert.Empty(Engine.Errors);
    }

    // Choosing two alike removes them and pays a coin each; the chain closes up, and the tiles
    // that meet across the gap, alike, go too as a combo (two coins each); a tile reaching the hole
    // ends the game with the reward view.
    [Fact]
    public void ZumaPairsVanishTheChainClosesAndNeighboursAlikeCombo()
    {
        StartAtLevel17();
        var (zuma, f, s) = EnterZuma(OpenPlayground()[1], (e, f, s) => f > 1 && f + 1 < s && e[f - 1] == e[f + 1] && e[f - 2] != e[f - 1]);
        var chain = ZumaChain(zuma);
        RunUntilMoving(chain[s]);
        Choose(chain[f]);
        Choose(chain[s]);
        TestGame.Run(1.8f);

        var left = ZumaChain(zuma).Where(t => t.IsTileMove()).ToList();
        foreach (var gone in new[] { f - 1, f, f + 1, s }) Assert.DoesNotContain(chain[gone], left);
        Assert.Contains(zuma.GetComponentsInChildren<ComboObj>(), c => Sprite(c, "mComboImage").StartsWith("combo_"));
        Assert.True(int.Parse(TestGame.Text(zuma, "Bg/Content/BalanceBg/CoinCountText")) >= 6);
        // Closed up: the tiles left run one gap apart.
        TestGame.Run(1.5f);
        left = ZumaChain(zuma).Where(t => t.IsTileMove()).ToList();
        var gaps = left.Zip(left.Skip(1), (a, b) => Along(a) - Along(b)).ToList();
        Assert.True(gaps.Max() < 1.3f * gaps.Min(), string.Join(" ", gaps));

        RunUntil(() => TestGame.View(TTViewNameConst.TT_REWARD_COIN_VIEW) != null, 60f);
        TestGame.Run(0.1f);
        Assert.Equal("+" + TestGame.Text(zuma, "Bg/Content/BalanceBg/CoinCountText"), TestGame.Text(TestGame.View(TTViewNameConst.TT_REWARD_COIN_VIEW), "mAvailableCoinText"));
        Assert.Empty(Engine.Errors);
    }

    // 48 tiles on a 7×7 grid; dragging tiles into the free cell until three alike form a chain
    // clears them for a coin each; the 180 s clock ends the game with the reward view.
    [Fact]
    public void KlotskiDraggedTilesMakeAChainThatPaysACoinEachUntilTheClockEnds()
    {
        StartAtLevel17();
        var view = Enter(OpenPlayground()[2], TTViewNameConst.TT_KLOTSKI_VIEW);
        Assert.Equal(48, Board(view).Count);
        Assert.DoesNotContain(new Vector2Int(1, 7), Board(view).Keys);

        foreach (var (from, to) in MovesToAChain(view))
        {
            Assert.Equal(48, Board(view).Count);
            Drag(Board(view)[from], to);
        }
        TestGame.Run(0.6f);
        Assert.Equal(45, Board(view).Count);
        Assert.Equal("3", TestGame.Text(view, "mCoinCountText"));

        TestGame.Run(170f);
        Assert.Null(TestGame.View(TTViewNameConst.TT_REWARD_COIN_VIEW));
        TestGame.Run(10f);
        Assert.Equal("+3", TestGame.Text(TestGame.View(TTViewNameConst.TT_REWARD_COIN_VIEW), "mAvailableCoinText"));
        Assert.Equal(0f, TestGame.Get<Image>("ProgressImg").fillAmount);
        Assert.Empty(Engine.Errors);
    }

    // Dropped fruit falls; two alike that touch merge into the next and score; fruit piled into
    // the warning line ends the game; one revive by video; then the reward view pays score/10 coins,
    // double by video, and the best score is kept.
    [Fact]
    public void WatermelonFruitMergesUntilThePileReachesTheLineThenOneReviveAndTheReward()
    {
        StartAtLevel17();
        var view = Enter(OpenPlayground()[0], TTViewNameConst.TT_WATERMELON_GAME_VIEW);
        Drop(540f);
        Drop(540f);
        TestGame.Run(1.5f);
        Assert.Equal(new[] { 1, 2 }, Fruit(view).Select(e => e.EmojiIndex).OrderBy(i => i));
        Assert.Equal("icon_2", Fruit(view).Single(e => e.HasLanded).GetComponent<Image>().sprite.name);
        Assert.Equal("1", TestGame.Text(view, "mScoreText"));

        RunUntil(() => { Drop(540f); return TestGame.View(TTViewNameConst.TT_WATERMELON_GAME_CONTINUE_VIEW) != null; }, 600f);
        int before = Fruit(view).Count;
        TestGame.Press(TestGame.View(TTViewNameConst.TT_WATERMELON_GAME_CONTINUE_VIEW), "mContinueButton");
        TestGame.Run(1f);
        Assert.Null(TestGame.View(TTViewNameConst.TT_WATERMELON_GAME_CONTINUE_VIEW));
        Assert.True(Fruit(view).Count < before);

        RunUntil(() => { Drop(540f); return TestGame.View(TTViewNameConst.TT_WATERMELON_REWARD_VIEW) != null; }, 600f);
        Assert.Null(TestGame.View(TTViewNameConst.TT_WATERMELON_GAME_CONTINUE_VIEW));
        var reward = TestGame.View(TTViewNameConst.TT_WATERMELON_REWARD_VIEW);
        int score = int.Parse(TestGame.Text(reward, "mScoreText")), coins = Data.UserBackPackData.UserCoin;
        Assert.Equal(score.ToString(), TestGame.Text(reward, "mBestScoreText"));
        Assert.Equal(((int)Math.Round(score / 10.0)).ToString(), TestGame.Text(reward, "mCoinText"));
        TestGame.Press(reward, "mDoubleRewardButton");
        TestGame.Run(0.5f);
        Assert.Equal(coins + 2 * (int)Math.Round(score / 10.0), Data.UserBackPackData.UserCoin);
        Assert.Null(TestGame.View(TTViewNameConst.TT_WATERMELON_GAME_VIEW));
        Assert.Equal("2_icon", PlaysLeft(Cards()[0]));
        TestGame.Restart();
        Assert.Equal(score, Data.UserLevelData.WatermelonBestScore);
        Assert.Empty(Engine.Errors);
    }

    // In the link-up puzzle's view, linking tiles of other chains turns the lines red and deals
    // the board again; linking every chain right pays a coin per linked tile and moves to the next
    // level; the 120 s clock ends the game.
    [Fact]
    public void PuzzleRightLinksPayAndAdvanceWrongOnesTurnRedAndReshuffle()
    {
        TestGame.Start();
        var view = TTWindowController.ShowNormalView(TTViewNameConst.TT_EMOJI_PUZZLE_VIEW);
        TestGame.Run(0.1f);
        Assert.Equal("LevelNum1", TestGame.Text(view, "Bg/Content/LevelText"));
        var dealt = Puzzle(view).Select(t => t.tile).ToList();

        LinkAll(view, 1);
        Assert.Equal(3, Lines(view).Count);
        Assert.All(Lines(view), l => Assert.Equal(Color.red, l.startColor));
        TestGame.Run(1.1f);
        Assert.Empty(Lines(view));
        Assert.DoesNotContain(Puzzle(view), t => dealt.Contains(t.tile));
        Assert.Equal("LevelNum1", TestGame.Text(view, "Bg/Content/LevelText"));
        Assert.Equal(0, Data.UserBackPackData.UserCoin);

        LinkAll(view, 0);
        Assert.All(Lines(view), l => Assert.NotEqual(Color.red, l.startColor));
        Assert.Equal(6, Data.UserBackPackData.UserCoin);
        TestGame.Run(1.1f);
        Assert.Equal("LevelNum2", TestGame.Text(view, "Bg/Content/LevelText"));
        Assert.Equal(2, Data.UserLevelData.PuzzleGameCurrentLevel);

        TestGame.Run(110f);
        Assert.Null(TestGame.View(TTViewNameConst.TT_REWARD_COIN_VIEW));
        TestGame.Run(10f);
        Assert.NotNull(TestGame.View(TTViewNameConst.TT_REWARD_COIN_VIEW));
        Assert.Empty(Engine.Errors);
    }

    // The pause view stops a game's clock and moves and shows the plays left; continue goes on;
    // quit returns to the playground without taking a play.
    [Fact]
    public void MiniGamePauseStopsTheGameContinueResumesQuitLeavesThePlay()
    {
        StartAtLevel17();
        var zuma = Enter(OpenPlayground()[1], TTViewNameConst.TT_ZUMA_VIEW);
        TestGame.Run(4f);
        var lead = ZumaChain(zuma)[0].transform;
        TestGame.Press(zuma, "mPauseButton");
        TestGame.Run(0.1f);
        var pause = TestGame.View(TTViewNameConst.TT_TINY_GAME_PAUSE_VIEW);
        Assert.Equal("3", TestGame.Text(pause, "PauseMask/PauseBg/TimesBg/TimesText"));
        var at = lead.position;
        TestGame.Run(2f);
        Assert.Equal(at, lead.position);
        TestGame.Press(pause, "mCancelButton");
        TestGame.Run(0.5f);
        Assert.Null(TestGame.View(TTViewNameConst.TT_TINY_GAME_PAUSE_VIEW));
        Assert.NotEqual(at, lead.position);
        TestGame.Press(zuma, "mPauseButton");
        TestGame.Run(0.1f);
        TestGame.Press(TestGame.View(TTViewNameConst.TT_TINY_GAME_PAUSE_VIEW), "mConfirmButton");
        TestGame.Run(0.5f);
        Assert.Null(TestGame.View(TTViewNameConst.TT_ZUMA_VIEW));

        var card = Cards()[2];
        var klotski = Enter(card, TTViewNameConst.TT_KLOTSKI_VIEW);
        TestGame.Run(10f);
        TestGame.Press(klotski, "mPauseButton");
        TestGame.Run(0.1f);
        float clock = TestGame.Get<Image>("ProgressImg").fillAmount;
        TestGame.Run(5f);
        Assert.Equal(clock, TestGame.Get<Image>("ProgressImg").fillAmount);
        TestGame.Press(TestGame.View(TTViewNameConst.TT_TINY_GAME_PAUSE_VIEW), "mConfirmButton");
        TestGame.Run(0.5f);
        Assert.Null(TestGame.View(TTViewNameConst.TT_KLOTSKI_VIEW));
        var cards = Cards();
        Assert.All(cards, c => Assert.Equal("3_icon", PlaysLeft(c)));
        Assert.Empty(Engine.Errors);
    }

    // At a game's end the reward view takes one play and offers the coins won: receive (shown
    // after 3 s) pays them once however often it is tapped, double pays them twice by video; either
    // way back to the playground.
    [Fact]
    public void RewardViewTakesAPlayAndPaysTheCoinsOnceOrTwiceByVideo()
    {
        StartAtLevel17();
        var card = OpenPlayground()[1];
        int coins = 0;
        foreach (int times in new[] { 1, 2 })
        {
            var (zuma, f, s) = EnterZuma(card, (e, f, s) => true);
            RunUntilMoving(ZumaChain(zuma)[s]);
            Choose(ZumaChain(zuma)[f]);
            Choose(ZumaChain(zuma)[s]);
            RunUntil(() => TestGame.View(TTViewNameConst.TT_REWARD_COIN_VIEW) != null, 60f);
            TestGame.Run(0.1f);
            var reward = TestGame.View(TTViewNameConst.TT_REWARD_COIN_VIEW);
            int won = int.Parse(TestGame.Text(reward, "mAvailableCoinText").TrimStart('+'));
            Assert.True(won >= 2);
            Assert.Equal(coins.ToString(), TestGame.Text(reward, "mBalanceImage/CoinCount"));
            Assert.Equal(4 - times, Data.UserLevelData.ZumaPlayTimes);
            if (times == 1)
            {
                Assert.False(reward.transform.Find("mReceiveText").gameObject.activeSelf);
                TestGame.Run(3f);
                Tap(reward, "mReceiveText");
                Tap(reward, "mReceiveText");
            }
            else TestGame.Press(reward, "mDoubleReceiveButton");
            TestGame.Run(1.5f);
            coins += times * won;
            Assert.Equal(coins, Data.UserBackPackData.UserCoin);
            Assert.Null(TestGame.View(TTViewNameConst.TT_ZUMA_VIEW));
            card = Cards()[1];
            Assert.Equal(3 - times + "_icon", PlaysLeft(card));
        }
        TestGame.Restart();
        Assert.Equal(coins, Data.UserBackPackData.UserCoin);
        Assert.Empty(Engine.Errors);
    }
}
