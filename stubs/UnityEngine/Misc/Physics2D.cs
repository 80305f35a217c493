// Stand-in for the Unity engine: 2D colliders and Physics2D queries against their world bounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        /// <summary>The world-space box of the collider.</summary>
        public virtual Bounds bounds
        {
            // A bare Collider2D is a zero-size point here, so a ray must pass exactly through it
            // to hit it; Unity's bounds follow the collider's real shape.
            get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        /// <summary>The box (size around offset) through the transform chain; the axis-aligned box of its corners.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector2 vHalf = size * 0.5f;
                // A rotated box is tested as the axis-aligned box around its four corners, which
                // can be larger than the box itself; Unity tests the rotated shape.
                Bounds b = new Bounds(transform.TransformPoint(offset), Vector3.zero);
                for (int i = 0; i < 4; i++)
                {
                    Vector2 vCorner = offset + new Vector2((i & 1) == 0 ? -vHalf.x : vHalf.x, (i & 2) == 0 ? -vHalf.y : vHalf.y);
                    b.Encapsulate(transform.TransformPoint(vCorner));
                }
                Vector3 vSize = b.size;
                vSize.z = 0f;
                b.size = vSize;
                return b;
            }
        }
    }

    public class Collider : Component
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        /// <summary>Enabled colliders of running objects, nearest to the camera (smallest z) first.</summary>
        private static List<Collider2D> Colliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject go in World.SceneObjects())
            {
                if (!go.IsRunning)
                {
                    continue;
                }
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                {
                    if (c.enabled)
                    {
                        list.Add(c);
                    }
                }
            }
            // Nearest first; among equals the later one (drawn over the earlier) first.
            List<KeyValuePair<float, int>> listKeys = new List<KeyValuePair<float, int>>();
            for (int i = 0; i < list.Count; i++)
            {
                listKeys.Add(new KeyValuePair<float, int>(list[i].transform.position.z, i));
            }
            listKeys.Sort((a, b) => a.Key != b.Key ? a.Key.CompareTo(b.Key) : b.Value.CompareTo(a.Value));
            return listKeys.ConvertAll(k => list[k.Value]);
        }

        /// <summary>The first collider hit along the ray; a zero direction tests the point itself.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            // Layers play no part: every enabled collider of a running object is tested, whereas
            // Unity's Raycast by default skips the Ignore Raycast layer.
            RaycastHit2D best = new RaycastHit2D();
            float fBest = float.PositiveInfinity;
            Vector2 vDir = direction.normalized;
            foreach (Collider2D c in Colliders())
            {
                float fHit;
                if (!HitDistance(c.bounds, origin, vDir, out fHit) || fHit > distance || fHit >= fBest)
                {
                    continue;
                }
                fBest = fHit;
                best.collider = c;
                best.distance = fHit;
                best.point = origin + vDir * fHit;
            }
            return best;
        }

        /// <summary>Slab test of a ray against a 2D box.</summary>
        private static bool HitDistance(Bounds b, Vector2 origin, Vector2 dir, out float fHit)
        {
            float fMin = 0f;
            float fMax = float.PositiveInfinity;
            fHit = 0f;
            for (int i = 0; i < 2; i++)
            {
                float lo = b.min[i];
                float hi = b.max[i];
                if (Mathf.Abs(dir[i]) < 1E-09f)
                {
                    if (origin[i] < lo || origin[i] > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - origin[i]) / dir[i];
                float t2 = (hi - origin[i]) / dir[i];
                fMin = Mathf.Max(fMin, Mathf.Min(t1, t2));
                fMax = Mathf.Min(fMax, Mathf.Max(t1, t2));
                if (fMin > fMax)
                {
                    return false;
                }
            }
            fHit = fMin;
            return true;
        }
    }
}
