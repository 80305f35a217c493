/*
 * Holds the game's JSON settings and a few play counters, and answers ad-timing questions from
 * them. Awake loads the last stored config from PlayerPrefs, or the bundled appconfig text asset
 * when none is stored. Start then fetches a remote version file and, when its ver differs from the
 * stored one, downloads, parses and stores a new config. Each getter reads a value under the ads
 * object of the current JsonData and falls back to a fixed default when the value has another
 * type. OnGameStart and OnGameOver feed the counters that ShouldShowCB, ShouldShowAdvancePlay and
 * IsNewBeeModel compare against config limits.
 */
using System;
using UnityEngine;
using System.Collections;
using LitJson;

/// 客户端脚本的外部配置文件
public class AppConfig: MonoBehaviour
{
    public const string kNewbee = "newbeeTimes";
	public const string kConfigFile = "appconfig6";
	public const string kConfigVersion = "configver";
    public const string baseUrl = "https://config-test.example/u2d/projconfig/colorio";

    /// <summary>
    /// Remote version read by CheckConfig; UpdateConfig stores it only after a new config is
    /// accepted, so a failed download leaves the old version stored and the check repeats on the
    /// next launch.
    /// </summary>
    string configver;
    
	string jsonConfigString;
    JsonData jsonConfigData;
	static AppConfig instance = null;

	public bool firstPlay {
		get;set;
	}
	public int playTimes {
		get;set;
	}
	public int cbPlayTimes {
		get;set;
	}
	public int cbPlayTimeStamp {
		get;set;
	}

	/// <summary>
	/// Adds the component to the messenger's GameObject on first use. Unity runs Awake inside
	/// AddComponent on an active object, so the local config is already loaded when the getter
	/// returns.
	/// </summary>
	public static AppConfig Instance {
		get {
			if (instance == null) {
				instance = Platform.UnityMessenger.gameObject.AddComponent<AppConfig> ();
			}

			return instance;
		}
	}

	public void OnGameStart() {
		if (firstPlay) {
			firstPlay = false;
		}

		// The reference time for the elapsed-seconds rule in ShouldShowCB is taken only while it
		// is still 0, which after Awake means the first start.
		if (cbPlayTimeStamp == 0) {
			cbPlayTimeStamp = (int)Utils.ConvertToUnixTimestamp(System.DateTime.Now);
		}
	}

	public void OnGameOver()
	{
        playTimes++;
		cbPlayTimes++;

        // The stored count only grows while it is below the noadtimes limit, so it stops at that
        // limit; with the default 2, counts 0 and 1 are bumped to 1 and 2, and then no further.
        if (IsNewBeeModel())
        {
            int times = GetNewBeePlayTimes() + 1;
            PlayerPrefs.SetInt(kNewbee, times);
            PlayerPrefs.Save();
        }
	}

	public int GetNewBeePlayTimes() {
		return PlayerPrefs.GetInt (kNewbee, 0);
	}

	public bool IsNewBeeModel() {
        return GetNewBeePlayTimes() < GetNoADTimes();
	}

	public int GetNoADTimes() {
		// Numbers may arrive as int or double; a double is truncated, so 3.7 gives 3. Any other
		// type yields the default 2.
		JsonData v = jsonConfigData ["ads"] ["noadtimes"];
		if (v.IsInt) {
			return (int)v;
		} else if (v.IsDouble) {
			return (int)(double)v;
		}

		return 2;
	}

	public bool ShouldShowStartFull() {
		JsonData v = jsonConfigData ["ads"] ["showStartFull"];
		if (v.IsBoolean) {
			return (bool)v;
		}

		return false;
	}

	public bool ShouldShowAdvancePlay() {
        JsonData show = jsonConfigData["ads"]["showadvanceplay"];
        if (show.IsBoolean && (bool)show)
        {
            int times = 3;
            // A missing advanceplays key gives an untyped JsonData, which is neither int nor
            // double, so the threshold stays 3; with 3, this turns true once OnGameOver has raised
            // playTimes to 3.
            JsonData v = jsonConfigData["ads"].ContainsKey("advanceplays") ? jsonConfigData["ads"]["advanceplays"] : new JsonData();
            if (v.IsInt)
            {
                times = (int)v;
            }
            else if (v.IsDouble)
            {
                times = (int)(double)v;
            }

            return playTimes >= times;
        }

        return false;
	}

	public bool ShouldShowBattery() {
		JsonData v = jsonConfigData ["ads"] ["showBattery"];
		if (v.IsBoolean) {
			return (bool)v;
		}

		return true;
	}

	/// <summary>
	/// Float getters accept either a double or an int; the default here is 1.
	/// </summary>
	public float GetCBRateMiniGame() {
		JsonData v = jsonConfigData ["ads"] ["showCBRateMiniGame"];
		if (v.IsDouble) {
			return (float)(double)v;
		} else if (v.IsInt) {
			return (int)v;
		}

		return 1;
	}

	public float GetCBDelay() {
		JsonData v = jsonConfigData ["ads"] ["dtShowCB"];
		if (v.IsDouble) {
			return (float)(double)v;
		} else if (v.IsInt) {
			return (int)v;
		}

		return 0.5f;
	}

