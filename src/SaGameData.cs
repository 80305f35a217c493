/*
 * Keeps one lazily built, shared record of the player's social and reward state and runs the
 * platform login. The record holds the heart stamp, daily-reset share, request and gift lists, and
 * used promotion codes, and it is saved as JSON in PlayerPrefs next to the account. Login passes
 * the platform token to Auth. When name or picture is missing, Auth parks the token, fetches the
 * profile, and OnGraphRequest resumes it. The server answer then reaches OnAuth, which stores the
 * key, fetches friends, sends a one-time login reward mail and starts a repeating mail timer. Each
 * platform call subscribes its handler just before the request, and the handler unsubscribes
 * itself.
 */
using UnityEngine;
using LitJson;

public class SaGameData : SaIJson {

	/// <summary>
	/// Builds the instance and loads saved state on first use. Once the application is quitting and
	/// no instance exists yet, it returns null instead.
	/// </summary>
	public static SaGameData ShareInstance{
		get{
			if(shareInstance == null && !UnityMessenger.applicationIsQuitting)
			{
				shareInstance = new SaGameData();
				//Load from local
				shareInstance.ReadOnLocal();
			}
			return shareInstance;
		}
	}

	private static SaGameData shareInstance;

    #region Share Property

    /// <summary>
    /// Has no backing field: the getter reads PlayerPrefs directly. The setter hands the new value
    /// to DataManager only when it differs from the current count.
    /// </summary>
    public int Hearts
    {
        get
        {
            return PlayerPrefs.GetInt("keyHearts");
        }
        set
        {
            if (Hearts != value)
                Ixberex.TMonoSingleton<DataManager>.S.SetHearts(value, true);
        }
	}
	
	/// <summary>
	/// The setter mirrors a changed value into SaRecovery. SetJsonData writes the field directly,
	/// so loading saved data does not push it there.
	/// </summary>
	public double HeartStamp
	{
		get
		{
			return heartStamp;
		}
		set
		{
			if( value!= heartStamp)
			{
				heartStamp = value;
				SaRecovery.Current.TimeStamp = value;
			}
		}
	}
	
	/// <summary>
	/// These four methods expose hearts and the heart stamp as a count and timestamp pair. The two
	/// change methods go through the properties, so the equality checks and side effects still
	/// apply.
	/// </summary>
	public int GetTimes()
    {
        return Hearts;
    }

    public double GetNextTimeStamp()
    {
        return heartStamp;
    }

    public void OnTimesChanged(int to)
    {
        Hearts = to;
    }

    public void OnNextTimeStampChanged(double to)
    {
        if (heartStamp != to)
        {
            HeartStamp = to;
        }
    }

    /// <summary>
    /// The account loads first. A missing or empty string, or JSON that is not an object, leaves
    /// the current field values untouched.
    /// </summary>
    public void ReadOnLocal()
    {
		account.ReadOnLocal();
        string jsonString = PlayerPrefs.GetString(SaConst.kSaGameData);
        if (jsonString != null && jsonString.Length > 0)
        {
            JsonData obj = JsonMapper.ToObject(jsonString);
            if (obj != null && obj.IsObject)
            {
                SetJsonData(obj);
            }
        }
    }

	/// <summary>
	/// PlayerPrefs.Save flushes both writes, the account's and this record's, to disk.
	/// </summary>
	public void SaveOnLocal()
	{
		account.SaveOnLocal();

		JsonData data = ToJsonData();  
		PlayerPrefs.SetString(SaConst.kSaGameData, data.ToJson());
		PlayerPrefs.Save();
	}
	#endregion

    #region Get/Set

