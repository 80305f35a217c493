// Stand-in for spine-unity (Spine.Unity): a skeleton renderer that plays animations through its AnimationState.
namespace Spine.Unity
{
    public class SkeletonAnimation : SkeletonRenderer
    {
        [System.NonSerialized] public Spine.AnimationState state = new Spine.AnimationState();
    }
}
