/// <summary>
/// A purchase ended: error is null on success, and purchase is null when nothing was bought.
/// </summary>
public delegate void OnIabPurchaseFinished(DGPurchase purchase, string error);
