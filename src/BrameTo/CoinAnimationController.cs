/*
 * Spawns a burst of coin sprites that fly from a world position to a counter text. It sets the
 * text to the starting value, then creates copies of a cached prefab in small batches on a
 * real-time loop started on the PrivaTixManager instance. Each copy runs its own flight through
 * CoinFlyAnim and reports back through callbacks that share counters captured in one closure. The
 * coin whose landing brings the landed count up to the requested count runs the caller's
 * completion action.
 */
using System;
using TMPro;
using UnityEngine;
using DG.Tweening;
using BranoLio;
using PrivaTix;
namespace BrameTo
{
    public class CoinAnimationController
    {
        /// <summary>
        /// The prefab is loaded through AssetUtils on first use and cached in the static field. The
        /// check uses Unity's object truthiness, so it also reloads if the cached object has been
        /// destroyed.
        /// </summary>
        public static GameObject ObjCoinFlyAnimPrefab
        {
            get
            {
                if (!m_ObjCoinFlyAnimPrefab)
                {
                    m_ObjCoinFlyAnimPrefab = AssetUtils.GetAnimation("Coin", "Coin");
                }
                return m_ObjCoinFlyAnimPrefab;
            }
        }
        private static GameObject m_ObjCoinFlyAnimPrefab;

        #region 金币动画
        /// <summary>
        /// Number of coins spawned per loop tick. With FlyInterval, a count of 6 gives two ticks
        /// 0.025 s apart, with three coins each.
        /// </summary>
        private static int FlyPerCount = 3;
        private static float FlyInterval = 0.025f;

        /// <summary>
        /// If either target is missing, this returns without calling afterFinished, whereas FlyAnim
        /// does call it when its own inputs are missing.
        /// </summary>
        public static void CoinFlyAnim(TextMeshProUGUI targetTxt, Transform target, Vector2 worldStartPos, double lastCash, double addCash, int count = 6, bool isPlayCoinSound = true, Action afterFinished = null)
        {
            if (!targetTxt || !target)
                return;

            FlyAnim(ObjCoinFlyAnimPrefab, targetTxt, target.position, worldStartPos, lastCash, addCash, count, isPlayCoinSound, afterFinished);
        }

        static void FlyAnim(GameObject objPrefab, TextMeshProUGUI targetTxt, Vector3 targetPos, Vector2 worldPos, double lastValue, double value, int count, bool isPlayCoinSound, Action afterFinished)
        {
            if (!objPrefab || !targetTxt)
            {
                if (afterFinished != null)
                    afterFinished();
                return;
            }

            // Shows the starting value, truncated to an int, before any coin lands.
            targetTxt.text = ((int)lastValue).ToString();

            int curCount = 0;
            // The added value is split into equal shares, for example value 100 and count 6 gives
            // about 16.67 per coin. With a count of 0 the loop below runs zero ticks, so no coin
            // spawns.
            double perValue = value / count;
            double curValue = lastValue;
            int completeCount = 0;

            // The tick count is the coin count divided by FlyPerCount, rounded up. For example 7
            // coins give 3 ticks that spawn 3, 3 and 1; the curCount check in the inner loop stops
            // the last batch short.
            PrivaTixManager.Instance.StartCoroutine(CoroutineUtils.LoopActionRealTime(Mathf.CeilToInt((float)count / FlyPerCount),
                FlyInterval,
                () =>
            {
                for (int i = 0; i < FlyPerCount && curCount < count; i++, curCount++)
                {
                    // Each coin is parented under the popup canvas layer window and placed at the
                    // start position.
                    Transform item = UnityEngine.Object.Instantiate(objPrefab, WindowManager.GetWindow(TTWindowController.TT_POPUP_CANVAS_LAYER).transform).transform;
                    item.position = worldPos;
                    item.GetComponent<CoinFlyAnim>().ShowFlyAnim(targetTxt, targetPos, isPlayCoinSound, () =>
                    {
                        // Runs once per landed coin and returns true only for the landing that
                        // brings completeCount up to count, after running afterFinished.
                        if (++completeCount == count)
                        {
                            if (afterFinished != null)
                                afterFinished();
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }, () =>
                    {
                        curValue += perValue;
                        return curValue;
                    });
                }
            }, true));
        }
        #endregion
    }
}
