/*
 * Holds one purchase record, copies it field by field, and converts it to and from JSON using
 * Android purchase field names. Parse and ParseJson both go through ParseAndroid, and ToJson goes
 * through ToJsonAndroid.
 */
using System;
using UnityEngine;

public class DGPurchase 
{
    public string productId = string.Empty;
    public Int64 purchaseTimeMs = 0;
    public bool isSubscription;
    public bool isAutoRenewing;
    public Int64 expiresTimeMs = 0;

    public DGPurchase()
    {
    }

    public DGPurchase(DGPurchase purchase)
    {
        productId = purchase.productId;
        purchaseTimeMs = purchase.purchaseTimeMs;
        isSubscription = purchase.isSubscription;
        isAutoRenewing = purchase.isAutoRenewing;
        expiresTimeMs = purchase.expiresTimeMs;
    }

    public static DGPurchase Parse(string json)
    {
        DGPurchase p = new DGPurchase();
        LitJson.JsonData data = LitJson.JsonMapper.ToObject(json);
        p.ParseJson(data);

        return p;
    }

    public void ParseJson(LitJson.JsonData data)
    {
        ParseAndroid(data);
    }

    public LitJson.JsonData ToJson()
    {
        return ToJsonAndroid();
    }


    private void ParseAndroid(LitJson.JsonData data)
    {
        // A record counts as a subscription only when the JSON has an autoRenewing key, whatever
        // its value. ToJsonAndroid writes that key only for subscriptions, so the flag survives a
        // round trip.
        isSubscription = data.ContainsKey("autoRenewing");
        productId = JsonHelper.GetString(data, "productId", string.Empty);
        purchaseTimeMs = JsonHelper.GetLong(data, "purchaseTime", 0);

        if (isSubscription)
        {
            isAutoRenewing = JsonHelper.GetBool(data, "autoRenewing", false);

        }
    }

    private LitJson.JsonData ToJsonAndroid()
    {
        LitJson.JsonData json = new LitJson.JsonData();

        if (isSubscription)
        {
            json["autoRenewing"] = isAutoRenewing;
        }

        json["productId"] = productId;
        json["purchaseTime"] = purchaseTimeMs;

        return json;
    }

}
