/// <summary>
/// Raised by a Card when its move or flip has finished.
/// </summary>
public delegate void CardCallback(Card card);
