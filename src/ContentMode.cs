/*
 * Scales a UI element once at Start to fit its parent's rect, using the ratios of parent width to
 * own width and parent height to own height. ScaleToFill uses each ratio on its own axis.
 * ScaleAspectFit uses the smaller ratio on both axes, so the whole element stays inside the
 * parent. ScaleAspectFill uses the larger ratio, so the parent is fully covered. None leaves the
 * scale untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentMode : MonoBehaviour {

	public enum EnumContentMode{
		None,
		ScaleToFill,
		ScaleAspectFit,
		ScaleAspectFill,
	}

	public EnumContentMode contentMode;

	void Start () {
		if(contentMode == EnumContentMode.ScaleToFill){
			float scaleX = transform.parent.GetComponent<RectTransform>().rect.width / transform.GetComponent<RectTransform>().rect.width;
			float scaleY = transform.parent.GetComponent<RectTransform>().rect.height / transform.GetComponent<RectTransform>().rect.height;
			transform.GetComponent<RectTransform>().localScale = new Vector3(scaleX, scaleY, 1);
		}

		if(contentMode == EnumContentMode.ScaleAspectFit){
			float scaleX = transform.parent.GetComponent<RectTransform>().rect.width / transform.GetComponent<RectTransform>().rect.width;
			float scaleY = transform.parent.GetComponent<RectTransform>().rect.height / transform.GetComponent<RectTransform>().rect.height;
			// For example, a parent of 200×100 and a child of 100×100 give ratios 2 and 1, so fit
			// scales by 1 and fill scales by 2.
			transform.GetComponent<RectTransform>().localScale = new Vector3(Mathf.Min(scaleX, scaleY), Mathf.Min(scaleX, scaleY), 1);
		}

		if(contentMode == EnumContentMode.ScaleAspectFill){
			float scaleX = transform.parent.GetComponent<RectTransform>().rect.width / transform.GetComponent<RectTransform>().rect.width;
			float scaleY = transform.parent.GetComponent<RectTransform>().rect.height / transform.GetComponent<RectTransform>().rect.height;
			transform.GetComponent<RectTransform>().localScale = new Vector3(Mathf.Max(scaleX, scaleY), Mathf.Max(scaleX, scaleY), 1);
		}
	}
}
