using LitJson;
using UnityEngine;

/// <summary>
/// Statistics: every event is recorded to the log as one line, "DGSta name {json}". Start keeps
/// who is counted (app, device, A/B group) for the rest of the run.
/// </summary>
public static class DGSta
{
    public enum AdType
    {
        Banner,
        Bbanner,
        Interstitial,
        Rewardedvideo,
    }

    public enum NoticeType
    {
        Wakeup,
        DailyReward,
    }

    public enum GameConsume
    {
        Hp,
    }

    public enum IapType
    {
        Dollars,
    }

    private static bool s_bStarted = false;
    private static string s_strAppKey = string.Empty;
    private static string s_strDeviceId = string.Empty;
    private static string s_strABVersion = null;
    private static int s_nTokenCount = 0;

    public static bool IsStarted()
    {
        return s_bStarted;
    }

    public static void Start(string appKey, string deviceId, string abVersion, string channel, string extJson)
    {
        s_bStarted = true;
        s_strAppKey = appKey;
        s_strDeviceId = deviceId;
        s_strABVersion = abVersion;

        JsonData data = new JsonData();
        data["appKey"] = appKey;
        data["deviceId"] = deviceId;
        data["abVersion"] = abVersion;
        data["channel"] = channel;
        data["ext"] = extJson;
        Record("Start", data);
    }

    /// <summary>
    /// The A/B group given to Start; before Start, the group saved on this device.
    /// </summary>
    public static string GetABVersion()
    {
        if (s_strABVersion != null)
        {
            return s_strABVersion;
        }
        return PlayerPrefs.GetString(SaConst.kAppAB, string.Empty);
    }

    /// <summary>
    /// A token naming one ad request (ad position, player level and a running count), which the
    /// native side gives back when that ad ends.
    /// </summary>
    public static string GetToken(int adId, int level)
    {
        s_nTokenCount++;
        return string.Format("{0}_{1}_{2}", adId, level, s_nTokenCount);
    }

    /// <summary>
    /// An ad was asked for at token's position; present tells whether one could be shown.
    /// </summary>
    public static void OnAdPresent(string token, AdType type, bool present = false)
    {
        JsonData data = new JsonData();
        data["token"] = token;
        data["type"] = type.ToString();
        data["present"] = present;
        Record("AdPresent", data);
    }

    public static void OnPlayLevel(int level, string extra)
    {
        JsonData data = new JsonData();
        data["level"] = level;
        data["extra"] = extra;
        Record("PlayLevel", data);
    }

    public static void OnLevelEnd(int level, bool isWin, int moveCount, string extra)
    {
        JsonData data = new JsonData();
        data["level"] = level;
        data["win"] = isWin;
        data["moves"] = moveCount;
        data["extra"] = extra;
        Record("LevelEnd", data);
    }

    public static void OnConsume(GameConsume type, float amount, int level)
    {
        JsonData data = new JsonData();
        data["type"] = type.ToString();
        data["amount"] = (double)amount;
        data["level"] = level;
        Record("Consume", data);
    }

    /// <summary>
    /// The player came back through a local notification sent at pushTimeUnix; nowUnix is 0 when
    /// the notification is more than an hour old.
    /// </summary>
    public static void ClientPushAwoke(NoticeType type, double pushTimeUnix, double nowUnix)
    {
        JsonData data = new JsonData();
        data["type"] = type.ToString();
        data["pushTime"] = pushTimeUnix;
        data["now"] = nowUnix;
        Record("PushAwoke", data);
    }

    /// <summary>
    /// Writes one event line, tagged with the app, device and A/B group once started.
    /// </summary>
    internal static void Record(string strEvent, JsonData data)
    {
        if (s_bStarted)
        {
            data["app"] = s_strAppKey;
            data["device"] = s_strDeviceId;
            data["ab"] = s_strABVersion;
        }
        Debug.Log("DGSta " + strEvent + " " + data.ToJson());
    }
}
