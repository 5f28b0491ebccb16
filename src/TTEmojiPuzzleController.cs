/*
 * Runs an emoji matching puzzle: a level's emoji table is loaded from JSON, and each column's
 * tiles are shuffled. The player then draws lines between tiles in neighbouring columns, within a
 * two-minute timer, until every row type is chained across the grid. LoadGameData fills three
 * parallel tables (shuffled type per cell, image number per type and column, package per type and
 * column), and BuildGame turns them into MatchGameObj records and tile objects under mParent.
 * SetStartpoint, SetEndPoint, DragFreeLine and BuildLineList are driven by input and add LineData
 * entries; once every line is drawn, CheckLine reports a win or marks mismatches. InitController
 * must run first, and BuildGame must run before any line, drag or check call.
 */
using System;
using System.Collections.Generic;
using BrameTo;
using PrivaTix;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Random = UnityEngine.Random;
using Sequence = DG.Tweening.Sequence;

public class TTEmojiPuzzleController : Singleton<TTEmojiPuzzleController>
{
    private GameObject mMatchObj;
    /// <summary>
    /// Shuffled type index for each grid cell in row-major order; index i sits at column i %
    /// columns, row i / columns.
    /// </summary>
    private List<int> mMatchList = null;
    /// <summary>
    /// One list per Package_Emoji row holding the image number parsed from each entry; the outer
    /// count is the number of rows (types) and each inner count the number of columns.
    /// </summary>
    private List<List<int>> mMatchImageList = null;

    /// <summary>
    /// One record per tile, built by BuildGame; looked up by transform or GameObject to reach a
    /// tile's type and grid position.
    /// </summary>
    private List<MatchGameObj> mMatchGameObjList;
    /// <summary>
    /// Committed connections; each tile is the left end of at most one line and the right end of at
    /// most one line, which BuildLineList keeps by replacing older lines.
    /// </summary>
    private List<LineData> mLineList;
    /// <summary>
    /// Tile chosen as the origin of the next line; null when nothing is selected.
    /// </summary>
    private Transform currentStartPoint = null;
    private Transform currentEndPoint = null;
    /// <summary>
    /// Board root passed to BuildGame; it must have children named Lines and TilesCanvas.
    /// </summary>
    private Transform mParent;
    /// <summary>
    /// Preview line that follows the pointer from the start tile while dragging; recreated by every
    /// BuildGame.
    /// </summary>
    private GameObject mFreeLine;
    /// <summary>
    /// Package index per row and column, taken from the first letter of each Package_Emoji entry.
    /// </summary>
    private List<List<int>> mMatchImageEmojiPackageList;

    private TextMeshProUGUI mCoinCountText;
    private Image mCoinIcon;
    
    private TTEmojiPuzzleSummary emojiPuzzleSummary;
    
    public Action OnFinishLevel;
    
    public Action<float> SetProgressBar;
    
    public Action ShowCoinFly;

    /// <summary>
    /// Remaining time fraction, running from 1 down to 0, passed to SetProgressBar.
    /// </summary>
    private float progressAmount;
    private float passedTime;
    private bool isTimeUp;
    
    private bool isPause;

    /// <summary>
    /// Creates every list the other methods clear or fill, resets the timer state and loads the
    /// level stored in the user data. It builds no tiles; BuildGame does that once a parent is
    /// known.
    /// </summary>
    public void InitController()
    {
        mMatchObj = Resources.Load(@"Prefabs/View/EmojiPuzzleView/MatchObj") as GameObject;
        mMatchList = new List<int>();
        mMatchImageList = new List<List<int>>();
        mMatchGameObjList = new List<MatchGameObj>();
        mLineList = new List<LineData>();
        mMatchImageEmojiPackageList = new List<List<int>>();

        emojiPuzzleSummary = ScriptableObject.CreateInstance<TTEmojiPuzzleSummary>();

        progressAmount = 1.0f;
        passedTime = 0.0f;
        isTimeUp = false;
        
        isPause = false;
        
        int currentLevelIndex = TTUserDataController.Instance.UserLevelData.PuzzleGameCurrentLevel;

        LoadGameData(currentLevelIndex);
    }

