using UnityEngine;

/// <summary>
/// Loads an asset of an asset bundle: bundle "b", asset "a" is the resource "b/a".
/// </summary>
public class SaResourcesLoader
{
    private static SaResourcesLoader s_instance;

    public static SaResourcesLoader GetInstance()
    {
        if (s_instance == null)
        {
            s_instance = new SaResourcesLoader();
        }
        return s_instance;
    }

    public T LoadAsset<T>(string bundleName, string assetName) where T : Object
    {
        T asset = Resources.Load(bundleName + "/" + assetName, typeof(T)) as T;
        if (asset == null)
        {
            Debug.Log("SaResourcesLoader: no " + typeof(T).Name + " " + bundleName + "/" + assetName);
        }
        return asset;
    }
}
