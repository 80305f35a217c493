// Stand-in for spine-unity (Spine.Unity): a skeleton renderer that plays animations through its AnimationState.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : SkeletonRenderer
    {
        [System.NonSerialized] public Spine.AnimationState state;

        /// <summary>The name of the animation playing on track 0, or null.</summary>
        public string AnimationName
        {
            get
            {
                Spine.TrackEntry entry = state != null ? state.GetCurrent(0) : null;
                return entry != null ? entry.Animation.Name : null;
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
            state = new Spine.AnimationState();
        }

        void Update()
        {
            if (state != null)
            {
                state.Update(Time.deltaTime);
            }
        }
    }
}