    /// <summary>
    /// Targets for the coin animation in ShowTileCoinFly; set these before any coin fly runs.
    /// </summary>
    public void SetCoinParams(TextMeshProUGUI text, Image image)
    {
        mCoinCountText = text;
        mCoinIcon = image;
    }

    void LoadLevelFromJson(string level)
    {
        emojiPuzzleSummary = TTEmojiPuzzleSummary.LoadFromJson(level);
    }

    public int GetCurrentPuzzleGameLevel()
    {
        return TTUserDataController.Instance.UserLevelData.PuzzleGameCurrentLevel;
    }
    
    /// <summary>
    /// Advances the saved level and wraps it back to 1 after level 53. PuzzleGameMaxLevel only
    /// grows, because Mathf.Max keeps the higher of the stored and new values. The data is saved at
    /// once.
    /// </summary>
    public void FinshCurrentLevel()
    {
        TTUserDataController.Instance.UserLevelData.PuzzleGameCurrentLevel++;
        if (TTUserDataController.Instance.UserLevelData.PuzzleGameCurrentLevel > 53)
        {
            TTUserDataController.Instance.UserLevelData.PuzzleGameCurrentLevel = 1;
        }

        TTUserDataController.Instance.UserLevelData.PuzzleGameMaxLevel = Mathf.Max(TTUserDataController.Instance.UserLevelData.PuzzleGameMaxLevel, TTUserDataController.Instance.UserLevelData.PuzzleGameCurrentLevel);
        
        TTUserDataController.Instance.SaveData();
    }

    /// <summary>
    /// Builds the resource name from the index, e.g. 7 gives Level_7. The three table builders read
    /// the same summary, and all must finish before BuildGame.
    /// </summary>
    public void LoadGameData(int levelIndex)
    {
        string json = "Level_" + levelIndex;
        LoadLevelFromJson(json);
        
        GetMatchList();
        GetMatchImage();
        GetMatchImageEmojiPackage();
    }

    /// <summary>
    /// Drops the first character of each entry and parses the rest as an integer, e.g. f7 gives 7.
    /// Each entry needs at least one character; an entry that does not parse is logged and skipped,
    /// leaving that row shorter.
    /// </summary>
    public void GetMatchImage()
    {
        mMatchImageList.Clear();
        foreach (var line in emojiPuzzleSummary.emojiPuzzleInfo.Package_Emoji)
        {
            List<int> list = new List<int>();
            foreach (string target in line)
            {
                char[] charArr = target.ToCharArray(); // Convert string to character arrays.
                char[] trimChars = new char[charArr.Length - 1]; // Create character array to store the trim char.

                for (int i = 1; i < charArr.Length; i++)
                {
                    trimChars[i - 1] = charArr[i];
                }
                string trimChar = new string(trimChars);
                var result = 0;
                if (int.TryParse(trimChar, out result))
                {
                    list.Add(result);
                }
                else
                {
                    Debug.LogError("string转换int失败");
                }
            }
            mMatchImageList.Add(list);
        }
    }
    
