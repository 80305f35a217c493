// Stand-in for the Unity engine: UnityEngine.UI.Selectable (interactable, also through parent CanvasGroups).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Interactable if its own flag is set and no enabled CanvasGroup above disallows it; unlike
    /// Unity, ignoreParentGroups never stops the walk.
    /// </summary>
    public class Selectable : UIBehaviour
    {
        internal bool m_bInteractable = true;
        internal Graphic m_targetGraphic;

        public bool interactable
        {
            get { return m_bInteractable; }
            set { m_bInteractable = value; }
        }

        public Graphic targetGraphic
        {
            get { return m_targetGraphic; }
            set { m_targetGraphic = value; }
        }

        public Image image
        {
            get { return m_targetGraphic as Image; }
            set { m_targetGraphic = value; }
        }

        /// <summary>Interactable itself, and every enabled CanvasGroup above it lets it.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_bInteractable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
