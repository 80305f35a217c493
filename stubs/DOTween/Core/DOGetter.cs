// Stand-in for DOTween (DG.Tweening.Core): reads the current value a tween starts from.
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
}