    /// <summary>
    /// Turns the first letter of each entry into a package index, e.g. f7 gives 4, which
    /// GetEmojiPackageByIndex names foods.
    /// </summary>
    public void GetMatchImageEmojiPackage()
    {
        mMatchImageEmojiPackageList.Clear();
        foreach (var line in emojiPuzzleSummary.emojiPuzzleInfo.Package_Emoji)
        {
            List<int> list = new List<int>();
            foreach (string target in line)
            {
                char firstChar = target.ToCharArray()[0];
                list.Add(GetPackageByFirstCharacter(firstChar));
            }
            mMatchImageEmojiPackageList.Add(list);
        }
    }
    /// <summary>
    /// Maps a package letter to 1 through 10; any other letter returns 0.
    /// </summary>
    private int GetPackageByFirstCharacter(char character)
    {
        int result = 0;
        if (character == 'd')
        {
            result = 1;
        }
        else if (character == 'r')
        {
            result = 2;
        }
        else if (character == 'j')
        {
            result = 3;
        }
        else if (character == 'f')
        {
            result = 4;
        }
        else if (character == 'a')
        {
            result = 5;
        }
        else if (character == 's')
        {
            result = 6;
        }
        else if (character == 'p')
        {
            result = 7;
        }
        else if (character == 't')
        {
            result = 8;
        }
        else if (character == 'c')
        {
            result = 9;
        }
        else if (character == 'n')
        {
            result = 10;
        }
        return result;
    }
    
    /// <summary>
    /// Folder name under Images/Tiles for a package index. For 0 or any value outside 1 to 10 no
    /// case matches, and the starting value is returned.
    /// </summary>
    public string GetEmojiPackageByIndex(int index)
    {
        string result = "";
        switch (index)
        {
            case 1:
                result = "default";
                break;
            case 2:
                result = "fruits";
                break;
            case 3:
                result = "Japanese";
                break;
            case 4:
                result = "foods";
                break;
            case 5:
                result = "animals";
                break;
            case 6:
                result = "sports";
                break;
            case 7:
                result = "career";
                break;
            case 8:
                result = "transportation";
                break;
            case 9:
                result = "clothes";
                break;
            case 10:
                result = "number";
                break;
        }
        return result;
    }

    /// <summary>
    /// Shuffles type indices independently per column, so every column holds each row index exactly
    /// once and matching tiles end up scattered. With 3 rows and 2 columns, allCount is 6: column 0
    /// writes a random permutation of 0, 1, 2 into cells 0, 2 and 4, and column 1 into cells 1, 3
    /// and 5. Package_Emoji needs at least one row, and every row is taken to have the first row's
    /// length.
    /// </summary>
    public void GetMatchList()
    {
        mMatchList.Clear();
        
        //create the result to be returned
        int allCount = emojiPuzzleSummary.emojiPuzzleInfo.Package_Emoji.Count * emojiPuzzleSummary.emojiPuzzleInfo.Package_Emoji[0].Count;
        // Filled with zeros first because the shuffle below assigns by index, which a List only
        // allows for existing items.
        List<int> result = new List<int>(allCount);

        //With a capacity stored
        //fill with 0 the list
        for( int i = 0; i < allCount; i++ )
        {
            result.Add(0);
        }

        for( int j = 0; j < emojiPuzzleSummary.emojiPuzzleInfo.Package_Emoji[0].Count; j++ )
        {
            //create the list of numbers
            List<int> numberRange = new List<int>();
            for( int k = 0; k <= emojiPuzzleSummary.emojiPuzzleInfo.Package_Emoji.Count - 1; k++ )
            {
                numberRange.Add(k);
            }
            //we have to pick a random number from this list, then remove it. So the list always change until the end
            for( int i = 0; i < emojiPuzzleSummary.emojiPuzzleInfo.Package_Emoji.Count; i++ )
            {
                //pick a random number from the "numberRange" list, according to the size of the list
                int indice = Random.Range(0, numberRange.Count);
                // Cell at row i, column j receives the picked type.
                result[i*emojiPuzzleSummary.emojiPuzzleInfo.Package_Emoji[0].Count + j] = numberRange[indice];
                //remove the number from the list
                numberRange.RemoveAt(indice);
            }
        }

        mMatchList = result;
    }
    
