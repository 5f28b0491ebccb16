/*
 * Runs a drop-and-merge minigame. InitController creates the collections, and BuildGame resets a
 * round and spawns the first piece. The mouse handlers drag the newest piece sideways and drop it,
 * and another piece spawns 0.51 s later. MergeWatermelonEmoji replaces two given pieces with one
 * of the next index, adds score, and plays the reward animation at the top index. The remaining
 * methods turn score into coins and keep the best score and play count in the user data.
 */
using DG.Tweening;
using BranoLio;
using PrivaTix;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bookkeeping for one piece. isDropped is set only when a spawned piece is released; merged pieces
/// keep false but are inserted at the front of the list.
/// </summary>
public class WatermelonEmojiInfo
{
    public int emojiIndex;
    public Transform trans;
    public bool isDropped = false;
}


public class TTWatermelonGameController : Singleton<TTWatermelonGameController>
{
    //构建的所有emoji
    private List<WatermelonEmojiInfo> AllWatermelons;

    //已经匹配的西瓜id
    private Dictionary<int, int> MatchWatermelonDic;
    /// <summary>
    /// Hash codes of transforms already used in a merge. BuildGame clears it, and within a round it
    /// only grows, so a transform takes part in at most one merge.
    /// </summary>
    private List<int> MatchWatermelonIdList;

    //西瓜的父容器
    private Transform mWatermelonTrans;

    //西瓜在父容器中的原始坐标
    private Vector3 watermelonOriginLocalPos;

    //是否鼠标按下状态
    private bool isTouching = false;

    //游戏是否已经结束
    private bool isGameOver = false;

    //是否允许构建emoji
    private bool canBuildEmoji = true;

    //累计构建emoji的次数
    private int buildEmojiCount = 0;

    //当前换取的硬币
    private int curCoin = 0;

    //当前得分
    private int curScore = 0;

    //最大emoji图片的索引    
    public int MaxEmojiIndex { get => 11; }

    //是否可以复活
    private bool canRelive = true;
    public bool CanRelive { get => canRelive; set => canRelive = value; }

    /// <summary>
    /// Must run before BuildGame, which only clears these collections and never creates them.
    /// </summary>
    public void InitController()
    {
        AllWatermelons = new List<WatermelonEmojiInfo>();
        MatchWatermelonDic = new Dictionary<int, int>();
        MatchWatermelonIdList = new List<int>();

        buildEmojiCount = 0;
        isTouching = false;
        isGameOver = false;
        canBuildEmoji = true;
        canRelive = true;
        curCoin = 0;
        curScore = 0;
    }

    public bool IsGameOver()
    {
        return this.isGameOver;
    }

    public void SetGameOver(bool gameOver)
    {
        // LevelFinish runs only on a change from false to true, so repeated game-over reports open
        // one popup.
        if (!isGameOver && gameOver)
        {
            LevelFinish();
        }

        isGameOver = gameOver;
    }

    //设置西瓜父容器信息 
    public void SetWatermelonTrans(Transform trans)
    {
        mWatermelonTrans = trans;
        // The spawn point is in the container's local space: the container's own localPosition
        // raised by Screen.height / 3.2. For example, a 1920-pixel-high screen gives 600.
        watermelonOriginLocalPos = trans.localPosition + new Vector3(0, Screen.height / 3.2f);
    }

    public void BuildGame()
    {
        canRelive = true;

        AllWatermelons.Clear();

        MatchWatermelonDic.Clear();
        MatchWatermelonIdList.Clear();

        ResetBuildEmojiCount();
        this.SetGameOver(false);

        ResetCoin();
        ResetScore();

        // The counter was just reset to 0, so the first piece of a round is index 1.
        int nextEmojiIndex = this.GetEmojiIndex();
        BuildWatermelon(nextEmojiIndex);
    }

