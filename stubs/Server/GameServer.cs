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
/// Start() runs it on a free port and gives its base URL.
/// </summary>
public static class GameServer
{
    private const string kErrKeyInvalid = "key invalid";
    private const string kErrBadRequest = "bad request";

    private static readonly Dictionary<string, string> s_dicKeyByUser = new Dictionary<string, string>();
    private static readonly Dictionary<string, string> s_dicUserByKey = new Dictionary<string, string>();
    private static readonly Dictionary<string, string> s_dicDeviceByName = new Dictionary<string, string>();
    private static readonly Dictionary<string, string> s_dicNameByDevice = new Dictionary<string, string>();
    private static readonly Dictionary<string, List<JsonObject>> s_dicMailsByUser = new Dictionary<string, List<JsonObject>>();
    private static int s_nNextMailId = 1;

    /// <summary>
    /// Starts the server and gives its base URL: "http://127.0.0.1:PORT".
    /// </summary>
    public static string Start()
    {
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
            Task.Run(() => Serve(listener));
            return strUrl;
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

    /// <summary>
    /// One request at a time, for as long as the program runs.
    /// </summary>
    private static async Task Serve(HttpListener listener)
    {
        while (true)
        {
            Answer(await listener.GetContextAsync().ConfigureAwait(false));
        }
    }

    private static void Answer(HttpListenerContext context)
    {
        HttpListenerResponse response = context.Response;
        try
        {
            JsonObject body = ReadBody(context.Request);
            JsonObject answer = body == null ? Error(kErrBadRequest) : Handle(context.Request.Url.AbsolutePath, body);

            response.StatusCode = answer != null ? 200 : 404;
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
        if (!s_dicKeyByUser.TryGetValue(strUser, out strKey))
        {
            strKey = Guid.NewGuid().ToString("N");
            s_dicKeyByUser[strUser] = strKey;
            s_dicUserByKey[strKey] = strUser;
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
        if (s_dicDeviceByName.TryGetValue(strName, out strHolder) && strHolder != strDevice)
        {
            return Status(0);
        }

        string strOldName;
        if (s_dicNameByDevice.TryGetValue(strDevice, out strOldName))
        {
            s_dicDeviceByName.Remove(strOldName);
        }
        s_dicNameByDevice[strDevice] = strName;
        s_dicDeviceByName[strName] = strDevice;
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
        mail["id"] = (s_nNextMailId++).ToString();
        mail["from"] = strUser;
        mail["type"] = GetString(body, "type") ?? string.Empty;
        mail["coins"] = nCoins;
        mail["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        MailsOf(strTo).Add(mail);
        return Status(1);
    }

    private static string UserOf(JsonObject body)
    {
        string strKey = GetString(body, "key");
        string strUser;
        if (strKey != null && s_dicUserByKey.TryGetValue(strKey, out strUser))
        {
            return strUser;
        }
        return null;
    }

    private static List<JsonObject> MailsOf(string strUser)
    {
        List<JsonObject> listMails;
        if (!s_dicMailsByUser.TryGetValue(strUser, out listMails))
        {
            listMails = new List<JsonObject>();
            s_dicMailsByUser[strUser] = listMails;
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