    /// <summary>
    /// While a start is already selected, tapping a tile in a neighbouring column returns and
    /// leaves the start unchanged, so that tile can serve as the end point instead. Otherwise the
    /// tapped tile becomes the new start, and any committed line whose left end it is gets
    /// destroyed first.
    /// </summary>
    public void SetStartpoint(Transform trans)
    {
        if (currentStartPoint != null)
        {
            MatchGameObj gameObj = mMatchGameObjList.Find(c => c.obj.transform == trans);
            MatchGameObj startPointObj = mMatchGameObjList.Find(c => c.obj.transform == currentStartPoint);
            if (Math.Abs(gameObj.logicPos.x - startPointObj.logicPos.x) == 1)
            {
                return;
            }
        }

        DeleteSameStartOldLine(trans);
        this.currentStartPoint = trans;

        RefreshMatchObjStatus();
    }
    /// <summary>
    /// Ignored until a start exists; BuildLineList later decides whether the pair forms a valid
    /// line.
    /// </summary>
    public void SetEndPoint(Transform trans)
    {
        if (currentStartPoint == null)
        {
            return;
        }
        
        this.currentEndPoint = trans;
        
        RefreshMatchObjStatus();
    }

    public void RefreshStartAndEndPoint()
    {
        currentStartPoint = null;
        currentEndPoint = null;
    }

    /// <summary>
    /// Commits the selected pair as a line only when both ends are set, differ and lie in
    /// neighbouring columns; any other pair returns early and stays selected. The stored ends are
    /// ordered left to right so the one-line-per-end rule can be applied. The selection is then
    /// cleared, highlights are refreshed, and CheckLine tests for completion.
    /// </summary>
    public void BuildLineList()
    {
        Transform startPoint = currentStartPoint;
        Transform endPoint = currentEndPoint;
        
        if (startPoint == null)
        {
            return;
        }
        if (endPoint == null)
        {
            return;
        }
        
        if (startPoint == endPoint)
        {
            return;
        }
        
        MatchGameObj startObj = mMatchGameObjList.Find(c => c.obj == startPoint.gameObject);
        MatchGameObj endObj = mMatchGameObjList.Find(c => c.obj == endPoint.gameObject);
        if (Math.Abs(startObj.logicPos.x - endObj.logicPos.x) != 1)
        {
            return;
        }

        GameObject lineObj = UnityEngine.Object.Instantiate(Resources.Load(@"Prefabs/View/EmojiPuzzleView/Line")) as GameObject;
        lineObj.transform.SetParent(mParent.Find("Lines"));
        LineRenderer lr = lineObj.transform.GetComponent<LineRenderer>();
        lr.numCapVertices = 5;
        lr.positionCount = 2;
        Color color;
        ColorUtility.TryParseHtmlString("#57E500FF", out color);
        lr.startColor = color;
        lr.endColor = color;
        lr.startWidth = 0.1f;
        lr.endWidth = 0.1f;
        
        LineData data = new LineData();
        //to make sure the start point is on left tile
        if (startObj.logicPos.x > endObj.logicPos.x)
        {
            data.startPoint = endPoint;
            data.endPoint = startPoint;
        }
        else
        {
            data.startPoint = startPoint;
            data.endPoint = endPoint;
        }
        data.line = lineObj;
        //remove if exsit
        LineData sameEnd = mLineList.Find(c => c.endPoint == data.endPoint);
        if (mLineList.Contains(sameEnd))
        {
            UnityEngine.Object.Destroy(sameEnd.line.gameObject);
            mLineList.Remove(sameEnd);
        }
        // Same for the left end: after both removals, the new line is the only one touching these
        // tiles on those sides.
        LineData sameStart = mLineList.Find(c => c.startPoint == data.startPoint);
        if (mLineList.Contains(sameStart))
        {
            UnityEngine.Object.Destroy(sameStart.line.gameObject);
            mLineList.Remove(sameStart);
        }

        mLineList.Add(data);

        Vector3 startPos = new Vector3();
        Vector3 endPos = new Vector3();
        startPos = startPoint.position;
        endPos = endPoint.position;
        // Render positions use the tiles in the order they were picked; for a two-point line the
        // order does not change the drawing.
        lr.SetPosition(0, startPos);
        lr.SetPosition(1, endPos);
        
        RefreshStartAndEndPoint();
        
        RefreshMatchObjStatus();
        
        CheckLine();
    }

