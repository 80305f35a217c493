/// <summary>
/// Which friends a game request may go to; the native side receives the int value.
/// </summary>
public enum SaGameRequestFilter
{
    SaGameRequestFilterNone = 0,
}
