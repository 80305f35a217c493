/// <summary>
/// Coins earned on the offer wall.
/// </summary>
public delegate void onFreeCurrency(int amount);
