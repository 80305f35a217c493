using System;
using UnityEngine;

/// <summary>
/// The heart refill clock: below SaConst.maxTimes hearts, one heart comes back every
/// SaConst.recorveySecs seconds. TimeStamp is the Unix time the next heart is due (0 while full).
/// Hearts and the due time are SaGameData's (GetTimes/GetNextTimeStamp read them,
/// OnTimesChanged/OnNextTimeStampChanged write them). It lives on the messenger object, so it is
/// null until Platform.Init has run.
/// </summary>
public class SaRecovery : MonoBehaviour
{
    private static SaRecovery s_instance;

    public static SaRecovery Current
    {
        get
        {
            if (s_instance == null && Platform.UnityMessenger != null)
            {
                s_instance = Platform.UnityMessenger.gameObject.AddComponent<SaRecovery>();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Setting it only moves the clock; the data source is told of changes the clock makes itself.
    /// </summary>
    public double TimeStamp { get; set; }

    private void Awake()
    {
        SaGameData data = SaGameData.ShareInstance;
        if (data != null)
        {
            TimeStamp = data.GetNextTimeStamp();
        }
    }

    private void Update()
    {
        SaGameData data = SaGameData.ShareInstance;
        if (data != null)
        {
            Recover(data, Utils.ConvertToUnixTimestamp(DateTime.Now));
        }
    }

    private void Recover(SaGameData data, double dNow)
    {
        int nTimes = data.GetTimes();
        if (nTimes >= SaConst.maxTimes)
        {
            // Full: the clock stops.
            if (TimeStamp != 0)
            {
                TimeStamp = 0;
                data.OnNextTimeStampChanged(0);
            }
            return;
        }
        if (TimeStamp <= 0)
        {
            // A heart is missing: the clock starts now.
            TimeStamp = dNow + SaConst.recorveySecs;
            data.OnNextTimeStampChanged(TimeStamp);
            return;
        }
        if (dNow < TimeStamp)
        {
            return;
        }
        // Every whole period since the due time gives one more heart (time spent away counts).
        int nBack = 1 + (int)((dNow - TimeStamp) / SaConst.recorveySecs);
        int nTo = Math.Min(SaConst.maxTimes, nTimes + nBack);
        TimeStamp = nTo >= SaConst.maxTimes ? 0 : TimeStamp + (double)(nTo - nTimes) * SaConst.recorveySecs;
        data.OnTimesChanged(nTo);
        data.OnNextTimeStampChanged(TimeStamp);
    }
}
