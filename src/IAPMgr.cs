/*
 * Runs in-app purchases: each purchase started is saved to "iap.dat" under
 * Application.persistentDataPath as pending, handed to DDJni, and settled when UnityMessenger
 * reports the result. A successful result grants coins, records pay statistics, raises
 * eventPurchaseSuccessed and drops the pending entry. Product prices are requested from DDJni
 * once, kept as a JSON string in PlayerPrefs, and parsed lazily into a dictionary. Awake must run
 * before StartPurchase, because it sets the instance, subscribes to callbacks and creates the
 * pending list that later writes change.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using Ixberex;
using LitJson;

public class IAPMgr : MonoBehaviour
{
    /// <summary>
    /// Product catalogue set in the Unity inspector; it feeds both the ID list sent for price
    /// checks and GetAllIapDatas.
    /// </summary>
    [SerializeField]
    private List<IAPDataNormal> allIapNormalDatas;

    /// <summary>
    /// Pending purchases, newest at index 0; mirrored to iap.dat after every change so they survive
    /// a restart.
    /// </summary>
    private AllIAPDatas purchasingIAPs;
    /// <summary>
    /// Lazy parse of the PlayerPrefs JSON; null means not yet parsed or cleared after new prices
    /// were saved.
    /// </summary>
    private Dictionary<string, string> allIapPrices;
    /// <summary>
    /// Keeps ValidateIAPIds from sending a second request while one is still awaiting
    /// OnIabValidateFinished.
    /// </summary>
    private bool iapIsValidating;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so GetInstance returns null before Awake or after
    /// destruction.
    /// </summary>
    private static IAPMgr instance = null;
    public static IAPMgr GetInstance()
    {
        return instance;
    }

    public delegate void EventDelegate(IAPData iapData);
    public event EventDelegate eventPurchaseSuccessed;

    public List<IAPData> GetAllIapDatas()
    {
        List<IAPData> result = new List<IAPData>();
        foreach (IAPDataNormal data in GetAllNormalIapDatas())
        {
            result.Add(data);
        }
        return result;
    }

    /// <summary>
    /// Returns defaultPrice when no valid price JSON is stored yet or pid is not one of its keys.
    /// </summary>
    public string GetIAPPriceOfProductId(string pid, string defaultPrice)
    {
        Dictionary<string, string> iapPrices = GetAllIapPrices();
        if (iapPrices != null && iapPrices.ContainsKey(pid))
        {
            return iapPrices[pid];
        }
        return defaultPrice;
    }

    public void StartPurchase(IAPData data)
    {
        // The entry is written to disk before the native call, so a result arriving after a
        // restart can still be matched.
        AddPurchasingIAP(data);
        DDJni.Startpurchase(data.iapId);
    }

    private void Awake()
    {
        instance = this;

        UnityMessenger.eventIabPurchaseFinished += this.OnIabPurchaseFinished;
        UnityMessenger.eventIabValidateFinished += this.OnIabValidateFinished;
        
        LoadCachedPurchasingDatas();
        ValidateIAPIds();
    }

    private void OnDestroy()
    {
        UnityMessenger.eventIabPurchaseFinished -= this.OnIabPurchaseFinished;
        UnityMessenger.eventIabValidateFinished -= this.OnIabValidateFinished;
        instance = null;
    }

    private List<IAPDataNormal> GetAllNormalIapDatas()
    {
        return allIapNormalDatas;
    }
    
    // ======================================= Purchasing logic
    private void LoadCachedPurchasingDatas()
    {
        // Loads only once; later calls keep the list already in memory.
        if (purchasingIAPs == null)
        {
            if (File.Exists(Application.persistentDataPath + "/iap.dat"))
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                // The binder makes Deserialize throw SerializationException for any type it
                // rejects, which the catch below turns into an empty list.
                binaryFormatter.Binder = new PurchasingDataBinder();
                FileStream file = File.Open(Application.persistentDataPath + "/iap.dat", FileMode.Open);
                try
                {
                    // A readable object of another type also gives null through the as cast and is
                    // replaced below.
                    purchasingIAPs = binaryFormatter.Deserialize(file) as AllIAPDatas;
                }
                catch (SerializationException)
                {
                    purchasingIAPs = null;
                }
                file.Close();
            }
            if (purchasingIAPs == null)
            {
                purchasingIAPs = new AllIAPDatas();
            }
        }
    }
    
    private void AddPurchasingIAP(IAPData data)
    {
        // Both branches give the same order: with [A] cached, starting B gives [B, A].
        if (purchasingIAPs.datas.Count == 0)
        {
            purchasingIAPs.datas.Add(data);
        }
        else
        {
            purchasingIAPs.datas.Insert(0, data);
        }
        // The whole list is rewritten each time, replacing the previous file.
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/iap.dat");
        binaryFormatter.Serialize(file, purchasingIAPs);
        file.Close();
    }
    
    private void RemovingPurchasingIAP(IAPData iapData)
    {
        purchasingIAPs.datas.Remove(iapData);
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/iap.dat");
        binaryFormatter.Serialize(file, purchasingIAPs);
        file.Close();
    }
    
    private List<string> GetAllProductIDs()
    {
        List<string> result = new List<string>();
        foreach (IAPDataNormal data in GetAllNormalIapDatas())
        {
            result.Add(data.iapId);
        }
        return result;
    }

    private void OnIabPurchaseFinished(DGPurchase purchase, string error)
    {
        if (error != null)
        {
            // The purchase just started (the first cached) ended unpaid: it no longer waits.
            if (purchasingIAPs.datas.Count > 0)
            {
                RemovingPurchasingIAP(purchasingIAPs.datas[0]);
            }
            return;
        }

        // Matching is by product ID only; the first pending entry with that ID, the newest one, is
        // the one credited and removed.
        string pid = purchase.productId;
        
        bool foundIAPData = false;
        int i = 0;
        while (i != purchasingIAPs.datas.Count)
        {
            IAPData iapData = purchasingIAPs.datas[i];
            if (iapData.iapId == pid)
            {
                if (foundIAPData)
                {
                    RemovingPurchasingIAP(iapData);
                    continue;
                }
                foundIAPData = true;
                if (iapData is IAPDataNormal)
                {
                    IAPDataNormal normalIapData = iapData as IAPDataNormal;
                    int num = normalIapData.coinNum;
                    TMonoSingleton<DataManager>.S.AddCoin(num, true);
                    // A value of 1 is treated as unset, so only the first pay stores the current
                    // win count plus one.
                    if (SaStaRecord.FirstPayMaxLevel == 1)
                    {
                        SaStaRecord.FirstPayMaxLevel = TSingleton<PlayerStorageMgr>.S.totalWinCount + 1;
                    }
                    SaStaRecord.OnPay(iapData.price, 20, DGSta.IapType.Dollars, normalIapData.pageId,
                        TSingleton<PlayerStorageMgr>.S.totalWinCount + 1);
                }

                if (eventPurchaseSuccessed != null)
                {
                    eventPurchaseSuccessed(iapData);
                }

                RemovingPurchasingIAP(iapData);
                break;
            }
            i++;
        }
    }    
    
    // ======================================= Price of product
    private Dictionary<string, string> GetAllIapPrices()
    {
        if (allIapPrices == null)
        {
            string cachedJsonStr = PlayerPrefs.GetString("IAPPrices", null);
            // A length of two or less rejects an empty string and a bare "{}".
            if (cachedJsonStr == null || cachedJsonStr.Length <= 2)
            {
                return null;
            }
            JsonData list = JsonMapper.ToObject(cachedJsonStr);
            if (list == null || !list.IsObject)
            {
                return null;
            }
            allIapPrices = new Dictionary<string, string>();
            // Each key is a product ID; values are read as strings through JsonHelper, with null
            // as its default.
            foreach (string pid in list.Keys)
            {
                allIapPrices[pid] = JsonHelper.GetString(list, pid, null);
            }
        }
        return allIapPrices;
    }
    
    private void ValidateIAPIds()
    {
        // Called only from Awake: once a price JSON is stored, later launches send no validation
        // request.
        if (GetAllIapPrices() != null)
        {
            return;
        }
        if (iapIsValidating)
        {
            return;
        }
        DDJni.ValidateIAPIds(GetInstance().GetAllProductIDs());
        iapIsValidating = true;
    }

    private void OnIabValidateFinished(string iapPrices)
    {
        iapIsValidating = false;
        // An empty or too short reply leaves the old prices untouched and lets a later call
        // request again.
        if (iapPrices == null || iapPrices.Length <= 2)
        {
            return;
        }
        // Clearing the parsed dictionary makes the next GetAllIapPrices reparse the newly saved
        // string.
        allIapPrices = null;
        PlayerPrefs.SetString("IAPPrices", iapPrices);
        PlayerPrefs.Save();
    }

    private sealed class PurchasingDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Builds the assembly-qualified name from the stream's two parts; a type that cannot
            // be found becomes null and is rejected.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Unexpected type in purchase cache: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// Recursive check: List&lt;IAPDataNormal&gt;[] passes through the array, then
        /// List&lt;&gt;, then its argument, while Dictionary&lt;string, string&gt; fails as a
        /// generic type other than List&lt;&gt;.
        /// </summary>
        private static bool IsAllowed(Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
            {
                return true;
            }
            if (type.IsGenericType)
            {
                if (type.GetGenericTypeDefinition() != typeof(List<>))
                {
                    return false;
                }
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                    {
                        return false;
                    }
                }
                return true;
            }
            // Any other type passes only when it is declared in the same assembly as IAPMgr.
            return type.Assembly == typeof(IAPMgr).Assembly;
        }
    }
}
