/*
 * Runs a tile-matching round on a path, held as a singleton. A random level file supplies an
 * 8-wide grid of numbered cells, which becomes the ordered path, and a random emoji group becomes
 * the tile list. BuildGame draws the path lines, spawns one tile per entry and starts each moving
 * after a growing delay. Two selected tiles with the same emoji vanish and the earlier tiles move
 * back; after that move, a chain check removes equal pairs that now touch and raises the combo
 * count, which sets the coins paid per cleared tile. tileList and selectedTile are shared by every
 * step, so initController must run first and SetGameParent before BuildGame. An empty tile list
 * loads and builds a new board, and a tile reaching the hole ends the round.
 */
using System;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using BrameTo;
using TMPro;
using UnityEngine.UI;
using System.Linq;
using PrivaTix;
using BranoLio;
public class TTZumaController : Singleton<TTZumaController>
{
    /// <summary>
    /// Path points in grid coordinates, in path order; the last entry is the hole.
    /// </summary>
    List<Vector2Int> linePointLogicPosList;
    /// <summary>
    /// Live tiles in spawn order, with index 0 spawned first; the move-back and combo steps work on
    /// positions in this list.
    /// </summary>
    List<TileInfo> tileList;
    /// <summary>
    /// Current selection; AddSelectedTile keeps it to tiles with the same emoji.
    /// </summary>
    List<TileInfo> selectedTile;

    Transform mGameParent;

    ZumaSummary zumaSummary;

    TextMeshProUGUI mCoinText;
    Image mCoinImg;
    Image mWarningBg;

    int curLevel;

    bool isGameOver;
    bool isPause;

    private int mComboCount;
    private int curCoin;

    /// <summary>
    /// Starting step between tile spawn delays; BuildGame shrinks it tile by tile.
    /// </summary>
    private static float tileShowUpTime = 1f;

    /// <summary>
    /// Set in BuildGame to 1 divided by the tile count.
    /// </summary>
    private float tileShowUpRatio;

    /// <summary>
    /// Blocks new warnings while paused; a warning already running goes on.
    /// </summary>
    private bool isPauseWarning;
    /// <summary>
    /// Stays set for 7 s after a warning starts, so calls to Warning in that time return at once.
    /// </summary>
    private bool isPlayingWarning;
    #region init
    /// <summary>
    /// Must run before any other call: it creates the lists, resets counters and flags, and loads a
    /// first level's data.
    /// </summary>
    public void initController()
    {
        linePointLogicPosList = new List<Vector2Int>();
        tileList = new List<TileInfo>();
        selectedTile = new List<TileInfo>();

        zumaSummary = ScriptableObject.CreateInstance<ZumaSummary>();

        curLevel = 1;

        isGameOver = false;
        isPause = false;

        mComboCount = 1;
        curCoin = 0;

        tileShowUpRatio = 0f;

        isPauseWarning = false;
        isPlayingWarning = false;

        LoadGameData(curLevel);
    }

    /// <summary>
    /// Cycles the level number from 1 to 7. Which file loads is decided separately, at random, in
    /// LoadGameData.
    /// </summary>
    void NextLevel()
    {
        curLevel++;
        if (curLevel > 7)
        {
            curLevel = 1;
        }
    }

    public void InitCoinParams(TextMeshProUGUI text, Image img)
    {
        mCoinText = text;
        mCoinImg = img;
    }
    #endregion

    public void ReducePlayTimes()
    {
        TTUserDataController.Instance.UserLevelData.ZumaPlayTimes--;
        TTUserDataController.Instance.SaveData();
    }

    /// <summary>
    /// Returns the count left after the current play: 3 stored gives 2, and 0 stays 0. The stored
    /// value is not changed.
    /// </summary>
    public int GetLeftTimes()
    {
        int times = TTUserDataController.Instance.UserLevelData.ZumaPlayTimes;
        if (times > 0)
        {
            times--;
        }
        return times;
    }

    public bool CanEnter()
    {
        return TTUserDataController.Instance.UserLevelData.ZumaPlayTimes > 0;
    }

    /// <summary>
    /// Day of the month with 31 folded to 1, so results run from 1 to 30.
    /// </summary>
    int GetTodayLevel()
    {
        int date = DateTime.Today.Day;
        if (date > 30)
        {
            date = 1;
        }
        Debug.Log("TODAY:   " + date);
        return date;
    }