    //随机获取下一个emoji
    private int GetEmojiIndex()
    {
        int emojiIndex = 1;

        // buildEmojiCount counts pieces already spawned. Counts 0 to 2 give index 1, count 3 gives
        // 2 and count 4 gives 3, a fixed opening before the random draws.
        if (buildEmojiCount < 3)
        {
            emojiIndex = 1;
        }
        else if ((buildEmojiCount) == 3)
        {
            emojiIndex = 2;
        }
        else if ((buildEmojiCount) == 4)
        {
            emojiIndex = 3;
        }
        else if (buildEmojiCount < 10)
        {
            // Counts 5 to 9 give indices 1 to 4 with 30/20/20/30 percent; a roll of 0.62 gives 3.
            // Unity's float Range can return exactly 1, which matches no branch and keeps the
            // default 1.
            float roll = UnityEngine.Random.Range(0, 1f);
            if (roll < 0.3)
            {
                emojiIndex = 1;
            }
            else if (roll < 0.5)
            {
                emojiIndex = 2;
            }
            else if (roll < 0.7)
            {
                emojiIndex = 3;
            }
            else if (roll < 1)
            {
                emojiIndex = 4;
            }

        }
        else if (buildEmojiCount < 30)
        {
            // Counts 10 to 29 give indices 1 to 5 with 30/20/20/20/10 percent.
            float roll = UnityEngine.Random.Range(0, 1f);
            if (roll < 0.3)
            {
                emojiIndex = 1;
            }
            else if (roll < 0.5)
            {
                emojiIndex = 2;
            }
            else if (roll < 0.7)
            {
                emojiIndex = 3;
            }
            else if (roll < 0.9)
            {
                emojiIndex = 4;
            }
            else if (roll < 1)
            {
                emojiIndex = 5;
            }
        }
        else
        {
            // From 30 spawns on, indices 1 to 5 come with 15/15/20/25/25 percent.
            float roll = UnityEngine.Random.Range(0, 1f);
            if (roll < 0.15)
            {
                emojiIndex = 1;
            }
            else if (roll < 0.3)
            {
                emojiIndex = 2;
            }
            else if (roll < 0.5)
            {
                emojiIndex = 3;
            }
            else if (roll < 0.75)
            {
                emojiIndex = 4;
            }
            else if (roll < 1)
            {
                emojiIndex = 5;
            }
        }

        return emojiIndex;
    }

    //重置构建emoji的计数器
    public void ResetBuildEmojiCount()
    {
        buildEmojiCount = 0;
    }

    //重置当前硬币
    private void ResetCoin()
    {
        curCoin = 0;
    }

    //获取当前硬币数量
    public int GetCurCoin()
    {
        return curCoin;
    }

    //重置当前得分
    private void ResetScore()
    {
        curScore = 0;
    }

    //构建西瓜方块
    public void BuildWatermelon(int emojiIndex)
    {
        // Sprites are loaded by index, so an icon_N resource is needed for every index up to
        // MaxEmojiIndex.
        Sprite mSprite = Resources.Load("Images/WatermelonGameView/icon_" + emojiIndex, typeof(Sprite)) as Sprite;
        GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/WatermelonGameView/WatermelonEmoji")) as GameObject;
        obj.transform.SetParent(mWatermelonTrans);

        obj.transform.GetComponent<Image>().sprite = mSprite;
        obj.transform.GetComponent<Image>().SetNativeSize();

        // The piece is initialised but not enabled here; OnReleaseMouse calls EnableComponent when
        // the player drops it.
        obj.transform.GetComponent<WatermelonEmoji>().InitComponent();
        obj.transform.GetComponent<WatermelonEmoji>().EmojiIndex = emojiIndex;

        // Starts at scale zero at the spawn point and grows to full size over 0.2 s.
        obj.transform.localScale = Vector3.zero;
        obj.transform.localPosition = watermelonOriginLocalPos;

        obj.transform.DOScale(Vector3.one, 0.2f);

        AllWatermelons.Add(new WatermelonEmojiInfo() { emojiIndex = emojiIndex, trans = obj.transform });
        // Only spawned pieces count here, not merged ones, and this count drives the ramp in
        // GetEmojiIndex.
        buildEmojiCount += 1;
    }

    #region 点击事件
    public void OnMouseDown()
    {
        if (isGameOver)
        {
            return;
        }

        //按下鼠标
        if (Input.GetMouseButtonDown(0))
        {
            isTouching = true;
        }
    }

    public void OnMouseDrag()
    {
        if (isTouching)
        {
            if (isGameOver)
            {
                return;
            }

            // Only the last list entry, the newest spawned piece, is moved, and only until it has
            // been dropped.
            WatermelonEmojiInfo lastEmojiInfo = AllWatermelons.Last();
            if (lastEmojiInfo.isDropped == true)
            {
                return;
            }

            // Projects the pointer into world space at the container's depth, then changes only x,
            // so the piece keeps its spawn height.
            Vector3 mScreenSpace = Camera.main.WorldToScreenPoint(mWatermelonTrans.position);
            Vector3 current = Input.mousePosition;
            current.z = mScreenSpace.z;
            Vector3 mPosition = Camera.main.ScreenToWorldPoint(current);
            lastEmojiInfo.trans.position = new Vector3(mPosition.x, lastEmojiInfo.trans.position.y, lastEmojiInfo.trans.position.z);
        }
    }

