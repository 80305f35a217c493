/// <summary>
/// Which banner a banner request is recorded for; the int value goes to the native side as the
/// tracker (DDJni.ShowAD's default tracker is 0).
/// </summary>
public enum SaStaBannerTracker
{
    Banner = 0,
}