    void LoadLevelFromJson(string level){
        zumaSummary = ZumaSummary.LoadFromJson(level);
    }

    /// <summary>
    /// The int overload of Random.Range excludes its upper bound, so each call loads one of Level_1
    /// to Level_30 at random. Path points are rebuilt before tiles because both read the new
    /// summary.
    /// </summary>
    public void LoadGameData(int levelIndex)
    {
        int ranNum = UnityEngine.Random.Range(1, 31);
        string jsonName = "Level_" + ranNum;
        LoadLevelFromJson(jsonName);
        SetLinePointLogicPos();
        SetTileList();
    }

    public void SetGameParent(Transform parent)
    {
        mGameParent = parent;
    }

    /// <summary>
    /// PointPosList is a flat grid 8 cells wide, stored row by row. Each nonzero value gives a
    /// cell's order on the path, and zero marks an empty cell. Sorting the values gives path order,
    /// and IndexOf maps each value back to its cell, so a value used twice maps to its first cell
    /// both times.
    /// </summary>
    public void SetLinePointLogicPos()
    {
        linePointLogicPosList.Clear();

        List<int> list = new List<int>();

        foreach (var item in zumaSummary.zumaLevelInfo.PointPosList)
        {
            if (item != 0)
            {
                list.Add(item);
            }
        }
        list.Sort();

        foreach (var item in list)
        {
            int logicIndex = zumaSummary.zumaLevelInfo.PointPosList.IndexOf(item);
            // Row count of the grid; y is flipped so the first stored row gets the largest y.
            int heightCount = (zumaSummary.zumaLevelInfo.PointPosList.Count) / 8;

            Vector2Int pos = new Vector2Int();
            // Example with 16 entries, so 2 rows: a value at index 10 gives x = 10 % 8 + 1 = 3 and
            // y = 2 - 10 / 8 = 1.
            pos.x = logicIndex % 8 + 1;
            pos.y = heightCount - logicIndex / 8;
            linePointLogicPosList.Add(pos);
        }
    }

    /// <summary>
    /// One random emoji group supplies the tiles in its own order, and one random package is shared
    /// by every tile in the round.
    /// </summary>
    public void SetTileList()
    {
        tileList.Clear();
        int emojiIndexGroupIndex = UnityEngine.Random.Range(0, zumaSummary.zumaLevelInfo.EmojiIndex.Count);
        int emojiPackageIndexGroupIndex = UnityEngine.Random.Range(0, zumaSummary.zumaLevelInfo.EmojiPackageIndex.Count);
        for (int i = 0; i < zumaSummary.zumaLevelInfo.EmojiIndex[emojiIndexGroupIndex].Count; i++)
        {
            TileInfo tile = new TileInfo();
            tile.emojiIndex = zumaSummary.zumaLevelInfo.EmojiIndex[emojiIndexGroupIndex][i];
            tile.emojiPackageIndex = zumaSummary.zumaLevelInfo.EmojiPackageIndex[emojiPackageIndexGroupIndex];
            tileList.Add(tile);
        }
    }

    public float GetTileShowUpTime()
    {
        return tileShowUpTime;
    }

    /// <summary>
    /// List.Find returns null when no tile has this transform.
    /// </summary>
    public TileInfo GetInfoByTrans(Transform trans)
    {
        return tileList.Find(delegate (TileInfo c) { return c.tileTrans == trans; });
    }

    #region check

    /// <summary>
    /// Ignored once the round is cleared or lost. A tile already selected is not added twice, and a
    /// tile whose emoji differs from the current selection starts a new selection. Highlights are
    /// redrawn before the match check, which may clear them again.
    /// </summary>
    public void AddSelectedTile(Transform trans)
    {
        if (IsFinishLevel() || isGameOver)
        {
            return;
        }
        if (!selectedTile.Contains(selectedTile.Find(delegate (TileInfo c) { return c.tileTrans == trans; })))
        {
            if (selectedTile.Count > 0)
            {
                if (selectedTile.First().emojiIndex != tileList.Find(delegate (TileInfo c) { return c.tileTrans == trans; }).emojiIndex)
                {
                    selectedTile.Clear();
                }
            }

            selectedTile.Add(GetInfoByTrans(trans));
            RefreshTileSelectedBgActive();
            CheckSelectedTile();
        }
    }

