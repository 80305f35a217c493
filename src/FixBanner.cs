/*
 * Makes room at Start for a banner ad, using the height returned by DDJni.GetAdHeight. An element
 * stretched over its whole parent has its bottom or top edge pulled in by that height. Any other
 * element is moved up by that height, and only for a bottom banner.
 */
using UnityEngine;

public class FixBanner : MonoBehaviour
{
    public enum BannerPosition {
        Top = 0, 
        Bottom = 1
    }

	public BannerPosition bannerPosition = BannerPosition.Bottom;//banner位置

	void Start () {
        var rectTrans = gameObject.GetComponent<RectTransform>();
        if(rectTrans == null) return;
        // Anchors from (0,0) to (1,1) mean the element is stretched to its parent, so offsets move
        // single edges rather than the whole element.
        if (rectTrans.anchorMin.Equals(Vector2.zero) && rectTrans.anchorMax.Equals(Vector2.one))
        {
            if(bannerPosition == BannerPosition.Bottom)
            {
                var offsetMin = rectTrans.offsetMin;
				offsetMin.y += DDJni.GetAdHeight();
                rectTrans.offsetMin = offsetMin;
            }else if(bannerPosition == BannerPosition.Top)
            {
                var offsetMax = rectTrans.offsetMax;
				offsetMax.y -= DDJni.GetAdHeight();
                rectTrans.offsetMax = offsetMax;
            }
        }
        else
        {
            if (bannerPosition == BannerPosition.Bottom)
            {
                rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, rectTrans.anchoredPosition.y + DDJni.GetAdHeight());
            }
        }
	}
}
