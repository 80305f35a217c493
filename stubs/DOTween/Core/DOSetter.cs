// Stand-in for DOTween (DG.Tweening.Core): writes the value a tween computes each frame.
namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);
}