    /// <summary>
    /// Changes only the list; highlights stay until the next refresh.
    /// </summary>
    public void RemoveSelectedTile(Transform trans)
    {
        if (selectedTile.Contains(selectedTile.Find(delegate (TileInfo c) { return c.tileTrans == trans; })))
        {
            selectedTile.Remove(GetInfoByTrans(trans));
        }
    }

    /// <summary>
    /// Clears every highlight, then lights only selected tiles still in tileList, so tiles removed
    /// by a match are not lit again.
    /// </summary>
    void RefreshTileSelectedBgActive()
    {
        foreach (var item in tileList)
        {
            SetTileSelectedBgActive(item.tileTrans, false);
        }
        foreach (var item in selectedTile)
        {
            if (tileList.IndexOf(item) != -1)
            {
                SetTileSelectedBgActive(item.tileTrans, true);
            }
        }
    }

    void SetTileSelectedBgActive(Transform trans, bool active)
    {
        trans.Find("SelectedBg").gameObject.SetActive(active);
    }

    /// <summary>
    /// Groups the selection by package and then by emoji, and a group of exactly two is a match.
    /// Both tiles vanish and pay coins, and MoveBack closes the gap. Once the back-move time
    /// passes, CheckCombo examines the tiles that now meet where the pair was.
    /// </summary>
    public void CheckSelectedTile()
    {
        if (selectedTile.Count < 2)
        {
            return;
        }

        bool isSame = false;

        // GroupBy buffers its source when enumeration starts, so removing items from selectedTile
        // inside the loop leaves the groups unchanged.
        foreach (var groupPack in selectedTile.GroupBy(info => info.emojiPackageIndex))
        {
            foreach (var group in groupPack.GroupBy(info => info.emojiIndex))
            {
                if (group.Count() == 2)
                {
                    int removeIndex_First = -1;
                    int removeIndex_Second = -1;
                    foreach (var item in group)
                    {
                        item.tileTrans.GetComponent<MovingTile>().TileDisppear();
                        item.tileTrans.GetComponent<MovingTile>().ShowCoinAni();
                        selectedTile.Remove(item);

                        if (removeIndex_First == -1)
                        {
                            removeIndex_First = tileList.IndexOf(item);
                        }
                        else
                        {
                            removeIndex_Second = tileList.IndexOf(item);
                        }
                    }

                    isSame = true;

                    // Orders the two positions so MoveBack receives the lower one first.
                    int first = 0;
                    int second = 1;
                    if (removeIndex_First > removeIndex_Second)
                    {
                        first = removeIndex_Second;
                        second = removeIndex_First;
                    }
                    else
                    {
                        first = removeIndex_First;
                        second = removeIndex_Second;
                    }

                    MoveBack(first, second);

                    if (tileList.Count > 0)
                    {
                        // The wait uses the back-move time of the first remaining tile.
                        float moveBackTime = tileList.First().tileTrans.GetComponent<MovingTile>().GetBackTime();
                        PrivaTixManager.Instance.StartCoroutine(CoroutineUtils.DelayAction(moveBackTime, () =>
                        {
                            if (tileList.Count == 2)
                            {
                                Debug.Log("123");
                            }
                            List<int> removedIndexList = new List<int>();
                            // These are positions from before the removal; CheckCombo compares
                            // them with the positions after it.
                            removedIndexList.Add(first);
                            removedIndexList.Add(second);
                            CheckCombo(removedIndexList);
                        }));
                    }

                    // Acts only if the match emptied tileList.
                    FinishLevel();
                }
            }
        }

        // A mismatched pair stays highlighted for 0.3 s before the selection clears.
        if (!isSame && selectedTile.Count >= 2)
        {
            PrivaTixManager.Instance.StartCoroutine(CoroutineUtils.DelayAction(0.3f, () =>
            {
                selectedTile.Clear();
                RefreshTileSelectedBgActive();
            }));
        }
    }

    /// <summary>
    /// Returns the time gap of the tile just before the first tile that is not moving.
    /// </summary>
    public float GetLastTimeGap()
    {
        TileInfo tileInfo = new TileInfo();
        for (int i = 0; i < tileList.Count; i++)
        {
            if (!tileList[i].tileTrans.GetComponent<MovingTile>().IsTileMove())
            {
                tileInfo = tileList[i - 1];
                break;
            }
        }

        return tileInfo.tileTrans.GetComponent<MovingTile>().GetTimeGap();
    }

    public float GetFirstTimeGap()
    {
        return tileList.First().tileTrans.GetComponent<MovingTile>().GetTimeGap();
    }

