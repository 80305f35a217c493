// Stand-in for the Unity engine: an orthographic Camera looking along +z.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>Only orthographic projection is done.</summary>
        public bool orthographic = true;

        /// <summary>The enabled camera tagged MainCamera, else the first enabled camera, of the scene.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject go in World.SceneObjects())
                {
                    if (!go.activeInHierarchy)
                    {
                        continue;
                    }
                    Camera cam = go.GetComponent<Camera>();
                    if (cam == null || !cam.enabled)
                    {
                        continue;
                    }
                    if (go.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                    if (first == null)
                    {
                        first = cam;
                    }
                }
                return first;
            }
        }

        public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

        /// <summary>Screen pixels to world units; z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float fHalfH = orthographicSize;
            float fHalfW = orthographicSize * aspect;
            float fX = (position.x / Math.Max(1, Screen.width) - 0.5f) * 2f * fHalfW;
            float fY = (position.y / Math.Max(1, Screen.height) - 0.5f) * 2f * fHalfH;
            return transform.position + transform.rotation * new Vector3(fX, fY, position.z);
        }

        /// <summary>World to (0..1, 0..1) across the view; z is the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float fHalfH = orthographicSize;
            float fHalfW = orthographicSize * aspect;
            return new Vector3(v.x / (2f * fHalfW) + 0.5f, v.y / (2f * fHalfH) + 0.5f, v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }
}
