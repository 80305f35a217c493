// Stand-in for DOTween (DG.Tweening.Core): evaluates an Ease at a point of a tween's time.
using System;

namespace DG.Tweening.Core
{
    internal static class EaseCurve
    {
        private const float BACK_OVERSHOOT = 1.70158f;

        /// <summary>
        /// Maps the elapsed part of a loop (0..1) to the part of the change applied (exactly 0 at the
        /// start and 1 at the end; back and elastic curves go past the ends in between).
        /// </summary>
        public static float Evaluate(Ease ease, float fTime)
        {
            if (fTime <= 0f)
            {
                return 0f;
            }
            if (fTime >= 1f)
            {
                return 1f;
            }
            double t = fTime;
            switch (ease)
            {
                case Ease.Linear:
                    return fTime;
                case Ease.InSine:
                    return (float)(1.0 - Math.Cos(t * Math.PI * 0.5));
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI * 0.5);
                case Ease.InOutSine:
                    return (float)(-(Math.Cos(Math.PI * t) - 1.0) * 0.5);
                case Ease.InCirc:
                    return (float)(1.0 - Math.Sqrt(1.0 - t * t));
                case Ease.InBack:
                    return (float)(t * t * ((BACK_OVERSHOOT + 1.0) * t - BACK_OVERSHOOT));
                case Ease.OutBack:
                    {
                        double u = t - 1.0;
                        return (float)(u * u * ((BACK_OVERSHOOT + 1.0) * u + BACK_OVERSHOOT) + 1.0);
                    }
                case Ease.OutElastic:
                    {
                        // Period of 0.3 of the tween, amplitude 1.
                        const double fPeriod = 0.3;
                        return (float)(Math.Pow(2.0, -10.0 * t) * Math.Sin((t - fPeriod / 4.0) * (2.0 * Math.PI) / fPeriod) + 1.0);
                    }
                case Ease.OutQuad:
                default:
                    return (float)(t * (2.0 - t));
            }
        }
    }
}