    /// <summary>
    /// first and second are the tileList positions of a removed pair, with first lower. Example:
    /// first = 2 and second = 5. Tiles 0 and 1 get MoveBack(2), tiles 3 and 4 get MoveBack(1), and
    /// later tiles are untouched. Then 5 is removed before 2, so index 2 still points at the right
    /// tile.
    /// </summary>
    void MoveBack(int first, int second)
    {
        for (int _i = 0; _i < first; _i++)
        {
            tileList[_i].tileTrans.GetComponent<MovingTile>().MoveBack(2);
        }

        for (int _i = first + 1; _i < second; _i++)
        {
            tileList[_i].tileTrans.GetComponent<MovingTile>().MoveBack(1);
        }
        tileList.RemoveAt(second);
        tileList.RemoveAt(first);
    }

    /// <summary>
    /// Looks for equal neighbouring pairs, among moving tiles, that now touch across a just-removed
    /// slot. lastRemoveTilesIndex holds pairs of positions from before that removal. Each combo
    /// pair raises mComboCount by one and is removed, and after the back-move time the check runs
    /// again on the new gaps. When no pair is found, the count resets to 1, and an empty list
    /// finishes the level.
    /// </summary>
    void CheckCombo(List<int> lastRemoveTilesIndex)
    {
        List<TileInfo> comboTiles = new List<TileInfo>();
        // A destroyed Transform compares equal to null, and the chain then ends with the count
        // reset.
        if (tileList.First().tileTrans == null)
        {
            mComboCount = 1;
            return;
        }
        for (int i = 0; i < tileList.Count; i++)
        {
            // Stops at the end of the list or at the first tile not yet moving, so tiles still
            // waiting to enter are never paired.
            if (tileList.Count <= (i + 1) || !tileList[i + 1].tileTrans.GetComponent<MovingTile>().IsTileMove())
            {
                break;
            }
            if (tileList[i].emojiIndex == tileList[i + 1].emojiIndex)
            {
                int minGap = 3;//设定一个很大的值 用于判断距离前一个消除的间距
                bool combo = false;
                // gap counts from position i to each removed position. An even j is the lower
                // position of a removed pair, and a gap of 1 means tiles i and i+1 sat on either
                // side of it. An odd j is the higher position, where a gap of 2 allows for the
                // lower removal having shifted later tiles by one. Example: removed [2, 5] and i =
                // 3. j = 0 gives -1, which is skipped, and j = 1 gives 2, so the tiles now at 3
                // and 4, formerly at 4 and 6, form a combo.
                for (int j = 0; j < lastRemoveTilesIndex.Count; j++)
                {
                    int gap = lastRemoveTilesIndex[j] - i;
                    if (minGap > gap && gap > 0)
                    {
                        minGap = gap;
                    }
                    if (j % 2 == 0 && minGap == 1)
                    {
                        combo = true;
                        break;
                    }
                    if (j % 2 == 1 && minGap == 2)
                    {
                        combo = true;
                        break;
                    }
                }
                if (combo)
                {
                    comboTiles.Add(tileList[i]);
                    comboTiles.Add(tileList[i + 1]);
                    // Skips the second tile so that no tile joins two pairs.
                    i++;
                }
            }
        }

        List<int> comboRemoved = new List<int>();
        if (comboTiles.Count > 0)
        {
            // Each pair adds one; for example, two pairs raise a count of 1 to 3.
            mComboCount += comboTiles.Count / 2;
            // Steps two at a time from the end, treating each entry and the one before it as a
            // pair.
            for (int _i = comboTiles.Count - 1; _i >= 0; _i--, _i--)
            {
                comboTiles[_i].tileTrans.GetComponent<MovingTile>().TileDisppear();
                comboTiles[_i].tileTrans.GetComponent<MovingTile>().ShowCoinAni();
                comboTiles[_i - 1].tileTrans.GetComponent<MovingTile>().TileDisppear();
                comboTiles[_i - 1].tileTrans.GetComponent<MovingTile>().ShowCoinAni();
            }

            // Shows the combo label at the position of the last combo tile.
            BuildComboObj(mComboCount, comboTiles.Last().tileTrans.localPosition);

            // Removes pairs from the highest down. Positions are looked up again each time because
            // every MoveBack shifts the list, and the recorded positions feed the next check.
            for (int i = comboTiles.Count - 1; i >= 0; i--)
            {
                int index = tileList.IndexOf(comboTiles[i]);
                int index_pre = tileList.IndexOf(comboTiles[i - 1]);
                comboRemoved.Add(index_pre);
                comboRemoved.Add(index);
                i--;
                MoveBack(index_pre, index);
            }
            Debug.Log("Combo:" + mComboCount);
        }

        if (comboTiles.Count > 0 && tileList.Count > 0)
        {
            float moveBackTime = tileList.First().tileTrans.GetComponent<MovingTile>().GetBackTime();
            PrivaTixManager.Instance.StartCoroutine(CoroutineUtils.DelayAction(moveBackTime, () =>
            {

                CheckCombo(comboRemoved);
            }));
        }
        else
        {
            // The chain is over, so the next match starts again from a count of 1.
            mComboCount = 1;
            if (tileList.Count == 0)
            {
                FinishLevel();
            }
        }

    }

