// Stand-in for DOTween (DG.Tweening): makes generic tweens and sequences, and kills tweens by id or target.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>Tweens a float from startValue to endValue, handing each value to setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Play(null, new TweenerCore<float>(null, setter, startValue, endValue, duration, TweenLerp.Float));
        }

        /// <summary>Tweens an int from what getter reads when the tween starts to endValue.</summary>
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return To(null, getter, setter, endValue, duration, TweenLerp.Int);
        }

        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            TweenManager.Add(sequence);
            return sequence;
        }

        /// <summary>Kills every tween whose id or target is targetOrId; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            return TweenManager.Kill(targetOrId, complete);
        }

        /// <summary>Tweens a value of target from what getter reads when the tween starts to endValue.</summary>
        internal static Tweener To<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> funcLerp)
        {
            return Play(target, new TweenerCore<T>(getter, setter, endValue, endValue, duration, funcLerp));
        }

        private static Tweener Play(object target, Tweener tweener)
        {
            tweener.m_objTarget = target;
            TweenManager.Add(tweener);
            return tweener;
        }
    }
}