    /// <summary>
    /// Removes the committed line whose left end is this tile, if any; a tile that is only a right
    /// end keeps its line.
    /// </summary>
    public void DeleteSameStartOldLine(Transform startPoint)
    {
        LineData sameStart = mLineList.Find(c => c.startPoint == startPoint);
        if (mLineList.Contains(sameStart))
        {
            UnityEngine.Object.Destroy(sameStart.line.gameObject);
            mLineList.Remove(mLineList.Find(c => c.startPoint == startPoint));
        }
    }
    /// <summary>
    /// Removes the committed line whose right end is this tile, if any.
    /// </summary>
    public void DeleteSameEndOldLine(Transform endPoint)
    {
        LineData sameEnd = mLineList.Find(c => c.endPoint == endPoint);
        if (mLineList.Contains(sameEnd))
        {
            UnityEngine.Object.Destroy(sameEnd.line.gameObject);
            mLineList.Remove(sameEnd);
        }
    }

    /// <summary>
    /// Creates the hidden preview line with the same look as committed lines. It lives under Lines,
    /// so DestroyChildrenInParent removes it too, and BuildGame makes a fresh one.
    /// </summary>
    private void InitFreeLine()
    {
        mFreeLine = UnityEngine.Object.Instantiate(Resources.Load(@"Prefabs/View/EmojiPuzzleView/Line")) as GameObject;
        mFreeLine.transform.SetParent(mParent.Find("Lines"));
        LineRenderer lr = mFreeLine.transform.GetComponent<LineRenderer>();
        lr.numCapVertices = 5;
        lr.positionCount = 2;
        Color color;
        ColorUtility.TryParseHtmlString("#57E500FF", out color);
        lr.startColor = color;
        lr.endColor = color;
        lr.startWidth = 0.1f;
        lr.endWidth = 0.1f;
        lr.enabled = false;
    }
    /// <summary>
    /// Stretches the preview from the start tile to the pointer. The mouse is projected back into
    /// the world at the start tile's screen depth, so both ends lie in the same plane. Does nothing
    /// while no start is selected.
    /// </summary>
    public void DragFreeLine()
    {
        Transform startPoint = currentStartPoint;
        if (startPoint == null)
        {
            return;
        }

        LineRenderer lr = mFreeLine.transform.GetComponent<LineRenderer>();
        if (!lr.enabled)
        {
            lr.enabled = true;
        }
        lr.SetPosition(0, startPoint.position);
        Vector3 linePos = Camera.main.WorldToScreenPoint(startPoint.transform.position);
        Vector3 mousePos = Input.mousePosition;
        mousePos.z = linePos.z;
        Vector3 realPos = Camera.main.ScreenToWorldPoint(mousePos);
        lr.SetPosition(1, realPos);
    }
    public void HideFreeLine()
    {
        mFreeLine.GetComponent<LineRenderer>().enabled = false;
    }

    /// <summary>
    /// Acts only once every possible line is drawn. Lines joining different types turn red and
    /// block the win; if there are none, the level is advanced and saved before the coins fly.
    /// OnFinishLevel is raised in both cases, so the call alone does not tell a win from a loss.
    /// </summary>
    public void CheckLine()
    {
        bool isFinished = true;
        if (IsFinishLevel())
        {
            foreach (LineData line in mLineList)
            {
                MatchGameObj s = mMatchGameObjList.Find(c => c.obj == line.startPoint.gameObject);
                MatchGameObj e = mMatchGameObjList.Find(c => c.obj == line.endPoint.gameObject);
                if (s.typeIndex != e.typeIndex)
                {
                    LineRenderer lr = line.line.transform.GetComponent<LineRenderer>();
                    lr.startColor = Color.red;
                    lr.endColor = Color.red;
                    isFinished = false;
                }
            }
            if (isFinished)
            {
                FinshCurrentLevel();
                CoinFly();
            }
            OnFinishLevel();
        }
    }