    public void OnReleaseMouse()
    {
        if (Input.GetMouseButtonUp(0))
        {
            if (isGameOver)
            {
                return;
            }
            isTouching = false;

            WatermelonEmojiInfo lastEmojiInfo = AllWatermelons.Last();
            if (lastEmojiInfo.isDropped == true)
            {
                return;
            }

            // Marking isDropped stops a second release from dropping the same piece. The next
            // spawn is delayed 0.51 s through a coroutine run on PrivaTixManager.
            lastEmojiInfo.trans.GetComponent<WatermelonEmoji>().EnableComponent();
            TTSoundController.PlayDrop();
            lastEmojiInfo.isDropped = true;

            MonoSingleton<PrivaTixManager>.Instance.StartCoroutine(CoroutineUtils.DelayAction(0.51f, () =>
            {
                int nextEmojiIndex = this.GetEmojiIndex();
                BuildWatermelon(nextEmojiIndex);
            }));
        }
    }
    #endregion

    //合成西瓜
    public void MergeWatermelonEmoji(Transform trans1, Transform trans2, int emojiIndex, bool hasLanded)
    {
        //避免重复匹配
        int id1 = Mathf.Max(trans1.GetHashCode(), trans2.GetHashCode());
        int id2 = Mathf.Min(trans1.GetHashCode(), trans2.GetHashCode());
        // Ordering the two hash codes gives the same pair whichever piece reports the contact. If
        // either transform already merged, the call returns, so a second report adds no score and
        // no new piece.
        if (MatchWatermelonIdList.Contains(id1) || MatchWatermelonIdList.Contains(id2))
        {
            return;
        }

        MatchWatermelonIdList.Add(id1);
        MatchWatermelonIdList.Add(id2);

        //合成新西瓜
        int newEmojiIndex = emojiIndex + 1;
        // The new piece goes to the midpoint in local space; x values of 100 and 140 give 120.
        float posX = (trans1.localPosition.x + trans2.localPosition.x) / 2;
        float posY = (trans1.localPosition.y + trans2.localPosition.y) / 2;

        // Score rises by the index of the merged pieces, so two index-3 pieces add 3.
        this.AddScore(emojiIndex);
        this.RefreshViewScore();

        //销毁
        GameObject.Destroy(trans1.gameObject);
        GameObject.Destroy(trans2.gameObject);

        // The special sound plays once the result reaches MaxEmojiIndex, as when two index-10
        // pieces make 11.
        if ((emojiIndex + 1) < MaxEmojiIndex)
        {
            TTSoundController.PlayMerge();
        }
        else
        {
            TTSoundController.PlayMergeWatermelon();
        }

        this.BuildMergeWatermelonEmoji(newEmojiIndex, new Vector3(posX, posY), hasLanded);
    }

    /// <summary>
    /// Unlike BuildWatermelon, the piece is enabled at once at full scale at the merge point, and
    /// buildEmojiCount is not raised.
    /// </summary>
    private void BuildMergeWatermelonEmoji(int emojiIndex, Vector3 pos, bool hasLanded)
    {
        //加载存放emoji图片
        Sprite mSprite = Resources.Load("Images/WatermelonGameView/icon_" + emojiIndex, typeof(Sprite)) as Sprite;
        GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/WatermelonGameView/WatermelonEmoji")) as GameObject;
        obj.transform.SetParent(mWatermelonTrans);

        obj.transform.GetComponent<Image>().sprite = mSprite;
        obj.transform.GetComponent<Image>().SetNativeSize();

        obj.transform.GetComponent<WatermelonEmoji>().InitComponent();
        obj.transform.GetComponent<WatermelonEmoji>().EmojiIndex = emojiIndex;
        obj.transform.GetComponent<WatermelonEmoji>().EnableComponent();
        obj.transform.GetComponent<WatermelonEmoji>().HasLanded = hasLanded;

        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = pos;
        obj.transform.GetComponent<WatermelonEmoji>().DoMergeAni();

        // Inserting at the front keeps the list's last entry on the newest spawned piece, which
        // the mouse handlers use.
        AllWatermelons.Insert(0, new WatermelonEmojiInfo() { emojiIndex = emojiIndex, trans = obj.transform });

        //最终形态变大西瓜动画
        if (emojiIndex == MaxEmojiIndex)
        {
            RewardBigWatermelon();
        }

        //合成西瓜液体动画
        GameObject liquid = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/WatermelonGameView/MergeLiquid")) as GameObject;
        liquid.transform.SetParent(mWatermelonTrans);
        liquid.transform.localScale = Vector3.one;
        // The liquid effect takes the new piece's rect size and starts with no delay.
        liquid.transform.GetComponent<MergeLiquid>().PlayMergeLiquid(pos, obj.transform.GetComponent<RectTransform>().rect.size, 0);
    }

