using System;
using LitJson;
using UnityEngine;

/// <summary>
/// Receives the native side's UnitySendMessage("UnityMessenger", method, text) calls: each public
/// method below parses its text and raises its event. Events that callers reach through the type
/// are static; those reached through Platform.UnityMessenger belong to the instance.
/// </summary>
public class UnityMessenger : MonoBehaviour
{
    public static bool applicationIsQuitting = false;

    public static event OnIabPurchaseFinished eventIabPurchaseFinished;
    public static event OnIabRestoreFinished eventIabRestoreFinished;
    public static event Action<DGPurchase[]> eventIabSubscriptions;
    public static event Action<string> eventIabValidateFinished;
    public static event Action<string> eventPlatformShare;

    public event Action<bool> eventRewardedVideoResult;
    public event Action<string> eventInterstitialDismissed;
    public event onFreeCurrency eventTapjoyAddCurrency;
    public event Action<string> eventPlatformLogin;
    public event Action<string> eventPlatformGraphRequest;
    public event Action<string> eventPlatformFriends;
    public event Action<string> eventPlatformGameRequest;
    public event Action<string> eventPlatformAppInvite;

    private void OnApplicationQuit()
    {
        applicationIsQuitting = true;
    }

    /// <summary>
    /// "1": the video was watched to the end; anything else: it was not.
    /// </summary>
    public void OnRewardedVideoResult(string text)
    {
        bool bCompleted = text != null && text.Trim() == "1";
        if (eventRewardedVideoResult != null)
        {
            eventRewardedVideoResult(bCompleted);
        }
    }

    public void OnInterstitialDismissed(string token)
    {
        if (eventInterstitialDismissed != null)
        {
            eventInterstitialDismissed(token);
        }
    }

    /// <summary>
    /// The start interstitial closed (or, without ads, was skipped): it is dismissed like any
    /// interstitial.
    /// </summary>
    public void startInterstitialDidClose(string token)
    {
        OnInterstitialDismissed(token);
    }

    /// <summary>
    /// {"purchase": purchase JSON or null, "error": string or null}.
    /// </summary>
    public void OnIabPurchaseFinished(string text)
    {
        DGPurchase purchase = null;
        string error = null;
        JsonData data = ParseObject(text);
        if (data == null)
        {
            error = "bad purchase result";
        }
        else
        {
            if (data.ContainsKey("purchase") && data["purchase"] != null && data["purchase"].IsObject)
            {
                purchase = new DGPurchase();
                purchase.ParseJson(data["purchase"]);
            }
            if (data.ContainsKey("error") && data["error"] != null)
            {
                error = data["error"].IsString ? (string)data["error"] : data["error"].ToJson();
            }
            else if (purchase == null)
            {
                error = "no purchase";
            }
        }
        if (eventIabPurchaseFinished != null)
        {
            eventIabPurchaseFinished(purchase, error);
        }
    }

    /// <summary>
    /// A JSON array of purchases; an empty or unreadable text gives an empty list.
    /// </summary>
    public void OnIabSubscriptions(string text)
    {
        DGPurchase[] subs = new DGPurchase[0];
        JsonData data = Parse(text);
        if (data != null && data.IsArray)
        {
            subs = new DGPurchase[data.Count];
            for (int i = 0; i < data.Count; ++i)
            {
                subs[i] = new DGPurchase();
                subs[i].ParseJson(data[i]);
            }
        }
        if (eventIabSubscriptions != null)
        {
            eventIabSubscriptions(subs);
        }
    }

    /// <summary>
    /// One purchase JSON; an unreadable text gives null.
    /// </summary>
    public void OnIabRestoreFinished(string text)
    {
        DGPurchase purchase = null;
        JsonData data = ParseObject(text);
        if (data != null)
        {
            purchase = new DGPurchase();
            purchase.ParseJson(data);
        }
        if (eventIabRestoreFinished != null)
        {
            eventIabRestoreFinished(purchase);
        }
    }

    /// <summary>
    /// The prices JSON goes on as it came.
    /// </summary>
    public void OnIabValidateFinished(string text)
    {
        if (eventIabValidateFinished != null)
        {
            eventIabValidateFinished(text);
        }
    }

    public void OnTapjoyAddCurrency(string text)
    {
        int nAmount;
        if (!int.TryParse(text != null ? text.Trim() : null, out nAmount))
        {
            Debug.Log("UnityMessenger: bad currency amount " + text);
            return;
        }
        if (eventTapjoyAddCurrency != null)
        {
            eventTapjoyAddCurrency(nAmount);
        }
    }

    // The platform answers are JSON texts that their listeners parse.

    public void OnPlatformLogin(string text)
    {
        if (eventPlatformLogin != null)
        {
            eventPlatformLogin(text);
        }
    }

    public void OnPlatformGraphRequest(string text)
    {
        if (eventPlatformGraphRequest != null)
        {
            eventPlatformGraphRequest(text);
        }
    }

    public void OnPlatformFriends(string text)
    {
        if (eventPlatformFriends != null)
        {
            eventPlatformFriends(text);
        }
    }

    public void OnPlatformGameRequest(string text)
    {
        if (eventPlatformGameRequest != null)
        {
            eventPlatformGameRequest(text);
        }
    }

    public void OnPlatformAppInvite(string text)
    {
        if (eventPlatformAppInvite != null)
        {
            eventPlatformAppInvite(text);
        }
    }

    public void OnPlatformShare(string text)
    {
        if (eventPlatformShare != null)
        {
            eventPlatformShare(text);
        }
    }

    private static JsonData Parse(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        try
        {
            return JsonMapper.ToObject(text);
        }
        catch (Exception ex)
        {
            Debug.Log("UnityMessenger: bad JSON " + text + " (" + ex.Message + ")");
            return null;
        }
    }

    private static JsonData ParseObject(string text)
    {
        JsonData data = Parse(text);
        return (data != null && data.IsObject) ? data : null;
    }
}
