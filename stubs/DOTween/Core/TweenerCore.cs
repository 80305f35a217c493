// Stand-in for DOTween (DG.Tweening.Core): the tweener of one value type, read by a getter and written by a setter.
using System;

namespace DG.Tweening.Core
{
    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> m_getter;
        private readonly DOSetter<T> m_setter;
        private readonly Func<T, T, float, T> m_funcLerp;
        private readonly T m_endValue;
        private T m_startValue;

        /// <summary>
        /// With a getter the start value is read when the tween starts (after its delay); without one
        /// the given start value is used. The lerp gets (start, end, eased part of the change).
        /// </summary>
        public TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T startValue, T endValue, float fDuration, Func<T, T, float, T> funcLerp)
        {
            m_getter = getter;
            m_setter = setter;
            m_startValue = startValue;
            m_endValue = endValue;
            m_fDuration = fDuration;
            m_funcLerp = funcLerp;
        }

        internal override void Startup()
        {
            if (m_getter == null || IsTargetDestroyed())
            {
                return;
            }
            try
            {
                m_startValue = m_getter();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                KillTween(false);
            }
        }

        internal override void ApplyEased(float fEased)
        {
            if (IsTargetDestroyed())
            {
                return;
            }
            try
            {
                m_setter(m_funcLerp(m_startValue, m_endValue, fEased));
            }
            catch (Exception e)
            {
                // As DOTween's safe mode does: a tween whose setter fails is logged and killed.
                UnityEngine.Debug.LogException(e);
                KillTween(false);
            }
        }
    }
}
