/// <summary>
/// An app invite ended; completed when the invite was sent.
/// </summary>
public delegate void OnAppInvite(bool completed);
