/*
 * Forwards game calls to static methods on Java classes of the Android app through Unity's
 * AndroidJavaClass bridge. The class holds no state of its own. Each call builds a class proxy
 * from one of three class paths and invokes a Java static method by its exact string name, passing
 * the arguments in order. A generic type argument sets the type of any return value, and the proxy
 * is disposed when the using block ends. One method instead reaches the running activity through
 * UnityPlayer and calls an instance method on it. Nothing is cached, so every query crosses into
 * Java again.
 */
using UnityEngine;

using CurrentActivity = UnityEngine.AndroidJavaClass;

public class DDJni_Android {
	/// <summary>
	/// Fully qualified Java class name, with dots, that receives most of the calls below. It must
	/// match the Java package exactly, or calls through it fail at run time.
	/// </summary>
	private const string javaClassPath = "com.cocos2d.fendetec.template.DDJni";
    /// <summary>
    /// Class path used only by the purchase, restore, validate and subscription group of methods
    /// further down.
    /// </summary>
    private const string iapClassPath = "com.cocos2d.fendetec.template.UnityIap";
    /// <summary>
    /// Class path used only by IsTimeAvailable and GetServerTime.
    /// </summary>
    private const string fendetecGameShowClassPath = "com.mivorio.diguogameshow.FendetecGameShow";

