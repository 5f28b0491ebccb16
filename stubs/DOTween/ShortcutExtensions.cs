// Stand-in for DOTween (Demigiant): ShortcutExtensions, the Transform shortcuts the game calls
// (DOMove/DOMoveX and DOLocalMove/X/Y on the position, DOScale on the local scale, DORotate and
// DOLocalRotate on the Euler angles, DOPath along waypoints) and DOKill, which kills the tweens whose
// target is that component. Each shortcut makes a tween on the transform that reads its start value
// when it begins (not when it is made) and writes the eased value every step. Rotation: Fast turns
// each axis the shortest way to the end angle; FastBeyond360 turns by the full difference, so angles
// beyond 360 make whole turns. DOPath moves through the waypoints in straight lines, from the
// position at its start, at an even speed along the path's length (before the ease).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue,
            float duration)
        {
            Vector3 start = default;
            return NewVectorTweener(target, duration,
                () => start = target.position,
                e => target.position = Lerp(start, endValue, e));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue,
            float duration)
        {
            float start = 0f;
            return NewVectorTweener(target, duration,
                () => start = target.position.x,
                e =>
                {
                    Vector3 p = target.position;
                    p.x = start + (endValue - start) * e;
                    target.position = p;
                });
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue,
            float duration)
        {
            Vector3 start = default;
            return NewVectorTweener(target, duration,
                () => start = target.localPosition,
                e => target.localPosition = Lerp(start, endValue, e));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue,
            float duration)
        {
            float start = 0f;
            return NewVectorTweener(target, duration,
                () => start = target.localPosition.x,
                e =>
                {
                    Vector3 p = target.localPosition;
                    p.x = start + (endValue - start) * e;
                    target.localPosition = p;
                });
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue,
            float duration)
        {
            float start = 0f;
            return NewVectorTweener(target, duration,
                () => start = target.localPosition.y,
                e =>
                {
                    Vector3 p = target.localPosition;
                    p.y = start + (endValue - start) * e;
                    target.localPosition = p;
                });
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue,
            float duration)
        {
            Vector3 start = default;
            return NewVectorTweener(target, duration,
                () => start = target.localScale,
                e => target.localScale = Lerp(start, endValue, e));
        }

        /// <summary>
        /// DORotate returns a plain Tweener in this stub, while DOTween returns a
        /// TweenerCore&lt;Quaternion, Vector3, QuaternionOptions&gt;, so code that needs that type
        /// will not build against this stub.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration,
            RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = default;
            Vector3 change = default;
            return NewTweener(new Tweener(), target, duration,
                () =>
                {
                    start = target.eulerAngles;
                    change = AngleChange(start, endValue, mode);
                },
                e => target.eulerAngles = start + change * e);
        }

        /// <summary>
        /// The mode argument has no default in this stub and must be given, while DOTween's
        /// DOLocalRotate defaults it to RotateMode.Fast.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration,
            RotateMode mode)
        {
            Vector3 start = default;
            Vector3 change = default;
            return NewTweener(new Tweener(), target, duration,
                () =>
                {
                    start = target.localEulerAngles;
                    change = AngleChange(start, endValue, mode);
                },
                e => target.localEulerAngles = start + change * e);
        }

        /// <summary>
        /// DOPath takes only the waypoints and duration in this stub and always moves in straight
        /// lines. DOTween also takes optional path type, path mode, resolution and gizmo color
        /// arguments.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration)
        {
            Vector3[] points = null;
            float[] lengths = null;   // lengths[i] = path length from points[0] to points[i]
            return NewTweener(new Tweener(), target, duration,
                () =>
                {
                    int n = path == null ? 0 : path.Length;
                    points = new Vector3[n + 1];
                    points[0] = target.position;
                    for (int i = 0; i < n; i++) points[i + 1] = path[i];
                    lengths = new float[points.Length];
                    for (int i = 1; i < points.Length; i++)
                    {
                        lengths[i] = lengths[i - 1] + (points[i] - points[i - 1]).magnitude;
                    }
                },
                e => target.position = PointOnPath(points, lengths, e));
        }

        /// <summary>
        /// The stub has no complete flag, so a killed tween stays where it is. DOTween's DOKill
        /// takes an optional complete argument that, when true, first sends each tween to its end.
        /// </summary>
        public static int DOKill(this Component target)
        {
            return TweenRunner.KillByTarget(target);
        }

        // ---- helpers ---------------------------------------------------------------------------

        internal static TweenerCore<Vector3, Vector3, VectorOptions> NewVectorTweener(object target, float duration,
            Action startup, Action<float> setter)
        {
            return NewTweener(new TweenerCore<Vector3, Vector3, VectorOptions>(), target, duration, startup, setter);
        }

        internal static T NewTweener<T>(T tweener, object target, float duration, Action startup,
            Action<float> setter) where T : Tweener
        {
            tweener.target = target;
            tweener.duration = duration > 0f ? duration : 0f;
            tweener.startup = startup;
            tweener.setter = setter;
            return tweener;
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

        private static Vector3 AngleChange(Vector3 from, Vector3 to, RotateMode mode)
        {
            if (mode == RotateMode.FastBeyond360) return to - from;
            return new Vector3(ShortestDelta(from.x, to.x), ShortestDelta(from.y, to.y), ShortestDelta(from.z, to.z));
        }

        /// <summary>The signed turn in (-180, 180] that takes angle a to angle b.</summary>
        private static float ShortestDelta(float a, float b)
        {
            double d = (b - a) % 360.0;
            if (d > 180.0) d -= 360.0;
            else if (d <= -180.0) d += 360.0;
            return (float)d;
        }

        private static Vector3 PointOnPath(Vector3[] points, float[] lengths, float fraction)
        {
            int last = points.Length - 1;
            float total = lengths[last];
            if (last == 0 || total <= 0f) return points[last];
            if (fraction <= 0f) return points[0];
            if (fraction >= 1f) return points[last];
            float distance = total * fraction;
            int i = 1;
            while (i < last && lengths[i] < distance) i++;
            float segment = lengths[i] - lengths[i - 1];
            float t = segment > 0f ? (distance - lengths[i - 1]) / segment : 1f;
            return Lerp(points[i - 1], points[i], t);
        }
    }
}
