using LitJson;
using UnityEngine;

/// <summary>
/// The game's statistics on top of DGSta: app opens, levels, payments and banner requests.
/// </summary>
public static class SaStaRecord
{
    private const string kFirstPayMaxLevel = "SaStaRecord_FirstPayMaxLevel";

    /// <summary>
    /// The player level at the first payment, kept on the device; 1 until it is set.
    /// </summary>
    public static int FirstPayMaxLevel
    {
        get
        {
            return PlayerPrefs.GetInt(kFirstPayMaxLevel, 1);
        }
        set
        {
            PlayerPrefs.SetInt(kFirstPayMaxLevel, value);
            PlayerPrefs.Save();
        }
    }

    public static void OnEventAppOpen()
    {
        DGSta.Record("AppOpen", new JsonData() { ["time"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
    }

    public static void OnEventPlayLevels(int totalPlays)
    {
        DGSta.Record("PlayLevels", new JsonData() { ["plays"] = totalPlays });
    }

    public static void OnEventLevelPassed(int level)
    {
        DGSta.Record("LevelPassed", new JsonData() { ["level"] = level });
    }

    /// <summary>
    /// A payment in dollars; the short form (price only) leaves the rest unknown (level 0).
    /// </summary>
    public static void OnPay(float price, int count = 1, DGSta.IapType type = DGSta.IapType.Dollars, SaStaIapPageId pageId = default(SaStaIapPageId), int level = 0)
    {
        JsonData data = new JsonData();
        data["price"] = (double)price;
        data["count"] = count;
        data["type"] = type.ToString();
        data["page"] = (int)pageId;
        data["level"] = level;
        DGSta.Record("Pay", data);
    }

    /// <summary>
    /// Shows or hides the banner (DDJni.ShowAD) and records the request.
    /// </summary>
    public static void ShowAD(bool show, bool top, string token, SaStaBannerTracker tracker)
    {
        DDJni.ShowAD(show, top, token, (int)tracker);

        JsonData data = new JsonData();
        data["show"] = show;
        data["top"] = top;
        data["token"] = token;
        data["tracker"] = tracker.ToString();
        DGSta.Record("Banner", data);
    }
}
