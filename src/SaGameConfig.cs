using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The game's tuning: ad switches and levels, daily limits, difficulty, gift and A/B settings.
/// The config is kept in PlayerPrefs under SaConst.kSaGameConfig; the first run stores the default
/// config shipped as Resources/gameconfig. A key that the kept config lacks is answered from the
/// default. Per-ad maps are keyed by the ad id, with "default" for ids not listed.
/// </summary>
public class SaGameConfig
{
    private const string kDefaultConfigPath = "gameconfig";
    private const string kDefaultKey = "default";

    private static SaGameConfig s_current;

    private JsonData m_jdConfig;
    private JsonData m_jdDefault;

    public static SaGameConfig Current
    {
        get
        {
            if (s_current == null)
            {
                s_current = new SaGameConfig();
            }
            return s_current;
        }
    }

    private SaGameConfig()
    {
        TextAsset asset = Resources.Load(kDefaultConfigPath) as TextAsset;
        m_jdDefault = asset != null ? JsonHelper.ParseObject(asset.text) : null;
        if (m_jdDefault == null)
        {
            m_jdDefault = new JsonData();
            m_jdDefault.SetJsonType(JsonType.Object);
        }

        m_jdConfig = JsonHelper.ParseObject(PlayerPrefs.GetString(SaConst.kSaGameConfig, string.Empty));
        if (m_jdConfig == null)
        {
            m_jdConfig = JsonHelper.ParseObject(m_jdDefault.ToJson());
            Save();
        }
    }

    // ---------------------------------------------------------------- A/B and store review

    /// <summary>
    /// 1 in a build under store review.
    /// </summary>
    public static int GetISAuditedVersion()
    {
        return Current.GetInt("isAuditedVersion", 0);
    }

    /// <summary>
    /// A/B group name to its weight, for a new player's draw.
    /// </summary>
    public static Dictionary<string, int> GetABVersionOriginal()
    {
        Dictionary<string, int> dic = new Dictionary<string, int>();
        JsonData node = Current.GetValue("abVersionOriginal");
        if (node != null && node.IsObject)
        {
            foreach (string key in node.Keys)
            {
                dic[key] = (int)JsonHelper.ToDouble(node[key], 0);
            }
        }
        return dic;
    }

    /// <summary>
    /// Old A/B group name to the group that replaces it; null when there is no such table.
    /// </summary>
    public static Dictionary<string, string> GetABVersionChange()
    {
        JsonData node = Current.GetValue("abVersionChange");
        if (node == null || !node.IsObject)
        {
            return null;
        }
        Dictionary<string, string> dic = new Dictionary<string, string>();
        foreach (string key in node.Keys)
        {
            if (node[key] != null && node[key].IsString)
            {
                dic[key] = (string)node[key];
            }
        }
        return dic;
    }

    /// <summary>
    /// True when the player's A/B group is one of those with the subscription features on.
    /// </summary>
    public bool ABVersionIsSubsOn()
    {
        string strABVersion = DGSta.GetABVersion();
        JsonData node = GetValue("subsOnABVersions");
        if (node != null && node.IsArray)
        {
            for (int i = 0; i < node.Count; i++)
            {
                if (node[i] != null && node[i].IsString && (string)node[i] == strABVersion)
                {
                    return true;
                }
            }
        }
        return false;
    }

    // ---------------------------------------------------------------- ads

    public bool GetAdSwitchConfig(int adId)
    {
        JsonData v = GetById("adSwitch", adId);
        return v != null && v.IsBoolean ? (bool)v : true;
    }

    /// <summary>
    /// The player level (wins + 1) from which the ad slot opens.
    /// </summary>
    public int GetAdOpenLevelConfig(int adId)
    {
        return (int)JsonHelper.ToDouble(GetById("adOpenLevel", adId), 1);
    }

    /// <summary>
    /// Seconds between asking for the ad and showing it.
    /// </summary>
    public float GetAdDelay(int adId)
    {
        return (float)JsonHelper.ToDouble(GetById("adDelay", adId), 0);
    }

    public string GetNativeThemeById(int id)
    {
        JsonData v = GetById("nativeTheme", id);
        return v != null && v.IsString ? (string)v : string.Empty;
    }

    /// <summary>
    /// The ad kinds to try for an ad slot of this kind in this country (or the default list).
    /// </summary>
    public SaAdPolicy GetAdPolicy(ADMgr.AdType kind, string countryCode)
    {
        SaAdPolicy policy = new SaAdPolicy();
        JsonData node = GetValue("adPolicy");
        if (node == null || !node.IsObject || !node.ContainsKey(kind.ToString()))
        {
            return policy;
        }
        node = node[kind.ToString()];
        JsonData list = null;
        if (node != null && node.IsObject)
        {
            if (!string.IsNullOrEmpty(countryCode) && node.ContainsKey(countryCode))
            {
                list = node[countryCode];
            }
            else if (node.ContainsKey(kDefaultKey))
            {
                list = node[kDefaultKey];
            }
        }
        if (list == null || !list.IsArray)
        {
            return policy;
        }
        for (int i = 0; i < list.Count; i++)
        {
            JsonData item = list[i];
            ADMgr.AdType adType;
            if (item == null || !item.IsObject || !item.ContainsKey("type") || item["type"] == null || !item["type"].IsString
                || !Enum.TryParse<ADMgr.AdType>((string)item["type"], out adType))
            {
                continue;
            }
            policy.sortedAdTypes.Add(adType);
            policy.sortedAdGrades.Add((ADMgr.AdGrade)(int)JsonHelper.ToDouble(item.ContainsKey("grade") ? item["grade"] : null, 0));
        }
        return policy;
    }

