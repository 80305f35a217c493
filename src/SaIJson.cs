using LitJson;

/// <summary>
/// An object saved and loaded as JSON.
/// </summary>
public interface SaIJson
{
    void SetJsonData(JsonData data);
    JsonData ToJsonData();
}
