using UnityEngine;

/// <summary>
/// App-wide ad settings, read from the game config (SaGameConfig).
/// </summary>
public static class SaAppConfig
{
    /// <summary>
    /// Share (0..1) of automatic interstitials that go to the cached-interstitial network.
    /// </summary>
    public static float GetCBInterstitialRate()
    {
        double rate = JsonHelper.ToDouble(SaGameConfig.Current.GetValue("cbInterstitialRate"), 0);
        return Mathf.Clamp01((float)rate);
    }
}
