using System;
using UnityEngine;

/// <summary>
/// Small helpers: timestamps, arrays, screen and canvas sizes, weighted random choice.
/// </summary>
public static class Utils
{
    private const double SECONDS_PER_DAY = 86400.0;
    private static readonly DateTime m_dtUnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    private static readonly DateTime m_dtLocalEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);

    public static void Log(string msg)
    {
        Debug.Log(msg);
    }

    public static bool IsIpad()
    {
        return DDJni.IsIpad();
    }

    /// <summary>
    /// Seconds since 1970-01-01 UTC.
    /// </summary>
    public static double ConvertToUnixTimestamp(DateTime date)
    {
        return (date.ToUniversalTime() - m_dtUnixEpoch).TotalSeconds;
    }

    /// <summary>
    /// Seconds since 1970-01-01 on the local clock, so whole days of the stamp are local days.
    /// </summary>
    public static double ConvertToLocalTimestamp(DateTime date)
    {
        DateTime dtLocal = date.Kind == DateTimeKind.Utc ? date.ToLocalTime() : date;
        return (DateTime.SpecifyKind(dtLocal, DateTimeKind.Unspecified) - m_dtLocalEpoch).TotalSeconds;
    }

    /// <summary>
    /// True when a local timestamp (ConvertToLocalTimestamp) falls on a day before today.
    /// </summary>
    public static bool IsPastDays(double localTimestamp)
    {
        double dToday = Math.Floor(ConvertToLocalTimestamp(DateTime.Now) / SECONDS_PER_DAY);
        return Math.Floor(localTimestamp / SECONDS_PER_DAY) < dToday;
    }

    /// <summary>
    /// -1 when the value is not in the array (or the array is null).
    /// </summary>
    public static int ArrayIndexOf<T>(T[] array, T value)
    {
        if (array == null)
        {
            return -1;
        }
        return Array.IndexOf(array, value);
    }

    public static bool ArrayContains<T>(T[] array, T value)
    {
        return ArrayIndexOf(array, value) != -1;
    }

    /// <summary>
    /// Appends value, making the array when it is null.
    /// </summary>
    public static void ArrayAdd<T>(ref T[] array, T value)
    {
        int nLength = array == null ? 0 : array.Length;
        Array.Resize(ref array, nLength + 1);
        array[nLength] = value;
    }

    /// <summary>
    /// The first aLength items of a followed by the first bLength items of b.
    /// </summary>
    public static T[] MergeArray<T>(T[] a, int aLength, T[] b, int bLength)
    {
        T[] merged = new T[aLength + bLength];
        Array.Copy(a, 0, merged, 0, aLength);
        Array.Copy(b, 0, merged, aLength, bLength);
        return merged;
    }

    /// <summary>
    /// A random index chosen with the given weights: index i comes up with probability
    /// weights[i] / sum. Weights of 0 or less are never chosen; with no positive weight it
    /// gives 0.
    /// </summary>
    public static int RandomIndex(int[] weights)
    {
        int nTotal = 0;
        for (int i = 0; i < weights.Length; i++)
        {
            if (weights[i] > 0)
            {
                nTotal += weights[i];
            }
        }
        if (nTotal <= 0)
        {
            return 0;
        }

        int nPick = UnityEngine.Random.Range(0, nTotal);
        for (int i = 0; i < weights.Length; i++)
        {
            if (weights[i] <= 0)
            {
                continue;
            }
            if (nPick < weights[i])
            {
                return i;
            }
            nPick -= weights[i];
        }
        return weights.Length - 1;
    }

    /// <summary>
    /// Size of the root canvas ("Canvas") in UI units; the screen size when there is none.
    /// </summary>
    public static Vector2 GetCanvasSize()
    {
        GameObject goCanvas = GameObject.Find("Canvas");
        if (goCanvas != null)
        {
            RectTransform rectTransform = goCanvas.GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                return rectTransform.rect.size;
            }
        }
        return new Vector2(Screen.width, Screen.height);
    }

    /// <summary>
    /// UI units per screen pixel: multiplies a native size in pixels into canvas units.
    /// </summary>
    public static float GetUIScaleFactor()
    {
        if (Screen.height <= 0)
        {
            return 1f;
        }
        return GetCanvasSize().y / Screen.height;
    }
}
