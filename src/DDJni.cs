/*
 * Static bridge from game code to the Android native layer, where most methods pass their
 * arguments unchanged to the matching DDJni_Android call. A few methods add logic on the C# side:
 * no-ads checks that suppress or short-circuit ad calls, the recorded banner state, the
 * isPausedByApp flag set before native flows, joining product ids into one string, scaling the ad
 * height, and a random choice between two interstitial kinds. IsIAPNoAD combines the native
 * purchase state with an optional delegate, and CacheStartInterstitial, ShowInterstitial,
 * CacheInterstitial, ShowStickee and CacheStickee consult it before calling native code. The
 * tablet, notch and safe-area queries return fixed values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DDJni
{
	/// <summary>
	/// Last values passed to the four-argument ShowAD; the overload with a banner duration does not
	/// update it.
	/// </summary>
	static public DDBannerData banner;
    /// <summary>
    /// Set to true by ShowInterstritialOnly, Startpurchase, StartSubscription and Restore just
    /// before they call native code; nothing in this class sets it back to false.
    /// </summary>
    static public bool isPausedByApp = false;
    /// <summary>
    /// Optional extra source for IsIAPNoAD; when null, only the native answer counts.
    /// </summary>
    static public NoAdDelegate delegateCheckNoAd;

    /// <summary>
    /// A request to show becomes a hide when Platform.IsNoADs() is true; the recorded banner state
    /// and the native call both get the adjusted value, so banner.visible matches what native code
    /// was asked to do.
    /// </summary>
    static public void ShowAD(bool show, bool top, string token, int tracker = 0)
    {
        if (show && Platform.IsNoADs())
        {
            show = false;
        }

        banner.visible = show;
        banner.top = top;
        banner.token = token;
        banner.tracker = tracker;
        DDJni_Android.ShowAD (show, top, tracker, token);
    }

    /// <summary>
    /// Same no-ads adjustment as the other overload, passing the duration and both tokens through
    /// to native code.
    /// </summary>
    static public void ShowAD(float hBannerDuration, bool show, bool top, int tracker, string nToken, string hToken) {
        if (show && Platform.IsNoADs())
        {
            show = false;
        }

        DDJni_Android.ShowAD(hBannerDuration, show, top, tracker, nToken, hToken);
    }

    static public float GetAdHeight()
    {
		// The native height is multiplied by the UI scale factor, so 100 at a factor of 0.5 gives
		// 50.
		return DDJni_Android.GetAdHeight () * Utils.GetUIScaleFactor();
    }
    
	static public bool IsInterstritialReady()
	{
        return DDJni_Android.IsInterstritialReady();
	}

    static public bool IsInterstritialOnlyReady()
    {
		return DDJni_Android.IsInterstritialOnlyReady();
    }

    static public bool IsRewardedInterstritialOnlyReady() {
        return DDJni_Android.IsRewardedInterstritialOnlyReady();
    }

    static public void CacheInterstritialOnly()
    {
		DDJni_Android.CacheInterstritialOnly();
    }

    static public void CacheRewardedInterstritialOnly() {
        DDJni_Android.CacheRewardedInterstritialOnly();
    }

	static public void ShowInterstritial(string token)
    {
		DDJni_Android.ShowInterstritial(token);
    }

    static public void ShowInterstritialOnly(string token)
    {
        isPausedByApp = true;
		DDJni_Android.ShowInterstritialOnly(token);
    }

    static public void ShowRewardedInterstritialOnly(string token) {
        DDJni_Android.ShowRewardedInterstritialOnly(token);
    }

	//cb only
	static public bool IsCBVideoReady()
	{
        return DDJni_Android.IsCBVideoReady();
	}

    static public void ShowCBVideo(string videoToken, string intersititalToken)
	{
		DDJni_Android.ShowCBVideo(videoToken, intersititalToken);
	}

    static public bool HasCBInterstitial()
    {
        return DDJni_Android.HasCBInterstitial();
    }

    static public void CacheCBInterstritial()
    {
        DDJni_Android.CacheCBInterstritial();
    }

    static public void LoadChartBoost(string token)
    {
        DDJni_Android.LoadChartBoost(token);
    }

	static public void GotoRateApp()
	{
		DDJni_Android.GotoRateApp ();
	}

    static public void QueryNotificationSetting()
    {
        DDJni_Android.QueryNotificationSetting();
    }

    static public void DoNotificationAuthorization()
    {
		DDJni_Android.DoNotificationAuthorization();
    }

    static public void SetNotification(string body, string title, int seconds, int nid)
    {
        DDJni_Android.SetNotification(body, title, seconds, nid);
    }

    static public void CancelNotification(int nid)
    {
        DDJni_Android.CancelNotification(nid);
    }


	static public bool HasChartboostOnly()
	{
        return DDJni_Android.HasChartboostOnly();
	}

	static public void ShowChartboostOnly(string token)
	{
		DDJni_Android.ShowChartboostOnly(token);
	}

    /// <summary>
    /// With no-ads active, the native ad is skipped and startInterstitialDidClose is called at once
    /// with the same token, so code waiting for the close callback still runs.
    /// </summary>
    static public void ShowStartInterstitial(string token = "")
    {
        if (!Platform.IsNoADs())
        {
            DDJni_Android.ShowStartInterstitial(token);
        }
        else
        {
            Platform.UnityMessenger.startInterstitialDidClose(token);
        }
    }

	static public void CacheStartInterstitial()
	{
		if(!IsIAPNoAD()){
			DDJni_Android.CacheStartInterstitial();
		}
	}

    static public bool HasFendetecInterstitialOnly()
    {
        return DDJni_Android.HasFendetecInterstitialOnly();
    }

    static public void ShowFendetecInterstitialOnly()
    {
        DDJni_Android.ShowFendetecInterstitialOnly();
    }


    static public bool HasInterstitial()
    {
        return DDJni_Android.HasInterstitial();
    }

	static public void ShowInterstitial(string token)
	{
		if(!IsIAPNoAD()){
        	DDJni_Android.ShowInterstitial(token);
		}
    }

    static public void CacheInterstitial()
    {
		if(!IsIAPNoAD()){
        	DDJni_Android.CacheInterstitial();
		}
    }

    static public void ShowStickee(FendetecGameShowStickeePosition position, string token)
    {
		if(!IsIAPNoAD()){
        	DDJni_Android.ShowStickee(position, token);
		}
    }

    static public void CacheStickee()
    {
		if(!IsIAPNoAD()){
        	DDJni_Android.CacheStickee();
		}
    }

    static public void HideStickee()
    {
        DDJni_Android.HideStickee();
    }

    static public bool HasMore()
    {
		return DDJni_Android.HasMore ();
    }

    static public void ShowMore(string token)
    {
        DDJni_Android.ShowMore(token);
    }

    static public void CacheMore()
    {
        DDJni_Android.CacheMore();
    }

    static public void OnBackPressed()
    {
        DDJni_Android.OnBackPressed();
    }
    
    //charging
    static public bool IsChargingBoostOpen()
    {
        return DDJni_Android.IsChargingBoostOpen();
    }

	static public void ShowChargingBoostAlert ()
	{
		DDJni_Android.ShowChargingBoostAlert ();
	}

    static public void OpenChargingBoostDirectly()
    {
        DDJni_Android.OpenChargingBoostDirectly();
    }

    //iap
    static public bool IsIAPNoAD()
    {
		// The delegate is invoked only when the native check returns false, and a null delegate
		// counts as not purchased.
		return DDJni_Android.IsIAPNoAD() || (delegateCheckNoAd != null && delegateCheckNoAd());
    }

    static public bool IsIAPSupported()
    {
        return DDJni_Android.IsIAPSupported();
    }

    static public bool IsSubscriptionInited()
    {
        return DDJni_Android.IsSubscriptionInited();
    }

    static public void Startpurchase(string pid)
    {
        isPausedByApp = true;
        DDJni_Android.Startpurchase(pid);
    }

    static public void StartSubscription(string pid)
    {
        isPausedByApp = true;
        DDJni_Android.StartSubscription(pid);
    }

    static public void Restore()
    {
        isPausedByApp = true;
		DDJni_Android.Restore ();
    }

    /// <summary>
    /// Joins ids with '|' and no trailing separator: ["a","b","c"] becomes "a|b|c", a single id
    /// stays as is, and an empty list sends an empty string.
    /// </summary>
    static public void ValidateIAPIds(List<string> ids)
    {
        string strIds = string.Empty;
        for (int i = 0; i != ids.Count; ++i)
        {
            strIds += ids[i];
            if (i < ids.Count - 1)
            {
                strIds += "|";
            }
        }

        DDJni_Android.ValidateIAPIds(strIds);
    }

    static public string GetSubscriptions()
    {
		return DDJni_Android.GetSubscriptions();
    }

    static public void LogEvent(string eventId)
    {
		DDJni_Android.LogEvent(eventId);
    }

    static public bool HasTapjoyRewards()
    {
        return DDJni_Android.HasTapjoyRewards();
    }

    static public void CacheTapjoyRewards()
    {
        DDJni_Android.CacheTapjoyRewards();
    }

    static public void ShowTapjoyRewards()
    {
        DDJni_Android.ShowTapjoyRewards();
    }

    static public void EnableTapjoyRewards(bool enabled)
    {
        DDJni_Android.EnableTapjoyRewards(enabled);
    }

    static public void TapjoyActionComplete(string actionId)
    {
        DDJni_Android.TapjoyActionComplete(actionId);
    }

    //alert
    static public void ShowSystemAlert (string title, string message, string ok)
    {
        DDJni_Android.ShowSystemAlert(title, message, ok);
    }

    /// <summary>
    /// tag and others are forwarded in swapped order, so the native call receives others before
    /// tag.
    /// </summary>
    static public void ShowSystemAlert(string title, string message, string cancel, string tag, string others = "")
    {
        DDJni_Android.ShowSystemAlert(title, message, cancel, others, tag);
    }

    static public string GetAppVersion()
    {
        return DDJni_Android.GetAppVersion();
    }

    static public string GetAppId()
    {
        return DDJni_Android.GetAppId();
    }

    static public string GetDeviceId()
    {
        return DDJni_Android.GetDeviceId();
    }

    static public string GetCountryCode()
    {
        return DDJni_Android.GetCountryCode();
    }

    static public string GetLanguageCode()
    {
        return DDJni_Android.GetLanguageCode();
    }

    static public void ShowProgress(string message)
    {
        DDJni_Android.ShowProgress(message);
    }

    static public void DismissProgress()
    {
        DDJni_Android.DismissProgress();
    }

    /// <summary>
    /// Always returns false; IsIphoneX does the same.
    /// </summary>
    static public bool IsIpad()
    {
        return false;
    }

    static public bool IsIphoneX()
    {
        return false;
    }

    /// <summary>
    /// Returns an empty Rect whatever scaled is.
    /// </summary>
    static public Rect GetSafetyArea(bool scaled = true)
    {
        return new Rect();
    }

    static public void ShowInterstritialAuto(string cbToken, string interToken)
    {
        float cbRate = SaAppConfig.GetCBInterstitialRate();
        // A rate of 0 turns off the first kind entirely; otherwise a cached one is requested when
        // none is ready.
        bool showCb = !Mathf.Approximately(cbRate, 0f);

        if (showCb && !HasCBInterstitial())
        {
            CacheCBInterstritial();
        }

        // A random v in [0,1] picks the first kind when v is at most cbRate; with rate 0.3, v 0.2
        // calls LoadChartBoost if HasCBInterstitial reports one ready. When it is not picked or
        // not ready, ShowInterstritialOnly runs unless cbRate is 1, in which case nothing is
        // shown.
        float v = UnityEngine.Random.Range(0f, 1f);
        bool willShowCb = showCb && (v < cbRate || Mathf.Approximately(v, cbRate));
        if (willShowCb && HasCBInterstitial())
        {
            LoadChartBoost(cbToken);
        }
        else if (!Mathf.Approximately(cbRate, 1f))
        {
            ShowInterstritialOnly(interToken);
        }
    }

	//app tools
	static public void ShowPrivacyPolicy ()
	{
		DDJni_Android.ShowPrivacyPolicy ();
	}
    

    static public void ShowLoadingIndicator()
    {
        DDJni_Android.ShowLoadingIndicator();
    }

    static public void HideLoadingIndicator()
    {
        DDJni_Android.HideLoadingIndicator();
    }

    static public bool IsTimeAvailable()
    {
        return DDJni_Android.IsTimeAvailable();
    }

    static public double GetServerTime()
    {
        return DDJni_Android.GetServerTime();
    }

    static public void SetInnerNativeTokens(string exitToken, string pauseToken)
    {
        DDJni_Android.SetInnerNativeTokens(exitToken, pauseToken);
    }
    static public void SetPauseInterstitialToken(string pauseToken)
    {
        DDJni_Android.SetPauseInterstitialToken(pauseToken);
    }
    static public void SetWillShowPauseInterstitial(bool bShow)
    {
        DDJni_Android.SetWillShowPauseInterstitial(bShow);
    }
    static public void SetStartupInterstitialToken(string token)
    {
        DDJni_Android.SetStartupInterstitialToken(token);
    }
    static public void SetWillShowStartupInterstitial(bool bShow)
    {
        DDJni_Android.SetWillShowStartupInterstitial(bShow);
    }

    /// <summary>
    /// Signature for delegateCheckNoAd; returning true makes IsIAPNoAD report true.
    /// </summary>
    public delegate bool NoAdDelegate();

    /// <summary>
    /// Has an empty body, as does CacheAppStore.
    /// </summary>
    static public void DoInitSdk()
    {    }


    static public bool IsAppInstalled(string bundleId)
    {
        return DDJni_Android.IsAppInstalled(bundleId);
    }

    static public void CacheAppStore(string appId)
    {
    }

    static public void GotoAppStore(string appId)
    {
        DDJni_Android.GotoAppStore(appId);
    }

    static public bool IsTestOn(string key)
    {
        return DDJni_Android.IsTestOn(key);
    }
}
