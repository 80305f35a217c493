// Stand-in for the Unity engine: Bounds.
namespace UnityEngine
{
    public struct Bounds
    {
        private Vector3 m_vCenter;
        private Vector3 m_vExtents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_vCenter = center;
            m_vExtents = size * 0.5f;
        }

        public Vector3 size { get { return m_vExtents * 2f; } set { m_vExtents = value * 0.5f; } }
        public Vector3 min { get { return m_vCenter - m_vExtents; } }
        public Vector3 max { get { return m_vCenter + m_vExtents; } }

        public bool Intersects(Bounds bounds)
        {
            Vector3 a0 = min;
            Vector3 a1 = max;
            Vector3 b0 = bounds.min;
            Vector3 b1 = bounds.max;
            return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
        }

        public void Encapsulate(Vector3 point)
        {
            Vector3 lo = Vector3.zero;
            Vector3 hi = Vector3.zero;
            Vector3 a0 = min;
            Vector3 a1 = max;
            lo.Set(Mathf.Min(a0.x, point.x), Mathf.Min(a0.y, point.y), Mathf.Min(a0.z, point.z));
            hi.Set(Mathf.Max(a1.x, point.x), Mathf.Max(a1.y, point.y), Mathf.Max(a1.z, point.z));
            m_vCenter = (lo + hi) * 0.5f;
            m_vExtents = (hi - lo) * 0.5f;
        }

        public override string ToString()
        {
            return "Center: " + m_vCenter + ", Extents: " + m_vExtents;
        }
    }
}
