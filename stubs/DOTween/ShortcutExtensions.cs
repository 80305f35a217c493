// Stand-in for DOTween (DG.Tweening): the DO… shortcuts on transforms and DOKill on any component.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.localScale, x => target.localScale = x, endValue, duration, TweenLerp.Vector);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.position, x => target.position = x, endValue, duration, snapping ? TweenLerp.SnappedVector : TweenLerp.Vector);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping)
        {
            return MoveAxis(target, () => target.position, x => target.position = x, 1, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, TweenLerp.Vector);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MoveAxis(target, () => target.localPosition, x => target.localPosition = x, 0, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return MoveAxis(target, () => target.localPosition, x => target.localPosition = x, 1, endValue, duration, false);
        }

        /// <summary>Turns the world rotation to the euler angles endValue, the shortest way round.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.eulerAngles, x => target.eulerAngles = x, endValue, duration, TweenLerp.Angles);
        }

        /// <summary>Punches the scale towards scale + punch and lets it spring back to where it was.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return DOTween.To(target, () => target.localScale, x => target.localScale = x, Vector3.zero, duration, TweenLerp.Punch(punch, vibrato, elasticity));
        }

        /// <summary>Kills every tween made on this component; returns how many.</summary>
        public static int DOKill(this Component target)
        {
            return DOTween.Kill(target);
        }

        /// <summary>Tweens one axis (0 x, 1 y) of a position, the other axes left as they are then.</summary>
        private static Tweener MoveAxis(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, int nAxis, float endValue, float duration, bool snapping)
        {
            DOSetter<float> setAxis = f =>
            {
                Vector3 vecPosition = getter();
                vecPosition[nAxis] = f;
                setter(vecPosition);
            };
            return DOTween.To(target, () => getter()[nAxis], setAxis, endValue, duration, snapping ? TweenLerp.SnappedFloat : TweenLerp.Float);
        }
    }
}
