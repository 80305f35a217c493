// Stand-in for DOTween (DG.Tweening): makes generic tweens and sequences, and kills tweens by id or target.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>Tweens a float from startValue to endValue, handing each value to setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Play(new TweenerCore<float>(null, setter, startValue, endValue, duration, TweenLerp.Float));
        }

        /// <summary>Tweens an int from what getter reads when the tween starts to endValue.</summary>
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Play(new TweenerCore<int>(getter, setter, 0, endValue, duration, TweenLerp.Int));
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

        internal static Tweener Play(Tweener tweener, object target = null)
        {
            tweener.m_objTarget = target;
            TweenManager.Add(tweener);
            return tweener;
        }
    }
}
