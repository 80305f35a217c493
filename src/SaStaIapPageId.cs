using System;

/// <summary>
/// The shop page a purchase was made from, recorded with the payment. IAPData keeps it (stored with
/// BinaryFormatter, hence Serializable); the game names no page, so it stays 0.
/// </summary>
[Serializable]
public enum SaStaIapPageId
{
}
