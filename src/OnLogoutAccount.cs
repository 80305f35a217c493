/// <summary>
/// The account logged out.
/// </summary>
public delegate void OnLogoutAccount();
