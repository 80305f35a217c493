/*
 * Static values shared across the game: a one-entry coin and price table, background notification
 * ids and texts, heart limits, asset bundle names, the store sku, reward amounts, share and invite
 * texts, mail paging and timing, PlayerPrefs keys, and the server base address with its route
 * paths. The class only declares values and runs no logic.
 */
using UnityEngine;

public class SaConst {

	/// <summary>
	/// Holds one entry, the same count as the money array below.
	/// </summary>
	public static readonly int[] buyCoins = {
		0
	};

	/// <summary>
	/// 以美元的形式
	/// </summary>
	public static readonly float[] money = {
		1.99f
	};

	#region 后台通知
	public const int notificationId = 1000;
	public const string notificationDes = "Your lives have been full, you can continue to play the games.";
	
	public const int challengeNotifyID = 1002;
	public const string challengeNotifyStr = "Distinguished card master,you have not finished the Challenge Card Game today! Please come and challenge it!";
	#endregion

	#region Heart

	public const int maxTimes = 10;
	/// <summary>
	/// 300 seconds, that is 5 minutes.
	/// </summary>
	public const int recorveySecs = 300;
	#endregion

	#region Promotion

	public static string kABDatas{
		get{
			return "datas";
		}
	}

	public static string kAssetBundleGameBackgroundUI {
		get {
			return "gamebg";
		}
	}
	
	public static string kAssetBundleLevelTrophyIcons {
		get {
			return "leveltrophyicons";
		}
	}

	public static string kAssetBundleBonusBox {
		get {
			return "bonusbox";
		}
	}

	public static readonly string[] skus = {
		"solitairedaily.noad"
	};

	public const string appId = "solitairedaily";
	public const string kAppAB = "ab_version";

	public const int loginRewardsCoins = 500;
	public const int shareRewardsCoins = 200;
	public const int promotionCoins = 500;

	public const string shareLink = "https://play.google.com/store/apps/details?id=com.example.android.solitairedaily";
	public const string tapjoy_levelActionId = "";
	/// <summary>
	/// Country codes joined by commas with no spaces, so a reader has to split on ',' to get single
	/// codes.
	/// </summary>
	public const string sta_country_codes ="US,CA,AU,GB,DE,FR";

	public const string shareQuote = "It is a fantastic game, come and join us!";
	public const string inviteLink = "https://fb.me/YOUR_APP_LINK_ID";
	public const string inviteImage = "http://cdn.example/u2d/funball/fb.jpg";

	/// <summary>
	/// {0} is a composite-format slot that a caller fills through string.Format.
	/// </summary>
	public const string promotionDes = "Now play the game you can get {0} free gold coins";
	#endregion

	#region Mail

	public const int mailPageSize = 20;
	public const int friendsExpiredSecs = 259200; // 3 * 24 * 3600
	public const float readMailInterval = 300f; // 5 * 60

	#endregion

	#region Data Location

	/// <summary>
	/// SaGameData stores its JSON under kSaGameData with PlayerPrefs.SetString and reads it back
	/// with PlayerPrefs.GetString.
	/// </summary>
	public const string kSaGameData = "SaGameData";
	public const string kSaAccount = "SaAccount";
	public const string kSaMailData = "SaMailData";
	public const string kSaGameConfig = "SaGameConfig";

	#endregion

	#region Error

	public const string err_key_invalid = "key invalid";

	#endregion

	#region server

	public const string url = "http://solitairedaily.example";
	// 1. auth
	public const string auth_facebook = "/_auth/facebook";
	// 2. mail
	public const string user_mail = "/user/mail";
	// 3. send mail
	public const string user_send_mail = "/user/send_mail";
	// 4. delete mail
	public const string user_del_mail = "/user/del_mail";
	// 5. set user name
	public const string set_name = "/user/set_name";
	#endregion
}
