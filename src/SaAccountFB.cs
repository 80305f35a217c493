using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The player's Facebook account, through DGFacebook. The native answers come back on the
/// UnityMessenger events that SaGameData listens to. Saved as JSON in PlayerPrefs under
/// SaConst.kSaAccount: uid, name, picture, the game server's key, the friends and when they were
/// fetched.
/// </summary>
public class SaAccountFB : SaAccount, SaIJson
{
    private const string kUidPrefix = "fb:";
    private const string kPermissions = "public_profile,user_friends";
    private const string kMeFields = "fields=name,picture";
    private const string kFriendsFields = "fields=id,name,picture";
    private const int kFriendsLimit = 100;

    /// <summary>
    /// The game server's session key, null until the server accepted the account.
    /// </summary>
    public string key;
    public SaAccount[] friends;
    /// <summary>
    /// Unix time the friends were fetched.
    /// </summary>
    public double timestamp;

    public void ReadOnLocal()
    {
        JsonData data = JsonHelper.ParseObject(PlayerPrefs.GetString(SaConst.kSaAccount, string.Empty));
        if (data != null)
        {
            SetJsonData(data);
        }
    }

    public void SaveOnLocal()
    {
        PlayerPrefs.SetString(SaConst.kSaAccount, ToJsonData().ToJson());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Whether the Facebook session is live.
    /// </summary>
    public bool IsLogin()
    {
        return DGFacebook.IsLogin();
    }

    /// <summary>
    /// The live session's login JSON, {"userID", "tokenString"}, as the login answer gives it.
    /// </summary>
    public string GetToken()
    {
        return DGFacebook.GetToken();
    }

    public void Login()
    {
        DGFacebook.Login(kPermissions);
    }

    /// <summary>
    /// Ends the session and forgets the account here.
    /// </summary>
    public void Logout()
    {
        DGFacebook.Logout();

        uid = null;
        name = null;
        picture = null;
        key = null;
        friends = null;
        timestamp = 0;
        SaveOnLocal();
    }

    public void GetMe()
    {
        DGFacebook.GraphRequest("me", kMeFields);
    }

    public void FetchFriends()
    {
        DGFacebook.FetchFriends(kFriendsLimit, kFriendsFields);
    }

    /// <summary>
    /// filterUsersJson is a JSON array of platform ids (or null for no preset recipients); the
    /// native side takes them comma-separated.
    /// </summary>
    public void SendRequest(string title, string message, string filterUsersJson, SaGameRequestFilter filter)
    {
        List<string> listIds = new List<string>();
        if (!string.IsNullOrEmpty(filterUsersJson))
        {
            JsonData users = JsonMapper.ToObject(filterUsersJson);
            if (users != null && users.IsArray)
            {
                for (int i = 0; i < users.Count; i++)
                {
                    if (users[i] != null && users[i].IsString)
                    {
                        listIds.Add((string)users[i]);
                    }
                }
            }
        }
        DGFacebook.SendRequest(title, message, string.Join(",", listIds), (int)filter);
    }

    /// <summary>
    /// The invite carries this player's id as its promotion code and the promotion text.
    /// </summary>
    public void Invite(string appLink, string imageURL)
    {
        string code = PlatformUid != null ? PlatformUid : string.Empty;
        DGFacebook.Invite(appLink, imageURL, code, string.Format(SaConst.promotionDes, SaConst.promotionCoins));
    }

    public void Share(string title, string content, string image, string link)
    {
        DGFacebook.Share(title, content, image, link);
    }

    public void GraphRequest(string path, string param)
    {
        DGFacebook.GraphRequest(path, param);
    }

    /// <summary>
    /// The uid of a Facebook id ("123" gives "fb:123").
    /// </summary>
    public string FormatUid(string platformUid)
    {
        if (platformUid == null)
        {
            return null;
        }
        return kUidPrefix + platformUid;
    }

    /// <summary>
    /// The friends whose uid is not among uids.
    /// </summary>
    public SaAccount[] Excludes(string[] uids)
    {
        if (friends == null)
        {
            return null;
        }
        List<SaAccount> listFriends = new List<SaAccount>();
        for (int i = 0; i < friends.Length; i++)
        {
            if (uids == null || System.Array.IndexOf(uids, friends[i].uid) < 0)
            {
                listFriends.Add(friends[i]);
            }
        }
        return listFriends.ToArray();
    }

    public void SetJsonData(JsonData data)
    {
        uid = JsonHelper.GetString(data, "uid");
        name = JsonHelper.GetString(data, "name");
        picture = JsonHelper.GetString(data, "picture");
        key = JsonHelper.GetString(data, "key");
        timestamp = JsonHelper.GetDouble(data, "timestamp", 0);
        friends = null;
        if (data.ContainsKey("friends") && data["friends"] != null && data["friends"].IsArray)
        {
            JsonData node = data["friends"];
            friends = new SaAccount[node.Count];
            for (int i = 0; i < node.Count; i++)
            {
                SaAccount friend = new SaAccount();
                friend.uid = JsonHelper.GetString(node[i], "uid");
                friend.name = JsonHelper.GetString(node[i], "name");
                friend.picture = JsonHelper.GetString(node[i], "picture");
                friends[i] = friend;
            }
        }
    }

    public JsonData ToJsonData()
    {
        JsonData data = new JsonData();
        data["uid"] = uid;
        data["name"] = name;
        data["picture"] = picture;
        data["key"] = key;
        data["timestamp"] = timestamp;
        if (friends != null)
        {
            JsonData node = new JsonData();
            node.SetJsonType(JsonType.Array);
            for (int i = 0; i < friends.Length; i++)
            {
                JsonData friend = new JsonData();
                friend["uid"] = friends[i].uid;
                friend["name"] = friends[i].name;
                friend["picture"] = friends[i].picture;
                node.Add(friend);
            }
            data["friends"] = node;
        }
        return data;
    }
}
