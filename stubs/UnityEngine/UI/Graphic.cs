// Stand-in for the Unity engine: UnityEngine.UI.Graphic and MaskableGraphic (nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        internal Color m_color = Color.white;
        internal Material m_material;

        public virtual Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        public virtual Material material
        {
            // With no material set this gives null, where Unity returns the default UI material.
            get { return m_material; }
            set { m_material = value; }
        }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
