using UnityEngine;

/// <summary>
/// UI helpers for native views placed over the game.
/// </summary>
public static class SaUI
{
    /// <summary>
    /// The rect's area in screen pixels, origin at the bottom left (as the native B-banner takes
    /// it). The UI is seen through the main camera, as elsewhere in the game (TimePicker).
    /// </summary>
    public static Rect ToScreenRect(RectTransform rectTrans)
    {
        Vector3[] corners = new Vector3[4];
        rectTrans.GetWorldCorners(corners);

        Vector3 min = corners[0];
        Vector3 max = corners[2];
        Camera cam = Camera.main;
        if (cam != null)
        {
            min = cam.WorldToScreenPoint(min);
            max = cam.WorldToScreenPoint(max);
        }
        return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
    }
}