    /// <summary>
    /// Resets every day. Reading the flag after Utils.IsPastDays reports its stamp as past clears
    /// the flag and restamps it. Setting it to true stamps now, while setting it to false keeps the
    /// old stamp.
    /// </summary>
    public bool ShareRewards
    {
        get
        {
            if (shareRewards && Utils.IsPastDays(sharestamp))
            {
                shareRewards = false;
                sharestamp = Utils.ConvertToLocalTimestamp(System.DateTime.Now);
            }

            return shareRewards;
        }
        set
        {
            if (value != shareRewards)
            {
                shareRewards = value;
                if (shareRewards)
                {
                    sharestamp = Utils.ConvertToLocalTimestamp(System.DateTime.Now);
                }
            }
        }
    }

    /// <summary>
    /// The getter changes state: a request list whose stamp is past is dropped. With uids recorded,
    /// it returns the friends that account.Excludes leaves. Otherwise it returns account.friends as
    /// is, which may be null.
    /// </summary>
    public SaAccount[] FriendsReq
    {
        get
        {
            if (reqs != null && Utils.IsPastDays(reqstamp))
            {
                reqs = null;
            }

            if (reqs != null && reqs.Length > 0)
            {
                return account.Excludes(reqs);
            }
            
            return account.friends;
        }
    }

    public SaAccount[] FriendsGive
    {
        get
        {
            if (gives != null && Utils.IsPastDays(givestamp))
            {
                gives = null;
            }

            if (gives != null && gives.Length > 0)
            {
                return account.Excludes(gives);
            }

            return account.friends;
        }
    }
	#endregion
	
    #region Promotion Rewards
	public bool ContainPromotionCode(string code)
	{
		return Utils.ArrayContains<string>(promotions, code);
	}

	/// <summary>
	/// Skips codes already present, so each code is stored once.
	/// </summary>
	public void AddPromotionCode(string code)
	{
		if(!ContainPromotionCode(code))
		{
			Utils.ArrayAdd<string>(ref promotions, code);
		}
	}
	#endregion

	/// <summary>
	/// Every call restamps, so the daily reset counts from the latest add. Merging keeps
	/// duplicates, and on the first call the caller's array is stored as is.
	/// </summary>
	public void AddReqs(string[] uids)
    {
        reqstamp = Utils.ConvertToLocalTimestamp(System.DateTime.Now);
        if (reqs != null)
        {
            reqs = Utils.MergeArray<string>(reqs, reqs.Length, uids, uids.Length);
        }
        else
        {
            reqs = uids;
        }
	}

    public void AddGives( string[] uids )
    {   
        givestamp = Utils.ConvertToLocalTimestamp(System.DateTime.Now);

        if (gives != null)
        {
            gives = Utils.MergeArray<string>(gives, gives.Length, uids, uids.Length);
        }
        else
        {
            gives = uids;
        }
	}

    #region Account

    public SaAccountFB account = new SaAccountFB();

    public event OnLogoutAccount eventLogoutAccount;
    public event OnLoginAccount eventLoginAccount;
    public event OnFriendsUpdate eventFriendsUpdate;
    public event OnGameRequest eventGameRequest;

    /// <summary>
    /// Authenticated means the server handed back a key. IsLogin also needs the platform session to
    /// be live.
    /// </summary>
    public bool IsAuth()
    {
        return (null != account.key); 
    }

    public bool IsLogin()
    {
        if (account.key != null)
        {
            return account.IsLogin();
        }
        return false;
    }

    /// <summary>
    /// Blocks a second Login while one is in flight. It is cleared in OnAuth, on a bad login
    /// answer, and when a pending profile fetch fails.
    /// </summary>
    bool bLogin = false;
    /// <summary>
    /// An existing platform session yields a JSON token string that goes straight to Auth.
    /// Otherwise OnLogin is subscribed before account.Login so that the answer is caught.
    /// </summary>
    public void Login()
    {
        if (bLogin) return;
        
        bLogin = true;
        if (account.IsLogin())
        {
            string token = account.GetToken();
            JsonData obj = JsonMapper.ToObject(token);
            Auth(obj);
        }
        else
        {
            Platform.UnityMessenger.eventPlatformLogin += OnLogin;
            account.Login();
        }
    }