    /// <summary>
    /// Places the label 150 units above the tile and makes it the last sibling so it draws over the
    /// tiles.
    /// </summary>
    void BuildComboObj(int count, Vector3 localPos)
    {
        GameObject comboObj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/ZumaView/ComboObj")) as GameObject;
        comboObj.transform.SetParent(mGameParent.Find("TilesCanvas"));
        comboObj.transform.localScale = Vector3.one;
        comboObj.transform.localPosition = (localPos + new Vector3(0f, 150f));
        comboObj.transform.GetComponent<ComboObj>().InitCombo(count);
        comboObj.transform.SetAsLastSibling();
    }
    #endregion

    #region FinishGame
    public bool IsFinishLevel()
    {
        return tileList.Count == 0;
    }

    /// <summary>
    /// Does nothing unless every tile is gone. It advances the level number, loads new data, clears
    /// the board and rebuilds after 1 s; BuildGame loads data again on its own.
    /// </summary>
    public void FinishLevel()
    {
        if (tileList.Count == 0)
        {
            NextLevel();
            LoadGameData(curLevel);
            DestroyChildrenInParent();
            PrivaTixManager.Instance.StartCoroutine(CoroutineUtils.DelayAction(1f, () =>
            {
                BuildGame();
            }));
        }
    }

    /// <summary>
    /// Object.Destroy takes effect at the end of the frame, so childCount and GetChild stay stable
    /// while these loops run. The child named Hole is kept for the next board.
    /// </summary>
    void DestroyChildrenInParent()
    {
        Transform lines = mGameParent.Find("Lines");
        Transform tiles = mGameParent.Find("TilesCanvas");

        for (int i = 0; i < lines.childCount; i++)
        {
            UnityEngine.Object.Destroy(lines.GetChild(i).gameObject);
        }
        for (int i = 0; i < tiles.childCount; i++)
        {
            if (tiles.GetChild(i).name != "Hole")
            {
                UnityEngine.Object.Destroy(tiles.GetChild(i).gameObject);
            }
        }
    }
    #endregion

    #region startGame

    /// <summary>
    /// World position of the last path point.
    /// </summary>
    public Vector3 GetHolePos()
    {
        return GetPositionByLogicPos(linePointLogicPosList.Last());
    }

    public List<Vector3> GetTileMovePoint()
    {
        List<Vector3> list = new List<Vector3>();
        for (int i = 0; i < linePointLogicPosList.Count; i++)
        {
            list.Add(GetPositionByLogicPos(linePointLogicPosList[i]));
        }
        return list;
    }

