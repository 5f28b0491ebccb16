/*
 * Represents one emoji tile on the board and animates it between the layered level area and the
 * match stack. Tapping an active tile in the level area moves it into the stack. The stack and
 * level controllers update their lists first. DOTween then slides and rescales the tile, and on
 * arrival the stack clears matches and the level checks for failure. The tile keeps its layer,
 * layout position and sibling index so it can return to its exact spot, and a single moving flag
 * blocks new moves until the current tween completes. Tutorial variants repeat the same flow
 * against the tutorial controllers.
 */
using DG.Tweening;
using System;
using BranoLio;
using PrivaTix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BrameTo
{
    public class TTEmojiTile : MonoBehaviour, ISpawnHandler, IDisposeHandler
    {
        [SerializeField] private Image mImgEmoji;

        /// <summary>
        /// Shown while the tile is inactive, over the emoji; its rectangle is also the one used for
        /// overlap tests.
        /// </summary>
        [SerializeField] private Image mImgMask;

        public enum TilePosition
        {
            TilePositionInit,
            TilePositionLevel,
            TilePositionStack
        }

        /// <summary>
        /// Movement speed in local units per second; a 500-unit trip takes 500 / 2500 = 0.2 s.
        /// </summary>
        private const float MSpeed = 2500f;
        private const float MOUSE_ENTER_SCALE = 1.1f;
            
        /// <summary>
        /// Local position the tile left the level from; the move-back methods return it here.
        /// </summary>
        private Vector3 _mFormerPositionInLevel;
        private Vector3 _mFormerPositionInStack;
        /// <summary>
        /// Draw order captured when the tile entered the level area, restored after hover ends and
        /// after the tile returns from the stack.
        /// </summary>
        private int _mFormerSiblingIndex;
        
        private Tween _mScaleTween;
        private Tween _mMoveTween;

        private int _mLayoutLayer;
        private Vector2 _mLayoutPos;

        private bool _mActive;
        /// <summary>
        /// True from the start of a move until its OnComplete, or until the tile goes back to the
        /// pool; while set, every move request returns at once.
        /// </summary>
        private bool _mIsMoving;

        private string _mName;
        private TilePosition _mTilePosition;

        /// <summary>
        /// Must run before any move, since the layer is the key used to remove and re-add the tile
        /// in the level controller.
        /// </summary>
        public void Init(int layer, Vector2 pos, string name)
        {
            _mLayoutLayer = layer;
            _mLayoutPos = pos;
            _mName = name;
        }

        /// <summary>
        /// Tiles begin active with the mask hidden; a SetActive(false) made before Unity runs Start
        /// is overwritten here.
        /// </summary>
        public void Start()
        {
            _mActive = true;
            mImgMask.gameObject.SetActive(!_mActive);
        }

        /// <summary>
        /// Called once the tile is placed on the board; tap and hover handling work only in the
        /// level state set here.
        /// </summary>
        public void TileNowInLevelArea()
        {
            _mTilePosition = TilePosition.TilePositionLevel;
            _mFormerSiblingIndex = transform.GetSiblingIndex();
        }

        public void MoveToStack(Vector3 endPos, Action onCompleted = null)
        {
            if (_mIsMoving)
            {
                return;
            }
            // The state switches to stack at once, so taps and hover on this tile are ignored
            // while it is still flying.
            _mTilePosition = TilePosition.TilePositionStack;
            // The stack makes room before the tile is registered in it, and the tile leaves its
            // level layer before it joins the stack.
            TTStackController.Instance.MakeSpaceForTile(this);
            TTLevelController.Instance.RemoveTile(_mLayoutLayer, this);
            TTStackController.Instance.AddTile(this);

            var trans = gameObject.transform;
            var posBegin = trans.localPosition;

            _mFormerPositionInLevel = posBegin;

            var moveTime = (endPos - posBegin).magnitude / MSpeed;
            
            _mMoveTween = trans.DOLocalMove(endPos, moveTime)
                .OnStart(() =>
                {
                    // Raised to the top of its parent when the tween starts, so it draws above
                    // other tiles along the way.
                    transform.SetAsLastSibling();
                })
                .OnComplete(() =>
                {
                    _mIsMoving = false;
                    onCompleted?.Invoke();
                })
                .SetEase(Ease.Linear);

            // Restores normal scale in case the 1.1 hover enlargement was still applied.
            _mScaleTween = trans.DOScale(Vector3.one, moveTime);

            // Set after the tweens are created; DOTween runs their callbacks in later updates, so
            // the flag stays true until OnComplete clears it.
            _mIsMoving = true;
        }

        public void MoveBackToLevel(Action onCompleted = null)
        {
            if (_mIsMoving)
            {
                return;
            }
            // The tile is put back in the level list before the animation, but its state stays
            // stack until OnComplete, so it cannot be tapped mid-flight.
            TTLevelController.Instance.AddTile(_mLayoutLayer, this);
            TTStackController.Instance.RemoveTile(this);

            var trans = gameObject.transform;
            var posBegin = trans.localPosition;
            var moveTime = (_mFormerPositionInLevel - posBegin).magnitude / MSpeed;
            
            _mMoveTween = trans.DOLocalMove(_mFormerPositionInLevel, moveTime)
                .OnStart(() =>
                {
                    transform.SetAsLastSibling();
                })
                .OnComplete(() => 
                {
                    // Restores the draw order saved by TileNowInLevelArea, undoing
                    // SetAsLastSibling.
                    transform.SetSiblingIndex(_mFormerSiblingIndex);
                    _mTilePosition = TilePosition.TilePositionLevel;
                    _mIsMoving = false;
                    onCompleted?.Invoke();
                })
                .SetEase(Ease.Linear);

            _mIsMoving = true;
        }

        public void SetActive(bool active)
        {
            _mActive = active;
            mImgMask.gameObject.SetActive(!_mActive);
        }

        public bool IsMoving()
        {
            return _mIsMoving;
        }

        public string GetName()
        {
            return _mName;
        }

        public void OnMouseUpAsButton()
        {
            // A tap is ignored when the tile is masked, already in the stack, or the stack has no
            // free slot; no sound plays in those cases.
            if (!_mActive) return;

            if (_mTilePosition != TilePosition.TilePositionLevel) return;

            if (TTStackController.Instance.IsFull())
            {
                return;
            }

            TTSoundController.PlayTileClick(true);

            DoMoveToStack();
        }
        
        public void DoMoveToStack()
        {
            // The insert slot is computed before MoveToStack changes the stack's contents.
            Vector3 insertPos = TTStackController.Instance.GetInsertPosForTile(this);
            MoveToStack(insertPos, () =>
            {
                // On arrival, draw order is refreshed and matches are removed, and only then is
                // failure checked, so the check sees the stack after clearing.
                TTStackController.Instance.RefreshSiblingIndex();
                TTStackController.Instance.RemoveMatchedTiles();
                TTLevelController.Instance.CheckLevelFailed();
            });
            // Runs right away rather than on arrival, so the level updates while the tile is
            // moving; it runs even if MoveToStack returned early because the tile was already
            // moving.
            TTLevelController.Instance.RefreshTiles();
        }

        public void OnMouseEnter()
        {
            if (!_mActive) return;

            if (_mTilePosition != TilePosition.TilePositionLevel) return;

            // Hover enlarges the tile to 1.1 and brings it to the front; OnMouseExit undoes both.
            transform.localScale = new Vector3(MOUSE_ENTER_SCALE, MOUSE_ENTER_SCALE);
            transform.SetAsLastSibling();
        }
        
        public void OnMouseExit()
        {
            if (!_mActive) return;

            if (_mTilePosition != TilePosition.TilePositionLevel) return;

            transform.localScale = Vector3.one;
            transform.SetSiblingIndex(_mFormerSiblingIndex);
        }
        public void SetFormerPositionInStack(Vector3 pos)
        {
            _mFormerPositionInStack = pos;
        }
        
        public void Disappear(Action onComplete)
        {
            // Shrinks to zero over 0.3 s; the caller's callback runs first, then the level finish
            // check, which is skipped once the level is already finished.
            transform.DOScale(Vector3.zero, 0.3f)
                .OnComplete(() =>
                {
                    onComplete?.Invoke();
                    if (!TTLevelController.Instance.IsCurrentLevelFinished())
                    {
                        TTLevelController.Instance.CheckLevelFinished();
                    }
                })
                .SetEase(Ease.InOutCubic);
        }

        #region POOL

        public void OnSpawn()
        {
            
        }

        public void OnDispose()
        {
            _mScaleTween?.Kill();
            _mMoveTween?.Kill();
            _mScaleTween = _mMoveTween = null;
            _mIsMoving = false;
        }
        
        #endregion
        public void CheckIfCoveredByOtherTiles()
        {

        }

        public int GetCurLayerIdx()
        {
            return _mLayoutLayer;
        }
        public Vector2 GetCurLayoutPos()
        {
            return _mLayoutPos;
        }
    
        public Image GetImgMask()
        {
            return mImgMask;
        }
    
        public bool OverlapsBy(TTEmojiTile tile)
        {
            // Compares the mask rectangles of the two tiles, so overlap is judged on the mask
            // image bounds.
            return (mImgMask.transform as RectTransform).Overlaps(tile.GetImgMask().transform as RectTransform);
        }

        #region Tutorial

        /// <summary>
        /// Same as MoveToStack but against the tutorial controllers; matches are removed on arrival
        /// after the caller's callback, and neither a failure check nor a level refresh runs.
        /// </summary>
        public void TutorialMoveToStack(Vector3 endPos, Action onCompleted = null)
        {
            if (_mIsMoving)
            {
                return;
            }
            _mTilePosition = TilePosition.TilePositionStack;
            TTTutorialStackController.Instance.MakeSpaceForTile(this);
            TTTutorialController.Instance.RemoveTile(_mLayoutLayer, this);
            TTTutorialStackController.Instance.AddTile(this);

            var trans = gameObject.transform;
            var posBegin = trans.localPosition;
            _mFormerPositionInLevel = posBegin;
            var moveTime = (endPos - posBegin).magnitude / MSpeed;
            
            _mMoveTween = trans.DOLocalMove(endPos, moveTime)
                .OnStart(() =>
                {
                    transform.SetAsLastSibling();
                })
                .OnComplete(() =>
                {
                    _mIsMoving = false;
                    onCompleted?.Invoke();
                    TTTutorialStackController.Instance.RefreshSiblingIndex();
                    TTTutorialStackController.Instance.RemoveMatchedTiles();
                })
                .SetEase(Ease.Linear);

            _mScaleTween = trans.DOScale(Vector3.one, moveTime);

            _mIsMoving = true;
        }

        /// <summary>
        /// Mirror of MoveBackToLevel for the tutorial board.
        /// </summary>
        public void TutorialMoveBackToLevel(Action onCompleted = null)
        {
            if (_mIsMoving)
            {
                return;
            }
            TTTutorialController.Instance.AddTile(_mLayoutLayer, this);
            TTTutorialStackController.Instance.RemoveTile(this);

            var trans = gameObject.transform;
            var posBegin = trans.localPosition;
            var moveTime = (_mFormerPositionInLevel - posBegin).magnitude / MSpeed;
            
            _mMoveTween = trans.DOLocalMove(_mFormerPositionInLevel, moveTime)
                .OnStart(() =>
                {
                    transform.SetAsLastSibling();
                })
                .OnComplete(() => 
                {
                    transform.SetSiblingIndex(_mFormerSiblingIndex);
                    _mTilePosition = TilePosition.TilePositionLevel;
                    _mIsMoving = false;
                    onCompleted?.Invoke();
                })
                .SetEase(Ease.Linear);

            _mIsMoving = true;
        }

        /// <summary>
        /// Like Disappear but without the level finish check.
        /// </summary>
        public void TutorialDisappear(Action onComplete)
        {
            transform.DOScale(Vector3.zero, 0.3f)
                .OnComplete(() =>
                {
                    onComplete?.Invoke();
                })
                .SetEase(Ease.InOutCubic);
        }
        #endregion
    }
}
