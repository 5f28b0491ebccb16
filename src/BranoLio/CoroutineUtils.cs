/*
 * Coroutines that call a callback once after a scaled delay, an unscaled delay or a number of
 * frames, or that call it repeatedly at an interval; they only run when a MonoBehaviour starts
 * them.
 */
using System;
using System.Collections;
using UnityEngine;
namespace BranoLio
{
    public class CoroutineUtils
    {
        //延时至轴最后时调用
        public static IEnumerator DelayActionRealtime(float time,Action callback)
        {
            // A time of 0 or less calls the callback on the first step without waiting; the
            // realtime wait ignores Time.timeScale, so it still fires while the game is paused.
            if (time > 0)
            {
                yield return new WaitForSecondsRealtime(time);
            }
            callback?.Invoke();
        }
        //延时至轴最后时调用
        public static IEnumerator DelayAction(float time, Action callback)
        {
            if (time > 0)
            {
                yield return new WaitForSeconds(time);
            }
            callback?.Invoke();
        }
        //延时帧调用
        public static IEnumerator DelayFrameAction(int frame, Action callback)
        {
            // frame 2 yields twice, so the callback runs two frames later; 0 or less runs it at
            // once.
            while (frame-- > 0)
                yield return null;

            callback?.Invoke();
        }
        //延时至轴最后时反复调用
        public static IEnumerator LoopAction(int time, float interval, Action callback, bool executeOnStart = true)
        {
            // Counts calls down: time 3 with executeOnStart gives one call at once and two more
            // after each interval. A negative count, or 0 with executeOnStart, never reaches 0, so
            // calls repeat until the coroutine is stopped.
            if (callback != null)
            {
                if (executeOnStart)
                {
                    time--;
                    callback();
                }

                while (time != 0)
                {
                    yield return new WaitForSeconds(interval);
                    time--;
                    callback();
                }
            }

        }
        // 反复调用，可调用多次
        public static IEnumerator LoopActionRealTime(int time, float interval, Action callback, bool executeOnStart = true)
        {
            // Same counting as LoopAction, but the interval is measured in unscaled time.
            if (callback != null)
            {
                if (executeOnStart)
                {
                    time--;
                    callback();
                }

                while (time != 0)
                {
                    yield return new WaitForSecondsRealtime(interval);
                    time--;
                    callback();
                }
            }

        }
    }
}
