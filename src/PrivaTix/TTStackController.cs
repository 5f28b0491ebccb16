/*
 * Keeps the ordered list of tiles sitting in the bottom tile stack and animates them into slots.
 * Tiles with the same name are kept next to each other. GetInsertPosForTile and MakeSpaceForTile
 * find the target slot and slide later tiles right before AddTile inserts. RemoveMatchedTiles
 * clears complete triples, slides the rest left and credits counters and piggy bank coins. Init
 * must create the list before other calls, and SetTileStack must supply the transform that slot
 * positions come from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using BrameTo;
using UnityEngine;
using UnityEngine.UI;
using BranoLio;
using TMPro;

namespace PrivaTix
{
    public class TTStackController : Singleton<TTStackController>
    {
        private TTEmojiTileStack _mTileStack;

        private List<TTEmojiTile> _mTiles;
        private Transform _mParent;

        public void Init()
        {
            _mTiles = new List<TTEmojiTile>();
        }

        public void SetTileStack(TTEmojiTileStack stack, List<TTEmojiTile> tiles = null)
        {
            _mTileStack = stack;

            if (tiles != null) _mTiles = tiles;
        }

        /// <summary>
        /// Slots run left to right, 126 units apart, starting 100 units in from the stack's left
        /// edge; e.g. a stack at x 0 with width 1000 puts index 0 at -400 and index 2 at -148.
        /// </summary>
        private Vector3 GetPosInStackForIndex(int index)
        {
            var stackPos = _mTileStack.transform.localPosition;
            var boundSize = _mTileStack.transform.GetComponent<RectTransform>().sizeDelta;
            var x = stackPos.x - boundSize.x / 2 + 63 + 37 + index * 126;
            var y = stackPos.y + 4;
            return new Vector3(x, y, 0);
        }

        public Vector3 GetInsertPosForTile(TTEmojiTile tile)
        {
            // Must be called before AddTile inserts the tile; afterwards the tile itself would be
            // the last match and the slot would be one further right.
            var index = FindLastIndexOfTile(tile);

            if (index == -1)
            {
                index = _mTiles.Count;
            }
            else
            {
                index += 1;
            }

            return GetPosInStackForIndex(index);
        }

        /// <summary>
        /// Slides every tile after the last same-named one one slot right to open the gap
        /// GetInsertPosForTile points at; with no same-named tile nothing moves, because the new
        /// tile lands at the end.
        /// </summary>
        public void MakeSpaceForTile(TTEmojiTile tile)
        {
            var index = FindLastIndexOfTile(tile);
            if (index == -1)
            {
                return;
            }
            
            index += 1;
            
            for (var i = index; i < _mTiles.Count; i++)
            {
                var itemTile = _mTiles[i];
                // Tiles already animating are skipped, so no second tween is started on them.
                if (itemTile.IsMoving())
                {
                    continue;
                }
                
                var trans = itemTile.transform;
                var formerPos = trans.localPosition;
                itemTile.SetFormerPositionInStack(formerPos);
                var nextPos = GetPosInStackForIndex(i + 1);
                trans.DOLocalMove(nextPos, 0.1f);
            }
        }

        /// <summary>
        /// Makes draw order follow list order, each tile drawn above the one before it, and tweens
        /// every non-moving tile to the slot of its current index.
        /// </summary>
        public void RefreshSiblingIndex()
        {
            for (var i = 0; i < _mTiles.Count; i++)
            {
                var itemTile = _mTiles[i];
                if (itemTile.IsMoving())
                {
                    continue;
                }
                
                var trans = itemTile.transform;
                trans.SetAsLastSibling();
                
                var formerPos = trans.localPosition;
                itemTile.SetFormerPositionInStack(formerPos);
                
                var newPos =  GetPosInStackForIndex(i);
                trans.DOLocalMove(newPos, 0.1f);
            }
        }
        
        public void AddTile(TTEmojiTile tile)
        {
            // Sorted by name
            var index = FindLastIndexOfTile(tile);
            if (index == -1)
            {
                index = _mTiles.Count;
            }
            else
            {
                index += 1;
            }

            // Example: with list A,B,B,C and a new B, the last B is at 2, so the tile is inserted
            // at 3, giving A,B,B,B,C.
            _mTiles?.Insert(index, tile);
        }
        
        public TTEmojiTile GetRecallTile()
        {
            if (_mTiles.Count == 0)
            {
                return null;
            }

            // Returns the rightmost tile in list order, which is not necessarily the most recently
            // added one.
            return _mTiles.Last();
        }
        
        public IEnumerable<TTEmojiTile> GetHintTile()
        {
            if (_mTiles.Count == 0)
            {
                return null;
            }
            
            // Groups keep first-appearance order, so the leftmost pair, or failing that the
            // leftmost single, is returned; names with three or more tiles are never hinted.
            var tilesWithOneItem = _mTiles.GroupBy(tile => tile.GetName()).Where(group => group.Count() == 1).ToList();
            var tilesWithTwoItem = _mTiles.GroupBy(tile => tile.GetName()).Where(group => group.Count() == 2).ToList();

            if (tilesWithTwoItem.Count() != 0)
            {
                return tilesWithTwoItem.First();
            }

            if (tilesWithOneItem.Count() != 0)
            {
                return tilesWithOneItem.First();
            }

            return null;
        }

        public void RemoveTile(TTEmojiTile tile)
        {
            _mTiles?.Remove(tile);
        }

        public int TileCount()
        {
            return _mTiles?.Count ?? 0;
        }
        
        private int FindLastIndexOfTile(TTEmojiTile tile)
        {
            return _mTiles.FindLastIndex(emojiTile => emojiTile.GetName() == tile.GetName());
        }

        public bool IsEmpty()
        {
            return _mTiles.Count == 0;
        }

        public bool IsFull()
        {
            // Capacity is 7 slots, or 8 once the eighth space is unlocked.
            var isStackSpaceUnlock = Singleton<TTUserDataController>.Instance.UserSettingData.IsStackSpaceUnlock;
            int totalCount = 7;
            if (isStackSpaceUnlock)
            {
                totalCount = 8;
            }
            int currCount = _mTiles.Count;
            // 计算有多少个三个的组
            var toRemoveTileGroups = _mTiles.GroupBy(tile => tile.GetName())
                .Where(group => group.Count() >= 3).ToList();
            foreach (var toRemoveTiles in toRemoveTileGroups)
            {
                // Only whole triples count; e.g. 8 tiles with 4 of one name subtract 3, leaving 5,
                // which is below 7, so the stack is not full.
                int removeCount = toRemoveTiles.Count() / 3 * 3;
                currCount -= removeCount;
            }
            return currCount >= totalCount;
        }

        public bool IsFailed()
        {
            // 游戏失败条件：
            // 1. 堆栈满
            // 2. 堆栈内没有三个相同的Tile
            // 3. 堆栈内没有正在移动的Tile
            var toRemoveTileGroups = _mTiles.GroupBy(tile => tile.GetName())
                .Where(group => group.Count() >= 3).ToList();
            var anyTileMoving = _mTiles.Any(tile => tile.IsMoving());
            // Because this requires that no triples exist, IsFull here compares the raw tile count
            // with capacity.
            return !toRemoveTileGroups.Any() && IsFull() && !anyTileMoving;
        }

        public void RemoveMatchedTiles()
        {
            var toRemoveTileGroups = _mTiles.GroupBy(tile => tile.GetName())
                .Where(group => group.Count() >= 3).ToList();
            foreach (var toRemoveTiles in toRemoveTileGroups)
            {
                bool isOtherTilesMoved = false;

                // A group with any tile still moving is left for a later call.
                if (toRemoveTiles.Any(tile => tile.IsMoving()))
                {
                    continue;
                }

                // Example: 7 tiles of one name give 2 groups, so 6 tiles are removed in list order
                // and the 7th stays.
                var removedGroupCount = toRemoveTiles.Count() / 3;
                var leftCount = removedGroupCount * 3;

                int i = 0;
                List<Vector3> endPos = new List<Vector3>();
                foreach (var tile in toRemoveTiles)
                {
                    // The second tile of each triple (positions 2, 5, ...) gives the world
                    // position the coins fly from.
                    if (++i % 3 == 2)
                    {
                        endPos.Add(tile.transform.position);
                    }
                    RemoveTile(tile);

                    // The flag is shared by every callback of this name group, so only the first
                    // tile to finish plays the sound and slides the remaining tiles into the slots
                    // of their new indices.
                    tile.Disappear(() =>
                    {
                        MonoSingleton<ObjectPool>.Instance.DisposeGameObject(tile.gameObject);
                        if (!isOtherTilesMoved)
                        {
                            TTSoundController.PlayRemoveTile();
                            isOtherTilesMoved = true;
                            for (int index = 0; index < _mTiles.Count; ++index)
                            {
                                var itemTile = _mTiles[index];
                                if (itemTile.GetName() == tile.name || itemTile.IsMoving())
                                {
                                    continue;
                                }

                                var trans = itemTile.transform;
                                var formerPos = trans.localPosition;
                                itemTile.SetFormerPositionInStack(formerPos);

                                var nextPos = GetPosInStackForIndex(index);
                                trans.DOLocalMove(nextPos, 0.15f);
                            }
                        }
                    });

                    leftCount -= 1;
                    if (leftCount <= 0)
                    {
                        break;
                    }
                }

                Singleton<TTUserDataController>.Instance.UserLevelData.TripleTilesRemovedCount += removedGroupCount;
                Singleton<TTUserDataController>.Instance.SaveData();

                for (int groupId = 0; groupId < removedGroupCount; ++groupId)
                {
                    Singleton<TTLevelController>.Instance.AddTime();
                    Singleton<TTLevelController>.Instance.StartGameProgress();
                    
                    // The check reads the total after all of this name's groups were added, so
                    // every iteration sees the same result; e.g. going from 2 to 4 in one call
                    // pays twice.
                    if (Singleton<TTUserDataController>.Instance.UserLevelData.TripleTilesRemovedCount % 4 == 0)
                    {
                        var random = new System.Random();
                        // Next(35, 50) adds 35 to 49 coins, and the piggy bank is then capped at
                        // 1500.
                        Singleton<TTUserDataController>.Instance.UserBackPackData.PiggyBankCoin += random.Next(35, 50);
                        if (Singleton<TTUserDataController>.Instance.UserBackPackData.PiggyBankCoin >= 1500)
                        {
                            Singleton<TTUserDataController>.Instance.UserBackPackData.PiggyBankCoin = 1500;
                        }
                        Singleton<TTUserDataController>.Instance.SaveData();
                        // endPos has one entry per removed triple, so each paid group flies coins
                        // from its own triple.
                        if(endPos.Count > groupId)
                        {
                            var startPos = endPos[groupId];
                            FlyCoins(startPos);
                        }
                    }
                }
            }
        }

        private void FlyCoins(Vector3 startPos)
        {
            // Target UI objects are looked up by fixed hierarchy paths under the game canvas, and
            // the new piggy bank total is passed to the animation with the start point and zero
            // delay.
            var canvas = MonoSingleton<PrivaTixManager>.Instance.GetGameCanvas().transform;
            var toText = canvas.Find("Bg/Canvas(20)/BottomButtons/PiggyBankButton/CoinCountText")
                .GetComponent<TextMeshProUGUI>();
            var toCoin = canvas.Find("Bg/Canvas(20)/BottomButtons/PiggyBankButton/CoinIcon");
            double delay = 0d;
            BrameTo.CoinAnimationController.CoinFlyAnim(toText, toCoin, (Vector2)startPos, Singleton<TTUserDataController>.Instance.UserBackPackData.PiggyBankCoin, delay, 6, true, null);
        }

        public void Clear()
        {
            // Every tile goes back to the object pool, then a fresh list replaces the old one.
            foreach (var tile in _mTiles)
            {
                MonoSingleton<ObjectPool>.Instance.DisposeGameObject(tile.gameObject);
            }

            _mTiles = new List<TTEmojiTile>();
        }

        public void UpdateUnlockEighthSpace()
        {
            var unlockEighthSpaceBtn = _mTileStack.transform.Find("TileStackBg").Find("UnlockNewPlaceButton");
            
            // The unlock button is shown only while the eighth space is locked, and SetActive is
            // called only when the state differs.
            if (Singleton<TTUserDataController>.Instance.UserSettingData.IsStackSpaceUnlock)
            {
                if (unlockEighthSpaceBtn.gameObject.activeSelf)
                {
                    unlockEighthSpaceBtn.gameObject.SetActive(false);
                }
            }
            else
            {
                if (!unlockEighthSpaceBtn.gameObject.activeSelf)
                {
                    unlockEighthSpaceBtn.gameObject.SetActive(true);
                }
            }
        }

        public void RefreshStackTilesImg()
        {
            foreach (var tile in _mTiles)
            {
                // Sprites are reloaded from Resources by selected emoji package and by tile object
                // name with "(Clone)" stripped, so a package change updates tiles already in the
                // stack.
                var tileName = tile.name.Replace("(Clone)","");
                var sprite = Resources.Load($"Images/Tiles/{Singleton<TTEmojiPackageController>.Instance.GetSelectedEmojiPackage()}/{tileName}", typeof(Sprite)) as Sprite;
                tile.GetComponent<Image>().sprite = sprite;
            }
        }
    }
}
