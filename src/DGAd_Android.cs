/*
 * Forwards ad requests from Unity to static methods of one Java class through Unity's JNI bridge.
 * It covers automatic loading and placement setup, readiness checks, interstitial, video, native,
 * native-exit, anchored native and banner ads. Every method opens its own AndroidJavaClass handle,
 * makes a single CallStatic by method name, and disposes the handle when its using block ends, so
 * no Java reference or other state is kept between calls. Query methods hand back the Java boolean
 * unchanged, and the rest return nothing. The C# argument types build the JNI signature that is
 * looked up, so they must match the Java declarations exactly.
 */
using UnityEngine;
using System;
public class DGAd_Android{
	/// <summary>
	/// Class path the calls here resolve against; if the Java class is renamed or moved, the lookup
	/// fails only when a method actually runs, not at build time.
	/// </summary>
	private const string javaClassPath = "com.cocos2d.fendetec.template.DDJni";
	#region SDK managment

	/// <summary>
	/// Every method is static and there are no fields besides the constant, so an instance carries
	/// nothing.
	/// </summary>
	public DGAd_Android () {
	}

	public static void Launch () 
	{
		// The handle is looked up on every call and released at the end of the block, so nothing
		// from the Java side outlives the call.
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// The Java static method is found by this exact name, launcheEcpm, which must match
			// the Java side character for character.
			ja.CallStatic("launcheEcpm");
		}
	}

	public static void SetAutoLaunch (bool autoLaunch) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// autoLaunch crosses as a Java boolean, so the Java method must declare a boolean
			// parameter.
			ja.CallStatic("setAutoLaunchEcpm", autoLaunch);
		}
	}
	public static void EnablePlacement (string placement, bool enable) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// The String and boolean arguments together select the Java method
			// enableEcpmPlacement(String, boolean).
			ja.CallStatic ("enableEcpmPlacement", placement, enable);
		}
	}

	public static void EnablePlacementSubs (string placement)
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			ja.CallStatic ("enablePlacementSubs", placement);
		}
	}
	public static void OverrideSchedualInterval (long intervalMs) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// intervalMs is a C# long, so it crosses as a Java long; it is passed unchanged, with
			// no range check here.
			ja.CallStatic("overrideSchedualInterval", intervalMs);
		}
	}

	public static void OverridePlacementSaturation (string placement, long saturation) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// saturation crosses as a Java long next to the placement String, and neither value is
			// checked here.
			ja.CallStatic("overridePlacementSaturation", placement, saturation);
		}
	}

	#endregion



	#region public methods

	public static bool HasAdWithGrades (Int64 grades, string placement) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// grades is declared Int64, so even an int literal from the caller widens and reaches
			// Java as a long; the Java method must therefore take a long, not an int.
			return ja.CallStatic<bool>("hasAdWithGrades", grades, placement);
		}
	}
	
	public static bool HasInterstitialWithGrades (Int64 grades, string placement) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			return ja.CallStatic<bool>("hasInterstitialWithGrades", grades, placement);
		}
	}

	public static bool HasRewardedVideoWithGrades (Int64 grades) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			return ja.CallStatic<bool>("hasRewardedVideoWithGrades", grades);
		}
	}

	public static bool HasNativeAdWithGrades (Int64 grades) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			return ja.CallStatic<bool>("hasNativeAdWithGrades", grades);
		}
	}

	public static bool IsVideoOnlyReady () 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			return ja.CallStatic<bool>("isVideoOnlyReady");
		}
	}

	public static void ShowVideoOnly (string token) 
	{
		// The class name is written out here instead of read from javaClassPath, so a change to
		// one must be copied to the other.
		using (var ja = new AndroidJavaClass("com.cocos2d.fendetec.template.DDJni"))
		{
			ja.CallStatic("showVideoOnly", token);
		}
	}

	public static bool HasADMobInterstitialOnly (string placement) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// Same Java name as the two-argument overload below; the JNI signature built from
			// (String) versus (String, long) decides which Java method runs, so both must exist in
			// Java.
			return ja.CallStatic<bool>("hasADMobInterstitialOnly", placement);
		}
	}


	public static void ShowADMobInterstitialOnly (string token, string placement) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			ja.CallStatic("showADMobInterstitialOnly", token, placement);
		}
	}

	public static bool HasADMobInterstitialOnly (string placement, Int64 platforms) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			return ja.CallStatic<bool>("hasADMobInterstitialOnly", placement, platforms);
		}
	}


	public static void ShowADMobInterstitialOnly (string token, string placement, Int64 platforms) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// token, placement and platforms go as String, String and long, which selects the
			// three-argument Java overload.
			ja.CallStatic("showADMobInterstitialOnly", token, placement, platforms);
		}
	}

	#endregion

	#region native

	public static bool HasNativeAd () 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// The plain, Ecpm and Spread checks each call a separate Java method and return its
			// answer on its own; nothing combines them here.
			return ja.CallStatic<bool>("hasNativeAd");
		}
	}

	public static bool HasNativeAdEcpm () 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			return ja.CallStatic<bool>("hasNativeAdEcpm");
		}
	}

	public static bool HasNativeAdSpread () 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			return ja.CallStatic<bool>("hasNativeAdSpread");
		}
	}


	public static bool HasNativeAdExit () 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			return ja.CallStatic<bool>("hasNativeAdExit");
		}
	}

	public static bool HasNativeAdExitEcpm () 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			return ja.CallStatic<bool>("hasNativeAdExitEcpm");
		}
	}

	public static bool HasNativeAdExitSpread () 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			return ja.CallStatic<bool>("hasNativeAdExitSpread");
		}
	}
	
	public static void SetNativeAdRect (float x, float y, float w, float h) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// Four floats cross unchanged; no unit or coordinate conversion happens here, so
			// callers must already use the space the Java side expects.
			ja.CallStatic("setNativeAdRect", x, y, w, h);
		}
	}
	
	public static void SetNativeAdRectExit (float x, float y, float w, float h) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			ja.CallStatic("setNativeAdRectExit", x, y, w, h);
		}
	}
	
	public static void ShowNativeAd (string theme, string token) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			ja.CallStatic("showNativeAd", theme, token);
		}
	}

	public static void DoPresentAnimation (DGAd.NativeAnimation animation, float durtaion) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// The enum cannot go through the bridge directly, so it is cast to its underlying int;
			// reordering or renumbering NativeAnimation members changes the number Java receives.
			int anim = (int)animation;
			ja.CallStatic("doPresentAnimation", anim, durtaion);
		}
	}
	
	public static void ShowNativeAdExit () 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			ja.CallStatic("showNativeAdExit");
		}
	}

	public static void ShowNativeAdExit (string theme, string token) 
	{
		// Unlike the parameterless overload above, this one maps to the Java
		// showNativeAdExit(String, String).
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			ja.CallStatic("showNativeAdExit", theme, token);
		}
	}

	public static void HideNativeAd (bool cleanup) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// cleanup crosses as a Java boolean; what it releases is decided entirely on the Java
			// side.
			ja.CallStatic("hideNativeAd", cleanup);
		}
	}
	
	public static void HideNativeAdExit (bool cleanup) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			ja.CallStatic("hideNativeAdExit", cleanup);
		}
	}

	public static bool HasNativeAdX () 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			return ja.CallStatic<bool>("hasNativeAdX");
		}
	}

	public static bool HasNativeAdXEcpm () 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			return ja.CallStatic<bool>("hasNativeAdXEcpm");
		}
	}

	public static bool HasNativeAdXSpread () 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			return ja.CallStatic<bool>("hasNativeAdXSpread");
		}
	}

	public static void ShowNativeAdX (string theme, string token, SaAnchorPos pos) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// SaAnchorPos is sent as its int value for the same reason as the animation cast
			// above, so its member values are part of the contract with Java.
			int jp = (int)pos;
			ja.CallStatic("showNativeAdX", theme, token, jp);
		}
	}

	public static void CloseNativeAdX () 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			ja.CallStatic("closeNativeAdX");
		}
	}

	#endregion


	#region bbander

	public static bool IsAdPresent () 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// Takes no placement, unlike the banner methods below, and returns the Java answer
			// directly.
			return ja.CallStatic<bool>("isAdPresent");
		}
	}
	
	public static bool HasBbanner (string placement) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			return ja.CallStatic<bool>("hasBbanner", placement);
		}
	}

	public static void ShowBbanner (string token, string placement, float x, float y, float w, float h, bool opengl) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// Seven arguments in fixed order: token, placement, four floats for the rectangle,
			// then opengl as a boolean; changing the order or any type changes the Java signature
			// that is looked up.
			ja.CallStatic("showBbanner", token, placement, x, y, w, h, opengl);
		}
	}

	public static void HideBbanner (string placement, bool clean) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			ja.CallStatic("hideBbanner", placement, clean);
		}
	}

	public static void ResumeBbanner (string placement, string token) 
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// The argument order here is placement then token, the reverse of ShowBbanner; both
			// are strings, so swapping them still compiles but sends wrong values.
			ja.CallStatic("resumeBbanner", placement, token);
		}
	}

	#endregion
}
