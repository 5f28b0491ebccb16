/*
 * Keeps the tutorial's tile stack as an ordered list whose indexes are the visible slots.
 * Equal-named tiles stay next to each other because each new tile is inserted right after the last
 * one of its name. Slot positions come from the stack image's position and width, and tiles slide
 * between slots with short DOTween moves. A new tile needs GetInsertPosForTile and
 * MakeSpaceForTile before AddTile, because once it is inserted the last same-named tile is the new
 * tile itself. RemoveMatchedTiles then takes out complete triples and closes the gap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using BrameTo;
using BranoLio;
using UnityEngine;
using UnityEngine.UI;

namespace PrivaTix
{
    public class TTTutorialStackController : Singleton<TTTutorialStackController>
    {
        private Image _mTileStack;
        /// <summary>
        /// Left-to-right stack order; the tile at index n is drawn at slot n.
        /// </summary>
        private List<TTEmojiTile> _mTiles;
        private Transform _mParent;
        public void Init()
        {
            _mTiles = new List<TTEmojiTile>();
        }

        public void SetTileStack(Image stack, List<TTEmojiTile> tiles = null)
        {
            _mTileStack = stack;
            // A null list keeps the current one, so without Init or a passed list the other
            // methods have no list to work on.
            if (tiles != null) _mTiles = tiles;
        }

        private Vector3 GetPosInStackForIndex(int index)
        {
            var emojiStackTransform = _mTileStack.transform.localPosition;
            var sizeDelta = _mTileStack.transform.GetComponent<RectTransform>().sizeDelta;
            // Example: a stack at x 0 that is 900 wide puts slot 0 at -450 + 93 = -357 and slot 2
            // at -357 + 252 = -105.
            var distanceEdgeToPosOne = 63f + 30f;
            const float distanceFromPosOneToNext = 126;
            var x = emojiStackTransform.x - sizeDelta.x / 2 + distanceEdgeToPosOne + index * distanceFromPosOneToNext;
            var y = emojiStackTransform.y;
            return new Vector3(x, y, 0);
        }

        private int FindLastIndexOfTile(TTEmojiTile tile)
        {
            return _mTiles.FindLastIndex(emojiTile => emojiTile.GetName() == tile.GetName());
        }

        public Vector3 GetInsertPosForTile(TTEmojiTile tile)
        {
            // Example: for [A, B, B, C], a new B goes to index 3, after the last B, and a new D
            // goes to index 4 at the end.
            var lastIndex = FindLastIndexOfTile(tile);
            // from right
            if (lastIndex == -1)
                lastIndex = _mTiles.Count;
            else
                lastIndex++;
            return GetPosInStackForIndex(lastIndex);
        }

        public void MakeSpaceForTile(TTEmojiTile tile)
        {
            var lastIndex = FindLastIndexOfTile(tile);
            // if not found previous same sibling, direct insert
            if (lastIndex == -1) return;
            lastIndex++;

            // they move right
            for (var index = lastIndex; index < _mTiles.Count; index++)
            {
                var brother = _mTiles[index];
                if (brother.IsMoving()) continue;
                var trans = brother.transform;
                var pos = trans.localPosition;
                brother.SetFormerPositionInStack(pos);
                var targetPos = GetPosInStackForIndex(index + 1);
                trans.DOLocalMove(targetPos, 0.1f);
            }
        }

        /// <summary>
        /// Moves each tile to the end of its parent's children in list order, so later tiles draw
        /// on top, and slides each non-moving tile to the slot for its index.
        /// </summary>
        public void RefreshSiblingIndex()
        {
            for (var index = 0; index < _mTiles.Count; index++)
            {
                var tile = _mTiles[index];
                if (tile.IsMoving()) continue;
                var trans = tile.transform;
                trans.SetAsLastSibling();
                var pos = trans.localPosition;
                tile.SetFormerPositionInStack(pos);
                var targetPos = GetPosInStackForIndex(index);
                trans.DOLocalMove(targetPos, 0.1f);
            }
        }

        public void AddTile(TTEmojiTile tile)
        {
            var lastIndex = FindLastIndexOfTile(tile);
            // from left
            if (lastIndex == -1)
                lastIndex = _mTiles.Count;
            else
                lastIndex++;
            _mTiles?.Insert(lastIndex, tile);
        }

        public TTEmojiTile GetRecallTile()
        {
            if (_mTiles.Count == 0) return null;
            // Returns the rightmost tile, which need not be the newest: adding A to [A, B] gives
            // [A, A, B], and this returns B.
            var recallTile = _mTiles.Last();
            return recallTile;
        }

        public IEnumerable<TTEmojiTile> GetHintTile()
        {
            // Prefers a name with two tiles in the stack, since one more completes a triple, then
            // a name with one. Groups keep first-appearance order, so the leftmost such name wins.
            // Returns null when the stack is empty or when every name has three or more tiles.
            if (_mTiles.Count == 0) return null;
            var otherTiles = (from tile in _mTiles
                group tile by tile.GetName()
                into tile
                where tile.Count() == 1
                select tile).ToList();

            var needMatchTriple = (from tile in _mTiles
                group tile by tile.GetName()
                into tile
                where tile.Count() == 2
                select tile).ToList();
            if (needMatchTriple.Count() != 0)
                return needMatchTriple.First();
            if (otherTiles.Count() != 0)
                return otherTiles.First();
            return null;
        }

        public void RemoveTile(TTEmojiTile tile)
        {
            _mTiles?.Remove(tile);
        }


        public void RemoveMatchedTiles()
        {
            var tripleTiles = (from stackTile in _mTiles
                group stackTile by stackTile.GetName()
                into tile
                where tile.Count() >= 3
                select tile).ToList();
            foreach (var toRemoveTiles in tripleTiles)
            {
                var hasFinishMoveOtherTile = false;
                // A group with any tile still moving is skipped until a later call.
                if (toRemoveTiles.Any(movingTile => movingTile.IsMoving())) continue;

                // Rounds down to whole triples: four matching tiles remove 3, and six remove 6.
                var actuallyMatchNeededCount = (toRemoveTiles.Count()) / 3 * 3;
                foreach (var tile in toRemoveTiles)
                {
                    // Tiles leave the list at once, but their objects go back to the pool only
                    // when their disappear callback runs.
                    RemoveTile(tile);
                    tile.TutorialDisappear(() =>
                    {
                        MonoSingleton<ObjectPool>.Instance.DisposeGameObject(tile.gameObject);

                        // The flag is shared by the group's callbacks, so only the first one to
                        // finish plays the sound and slides the remaining tiles to the slots of
                        // their current indexes.
                        if (!hasFinishMoveOtherTile)
                        {
                            TTSoundController.PlayRemoveTile();
                            hasFinishMoveOtherTile = true;

                            for (var otherStackTileIndex = 0;
                                otherStackTileIndex < _mTiles.Count;
                                otherStackTileIndex++)
                            {
                                var otherStackTile = _mTiles[otherStackTileIndex];
                                if (otherStackTile.GetName() == tile.name) continue;
                                if (otherStackTile.IsMoving()) continue;

                                var trans = otherStackTile.transform;
                                var pos = trans.localPosition;
                                otherStackTile.SetFormerPositionInStack(pos);
                                var targetPos = GetPosInStackForIndex(otherStackTileIndex);
                                trans.DOLocalMove(targetPos, 0.15f);
                            }
                        }
                    });
                    actuallyMatchNeededCount--;
                    if (actuallyMatchNeededCount <= 0) break;
                }
            }
        }
    }
}
