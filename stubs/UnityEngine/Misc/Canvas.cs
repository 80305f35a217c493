// Stand-in for the Unity engine: Canvas and CanvasGroup (sorting and the group's interactable flag are kept; a canvas seen through a camera is placed to fill its view; nothing is drawn).
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera { get; set; }

        /// <summary>How far in front of its camera a Screen Space - Camera canvas stands (the engine's default).</summary>
        private const float kPlaneDistance = 100f;

        /// <summary>
        /// A root canvas seen through a camera fills the camera's view: it faces the camera, as large
        /// as the screen, one unit to a screen pixel.
        /// </summary>
        internal override void EngineOnEnable()
        {
            if (renderMode != RenderMode.ScreenSpaceCamera || worldCamera == null || transform.parent != null)
            {
                return;
            }
            RectTransform rt = (RectTransform)transform;
            Transform tfCamera = worldCamera.transform;
            float fScale = 2f * worldCamera.orthographicSize / Screen.height;
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            rt.localScale = new Vector3(fScale, fScale, fScale);
            rt.rotation = tfCamera.rotation;
            rt.position = tfCamera.position + tfCamera.forward * kPlaneDistance;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public static class RectTransformUtility
    {
        /// <summary>World to screen pixels: through the camera, or as they are for an overlay (no camera).</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            Vector3 v = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(v.x, v.y);
        }

        /// <summary>The screen point on the plane of the rect: pixels for an overlay (no camera), else through the camera.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            float fZ = rect.position.z;
            if (cam == null)
            {
                worldPoint = new Vector3(screenPoint.x, screenPoint.y, fZ);
                return true;
            }
            Vector3 v = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            worldPoint = new Vector3(v.x, v.y, fZ);
            return true;
        }
    }
}
