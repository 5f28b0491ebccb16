/*
 * Runs a one-shot reward animation started by EmojiMove. The emoji grows from zero scale while it
 * rises, drops, pauses one second, then flies upward, and the whole object is destroyed when that
 * sequence ends. A spin image rotates endlessly for the object's lifetime.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

public class RewardBigWatermelon : MonoBehaviour
{
    [SerializeField]
    private Image mSpinImage;

    [SerializeField]
    private Transform mEmojiTrans;

    private float originLocalY;

    private void Start()
    {
    }

    public void EmojiMove()
    {
        // Captured once so all three moves are relative to the start height: a start of 0 gives
        // targets 100, -200 and Screen.height / 1.5.
        originLocalY = mEmojiTrans.localPosition.y;
        mEmojiTrans.localScale = Vector3.zero;
        Sequence seq = DOTween.Sequence();
        TweenerCore<Vector3, Vector3, VectorOptions> tweener1 = ShortcutExtensions.DOLocalMoveY(mEmojiTrans, originLocalY + 100f, 0.6f);
        TweenerCore<Vector3, Vector3, VectorOptions> tweener2 = ShortcutExtensions.DOLocalMoveY(mEmojiTrans, originLocalY - 200f, 0.9f);
        TweenerCore<Vector3, Vector3, VectorOptions> tweener3 = ShortcutExtensions.DOLocalMoveY(mEmojiTrans, originLocalY + Screen.height / 1.5f, 1.2f);
        seq.Append(tweener1).Append(tweener2).AppendInterval(1f)
            .Append(tweener3)
            .OnComplete(delegate
            {
                seq.Kill();
                Object.Destroy(base.gameObject);
            });
        // A loop count of -1 repeats forever, and FastBeyond360 makes the full 360-degree turn
        // play out rather than collapse to no rotation.
        ShortcutExtensions.DOLocalRotate(mSpinImage.transform, new Vector3(0f, 0f, 360f), 1.5f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Restart)
            .SetEase(Ease.Linear);
        mEmojiTrans.DOScale(Vector3.one, 1.5f);
    }

    private void Update()
    {
    }

    private void OnDestroy()
    {
        base.transform.DOKill();
    }
}
