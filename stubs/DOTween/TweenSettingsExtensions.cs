// Stand-in for DOTween (Demigiant): TweenSettingsExtensions, the chained settings the game uses:
// SetEase (an Ease, or an AnimationCurve: any curve, or null, plays as OutQuad, DOTween's default
// ease, since the engine's curve cannot be evaluated), OnStart/OnComplete (each replaces the previous
// callback), SetLoops (-1 = endless; Restart or Yoyo), SetDelay, SetUpdate(true) = run on unscaled
// time, and a sequence's Append/AppendInterval (tweens go one after another on its timeline). Each
// accepts a null tween and then does nothing. Ease applies to tweeners; a sequence's timeline is linear.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t is Tweener tweener) tweener.ease = ease;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t is Tweener tweener) tweener.ease = Ease.OutQuad;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && !t.started && t.sequenceParent == null) t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && !t.started && t.sequenceParent == null)
            {
                t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.started && t.sequenceParent == null) t.delay = delay > 0f ? delay : 0f;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        /// <summary>Puts <paramref name="t"/> at the end of the sequence's timeline. Refused (the tween
        /// stays on its own) when the sequence has begun or is dead, or the tween has begun or is nested.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s == null || t == null || !s.active || s.started || !t.active || t.started
                || t.sequenceParent != null || ReferenceEquals(s, t))
            {
                return s;
            }
            TweenRunner.Remove(t);
            if (t.loops < 0) t.loops = 1;   // a nested tween cannot loop forever
            t.sequenceParent = s;
            t.sequenceStart = s.duration;
            t.sequenceEnd = s.duration + t.delay + t.FullDuration;
            s.duration = t.sequenceEnd;
            s.children.Add(t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null && s.active && !s.started && interval > 0f) s.duration += interval;
            return s;
        }
    }
}
