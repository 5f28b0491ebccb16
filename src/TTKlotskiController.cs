/*
 * Runs a tile-sliding match game on a 7 by 7 board: 48 tiles, three of each of 16 emoji, fill
 * every cell except the top-left one. SetEmojiIndex shuffles the emoji ids and BuildTiles turns
 * them into tile objects. Each drag goes through AdjustTilePosByMousePos, which moves a tile only
 * into an empty cell that can be reached from it and lies on its row or column. CheckTileList then
 * clears one touching group of three equal tiles and adds coins, while RefreshProgressBar, called
 * each frame, counts down 180 s. InitController, SetParent, SetCoinProperty and both callbacks
 * must be set before BuildGame and play.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using PrivaTix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BrameTo;
using BranoLio;
using DG.Tweening;
using UnityEngine.EventSystems;


/// <summary>
/// 滑块拼图控制器
/// </summary>
public class TTKlotskiController : Singleton<TTKlotskiController>
{
    /// <summary>
    /// Tiles still on the board; a matched tile is removed, so an empty list means the level is
    /// finished.
    /// </summary>
    private List<KlotskiTileInfo> tileList;
    private Transform mTilesParent = null;
    /// <summary>
    /// Emoji ids in board order: entry k belongs to tile index k + 1 in BuildTiles.
    /// </summary>
    private List<int> mEmojiIndexList = null;
    private bool isPause = false;//是否暂停
    /// <summary>
    /// Share of the 180 s still left, from 1 down to 0; RefreshProgressBar passes it to
    /// SetProgressBar.
    /// </summary>
    private float amount = 1;//生命
    private float passedTime = 0f;//游戏开始后过去的时间
    private bool isTimeUp = false;//生命耗尽
    private int curCoin = 0;
    private float touchTime = 0;

    private List<Vector3> mousePosList = null;

    /// <summary>
    /// isPauseWarning blocks new warnings while the game is paused; isPlayingWarning blocks them
    /// while a warning run is still going.
    /// </summary>
    private bool isPauseWarning = false;
    private bool isPlayingWarning = false;

    private TextMeshProUGUI coinText = null;
    private Transform coinTrans = null;
    private Image mWarningBg = null;

    /// <summary>
    /// Receives the remaining time share each frame from RefreshProgressBar, so it must be assigned
    /// before the countdown runs.
    /// </summary>
    public Action<float> SetProgressBar = null;
    public Action ShowCoinFly = null;

    /// <summary>
    /// Must run before the other members, since it creates the lists that the shuffle, board and
    /// matching code use.
    /// </summary>
    public void InitController()
    {
        tileList = new List<KlotskiTileInfo>();
        mEmojiIndexList = new List<int>();
        mousePosList = new List<Vector3>();
        isPause = false;
        amount = 1;//生命
        passedTime = 0f;//游戏开始后过去的时间
        isTimeUp = false;//生命耗尽
        touchTime = 0;
        isPauseWarning = false;
        isPlayingWarning = false;
    }

    public void ReduceTimes()
    {
        // Spends one play of the stored count and saves it at once.
        TTUserDataController.Instance.UserLevelData.KlotskiPlayTimes--;
        TTUserDataController.Instance.SaveData();
    }

    public int GetLeftTimes()
    {
        int times = TTUserDataController.Instance.UserLevelData.KlotskiPlayTimes;
        // Returns the stored count less one, i.e. the plays left after the current one: 4 gives 3,
        // and 0 stays 0.
        if(times > 0)
        {
            times--;
        }
        return times;
    }

    public bool CanEnter()
    {
        return TTUserDataController.Instance.UserLevelData.KlotskiPlayTimes > 0;
    }

    public void SetCoinProperty(TextMeshProUGUI text, Transform trans)
    {
        coinText = text;
        coinTrans = trans;
    }


    public void SetEmojiIndex()
    {
        mEmojiIndexList.Clear();

        // Builds 48 ids, three copies each of 1 to 16, by inserting each copy at a random index
        // below the current count, then separates equal neighbours.
        for (int i = 0; i < 16; i++)
        {
            int emojiIndex = i + 1;

            for (int j = 0; j < 3; j++)
            {
                int index = UnityEngine.Random.Range(0, mEmojiIndexList.Count);
                mEmojiIndexList.Insert(index, emojiIndex);
            }
        }

        AdjustEmojiIndexList();
    }

    private void AdjustEmojiIndexList()
    {
        // Entry k sits at board index k + 1, so entries 1 apart are left-right neighbours and
        // entries 7 apart are up-down neighbours (a distance of 1 also pairs the last cell of one
        // row with the first cell of the next). For each equal pair found, the neighbour is moved
        // to a random index, and the whole pass repeats recursively.
        bool adjust = false;

        //1和7的循环推动是对的，如果发现有问题，再一次循环推动
        for (int i = 0; i < mEmojiIndexList.Count; i++)
        {
            //向左
            if (i - 1 > 0)
            {
                if (mEmojiIndexList[i] == mEmojiIndexList[i - 1])
                {
                    int rIndex = i - 1;
                    int rValue = mEmojiIndexList[i - 1];

                    // Every removal is paired with one insert, so the list keeps its 48 entries.
                    mEmojiIndexList.RemoveAt(rIndex);
                    int index = UnityEngine.Random.Range(0, mEmojiIndexList.Count);
                    mEmojiIndexList.Insert(index, rValue);
                    adjust = true;
                }
            }
            //向上
            if (i - 7 > 0)
            {
                if (mEmojiIndexList[i] == mEmojiIndexList[i - 7])
                {
                    int rIndex = i - 7;
                    int rValue = mEmojiIndexList[i - 7];

                    mEmojiIndexList.RemoveAt(rIndex);
                    int index = UnityEngine.Random.Range(0, mEmojiIndexList.Count);
                    mEmojiIndexList.Insert(index, rValue);
                    adjust = true;
                }
            }
            //向右
            if (i + 1 < 48)
            {
                // The i + 1 < 48 and i + 7 < 48 bounds keep the compared entry inside the 48-entry
                // list.
                if (mEmojiIndexList[i] == mEmojiIndexList[i + 1])
                {
                    int rIndex = i + 1;
                    int rValue = mEmojiIndexList[i + 1];

                    mEmojiIndexList.RemoveAt(rIndex);
                    int index = UnityEngine.Random.Range(0, mEmojiIndexList.Count);
                    mEmojiIndexList.Insert(index, rValue);
                    adjust = true;
                }
            }
            //向下
            if (i + 7 < 48)
            {
                if (mEmojiIndexList[i] == mEmojiIndexList[i + 7])
                {
                    int rIndex = i + 7;
                    int rValue = mEmojiIndexList[i + 7];

                    mEmojiIndexList.RemoveAt(rIndex);
                    int index = UnityEngine.Random.Range(0, mEmojiIndexList.Count);
                    mEmojiIndexList.Insert(index, rValue);
                    adjust = true;
                }
            }
        }


        // The recursion stops after the first full pass that finds no equal neighbours.
        if (adjust)
        {
            AdjustEmojiIndexList();
        }
    }

    public void SetParent(Transform parent)
    {
        mTilesParent = parent;
    }

    /// <summary>
    /// Runs CheckTileList to clear a group and test for a finished level.
    /// </summary>
    public void AdjustTilePosByTrans(Transform trans)
    {
        CheckTileList();
    }

    public void AdjustTilePosByMousePos(Vector3 pos, Transform trans)
    {
        // The world point, such as one from GetMousePos, becomes a board cell: first local to the
        // tile parent, then rounded to the nearest cell from 1 to 7.
        Vector3 localPos = mTilesParent.transform.InverseTransformPoint(pos);

        Vector2Int curLogicPos = GetLogicPosByLocalPos(localPos);

        // trans must be a tile still in tileList; for any other transform, Find returns null and
        // this line throws.
        Vector2Int originLogicPos = tileList.Find(_c => _c.tile == trans).logicPos;

        // The target must be an empty cell on the same row or column that can be reached from the
        // tile through empty cells. The tile's own cell is never in that list, so dropping a tile
        // in place moves nothing.
        if(!AvailabeVerticalAndHorizontalLogicPos(originLogicPos).Contains(curLogicPos))
        {
            return;
        }

        KlotskiTileInfo info = tileList.Find(_c => _c.tile == trans);

        int disX = Math.Abs(curLogicPos.x - info.logicPos.x);

        int disY = Math.Abs(curLogicPos.y - info.logicPos.y);

        if (disX > 1 && disY > 1)
        {
            return;
        }

        // logicPos changes at once while the sprite glides there over 0.06 s, so matching and
        // later drags already use the new cell.
        info.logicPos = curLogicPos;

        trans.DOLocalMove(GetLocalPosByLogicPos(curLogicPos), 0.06f).SetEase(Ease.Linear);
    }

    private bool IsLogicPosHasTile(Vector2Int logicPos)
    {
        // Find yields null when no tile holds the cell, and IndexOf(null) is -1 because the list
        // holds no null entries.
        return tileList.IndexOf(tileList.Find(_c => _c.logicPos == logicPos)) != -1;
    }

    public Vector3 GetMousePos()
    {
        // The tile parent's screen depth is reused as the mouse depth, so ScreenToWorldPoint
        // returns a point at the board's depth.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(mTilesParent.transform.position);
        Vector3 mousePos = Input.mousePosition;
        mousePos.z = screenPos.z;
        var worldPos = Camera.main.ScreenToWorldPoint(mousePos);
        return worldPos;
    }

    private List<Vector2Int> AvailabeVerticalAndHorizontalLogicPos(Vector2Int curLogicPos)
    {
        List<Vector2Int> availableLogicPos = AvailableLogicPos(curLogicPos);

        List<Vector2Int> availabeVerticalAndHorizontalLogicPos = new List<Vector2Int>();

        foreach (var pos in availableLogicPos)
        {
            // Keeps only reachable cells that share x or y with the tile, so a tile at (2,7) can
            // go to (1,7) but never move diagonally.
            if (pos.x == curLogicPos.x || pos.y == curLogicPos.y)
            {
                availabeVerticalAndHorizontalLogicPos.Add(pos);
            }
        }

        return availabeVerticalAndHorizontalLogicPos;
    }

    /// <summary>
    /// Finds every empty cell joined to curLogicPos through orthogonally adjacent empty cells. It
    /// lists the empty cells of the board and seeds positionHelpList with those one step from
    /// curLogicPos. It then expands the first unchecked entry, adding its empty neighbours, until
    /// every entry is checked.
    /// </summary>
    private List<Vector2Int> AvailableLogicPos(Vector2Int curLogicPos)
    {
        //所有空位
        List<Vector2Int> emptyPosList = new List<Vector2Int>();

        //遍历
        for (int y = 1; y <= 7; y++)
        {
            for (int x = 1; x <= 7; x++)
            {
                Vector2Int pos = new Vector2Int(x, y);

                // A cell is empty when no tile's logicPos equals it; at the start only (1,7)
                // qualifies.
                if (tileList.IndexOf(tileList.Find(_c=> _c.logicPos == pos)) == -1)
                {
                    emptyPosList.Add(pos);
                }
            }
        }

        var positionHelpList = new List<LogicPosTree>();


        foreach(var pos in emptyPosList)
        {
            if (Math.Abs(pos.x - curLogicPos.x) + Math.Abs(pos.y - curLogicPos.y) == 1)
            {

                var treeInfo = new LogicPosTree() { curLogicPos = pos };

                positionHelpList.Add(treeInfo);
            }
        }

        // curLogicPos holds the tile itself, so it never appears in the result. At the start the
        // tile at (2,7) gets [(1,7)], while the tile at (2,6), two steps away, gets an empty list
        // here.
        if(positionHelpList.Count == 0)
        {
            return new List<Vector2Int>();
        }

  
        do
        {

            var info = positionHelpList.Find(_c => _c.isChecked == false);

            var pos = info.curLogicPos;

            var left = pos + new Vector2Int(-1, 0);
            var right = pos + new Vector2Int(1, 0);
            var up = pos + new Vector2Int(0, 1);
            var down = pos + new Vector2Int(0, -1);

            if (emptyPosList.Contains(right) && IsVaildPos(right))
            {
                // Find returns null for a cell not yet listed, and Contains(null) is false, so
                // each cell is added only once.
                var findItem = positionHelpList.Find(_c => _c.curLogicPos == right);

                bool listContains = positionHelpList.Contains(findItem);

                if (!listContains)
                {
                    var treeInfo = new LogicPosTree() { curLogicPos = right };

                    positionHelpList.Add(treeInfo);
                }
            }

            if (emptyPosList.Contains(left) && IsVaildPos(left))
            {
                var findItem = positionHelpList.Find(_c => _c.curLogicPos == left);

                bool listContains = positionHelpList.Contains(findItem);

                if (!listContains)
                {
                    var treeInfo = new LogicPosTree() { curLogicPos = left };

                    positionHelpList.Add(treeInfo);
                }
            }

            if (emptyPosList.Contains(up) && IsVaildPos(up))
            {
                var findItem = positionHelpList.Find(_c => _c.curLogicPos == up);

                bool listContains = positionHelpList.Contains(findItem);

                if (!listContains)
                {
                    var treeInfo = new LogicPosTree() { curLogicPos = up };

                    positionHelpList.Add(treeInfo);
                }
            }

            if (emptyPosList.Contains(down) && IsVaildPos(down))
            {
                var findItem = positionHelpList.Find(_c => _c.curLogicPos == down);

                bool listContains = positionHelpList.Contains(findItem);

                if (!listContains)
                {

                    var treeInfo = new LogicPosTree() { curLogicPos = down };

                    positionHelpList.Add(treeInfo);
                }
            }

            // Once every entry has been expanded the loop condition ends the search; the list only
            // grows and holds at most the 49 board cells.
            info.isChecked = true;
        }
        while (positionHelpList.IndexOf(positionHelpList.Find(_c => _c.isChecked == false)) != -1);

        List<Vector2Int> availablePos = new List<Vector2Int>();

        foreach(var info in positionHelpList)
        {
            availablePos.Add(info.curLogicPos);
        }

        return availablePos;
    }

    private bool IsVaildPos(Vector2Int pos)
    {
        return pos.x > 0 && pos.x < 8 && pos.y > 0 && pos.y < 8;
    }

    public void BuildGame()
    {
        ResetProgress();

        // SetEmojiIndex must come before BuildTiles, which reads 48 entries from the emoji list;
        // ResetTimeUp clears the flag that ResetProgress leaves alone.
        SetEmojiIndex();

        BuildTiles();

        ResetProgress();

        ResetTimeUp();
    }

    private void BuildTiles()
    {
        tileList.Clear();

        ResetCurCoin();

        ContinueWarning();

        // Random.Range with ints excludes the upper bound, so the package index is 1 to 8, one
        // case each in GetEmojiPackageByIndex.
        int _rIndex = UnityEngine.Random.Range(1, 9);

        // Tile indexes 1 to 48 fill every cell except the one index 0 would give, (1,7), so that
        // cell starts empty and allows the first move.
        for (int i = 1; i < 49; i++)
        {
            var emojiIndex = mEmojiIndexList[i - 1];

            // All 48 tiles draw their sprite, tile_ plus the emoji id, from the one package folder
            // chosen above.
            var sprite = Resources.Load("Images/Tiles/" + GetEmojiPackageByIndex(_rIndex) + "/tile_"+emojiIndex, typeof(Sprite)) as Sprite;

            var emoji = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/KlotskiView/KlotskiTile")) as GameObject;
     
            // The prefab needs a child named emoji that has an Image.
            emoji.transform.Find("emoji").GetComponent<Image>().sprite = sprite;

            emoji.transform.SetParent(mTilesParent);

            emoji.transform.localScale = Vector3.one;

            emoji.transform.localPosition = GetLocalPosByLogicPos(GetTileLogicPosByIndex(i));

            KlotskiTileInfo info = new KlotskiTileInfo();

            info.emojiIndex = emojiIndex;

            info.logicPos = GetTileLogicPosByIndex(i);

            info.tile = emoji.transform;

            tileList.Add(info);
        }
    }

    public string GetEmojiPackageByIndex(int index)
    {
        // Any index outside 1 to 8 gives an empty package name.
        string package = "";
        switch (index)
        {
            case 1:
                package = "default";
                break;
            case 2:
                package = "fruits";
                break;
            case 3:
                package = "Japanese";
                break;
            case 4:
                package = "foods";
                break;
            case 5:
                package = "animals";
                break;
            case 6:
                package = "sports";
                break;
            case 7:
                package = "career";
                break;
            case 8:
                package = "transportation";
                break;
        }

        return package;
    }

    private Vector2Int GetTileLogicPosByIndex(int index)
    {
        // Row-major from the top: index 1 gives (2,7), 7 gives (1,6) and 48 gives (7,1).
        int x = index % 7 + 1;
        int y = 7 - index / 7;
        return new Vector2Int(x, y);
    }

    private Vector3 GetLocalPosByLogicPos(Vector2Int logicPos)
    {
        // Cells are 140 wide with the first centre at -423, so x 1 maps to -423 and x 7 to 417; y
        // works the same way.
        float x = (logicPos.x - 1) * 140 - 493 + 70;
        float y = (logicPos.y - 1) * 140 - 493 + 70;
        return new Vector3(x, y);
    }

    private Vector2Int GetLogicPosByLocalPos(Vector3 localPos)
    {
        // Inverts GetLocalPosByLogicPos: shift by 423, divide by the 140 cell size, round, add 1,
        // then clamp into 1 to 7. Example: local x -300 gives 123 / 140 = 0.88, which rounds to 1,
        // so cell 2, whose centre is -283.
        Vector3 pos = localPos + new Vector3(423, 423);
        int x = GetInt(pos.x / 140) + 1;
        int y = GetInt(pos.y / 140) + 1;

        if(x < 1) { x = 1; }
        if(x > 7) { x = 7; }

        if (y < 1) { y = 1; }
        if (y > 7) { y = 7; }
        
        return new Vector2Int(x, y);
    }

    private int GetInt(double value)
    {
        // Rounds to the nearest integer with halves going up: 2.5 gives 3, 2.4 gives 2 and -0.5
        // gives 0.
        int vFloor = (int)System.Math.Floor(value);
        int vCeiling = (int)System.Math.Ceiling(value);
        if (value - vFloor >= 0.5) return vCeiling;
        else return vFloor;
    }

    /// <summary>
    /// 检查游戏是否结束
    /// </summary>
    public void CheckTileList()
    {
        // Stops after the first group is cleared, because DestroyThreeSameIndex removes tiles from
        // tileList and the foreach cannot continue after that; each call clears at most one group.
        foreach (var tile in tileList)
        {
            if (DestroyThreeSameIndex(tile.logicPos, tile.emojiIndex))
            {
                break;
            }
        }

        // With the board empty, the reward popup opens after a 1 s DelayAction run on the
        // PrivaTixManager object.
        if (IsFinishLevel())
        {
            MonoSingleton<PrivaTixManager>.Instance.StartCoroutine(CoroutineUtils.DelayAction(1f, delegate { 
                TTWindowController.ShowPopupView(TTViewNameConst.TT_REWARD_COIN_VIEW);
            }));
        }
    }

    private bool DestroyThreeSameIndex(Vector2Int logicPos, int emojiIndex)
    {
        bool destoried = false;

        // Scans the eight surrounding cells row by row from the top-left; only the first two tiles
        // with the same emoji are tested with the centre tile.
        List<Vector2Int> eightDirPosList = new List<Vector2Int>();
        eightDirPosList.Add(logicPos + new Vector2Int(-1, 1));
        eightDirPosList.Add(logicPos + new Vector2Int(0, 1));
        eightDirPosList.Add(logicPos + new Vector2Int(1, 1));
        eightDirPosList.Add(logicPos + new Vector2Int(-1, 0));
        eightDirPosList.Add(logicPos + new Vector2Int(1, 0));
        eightDirPosList.Add(logicPos + new Vector2Int(-1, -1));
        eightDirPosList.Add(logicPos + new Vector2Int(0, -1));
        eightDirPosList.Add(logicPos + new Vector2Int(1, -1));
        
        List<KlotskiTileInfo> sameEmojiTileList = new List<KlotskiTileInfo>();

        // The first entry is the centre tile itself, so the count reaches 3 after two matching
        // neighbours.
        sameEmojiTileList.Add(tileList.Find(_c => _c.logicPos == logicPos));

        foreach (var pos in eightDirPosList)
        {
            if (tileList.IndexOf(tileList.Find(_c=> _c.logicPos == pos)) != -1)
            {
                var tileInfo = tileList.Find(_c => _c.logicPos == pos);

                if (tileInfo.emojiIndex == emojiIndex)
                {
                    sameEmojiTileList.Add(tileInfo);
                }
                
                if (sameEmojiTileList.Count == 3)
                {
                    break;
                }
            }
        }
        if (sameEmojiTileList.Count == 3)
        {
            // 判断相邻
            int dis1 = Math.Abs(sameEmojiTileList[0].logicPos.x - sameEmojiTileList[1].logicPos.x) + Math.Abs(sameEmojiTileList[0].logicPos.y - sameEmojiTileList[1].logicPos.y);
            int dis2 = Math.Abs(sameEmojiTileList[1].logicPos.x - sameEmojiTileList[2].logicPos.x) + Math.Abs(sameEmojiTileList[1].logicPos.y - sameEmojiTileList[2].logicPos.y);
            int dis3 = Math.Abs(sameEmojiTileList[0].logicPos.x - sameEmojiTileList[2].logicPos.x) + Math.Abs(sameEmojiTileList[0].logicPos.y - sameEmojiTileList[2].logicPos.y);

            // For three distinct cells the pairwise Manhattan distances sum to at least 4, and
            // exactly 4 for a straight run of three or an L shape. (2,2), (1,3), (2,3) gives 2 + 1
            // + 1 = 4 and is cleared; (2,2), (1,3), (3,1) gives 8 and is not.
            if (dis1 + dis2 + dis3 <= 4)
            {
                destoried = true;
                
                // Each cleared tile leaves tileList, stops taking drag events, flies a coin, is
                // destroyed and adds 1 coin, so a group is worth 3 and a full board 48.
                foreach (var info in sameEmojiTileList)
                {
                    tileList.Remove(info);
                    info.tile.GetComponent<EventTrigger>().enabled = false;
                    info.tile.GetComponent<KlotskiTile>().ShowCoinFly(coinText,coinTrans);
                    info.tile.GetComponent<KlotskiTile>().DestroyTile(null);
                    AddCoin(1);
                }
            }
        }
        return destoried;
    }

    private bool IsFinishLevel()
    {
        return tileList.Count == 0;
    }

    /// <summary>
    /// 【update】
    /// 刷新游戏进度条
    /// </summary>
    public void RefreshProgressBar()
    {
        // Stops while paused, after time has run out or once the board is cleared, so the popup
        // below opens at most once per round.
        if (isPause) { return; }
        if (amount < 0.01) { return; }
        if (IsFinishLevel()) { return; }
        
        passedTime += Time.deltaTime;

        // With 90 s passed, (180 - 90) / 180 gives 0.5.
        amount = (GetGameTime() - passedTime) / GetGameTime();

        // Below 0.01, i.e. after 178.2 s, the round ends as time up and the reward popup opens.
        if (amount < 0.01)
        {
            amount = 0;
            isTimeUp = true;
            TTWindowController.ShowPopupView(TTViewNameConst.TT_REWARD_COIN_VIEW);
        }

        // 30 / 180 is about 0.167, so warnings start in the last 30 s; Warning's own flags keep it
        // from restarting every frame.
        if(amount < 30f / GetGameTime())
        {
            Warning();
        }

        SetProgressBar(amount);
    }

    /// <summary>
    /// 游戏开始重置生命
    /// </summary>
    public void ResetProgress()
    {
        amount = 1;
        passedTime = 0f;
        isPause = false;
    }

    public bool IsTimeUp()
    {
        return isTimeUp;
    }

    public void ResetTimeUp()
    {
        isTimeUp = false;
    }

    /// <summary>
    /// 获取限定时长
    /// </summary>
    /// <returns></returns>
    private float GetGameTime()
    {
        return 180;
    }

    /// <summary>
    /// 设置是否暂停
    /// </summary>
    public void PauseGame()
    {
        // Also blocks new warnings until ContinueWarning runs.
        isPause = true;
        PauseWarning();
    }

    /// <summary>
    /// 继续游戏
    /// </summary>
    public void ContinueGame()
    {
        isPause = false;
        // Clearing isPlayingWarning lets a new warning start on the next frame in the last 30 s,
        // even while the delayed reset from the earlier warning is still pending.
        isPlayingWarning = false;
        ContinueWarning();
    }

    public void AddCoin(int count)
    {
        curCoin += count;

        RefreshViewCoinCount();
    }

    public int GetcurLevelCoin()
    {
        return curCoin;
    }

    public void RefreshViewCoinCount()
    {
        // coinText must have been set through SetCoinProperty first.
        coinText.text = curCoin.ToString();
    }

    public void ResetCurCoin()
    {
        curCoin = 0;
    }

    public void ReceiveCoinAni(int count)
    {
        // ShowCoinFly must be assigned before this call.
        ShowCoinFly();
        curCoin += count;
        RefreshViewCoinCount();
    }

    public void Warning()
    {
        // Returns while a warning run is active, while paused, or when no background has been set
        // through SetWarningBg.
        if (isPlayingWarning) { return; }

        if (isPauseWarning) { return; }

        if(mWarningBg == null) { return; }

        isPlayingWarning = true;

        TTSoundController.PlayWarning();

        mWarningBg.gameObject.SetActive(true);

        mWarningBg.color = new Color(1, 1, 1, 0);

        // WarningAni runs through LoopAction with 6 and 2/6 s; the DelayAction of 7 below then
        // clears isPlayingWarning so a later frame can start another run.
        MonoSingleton<PrivaTixManager>.Instance.StartCoroutine(CoroutineUtils.LoopAction(6, 2f / 6,()=> WarningAni(),true));

        MonoSingleton<PrivaTixManager>.Instance.StartCoroutine(CoroutineUtils.DelayAction(7, () => isPlayingWarning = false));
    }

    private void WarningAni()
    {
        if (mWarningBg == null) { return; }
        // One pulse fades to opaque over 1/7 s and back over 1/7 s, 2/7 s in all.
        mWarningBg.DOFade(1, 2f / 7 / 2).OnComplete(delegate { 
            mWarningBg.DOFade(0, 2f / 7 / 2);
        });
    }

    public void PauseWarning()
    {
        isPauseWarning = true;
    }

    public void ContinueWarning()
    {
        isPauseWarning = false;
    }

    public void SetWarningBg(Image warning)
    {
        mWarningBg = warning;
    }
}

/// <summary>
/// One tile's record: its emoji id, its scene transform and logicPos, the cell the game logic
/// treats as occupied, which is updated before the move tween ends.
/// </summary>
public class KlotskiTileInfo
{
    public int emojiIndex;
    public Transform tile;
    public Vector2Int logicPos;
}


/// <summary>
/// Flood-fill entry for AvailableLogicPos: one empty cell, with isChecked set once its neighbours
/// have been added.
/// </summary>
public class LogicPosTree
{
    public Vector2Int curLogicPos;
    public bool left;
    public bool right;
    public bool up;
    public bool down;
    public bool isChecked;
}
