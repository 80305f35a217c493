/*
 * IAPData entry that also carries a coin amount.
 */
using UnityEngine;
[System.Serializable]
public class IAPDataNormal : IAPData
{
    public int coinNum;
}
