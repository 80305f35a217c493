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
        id = JsonHelper.GetString(data, "id");
        from = JsonHelper.GetString(data, "from");
        type = JsonHelper.GetString(data, "type");
        coins = JsonHelper.GetInt(data, "coins", 0);
        time = JsonHelper.GetDouble(data, "time", 0);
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
}
