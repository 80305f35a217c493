// Stand-in for DOTween's UI module (DG.Tweening): tweens on UI images and sliders.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        /// <summary>Fades the image's alpha to endValue.</summary>
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            DOSetter<float> setter = a =>
            {
                Color color = target.color;
                color.a = a;
                target.color = color;
            };
            return DOTween.To(target, () => target.color.a, setter, endValue, duration, TweenLerp.Float);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.value, x => target.value = x, endValue, duration, snapping ? TweenLerp.SnappedFloat : TweenLerp.Float);
        }
    }
}
