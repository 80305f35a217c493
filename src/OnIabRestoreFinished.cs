/// <summary>
/// A purchase came back from a restore.
/// </summary>
public delegate void OnIabRestoreFinished(DGPurchase purchase);
