// Stand-in for DOTween (Demigiant): DOTweenModuleUI, the UI shortcut the game calls: Graphic.DOFade
// (Image and TextMeshProUGUI are Graphics) tweens the alpha of the graphic's color from its value when
// the tween begins to endValue; the tween's target is the Graphic.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float start = 0f;
            return ShortcutExtensions.NewTweener(new Tweener(), target, duration,
                () => start = target.color.a,
                e =>
                {
                    Color c = target.color;
                    c.a = start + (endValue - start) * e;
                    target.color = c;
                });
        }
    }
}
