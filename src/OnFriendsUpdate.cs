/// <summary>
/// The account's friend list was fetched anew.
/// </summary>
public delegate void OnFriendsUpdate(SaAccountFB account);
