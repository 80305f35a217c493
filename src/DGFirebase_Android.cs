/*
 * Forwards dynamic-link building, link retrieval and clearing, and analytics events to static
 * methods of a Java class, using one short-lived AndroidJavaClass per call.
 */
using UnityEngine;

public class DGFirebase_Android {

	private const string javaClassPath = "com.cocos2d.fendetec.template.UnityFirebase";

	#region public methods
	public static string BuildLink (string link, string domain, string appstoreId, string androidPackage, bool shorten)
	{
		// 安卓调用 Firebase Dynamic Links
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// shorten crosses as a Java boolean, and the string Java builds is returned unchanged.
			return ja.CallStatic<string>("buildLink", link, domain, appstoreId, androidPackage, shorten);
		}
	}

	public static string GetDynamicLinks ()
	{
    	using (var ja = new AndroidJavaClass(javaClassPath))
    	{
    		return ja.CallStatic<string>("getDynamicLinks");
    	}
	}

	public static void RemoveDynamicLink(string url)
	{
    	using (var ja = new AndroidJavaClass(javaClassPath))
    	{
    		ja.CallStatic ("removeDynamicLink", url);
    	}
	}
	public static void AnalyticsLogEvent(string eventId, string paramsJson)
	{
    	using (var ja = new AndroidJavaClass(javaClassPath))
    	{
    		// eventId and paramsJson go as two Strings, with no JSON check here.
    		ja.CallStatic ("analyticsLogEvent", eventId, paramsJson);
    	}
	}

	#endregion
}