    public int GetOneDayMaxVideoCount()
    {
        return GetInt("oneDayMaxVideoCount", 0);
    }

    public int GetOneDayMaxHomepageVideoCount()
    {
        return GetInt("oneDayMaxHomepageVideoCount", 0);
    }

    /// <summary>
    /// Seconds away from the game after which coming back shows an interstitial.
    /// </summary>
    public int GetPauseFullScreenTime()
    {
        return GetInt("pauseFullScreenTime", 30);
    }

    // ---------------------------------------------------------------- game

    /// <summary>
    /// Groups of five: a win-count ceiling (0 = none), then four percentage weights of the deal
    /// score bands.
    /// </summary>
    public int[] GetGameDifficulty()
    {
        return GetIntList("gameDifficulty").ToArray();
    }

    /// <summary>
    /// Play counts at which the random-win counter starts again.
    /// </summary>
    public List<int> GetWinDealIntervals()
    {
        return GetIntList("winDealIntervals");
    }

    public int GetOneDayMaxLuckySpinCount()
    {
        return GetInt("oneDayMaxLuckySpinCount", 0);
    }

    public bool IsGiftOn()
    {
        JsonData v = GetValue("giftOn");
        return v != null && v.IsBoolean && (bool)v;
    }

    /// <summary>
    /// Seconds between two gifts.
    /// </summary>
    public int GetGiftCD()
    {
        return GetInt("giftCD", 0);
    }

    /// <summary>
    /// The player level from which gifts are offered.
    /// </summary>
    public int GetGiftNum()
    {
        return GetInt("giftNum", 1);
    }

    /// <summary>
    /// Seconds before the fly box first shows after a win.
    /// </summary>
    public int GetFlyBoxFirstAppearDelay()
    {
        return GetInt("flyBoxFirstAppearDelay", 60);
    }

    /// <summary>
    /// Seconds between two flights of the fly box.
    /// </summary>
    public int GetFlyBoxAppearInterval()
    {
        return GetInt("flyBoxAppearInterval", 180);
    }

    /// <summary>
    /// Percent chance (0..100) that a five-star rating goes on to the store.
    /// </summary>
    public int GetRate5StarInStoreProb()
    {
        return GetInt("rate5StarInStoreProb", 0);
    }

    /// <summary>
    /// Percent chance (0..100) that a lower rating goes on to the store.
    /// </summary>
    public int GetRateInStoreProb()
    {
        return GetInt("rateInStoreProb", 0);
    }

    /// <summary>
    /// Local timestamp of the last share; kept with the config.
    /// </summary>
    public double lastSharestamp
    {
        get
        {
            return JsonHelper.ToDouble(GetValue("lastSharestamp"), 0);
        }
        set
        {
            m_jdConfig["lastSharestamp"] = value;
            Save();
        }
    }

    // ---------------------------------------------------------------- values

    /// <summary>
    /// The kept config's value for key, or the default config's.
    /// </summary>
    internal JsonData GetValue(string key)
    {
        if (m_jdConfig.ContainsKey(key))
        {
            return m_jdConfig[key];
        }
        if (m_jdDefault.ContainsKey(key))
        {
            return m_jdDefault[key];
        }
        return null;
    }

    private JsonData GetById(string key, int id)
    {
        JsonData node = GetValue(key);
        if (node == null || !node.IsObject)
        {
            return null;
        }
        string strId = id.ToString();
        if (node.ContainsKey(strId))
        {
            return node[strId];
        }
        if (node.ContainsKey(kDefaultKey))
        {
            return node[kDefaultKey];
        }
        return null;
    }

    private int GetInt(string key, int defaultValue)
    {
        return (int)JsonHelper.ToDouble(GetValue(key), defaultValue);
    }

    private List<int> GetIntList(string key)
    {
        List<int> list = new List<int>();
        JsonData node = GetValue(key);
        if (node != null && node.IsArray)
        {
            for (int i = 0; i < node.Count; i++)
            {
                list.Add((int)JsonHelper.ToDouble(node[i], 0));
            }
        }
        return list;
    }

    private void Save()
    {
        PlayerPrefs.SetString(SaConst.kSaGameConfig, m_jdConfig.ToJson());
        PlayerPrefs.Save();
    }
}
