// Stand-in for DOTween (DG.Tweening): the callback a tween calls when it ends or reaches a point.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