    //播放警告动画
    public void PlayWarning()
    {
        // Only the warning line is started here; the background flash is the separate
        // PlayWarningBg.
        this.PlayWarningLine();
    }

    public void PlayWarningBg()
    {
        // WarningBg and WarningLine are looked up by name under the container's parent on each
        // call.
        Image mWarningBg = mWatermelonTrans.parent.Find("WarningBg").GetComponent<Image>();
        TTSoundController.PlayWarning();
        mWarningBg.gameObject.SetActive(true);
        mWarningBg.color = new Color(1, 1, 1, 0);

        // Each WarningAni fades in and back out over 1/7 s each, about 0.29 s in all, which is
        // shorter than the 1/3 s value passed to LoopAction.
        MonoSingleton<PrivaTixManager>.Instance.StartCoroutine(CoroutineUtils.LoopAction(5 + 1, 1 / 3.0f, () =>
        {
            WarningAni();

        }, true));
    }

    private void WarningAni()
    {
        var warningBg = mWatermelonTrans.parent.Find("WarningBg").GetComponent<Image>();

        if (warningBg == null)
        {
            return;
        }

        warningBg.DOFade(1, 1 / 7.0f).OnComplete(() =>
        {
            warningBg.DOFade(0, 1 / 7.0f);
        });
    }

    private void PlayWarningLine()
    {
        Image mWarningLine = mWatermelonTrans.parent.Find("WarningLine").GetComponent<Image>();
        mWarningLine.gameObject.SetActive(true);
        mWarningLine.color = new Color(1, 1, 1, 0);

        MonoSingleton<PrivaTixManager>.Instance.StartCoroutine(CoroutineUtils.LoopAction(5 + 1, 1 / 3.0f, () =>
        {
            LineAni();
        }, true));
    }

    private void LineAni()
    {
        var warningLine = mWatermelonTrans.parent.Find("WarningLine").GetComponent<Image>();

        if (warningLine == null)
        {
            return;
        }

        warningLine.DOFade(1, 1 / 7.0f).OnComplete(() =>
        {
            warningLine.DOFade(0, 1 / 7.0f);
        });
    }

    /// <summary>
    /// 通过动画获取金币
    /// </summary>
    /// <param name="pos"></param>
    public void ShowCoinAni(Vector3 pos)
    {
        Transform content = mWatermelonTrans.parent;
        var curCountText = content.Find("BalanceBg/CoinCount").GetComponent<TMPro.TextMeshProUGUI>();
        var coinIcon = content.Find("BalanceBg/CoinIcon");
        // The fly animation receives the coin count from before the increment; then curCoin rises
        // by one and the view is updated.
        BrameTo.CoinAnimationController.CoinFlyAnim(curCountText, coinIcon, pos, curCoin, 0);

        curCoin += 1;
        RefreshViewCoin();
    }

    public void RefreshViewCoin()
    {
        mWatermelonTrans.parent.GetComponent<TTWatermelonGameView>().RefreshCoinCount(curCoin);
    }

    /// <summary>
    /// 增加分数
    /// </summary>
    /// <param name="index"></param>
    public void AddScore(int index)
    {
        curScore += index;
    }

    public void RefreshViewScore()
    {
        mWatermelonTrans.parent.GetComponent<TTWatermelonGameView>().RefreshScore(curScore);
    }

    // 游戏结束
    public void LevelFinish()
    {
        // The first game over of a round offers to continue. Once ContinueGameAfterGameOver clears
        // canRelive, the next game over goes straight to the reward view.
        if (this.canRelive)
        {
            TTWindowController.ShowPopupView(TTViewNameConst.TT_WATERMELON_GAME_CONTINUE_VIEW);
        }
        else
        {
            TTWindowController.ShowPopupView(TTViewNameConst.TT_WATERMELON_REWARD_VIEW);
        }
    }

    //获取当前得分
    public int GetCurScore()
    {
        return curScore;
    }

    //获取最佳得分
    public int GetBestRecord()
    {
        // Reading the best score first stores the current score if it is higher. This only changes
        // memory, because SaveData is not called here.
        RefreshBestScore();
        return Singleton<TTUserDataController>.Instance.UserLevelData.WatermelonBestScore;
    }

