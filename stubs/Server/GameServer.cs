// Stand-in for the game server that SaIServer calls (the paths in SaConst), on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

/// <summary>
/// The game server, kept in memory. Every request is POST with a JSON object body; every answer is
/// HTTP 200 with a JSON object: {"status": 1} when done, {"status": 0} when refused, {"err": …} for
/// an unknown session key or a request it cannot read.
///   /_auth/facebook {"userID", "token"}            -> {"status": 1, "key"} (one key per user)
///   /user/set_name  {"name", "device"}             -> 1, or 0 when another device holds the name
///   /user/mail      {"key"}                        -> {"status": 1, "mails": [{"id", "from", "type", "coins", "time"}]}
///   /user/send_mail {"key", "to", "type", "coins"} -> 1; the mail waits for user "to"
///   /user/del_mail  {"key", "id"}                  -> 1, or 0 when that user has no such mail
/// Start() runs it on a free port and gives its base URL; Stop() ends it.
/// </summary>
public static class GameServer
{
    private const string kErrKeyInvalid = "key invalid";
    private const string kErrBadRequest = "bad request";

    private static readonly object m_lock = new object();
    private static HttpListener m_listener;
    private static string m_strUrl;

    private static Dictionary<string, string> m_dicKeyByUser;
    private static Dictionary<string, string> m_dicUserByKey;
    private static Dictionary<string, string> m_dicDeviceByName;
    private static Dictionary<string, string> m_dicNameByDevice;
    private static Dictionary<string, List<JsonObject>> m_dicMailsByUser;
    private static int m_nNextMailId;

