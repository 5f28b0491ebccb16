// Stand-in for DOTween (Demigiant): the tween types. A Tween runs over the engine's simulated time
// (TweenRunner steps it once per frame). It begins at the first step after it was made (after its
// delay): only then does it take its start values, and it fires OnStart; it plays its loops (Restart or Yoyo,
// -1 = endless), fires OnComplete after the last one and is then killed. A Tweener moves one value
// of one target along its ease. A Sequence is a timeline of appended tweens and intervals: the tweens
// in it are driven by it (each takes its start value when the sequence first reaches it, and its own
// OnStart/OnComplete fire as the sequence passes), and the whole can be paused and played backwards
// and forwards again. A tween whose target (a UnityEngine.Object) has been destroyed is killed
// without callbacks, as DOTween's safe mode does.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        /// <summary>Speed factor of this tween (a sequence's applies to its whole timeline).</summary>
        public float timeScale = 1f;

        internal object target;
        internal float delay;
        internal int loops = 1;                 // -1 = endless
        internal LoopType loopType = LoopType.Restart;
        internal bool isIndependentUpdate;      // SetUpdate(true): runs on unscaled time
        internal TweenCallback onStart;
        internal TweenCallback onComplete;

        internal bool active = true;            // false once killed
        internal bool isPlaying = true;         // tweens play as soon as they are made
        internal bool isBackwards;

        internal Sequence sequenceParent;       // set when appended to a sequence
        internal double sequenceStart;          // where its slot begins in the parent's timeline
        internal double sequenceEnd;            // where its slot ends (start + delay + all loops)

        internal double elapsedDelay;
        internal bool started;                  // began: start values taken, OnStart fired
        internal int completedLoops;
        internal double loopPosition;           // time inside the current loop, 0..Duration
        internal bool isComplete;

        /// <summary>Time (s) below which a remainder counts as none.</summary>
        internal const double Epsilon = 1e-6;

        internal Tween()
        {
            TweenRunner.Add(this);
        }

        /// <summary>Length of one loop.</summary>
        internal abstract double Duration { get; }

        internal double FullDuration => loops < 0 ? double.PositiveInfinity : Duration * loops;

        internal double FullPosition => completedLoops * Duration + loopPosition;

        internal Tween Root
        {
            get
            {
                Tween t = this;
                while (t.sequenceParent != null) t = t.sequenceParent;
                return t;
            }
        }

        /// <summary>True for a tweener whose target is gone (null or destroyed).</summary>
        internal virtual bool TargetMissing => false;

        /// <summary>Takes the start values (tweeners).</summary>
        internal abstract void Startup();

        /// <summary>Shows the state at timeline position <paramref name="to"/> of one loop, coming from
        /// <paramref name="from"/>; a sequence runs the tweens in between.</summary>
        internal abstract void Render(double from, double to, bool callbacks);

        /// <summary>Puts the nested tweens back to their start (a Restart loop begins again).</summary>
        internal virtual void RewindChildren() { }

        /// <summary>Puts the nested tweens at their end (going backwards into an earlier Restart loop).</summary>
        internal virtual void ChildrenToEnd() { }

        internal virtual void KillChildren() { }

        // ---- the clock -------------------------------------------------------------------------

        /// <summary>One engine step for a tween that is not inside a sequence.</summary>
        internal void UpdateRoot(double dt)
        {
            if (isComplete) return;
            if (isBackwards)
            {
                if (started && FullPosition > Epsilon) Retreat(dt, true);
                // Rewound to its start: it stays there, paused, until played again.
                if (active && (!started || FullPosition <= Epsilon)) isPlaying = false;
                return;
            }
            if (!started)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay - Epsilon) return;
                dt = Math.Max(0.0, elapsedDelay - delay);
                Begin(true);
                if (!active) return;
            }
            Advance(dt, true);
            if (active && isComplete) KillSilently();
        }

        internal void Begin(bool callbacks)
        {
            started = true;
            Startup();
            if (!active) return;
            if (callbacks) TweenRunner.Invoke(onStart);
        }

        private double Map(double raw)
        {
            return loopType == LoopType.Yoyo && (completedLoops & 1) == 1 ? Duration - raw : raw;
        }

        /// <summary>Moves forward by <paramref name="amount"/> of its own time.</summary>
        internal void Advance(double amount, bool callbacks)
        {
            if (isComplete) return;
            double d = Duration;
            if (d <= 0.0)
            {
                Render(0.0, 0.0, callbacks);
                if (!active || loops < 0) return;
                completedLoops = Math.Max(0, loops - 1);
                loopPosition = 0.0;
                Complete(callbacks);
                return;
            }
            while (true)
            {
                double room = d - loopPosition;
                // A remainder shorter than Epsilon counts as reaching the end, so that a run of
                // frames adding up to the duration completes the loop despite rounding.
                if (amount < room - Epsilon)
                {
                    double from = loopPosition;
                    loopPosition += amount;
                    Render(Map(from), Map(loopPosition), callbacks);
                    return;
                }
                Render(Map(loopPosition), Map(d), callbacks);
                if (!active) return;
                amount -= room;
                loopPosition = d;
                if (loops >= 0 && completedLoops >= loops - 1)
                {
                    Complete(callbacks);
                    return;
                }
                if (amount <= Epsilon) return;
                completedLoops++;
                loopPosition = 0.0;
                if (loopType == LoopType.Restart)
                {
                    RewindChildren();
                    if (!active) return;
                }
                if (amount > 64.0 * d)
                {
                    // Many whole loops in one step: skip them (keeping the Yoyo direction).
                    double skip = Math.Floor(amount / d) - 1;
                    if (loops >= 0) skip = Math.Min(skip, loops - 1 - completedLoops);
                    skip = Math.Min(skip, int.MaxValue / 4);
                    if (loopType == LoopType.Yoyo && skip % 2 == 1) skip--;
                    if (skip > 0)
                    {
                        completedLoops += (int)skip;
                        amount -= skip * d;
                    }
                }
            }
        }

        /// <summary>Moves backwards by <paramref name="amount"/> of its own time (down to its start).</summary>
        internal void Retreat(double amount, bool callbacks)
        {
            double d = Duration;
            isComplete = false;
            if (d <= 0.0)
            {
                completedLoops = 0;
                loopPosition = 0.0;
                return;
            }
            while (true)
            {
                if (amount < loopPosition - Epsilon)
                {
                    double from = loopPosition;
                    loopPosition -= amount;
                    Render(Map(from), Map(loopPosition), callbacks);
                    return;
                }
                Render(Map(loopPosition), Map(0.0), callbacks);
                if (!active) return;
                amount -= loopPosition;
                loopPosition = 0.0;
                if (completedLoops == 0 || amount <= Epsilon) return;
                completedLoops--;
                loopPosition = d;
                if (loopType == LoopType.Restart)
                {
                    ChildrenToEnd();
                    if (!active) return;
                }
            }
        }

        /// <summary>Goes to a position of its whole run (used for the tweens inside a sequence).</summary>
        internal void GotoFull(double position, bool callbacks)
        {
            double full = FullDuration;
            if (position >= full - Epsilon)
            {
                Advance(double.PositiveInfinity, callbacks);
                return;
            }
            if (position <= Epsilon)
            {
                Retreat(double.PositiveInfinity, callbacks);
                return;
            }
            double current = FullPosition;
            if (position > current) Advance(position - current, callbacks);
            else if (position < current) Retreat(current - position, callbacks);
            else Advance(0.0, callbacks);
        }

        internal void RewindToStart()
        {
            isComplete = false;
            if (Duration > 0.0)
            {
                Retreat(double.PositiveInfinity, false);
            }
            else
            {
                completedLoops = 0;
                loopPosition = 0.0;
                RewindChildren();
            }
        }

        private void Complete(bool callbacks)
        {
            isComplete = true;
            if (callbacks) TweenRunner.Invoke(onComplete);
        }

        // ---- control ---------------------------------------------------------------------------

        internal void KillSilently()
        {
            if (!active) return;
            active = false;
            isPlaying = false;
            KillChildren();
            if (sequenceParent == null) TweenRunner.Remove(this);
        }

        /// <summary>Kill: it stops where it is, without its callbacks.</summary>
        internal void KillTween()
        {
            // A tween inside a sequence is controlled by the sequence only.
            if (!active || sequenceParent != null) return;
            KillSilently();
        }
    }

    public class Tweener : Tween
    {
        internal float duration;
        internal Ease ease = TweenRunner.DefaultEase;
        internal Action startup;          // reads the start value from the target
        internal Action<float> setter;    // writes the value at an eased fraction (0 = start, 1 = end)

        internal Tweener()
        {
        }

        internal override double Duration => duration;

        internal override bool TargetMissing =>
            target == null || (target is UnityEngine.Object o && !o);

        internal override void Startup()
        {
            if (!TargetAlive()) return;
            try
            {
                startup?.Invoke();
            }
            catch (Exception e)
            {
                Fail(e);
            }
        }

        internal override void Render(double from, double to, bool callbacks)
        {
            if (!TargetAlive()) return;
            float fraction = duration > 0f ? (float)(to / duration) : 1f;
            try
            {
                setter?.Invoke(TweenRunner.Evaluate(ease, fraction));
            }
            catch (Exception e)
            {
                Fail(e);
            }
        }

        private bool TargetAlive()
        {
            if (!TargetMissing) return true;
            Root.KillSilently();
            return false;
        }

        private void Fail(Exception e)
        {
            UnityEngine.Debug.LogError("DOTween: a tween could not set its target and was killed: " + e);
            Root.KillSilently();
        }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> children = new List<Tween>();
        internal double duration;

        internal Sequence()
        {
        }

        internal override double Duration => duration;

        internal override void Startup()
        {
        }

        internal override void Render(double from, double to, bool callbacks)
        {
            if (to >= from)
            {
                // Forward: each tween whose slot the move reaches, in order; one that is reached for
                // the first time begins (takes its start values, fires OnStart).
                for (int i = 0; i < children.Count; i++)
                {
                    Tween c = children[i];
                    if (c.sequenceStart > to + Epsilon || c.sequenceEnd < from - Epsilon) continue;
                    if (!c.started)
                    {
                        if (to < c.sequenceStart + c.delay - Epsilon) continue;
                        c.Begin(callbacks);
                        if (!active) return;
                    }
                    double local = to >= c.sequenceEnd - Epsilon
                        ? c.FullDuration
                        : Clamp(to - c.sequenceStart - c.delay, 0.0, c.FullDuration);
                    c.GotoFull(local, callbacks);
                    if (!active) return;
                }
            }
            else
            {
                // Backward: the begun tweens whose slot the move reaches, last first.
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    Tween c = children[i];
                    if (!c.started || c.sequenceStart > from + Epsilon || c.sequenceEnd < to - Epsilon) continue;
                    double local = Clamp(to - c.sequenceStart - c.delay, 0.0, c.FullDuration);
                    c.GotoFull(local, callbacks);
                    if (!active) return;
                }
            }
        }

        internal override void RewindChildren()
        {
            for (int i = children.Count - 1; i >= 0; i--)
            {
                Tween c = children[i];
                if (!c.started) continue;
                c.RewindToStart();
                if (!active) return;
            }
        }

        internal override void ChildrenToEnd()
        {
            for (int i = 0; i < children.Count; i++)
            {
                Tween c = children[i];
                if (!c.started) continue;
                c.GotoFull(c.FullDuration, false);
                if (!active) return;
            }
        }

        internal override void KillChildren()
        {
            foreach (Tween c in children) c.KillSilently();
        }

        private static double Clamp(double v, double min, double max) => v < min ? min : v > max ? max : v;
    }
}

namespace DG.Tweening.Core
{
    /// <summary>The tweener type DOTween's shortcuts return; here it carries no more than Tweener.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener
    {
        internal TweenerCore()
        {
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>Options type of the Vector3 tweeners; nothing reads it.</summary>
    public struct VectorOptions
    {
    }
}
