using UnityEngine;

/// <summary>
/// UI helpers for native views placed over the game.
/// </summary>
public static class SaUI
{
    /// <summary>
    /// The rect's area in screen pixels, origin at the bottom left (as the native B-banner takes
    /// it).
    /// </summary>
    public static Rect ToScreenRect(RectTransform rectTrans)
    {
        Vector3[] corners = new Vector3[4];
        rectTrans.GetWorldCorners(corners);

        Camera cam = null;
        Canvas canvas = rectTrans.GetComponentInParent<Canvas>();
        if (canvas != null)
        {
            canvas = canvas.rootCanvas;
            if (canvas.renderMode != RenderMode.ScreenSpaceOverlay)
            {
                cam = canvas.worldCamera;
            }
        }

        Vector2 min = RectTransformUtility.WorldToScreenPoint(cam, corners[0]);
        Vector2 max = RectTransformUtility.WorldToScreenPoint(cam, corners[2]);
        return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
    }
}
