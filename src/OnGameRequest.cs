/// <summary>
/// A game request was sent to these uids, or null when it failed or went to nobody.
/// </summary>
public delegate void OnGameRequest(string[] uids);
