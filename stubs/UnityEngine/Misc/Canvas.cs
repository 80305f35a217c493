// Stand-in for the Unity engine: Canvas and CanvasGroup (sorting and the group's interactable flag are kept; nothing is drawn).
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
