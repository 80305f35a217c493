// Stand-in for spine-unity (Spine.Unity): the renderer of a skeleton; it draws nothing.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        /// <summary>The skin the skeleton wears from when the renderer wakes.</summary>
        public string initialSkinName;
    }
}
