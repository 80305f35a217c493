// Stand-in for the Unity engine: renderers (nothing is drawn; they keep what they would draw).
namespace UnityEngine
{
    public class Renderer : Component
    {
        internal bool m_bEnabled = true;

        public bool enabled
        {
            get { return m_bEnabled; }
            set { m_bEnabled = value; }
        }

        public Material material { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        /// <summary>Enabled, on an active object, and inside the main camera's view.</summary>
        public bool isVisible
        {
            get
            {
                if (!m_bEnabled || !gameObject.IsRunning || !HasSomethingToDraw())
                {
                    return false;
                }
                Camera cam = Camera.main;
                if (cam == null)
                {
                    return false;
                }
                Bounds b = bounds;
                Vector3 vMin = cam.WorldToViewportPoint(b.min);
                Vector3 vMax = cam.WorldToViewportPoint(b.max);
                return vMax.x >= 0f && vMin.x <= 1f && vMax.y >= 0f && vMin.y <= 1f;
            }
        }

        internal virtual bool HasSomethingToDraw() { return true; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        /// <summary>The sprite's box (100 pixels a unit) through the transform.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector2 vSize = sprite == null ? Vector2.zero : sprite.rect.size / 100f;
                Vector3 vScale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(vSize.x * vScale.x), Mathf.Abs(vSize.y * vScale.y), 0f));
            }
        }

        internal override bool HasSomethingToDraw() { return sprite != null; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
        public Color color { get; set; } = Color.white;
    }

    public class ParticleSystem : Component
    {
    }
}
