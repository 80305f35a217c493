using UnityEngine;

/// <summary>
/// Editor stand-in for an interstitial ad: a full-screen panel that, when closed, reports the
/// ad's token as dismissed, as the native side does.
/// </summary>
public class TestInterstitial : MonoBehaviour
{
    [HideInInspector]
    public string token;

    public void OnClickClose()
    {
        if (Platform.UnityMessenger != null)
        {
            Platform.UnityMessenger.gameObject.SendMessage("OnInterstitialDismissed", token);
        }
        Destroy(gameObject);
    }
}
