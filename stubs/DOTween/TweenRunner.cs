// Stand-in for DOTween (Demigiant): the part that runs the tweens. The engine stand-in calls
// TweenRunner.Step(deltaTime, unscaledDeltaTime) once per frame (after the Updates and coroutines) and
// TweenRunner.Reset() when it is reset between tests. Each step advances every live tween that is not
// inside a sequence and that existed when the step began, by the frame's scaled delta (the unscaled
// one for SetUpdate(true)) times the tween's timeScale; tweens made during the step wait for the next
// one. Callbacks may make or kill tweens. An exception in a callback is logged and the rest goes on.
// Also here: the ease curves.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    internal static class TweenRunner
    {
        /// <summary>DOTween's default ease for tweeners.</summary>
        internal const Ease DefaultEase = Ease.OutQuad;

        private static readonly List<Tween> Tweens = new List<Tween>();

        internal static void Add(Tween t) => Tweens.Add(t);

        internal static void Remove(Tween t) => Tweens.Remove(t);

        internal static void Step(float deltaTime, float unscaledDeltaTime)
        {
            Tween[] snapshot = Tweens.ToArray();
            foreach (Tween t in snapshot)
            {
                if (!t.active || t.sequenceParent != null) continue;
                if (t.TargetMissing)
                {
                    t.KillSilently();
                    continue;
                }
                if (!t.isPlaying) continue;
                double dt = (double)(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime) * t.timeScale;
                t.UpdateRoot(dt);
            }
        }

        internal static void Reset()
        {
            Tween[] all = Tweens.ToArray();
            Tweens.Clear();
            foreach (Tween t in all) t.KillSilently();
        }

        /// <summary>The live tweens (not inside a sequence) whose target is <paramref name="target"/>.</summary>
        internal static List<Tween> ByTarget(object target)
        {
            var list = new List<Tween>();
            if (target == null) return list;
            foreach (Tween t in Tweens)
            {
                if (t.active && t.sequenceParent == null && ReferenceEquals(t.target, target))
                {
                    list.Add(t);
                }
            }
            return list;
        }

        internal static int KillByTarget(object target)
        {
            int count = 0;
            foreach (Tween t in ByTarget(target))
            {
                if (!t.active) continue;
                t.KillTween();
                count++;
            }
            return count;
        }

        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("DOTween: exception in a tween callback: " + e);
            }
        }

        /// <summary>The eased fraction for a time fraction t (0..1) of one loop.</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            const float back = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return t * (2f - t);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.InOutCubic:
                    if (t < 0.5f) return 4f * t * t * t;
                    float u = 2f * t - 2f;
                    return 0.5f * u * u * u + 1f;
                case Ease.InQuint:
                    return t * t * t * t * t;
                case Ease.InCirc:
                    return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.InBack:
                    return t * t * ((back + 1f) * t - back);
                case Ease.OutBack:
                    float v = t - 1f;
                    return v * v * ((back + 1f) * v + back) + 1f;
                case Ease.OutElastic:
                    const float period = 0.3f;
                    return (float)(Math.Pow(2.0, -10.0 * t)
                                   * Math.Sin((t - period / 4f) * (2.0 * Math.PI) / period) + 1.0);
                default:
                    return t;
            }
        }
    }
}