    /// <summary>
    /// Loads a random level and resets the flags, combo and coins. It then draws one line for each
    /// pair of consecutive path points, spawns one tile per TileInfo and starts each on the path
    /// with a growing delay. The parent set by SetGameParent must hold Lines and TilesCanvas.
    /// </summary>
    public void BuildGame()
    {
        LoadGameData(curLevel);

        isGameOver = false;
        isPause = false;

        ContinueWarning();

        mComboCount = 1;

        // Example: 50 tiles give 0.02.
        tileShowUpRatio = 1 / (float)tileList.Count;

        ResetCurCoin();
        for (int i = 1; i < linePointLogicPosList.Count; i++)
        {
            GameObject line = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/ZumaView/Line")) as GameObject;
            Transform container = mGameParent.Find("Lines");
            line.transform.SetParent(container);
            LineRenderer lr = line.transform.GetComponent<LineRenderer>();

            lr.numCapVertices = 5;
            lr.positionCount = 2;
            lr.startWidth = 0.1f;
            lr.endWidth = 0.1f;
            Vector3 startPoint = GetPositionByLogicPos(linePointLogicPosList[i - 1]);
            Vector3 endPoint = GetPositionByLogicPos(linePointLogicPosList[i]);
            line.transform.localScale = Vector3.one;
            lr.SetPosition(0, startPoint);
            lr.SetPosition(1, endPoint);
        }

        foreach (var item in tileList)
        {
            Transform container = mGameParent.Find("TilesCanvas");
            GameObject tile = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/ZumaView/MovingTile")) as GameObject;
            tile.transform.SetParent(container);
            tile.transform.localScale = Vector3.one;
            // Spawn position, offset from the container, held until the tile starts moving.
            Vector3 offset = new Vector3(-441f - 252f, 252f);
            tile.transform.localPosition = (container.transform.localPosition + offset);

            Sprite sprite = Resources.Load("Images/Tiles/" + GetEmojiPackageByIndex(item.emojiPackageIndex) + "/" + "tile_" + item.emojiIndex, typeof(Sprite)) as Sprite;
            tile.transform.Find("MatchImg").GetComponent<Image>().sprite = sprite;

            item.tileTrans = tile.transform;
        }

        Sequence _sequence = DOTween.Sequence();

        // Delays accumulate. The step starts at 1 s and drops by 0.005 per tile for the first 100
        // tiles and by 0.004 for the next 100, reaching 0.5 after 100 tiles and 0.1 after 200.
        // Tile 0 starts at 1 s and tile 1 at 1.995 s. From tile 200 on, each delay grows by (count
        // - 200) * 0.1 and the step no longer changes.
        float showUpTimeCount = 0f;
        float showUpTime = GetTileShowUpTime();
        float t1 = 0.005f;
        float t2 = 0.004f;

        for (int i = 0; i < tileList.Count; i++)
        {
            TileInfo info = tileList[i];
            info.tileTrans.GetComponent<MovingTile>().InitParams();
            int count = i;
            if (count < 100)
            {
                showUpTimeCount += showUpTime;
                showUpTime -= t1;
            }
            else if (count < 200)
            {
                showUpTimeCount += showUpTime;
                showUpTime -= t2;
            }
            else
            {
                showUpTimeCount += (count - 200) * 0.1f;
            }

            info.tileTrans.GetComponent<MovingTile>().TileMove(count, showUpTimeCount, GetTileMovePoint(), showUpTime);
        }
    }

    /// <summary>
    /// Each cell is 126 units wide. Cell (1, 1) sits at the local position of Lines plus (-441,
    /// -756), and TransformPoint then treats the result as a point in the local space of Lines.
    /// Example: (3, 1) adds (252, 0), giving an offset of (-189, -756).
    /// </summary>
    Vector3 GetPositionByLogicPos(Vector2Int logicPos)
    {
        Transform lines = mGameParent.Find("Lines");
        float cellSize = 126f;
        Vector3 offset = new Vector3(-441f, -756f);
        Vector3 pos = lines.localPosition + offset + new Vector3((logicPos.x - 1) * cellSize, (logicPos.y - 1) * cellSize);
        pos = lines.TransformPoint(pos);

        return pos;
    }
    #endregion

    #region EmojiPackage
    /// <summary>
    /// Maps package indexes 1 to 8 to tile image folder names; any other index returns the starting
    /// value unchanged.
    /// </summary>
    public string GetEmojiPackageByIndex(int index)
    {
        string packageName = "";
        switch (index)
        {
            case 1:
                packageName = "default";
                break;
            case 2:
                packageName = "fruits";
                break;
            case 3:
                packageName = "Japanese";
                break;
            case 4:
                packageName = "foods";
                break;
            case 5:
                packageName = "animals";
                break;
            case 6:
                packageName = "sports";
                break;
            case 7:
                packageName = "career";
                break;
            case 8:
                packageName = "transportation";
                break;
            default:
                break;
        }
        return packageName;
    }

    public float GetShowUpRatio()
    {
        return tileShowUpRatio;
    }

    #endregion

    #region
    /// <summary>
    /// Speeds up every tile, each through its own IncreaseTimeScale.
    /// </summary>
    public void RefreshTilesMoveTimeScale()
    {
        foreach (var item in tileList)
        {
            item.tileTrans.GetComponent<MovingTile>().IncreaseTimeScale();
        }
    }

