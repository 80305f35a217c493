using UnityEngine;

/// <summary>
/// Entry point of the native SDK: creates the messenger object that the native side answers to
/// (UnitySendMessage("UnityMessenger", method, text)) and answers whether ads are bought off.
/// </summary>
public static class Platform
{
    public const string kMessengerName = "UnityMessenger";

    /// <summary>
    /// True while the messenger object lives; it is kept across loads, so once Init has run this
    /// stays true for the rest of the run.
    /// </summary>
    public static bool isInited
    {
        get
        {
            return UnityMessenger != null;
        }
    }

    public static UnityMessenger UnityMessenger { get; private set; }

    public static void Init()
    {
        if (isInited)
        {
            return;
        }
        GameObject goMessenger = new GameObject(kMessengerName);
        Object.DontDestroyOnLoad(goMessenger);
        UnityMessenger = goMessenger.AddComponent<UnityMessenger>();
    }

    /// <summary>
    /// Ads are off once the no-ads product is bought (billing, through DDJni).
    /// </summary>
    public static bool IsNoADs()
    {
        return DDJni.IsIAPNoAD();
    }
}
