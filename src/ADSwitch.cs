/*
 * While this object is enabled, a visible banner is passed to DDJni.ShowAD with false, and with
 * true again on disable, using the banner settings captured at enable.
 */
using UnityEngine;

public class ADSwitch : MonoBehaviour {
	private DDBannerData bannerData;

	void OnEnable () {
		bannerData = DDJni.banner;
		if (bannerData.visible) {
			DDJni.ShowAD (false, bannerData.top, bannerData.token, bannerData.tracker);
		}
	}

	void OnDisable(){
		if (bannerData.visible) {
			DDJni.ShowAD (true, bannerData.top, bannerData.token, bannerData.tracker);
		}
	}
}
