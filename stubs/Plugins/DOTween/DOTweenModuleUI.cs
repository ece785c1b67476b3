// Replacement for DOTween's UI module (DOTweenModuleUI, Demigiant), not served by any registry: called members only.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            Color start = default;
            return DOTween.Add(new Tweener(() => start = target.color, (t, loop) => target.color = Color.Lerp(start, endValue, t)), duration, target);
        }
    }
}
