// Replacement for DOTween's sprite module (Demigiant), not served by any registry: called members only.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleSprite
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            Color start = default;
            return DOTween.Add(new Tweener(() => start = target.color,
                (t, loop) => target.color = Color.Lerp(start, endValue, t)), duration, target);
        }
    }
}
