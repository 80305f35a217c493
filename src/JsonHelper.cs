using LitJson;

/// <summary>
/// Safe readers of LitJson objects: a missing key, a null value or one of an unusable type gives
/// the default.
/// </summary>
public static class JsonHelper
{
    /// <summary>
    /// The JSON object the text holds; null for an empty text, bad JSON or another kind of value.
    /// </summary>
    public static JsonData ParseObject(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        try
        {
            JsonData data = JsonMapper.ToObject(text);
            return data != null && data.IsObject ? data : null;
        }
        catch (JsonException)
        {
            return null;
        }
    }

    public static bool ContainsKey(JsonData data, string key)
    {
        return data != null && data.IsObject && data.ContainsKey(key);
    }

    public static string GetString(JsonData data, string key, string defaultValue = null)
    {
        JsonData value = GetValue(data, key);
        return value != null && value.IsString ? (string)value : defaultValue;
    }

    public static int GetInt(JsonData data, string key, int defaultValue = 0)
    {
        return (int)ToDouble(GetValue(data, key), defaultValue);
    }

    public static long GetLong(JsonData data, string key, long defaultValue = 0)
    {
        return (long)ToDouble(GetValue(data, key), defaultValue);
    }

    public static double GetDouble(JsonData data, string key, double defaultValue = 0)
    {
        return ToDouble(GetValue(data, key), defaultValue);
    }

    public static bool GetBool(JsonData data, string key, bool defaultValue = false)
    {
        JsonData value = GetValue(data, key);
        return value != null && value.IsBoolean ? (bool)value : defaultValue;
    }

    /// <summary>
    /// The value of a JSON number; the default for null or any other kind of value.
    /// </summary>
    public static double ToDouble(JsonData value, double defaultValue)
    {
        if (value == null)
        {
            return defaultValue;
        }
        if (value.IsDouble)
        {
            return (double)value;
        }
        if (value.IsInt)
        {
            return (int)value;
        }
        if (value.IsLong)
        {
            return (long)value;
        }
        return defaultValue;
    }

    private static JsonData GetValue(JsonData data, string key)
    {
        if (!ContainsKey(data, key))
        {
            return null;
        }
        return data[key];
    }
}
