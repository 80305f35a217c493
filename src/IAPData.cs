/*
 * Serializable purchase entry with a number, a price and per-store ids; iapId always returns the
 * Google Play id.
 */
using UnityEngine;

[System.Serializable]
public class IAPData
{
    public int no;
    public float price;
    [SerializeField]
    private string apppStoreIapId;
    [SerializeField]
    private string googlePlayIapId;

    [HideInInspector]
    public SaStaIapPageId pageId;

    public string iapId
    {
        get
        {
            return googlePlayIapId;
        }
    }
}
