/*
 * Bridges Facebook login state, token and promotion-code queries, Graph requests, friend fetching,
 * invites, sharing and app-event logging from Unity to static methods of one Java class. Each
 * method opens a short-lived AndroidJavaClass, makes one CallStatic and disposes it, so no C#
 * state links one call to the next. Only two booleans and two strings are returned directly;
 * login, requests and dialogs return nothing here.
 */
using UnityEngine;


public class DGFacebook_Android {

	/// <summary>
	/// Every method in this class resolves its static Java call against this class path.
	/// </summary>
	private const string javaClassPath = "com.cocos2d.fendetec.template.UnityFB";

	#region public methods

	public static bool IsLogin()
	{
		using (var ja = new AndroidJavaClass (javaClassPath))
		{
			return ja.CallStatic<bool> ("isLogin");
		}
	}

	public static bool IsMessengerInstalled()
	{
		using (var ja = new AndroidJavaClass (javaClassPath))
		{
			return ja.CallStatic<bool> ("isMessengerInstalled");
		}
	}


	public static string GetToken()
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// The caller gets whatever String the Java method returns, with no parsing or checking
			// here.
			return ja.CallStatic<string>("getToken");
		}
	}


	public static string GetPromotionCodes()
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			return ja.CallStatic<string>("getPromotionCodes");
		}
	}


	/**
	 * login
	 */
	public static void Login(string permissions)
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
		    // permissions is a single String, so several permissions must be joined into one value
		    // in whatever form the Java side parses.
		    ja.CallStatic ("login", permissions);
		}
	}

	/**
	 * logout
	 */
	public static void Logout()
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			ja.CallStatic ("logout");
		}
	}


	/**
	 * Send a request to http://graph.facebook.com/
	 */
	public static void GraphRequest(string path, string param)
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// path and param both go as plain Strings, with no encoding or validation here.
			ja.CallStatic ("graphRequest", path, param);
		}
	}

	/**
	 * fetch friends
	 */
	public static void FetchFriends(int limits, string param)
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// limits crosses as a Java int and param as a String.
			ja.CallStatic ("fetchFriends", limits, param);
		}
	}

	/**
	 * Send Invite to some person
	 * https://developers.facebook.com/docs/sharing/reference/send-dialog/v2.9#sharecontent
	 */
	public static void SendRequest(string title, string message, string recipients, int filter)
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// recipients is one String and filter an int, so a list of recipients has to be packed
			// into that single string.
			ja.CallStatic ("sendRequest", title, message, recipients, filter);
		}
	}

	/**
	 * install app promotion invite
	 * https://developers.facebook.com/docs/app-invites/#building
	 */
	public static void Invite(string appLink, string imageURL, string promotionCode, string promotionText)
    {
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			ja.CallStatic ("invite", appLink, imageURL, promotionCode, promotionText);
    	}
    }

	/**
	 * Sharing text,html or url
	 * https://developers.facebook.com/docs/sharing/reference/share-dialog
	 */
	public static void Share(string title, string content, string image, string link)
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			ja.CallStatic ("share", title, content, image, link);
		}
	}

	public static void Share2Messenger (string pageId, string title, string content, string image, string link, string button)
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// Six Strings in fixed order; because they share one type, swapping two still compiles
			// but fills the wrong Java parameters.
			ja.CallStatic ("share2Messenger", pageId, title, content, image, link, button);
		}
	}

	/**
	 * App Event
	 */
	public static void LogEvent(string eventId, string paramsJson)
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// paramsJson is sent as text and never parsed here, so malformed JSON is seen only on
			// the Java side.
			ja.CallStatic ("logEvent", eventId, paramsJson);
		}
	}

	/**
	 * 达到特定关卡的事件
	 * https://developers.facebook.com/docs/app-events/guides/campaigns#how_do_predefined_campaigns_work
	 */
	public static void LogEventAchievedLevel(string levelId)
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			ja.CallStatic ("logEventAchievedLevel", levelId);
		}
	}

	/**
	 * 完成特定任务的事件
	 * https://developers.facebook.com/docs/app-events/guides/campaigns#how_do_predefined_campaigns_work
	 */
	public static void LogEventCompletedTutorial(bool success, string contentId)
	{
		using (var ja = new AndroidJavaClass(javaClassPath))
		{
			// success crosses as a Java boolean and contentId as a String.
			ja.CallStatic ("logEventCompletedTutorial", success, contentId);
		}
	}

	#endregion
}
