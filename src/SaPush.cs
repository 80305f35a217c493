/*
 * Schedules local notifications for a daily challenge reminder, a seven-day daily bonus series and
 * a five-minute idle wake-up, and records in PlayerPrefs when an armed wake-up push falls due, so
 * the first check after that time can log it through DGSta. A lazily created singleton refreshes
 * the challenge reminder on construction and checks pending pushes, while the app's pause, resume
 * and quit callbacks drive the rest. Per-push state lives under keys built from a prefix plus the
 * push id. Pause counts are kept per day in PlayerPrefs, but the debounce time is held only in
 * memory.
 */
using System;
using UnityEngine;

public class SaPush
{
    public const int kPushNotificationBaseId = 11000;
    public const string kUpdateTime = "SaPush_UpdateTime";
    public const string kAwakenStatus = "SaPush_AwakenStatus";
    public const string kAwakenPushTime = "SaPush_AwakenTime";
    public const string kTodayPauseTimes = "SaPush_PauseTimes";

    public const string kPushDailyHistory = "SaPush_DailyHistory";

    static SaPush instance = null;
    /// <summary>
    /// Time of the last counted pause; it starts at zero, so the first pause of a session always
    /// counts.
    /// </summary>
    double timestampPause;
    /// <summary>
    /// Set only through OnQueryNoticeSetting, which also refreshes the challenge reminder when the
    /// value is true.
    /// </summary>
    bool isSystemPushOpen;

    private SaPush()
    {
        OnQueryNoticeSetting(true);
    }

    public static SaPush Current
    {
        get
        {
            if (instance == null)
            {
                // Construction already refreshes the challenge reminder; the pending-push check
                // follows on first access only.
                instance = new SaPush();

                // 检查本地push
                instance.CheckRetain();
            }
            return instance;
        }
    }

    /// <summary>
    /// Open interval of one hour after the scheduled time: with timestamp 1000, now 4599 gives true
    /// and 4600 gives false.
    /// </summary>
    private static bool IsRetain(double nowstamp, double timestamp)
    {
        double threshold = 3600; // 一个小时
        return nowstamp > timestamp && nowstamp < timestamp + threshold;
    }

    /// <summary>
    /// Reports a push at most once per arming: the first call after its time passes flips the
    /// status to awaked and returns true, and later calls return false until SetAwakenPushTime arms
    /// it again. A nowUnix below 1 means the current time is used.
    /// </summary>
    public static bool CheckRetain(int pushId, DGSta.NoticeType type, double nowUnix = 0)
    {
        if (nowUnix < 1) {
            nowUnix = Utils.ConvertToUnixTimestamp (DateTime.Now);
        }

        string key = string.Format("{0}{1}", kAwakenStatus, pushId);
        int awaked = PlayerPrefs.GetInt(key, 0); // 0: waiting, 1: awaked
        if (awaked == 0)
        {
            string timeKey = string.Format("{0}{1}", kAwakenPushTime, pushId);
            string unixTime = PlayerPrefs.GetString(timeKey);
            double timestamp;
            // A missing or unparsable time, or one not yet reached, leaves the status waiting.
            if (!string.IsNullOrEmpty(unixTime) && double.TryParse(unixTime, out timestamp) && nowUnix > timestamp)
            {
                PlayerPrefs.SetInt(key, 1);

                // 视为待触发需要记录日志
                if (IsRetain(nowUnix, timestamp))
                    DGSta.ClientPushAwoke(type, timestamp, nowUnix);
                else
                    DGSta.ClientPushAwoke(type, timestamp, 0);

                return true;
            }
        }
        return false;
    }

    // 设置推送唤醒时间
    public static void SetAwakenPushTime(int pushId, double pushTimeUnix)
    {
        string key = string.Format("{0}{1}", kAwakenStatus, pushId);
        string timeKey = string.Format("{0}{1}", kAwakenPushTime, pushId);
        // Resetting the status to waiting is what lets CheckRetain report this push again once its
        // time passes.
        PlayerPrefs.SetInt(key, 0);
        PlayerPrefs.SetString(timeKey, pushTimeUnix.ToString());
        PlayerPrefs.Save();
    }

