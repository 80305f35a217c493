// Stand-in for the Spine runtime (Spine): the animation state of a skeleton (nothing is drawn).
namespace Spine
{
    public class AnimationState
    {
        /// <summary>
        /// Queues the animation after the track's last entry in Spine. Here no skeleton data is
        /// loaded and nothing is drawn, so there is nothing to play and nothing is kept.
        /// </summary>
        public void AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
        }
    }
}
