/*
 * Keeps a mailbox that the game server fills. ShareInstance loads the kept copy once, on first
 * use. ReadMail and SendMailRewardLogin post through SaIServer and hook this object's handlers
 * onto its events. The read handler takes the answer's mails and saves them, and a successful send
 * starts a new read. Mails is the state that the handlers and the JSON methods share.
 */
using LitJson;
using UnityEngine;

/// <summary>
/// The player's mailbox on the game server, kept in PlayerPrefs under SaConst.kSaMailData. Reading
/// replaces the kept mails with the server's list. Needs the server key of a logged-in account
/// (SaGameData's).
/// </summary>
public class SaMailData : SaIJson
{
    private const string kMailTypeLogin = "login";

    private static SaMailData s_shareInstance;

    public static SaMailData ShareInstance
    {
        get
        {
            if (s_shareInstance == null)
            {
                s_shareInstance = new SaMailData();
                // The kept copy is loaded only here; after that, Mails changes only through server
                // reads.
                s_shareInstance.ReadOnLocal();
            }
            return s_shareInstance;
        }
    }

    public SaMail[] Mails { get; private set; }

    public void ReadMail()
    {
        string key = GetKey();
        SaIServer server = SaIServer.Current;
        // Without a key (no server-accepted login), or before Platform.Init, nothing is posted and
        // Mails stays as it was.
        if (key == null || server == null)
        {
            return;
        }
        // Removing before adding keeps one subscription, so repeated reads don't run OnReadMail
        // twice for one answer.
        server.eventReadMail -= OnReadMail;
        server.eventReadMail += OnReadMail;
        server.ReadMail(key);
    }

    /// <summary>
    /// Asks the server to send this player the login reward mail (SaConst.loginRewardsCoins).
    /// </summary>
    public void SendMailRewardLogin()
    {
        string key = GetKey();
        SaIServer server = SaIServer.Current;
        if (key == null || server == null)
        {
            return;
        }
        server.eventSendMail -= OnSendMail;
        server.eventSendMail += OnSendMail;
        // The mail goes to this player's own platform id: uid "fb:123" sends to "123".
        server.SendMail(key, SaGameData.ShareInstance.account.PlatformUid, kMailTypeLogin, SaConst.loginRewardsCoins);
    }

    private string GetKey()
    {
        SaGameData gameData = SaGameData.ShareInstance;
        return gameData != null ? gameData.account.key : null;
    }

    private void OnReadMail(JsonData result, string error, JsonData postData)
    {
        // A failed or malformed answer returns early, so the kept mails stay instead of being
        // cleared.
        if (result == null || error != null || !result.ContainsKey("mails") || result["mails"] == null || !result["mails"].IsArray)
        {
            return;
        }
        SetJsonData(result);
        SaveOnLocal();
    }

    /// <summary>
    /// A sent mail is read back at once.
    /// </summary>
    private void OnSendMail(JsonData result, string error, JsonData postData)
    {
        if (result != null && error == null)
        {
            ReadMail();
        }
    }

    private void ReadOnLocal()
    {
        JsonData data = JsonHelper.ParseObject(PlayerPrefs.GetString(SaConst.kSaMailData, string.Empty));
        if (data != null)
        {
            SetJsonData(data);
        }
    }

    private void SaveOnLocal()
    {
        PlayerPrefs.SetString(SaConst.kSaMailData, ToJsonData().ToJson());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// {"mails": [mail, ...]}
    /// </summary>
    public void SetJsonData(JsonData data)
    {
        // Cleared first, so data without a "mails" array leaves Mails null.
        Mails = null;
        if (!data.ContainsKey("mails") || data["mails"] == null || !data["mails"].IsArray)
        {
            return;
        }
        JsonData node = data["mails"];
        Mails = new SaMail[node.Count];
        for (int i = 0; i < node.Count; i++)
        {
            Mails[i] = new SaMail();
            // A non-object entry still takes its slot as an empty mail (coins 0, time 0), so
            // Mails.Length matches the array.
            if (node[i] != null && node[i].IsObject)
            {
                Mails[i].SetJsonData(node[i]);
            }
        }
    }

    public JsonData ToJsonData()
    {
        JsonData data = new JsonData();
        JsonData node = new JsonData();
        node.SetJsonType(JsonType.Array);
        // Null Mails is written as an empty array, so after a save and load Mails is a zero-length
        // array, not null.
        if (Mails != null)
        {
            for (int i = 0; i < Mails.Length; i++)
            {
                node.Add(Mails[i].ToJsonData());
            }
        }
        data["mails"] = node;
        return data;
    }
}