    /// <summary>
    /// Calls ShowTileCoinFly on both ends of every line; a middle-column tile is an end of two
    /// lines and is called twice.
    /// </summary>
    private void CoinFly()
    {
        foreach (LineData line in mLineList)
        {
            MatchGameObj s = mMatchGameObjList.Find(c => c.obj == line.startPoint.gameObject);
            MatchGameObj e = mMatchGameObjList.Find(c => c.obj == line.endPoint.gameObject);
            s.obj.transform.GetComponent<MatchObj>().ShowTileCoinFly();
            e.obj.transform.GetComponent<MatchObj>().ShowTileCoinFly();
        }
    }

    /// <summary>
    /// The full line count is rows times (columns - 1), since each row type needs one link between
    /// every pair of neighbouring columns; 3 rows by 3 columns need 6. Requires a loaded level with
    /// at least one row.
    /// </summary>
    public bool IsFinishLevel()
    {
        return (mLineList.Count == mMatchImageList.Count * (mMatchImageList[0].Count - 1));
    }

    /// <summary>
    /// Rebuilds the board for whatever level is saved now: the next level after a win, the same
    /// level otherwise.
    /// </summary>
    public void Finishlevel()
    {
        mLineList.Clear();
        DestroyChildrenInParent();
        LoadGameData(TTUserDataController.Instance.UserLevelData.PuzzleGameCurrentLevel);
        BuildGame(mParent);
    }

