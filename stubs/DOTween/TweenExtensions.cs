// Stand-in for DOTween (Demigiant): TweenExtensions, the controls the game uses on a running tween:
// Kill (the game passes complete only as false: it stops where it is), Pause, Play (resumes in
// its current direction), PlayForward and PlayBackwards (a tween played backwards runs back to its
// start and stops there, paused). A null or killed tween is ignored, and so is a tween inside a
// sequence: the sequence controls it.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null) return;
            t.KillTween();
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.sequenceParent == null) t.isPlaying = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.sequenceParent == null) t.isPlaying = true;
            return t;
        }

        public static void PlayForward(this Tween t)
        {
            if (t == null || !t.active || t.sequenceParent != null) return;
            t.isBackwards = false;
            t.isPlaying = true;
        }

        public static void PlayBackwards(this Tween t)
        {
            if (t == null || !t.active || t.sequenceParent != null) return;
            t.isBackwards = true;
            t.isPlaying = true;
        }
    }
}
