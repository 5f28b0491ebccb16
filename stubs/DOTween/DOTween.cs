// Stand-in for DOTween (Demigiant): the static DOTween class as the game calls it: Sequence() makes a
// new, empty sequence that plays from the next step; TweensByTarget lists the live tweens on a target
// (null when there are none); SetTweensCapacity only sizes DOTween's pools, so it does nothing here.
using System.Collections.Generic;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static DG.Tweening.Sequence Sequence()
        {
            return new DG.Tweening.Sequence();
        }

        public static List<Tween> TweensByTarget(object target)
        {
            List<Tween> list = TweenRunner.ByTarget(target);
            return list.Count > 0 ? list : null;
        }

        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
        }
    }
}
