/*
 * Runs the board side of a layered tile-matching level. It maps a rising level number onto a
 * finite set of JSON level configs, deals a random ordering of the config's tile names onto the
 * layout slots, flies each layer in from off screen, and works out which tiles are covered. Live
 * tiles are kept per layer in _mPuzzleTiles, and RemoveTile and AddTile edit the loaded config in
 * step so it mirrors what is still on the board. Win and loss checks combine the board with the
 * stack controller's state, and results go to user data, GameAnalytics and the server. Init must
 * run, and SetGameCanvas and SetGameStatus must be called, before StartLevel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameAnalyticsSDK;
using I2.Loc;
using BrameTo;
using BranoLio;
using TMPro;
using PrivaTix;
using UnityEngine;
using Random = System.Random;

namespace PrivaTix
{
    public class TTLevelController : Singleton<TTLevelController>
    {
        /// <summary>
        /// Level number shown to the player and saved; it keeps rising past the number of configs.
        /// </summary>
        private int _mCurLevel;
        private int _mMaxUnlockLevel;
        /// <summary>
        /// Config number actually loaded: _mCurLevel wrapped into 1..TotalCount.
        /// </summary>
        private int _mTrueLevel;
        private bool _mCurrentLevelFinished;
        /// <summary>
        /// Set while a deal and its fly-in animation run, so a second ShuffleTiles call returns
        /// early.
        /// </summary>
        private bool _mIsShuffling;
        private TTLevelConfig _mLevelConfig;
        /// <summary>
        /// Tile total the level started with, summed from the config amounts at load; it is the
        /// base for GetCurLevelProgress.
        /// </summary>
        private int _mLevelTileCount;
        private TTLevelSummary _mLevelSummary;
        /// <summary>
        /// Tiles still on the board, keyed by layer index; InitTile fills it during a deal and
        /// Clear empties it.
        /// </summary>
        private Dictionary<int, List<TTEmojiTile>> _mPuzzleTiles;

        private Transform _mParent;

        [SerializeField] 
        private TextMeshProUGUI _mGameLevelName;

        [SerializeField]
        private TextMeshProUGUI _mGameLayerInfo;

        private GameView.GameStatus _mGameStatus;

        /// <summary>
        /// Package used for tile resources. It starts as the package at index 1, and a deal
        /// replaces it with the player's selection only when that selection is unlocked.
        /// </summary>
        private string chooseEmojiPackage;

        public void Init()
        {
            // The summary must be loaded before StartLevel, which divides by its TotalCount.
            LoadLevelSummary();
            _mPuzzleTiles = new Dictionary<int, List<TTEmojiTile>>();
            _mMaxUnlockLevel = Singleton<TTUserDataController>.Instance.UserLevelData.MaxUnlockLevel;
            chooseEmojiPackage = Singleton<TTEmojiPackageController>.Instance.GetEmojiPackageByIndex(1);
        }
        
        private void SetCurLevelCount() {
        }

        /// <summary>
        /// Only board tiles are counted, not tiles in the stack, so CheckLevelFinished tests the
        /// stack separately.
        /// </summary>
        public bool IsEmpty()
        {
            int total = 0;
            foreach (var tiles in _mPuzzleTiles.Values) {
                total += tiles.Count;
            }

            return total == 0;
        }

        public int GetCurrentLevel()
        {
            return _mCurLevel;
        }
        
        private void LoadLevelConfig(int level)
        {
            // Callers pass _mTrueLevel, so the file name always refers to an existing config.
            _mLevelConfig = TTLevelConfig.LoadFromJson($"Level_{level}");
            // Reset before summing, e.g. amounts of 9, 6 and 3 give 18 tiles.
            _mLevelTileCount = 0;
            foreach (var tile in _mLevelConfig.amounts) {
                _mLevelTileCount += tile.count;
            }
        }

        private void LoadLevelSummary()
        {
            _mLevelSummary = Resources.Load<TTLevelSummary>("Data/Levels/Level_Summary");
        }

        public bool IsCurrentLevelFinished()
        {
            // Reads the flag kept in user data rather than a field of this class.
            return Singleton<TTUserDataController>.Instance.UserLevelData.CurrentLevelFinished;
        }

        public void FinishCurrentLevel()
        {
            // The saved flag lets this run once per level. StartLevel and RestartLevel clear it,
            // so a second call before either of those returns here instead of advancing the level
            // again.
            if (Singleton<TTUserDataController>.Instance.UserLevelData.CurrentLevelFinished)
                return;
            //GA
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "World_01", "Stage_01", $"Level_{_mCurLevel}", GetLevelScore() );
            Server.Instance.ReportLevelSucceed("World_01","Stage_01",_mCurLevel);
            var starCount = GetLevelStarCount();
            var levelStars = Singleton<TTUserDataController>.Instance.UserLevelData.LevelStars;
            // Only the best star count is kept: a replay with fewer stars leaves the stored value
            // alone.
            if (levelStars.Keys.Contains(_mCurLevel)) {
                if (levelStars[_mCurLevel] < starCount) {
                    levelStars[_mCurLevel] = starCount;
                }
            }
            else {
                levelStars[_mCurLevel] = starCount;
            }
            
            // Because of this increment, NextLevel starts the following level, since it passes
            // _mCurLevel on to StartLevel.
            _mCurLevel++;
            // Wraps into 1..TotalCount. With 100 configs, level 100 gives 99 % 100 + 1 = 100 and
            // level 101 gives 1.
            _mTrueLevel = (_mCurLevel - 1) % _mLevelSummary.TotalCount + 1;
            Singleton<TTUserDataController>.Instance.UserLevelData.CurrentLevel = _mCurLevel;
            Singleton<TTUserDataController>.Instance.UserLevelData.CurrentLevelFinished = true;
            // At most one level is unlocked per finish, and only when the new current level passes
            // the old maximum.
            if (_mCurLevel > _mMaxUnlockLevel) {
                _mMaxUnlockLevel++;
                Singleton<TTUserDataController>.Instance.UserLevelData.MaxUnlockLevel = _mMaxUnlockLevel;
            }
            Singleton<TTUserDataController>.Instance.SaveData();
        }

        public bool GameNotReady()
        {
            // True until LoadLevelConfig has run at least once.
            return _mLevelConfig == null;
        }

        public float GetCurLevelProgress()
        {
            int remainTiles = 0;
            foreach (var tiles in _mPuzzleTiles.Values) {
                remainTiles += tiles.Count;
            }

            // Tiles moved into the stack still count as remaining, so progress rises only as tiles
            // leave both the board and the stack.
            remainTiles += Singleton<TTStackController>.Instance.TileCount();
            // Gives a percentage truncated to two decimals. With 30 tiles and 10 left, 20 / 30 *
            // 10000 = 6666.67, which is cast to 6666 and times 0.01 gives 66.66.
            return (int)((_mLevelTileCount - remainTiles) * 1.0f / _mLevelTileCount * 10000) * 0.01f;
        }

        public void ShuffleTiles()
        {
            if (_mIsShuffling)
                return;
            _mIsShuffling = true;
            // Old tiles go back to the pool before the new deal.
            Clear();

            // One entry per tile copy, e.g. amounts of cat 3 and dog 3 give six names.
            var tilesList = new List<string>();
            foreach (var tile in _mLevelConfig.amounts) {
                for (int i = 0; i < tile.count; i++) {
                    tilesList.Add(tile.name);
                }
            }

            // Inserting each name at a random index from 0 to the current count builds a random
            // ordering of the whole list.
            var shuffleList = new List<string>();
            var random = new Random();
            foreach (var name in tilesList) {
                var idx = random.Next(shuffleList.Count + 1);
                shuffleList.Insert(idx, name);
            }

            foreach (var layer in _mLevelConfig.layers)
            {  
                // The layer's position in the config list becomes its layer index and dictionary
                // key.
                var layerIdx = _mLevelConfig.layers.IndexOf(layer);
                foreach (var layout in layer.layout)
                {  
                    // Slots are filled in layer and layout order. Once the names run out, the
                    // remaining slots stay empty, and names left after the last slot are not
                    // placed.
                    if (layout.hasTile && shuffleList.Any())
                    {
                       var emojiName = shuffleList.PopAt(0);
                       // The selection is read for every tile; a locked selection falls back to
                       // the package used last.
                       var select_emoji_package = Singleton<TTEmojiPackageController>.Instance.GetSelectedEmojiPackage();
                       if (Singleton<TTEmojiPackageController>.Instance.IsEmojiPackageUnlockByName(select_emoji_package)) {
                           chooseEmojiPackage = select_emoji_package;
                       }
                       var emojiRes = $"/tiles/{chooseEmojiPackage}";
                       var go = ObjectPool.Instance.GetGame(emojiName, emojiRes, true);
                       var emojiTile = go.GetComponent<TTEmojiTile>();
                       emojiTile.Init(layerIdx, new Vector2(layout.x, layout.y), emojiName);

                       // Recording the tile here makes it visible to MoveLayersInScreen, the
                       // coverage checks and the hints.
                       InitTile(layerIdx,emojiTile);
                    }
                }  
            }
            // Positions and animates the tiles; _mIsShuffling is cleared only when the top layer's
            // animation ends, or by StopShuffling.
            MoveLayersInScreen();
            DisplayLayerInfo();
        }

        public void StopShuffling()
        {
            _mIsShuffling = false;
        }

        private void MoveLayersInScreen()
        {
            foreach (var layerIdx in _mPuzzleTiles.Keys)
            {
                foreach (var emojiTile in _mPuzzleTiles[layerIdx])
                {
                    var tf = emojiTile.transform;
                    // Tiles are placed under the transform given to SetGameCanvas.
                    tf.SetParent(_mParent);
                    tf.localScale = Vector2.one;

                    // Layout cells are 126 units apart from an origin at (-562, -441), and odd
                    // layers shift half a cell (63) on both axes. For example, layout (2, 3) on
                    // layer 1 lands at (-247, 0).
                    var curX = -562f + emojiTile.GetCurLayoutPos().x * 126f + 63 *(layerIdx % 2);
                    var curY = -441f + emojiTile.GetCurLayoutPos().y * 126f + 63 *(layerIdx % 2);
                    var pos = Vector3.zero;
                    const float actTime = 0.2f;
                    // The start point depends on the layer index mod 4: layer 0 starts left, 1
                    // below, 2 right and 3 above. The distance grows with the index, e.g. layer 4
                    // starts 5 * 1080 = 5400 units to the left.
                    switch (layerIdx % 4)
                    {
                        case 0:
                            pos = new Vector3(curX - 1080 * (layerIdx + 1), curY);
                            break;
                        case 1:
                            pos = new Vector3(curX, curY - 1920 * (layerIdx + 1));
                            break;
                        case 2:
                            pos = new Vector3(curX + 1080 * (layerIdx + 1), curY);
                            break;
                        case 3:
                            pos = new Vector3(curX, curY + 1920 * (layerIdx + 1));
                            break;
                    }

                    tf.localPosition = pos;
                   // Duration is 0.2 s times (layer + 1), so layer 0 takes 0.2 s and layer 3 takes
                   // 0.8 s. All tweens start together, so the highest layer arrives last.
                   tf.DOLocalMove(new Vector3(curX, curY), actTime * (layerIdx+1))
                       .OnComplete(() => {
                           // The work below runs once per layer, on the tween of that layer's last
                           // tile. The Any check skips it when the board has been emptied
                           // meanwhile.
                           if (_mPuzzleTiles.Any()){
                               var tileLayerList= _mPuzzleTiles[layerIdx];
                               if (tileLayerList?.Last() == emojiTile){
                                   RefreshTiles();
                                   // Same as Max == layerIdx: only the top layer's last tile calls
                                   // EnableAllTiles, asks the stack controller to update the
                                   // eighth space, ends the shuffle and shows the tutorial view.
                                   if (!(_mPuzzleTiles.Keys.Max() != layerIdx)){
                                       EnableAllTiles();
                                       Singleton<TTStackController>.Instance.UpdateUnlockEighthSpace();
                                       _mIsShuffling = false;
                                       Singleton<TTTutorialController>.Instance.ShowTutorialView();
                                   }
                               }
                           }
                       }).SetEase(Ease.InOutCubic);
                }
            }
        }

        private void DisplayLayerInfo()
        {
            // Builds one line per layer with its tile slot count, then the slot sum, then the
            // total from amounts. Layers of 5 and 3 with amounts summing to 8 give
            // "\n5\n3\n--\n8\n--\n8".
            var info = "";
            var sum = 0;
            foreach (var layer in _mLevelConfig.layers) {
                var layerCount = layer.layout.Count(tile => tile.hasTile);

                info = info + "\n" + layerCount;
                sum += layerCount;
            }

            info = info + "\n--\n" + sum;

            var realSum = _mLevelConfig.amounts.Sum(tile => tile.count);
            info = info + "\n--\n" + realSum;

            _mGameLayerInfo.text = info;
        }
        
        public void RestartLevel(){

            // Reloading the JSON undoes the removals RemoveTile made to the in-memory config
            // during play.
            LoadLevelConfig(_mTrueLevel);

            ShuffleTiles();
            
            Singleton<TTUserDataController>.Instance.UserLevelData.CurrentLevelFinished = false;
            _mCurrentLevelFinished = false;

            // Progress is reset and then paused, whereas StartLevel only resets it.
            ResetGameProgress();
            PauseGameProgress();
            // The abandoned attempt is reported as a failure before a fresh start is reported.
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "World_01", "Stage_01", $"Level_{_mCurLevel}", GetLevelScore() );
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "World_01", "Stage_01", $"Level_{_mCurLevel}" );
            Server.Instance.ReportLevelRestart("World_01", "Stage_01",_mCurLevel);
        }
        public void StartLevel(int levelIndex)
        {
            // Zero means continue: the saved current level is used.
            if (levelIndex == 0)
                levelIndex = Singleton<TTUserDataController>.Instance.UserLevelData.CurrentLevel;
            //去掉本关的壁纸
            Singleton<TTTryWallPaperController>.Instance.RemoveLastLevelTryWallPaper(levelIndex);
            PrivaTixManager.Instance.GameChangeBg();
            
            Singleton<GiftBoxButtonController>.Instance.RefreshGift();
            Singleton<GiftBoxButtonController>.Instance.RefreshPauseGiftButtonStatus();
            Singleton<TTUserDataController>.Instance.SaveData();
            
            _mCurLevel = levelIndex;
            // Same wrapping as in FinishCurrentLevel, e.g. level 250 with 100 configs loads config
            // 50.
            _mTrueLevel = (levelIndex - 1) % _mLevelSummary.TotalCount + 1;
            LoadLevelConfig(_mTrueLevel);
            ShuffleTiles();

            _mGameLevelName.text = LocalizationManager.GetTermTranslation("LevelNum") + _mCurLevel;
            Singleton<TTUserDataController>.Instance.UserLevelData.CurrentLevel = _mCurLevel;
            Singleton<TTUserDataController>.Instance.UserLevelData.CurrentLevelFinished = false;
            _mCurrentLevelFinished = false;
            Singleton<TTPlaygroundController>.Instance.ShowUnlockView();
      
            ResetGameProgress();
            //GA
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "World_01", "Stage_01", $"Level_{_mCurLevel}" );
            Server.Instance.ReportLevelStart("World_01","Stage_01",_mCurLevel);
        }

        public void NextLevel()
        {
            // After FinishCurrentLevel has raised _mCurLevel this starts the next level; before
            // that, it replays the same one.
            StartLevel(_mCurLevel);
        }

        public void SetGameCanvas(Transform parent)
        {
            _mParent = parent;
        }

        /// <summary>
        /// 全部正常状态
        /// </summary>
        public void EnableAllTiles()
        {
            // Each tile moves to the end of its parent's children in the order the dictionary
            // yields them, so tiles visited later draw on top. CheckIfCoveredByAnother relies on
            // this sibling order.
            foreach (var tile in _mPuzzleTiles.Values.SelectMany(list => list)) {
                tile.transform.SetAsLastSibling();
                tile.TileNowInLevelArea();
            }
        }

        /// <summary>
        /// 移除用过的方块
        /// </summary>
        /// <param name="layerIdx"></param>
        /// <param name="timoji"></param>
        public void RemoveTile(int layerIdx, TTEmojiTile timoji)
        {
            // Keeps the in-memory config matching the board: the tile leaves its layer list, its
            // layout slot is deleted and its name's amount drops by one.
            _mPuzzleTiles[layerIdx]?.Remove(timoji);

            // Slots are matched by position, with the tile's layout coordinates cast to int.
            var tileToRemove = _mLevelConfig.layers[layerIdx].layout.Find(layerTile => layerTile.x == (int)timoji.GetCurLayoutPos().x &&
                                                                                       layerTile.y == (int)timoji.GetCurLayoutPos().y);
            _mLevelConfig.layers[layerIdx].layout.Remove(tileToRemove);

            foreach (var tileAmount in _mLevelConfig.amounts.Where(tileAmount => timoji.GetName() == tileAmount.name)) {
                tileAmount.count--;
            }
        }

        /// <summary>
        /// 初始化记录方块
        /// </summary>
        /// <param name="layerIdx"></param>
        /// <param name="timoji"></param>
        public void InitTile(int layerIdx,TTEmojiTile timoji)
        {
            // Creates the layer list on first use.
            if (!_mPuzzleTiles.ContainsKey(layerIdx)) {
                _mPuzzleTiles[layerIdx] = new List<TTEmojiTile>();
            }
            _mPuzzleTiles[layerIdx]?.Add(timoji);
        }
        
        /// <summary>
        /// 添加方块 【撤回使用】
        /// </summary>
        /// <param name="layerIdx"></param>
        /// <param name="timoji"></param>
        public void AddTile(int layerIdx, TTEmojiTile timoji)
        {
            if (!_mPuzzleTiles.ContainsKey(layerIdx)) {
                _mPuzzleTiles[layerIdx] = new List<TTEmojiTile>();
            }
            _mPuzzleTiles[layerIdx]?.Add(timoji);

            // Reverses RemoveTile. A slot is added back only when none exists at that position,
            // and the name's amount goes up by one.
            var tile = _mLevelConfig.layers[layerIdx].layout.Find(layerTile => layerTile.x == (int)timoji.GetCurLayoutPos().x && 
                                                                               layerTile.y == (int)timoji.GetCurLayoutPos().y);
            if (tile == null) {
                tile = new LayerTile {
                    x = (int)timoji.GetCurLayoutPos().x, 
                    y = (int)timoji.GetCurLayoutPos().y,
                    hasTile = true, 
                    tileIdx = timoji.GetCurLayerIdx()
                };
                _mLevelConfig.layers[layerIdx].layout.Add(tile);
            }

            foreach (var tileAmount in _mLevelConfig.amounts.Where(tileAmount => timoji.GetName() == tileAmount.name))
            {
                tileAmount.count++;
            }
        }

        /// <summary>
        /// A tile counts as covered only when a tile on a higher layer overlaps it and sits later
        /// among the parent's children, so it draws on top. Tiles on the same or lower layers never
        /// cover it.
        /// </summary>
        public bool CheckIfCoveredByAnother(TTEmojiTile timoji)
        {
            var curLayerIdx = timoji.GetCurLayerIdx();
            foreach (var layerIdx in _mPuzzleTiles.Keys)
            {
                if (layerIdx > curLayerIdx)
                {
                    if (_mPuzzleTiles[layerIdx].Any(tile => timoji.OverlapsBy(tile) && tile != timoji && 
                                                            tile.transform.GetSiblingIndex() > timoji.transform.GetSiblingIndex()))
                    {
                        return true;
                    }
                }
            } 

            return false;
        }

        public void RefreshTilesInLayer(int layerIdx)
        {
            // Every tile in the layer is checked again: covered ones get SetActive(false) and the
            // rest get SetActive(true).
            foreach (var tile in _mPuzzleTiles[layerIdx]) 
            {
                if (CheckIfCoveredByAnother(tile)) {//该方块是否存在重合
                    tile.SetActive(false);
                }
                else {
                    tile.SetActive(true);
                }
            }
        }

        public void RefreshTiles()
        {
            foreach (var layerIdx in _mPuzzleTiles.Keys) {
                RefreshTilesInLayer(layerIdx);
            }
        }
        
        public TTEmojiTile GetRandomHintTile()
        {
            // Layers are walked from the last key down, so hints come from the top of the pile.
            foreach (var key in _mPuzzleTiles.Keys.Reverse())
            {
                var list = _mPuzzleTiles[key];

                // Within a layer, a name with one copy is preferred, then one with two, then one
                // with three or more. The first tile of the first such group is returned, and null
                // comes back only when no layer holds tiles.
                var groupOnes = list.GroupBy(timoji => timoji.GetName()).Where(t => t.Count() == 1).ToList();
                var groupTwos = list.GroupBy(timoji => timoji.GetName()).Where(t => t.Count() == 2).ToList();
                var groupThrees = list.GroupBy(timoji => timoji.GetName()).Where(t => t.Count() >= 3).ToList();

                if (groupOnes.Any())
                {
                    return groupOnes.First().First();
                }

                if (groupTwos.Any())
                {
                    return groupTwos.First().First();
                }

                if (groupThrees.Any())
                {
                    return groupThrees.First().First();
                }
            }
            return null;
        }

        public IEnumerable<TTEmojiTile> GetHintTiles()
        {
            //先从栈里找
            var stackTimojis = Singleton<TTStackController>.Instance.GetHintTile();
            var hintList = new List<TTEmojiTile>();
            
            var stackList = new List<TTEmojiTile>();
            if (stackTimojis != null) {
                stackList = stackTimojis.ToList();
            }
         
            //棋盘里找 
            int neededCount = 3 - stackList.Count;
            // A hint always makes three of a kind. Stack tiles count toward the three and the rest
            // must come from the board, e.g. one matching stack tile leaves two to find.
            TTEmojiTile targetTimoji;
            // The stack's first hint tile sets the name; with an empty stack, the board pick from
            // GetRandomHintTile does.
            if (stackList.Any()) {
                targetTimoji = stackList.First();
            }
            else {
                targetTimoji = GetRandomHintTile();
            }
            
            if (targetTimoji == null)
            {
                return hintList;
            }

            // Board tiles are scanned from the top layer down. The board pick is among them, so
            // with an empty stack it is one of the three.
            var levelTimojis = _mPuzzleTiles.Values.Reverse().SelectMany(list => list);
            foreach (var timoji in levelTimojis)
            {
                if (hintList.Count >= neededCount)
                    break;
                if (timoji.GetName().Equals(targetTimoji.GetName()))
                {
                    hintList.Add(timoji);
                }
            }
            
            //只存在两个的，删除不推荐
            if (hintList.Count + stackList.Count != 3)
            {
                // Partial hints are dropped: unless the stack and board together give exactly
                // three, the list comes back empty.
                hintList.Clear();
            }
            
            return hintList;
        }

        /// <summary>
        /// clear all game objects and config data
        /// </summary>
        public void Clear()
        {
            // Each tile goes back to the pool, and then the dictionary is replaced with a new
            // empty one.
            foreach (var tile in _mPuzzleTiles
                .Values.SelectMany(list => list))
            {
                ObjectPool.Instance.DisposeGameObject(tile.gameObject);
            }

            _mPuzzleTiles.Clear();
            _mPuzzleTiles = new Dictionary<int, List<TTEmojiTile>>();
        }

        /// <summary>
        /// win target
        /// </summary>
        public void GetTilesPiggyBonus()
        {
            var random = new Random();
            var backPackData = Singleton<TTUserDataController>.Instance.UserBackPackData;
            // Only below 1500 it adds a random 35 to 49 coins, since the upper bound is exclusive,
            // and then caps the total. For example, 1480 + 40 = 1520 is cut to 1500.
            if (backPackData.PiggyBankCoin < 1500)
            {
                backPackData.PiggyBankCoin += random.Next(35, 50);
                if (backPackData.PiggyBankCoin > 1500) {
                    backPackData.PiggyBankCoin = 1500;
                }
            }
            Singleton<TTUserDataController>.Instance.SaveData();
        }
        
        public int GetLevelBonus()
        {
            var starCount = GetLevelStarCount();
            
            // Returns the coins of the first bonus entry whose star count equals the current one,
            // or 0 when none matches.
            foreach (var bonus in _mLevelConfig.bonus.Where(bonus => bonus.stars == starCount)) {
                return bonus.coins;
            }

            return 0;
        }

        public TTLevelSummary GetLevelSummary()
        {
            return _mLevelSummary;
        }

        public void SetGameLevelName(TextMeshProUGUI go)
        {
            // The label is filled before it is stored, so it shows the current level at once.
            go.text = LocalizationManager.GetTermTranslation("LevelNum") + _mCurLevel;
            _mGameLevelName = go;
        }

        public void SetGameLayerInfo(TextMeshProUGUI go)
        {
            go.text = "";
            _mGameLayerInfo = go;
        }

        public void CheckLevelFinished()
        {
            // The level is finished only when both the board and the stack hold no tiles.
            if (IsEmpty() && Singleton<TTStackController>.Instance.IsEmpty())
            {
                TTSoundController.PlayLevelCompleted();
                TTWindowController.ShowNormalView(TTViewNameConst.TT_LEVEL_FINISH_VIEW);
                FinishCurrentLevel();
                Singleton<TTUserDataController>.Instance.SaveData();
            }
        }

        public void CheckLevelFailed()
        {
            // Failure is decided by the stack controller alone.
            if (Singleton<TTStackController>.Instance.IsFailed())
            {
                TTSoundController.PlayLevelFailed();
                TTWindowController.ShowNormalView(TTViewNameConst.TT_LEVEL_FAILED_VIEW);
                Singleton<TTUserDataController>.Instance.SaveData();
                GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "World_01", "Stage_01", $"Level_{_mCurLevel}", GetLevelScore() );
                Server.Instance.ReportLevelFail("World_01","Stage_01",_mCurLevel);
            }
        }

        /// <summary>
        /// Must be set before StartLevel, RestartLevel or any of the score and progress methods
        /// below, which all call into it.
        /// </summary>
        public void SetGameStatus(GameView.GameStatus status)
        {
            _mGameStatus = status;
        }
        
        public int GetLevelStarCount()
        {
            return _mGameStatus.GetStarCount();
        }
        public int GetLevelScore()
        {
            return _mGameStatus.GetCurrentScore();
        }

        public void AddTime()
        {
            _mGameStatus.AddTime();
        }

        public void StartGameProgress()
        {
            _mGameStatus.StartProgress();
        }

        public void PauseGameProgress()
        {
            _mGameStatus.PauseProgress();
        }
        public void ResetGameProgress()
        {
            _mGameStatus.ResetProgress();
        }
        
        public bool IsGamePaused()
        {
            return _mGameStatus.IsPause();
        }
        public void ClearGameProgress()
        {
            _mGameStatus.ClearProgress();
        }
    }
}
