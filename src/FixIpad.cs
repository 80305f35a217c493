/*
 * At Start, on devices where Utils.IsIpad returns true, sets this element's anchored position to
 * the value given in the inspector.
 */
using UnityEngine;

public class FixIpad : MonoBehaviour {
    public Vector2 anchoredPosition;

	void Start () {
        if(Utils.IsIpad())
        {
            var rect = GetComponent<RectTransform>();
            if(null != rect) {
                rect.anchoredPosition = anchoredPosition;
            }
        }
	}
}