    public void RefreshBestScore()
    {
        if (curScore > Singleton<TTUserDataController>.Instance.UserLevelData.WatermelonBestScore)
        {
            Singleton<TTUserDataController>.Instance.UserLevelData.WatermelonBestScore = curScore;
        }
    }

    //获取超越玩家占比
    public string GetSurpassedPlayerPercent()
    {
        // Measures the score against 1200 and caps the result at 99%; 300 gives 25%, and 1500
        // gives 99%.
        var ratio = curScore / (1200 * 1.0f);
        if (ratio >= 1)
        {
            ratio = 0.99f;
        }
        return ((int)System.Math.Round(ratio * 100)).ToString() + "%";
    }

    //获取奖励的金币数量
    public int GetRewardCoin()
    {
        // One coin per 10 points, rounded: 137 gives 14. Math.Round sends halves to the even
        // number, so 145 also gives 14.
        return (int)System.Math.Round(curScore / 10.0f);
    }

    // 领取奖励
    public void ReceiveCoin()
    {
        // Adds to the balance without calling SaveData.
        Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin += GetRewardCoin();
    }

    // 双倍领取奖励
    public void DoubleReceiveCoin()
    {
        Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin += 2 * GetRewardCoin();
    }

    //减少次数
    public void ReduceTimes()
    {
        Singleton<TTUserDataController>.Instance.UserLevelData.WatermelonPlayTimes -= 1;
        Singleton<TTUserDataController>.Instance.SaveData();
    }

    //获取剩余次数
    public int GetLeftTimes()
    {
        // Reports one fewer than the stored count, never below 0: a stored 3 gives 2, and 0 stays
        // 0.
        int leftCount = Singleton<TTUserDataController>.Instance.UserLevelData.WatermelonPlayTimes;
        if (leftCount > 0)
        {
            leftCount -= 1;
        }

        return leftCount;
    }

    //是否可以进入游戏
    public bool CanEnter()
    {
        return Singleton<TTUserDataController>.Instance.UserLevelData.WatermelonPlayTimes > 0;
    }

    //奖励大西瓜emo动画
    public void RewardBigWatermelon()
    {
        GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/WatermelonGameView/RewardBigWatermelon")) as GameObject;
        obj.transform.SetParent(mWatermelonTrans);

        obj.transform.localScale = Vector3.one;
        // Placed 100 units above the container's own localPosition, in the container's local
        // space.
        obj.transform.localPosition = mWatermelonTrans.localPosition + new Vector3(0, 100);

        obj.transform.GetComponent<RewardBigWatermelon>().EmojiMove();
    }

    //复活后继续游戏
    public void ContinueGameAfterGameOver()
    {
        //不能再复活
        canRelive = false;

        //清空1-6级emoji
        this.RemoveAllEmoji_1_6();

        // Clearing the flag lets the mouse handlers work again.
        isGameOver = false;
    }

    private void RemoveAllEmoji_1_6()
    {
        // Entries for pieces destroyed by merges stay in the list. Their transforms compare equal
        // to null under Unity's == and are skipped.
        foreach (var info in AllWatermelons)
        {
            if(info.trans ==null || info.trans.gameObject == null)
            {
                continue;
            }

            info.trans.GetComponent<WatermelonEmoji>().ResetLineTime();
        }

        foreach (var info in AllWatermelons)
        {
            // The newest spawned piece is kept, so the player still has a piece to drop after
            // continuing.
            if (info == AllWatermelons.Last())
            {
                continue;
            }

            if (info.emojiIndex <= 6)
            {
                if (info.trans == null || info.trans.gameObject == null)
                {
                    continue;
                }

                // Each removal waits a random 0 to 0.5 s, and the liquid effect uses the same
                // delay so both start together.
                var delay = UnityEngine.Random.Range(0, 0.5f);

                info.trans.GetComponent<WatermelonEmoji>().DestroyWatermelon(delay);

                //合成西瓜液体动画
                GameObject liquid = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/WatermelonGameView/MergeLiquid")) as GameObject;
                liquid.transform.SetParent(mWatermelonTrans);
                liquid.transform.localScale = Vector3.one;
                liquid.transform.GetComponent<MergeLiquid>().PlayMergeLiquid(info.trans.localPosition, info.trans.GetComponent<RectTransform>().rect.size, delay);
            }
        }

        // Takes the removed pieces out of the list with the same rule as the loop above: index 6
        // or below, but not the last entry.
        AllWatermelons.RemoveAll(c => c.emojiIndex <= 6 && c != AllWatermelons.Last());
    }
}
