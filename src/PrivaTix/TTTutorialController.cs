/*
 * Runs the scripted tutorial board. It loads a guide level layout, spawns pooled emoji tiles into
 * per-layer lists, places them on a staggered grid under a registered parent, and turns each tile
 * on or off depending on whether a tile on a higher layer covers it. The layer dictionary is
 * shared state: cover checks, hint selection and the tutorial coroutines all read it, and
 * RemoveTile and AddTile edit the level config to keep it in step. Init must run before InitTiles,
 * and SetLayoutParent must be called before tiles are placed. Each TutorialStep coroutine saves
 * the next step number, then replays its demo in a loop unless it was told to skip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using BrameTo;
using BranoLio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PrivaTix
{
    /// <summary>
    /// 该控制器主要处理教程相关的此操
    /// </summary>
    public class TTTutorialController : Singleton<TTTutorialController>
    {
        /// <summary>
        /// emojitile根据层级分类
        /// </summary>
        private Dictionary<int, List<TTEmojiTile>> mTutorialTiles;
        /// <summary>
        /// emoji的父节点
        /// </summary>
        private Transform _mParent;
        /// <summary>
        /// 关卡数据
        /// </summary>
        private TTLevelConfig _mLevelConfig;
        //chooseEmojiPackage emoji包
        private string chooseEmojiPackage;
        /// <summary>
        /// 这里主要初始化当前正在流程
        /// </summary>
        public void Init()
        {
            // 这里ui的关卡才是关卡序号，code的要减1
            LoadLevelConfig();
            // Keys are layer indices. InitTile and AddTile create each layer's list when it is
            // first needed.
            mTutorialTiles = new Dictionary<int, List<TTEmojiTile>>();
            // This package name is the fallback. InitTiles replaces it only when the selected
            // package is unlocked, so a locked selection keeps whichever name was stored last.
            chooseEmojiPackage = Singleton<TTEmojiPackageController>.Instance.GetEmojiPackageByIndex(1); 
        }

        public void ShowTutorialView()
        {
            // 第一个教材模块 弹窗
            int curLevel = Singleton<TTLevelController>.Instance.GetCurrentLevel();
            // The saved tutorial step decides which popup, if any, this level may show.
            int tutorialLevel = Singleton<TTUserDataController>.Instance.UserLevelData.TutorialStep;
            
            // TutorialStepFour writes 5, so from step 5 on no tutorial popup opens.
            if (tutorialLevel >= 5)  //播放完视频，到了第五步
            {
                return; // 如果教程已经进行过了，这里直接返回
            }
            // Both values must match as a pair: levels 1, 3, 5 and 7 go with steps 1 to 4. For
            // example, level 3 while the saved step is still 1 shows nothing.
            if(curLevel == 1 && tutorialLevel == 1)
            {
                TTWindowController.ShowNormalView(TTViewNameConst.TT_TUTORIAL_VIEW);
            }
            if(curLevel == 3 && tutorialLevel == 2) 
            {
                TTWindowController.ShowNormalView(TTViewNameConst.TT_TUTORIAL_VIEW);
            }
            if(curLevel == 5 && tutorialLevel == 3) 
            {
               TTWindowController.ShowNormalView(TTViewNameConst.TT_TUTORIAL_VIEW);
            }
            if(curLevel == 7 && tutorialLevel == 4) 
            {
                TTWindowController.ShowNormalView(TTViewNameConst.TT_TUTORIAL_VIEW);
            }
        }
        
        /// <summary>
        /// 注册父节点
        /// </summary>
        public void SetLayoutParent(Transform trans)
        {
            _mParent = trans;
        }

        /// <summary>
        /// 加载配置 
        /// </summary>
        private void LoadLevelConfig()
        {
            // Starting layout, which every tutorial step reloads before rebuilding the board.
            _mLevelConfig = TTLevelConfig.LoadGuideLevelOne();
        }
        
        /// <summary>
        /// 刷新后加载配置 
        /// </summary>
        private void LoadRefreshLevelConfig()
        {
            // Second layout. Only TutorialStepFour uses it, as the board shown after the simulated
            // refresh press.
            _mLevelConfig = TTLevelConfig.LoadGuideLevelTwo();
        }
        /// <summary>
        /// 初始化界面Tiles
        /// </summary>
        public void InitTiles(bool IsMoveToPosition = false)
        {
            // The layer's position in the list becomes its dictionary key, and the same value
            // drives the odd-layer offset below.
            foreach (var layer in _mLevelConfig.layers)
            {
                var layerIdx = _mLevelConfig.layers.IndexOf(layer);
                foreach (var layerTile in layer.layout)
                {
                    // Empty layout cells are skipped, so only occupied cells spawn objects.
                    if (!layerTile.hasTile)
                        continue;
                    // This name is the pool key for the tile object and is also handed to the
                    // tile's Init.
                    string gameObjectPath = "tile_" + layerTile.specifiedTile;

                    
                    /// 如果解锁了别的emoji包，使用该包图片
                    var _choose = Singleton<TTEmojiPackageController>.Instance.GetSelectedEmojiPackage();
                    // The check runs once per tile, so a package unlocked during the loop takes
                    // effect for the tiles that follow.
                    if (Singleton<TTEmojiPackageController>.Instance.IsEmojiPackageUnlockByName(_choose))
                    {
                        chooseEmojiPackage = _choose;
                    }
                    var _path = "/tiles/" + chooseEmojiPackage;
                    
                    // The pool looks up the object by name inside the folder of the chosen
                    // package.
                    var gameobj = ObjectPool.Instance.GetGame(gameObjectPath, _path);
                    var tile = gameobj.GetComponent<TTEmojiTile>();
                    Vector2 pos = new Vector2(layerTile.x, layerTile.y);
                    tile.Init(layerIdx, pos, gameObjectPath);
                    // Tiles are added in layout order. TutorialStepOne relies on that order when
                    // it picks tiles by fixed index.
                    InitTile(layerIdx, tile);
                    
                    var trans = tile.transform;
                    //设置父节点
                    trans.SetParent(_mParent);
                    trans.localScale = Vector2.one * ratio;
                    
                    // Each cell is 126 units scaled by ratio, and odd layers shift by half a cell
                    // on both axes. Example: position (2,3) on layer 1 gives x ≈ 209.41 + 52.35 −
                    // 471.169 ≈ −209.41 and y ≈ 314.11 + 52.35 − 311.169 ≈ 55.30.
                    var x = tile.GetCurLayoutPos().x * 126 * ratio + 63 * (layerIdx % 2) * ratio - 471.169f;
                    var y = tile.GetCurLayoutPos().y * 126 * ratio + 63 * (layerIdx % 2) * ratio - 311.169f;
                    trans.localPosition = new Vector3(x, y, 0);
                }
            }

            // Visibility is refreshed only after every layer is placed, because the cover check
            // compares against all higher layers.
            RefreshTiles();
            
            //移动到指定位置
            if (IsMoveToPosition)
            {
                // Moves the placed tiles off screen and animates them back, refreshing visibility
                // again as they land.
                MoveLayersInScreen();
            }
        }
        
        /// <summary>
        /// 移动到指定位置
        /// </summary>
        private void MoveLayersInScreen()
        {
            //设置为初始化位置 三个层级
            foreach (var layerIdx in mTutorialTiles.Keys)
            {
                foreach (var emojiTile in mTutorialTiles[layerIdx])
                {
                    var trans = emojiTile.transform;
                    //设置父节点
                    trans.SetParent(_mParent);
                    trans.localScale = Vector2.one * ratio;
                    // Same formula as in InitTiles; this is the final position each tile tweens
                    // to.
                    var x = emojiTile.GetCurLayoutPos().x * 126 * ratio + 63 * (layerIdx % 2) * ratio - 471.169f;
                    var y = emojiTile.GetCurLayoutPos().y * 126 * ratio + 63 * (layerIdx % 2) * ratio - 311.169f;
                    //传过来的每一层的emoji坐标


                    Vector3 newPos = Vector3.zero;
                    float duration = 0.2f;
                    // The start offset rotates by layer index mod 4: left, down, right, up. It is
                    // 1080 or 1920 units per layer index plus one. Example: layer 2 starts 3 ×
                    // 1080 = 3240 units to the right and takes 0.2 × 3 = 0.6 s to arrive.
                    switch (layerIdx % 4) 
                    {
                        case 0:
                            newPos = new Vector3(x-1080*(layerIdx+1), y);
                            break;
                        case 1:
                            newPos = new Vector3(x, y-1920*(layerIdx+1));
                            break;
                        case 2:
                            newPos = new Vector3(x+1080*(layerIdx+1), y);
                            break;
                        case 3:
                            newPos = new Vector3(x, y+1920*(layerIdx+1));
                            break;
                    }

                    trans.localPosition = newPos;
                    
                    // Higher layers start farther away and take longer, so lower layers land
                    // first.
                    trans.DOLocalMove(new Vector3(x, y), duration * (layerIdx + 1))
                        .OnComplete(() =>
                        {
                            var allTiles = mTutorialTiles.Values.ToList();
                            if (allTiles.Any())
                            {
                                // Only the last tile in its layer list triggers a refresh when its
                                // tween completes. That gives one refresh per layer instead of one
                                // per tile.
                                var lastTile = mTutorialTiles[layerIdx]?.Last();
                                if (lastTile == emojiTile)
                                {
                                    RefreshTiles();
                                }
                            }
                        })
                        .SetEase(Ease.InOutCubic);
                }
            }
        }
        
        /// <summary>
        /// 缓存emojiTile
        /// </summary>
        /// <param name="layerIdx"></param>
        /// <param name="timoji"></param>
        private void InitTile(int layerIdx, TTEmojiTile timoji)
        {
            // Creates the list on first use, so layers can arrive in any order.
            if(!mTutorialTiles.ContainsKey(layerIdx)) 
            {
                mTutorialTiles[layerIdx] = new List<TTEmojiTile>();
            }
            mTutorialTiles[layerIdx]?.Add(timoji);
        }

        /// <summary>
        /// 点击emoji一出当前层
        /// </summary>
        /// <param name="layerIdx"></param>
        /// <param name="timoji"></param>
        public void RemoveTile(int layerIdx, TTEmojiTile timoji)
        {
            // Keeps the board lists and the level config matching. The layout cell is found by the
            // tile's layout position cast to int. If no cell matches, Find yields null and the
            // layout is left unchanged.
            mTutorialTiles[layerIdx]?.Remove(timoji);
            var targetTile = _mLevelConfig.layers[layerIdx].layout.Find(layerTile => layerTile.x == (int)timoji.GetCurLayoutPos().x && layerTile.y == (int)timoji.GetCurLayoutPos().y);
            _mLevelConfig.layers[layerIdx].layout.Remove(targetTile);
            
            // Every amount entry whose name matches is decremented, including duplicate entries.
            var tileAmounts = _mLevelConfig.amounts.Where(tileAmount => timoji.GetName() == tileAmount.name);
            foreach (var tileAmount in tileAmounts)
            {
                tileAmount.count --;
            }
        }
        
        /// <summary>
        /// 撤回
        /// </summary>
        /// <param name="layerIdx"></param>
        /// <param name="timoji"></param>
        public void AddTile(int layerIdx, TTEmojiTile timoji)
        {
            // Reverses RemoveTile: puts the tile back in its layer list and restores its cell and
            // counts.
            if(!mTutorialTiles.ContainsKey(layerIdx)) 
            {
                mTutorialTiles[layerIdx] = new List<TTEmojiTile>();
            }
            mTutorialTiles[layerIdx]?.Add(timoji);
            var targetTile = _mLevelConfig.layers[layerIdx].layout.Find(layerTile => layerTile.x == (int)timoji.GetCurLayoutPos().x && layerTile.y == (int)timoji.GetCurLayoutPos().y);
            // A cell is recreated only if none exists at that position, so an undo does not
            // duplicate a cell that is still present. The new cell's tileIdx comes from the tile's
            // current layer index.
            if (targetTile == null)
            {
                targetTile = new LayerTile() { x = (int)timoji.GetCurLayoutPos().x, y = (int)timoji.GetCurLayoutPos().y, hasTile = true, tileIdx = timoji.GetCurLayerIdx()};
                _mLevelConfig.layers[layerIdx].layout.Add(targetTile);
            }
            
            // Mirrors the decrement in RemoveTile, incrementing every matching amount entry.
            var tileAmounts = _mLevelConfig.amounts.Where(tileAmount => timoji.GetName() == tileAmount.name);
            foreach (var tileAmount in tileAmounts)
            {
                tileAmount.count ++;
            }
        }
        
        /// <summary>
        /// 检查是否被覆盖 true被覆盖  false 没被覆盖
        /// </summary>
        /// <param name="timoji"></param>
        /// <returns></returns>
        public bool CheckIfCoveredByAnother(TTEmojiTile timoji)
        {
            var curLayerIdx = timoji.GetCurLayerIdx();
            foreach (var layerIdx in mTutorialTiles.Keys)
            {
                // Only layers with a strictly higher index can cover a tile.
                if(layerIdx <= curLayerIdx) 
                {
                    continue;
                }
                // A tile counts as covered when a different tile overlaps it and sits later among
                // the parent's children. Example: a layer-0 tile overlapped by a layer-1 tile with
                // a higher sibling index is covered.
                if (mTutorialTiles[layerIdx].Any(tile => timoji.OverlapsBy(tile) && tile != timoji && tile.transform.GetSiblingIndex() > timoji.transform.GetSiblingIndex()))
                {
                    return true;
                }
            }
            
            return false;
        }

        public void RefreshTilesInLayer(int layerIdx)
        {
            // The layer key must exist, because the indexer throws for a missing one. Covered
            // tiles are switched off and all others switched on.
            foreach (var tile in mTutorialTiles[layerIdx])
            {
                if (CheckIfCoveredByAnother(tile))
                {
                    tile.SetActive(false);
                }
                else
                {
                    tile.SetActive(true);
                }
            }
        }
        
        /// <summary>
        /// 刷新场景emoji
        /// </summary>
        public void RefreshTiles()
        {
            // Refreshes every layer that has a list, in the dictionary's key order.
            foreach (var layerIdx in mTutorialTiles.Keys)
            {
                RefreshTilesInLayer(layerIdx);
            }
        }
        
        /// <summary>
        /// Picks a tile without any randomness. It walks the layers in reverse dictionary key order
        /// and returns null only when every layer list is empty.
        /// </summary>
        public TTEmojiTile GetRandomHintTile()
        {
            // 从高层级开始检查
            foreach (var layerIdx in mTutorialTiles.Keys.Reverse()) 
            {
                var tTEmojiTiles = mTutorialTiles[layerIdx];
                // Within a layer, a name with three or more tiles wins, then a name with two, then
                // a single. Example: names A, A, B give groupTwos = [A], so the first A is
                // returned.
                var groupOnes = tTEmojiTiles.GroupBy(tile => tile.GetName()).Where(group => group.Count() == 1).ToList();
                var groupTwos = tTEmojiTiles.GroupBy(tile => tile.GetName()).Where(group => group.Count() == 2).ToList();
                var groupThree = tTEmojiTiles.GroupBy(tile => tile.GetName()).Where(group => group.Count() >= 3).ToList();
                if (groupThree.Any())
                {
                    return groupThree.First().First();
                }
                else if (groupTwos.Any())
                {
                    return groupTwos.First().First();
                }
                else if (groupOnes.Any())
                {
                    return groupOnes.First().First();
                }
            }

            return null;
        }
        
        /// <summary>
        /// 获取提示tile 若前两个有相同的 则获取前两个  没有则获取场景最顶部三个相同的 若没有则返回null
        /// </summary>
        /// <returns></returns>
        public IEnumerable<TTEmojiTile> GetHintTiles()
        {
            // Tiles the stack controller offers as a hint are counted toward the three-of-a-kind.
            var firstTiles = Singleton<TTStackController>.Instance.GetHintTile();
            var hintTiles = new List<TTEmojiTile>();
            
            List<TTEmojiTile> preEmoji = new List<TTEmojiTile>();
            if (firstTiles != null)
            {
                preEmoji = firstTiles.ToList();
            }

            // The number of board tiles still needed to reach three. Example: two tiles from the
            // stack leave 1.
            var maxCount = 3 - preEmoji.Count;
            TTEmojiTile hintTile;
            // The name to match comes from the stack tiles when there are any, otherwise from the
            // board.
            if (preEmoji.Any())
            {
                hintTile = preEmoji.First();
            }
            else
            {
                hintTile = GetRandomHintTile();
            }

            if (hintTile == null) 
            {
                return hintTiles;
            }
            
            // Board tiles are scanned in the reverse of the dictionary's layer order and collected
            // by name until the needed count is reached. Covered tiles are included.
            foreach (var tile in mTutorialTiles.Values.Reverse()
                         .SelectMany(list => list))
            {
                if (hintTiles.Count >= maxCount)
                {
                    break;
                }
                if (tile.GetName().Equals(hintTile.GetName()))
                {
                    hintTiles.Add(tile);
                }
            }
            // Returns an empty list unless the total is exactly three. Example: one stack tile and
            // only one board match make 2, so the list is cleared.
            if (hintTiles.Count + preEmoji.Count != 3)
            {
                hintTiles.Clear();
            }
            return hintTiles;
        }
        
        public void Clear()
        {
            foreach (var tile in  mTutorialTiles.Values.SelectMany(list => list))
            {
                // Each tile goes back to the pool before the references are dropped.
                ObjectPool.Instance.DisposeGameObject(tile.gameObject);
            }
            
            mTutorialTiles.Clear();
            // The cleared dictionary is replaced with a fresh one, ready for the next InitTiles.
            mTutorialTiles = new Dictionary<int, List<TTEmojiTile>>();
        }
        
        public IEnumerator TutorialStepOne(bool IsSkipTutorial)
        {
            // The next step is saved before the demo starts, so the tutorial advances even when it
            // is skipped.
            Singleton<TTUserDataController>.Instance.UserLevelData.TutorialStep = 2;
            Singleton<TTUserDataController>.Instance.SaveData();
            // IsSkipTutorial is a copied bool, so the loop either never runs or repeats until the
            // coroutine is stopped.
            while (!IsSkipTutorial)
            {
                // Each cycle rebuilds the board from the guide layout, undoing the moves of the
                // previous cycle.
                Clear();
                LoadLevelConfig();
                InitTiles();
                var tiles = new List<TTEmojiTile>();
                // These fixed indices follow layout order. The guide layout needs at least 2 tiles
                // on layer 0 and 13 on layer 1, or the indexer throws.
                tiles.Add(mTutorialTiles[1][0]);
                tiles.Add(mTutorialTiles[1][1]);
                tiles.Add(mTutorialTiles[0][1]);
                tiles.Add(mTutorialTiles[1][5]);
                tiles.Add(mTutorialTiles[0][0]);
                tiles.Add(mTutorialTiles[1][4]);
                tiles.Add(mTutorialTiles[1][8]);
                tiles.Add(mTutorialTiles[1][12]);
                tiles.Add(mTutorialTiles[1][11]);
                
                yield return new WaitForSeconds(0.3f);
                
                for (int i = 0; i < tiles.Count; i++)
                {
                    var tile = tiles[i];
                    // The tutorial stack controller decides where each tile lands. Visibility is
                    // refreshed right after so that tiles it uncovered appear.
                    var insertPos = Singleton<TTTutorialStackController>.Instance.GetInsertPosForTile(tile);
                    tile.TutorialMoveToStack(insertPos);
                    RefreshTiles();
                    yield return new WaitForSeconds(0.4f);
                    // After the 3rd, 6th and 9th tile there is an extra 0.8 s pause, so the demo
                    // reads as three groups of three.
                    if (i == 2 || i == 5 || i == 8) 
                    {
                        yield return new WaitForSeconds(0.8f);
                    }
                }
                yield return new WaitForSeconds(0.7f);
            }
        }
        
        public IEnumerator TutorialStepTwo(bool IsSkipTutorial, Button RecallButton, TextMeshProUGUI RecallCountText)
        {
            // The board is built once outside the loop, and the same tile moves back and forth on
            // every cycle.
            Clear();
            LoadLevelConfig();
            InitTiles();
            RefreshTiles();
            var tile = mTutorialTiles[1][0];
            Singleton<TTUserDataController>.Instance.UserLevelData.TutorialStep = 3;
            Singleton<TTUserDataController>.Instance.SaveData();
            
            while (!IsSkipTutorial)
            {
                // The counter text is reset to 10 each cycle and drops to 9 after the simulated
                // press.
                RecallCountText.text = "10";
                var insertPos = Singleton<TTTutorialStackController>.Instance.GetInsertPosForTile(tile);
                tile.TutorialMoveToStack(insertPos);
                RefreshTiles();
                yield return new WaitForSeconds(1.2f);
                // A button press is imitated by disabling the button and shrinking it to 0.9 for
                // 0.3 s.
                RecallButton.interactable = false;
                RecallButton.transform.localScale = Vector3.one * 0.9f;
                yield return new WaitForSeconds(0.3f);
                RecallButton.interactable = true;
                RecallButton.transform.localScale = Vector3.one;
                yield return new WaitForSeconds(0.1f);
                RecallCountText.text = "9";
                // When the tile is back, it becomes the last sibling so the sibling test in
                // CheckIfCoveredByAnother treats it as on top. Its board scale is restored before
                // the refresh.
                tile.TutorialMoveBackToLevel(() =>
                {
                    tile.transform.SetAsLastSibling();
                    tile.transform.localScale = Vector2.one * ratio;
                    RefreshTiles();
                });
                yield return new WaitForSeconds(1f);
            }
        }
        
        public IEnumerator TutorialStepThree(bool IsSkipTutorial, Button HintButton, TextMeshProUGUI HintCountText)
        {
            Singleton<TTUserDataController>.Instance.UserLevelData.TutorialStep = 4;
            Singleton<TTUserDataController>.Instance.SaveData();
            while (!IsSkipTutorial)
            {
                int HintCount = 10;
                Clear();
                LoadLevelConfig();
                InitTiles();
                RefreshTiles();
                HintCountText.text = $"{HintCount}";
                // Three hint presses per cycle. Each press asks GetHintTiles afresh, so it sees
                // the board as the previous press left it.
                for (int i = 0; i < 3; i++) 
                {
                    var ttEmojiTiles = GetHintTiles().ToList();
                    HintButton.interactable = false;
                    HintButton.transform.localScale = Vector3.one * 0.9f;
                    yield return new WaitForSeconds(0.3f);
                    HintButton.interactable = true;
                    HintButton.transform.localScale = Vector3.one;
                    // The pre-decrement shows 9, 8, 7 over the three presses.
                    HintCountText.text = $"{--HintCount}";
                    yield return new WaitForSeconds(0.1f);
                    foreach (var hintTile in ttEmojiTiles)
                    {
                        var insertPos = Singleton<TTTutorialStackController>.Instance.GetInsertPosForTile(hintTile);
                        // Switched on so that a covered hint tile is still visible while it flies
                        // to the stack.
                        hintTile.SetActive(true);
                        hintTile.TutorialMoveToStack(insertPos);
                        RefreshTiles();
                        yield return new WaitForSeconds(0.15f);
                    }
                    yield return new WaitForSeconds(0.7f);
                }
            }
        }
        
        public IEnumerator TutorialStepFour(bool IsSkipTutorial, Button RefreshButton, TextMeshProUGUI RefreshCountText)
        {
            Singleton<TTUserDataController>.Instance.UserLevelData.TutorialStep = 5;
            Singleton<TTUserDataController>.Instance.SaveData();
            while (!IsSkipTutorial)
            {
                Clear();
                LoadLevelConfig();
                // Passing true adds the fly-in animation from MoveLayersInScreen.
                InitTiles(true);
                RefreshTiles();
                RefreshCountText.text = $"10";
                yield return new WaitForSeconds(1f);
                RefreshButton.interactable = false;
                RefreshButton.transform.localScale = Vector3.one * 0.9f;
                yield return new WaitForSeconds(0.3f);
                RefreshButton.interactable = true;
                RefreshButton.transform.localScale = Vector3.one;
                RefreshCountText.text = $"9";
                yield return new WaitForSeconds(0.3f);
                Clear();
                // After the simulated refresh press, the second guide layout flies in to show the
                // reshuffled board.
                LoadRefreshLevelConfig();
                InitTiles(true);
                RefreshTiles();
                yield return new WaitForSeconds(1f);
            }
        }
        
        //for play area layout
        float ratio = 0.8309859f;
    }
}
