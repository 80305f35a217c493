// Stand-in for DOTween (DG.Tweening): control calls on a tween that is playing.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>Stops the tween for good; with complete it first jumps to its end and calls OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t.m_sequenceParent == null)
            {
                t.KillTween(complete);
            }
        }

        /// <summary>Plays the tween forwards: tweens play as soon as they are made, so there is nothing more to do.</summary>
        public static void PlayForward(this Tween t)
        {
        }
    }
}