    // 取消唤醒推送
    public static void CancelAwakenPush(int pushId)
    {
        string key = string.Format("{0}{1}", kAwakenStatus, pushId);
        // Only the status changes; the stored time stays, but CheckRetain skips any push marked
        // awaked.
        PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Checks the wake-up id 11002 and the daily reward ids 11003, 11013 through 11063 (base + i*10
    /// + 3), all against one timestamp.
    /// </summary>
    void CheckRetain()
    {
        double nowUnix = Utils.ConvertToUnixTimestamp(DateTime.Now);

        // wakeup
        int pushId = 11002;
        CheckRetain(pushId, DGSta.NoticeType.Wakeup, nowUnix);

        // daily reward
        for (int i = 0; i < 7; i++)
        {
            pushId = kPushNotificationBaseId + i * 10 + 3;
            CheckRetain(pushId, DGSta.NoticeType.DailyReward, nowUnix);
        }
    }
    ~SaPush()
    {
    }

    void OnQueryNoticeSetting(bool open)
    {

        isSystemPushOpen = open;
        if (isSystemPushOpen)
        {
            RefreshNotification();
        }
    }
    public void OnApplicationPause(bool pauseStatus)
    {
        // The pause is counted before the idle-push check so that check sees the new count; on
        // resume, pushes that fell due while away are reported.
        if (pauseStatus)
        {
            UpdatePauseTimes();
            UpdatePausePush();

            RefreshNotification();
        }
        else
        {
            this.CheckRetain();
        }
    }

    public void OnApplicationQuit()
    {
        // Quitting counts as a pause but does not refresh the challenge reminder.
        UpdatePauseTimes();
        UpdatePausePush();
    }
    public void RequerySystemPushInfo()
    {
    }

    public void RefreshNotification()
    {
        // update local time
        int year = DateTime.Now.Year;
        int month = DateTime.Now.Month;
        int day = DateTime.Now.Day;

        // cancel last notification
        DDJni.CancelNotification((int)Noti.ReminderChallenge);

        // The old reminder is cancelled first, so a switched-off or already-scored challenge
        // leaves none pending.
        int isOn = PlayerPrefs.GetInt("keyChallengeNotify", 1);
        // Today's challenge won: GameManager keeps its score under the challenge's date, unpadded.
        int isScored = PlayerPrefs.GetInt("keyChallengeScore_" + year + "-" + month + "-" + day);
        if (isOn > 0 && isScored == 0)
        {
            int noon = PlayerPrefs.GetInt("keyChallengeNoon");
            int hour = PlayerPrefs.GetInt("keyChallengeHour");
            // The hour is stored in 12-hour form with noon as the afternoon flag: hour 12 and noon
            // 0 give 0, hour 12 and noon 1 give 12, hour 3 and noon 1 give 15.
            if (hour == 12) hour = 0;
            hour += noon * 12;
            int minute = PlayerPrefs.GetInt("keyChallengeMinute");
            DateTime dt = new DateTime(year, month, day, hour, minute, 0);

            int diff = (int)(dt - DateTime.Now).TotalSeconds;
            // A time already past today schedules nothing; no reminder for the next day is set
            // here.
            if (diff > 0)
            {
                DDJni.SetNotification(I2.Loc.ScriptLocalization.Get("PushChallenge"), string.Empty, diff, (int)Noti.ReminderChallenge);
            }
        }
    }

    public bool GetSystemPushIsOpen()
    {
        return isSystemPushOpen;
    }

    public void SetChallengePushIsOpen(bool b) 
    {
        PlayerPrefs.SetInt("keyChallengeNotify", b ? 1 : 0);
        PlayerPrefs.Save();
    }
    public bool GetChallengePushIsOpen()
    {
        // A missing key counts as on, and only a stored 1 does.
        return PlayerPrefs.GetInt("keyChallengeNotify", 1)==1?true:false;
    }

    /// <summary>
    /// Without history the base becomes now; with history the stored base is reused, and nothing is
    /// scheduled if none exists.
    /// </summary>
    public void SetDailyBonusPush(bool history=false)
    {
        // 设置常用的字段
        if (!history)
        {
            double timeStampToday = Utils.ConvertToUnixTimestamp(DateTime.Now);
            PlayerPrefs.SetString(kPushDailyHistory, timeStampToday.ToString());
            PlayerPrefs.Save();
        }
        else
        {
            // 基准时间为空
            string timestampStr = PlayerPrefs.GetString(kPushDailyHistory);
            if (string.IsNullOrEmpty(timestampStr))
                return;
        }
        // 基准时间
        double timestamp;
        // 刷新时间
        string timestampStrnow = PlayerPrefs.GetString(kPushDailyHistory);
        // 当前时间
        double timeStampNow = Utils.ConvertToUnixTimestamp(DateTime.Now);
        // 基准时间有问题，需要重置
        if (!double.TryParse(timestampStrnow, out timestamp))
        {
            timestamp = timeStampNow;
        }

        int diff = (int)(timestamp - timeStampNow);
        //设置7天时间
        for (int i = 0; i < 7; i++)
        {
            // With a base 30 hours ago, diff is -108000: day 1 gives -21600 and is skipped, day 2
            // gives 64800 seconds.
            int time = diff + (i + 1) * 24 * 3600;
            // Ids step by 100 per day.
            int pushId = kPushNotificationBaseId + i * 100 + (int)Noti.ReminderDailyBonus;
            if (time > 0)
                DDJni.SetNotification(I2.Loc.ScriptLocalization.Get("PushDailyBonus"), string.Empty, time, pushId);
        }
    }

  
    /// <summary>
    /// Runs once two pauses are counted today: the count goes back to 0, so every second counted
    /// pause arms the wake-up 300 seconds ahead, both in PlayerPrefs for CheckRetain and as a
    /// notification.
    /// </summary>
    void UpdatePausePush()
    {
        bool start = ShouldUpdate();
        if (start)
        {
            DateTime nowTime = DateTime.Now;
            double timeStampNow = Utils.ConvertToUnixTimestamp(nowTime);
            // 从现在开始，计时 5 分钟
            double awakenTime = timeStampNow + 5 * 60;
            int pushId = (int)Noti.ReminderWakeUp;

            PlayerPrefs.SetInt(kTodayPauseTimes, 0);
            SetAwakenPushTime(pushId, awakenTime);
            DDJni.SetNotification(I2.Loc.ScriptLocalization.Get("PushIdle5min"), string.Empty, (int)(awakenTime - timeStampNow), pushId);
        }
    }

    double GetUpdateTime()
    {
        string str = PlayerPrefs.GetString(kUpdateTime, null);
        double time;
        // A missing, empty or unparsable value yields 0, which GetPauseTimes treats as a new day.
        if (str != null && str.Length > 0 && double.TryParse(str, out time))
        {
            return time;
        }
        return 0;
    }

    int GetPauseTimes()
    {
        double lastTime = GetUpdateTime();
        // The day's count restarts when no update time is stored or Utils.IsPastDays reports it
        // past.
        if (lastTime <= 0 || Utils.IsPastDays(lastTime))
        {
            PlayerPrefs.SetInt(kTodayPauseTimes, 0);
            double localTimeStamp = Utils.ConvertToLocalTimestamp(DateTime.Now);
            PlayerPrefs.SetString(kUpdateTime, localTimeStamp.ToString());
            PlayerPrefs.Save();
        }

        return PlayerPrefs.GetInt(kTodayPauseTimes, 0);
    }

    bool ShouldUpdate()
    {
        int times = GetPauseTimes();
        return times >= 2;
    }

    void UpdatePauseTimes()
    {
        DateTime nowTime = DateTime.Now;
        double timeStampNow = Utils.ConvertToUnixTimestamp(nowTime);

        // 间隔超过 2 秒算一次新的 pause, 否则计算应用页面切换
        if (timeStampNow - timestampPause > 2)
        {
            // Only counted pauses move this time, so quick pauses in a burst are measured against
            // the first counted one; GetPauseTimes may restart the day's count before the
            // increment.
            timestampPause = timeStampNow;
            PlayerPrefs.SetInt(kTodayPauseTimes, GetPauseTimes() + 1);
            PlayerPrefs.Save();
        }
    }
}
