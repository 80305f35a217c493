// Stand-in for DOTween (DG.Tweening): the DO… shortcuts on transforms and DOKill on any component.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(new TweenerCore<Vector3>(() => target.localScale, x => target.localScale = x, endValue, endValue, duration, TweenLerp.Vector), target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Play(new TweenerCore<Vector3>(() => target.position, x => target.position = x, endValue, endValue, duration, snapping ? TweenLerp.SnappedVector : TweenLerp.Vector), target);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            DOSetter<float> setter = y =>
            {
                Vector3 vecPosition = target.position;
                vecPosition.y = y;
                target.position = vecPosition;
            };
            return DOTween.Play(new TweenerCore<float>(() => target.position.y, setter, endValue, endValue, duration, snapping ? TweenLerp.SnappedFloat : TweenLerp.Float), target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Play(new TweenerCore<Vector3>(() => target.localPosition, x => target.localPosition = x, endValue, endValue, duration, snapping ? TweenLerp.SnappedVector : TweenLerp.Vector), target);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            DOSetter<float> setter = x =>
            {
                Vector3 vecPosition = target.localPosition;
                vecPosition.x = x;
                target.localPosition = vecPosition;
            };
            return DOTween.Play(new TweenerCore<float>(() => target.localPosition.x, setter, endValue, endValue, duration, snapping ? TweenLerp.SnappedFloat : TweenLerp.Float), target);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            DOSetter<float> setter = y =>
            {
                Vector3 vecPosition = target.localPosition;
                vecPosition.y = y;
                target.localPosition = vecPosition;
            };
            return DOTween.Play(new TweenerCore<float>(() => target.localPosition.y, setter, endValue, endValue, duration, snapping ? TweenLerp.SnappedFloat : TweenLerp.Float), target);
        }

        /// <summary>Turns the world rotation to the euler angles endValue, the shortest way round.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(new TweenerCore<Vector3>(() => target.eulerAngles, x => target.eulerAngles = x, endValue, endValue, duration, TweenLerp.Angles), target);
        }

        /// <summary>Punches the scale towards scale + punch and lets it spring back to where it was.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return DOTween.Play(new TweenerCore<Vector3>(() => target.localScale, x => target.localScale = x, Vector3.zero, Vector3.zero, duration, TweenLerp.Punch(punch, vibrato, elasticity)), target);
        }

        /// <summary>Kills every tween made on this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