    /// <summary>
    /// Starts the server with empty state (or gives the running one's URL): "http://127.0.0.1:PORT".
    /// </summary>
    public static string Start()
    {
        lock (m_lock)
        {
            if (m_listener != null)
            {
                return m_strUrl;
            }

            m_dicKeyByUser = new Dictionary<string, string>();
            m_dicUserByKey = new Dictionary<string, string>();
            m_dicDeviceByName = new Dictionary<string, string>();
            m_dicNameByDevice = new Dictionary<string, string>();
            m_dicMailsByUser = new Dictionary<string, List<JsonObject>>();
            m_nNextMailId = 1;

            // A port that was free a moment ago can be taken before the listener binds it: try again.
            for (int nTry = 0; ; ++nTry)
            {
                string strUrl = "http://127.0.0.1:" + FreePort();
                HttpListener listener = new HttpListener();
                listener.Prefixes.Add(strUrl + "/");
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException)
                {
                    listener.Close();
                    if (nTry >= 4)
                    {
                        throw;
                    }
                    continue;
                }
                m_listener = listener;
                m_strUrl = strUrl;
                break;
            }

            HttpListener running = m_listener;
            Task.Run(() => Serve(running));
            return m_strUrl;
        }
    }

    public static void Stop()
    {
        lock (m_lock)
        {
            if (m_listener == null)
            {
                return;
            }
            m_listener.Close();
            m_listener = null;
            m_strUrl = null;
        }
    }

    private static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int nPort = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return nPort;
    }

    private static async Task Serve(HttpListener listener)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync().ConfigureAwait(false);
            }
            catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                return;
            }
            Answer(context);
        }
    }

    private static void Answer(HttpListenerContext context)
    {
        HttpListenerResponse response = context.Response;
        try
        {
            int nStatus = 200;
            JsonObject answer = null;
            string strPath = context.Request.Url.AbsolutePath;
            if (context.Request.HttpMethod != "POST")
            {
                nStatus = 405;
            }
            else
            {
                JsonObject body = ReadBody(context.Request);
                if (body == null)
                {
                    answer = Error(kErrBadRequest);
                }
                else
                {
                    lock (m_lock)
                    {
                        answer = Handle(strPath, body);
                    }
                    if (answer == null)
                    {
                        nStatus = 404;
                    }
                }
            }

            response.StatusCode = nStatus;
            if (answer != null)
            {
                byte[] arrBytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
                response.ContentType = "application/json; charset=utf-8";
                response.ContentLength64 = arrBytes.Length;
                response.OutputStream.Write(arrBytes, 0, arrBytes.Length);
            }
        }
        finally
        {
            response.Close();
        }
    }

    private static JsonObject ReadBody(HttpListenerRequest request)
    {
        try
        {
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return JsonNode.Parse(reader.ReadToEnd()) as JsonObject;
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary>
    /// The answer for one request, or null for a path the server does not have.
    /// </summary>
    private static JsonObject Handle(string strPath, JsonObject body)
    {
        switch (strPath)
        {
            case "/_auth/facebook":
                return AuthFacebook(body);
            case "/user/set_name":
                return SetName(body);
            case "/user/mail":
                return ReadMail(body);
            case "/user/send_mail":
                return SendMail(body);
            case "/user/del_mail":
                return DeleteMail(body);
            default:
                return null;
        }
    }

    private static JsonObject AuthFacebook(JsonObject body)
    {
        string strUser = GetString(body, "userID");
        if (string.IsNullOrEmpty(strUser) || string.IsNullOrEmpty(GetString(body, "token")))
        {
            return Error(kErrBadRequest);
        }

        string strKey;
        if (!m_dicKeyByUser.TryGetValue(strUser, out strKey))
        {
            strKey = Guid.NewGuid().ToString("N");
            m_dicKeyByUser[strUser] = strKey;
            m_dicUserByKey[strKey] = strUser;
        }
        JsonObject answer = Status(1);
        answer["key"] = strKey;
        return answer;
    }

    /// <summary>
    /// A device holds one name; taking a new one frees its old one.
    /// </summary>
    private static JsonObject SetName(JsonObject body)
    {
        string strName = GetString(body, "name");
        string strDevice = GetString(body, "device");
        if (string.IsNullOrEmpty(strName) || strDevice == null)
        {
            return Error(kErrBadRequest);
        }

        string strHolder;
        if (m_dicDeviceByName.TryGetValue(strName, out strHolder) && strHolder != strDevice)
        {
            return Status(0);
        }

        string strOldName;
        if (m_dicNameByDevice.TryGetValue(strDevice, out strOldName))
        {
            m_dicDeviceByName.Remove(strOldName);
        }
        m_dicNameByDevice[strDevice] = strName;
        m_dicDeviceByName[strName] = strDevice;
        return Status(1);
    }

    private static JsonObject ReadMail(JsonObject body)
    {
        string strUser = UserOf(body);
        if (strUser == null)
        {
            return Error(kErrKeyInvalid);
        }

        JsonArray mails = new JsonArray();
        foreach (JsonObject mail in MailsOf(strUser))
        {
            mails.Add(mail.DeepClone());
        }
        JsonObject answer = Status(1);
        answer["mails"] = mails;
        return answer;
    }

    private static JsonObject SendMail(JsonObject body)
    {
        string strUser = UserOf(body);
        if (strUser == null)
        {
            return Error(kErrKeyInvalid);
        }
        string strTo = GetString(body, "to");
        int nCoins;
        if (string.IsNullOrEmpty(strTo) || !TryGetInt(body, "coins", out nCoins))
        {
            return Error(kErrBadRequest);
        }

        JsonObject mail = new JsonObject();
        mail["id"] = (m_nNextMailId++).ToString();
        mail["from"] = strUser;
        mail["type"] = GetString(body, "type") ?? string.Empty;
        mail["coins"] = nCoins;
        mail["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        MailsOf(strTo).Add(mail);
        return Status(1);
    }

    private static JsonObject DeleteMail(JsonObject body)
    {
        string strUser = UserOf(body);
        if (strUser == null)
        {
            return Error(kErrKeyInvalid);
        }
        string strId = GetString(body, "id");
        int nRemoved = MailsOf(strUser).RemoveAll((JsonObject mail) => (string)mail["id"] == strId);
        return Status(nRemoved > 0 ? 1 : 0);
    }

    private static string UserOf(JsonObject body)
    {
        string strKey = GetString(body, "key");
        string strUser;
        if (strKey != null && m_dicUserByKey.TryGetValue(strKey, out strUser))
        {
            return strUser;
        }
        return null;
    }

    private static List<JsonObject> MailsOf(string strUser)
    {
        List<JsonObject> listMails;
        if (!m_dicMailsByUser.TryGetValue(strUser, out listMails))
        {
            listMails = new List<JsonObject>();
            m_dicMailsByUser[strUser] = listMails;
        }
        return listMails;
    }

    /// <summary>
    /// A string member, or null when it is missing or not a string.
    /// </summary>
    private static string GetString(JsonObject body, string strName)
    {
        JsonValue value = body[strName] as JsonValue;
        string strValue;
        if (value != null && value.TryGetValue<string>(out strValue))
        {
            return strValue;
        }
        return null;
    }

    private static bool TryGetInt(JsonObject body, string strName, out int nValue)
    {
        nValue = 0;
        JsonValue value = body[strName] as JsonValue;
        return value != null && value.GetValueKind() == JsonValueKind.Number && value.TryGetValue<int>(out nValue);
    }

    private static JsonObject Status(int nStatus)
    {
        JsonObject answer = new JsonObject();
        answer["status"] = nStatus;
        return answer;
    }

    private static JsonObject Error(string strError)
    {
        JsonObject answer = new JsonObject();
        answer["err"] = strError;
        return answer;
    }
}
