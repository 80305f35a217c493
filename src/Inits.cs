/*
 * Startup bootstrap. Awake resets storage, then performs the one-time platform and SDK setup
 * guarded by Platform.isInited. Inside that setup it chooses or migrates the A/B group stored
 * under "ab_version" and starts stats with it. It then makes sure a single persistent "GlobalRes"
 * object exists and initialises game data and the guide step. Start caps the frame rate at 60.
 */
using Ixberex;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class Inits : MonoBehaviour
{
    [SerializeField]
    GameObject m_prefabGlobalRes; //Qarth相关资源

    void Awake()
    {
        //重置存储支付机制
        TSingleton<PlayerStorageMgr>.S.InitData();

        if (!Platform.isInited)
        {
            Platform.Init(); // 初始化Platform

            DDJni.DoInitSdk();

            //游戏开始使用全屏广告界面
            DDJni.CacheStartInterstitial();

            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            if (!DGSta.IsStarted())
            {
                //字典缓存
                string strABVersion = PlayerPrefs.GetString("ab_version", string.Empty);
                // On first run each key's int value is copied in key order, so the index
                // RandomIndex returns maps back to the same key in listKeys.
                if (string.IsNullOrEmpty(strABVersion))
                {
                    //避免第一次写的版本格式不一致，导致的所有统计问题
                    Dictionary<string, int> dicAbVersion = SaGameConfig.GetABVersionOriginal();
                    List<string> listKeys = new List<string>(dicAbVersion.Keys);

                    int[] values = new int[listKeys.Count];
                    for (int i = 0; i < listKeys.Count; i++)
                    {
                        values[i] = dicAbVersion[listKeys[i]];
                    }

                    int nIndex = Utils.RandomIndex(values);

                    strABVersion = listKeys[nIndex];

                    PlayerPrefs.SetString("ab_version", strABVersion);
                    PlayerPrefs.Save();
                }
                else
                {
                    // A stored group that appears in the change map is replaced by its mapped
                    // value and saved again.
                    Dictionary<string, string> dicAbVersion = SaGameConfig.GetABVersionChange();
                    if (null != dicAbVersion)
                    {
                        if (dicAbVersion.ContainsKey(strABVersion))
                        {
                            strABVersion = dicAbVersion[strABVersion];
                            PlayerPrefs.SetString("ab_version", strABVersion);
                            PlayerPrefs.Save();
                        }
                    }
                }

                // Players with more than one win start stats without the extra device-info JSON.
                if (TSingleton<PlayerStorageMgr>.S.totalWinCount > 1)
                {
                    DGSta.Start("solitairedaily", DDJni.GetDeviceId(), strABVersion, string.Empty, string.Empty);
                }
                else
                {
                    //第一次游戏：系统版本，手机型号
                    JsonData jd = new JsonData();
                    jd["os_info"] = SystemInfo.operatingSystem;
                    jd["os_type"] = SystemInfo.deviceModel;

                    DGSta.Start("solitairedaily", DDJni.GetDeviceId(), strABVersion, string.Empty, jd.ToJson());
                }

                SaStaRecord.OnEventAppOpen();
            }
        }

        // Looking the object up by name keeps a second instance from being created when this scene
        // loads again.
        GameObject goGlobal = GameObject.Find("GlobalRes");
        if (null == goGlobal)
        {
            goGlobal = GameObject.Instantiate(m_prefabGlobalRes);
            goGlobal.name = "GlobalRes";
            DontDestroyOnLoad(goGlobal);
        }
        TMonoSingleton<DataManager>.S.InitData();

        //存储引导数据
        TSingleton<GuideMgr>.S.SetGuideStepToKeyStep();
    }

    void Start()
    {
        Application.targetFrameRate = 60;
    }
}
