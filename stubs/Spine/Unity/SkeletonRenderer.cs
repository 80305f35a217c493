// Stand-in for spine-unity (Spine.Unity): the renderer of a skeleton; it keeps the skeleton and its skin, and draws nothing.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        /// <summary>The skin the skeleton wears from when the renderer wakes.</summary>
        public string initialSkinName;

        [System.NonSerialized] private Spine.Skeleton m_skeleton;

        public Spine.Skeleton Skeleton
        {
            get { return m_skeleton; }
        }

        public virtual void Awake()
        {
            Initialize();
        }

        protected virtual void Initialize()
        {
            m_skeleton = new Spine.Skeleton();
            m_skeleton.SetSkin(initialSkinName);
        }
    }
}
