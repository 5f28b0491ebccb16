/*
 * Moves one spawned coin along a curved path to a target position and then destroys it. The start
 * point is jittered and a random control point is placed off to one side. DOTween then follows a
 * Bezier path sampled from those three points, ignoring the time scale. On arrival the coin pulses
 * the target text if nothing else is tweening it, calls the counting callback, and runs lastAction
 * only when that callback returns true.
 */
using DG.Tweening;
using System;
using UnityEngine;
using TMPro;
using BranoLio;
using PrivaTix;
namespace BrameTo
{
    public class CoinFlyAnim : MonoBehaviour
    {
        public AnimationCurve AnimCurve;
        public float RandomPos = 25f;
        public float ExplosionTime = 1.5f;
        public float MoveSpeed = 3.8f;
        public float ExplosionSpeed = 2.0f;

        public void ShowFlyAnim(TextMeshProUGUI targetTxt, Vector3 targetPos, bool isPlayCoinSound, Func<bool> addCountFunc, Func<double> addValueFunc, Action lastAction = null)
        {
            var startPos3D = transform.localPosition;
            var randomStartPos = new Vector2(startPos3D.x, startPos3D.y);
            // Jitters the start by up to RandomPos local units, so that the coins in one batch do
            // not overlap.
            randomStartPos += UnityEngine.Random.insideUnitCircle * RandomPos;
            transform.localPosition = randomStartPos;
            // Keeps the flight in the coin's own depth plane.
            targetPos.z = transform.position.z;
            var explosionOffset = UnityEngine.Random.insideUnitCircle * ExplosionSpeed;
            // The control-point offset is scaled by ExplosionTime times the square root of the
            // vertical gap over 5, clamped to 0..1. For example, a gap of 1.25 gives sqrt(0.25) =
            // 0.5, so the offset is at most 2 × 1.5 × 0.5 = 1.5; gaps of 5 or more use the full
            // factor.
            var explosionPos = transform.position + (Vector3)explosionOffset * (ExplosionTime * Mathf.Sqrt(Mathf.Clamp01(Mathf.Abs(targetPos.y - transform.position.y) / 5)));
            var path = BezierUtils.GetBeizerList(transform.position, explosionPos, targetPos, 16);
            // The duration grows with the square root of the path length. For example, a length of
            // 20 gives sqrt(4) = 2, and a duration of 5 / 3.8 × 2 ≈ 2.63 s.
            var pathLen = Mathf.Sqrt(BezierUtils.GetBeizerPathDistance(path) / 5);
            transform.DOPath(path, 5.0f / MoveSpeed * pathLen).SetEase(AnimCurve).SetUpdate(true).OnComplete(() =>
            {
                if (targetTxt)
                {
                    var tweenList = DOTween.TweensByTarget(targetTxt.transform);
                    // The pulse is skipped while the text already has a tween running, so coins
                    // landing close together give one bump instead of stacked scales.
                    if (tweenList == null || tweenList.Count <= 0)
                    {
                        targetTxt.transform.DOScale(new Vector3(1.15f, 1.15f, 1.15f), 0.08f).SetEase(Ease.OutQuad).SetUpdate(true)
                            .OnComplete(() =>
                            {
                                // The coin sound plays at the peak of the pulse, so it is skipped
                                // whenever the pulse is skipped.
                                if (isPlayCoinSound)
                                {
                                    TTSoundController.PlayReceiveCoins();
                                }
                                targetTxt.transform.DOScale(Vector3.one, 0.08f).SetEase(Ease.InQuad).SetUpdate(true);
                            });
                    }
                }
                if (addCountFunc() && lastAction != null)
                {
                    lastAction();
                }
                // The destroy comes after the callbacks, so the counting closure runs for every
                // coin that finishes its path.
                UnityEngine.Object.Destroy(gameObject);
            });
        }
    }
}