    /// <summary>
    /// The bridge builds the Java signature from the C# argument types, here (boolean, boolean,
    /// int, String). Changing a type, such as int to long, makes the lookup target a different Java
    /// method.
    /// </summary>
    public static void ShowAD(bool show, bool top, int tracker, string token)
    {
        // The using block frees the JNI class reference right after the call. Each call therefore
        // does a fresh class lookup but holds no long-lived reference.
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("showAD", show, top, tracker, token);
		}
    }

    /// <summary>
    /// Shares its C# name with the overload above but binds to a different Java method, showBanner.
    /// The float must stay first and the two token strings must stay in this order to match its
    /// signature.
    /// </summary>
    public static void ShowAD(float hBannerTime, bool show, bool top, int tracker, string nToken, string hToken)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("showBanner", hBannerTime, show, top, tracker, nToken, hToken);
		}
    }

    public static float GetAdHeight()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			// CallStatic<float> asks for a Java float return, so the Java method has to return
			// float and not double or int for the lookup to match.
			return pluginClass.CallStatic<float> ("getAdHeight");
		}
    }

    public static bool IsInterstritialReady()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			return pluginClass.CallStatic<bool> ("isInterstritialReady");
		}
    }

    public static bool IsInterstritialOnlyReady()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			return pluginClass.CallStatic<bool> ("isInterstritialOnlyReady");
		}
    }

    public static bool IsRewardedInterstritialOnlyReady()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			return pluginClass.CallStatic<bool> ("isRewardedInterstritialOnlyReady");
		}
    }

    public static void CacheInterstritialOnly()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("cacheInterstritialOnly");
		}
    }

    public static void CacheRewardedInterstritialOnly()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("cacheRewardedInterstritialOnly");
		}
    }

    public static void ShowInterstritial(string token)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("showInterstritial", token);
		}
    }

    public static void ShowInterstritialOnly(string token)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("showInterstritialOnly", token);
		}
    }

    public static void ShowRewardedInterstritialOnly(string token)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("showRewardedInterstritialOnly", token);
		}
    }

    public static bool HasCBInterstitial()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			return pluginClass.CallStatic<bool> ("hasCBInterstitial");
		}
    }

    public static void CacheCBInterstritial()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("cacheCBInterstritial");
		}
    }

    public static void LoadChartBoost(string token)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("loadChartBoost", token);
		}
    }

    public static void GotoRateApp()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("gotoRateApp");
		}
    }
    
    public static bool IsChargingBoostOpen()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			return pluginClass.CallStatic<bool> ("isChargingBoostOpen");
		}
    }

    public static void ShowChargingBoostAlert()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("showChargingBoostAlert");
		}
    }

    public static void OpenChargingBoostDirectly()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("openChargingBoostDirectly");
		}
    }

    public static void QueryNotificationSetting() { }
    public static void DoNotificationAuthorization() { }
    
    /// <summary>
    /// Maps to Java (String, String, int, int) in this order. Swapping body and title still
    /// compiles but sends each value into the other's slot.
    /// </summary>
    public static void SetNotification(string body, string title, int seconds, int nid)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("setNotificationNew", body, title, seconds, nid);
		}
    }

    public static void CancelNotification(int nid)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("cancelNotificationNew", nid);
		}
    }

    public static void CancelAllNotification()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("cancelAllNotificationNew");
		}
    }

    /// <summary>
    /// Unlike the other members, this works on the running activity. It reads UnityPlayer's static
    /// currentActivity field and calls the instance method onBackPressed on that object.
    /// </summary>
    public static void OnBackPressed()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            // Nested using blocks dispose both wrappers. Disposing a wrapper releases only the JNI
            // reference, not the activity itself.
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                currentActivity.Call("onBackPressed");
            }
        }
    }

    public static string GetAppVersion()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			return pluginClass.CallStatic<string> ("getAppVersion");
		}
    }

    public static string GetAppId()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			// The C# name ends in Id but the Java name ends in ID. Method lookup is
			// case-sensitive, so the string must keep the Java casing.
			return pluginClass.CallStatic<string> ("getAppID");
		}
    }

    public static string GetDeviceId()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			return pluginClass.CallStatic<string> ("getDeviceId");
		}
    }

    public static string GetCountryCode()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			return pluginClass.CallStatic<string> ("getCountryCode");
		}
    }

    public static string GetLanguageCode()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			return pluginClass.CallStatic<string> ("getLanguageCode");
		}
    }

    public static void ShowStartInterstitial(string token)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("showStartInterstitial", token);
		}
    }

    public static void CacheStartInterstitial()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("cacheStartInterstitial");
		}
    }

    public static bool HasInterstitial()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			return pluginClass.CallStatic<bool> ("hasInterstitial");
		}
    }

    public static void ShowInterstitial(string token)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("showInterstitial", token);
		}
    }

    public static void CacheInterstitial()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("cacheInterstitial");
		}
    }

    /// <summary>
    /// The enum is cast to int before the call, because the Java side receives the raw numeric
    /// value. Reordering or renumbering FendetecGameShowStickeePosition changes what Java gets.
    /// </summary>
    public static void ShowStickee(FendetecGameShowStickeePosition position, string token)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("showStickee", (int)position, token);
		}
    }

    public static void CacheStickee()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("cacheStickee");
		}
    }

    public static void HideStickee()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("hideStickee");
		}
    }

    public static bool HasMore()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			return pluginClass.CallStatic<bool> ("hasMore");
		}
    }

    public static void ShowMore(string token)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("showMore", token);
		}
    }

    public static void CacheMore()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("cacheMore");
		}
    }

    /// <summary>
    /// From here through GetSubscriptions, calls go to the purchase class path rather than the main
    /// one.
    /// </summary>
    public static bool IsIAPNoAD()
    {
        using (var pluginClass = new CurrentActivity(iapClassPath)) {
			return pluginClass.CallStatic<bool> ("isIAPNoAD");
		}
    }

    public static bool IsIAPSupported()
    {
        using (var pluginClass = new CurrentActivity(iapClassPath)) {
			return pluginClass.CallStatic<bool> ("isIAPSupported");
		}
    }

    public static bool IsSubscriptionInited()
    {
        using (var pluginClass = new CurrentActivity(iapClassPath)) {
			return pluginClass.CallStatic<bool> ("isSubscriptionInited");
		}
    }

    /// <summary>
    /// Only the string "purchase" binds to Java, so the C# method name can differ from it freely.
    /// </summary>
    public static void Startpurchase(string pid)
    {
        using (var pluginClass = new CurrentActivity(iapClassPath)) {
			pluginClass.CallStatic ("purchase", pid);
		}
    }

    public static void StartSubscription(string pid)
    {
        using (var pluginClass = new CurrentActivity(iapClassPath)) {
			pluginClass.CallStatic ("subscription", pid);
		}
    }

    public static void Restore()
    {
        using (var pluginClass = new CurrentActivity(iapClassPath)) {
			pluginClass.CallStatic ("restore");
		}
    }

    /// <summary>
    /// All ids travel in one string. How they are separated inside it is decided by the Java method
    /// validate.
    /// </summary>
    public static void ValidateIAPIds(string pids)
    {
        using (var pluginClass = new CurrentActivity(iapClassPath)) {
			pluginClass.CallStatic ("validate", pids);
		}
    }

    /// <summary>
    /// The Java string is returned as is, and any parsing of its format is left to callers.
    /// </summary>
    public static string GetSubscriptions()
    {
        using (var pluginClass = new CurrentActivity(iapClassPath)) {
			return pluginClass.CallStatic<string> ("getSubscriptions");
		}
    }

    // track event
    public static void LogEvent(string eventId)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("logEvent", eventId);
		}
    }
    
    // Tapjoy
    public static bool HasTapjoyRewards()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			return pluginClass.CallStatic<bool> ("hasTapjoyRewards");
		}
    }
    
    public static void CacheTapjoyRewards()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("cacheTapjoyRewards");
		}
    }
    
    public static void ShowTapjoyRewards()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("showTapjoyRewards");
		}
    }
    
    /// <summary>
    /// Takes a flag but makes no Java call, unlike its neighbours in this group.
    /// </summary>
    public static void EnableTapjoyRewards(bool enabled)
    {
    }
    
    public static void TapjoyActionComplete(string actionId)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("tapjoyActionComplete", actionId);
		}
    }

    // System Alert
    public static void ShowSystemAlert(string title, string message, string ok)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("showSystemAlert", title, message, ok);
		}
    }
    
    /// <summary>
    /// This five-argument overload binds to showSystemAlertV2, a separate Java method from the
    /// three-argument showSystemAlert. The button labels and tag must stay in this order.
    /// </summary>
    public static void ShowSystemAlert(string title, string message, string cancel, string others, string tag)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("showSystemAlertV2", title, message, cancel, others, tag);
		}
    }

    public static void ShowProgress(string message)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("showProgress", message);
		}
    }

    public static void DismissProgress()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("dismissProgress");
		}
    }

    public static void ShowPrivacyPolicy()
    {

        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("showPrivacyPolicy");
		}
    }

    public static void ShowLoadingIndicator()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("showLoadingIndicator");
		}
    }
    public static void HideLoadingIndicator()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("hideLoadingIndicator");
		}
    }

    /// <summary>
    /// Time queries go to the FendetecGameShow class, which is separate from DDJni. Check
    /// IsTimeAvailable before reading GetServerTime.
    /// </summary>
    public static bool IsTimeAvailable()
    {
        // Uses the third class path, so the Java class it names must be present in the app for
        // this call to resolve.
        using (var pluginClass = new CurrentActivity(fendetecGameShowClassPath)) {
			return pluginClass.CallStatic<bool> ("isTimeAvailable");
		}
    }
    
    /// <summary>
    /// CallStatic&lt;double&gt; needs a Java double return, and the unit of the value is whatever
    /// the Java method uses.
    /// </summary>
    public static double GetServerTime()
    {
        using (var pluginClass = new CurrentActivity(fendetecGameShowClassPath)) {
			return pluginClass.CallStatic<double> ("getServerTime");
		}
    }

    /// <summary>
    /// The C# and Java names differ here: the Java method is isRewardedVideoReady.
    /// </summary>
    public static bool IsCBVideoReady()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			return pluginClass.CallStatic<bool> ("isRewardedVideoReady");
		}
    }
    
    /// <summary>
    /// Both tokens go to showRewardedVideo in this order, the video token first and the
    /// interstitial token second.
    /// </summary>
    public static void ShowCBVideo(string videoToken, string interstitialToken)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("showRewardedVideo", videoToken, interstitialToken);
		}
    }

    public static bool HasChartboostOnly()
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			return pluginClass.CallStatic<bool> ("hasChartboostOnly");
		}
    }
    
    public static void ShowChartboostOnly(string token)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("showChartboostOnly", token);
		}
    }
    
    public static bool HasFendetecInterstitialOnly()
    {
		using (var pluginClass = new CurrentActivity(javaClassPath)) {
			return pluginClass.CallStatic<bool> ("hasFendetecInterstitialOnly");
		}
     }

    public static void ShowFendetecInterstitialOnly()
    {
		using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("showFendetecInterstitialOnly");
		}
    }

    /// <summary>
    /// Both tokens are sent in one call, so updating one of them means passing the other again as
    /// well.
    /// </summary>
    public static void SetInnerNativeTokens(string exitToken, string pauseToken)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("setInnerNativeTokens", exitToken, pauseToken);
		}
    }

    public static void SetPauseInterstitialToken(string pauseToken)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("setPauseInterstitialToken", pauseToken);
		}
    }

    /// <summary>
    /// Sets a flag on the Java side only. No copy is kept in C#, so the current value cannot be
    /// read back from this class.
    /// </summary>
    public static void SetWillShowPauseInterstitial(bool bShow)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("setWillShowPauseInterstitial", bShow);
		}
    }
    
    public static void SetStartupInterstitialToken(string token)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("setStartupInterstitialToken", token);
		}
    }
    
    public static void SetWillShowStartupInterstitial(bool bShow)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("setWillShowStartupInterstitial", bShow);
		}
    }
    
    // io-link
    public static bool IsAppInstalled(string packageName)
    {
        // The package name is forwarded unchanged, and the result applies to that exact name only.
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			return pluginClass.CallStatic<bool> ("isAppInstalled", packageName);
		}
    }

    public static void GotoAppStore(string packageName)
    {
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			pluginClass.CallStatic ("gotoAppStore", packageName);
		}
    }
    
    // Survey
    public static bool IsTestOn(string key)
    {
        // The key is sent as is, and the bool comes straight from the Java method isTestOn.
        // Nothing is cached, so repeated calls ask Java again each time.
        using (var pluginClass = new CurrentActivity(javaClassPath)) {
			return pluginClass.CallStatic<bool> ("isTestOn", key);
		}
    }
}
