/*
 * Drives a daily challenge calendar that shows either the current month or the month before it.
 * Start loads finished-challenge records into a month-day dictionary, wires the buttons and asks
 * DataManager for the next challenge day, which decides the month shown and calls RefreshCalendar.
 * RefreshCalendar lays day numbers onto a fixed pool of 37 cells, marks finished days with crowns,
 * preselects the next challenge day and restyles the Play button through RefreshPlayButton.
 * Picking a cell stores the chosen day, and Play turns month and day into a challenge index, saves
 * it with the date in DataManager and starts the game. Two more buttons toggle challenge
 * notifications and open a dialog that saves the reminder time to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;
using System.Collections.Generic;
using System;
using I2.Loc;

public class DailyChallengePanel : SaBbannerDlg
{
    #region field
    /// <summary>
    /// Day of month picked in the shown month; -1 until a cell is chosen or preselected.
    /// </summary>
    private int m_nChooseDayID = -1;
    [SerializeField]
    private Button m_buttonLeft;
    [SerializeField]
    private Button m_buttonRight;
    [SerializeField]
    private Text m_textMonth;
    [SerializeField]
    private GameObject m_goDayItem;
    [SerializeField]
    private GameObject m_goCalendar;
    [SerializeField]
    private GameObject m_goInsideFrame;
    [SerializeField]
    private Image m_imageCrown;
    [SerializeField]
    private Text m_textDate;
    [SerializeField]
    private Button m_buttonPlay;
    [SerializeField]
    private Button m_buttonNotify;
    [SerializeField]
    private Button m_buttonNotifySet;
    [SerializeField]
    private Sprite m_spriteOn;
    [SerializeField]
    private Sprite m_spriteOff;
    [SerializeField]
    private Sprite[] m_buttonPlayerBG;
    [SerializeField]
    private Sprite[] m_spriteCalendarCrowns;
    [SerializeField]
    private Sprite[] m_spriteCrowns;

    private GameObject m_goMedalBar;
    /// <summary>
    /// True while the current month is shown, false for the previous month; onClickButtonDayItem
    /// and onClickPlay read it to work out the month of the chosen day.
    /// </summary>
    private bool m_bThisMonth;
    /// <summary>
    /// Calendar cells, created once on the first RefreshCalendar and reused for every later
    /// refresh.
    /// </summary>
    private List<GameObject> m_listGoDayItems;
    /// <summary>
    /// Keyed "month-day"; the value is 1 or 2 for a finished challenge, where 2 comes from a record
    /// whose third part is "1". Missing keys are treated as 0, meaning not played.
    /// </summary>
    Dictionary<string, int> m_dicDailyChallengeRecord;
    /// <summary>
    /// Cell whose ImageSelected child is currently shown, or null when nothing is highlighted.
    /// </summary>
    GameObject m_goPreviewChooseItem;
    /// <summary>
    /// Parts of the next challenge date from DataManager; only index 1 (month) and index 2 (day)
    /// are read, so a non-null value needs at least three parts.
    /// </summary>
    string[] m_strNextChallengeDate;

    /// <summary>
    /// When true, Play records a result through AddDailyChallengeData instead of starting a game.
    /// </summary>
    bool m_bTestMode = false;
    /// <summary>
    /// Must be set before Start runs; it makes the panel reopen on the month stored in
    /// DataManager.challengeDateStr.
    /// </summary>
    public bool backFromGame = false;
    #endregion

    #region mono

    protected void Start()
    {
        base.Start();

        // GetNextSelectedDay(false) already refreshes the calendar; the explicit RefreshCalendar
        // afterwards fixes which month ends up on screen.
        m_buttonLeft.onClick.AddListener(delegate ()
        {
            GetNextSelectedDay(false);
            UIMgr.Current.PlayButtonSound();
            RefreshCalendar(false);
        }
        );

        // GetNextSelectedDay(true) can fall back to the previous month when the next challenge is
        // not in this month, but the RefreshCalendar call that follows still shows the current
        // month.
        m_buttonRight.onClick.AddListener(delegate ()
        {
            GetNextSelectedDay(true);
            UIMgr.Current.PlayButtonSound();
            RefreshCalendar(true);
        }
        );

        m_buttonPlay.onClick.AddListener(onClickPlay);
        m_buttonNotify.onClick.AddListener(OnClickButtonNotify);
        m_buttonNotifySet.onClick.AddListener(OnClickButtonNotifySet);

        m_dicDailyChallengeRecord = new Dictionary<string, int>();

        // Each entry is split on '-'; entries without exactly three parts are skipped. The first
        // two parts form the key, and they must be month and day because every lookup builds
        // "month-day". Dictionary.Add throws on a repeated key.
        var tempList = TMonoSingleton<DataManager>.S.GetDailyChallengeDataList();
        string[] tempArray = new string[] { };

        foreach (string s in tempList)
        {
            tempArray = s.Split('-');

            if (tempArray.Length == 3)
            {
                int result = 0;

                if (tempArray[2] == "1")
                {
                    result = 2;
                }
                else
                {
                    result = 1;
                }

                m_dicDailyChallengeRecord.Add(tempArray[0] + "-" + tempArray[1], result);
            }
        }

        bool showThisMonth = false;

        // After a game, the calendar reopens on the current month only if the stored year and
        // month both match today. Both sides are unpadded integers, so "2024-3-14" matches March.
        // An empty date string leaves the previous month selected.
        if (backFromGame)
        {
            if (!string.IsNullOrEmpty(TMonoSingleton<DataManager>.S.challengeDateStr))
            {
                string[] strDate = TMonoSingleton<DataManager>.S.challengeDateStr.Split('-');

                if (strDate[0] == System.DateTime.Now.Year.ToString())
                {
                    if (strDate[1] == System.DateTime.Now.Month.ToString())
                    {
                        showThisMonth = true;
                    }
                    else
                    {
                        showThisMonth = false;
                    }
                }
                else
                {
                    showThisMonth = false;
                }
            }
        }
        else
        {
            showThisMonth = true;
        }

        GetNextSelectedDay(showThisMonth);
        SaPush.Current.RequerySystemPushInfo();
        // Runs RefreshNotify through Invoke instead of calling it inline, so it happens after
        // Start returns.
        Invoke("RefreshNotify", 0);
    }

    public void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
        }
    }
    protected void OnDestroy()
    {
        base.OnDestroy();
    }

    #endregion

    #region method

    /// <summary>
    /// Rebuilds the calendar for the current month (true) or the previous month (false). It clears
    /// the selection and the Play state first, then may reselect the day from
    /// m_strNextChallengeDate.
    /// </summary>
    void RefreshCalendar(bool bThisMonth)
    {
        m_buttonPlay.interactable = false;
        m_textDate.text = string.Empty;
        m_bThisMonth = bThisMonth;

        // The medal bar is created once, sized to the frame width minus 40. Later calls only
        // refresh it for the month shown.
        if (m_goMedalBar == null)
        {
            m_goMedalBar = UIMgr.Current.CreateMedalBar(m_goInsideFrame);
            m_goMedalBar.transform.localPosition = new Vector2(0, -77);
            m_goMedalBar.GetComponent<MedalBar>().SetData(m_goInsideFrame.GetComponent<RectTransform>().sizeDelta.x - 40, m_bThisMonth, 0);
        }
        else
        {
            m_goMedalBar.GetComponent<MedalBar>().RefreshMedalBarUI(m_bThisMonth);
        }

        if (m_listGoDayItems == null)
        {
            m_listGoDayItems = new List<GameObject>();

            // 37 cells cover the worst case: a 31-day month starting on Saturday needs 6 leading
            // blanks plus 31 days. Each listener captures its own cell.
            for (int i = 0; i < 37; ++i)
            {
                GameObject goTemp = Instantiate(m_goDayItem, m_goCalendar.transform, false);
                goTemp.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    onClickButtonDayItem(goTemp);
                });
                m_listGoDayItems.Add(goTemp);
                goTemp.SetActive(true);
            }
        }

        if (m_goPreviewChooseItem != null)
        {
            m_goPreviewChooseItem.transform.Find("ImageSelected").gameObject.SetActive(false);
            m_goPreviewChooseItem = null;
        }

        m_buttonPlay.interactable = false;

        System.Globalization.GregorianCalendar gc = new System.Globalization.GregorianCalendar();
        DateTime now = DateTime.Now;
        int startIndex = 0;
        int daysInMonth = 0;

        int day = gc.GetDayOfMonth(now);

        int currentMonth = 0;

        if (bThisMonth)
        {
            // startIndex is the weekday of the 1st, counted from Sunday as 0, so it is the number
            // of blank cells before day 1.
            DateTime monthFirstDate = now.AddDays(1 - now.Day).Date;
            startIndex = (int)monthFirstDate.DayOfWeek;
            daysInMonth = gc.GetDaysInMonth(now.Year, now.Month);

            currentMonth = now.Month;
        }
        else
        {
            // First day of the previous month. currentMonth wraps 0 to 12, and tempYear goes back
            // a year only for the day count, so December of last year gets 31 days.
            DateTime monthFirstDate = now.AddDays(1 - now.Day).AddMonths(-1);

            currentMonth = now.Month - 1;
            int tempYear = now.Year;
            if (currentMonth == 0)
            {
                currentMonth = 12;
                tempYear = now.Year - 1;
            }
            daysInMonth = gc.GetDaysInMonth(tempYear, currentMonth);
            startIndex = (int)monthFirstDate.DayOfWeek;
        }

        for (int i = 0; i < m_listGoDayItems.Count; ++i)
        {
            GameObject goTemp = m_listGoDayItems[i];

            // Cells outside the month are hidden, disabled and named "0". For a 30-day month
            // starting Wednesday, startIndex is 3, so cells 3 to 32 hold days 1 to 30 and cells
            // 0–2 and 33–36 stay blank.
            if (i < startIndex || i >= (daysInMonth + startIndex))
            {
                goTemp.transform.Find("TextDay").gameObject.SetActive(false);
                goTemp.GetComponent<Image>().enabled = false;
                goTemp.GetComponent<Button>().interactable = false;
                goTemp.transform.Find("ImageCrown").GetComponent<Image>().gameObject.SetActive(false);
                goTemp.transform.Find("TextDay").GetComponent<Text>().gameObject.SetActive(false);
                goTemp.name = "0";
                continue;
            }

            int dayID = i - startIndex + 1;
            goTemp.transform.Find("TextDay").GetComponent<Text>().text = dayID.ToString();
            goTemp.transform.Find("TextDay").GetComponent<Text>().color = Color.white;
            goTemp.transform.Find("ImageCrown").GetComponent<Image>().gameObject.SetActive(false);
            goTemp.transform.Find("TextDay").GetComponent<Text>().gameObject.SetActive(true);

            // Preselects the next challenge day when its month and day match this cell. If no cell
            // matches, m_nChooseDayID keeps its earlier value, initially -1, and RefreshPlayButton
            // looks that value up.
            if (m_strNextChallengeDate != null)
            {
                if (m_strNextChallengeDate[1] == currentMonth.ToString() && m_strNextChallengeDate[2] == dayID.ToString())
                {
                    m_nChooseDayID = dayID;
                    m_buttonPlay.interactable = true;
                    m_goPreviewChooseItem = goTemp;
                    m_goPreviewChooseItem.transform.Find("ImageSelected").gameObject.SetActive(true);

                    if (m_bThisMonth)
                    {
                        m_textDate.text = ScriptLocalization.Get("Mon" + DateTime.Now.Month) + " " + m_nChooseDayID;
                    }
                    else
                    {
                        m_textDate.text = ScriptLocalization.Get("Mon" + currentMonth) + " " + m_nChooseDayID;
                    }
                }
            }

            // The cell name carries the day number; onClickButtonDayItem parses it back with
            // int.Parse.
            goTemp.name = dayID.ToString();

            // Values 1 and 2 map to m_spriteCrowns[0] and m_spriteCrowns[1], and the crown
            // replaces the day number.
            if (m_dicDailyChallengeRecord.ContainsKey(currentMonth + "-" + dayID))
            {
                int nResult = m_dicDailyChallengeRecord[currentMonth + "-" + dayID];
                if (nResult != 0)
                {
                    goTemp.transform.Find("ImageCrown").GetComponent<Image>().gameObject.SetActive(true);
                    goTemp.transform.Find("TextDay").GetComponent<Text>().gameObject.SetActive(false);
                    goTemp.transform.Find("ImageCrown").GetComponent<Image>().sprite = m_spriteCrowns[nResult - 1];
                }
            }

            goTemp.GetComponent<Image>().enabled = true;
            goTemp.GetComponent<Button>().enabled = false;

            // In the current month only days up to today can be chosen. Every day of the previous
            // month can be chosen.
            if (bThisMonth)
            {
                goTemp.GetComponent<Button>().interactable = (dayID <= day);
            }
            else
            {
                goTemp.GetComponent<Button>().interactable = true;
            }

            goTemp.GetComponent<Button>().enabled = true;
        }

        RefreshPlayButton(currentMonth, m_nChooseDayID);

        if (bThisMonth)
        {
            m_textMonth.text = ScriptLocalization.Get("Month" + currentMonth);
        }
        else
        {
            m_textMonth.text = ScriptLocalization.Get("Month" + currentMonth);
        }

        // Left goes back to the previous month and right returns to the current one, so navigation
        // spans only these two months.
        m_buttonLeft.gameObject.SetActive(bThisMonth);
        m_buttonRight.gameObject.SetActive(!bThisMonth);
    }

    /// <summary>
    /// Asks DataManager for the next challenge date, e.g. one split into parts where index 1 is "3"
    /// and index 2 is "14". If the current month was requested but that month is not today's month,
    /// it switches to the previous-month view before refreshing.
    /// </summary>
    void GetNextSelectedDay(bool showThisMonth)
    {
        string tempStr = TMonoSingleton<DataManager>.S.GetNextDailyChallengeDay(showThisMonth);

        if (string.IsNullOrEmpty(tempStr))
        {
            m_strNextChallengeDate = null;
        }
        else
        {
            m_strNextChallengeDate = tempStr.Split('-');
        }

        if (showThisMonth && (m_strNextChallengeDate != null))
        {
            if (m_strNextChallengeDate[1] != DateTime.Now.Month.ToString())
            {
                showThisMonth = false;
            }
        }

        RefreshCalendar(showThisMonth);
    }

    /// <summary>
    /// The bell shows on only when both the challenge push flag and the system push permission are
    /// open.
    /// </summary>
    void RefreshNotify()
    {
        bool bState = SaPush.Current.GetChallengePushIsOpen() && SaPush.Current.GetSystemPushIsOpen();

        this.m_buttonNotify.GetComponent<Image>().sprite = bState ? this.m_spriteOn : this.m_spriteOff;
        this.m_buttonNotify.transform.Find("ImageOn").gameObject.SetActive(bState);
        this.m_buttonNotify.transform.Find("ImageOff").gameObject.SetActive(!bState);
    }

    /// <summary>
    /// Styles Play as Replay when the month-day record is 1 or 2, and as Play otherwise. The same
    /// value, from 0 to 2, indexes m_spriteCalendarCrowns, so that array needs three sprites.
    /// </summary>
    void RefreshPlayButton(int month, int day)
    {
        int crownResult = 0;

        if (m_dicDailyChallengeRecord.ContainsKey(month + "-" + day))
        {
            crownResult = m_dicDailyChallengeRecord[month + "-" + day];
        }

        if (crownResult != 0)
        {
            this.m_buttonPlay.GetComponent<Image>().sprite = m_buttonPlayerBG[1];
            this.m_buttonPlay.transform.Find("Text").GetComponent<Text>().text = ScriptLocalization.Get("Replay");
            this.m_buttonPlay.transform.Find("Text").GetComponent<Text>().color = new Color32(99, 40, 26, 255);
        }
        else
        {
            this.m_buttonPlay.GetComponent<Image>().sprite = m_buttonPlayerBG[0];
            this.m_buttonPlay.transform.Find("Text").GetComponent<Text>().text = ScriptLocalization.Get("Play");
            this.m_buttonPlay.transform.Find("Text").GetComponent<Text>().color = new Color32(70, 99, 26, 255);
        }

        m_imageCrown.sprite = m_spriteCalendarCrowns[crownResult];
    }

    #endregion

    #region delegate

    void onClickButtonDayItem(GameObject sender)
    {
        // Ignores disabled cells and repeat taps on the cell already highlighted.
        if (!sender.GetComponent<Button>().interactable)
        {
            return;
        }

        if (m_goPreviewChooseItem == sender)
        {
            return;
        }

        if (m_goPreviewChooseItem != null)
        {
            m_goPreviewChooseItem.transform.Find("ImageSelected").gameObject.SetActive(false);
        }

        m_goPreviewChooseItem = sender;
        m_goPreviewChooseItem.transform.Find("ImageSelected").gameObject.SetActive(true);

        m_nChooseDayID = int.Parse(sender.name);
        m_buttonPlay.interactable = true;

        if (m_bThisMonth)
        {
            m_textDate.text = ScriptLocalization.Get("Mon" + DateTime.Now.Month) + " " + sender.name;
        }
        else
        {
            // Previous month, wrapping January back to December (12).
            int tempMonth = DateTime.Now.Month - 1;

            if (tempMonth == 0)
            {
                tempMonth = 12;
            }

            m_textDate.text = ScriptLocalization.Get("Mon" + tempMonth) + " " + sender.name;
        }

        int month = DateTime.Now.Month;

        if (!m_bThisMonth)
        {
            month = DateTime.Now.Month - 1;

            if (month == 0)
            {
                month = 12;
            }
        }

        RefreshPlayButton(month, int.Parse(sender.name));
    }

    /// <summary>
    /// Challenge index is (month × day) modulo the line count of the "challenge" resource. For
    /// example, March 14 gives 42, which becomes 12 with 30 lines. An empty list makes the modulo
    /// throw.
    /// </summary>
    void onClickPlay()
    {
        UIMgr.Current.PlayButtonSound();

        List<string> tempList = FileMgr.ReadResourcesFile("challenge");

        int tempMonth = DateTime.Now.Month;
        int tempYear = System.DateTime.Now.Year;

        // Viewing the previous month from January goes back to December and decrements the year,
        // so the stored date string stays correct.
        if (!m_bThisMonth)
        {
            tempMonth = DateTime.Now.Month - 1;
            if (tempMonth == 0)
            {
                tempMonth = 12;
                tempYear--;
            }
        }

        if (m_bTestMode)
        {
            TMonoSingleton<DataManager>.S.AddDailyChallengeData(tempYear, tempMonth + "-" + m_nChooseDayID);
        }
        else
        {
            int tempChallengeID = (tempMonth * m_nChooseDayID) % tempList.Count;
            TMonoSingleton<DataManager>.S.challengeID = tempChallengeID;
            // Stored as unpadded "year-month-day"; Start reads it back when backFromGame is set.
            TMonoSingleton<DataManager>.S.challengeDateStr = tempYear + "-" + tempMonth + "-" + m_nChooseDayID;
            GameManager.Instance.StartGame(DealType.Challenge, false);
        }

        UIMgr.Current.CloseUIPanel(eUIClassName.DailyChallengePanel, false);
    }

    private void OnClickButtonNotify()
    {
        UIMgr.Current.PlayButtonSound();

        // Without system permission, this requests authorization and turns the challenge flag on
        // without redrawing the bell; the redraw is left to a later RefreshNotify. Otherwise it
        // toggles the flag, redraws, and reschedules when the flag is now on.
        if (!SaPush.Current.GetSystemPushIsOpen())
        {
            DDJni.DoNotificationAuthorization();
            SaPush.Current.SetChallengePushIsOpen(true);
        }
        else
        {
            SaPush.Current.SetChallengePushIsOpen(!SaPush.Current.GetChallengePushIsOpen());
            this.RefreshNotify();
            if (SaPush.Current.GetChallengePushIsOpen())
            {
                SaPush.Current.RefreshNotification();
            }
        }

    }

    private void OnClickButtonNotifySet()
    {
        UIMgr.Current.PlayButtonSound();
        // When the dialog reports done, the TimePicker values are saved under the challenge
        // reminder keys, and notifications are rescheduled only if both push flags are open.
        UIMgr.Current.OpenUIDialog(eUIClassName.NotifySetDialog, delegate (GameObject notifySetDialog)
        {
            notifySetDialog.GetComponent<NotifyDialog>().setDoneCallBack(delegate ()
            {
                PlayerPrefs.SetInt("keyChallengeNoon", TimePicker.noon);
                PlayerPrefs.SetInt("keyChallengeHour", TimePicker.hour);
                PlayerPrefs.SetInt("keyChallengeMinute", TimePicker.minute);
                bool bState = SaPush.Current.GetChallengePushIsOpen() && SaPush.Current.GetSystemPushIsOpen();
                if (bState)
                {
                    SaPush.Current.RefreshNotification();
                }
            }
            );
        }
        );
    }

    #endregion
}
