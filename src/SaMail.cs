using LitJson;

/// <summary>
/// One mail of the game server: who sent it, its kind ("login" for the login reward) and the coins
/// it carries.
/// </summary>
public class SaMail : SaIJson
{
    public string id;
    public string from;
    public string type;
    public int coins;
    /// <summary>
    /// Unix time the mail was sent.
    /// </summary>
    public double time;

    public void SetJsonData(JsonData data)
    {
        id = ReadString(data, "id");
        from = ReadString(data, "from");
        type = ReadString(data, "type");
        coins = SaGameConfig.ToInt(data.ContainsKey("coins") ? data["coins"] : null, 0);
        time = SaGameConfig.ToDouble(data.ContainsKey("time") ? data["time"] : null, 0);
    }

    public JsonData ToJsonData()
    {
        JsonData data = new JsonData();
        data["id"] = id;
        data["from"] = from;
        data["type"] = type;
        data["coins"] = coins;
        data["time"] = time;
        return data;
    }

    private static string ReadString(JsonData data, string key)
    {
        if (!data.ContainsKey(key) || data[key] == null)
        {
            return null;
        }
        return data[key].IsString ? (string)data[key] : data[key].ToJson();
    }
}
