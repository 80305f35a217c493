/// <summary>
/// A login ended; success once the game server accepted the account.
/// </summary>
public delegate void OnLoginAccount(bool success);
