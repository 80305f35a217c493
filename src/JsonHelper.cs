using System.Globalization;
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
        if (value == null)
        {
            return defaultValue;
        }
        // A number or a bool comes back as its JSON text.
        return value.IsString ? (string)value : value.ToJson();
    }

    public static int GetInt(JsonData data, string key, int defaultValue = 0)
    {
        JsonData value = GetValue(data, key);
        if (value == null)
        {
            return defaultValue;
        }
        if (value.IsInt)
        {
            return (int)value;
        }
        if (value.IsLong)
        {
            return (int)(long)value;
        }
        if (value.IsDouble)
        {
            return (int)(double)value;
        }
        int nResult;
        if (value.IsString && int.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out nResult))
        {
            return nResult;
        }
        return defaultValue;
    }

    public static long GetLong(JsonData data, string key, long defaultValue = 0)
    {
        JsonData value = GetValue(data, key);
        if (value == null)
        {
            return defaultValue;
        }
        if (value.IsLong)
        {
            return (long)value;
        }
        if (value.IsInt)
        {
            return (int)value;
        }
        if (value.IsDouble)
        {
            return (long)(double)value;
        }
        long lResult;
        if (value.IsString && long.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out lResult))
        {
            return lResult;
        }
        return defaultValue;
    }

    public static double GetDouble(JsonData data, string key, double defaultValue = 0)
    {
        JsonData value = GetValue(data, key);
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
        double dResult;
        if (value.IsString && double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out dResult))
        {
            return dResult;
        }
        return defaultValue;
    }

    public static bool GetBool(JsonData data, string key, bool defaultValue = false)
    {
        JsonData value = GetValue(data, key);
        if (value == null)
        {
            return defaultValue;
        }
        if (value.IsBoolean)
        {
            return (bool)value;
        }
        if (value.IsInt)
        {
            return (int)value != 0;
        }
        bool bResult;
        if (value.IsString && bool.TryParse((string)value, out bResult))
        {
            return bResult;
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
