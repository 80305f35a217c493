/// <summary>
/// Where the native sticker ad shows; the native side receives the int value. The game names no
/// position, so only the default (0) is ever sent.
/// </summary>
public enum FendetecGameShowStickeePosition
{
}
