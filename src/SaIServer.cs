using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using LitJson;
using UnityEngine;

/// <summary>
/// Client of the game server. Base address: the setting GAME_SERVER_URL, or SaConst.url.
/// Every request is POST {base}{path} with a JSON object as body (Content-Type application/json);
/// every answer is HTTP 200 with a JSON object whose int "status" is 1 when the request was done:
///   POST /_auth/facebook  {"userID": string, "token": string}
///                         -> {"status": 1, "key": string}   (key: the session key of that user)
///   POST /user/set_name   {"name": string, "device": string}
///                         -> {"status": 1} name accepted, {"status": 0} name held by another device
///   POST /user/mail       {"key": string}
///                         -> {"status": 1, "mails": [{"id": string, "from": string, "type": string,
///                             "coins": int, "time": unix seconds}]}
///   POST /user/send_mail  {"key": string, "to": string, "type": string, "coins": int}
///                         -> {"status": 1}
/// An answer {"err": string} (e.g. SaConst.err_key_invalid for an unknown key) is an error.
/// Each call raises its event on the game's frame with (result, error, postData): result is the
/// answer object and error null on success; on failure (network, HTTP status other than 200, an
/// answer that is not a JSON object, "err") result is null and error says why. postData is the body
/// that was sent.
/// </summary>
public class SaIServer : MonoBehaviour
{
    public delegate void OnServerResult(JsonData result, string error, JsonData postData);

    private const int kTimeoutSecs = 10;

    private static SaIServer s_instance;
    private static readonly HttpClient s_httpClient = new HttpClient() { Timeout = TimeSpan.FromSeconds(kTimeoutSecs) };

    private string m_strBaseUrl;

    public event OnServerResult eventAuthFacebook;
    public event OnServerResult eventSetName;
    public event OnServerResult eventReadMail;
    public event OnServerResult eventSendMail;

    /// <summary>
    /// Lives on the messenger object, so it is null until Platform.Init has run.
    /// </summary>
    public static SaIServer Current
    {
        get
        {
            if (s_instance == null && Platform.UnityMessenger != null)
            {
                s_instance = Platform.UnityMessenger.gameObject.AddComponent<SaIServer>();
            }
            return s_instance;
        }
    }

    private void Awake()
    {
        m_strBaseUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        if (string.IsNullOrEmpty(m_strBaseUrl))
        {
            m_strBaseUrl = SaConst.url;
        }
        m_strBaseUrl = m_strBaseUrl.TrimEnd('/');
    }

    public void AuthFacebook(string userID, string token)
    {
        JsonData postData = new JsonData();
        postData["userID"] = userID;
        postData["token"] = token;
        StartCoroutine(Post(SaConst.auth_facebook, postData, (r, e, p) => { if (eventAuthFacebook != null) eventAuthFacebook(r, e, p); }));
    }

    /// <summary>
    /// postData carries "name"; the device id is added so the server knows whose name it is.
    /// </summary>
    public void SetName(JsonData postData)
    {
        postData["device"] = DDJni.GetDeviceId();
        StartCoroutine(Post(SaConst.set_name, postData, (r, e, p) => { if (eventSetName != null) eventSetName(r, e, p); }));
    }

    public void ReadMail(string key)
    {
        JsonData postData = new JsonData();
        postData["key"] = key;
        StartCoroutine(Post(SaConst.user_mail, postData, (r, e, p) => { if (eventReadMail != null) eventReadMail(r, e, p); }));
    }

    public void SendMail(string key, string to, string type, int coins)
    {
        JsonData postData = new JsonData();
        postData["key"] = key;
        postData["to"] = to;
        postData["type"] = type;
        postData["coins"] = coins;
        StartCoroutine(Post(SaConst.user_send_mail, postData, (r, e, p) => { if (eventSendMail != null) eventSendMail(r, e, p); }));
    }

    /// <summary>
    /// The request runs off the game's thread; the coroutine waits for it frame by frame, so the
    /// callback always runs on the game's frame.
    /// </summary>
    private IEnumerator Post(string strPath, JsonData postData, OnServerResult callback)
    {
        string strBody = postData.ToJson();
        Task<string> task = Send(m_strBaseUrl + strPath, strBody);
        while (!task.IsCompleted)
        {
            yield return null;
        }

        JsonData result = null;
        string error = null;
        if (task.IsFaulted || task.IsCanceled)
        {
            Exception ex = task.Exception != null ? task.Exception.GetBaseException() : null;
            error = ex != null ? ex.Message : "request canceled";
        }
        else
        {
            try
            {
                result = JsonMapper.ToObject(task.Result);
            }
            catch (Exception ex)
            {
                error = "bad answer: " + ex.Message;
            }
            if (result != null && !result.IsObject)
            {
                result = null;
                error = "bad answer: not a JSON object";
            }
            if (result != null && JsonHelper.ContainsKey(result, "err"))
            {
                error = JsonHelper.GetString(result, "err", "error");
                result = null;
            }
        }
        if (error != null)
        {
            Debug.Log("SaIServer " + strPath + " failed: " + error);
        }
        callback(result, error, postData);
    }

    private static async Task<string> Send(string strUrl, string strBody)
    {
        using (StringContent content = new StringContent(strBody, Encoding.UTF8, "application/json"))
        using (HttpResponseMessage response = await s_httpClient.PostAsync(strUrl, content).ConfigureAwait(false))
        {
            string strText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpRequestException("HTTP " + (int)response.StatusCode);
            }
            return strText;
        }
    }
}
