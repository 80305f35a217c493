// Stand-in for the Java class com.cocos2d.fendetec.template.UnityIap (Google Play billing).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;

namespace com.cocos2d.fendetec.template
{
    /// <summary>
    /// Billing that answers unpaid: a purchase or subscription ends with an error, no subscription is
    /// held and no-ads is not owned. Only a test's own call (SetPaid) changes that. The
    /// store knows the prices that a test gives it with SetPrice and no others. Answers go to the
    /// game's messenger object.
    /// </summary>
    [JavaClass("com.cocos2d.fendetec.template.UnityIap")]
    public static class UnityIap
    {
        private const string kMessenger = "UnityMessenger";
        private const string kUnpaidError = "Purchase not paid";

        private static readonly HashSet<string> m_setPaid = new HashSet<string>();
        private static readonly Dictionary<string, string> m_dicPrices = new Dictionary<string, string>();
        private static readonly Dictionary<string, long> m_dicSubscriptions = new Dictionary<string, long>();

        #region test-facing calls

        /// <summary>
        /// The next purchase or subscription of this product is paid (once).
        /// </summary>
        public static void SetPaid(string productId)
        {
            m_setPaid.Add(productId);
        }

        /// <summary>
        /// The store's localized price text for a product, e.g. "$1.99".
        /// </summary>
        public static void SetPrice(string productId, string price)
        {
            m_dicPrices[productId] = price;
        }

        #endregion

        public static bool isIAPNoAD()
        {
            return false;
        }

        public static bool isIAPSupported()
        {
            return true;
        }

        /// <summary>
        /// The held subscriptions are known from the start.
        /// </summary>
        public static bool isSubscriptionInited()
        {
            return true;
        }

        public static void purchase(string pid)
        {
            Finish(pid, false);
        }

        public static void subscription(string pid)
        {
            Finish(pid, true);
        }

        /// <summary>
        /// Finds the held subscriptions; each is reported on its own.
        /// </summary>
        public static void restore()
        {
            foreach (KeyValuePair<string, long> pair in m_dicSubscriptions)
            {
                UnityPlayer.UnitySendMessage(kMessenger, "OnIabRestoreFinished", ToJson(pair.Key, pair.Value, true).ToJsonString());
            }
        }

        /// <summary>
        /// pids is "id1|id2|…"; the answer is a JSON object of product id to price text for the
        /// products whose price the store knows.
        /// </summary>
        public static void validate(string pids)
        {
            JsonObject prices = new JsonObject();
            string[] arrIds = (pids ?? string.Empty).Split('|', StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < arrIds.Length; ++i)
            {
                string price;
                if (m_dicPrices.TryGetValue(arrIds[i], out price))
                {
                    prices[arrIds[i]] = price;
                }
            }
            UnityPlayer.UnitySendMessage(kMessenger, "OnIabValidateFinished", prices.ToJsonString());
        }

        /// <summary>
        /// A JSON array of the held subscriptions ("[]" when none).
        /// </summary>
        public static string getSubscriptions()
        {
            JsonArray subs = new JsonArray();
            foreach (KeyValuePair<string, long> pair in m_dicSubscriptions)
            {
                subs.Add(ToJson(pair.Key, pair.Value, true));
            }
            return subs.ToJsonString();
        }

        private static void Finish(string pid, bool bSubscription)
        {
            JsonObject result = new JsonObject();
            if (pid != null && m_setPaid.Remove(pid))
            {
                long lTimeMs = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                if (bSubscription)
                {
                    m_dicSubscriptions[pid] = lTimeMs;
                }
                result["purchase"] = ToJson(pid, lTimeMs, bSubscription);
                result["error"] = null;
            }
            else
            {
                result["purchase"] = null;
                result["error"] = kUnpaidError;
            }
            UnityPlayer.UnitySendMessage(kMessenger, "OnIabPurchaseFinished", result.ToJsonString());
        }

        /// <summary>
        /// The Google Play purchase shape; autoRenewing is present for subscriptions only.
        /// </summary>
        private static JsonObject ToJson(string pid, long lTimeMs, bool bSubscription)
        {
            JsonObject purchase = new JsonObject();
            purchase["productId"] = pid;
            purchase["purchaseTime"] = lTimeMs;
            if (bSubscription)
            {
                purchase["autoRenewing"] = true;
            }
            return purchase;
        }
    }
}
