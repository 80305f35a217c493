// Stand-in for DOTween (DG.Tweening): a tween that changes one value from a start to an end along its ease.
namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        internal override void Goto(float fPosition)
        {
            float fTime = m_fDuration > 0f ? fPosition / m_fDuration : 1f;
            ApplyEased(Core.EaseCurve.Evaluate(m_ease, fTime));
        }

        /// <summary>Sets the value at the eased part of the change (0 = start value, 1 = end value).</summary>
        internal abstract void ApplyEased(float fEased);
    }
}
