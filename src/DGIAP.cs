/*
 * Keeps an in-memory map of subscription purchases keyed by product id. Init fills it from the
 * native subscription list, then keeps it current through UnityMessenger events. A full
 * subscription list replaces the map, and a finished purchase adds or overwrites one entry.
 * hasSubScription answers True for any mapped product; otherwise it uses the native initialised
 * flag to choose between False and Undefine.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DGIAP
{
  static bool sIsSubscriptionInited = false;

  const string kSubs = "DGIAP_kSubs";

  static DGIAP sInstance = null;

  Dictionary<string, DGPurchase> mSubs = new Dictionary<string, DGPurchase>();

  public static DGIAP Instance {
    get {
      if (sInstance == null) {
        sInstance = new DGIAP();
      }
      return sInstance; 
    }
  }

  public static bool IsSubscriptionInited {
    get {
      // Only a true result is cached; while the native side reports false, each read asks DDJni
      // again.
      if (sIsSubscriptionInited) {
         return true;
       }

      sIsSubscriptionInited = DDJni.IsSubscriptionInited();

      return sIsSubscriptionInited;
    }
  }

  public void Init()
	{
		mSubs.Clear ();

		GetSubscriptions ();

    // Removing the handler before adding it means calling Init twice still leaves one handler per
    // event.
    UnityMessenger.eventIabSubscriptions -= this.OnIabSubscriptions;
    UnityMessenger.eventIabSubscriptions += this.OnIabSubscriptions;

    UnityMessenger.eventIabPurchaseFinished -= this.OnIabPurchaseFinished;
    UnityMessenger.eventIabPurchaseFinished += this.OnIabPurchaseFinished;
	}


	public DGSubsStatus hasSubScription(string productId, Int64 nowUtcSecs)
	{
		if (mSubs.ContainsKey (productId)) {
			DGPurchase pu = mSubs [productId];

			if (pu.isAutoRenewing) {
				return DGSubsStatus.True;
			}

			return DGSubsStatus.True;
		}


		if (!IsSubscriptionInited) {
			return DGSubsStatus.Undefine;
		}

		return DGSubsStatus.False;
	}

	public DGPurchase GetSubScription (string productId)
	{
		if (mSubs.ContainsKey (productId)) {
			DGPurchase pu = mSubs [productId];

			return pu;
		}

		return null;
	}

	private void OnIabPurchaseFinished(DGPurchase purchase, string error)
	{
		if (error != null) {
			return;
		}

		if (purchase.isSubscription) {
			mSubs[purchase.productId] = purchase;
		}
	}


	private void OnIabSubscriptions(DGPurchase[] subs)
	{
		mSubs.Clear ();

		if (subs != null) {
			for (int i = 0; i < subs.Length; ++i) {
				DGPurchase pu = subs [i];
				mSubs [pu.productId] = pu;
			}
		}
	}

	private void OnSubsData(LitJson.JsonData data)
	{
		for (int i = 0; i < data.Count; ++i) {
			DGPurchase p = new DGPurchase ();
			p.ParseJson (data [i]);

			if (!string.IsNullOrEmpty (p.productId)) {
				// Entries without a productId are dropped, and for duplicate ids the later entry
				// wins.
				mSubs [p.productId] = p;
			} else { 
				
			}
		}
	}
	private void GetSubscriptions()
	{
		string subs = DDJni.GetSubscriptions ();

		// Requiring a length above 2 skips an empty string or a bare [] before parsing.
		if (subs.Length > 2) {
			LitJson.JsonData arr = LitJson.JsonMapper.ToObject (subs);
			if (arr.Count > 0) {
				OnSubsData (arr);
			}
		}
	}


	private void SaveSubs()
	{
		if (mSubs.Count == 0) {
			PlayerPrefs.SetString (kSubs, string.Empty);
		}
		else {
			LitJson.JsonData arr = new LitJson.JsonData ();
			arr.SetJsonType (LitJson.JsonType.Array);

			foreach (var pair in mSubs) {
				// A copy is changed, so clearing the flag for storage leaves the live map entry
				// untouched.
				DGPurchase ss = new DGPurchase (pair.Value);

				// server will judge is auto renewing
				// cancel renewing will not punish with out subscript
				ss.isAutoRenewing = false;

				LitJson.JsonData item = ss.ToJson ();
				if (item != null) {
					arr.Add (item);
				}
			}


			PlayerPrefs.SetString (kSubs, arr.ToJson ());
		}

		PlayerPrefs.Save ();
	}

	private void ReadSubs()
	{
		string _s = PlayerPrefs.GetString (kSubs, string.Empty);

		if (_s.Length > 2) {
			LitJson.JsonData arr = LitJson.JsonMapper.ToObject (_s);
			if (arr.Count > 0) {
				OnSubsData (arr);
			}
		}
	}


}
