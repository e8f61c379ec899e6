// Stand-in for DOTween's sprite module (DG.Tweening.DOTweenModuleSprite): SpriteRenderer shortcuts.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
    }
}
