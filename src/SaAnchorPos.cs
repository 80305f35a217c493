/// <summary>
/// Where a native ad is anchored; the native side receives the int value.
/// </summary>
public enum SaAnchorPos
{
    Center = 0,
}