	public float GetInterstritialDelay() {
		JsonData v = jsonConfigData ["ads"] ["dtInterstritial"];
		if (v.IsDouble) {
			return (float)(double)v;
		} else if (v.IsInt) {
			return (int)v;
		}

		return 0.5f;
	}

    public float GetCloseOverDelay()
    {
        JsonData v = jsonConfigData["ads"]["dtCloseOver"];
        if (v.IsDouble)
        {
            return (float)(double)v;
        }
        else if (v.IsInt)
        {
            return (int)v;
        }

        return 0.5f;
    }

    public float GetCloseShopDelay()
    {
        JsonData v = jsonConfigData["ads"]["dtCloseShop"];
        if (v.IsDouble)
        {
            return (float)(double)v;
        }
        else if (v.IsInt)
        {
            return (int)v;
        }

        return 0f;
    }

    public int GetFreqCB() {
		JsonData v = jsonConfigData ["ads"] ["freqCB"];
		if (v.IsInt) {
			return (int)v;
		} else if (v.IsDouble) {
			return (int)(double)v;
		}

		return 3;
	}

    public int GetSecondsCB()
    {
        JsonData v = jsonConfigData["ads"]["secondsCB"];
        if (v.IsInt)
        {
            return (int)v;
        }
        else if (v.IsDouble)
        {
            return (int)(double)v;
        }

        return 120;
    }

    public int GetHBannerShowTime()
    {
        JsonData v = jsonConfigData["ads"]["HBannerShowTime"];
        if (v.IsInt)
        {
            return (int)v;
        }
        else if (v.IsDouble)
        {
            return (int)(double)v;
        }

        return 2;
    }

	/// <summary>
	/// Either rule is enough: at least freqCB finished games (default 3), or at least secondsCB
	/// seconds (default 120) since cbPlayTimeStamp. A stamp taken 130 seconds ago returns true even
	/// with no games played, and while the stamp is still 0 the elapsed value is the whole Unix
	/// time, so the second rule holds.
	/// </summary>
	public bool ShouldShowCB() {
		if (cbPlayTimes >= GetFreqCB ()) {
			return true;
		}

        int now = (int)Utils.ConvertToUnixTimestamp(System.DateTime.Now);
        int secondsAfterPlay = now - cbPlayTimeStamp;
		if (secondsAfterPlay >= GetSecondsCB ()) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// playTimes is not set here, so it starts at 0 for each new component and is not persisted.
	/// </summary>
	void Awake() {
        firstPlay = true;
		cbPlayTimes = 0;
		cbPlayTimeStamp = 0;
        
		LoadLocalConfig ();
	}

    void Start() {
        StartCoroutine(CheckConfig());
    }

	void LoadLocalConfig()
    {
		// GetString returns an empty string when the key is absent, which selects the bundled
		// fallback.
		jsonConfigString = PlayerPrefs.GetString(kConfigFile);
		if (jsonConfigString.Length == 0)
		{
			TextAsset v = (TextAsset)Resources.Load("appconfig", typeof(TextAsset));
			jsonConfigString = v.text;
		}

        jsonConfigData = JsonMapper.ToObject(jsonConfigString);
        
        SyncPlatformConfig();
	}

    string GetVersionURL()
    {
        string version = DDJni.GetAppVersion();
        // Yields baseUrl/android/<app version>.ver.json; GetConfigURL builds the same path ending
        // in .json.
        return string.Format("{0}/{1}/{2}.ver.json", baseUrl, "android", version);
    }

    string GetConfigURL()
    {
        string version = DDJni.GetAppVersion();
        return string.Format("{0}/{1}/{2}.json", baseUrl, "android", version);
    }
    
    IEnumerator CheckConfig()
    {
        string url = GetVersionURL();
        WWW www = new WWW(url);
        yield return www;
        // On a network error nothing changes and the stored config stays in use.
        if (www.error == null && www.isDone)
        {
            JsonData verConfig = JsonMapper.ToObject(www.text);
            configver = (string)verConfig["ver"];
            string v = PlayerPrefs.GetString(kConfigVersion);
            if (v != configver)
            {
                // configver is assigned above before UpdateConfig starts, because UpdateConfig
                // saves it as the new stored version.
                StartCoroutine(UpdateConfig());
            }
        }
    }

    IEnumerator UpdateConfig()
    {
        string url = GetConfigURL();
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null && www.isDone)
        {
            JsonData configData = JsonMapper.ToObject(www.text);
            // A downloaded config is kept only if it has an ads entry; then the parsed data, its
            // raw text and its version are stored together.
            if (configData["ads"] != null)
            {
                jsonConfigData = configData;
                jsonConfigString = www.text;
                PlayerPrefs.SetString(kConfigFile, www.text);
                PlayerPrefs.SetString(kConfigVersion, configver);
                PlayerPrefs.Save();

                SyncPlatformConfig();
            }
        }
    }

    void SyncPlatformConfig()
    {

    }
}