    #endregion

    #region Coin

    /// <summary>
    /// A tile reaching the hole ends the round. The flags are set so selection stops, that tile is
    /// dropped from the list, the other tiles are paused and the reward view opens.
    /// </summary>
    public void TileEnterTheHole(Transform trans)
    {
        isGameOver = true;
        isPause = true;
        tileList.Remove(tileList.Find(info => info.tileTrans == trans));
        foreach (var item in tileList)
        {
            item.tileTrans.GetComponent<MovingTile>().PauseMove();
        }
        TTWindowController.ShowPopupView(TTViewNameConst.TT_REWARD_COIN_VIEW);
    }

    /// <summary>
    /// Each call adds mComboCount coins, so tiles cleared while a chain is running pay more.
    /// </summary>
    public void ShowCoinAni(Vector3 startPos)
    {
        CoinAnimationController.CoinFlyAnim(mCoinText, mCoinImg.transform, startPos, curCoin ,0 , mComboCount);
        //添加金币数
        AddCoin(mComboCount);

        //刷新Text文字
        RefreshCoinText();
    }
    void AddCoin(int count)
    {
        curCoin += count;
    }

    void ResetCurCoin()
    {
        curCoin = 0;
    }

    void RefreshCoinText()
    {
        mCoinText.text = curCoin.ToString();
    }

    public int GetCurCoin()
    {
        return curCoin;
    }

    /// <summary>
    /// Starts the fly animation, then adds count to the coins and refreshes the label.
    /// </summary>
    public void ReceiveCoinAni(int count)
    {
        CoinAnimationController.CoinFlyAnim(mCoinText, mCoinImg.transform, mGameParent.position, curCoin ,0 , 10);
        //添加金币数
        curCoin += count;

        //刷新Text文字
        RefreshCoinText();
    }
    #endregion

    /// <summary>
    /// Pauses the tiles and blocks new warnings, but a warning already running is not stopped.
    /// Tiles whose transforms were destroyed are skipped.
    /// </summary>
    public void PauseGame()
    {
        isPause = true;

        PauseWarning();
        foreach (var item in tileList)
        {
            if (item.tileTrans != null)
            {
                item.tileTrans.GetComponent<MovingTile>().PauseMove();
            }
        }
    }

    public bool IsGamePause()
    {
        return isPause;
    }

    /// <summary>
    /// Resumes only tiles that report IsTileMove.
    /// </summary>
    public void ContinueGame()
    {
        isPause = false;

        ContinueWarning();
        foreach (var item in tileList)
        {
            if (item.tileTrans != null && item.tileTrans.GetComponent<MovingTile>().IsTileMove())
            {
                item.tileTrans.GetComponent<MovingTile>().ContinueMove();
            }
        }
    }

    /// <summary>
    /// Starts only when no warning is running, warnings are not paused and a background has been
    /// set. It plays the sound, shows the background fully transparent and passes WarningAni to
    /// LoopAction with 6 and 1/3. isPlayingWarning is cleared after 7 s, so calls within that
    /// window return at once.
    /// </summary>
    public void Warning()
    {
        if (isPlayingWarning)
        {
            return;
        }
        if (isPauseWarning)
        {
            return;
        }
        if (mWarningBg == null)
        {
            return;
        }
        isPlayingWarning = true;
        TTSoundController.PlayWarning();
        mWarningBg.gameObject.SetActive(true);
        mWarningBg.color = new Color(1f, 1f, 1f, 0f);
        PrivaTixManager.Instance.StartCoroutine(CoroutineUtils.LoopAction(6, (1f / 3f), () =>
        {
            WarningAni();
        }, true));

        PrivaTixManager.Instance.StartCoroutine(CoroutineUtils.DelayAction(7f, () =>
        {
            isPlayingWarning = false;
        }));
    }

    /// <summary>
    /// Fades in and then back out, about 0.143 s each, for roughly 0.29 s per flash. The null check
    /// covers a background destroyed while the loop is still running.
    /// </summary>
    void WarningAni()
    {
        if (mWarningBg == null)
        {
            return;
        }
        mWarningBg.DOFade(1, 0.14285715f).OnComplete(() =>
        {
            mWarningBg.DOFade(0, 0.14285715f);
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

    public bool isStillPlayingWarning()
    {
        return isPlayingWarning;
    }

    public void SetWarningBg(Image warning)
    {
        mWarningBg = warning;
    }
    }
