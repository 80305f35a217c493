/// <summary>
/// A share ended.
/// </summary>
public delegate void OnShare(bool success);
