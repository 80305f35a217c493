/// <summary>
/// Whether a subscription is held; Undefine until the native subscription data is known.
/// </summary>
public enum DGSubsStatus
{
    True,
    False,
    Undefine,
}