    /// <summary>
    /// The mail timer is stopped before logging out so that no further mail reads run.
    /// </summary>
    public void Logout()
    {
        if (mailTimer != null)
        {
            mailTimer.Invalid();
            mailTimer = null;
        }

        account.Logout();

        if (eventLogoutAccount != null)
        {
            eventLogoutAccount();
        }
    }

    /// <summary>
    /// Only the first pending request, when the counter goes from 0 to 1, subscribes
    /// OnGraphRequest. This keeps the handler from being attached twice.
    /// </summary>
    public void UpdateMe()
    {
        if (0 == m_nGraphRequests++)
        {
            Platform.UnityMessenger.eventPlatformGraphRequest += OnGraphRequest;
        }
        account.GetMe();
    }

    /// <summary>
    /// Uses Unix seconds, unlike the local timestamps used elsewhere. With a stamp of 1000 and now
    /// at 260200, the gap is 259200, equal to the limit, so the list counts as expired. An empty
    /// list is always expired.
    /// </summary>
    public bool IsFriendExpired()
    {
        if (account.friends == null || account.friends.Length == 0) return true;
        
        double curStamp = Utils.ConvertToUnixTimestamp(System.DateTime.Now);
        if ( (curStamp - account.timestamp) >= SaConst.friendsExpiredSecs)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fetches only when no friends are stored. It does not check IsFriendExpired.
    /// </summary>
    public void UpdateFriends()
    {
        if (account.friends == null || account.friends.Length == 0)
        {
            Platform.UnityMessenger.eventPlatformFriends += OnFriends;
            account.FetchFriends();
        }
    }

    /// <summary>
    /// Target users become a JSON array of their PlatformUid values, for example ["a","b"] for two
    /// users. It stays null when no users are given.
    /// </summary>
    public void SendRequest(string title, string message, SaAccount[] users, SaGameRequestFilter filter = SaGameRequestFilter.SaGameRequestFilterNone)
    {
        Platform.UnityMessenger.eventPlatformGameRequest += OnGameRequest;

        string filterusers = null;
        if (users != null && users.Length > 0)
        {
            JsonData node = new JsonData();
            for (int i = 0; i < users.Length; i++)
            {
                node.Add(users[i].PlatformUid);
            }
            filterusers = node.ToJson();
        }
        account.SendRequest(title, message, filterusers, filter);
    }

    #endregion

    #region Platform

    public event OnAppInvite eventAppInvite;
    public event OnShare eventShare;

    public void Invite(string appLink, string imageURL)
    {
        Platform.UnityMessenger.eventPlatformAppInvite += OnAppInvite;
        account.Invite(appLink, imageURL);
    }

    public void Share(string title, string content, string image, string link)
    {
        UnityMessenger.eventPlatformShare += OnShare;
        account.Share(title, content, image, link);
    }

    #endregion

    #region Graph

    public event OnGraphRequest eventGraphRequest;

    /// <summary>
    /// Shares the pending counter with UpdateMe, so both kinds of request are handled by the one
    /// subscription.
    /// </summary>
    public void GraphRequest(string path, string param)
    {
        if (0 == m_nGraphRequests++)
        {
            Platform.UnityMessenger.eventPlatformGraphRequest += OnGraphRequest;
        }
        account.GraphRequest(path, param);
    }
    #endregion

    #region Private
    /// <summary>
    /// The first pass is made with authToken null and the profile incomplete. It parks the token
    /// and fetches the profile. OnGraphRequest calls Auth again while authToken is still set, so
    /// that pass skips this branch and reaches the server.
    /// </summary>
    private void Auth(JsonData token)
    {
        DDJni.ShowProgress("Logging...");

        if (authToken == null && (account.name == null || account.picture == null))
        {
            authToken = token;
            UpdateMe();
            return;
        }

        SaIServer.Current.eventAuthFacebook += OnAuth;
        
        string userID = JsonHelper.GetString(token, "userID");
        string tokenString = JsonHelper.GetString(token, "tokenString");
        // The account uid is set from the platform userID before the server call.
        account.uid = account.FormatUid(userID);
        SaIServer.Current.AuthFacebook(userID, tokenString);
    }

    JsonData authToken = null;

    // Graph and profile requests waiting for their answer: the handler is subscribed once for
    // all of them, and each answer is handled once.
    int m_nGraphRequests = 0;

    /// <summary>
    /// Both userID and tokenString must be present. Otherwise the guard is reset and listeners get
    /// false.
    /// </summary>
    private void OnLogin(string token)
    {
        Platform.UnityMessenger.eventPlatformLogin -= OnLogin;

        JsonData obj = JsonMapper.ToObject(token);
        if (JsonHelper.ContainsKey(obj, "userID") && JsonHelper.ContainsKey(obj, "tokenString"))
        {
            Auth(obj);
        }
        else
        {
            bLogin = false;
            if (eventLoginAccount != null)
            {
                eventLoginAccount(false);
            }
        }
    }

    bool loginRewards = false;
    double reqstamp = 0;
    double givestamp = 0;
    double sharestamp = 0;
    double heartStamp = 0;
	bool shareRewards;
	
    public string[] reqs;
    public string[] gives;
	
    public string[] promotions;

    /// <summary>
    /// Success needs a result, no error, and a "key" in the result. Every other path, including a
    /// missing key, reports false.
    /// </summary>
    void OnAuth(JsonData result, string error, JsonData postData)
    {
        SaIServer.Current.eventAuthFacebook -= OnAuth;

        bLogin = false;

        DDJni.DismissProgress();

        if (result != null && error == null)
        {
            string key = JsonHelper.GetString(result, "key");
            if (key != null)
            {
                account.key = key;
                account.SaveOnLocal();

                UpdateFriends();
                // loginRewards is saved by ToJsonData, so the reward mail goes out once for as
                // long as that save persists.
                if (!loginRewards)
                {
                    loginRewards = true;
					SaMailData.ShareInstance.SendMailRewardLogin();
                }
				
				SaMailData.ShareInstance.ReadMail();
                // Invalidates any earlier timer so that logging in again does not leave two timers
                // reading mail.
                if (mailTimer != null)
                {
                    mailTimer.Invalid();
                }
                // Repeats every readMailInterval seconds, which is 300.
                mailTimer = new SaTimer(SaConst.readMailInterval, OnReadMailTime, true);
                SaTimerMgr.Current.AddTimer(mailTimer);
                
                if (eventLoginAccount != null)
                {
                    eventLoginAccount(true);
                    return;
                }
            }
        }
        if (eventLoginAccount != null)
        {
            eventLoginAccount(false);
        }
    }

    SaTimer mailTimer;

    /// <summary>
    /// A friend list replaces the stored one only if it is a non-empty array. An empty array keeps
    /// the old list and raises no event. Each entry is expected to have picture.data.url.
    /// </summary>
    void OnFriends(string friends)
    {
        Platform.UnityMessenger.eventPlatformFriends -= OnFriends;

        JsonData obj = JsonMapper.ToObject(friends);

        if (obj != null && obj.IsArray)
        {
            if (obj.Count > 0)
            {
                account.friends = new SaAccount[obj.Count];
                for (int i = 0; i < obj.Count; i++)
                {
                    JsonData data = obj[i];
                    SaAccount friend = new SaAccount();
                    friend.uid = account.FormatUid( JsonHelper.GetString(data, "id") );
                    friend.name = JsonHelper.GetString(data, "name");
                    JsonData picture = data["picture"]["data"];
                    friend.picture = JsonHelper.GetString(picture, "url");
                    account.friends[i] = friend;
                }
                account.timestamp = Utils.ConvertToUnixTimestamp(System.DateTime.Now);
                account.SaveOnLocal();

                if (eventFriendsUpdate != null)
                {
                    eventFriendsUpdate(account);
                }
            }
        }
    }

    /// <summary>
    /// The handler always unsubscribes, but it parses only when a listener exists. An "err" key, a
    /// missing "to", or an empty "to" array all report null. Otherwise the recipient platform ids
    /// are passed through FormatUid.
    /// </summary>
    void OnGameRequest(string result)
    {
        Platform.UnityMessenger.eventPlatformGameRequest -= OnGameRequest;

        if (eventGameRequest != null)
        {
            JsonData obj = JsonMapper.ToObject(result);
            if (JsonHelper.ContainsKey(obj, "err"))
            {
                eventGameRequest(null);
            }
            else if (JsonHelper.ContainsKey(obj, "to"))
            {
                JsonData to = obj["to"];
                if (to.IsArray && to.Count > 0)
                {
                    string[] uids = new string[to.Count];

                    for (int i = 0; i < to.Count; ++i)
                    {
                        uids[i] = account.FormatUid((string)to[i]);
                    }

                    eventGameRequest(uids);
                }
                else
                {
                    eventGameRequest(null);
                }
            }
            else
            {
                eventGameRequest(null);
            }
        }
    }

    /// <summary>
    /// Reports true only when didComplete equals 1.
    /// </summary>
    void OnAppInvite(string result)
    {
        Platform.UnityMessenger.eventPlatformAppInvite -= OnAppInvite;

        JsonData obj = JsonMapper.ToObject(result);
        if (JsonHelper.ContainsKey(obj, "didComplete"))
        {
            int status = JsonHelper.GetInt(obj, "didComplete");

            if (eventAppInvite != null)
            {
                eventAppInvite(1 == status);
            }
        }
        else
        {
            if (eventAppInvite != null)
            {
                eventAppInvite(false);
            }
        }
    }

    /// <summary>
    /// The share stamp in SaGameConfig is written only when a listener is attached, because the
    /// write sits inside that check.
    /// </summary>
    void OnShare(string result)
    {
        UnityMessenger.eventPlatformShare -= OnShare;

        if (eventShare != null)
        {
            JsonData obj = JsonMapper.ToObject(result);
            if (JsonHelper.ContainsKey(obj, "err"))
            {
                eventShare(false);
            }
            else
            {
                SaGameConfig.Current.lastSharestamp = Utils.ConvertToLocalTimestamp(System.DateTime.Now);
                eventShare(true);
            }
        }
    }

    /// <summary>
    /// Unsubscribes when the last pending request is answered. A "me" answer stores the profile and
    /// resumes or fails any parked login. Every answer, "me" included, is then forwarded to
    /// eventGraphRequest.
    /// </summary>
    void OnGraphRequest(string result)
    {        
        if (0 == --m_nGraphRequests)
        {
            Platform.UnityMessenger.eventPlatformGraphRequest -= OnGraphRequest;
        }

        JsonData obj = JsonMapper.ToObject(result);

        string path = JsonHelper.GetString(obj, "path");
        if ("me" == path)
        {
            DDJni.DismissProgress();

            bool success = JsonHelper.ContainsKey(obj, "result");
            if (success)
            {
                JsonData data = obj["result"];
                account.name = JsonHelper.GetString(data, "name");
                JsonData pic = data["picture"]["data"];
                account.picture = JsonHelper.GetString(pic, "url");
                account.SaveOnLocal();
            }

            if (authToken != null)
            {
                if (success)
                {
                    Auth(authToken);
                }
                else
                {
                    bLogin = false;

                    if (eventLoginAccount != null)
                    {
                        eventLoginAccount(false);
                    }
                }
                // Cleared only after the Auth call, so that call still sees the token and goes to
                // the server.
                authToken = null;
            }
        }

        if (eventGraphRequest != null)
        {
            eventGraphRequest(obj);
        }
    }
    #endregion

	/// <summary>
	/// Reads only while fewer than mailPageSize (20) mails are held. With 20 mails the tick does
	/// nothing.
	/// </summary>
	void OnReadMailTime(SaTimer timer)
	{
		SaMail[] mails = SaMailData.ShareInstance.Mails;
		if (mails == null || mails.Length < SaConst.mailPageSize )
		{
            SaMailData.ShareInstance.ReadMail();
        }
    }

	#region Parse
	/// <summary>
	/// Missing keys fall back to false or 0. A past stamp drops its list. If a key is absent or its
	/// array is empty, the field keeps its previous value.
	/// </summary>
	public void SetJsonData(JsonData data)
	{
		loginRewards = JsonHelper.GetBool(data, "loginRewards", false);
		reqstamp = JsonHelper.GetDouble(data, "reqstamp", 0);
		givestamp = JsonHelper.GetDouble(data, "givestamp", 0);
		sharestamp = JsonHelper.GetDouble(data, "sharestamp", 0);
		heartStamp = JsonHelper.GetDouble(data, "heartStamp", 0);
		
		// The saved share flag is taken only while its stamp is still within the current day.
		if (Utils.IsPastDays(sharestamp))
		{
			shareRewards = false;
		}
		else
		{
			shareRewards = JsonHelper.GetBool(data, "shareRewards", false);
		}
		
		if (Utils.IsPastDays(reqstamp))
		{
			reqs = null;
		}
		else if (JsonHelper.ContainsKey(data, "reqs"))
		{
			JsonData node = data["reqs"];
			if (node.IsArray && node.Count > 0)
			{
				reqs = new string[node.Count];
				for (int i = 0; i < node.Count; i++)
				{
					reqs[i] = (string)node[i];
				}
			}
		}
		
		if (Utils.IsPastDays(givestamp))
		{
			gives = null;
		}
		else if (JsonHelper.ContainsKey(data, "gives"))
		{
			JsonData node = data["gives"];
			if (node.IsArray && node.Count > 0)
			{
				gives = new string[node.Count];
				for (int i = 0; i < node.Count; i++)
				{
					gives[i] = (string)node[i];
				}
			}
		}
		
		if (JsonHelper.ContainsKey(data, "promotions"))
		{
			JsonData node = data["promotions"];
			if (node.IsArray && node.Count > 0)
			{
				promotions = new string[node.Count];
				for (int i = 0; i < node.Count; i++)
				{
					promotions[i] = (string)node[i];
				}
			}
		}
	}
	
	/// <summary>
	/// Null or empty arrays are left out, and SetJsonData treats a missing key as nothing saved.
	/// </summary>
	public JsonData ToJsonData()
	{
		JsonData data = new JsonData();
		data["loginRewards"] = loginRewards;
		data["reqstamp"] = reqstamp;
		data["givestamp"] = givestamp;
		data["sharestamp"] = sharestamp;
		data["shareRewards"] = shareRewards;
		data["heartStamp"] = heartStamp;
		
		if (reqs != null && reqs.Length > 0)
		{
			JsonData node = new JsonData();
			for (int i = 0; i < reqs.Length; i++)
			{
				node.Add(reqs[i]);
			}
			data["reqs"] = node;
		}
		
		if (gives != null && gives.Length > 0)
		{
			JsonData node = new JsonData();
			for (int i = 0; i < gives.Length; i++)
			{
				node.Add(gives[i]);
			}
			data["gives"] = node;
		}
		
		if (promotions != null && promotions.Length > 0)
		{
			JsonData node = new JsonData();
			for(int i = 0; i < promotions.Length; i++)
			{
				node.Add(promotions[i]);
			}
			data ["promotions"] = node;
		}
		return data;
	}
	#endregion
}
