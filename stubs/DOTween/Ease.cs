// Stand-in for DOTween (DG.Tweening): the easing curves the scripts ask for (OutQuad is the default).
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        OutQuad,
        InCirc,
        InBack,
        OutBack,
        OutElastic,
    }
}