    /// <summary>
    /// Object.Destroy takes effect at the end of the frame, so childCount stays constant and the
    /// index loops reach every child.
    /// </summary>
    void DestroyChildrenInParent()
    {
        Transform lineCanvas = mParent.Find("Lines");
        Transform tilesCanvas = mParent.Find("TilesCanvas");
        for (int i = 0; i < lineCanvas.childCount; i++)
        {
            UnityEngine.Object.Destroy(lineCanvas.GetChild(i).gameObject);
        }

        for (int i = 0; i < tilesCanvas.childCount; i++)
        {
            UnityEngine.Object.Destroy(tilesCanvas.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Builds tile records and objects from the tables LoadGameData filled. It resets the pause and
    /// time-up flags but not progressAmount or passedTime; ResetProgress does that.
    /// </summary>
    public void BuildGame(Transform parent)
    {
        isTimeUp = false;
        isPause = false;
        
        mMatchGameObjList.Clear();

        mParent = parent;
        //生成矩阵列表数据
        for (int i = 0; i < mMatchList.Count; i++)
        {
            MatchGameObj matchGameObj = new MatchGameObj();
            matchGameObj.Init();
            matchGameObj.typeIndex = mMatchList[i];
            int arrLong = mMatchImageList[0].Count;
            // Row-major layout: with 3 columns, index 4 becomes column 1, row 1.
            matchGameObj.logicPos = new Vector2Int(i%arrLong, i/arrLong);
            mMatchGameObjList.Add(matchGameObj);
        }
        
        // Each column has exactly one tile of each type, so type plus column picks out a single
        // tile, and this row's entry for that column gives its package.
        foreach (var line in mMatchImageEmojiPackageList)
        {
            // IndexOf compares list references, so it yields this row's own index.
            int typeIndex = mMatchImageEmojiPackageList.IndexOf(line);
            for (int i = 0; i < line.Count; i++)
            {
                int imgPosX = i;
                int imageTypeIndex = line[i];
                mMatchGameObjList.Find(c => (c.typeIndex == typeIndex && c.logicPos.x == imgPosX)).emojiPackageIndex = imageTypeIndex;
            }
        }
        
        // Same pairing of type and column, this time setting the image number.
        foreach (var line in mMatchImageList)
        {
            int typeIndex = mMatchImageList.IndexOf(line);
            for (int i = 0; i < line.Count; i++)
            {
                int imgPosX = i;
                int imageTypeIndex = line[i];
                mMatchGameObjList.Find(c => (c.typeIndex == typeIndex && c.logicPos.x == imgPosX)).imageIndex = imageTypeIndex;
            }
        }

        foreach (MatchGameObj matchGameObj in mMatchGameObjList)
        {
            GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(@"Prefabs/View/EmojiPuzzleView/MatchObj")) as GameObject;
            Transform objTransform = obj.transform;
            objTransform.SetParent(parent.Find("TilesCanvas"));
            objTransform.localScale = Vector3.one;
            // Tiles are 146 scaled by 1.5 (219) with two columns, or by 1.2 (175.2) with three or
            // more; the resulting width also sets their spacing.
            float tileSize = 146;
            if (mMatchImageList[0].Count == 2)
            {
                objTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(tileSize, tileSize) * 1.5f;
            }
            else if (mMatchImageList[0].Count >= 3)
            {
                objTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(tileSize, tileSize) * 1.2f;
            }
            
            objTransform.localPosition = GetPositionByLogicPos(matchGameObj.logicPos, objTransform.GetComponent<RectTransform>().rect.width);
            string emojiPackageStr = "";
            // E.g. package 4 with image 7 loads Images/Tiles/foods/tile_7.
            emojiPackageStr = "Images/Tiles/" + TTEmojiPuzzleController.Instance.GetEmojiPackageByIndex(matchGameObj.emojiPackageIndex) + "/tile_" + matchGameObj.imageIndex;

            objTransform.Find("MatchImg").GetComponent<Image>().sprite = Resources.Load(emojiPackageStr, typeof(Sprite)) as Sprite;
            matchGameObj.obj = obj;
        }
        
        InitFreeLine();
    }

    /// <summary>
    /// Centres the grid on the parent, with row 0 at the top. With two columns, x is x*2.5r -
    /// 1.25r, giving -1.25r and 1.25r, and the vertical step and offset depend on the row count.
    /// With three or more columns, the step is 2r and the offset -2r, so with r = 175.2 the first
    /// three columns sit at -350.4, 0 and 350.4.
    /// </summary>
    Vector3 GetPositionByLogicPos(Vector2Int logicPos, float rectLength)
    {
        Vector3 result = new Vector3();
        if (mMatchImageList[0].Count == 2)
        {
            result = new Vector3(logicPos.x * rectLength * 2.5f - 1.25f * rectLength, (mMatchImageList.Count - 1 - logicPos.y) * rectLength * 2 - 2 * rectLength);
            if (mMatchImageList.Count == 4)
            {
                result = new Vector3(logicPos.x * rectLength * 2.5f - 1.25f * rectLength, (mMatchImageList.Count - 1 - logicPos.y) * rectLength * 1.5f - 2.5f * rectLength);
            }
            if (mMatchImageList.Count == 5)
            {
                result = new Vector3(logicPos.x * rectLength * 2.5f - 1.25f * rectLength, (mMatchImageList.Count - 1 - logicPos.y) * rectLength * 1.25f - 3 * rectLength);
            }
        }
        else if (mMatchImageList[0].Count >= 3)
        {
            result = new Vector3(logicPos.x * rectLength * 2 - 2 * rectLength, (mMatchImageList.Count - 1 - logicPos.y) * rectLength * 2 - 2 * rectLength);
        }
        
        return result;
    }

    /// <summary>
    /// Recomputes every highlight from scratch: clears all, then marks the current start, the
    /// current end and both ends of each committed line.
    /// </summary>
    public void RefreshMatchObjStatus()
    {
        //设置为不选中状态
        foreach (var matchGameObj in mMatchGameObjList)
        {
            SetMatchGameObjBgActive(matchGameObj.obj.transform, false);
        }
        //将起点设置为选中状态
        if (currentStartPoint != null)
        {
            SetMatchGameObjBgActive(currentStartPoint, true);
        }
        //将终点设置为选中状态
        if (currentEndPoint != null)
        {
            SetMatchGameObjBgActive(currentEndPoint, true);
        }
        // 将所有连线的两端设置为选中
        foreach (LineData line in mLineList)
        {
            SetMatchGameObjBgActive(line.startPoint, true);
            SetMatchGameObjBgActive(line.endPoint, true);
        }
    }

    bool IsMatchGameObjContains(MatchGameObj obj)
    {
        return mMatchGameObjList.Contains(obj);
    }
    MatchGameObj MatchGameObjFind(Transform trans)
    {
        return mMatchGameObjList.Find(c => c.obj == trans.gameObject);
    }
    void SetMatchGameObjBgActive(Transform trans, bool active)
    {
        trans.GetComponent<MatchObj>().SetSelectedBgActive(active);
    }
    
    /// <summary>
    /// Plays a coin animation from startPos toward mCoinIcon starting from the current coin total,
    /// then adds one coin; SetCoinParams must have run first.
    /// </summary>
    public void ShowTileCoinFly(Vector3 startPos)
    {
        CoinAnimationController.CoinFlyAnim(
            mCoinCountText,
            mCoinIcon.transform,
            startPos,
            TTUserDataController.Instance.UserBackPackData.UserCoin,
            0,
            1,
            true
        );

        AddCoin();
    }
    
    /// <summary>
    /// Changes only the in-memory value; this method does not call SaveData.
    /// </summary>
    public void AddCoin()
    {
        TTUserDataController.Instance.UserBackPackData.UserCoin++;
    }
    
    /// <summary>
    /// Per-frame timer step that stops while paused, after time has run out (progressAmount under
    /// 0.01) or once all lines are drawn. After 60 of 120 seconds the progress is 0.5. It drops
    /// below 0.01 at about 118.8 s, is clamped to 0, sets time-up and opens the reward popup once,
    /// since later calls return at the second check.
    /// </summary>
    public void RefreshProgressBar()
    {
        if (isPause)
        {
            return;
        }

        if (progressAmount < 0.01)
        {
            return;
        }

        if (IsFinishLevel())
        {
            return;
        }

        passedTime += Time.deltaTime;
        progressAmount = (GetGameTime() - passedTime) / GetGameTime();
        if (progressAmount < 0.01)
        {
            progressAmount = 0;
            isTimeUp = true;
            TTWindowController.ShowPopupView(TTViewNameConst.TT_REWARD_COIN_VIEW);
        }

        SetProgressBar(progressAmount);
    }

    /// <summary>
    /// Restarts the timer; isTimeUp is cleared by BuildGame, not here.
    /// </summary>
    public void ResetProgress()
    {
        progressAmount = 1.0f;
        passedTime = 0;
    }

    public bool IsTimeUp()
    {
        return isTimeUp;
    }

    public void PauseGame()
    {
        isPause = true;
    }

    public void ContinueGame()
    {
        isPause = false;
    }

    /// <summary>
    /// Round length in seconds, used by RefreshProgressBar.
    /// </summary>
    float GetGameTime()
    {
        return 120;
    }
}

/// <summary>
/// Per-tile record linking grid position, type and sprite indices to the spawned tile object.
/// </summary>
public class MatchGameObj
{
    public int imageIndex;
    public int emojiPackageIndex;
    /// <summary>
    /// x is the column and y the row, with row 0 at the top of the board.
    /// </summary>
    public Vector2Int logicPos;
    /// <summary>
    /// Row of Package_Emoji this tile came from; a line counts as correct only when both ends share
    /// it.
    /// </summary>
    public int typeIndex;
    public GameObject obj;

    /// <summary>
    /// Resets image, position and type; emojiPackageIndex and obj are filled in by BuildGame.
    /// </summary>
    public void Init()
    {
        imageIndex = 0;
        logicPos = new Vector2Int();
        typeIndex = 0;
    }
}

/// <summary>
/// One committed connection; when built by BuildLineList, startPoint is the tile in the left
/// column.
/// </summary>
public class LineData
{
    public Transform startPoint;
    public Transform endPoint;
    public GameObject line;
}
