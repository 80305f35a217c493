/*
 * Shows a monthly calendar of daily-challenge results and drives the medal bar beneath it. Start
 * turns the DataManager challenge list into a month-day lookup of crown levels, then reads the
 * current challenge date to choose either this month or the previous one for RefreshCalendar.
 * RefreshCalendar reuses one fixed set of day cells and names each cell after its day, so
 * GetFlyTarget can find it later. The public methods are called by the success dialog in this
 * document to find fly targets, mark a day with a crown, play the bar fill and decide which
 * trophy, if any, the latest record earns.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Ixberex;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine.EventSystems;

public class DailyChallengeDialog : MonoBehaviour
{

    [SerializeField]
    private Text m_textMonth; //月表示用Text
    [SerializeField]
    private GameObject m_goDayItem; //日付表示用のObject
    [SerializeField]
    private GameObject m_goCalendar; //カレンダー日付を出力するGameObject
    [SerializeField]
    private GameObject m_goInsideFrame;
    [SerializeField]
    private Sprite[] m_spriteCrowns; //王冠用画像

    bool m_bThisMonth;
    List<GameObject> m_listGoDayItems; //生成するオブジェクト
    /// <summary>
    /// Maps a record key (the first two dash-separated fields of a challenge entry) to a crown
    /// level: 2 when the third field is "1", otherwise 1. A missing key means no crown.
    /// </summary>
    private Dictionary<string, int> m_dicDailyChallengeRecord;
    private GameObject m_goTrophyBar;
    /// <summary>
    /// Holds today's day number while the current month is shown, and -1 while the previous month
    /// is shown.
    /// </summary>
    private int m_nChooseDayID = -1;

    private bool m_bTestMode = false;

    /// <summary>
    /// Fields of DataManager.challengeDateStr; fields 0 and 1 are parsed as year and month, both
    /// here and in GetTrophyAni.
    /// </summary>
    private string[] playinfo;
    void Start()
    {
        m_dicDailyChallengeRecord = new Dictionary<string, int>();
        List<string> challengeList = Ixberex.TMonoSingleton<DataManager>.S.GetDailyChallengeDataList();
        string[] dayRecord = new string[0];
        foreach (var item in challengeList)
        {
            dayRecord = item.Split('-');
            // Entries that do not split into exactly three fields are skipped. Add throws if two
            // entries share the same first two fields.
            if (dayRecord.Length == 3)//暂时必须是3 
            {
                int result = 0;
                if (dayRecord[2] == "1")
                {
                    result = 2;
                }
                else
                {
                    result = 1;
                }
                m_dicDailyChallengeRecord.Add(dayRecord[0] + '-' + dayRecord[1], result);
            }
        }

        playinfo = Ixberex.TMonoSingleton<DataManager>.S.challengeDateStr.Split('-');

        DateTime now = DateTime.Now;
        // Only year and month are compared. A challenge date in the running month shows this
        // month; any other date shows the month before.
        if (int.Parse(playinfo[0]) == now.Year && int.Parse(playinfo[1]) == now.Month)
        {
            RefreshCalendar(true);
        }
        else
        {
            RefreshCalendar(false);
        }
    }

    /// <summary>
    /// カレンダー構成
    /// </summary>
    /// <param name="bThisMonth">今月か</param>
    void RefreshCalendar(bool bThisMonth)
    {

        m_bThisMonth = bThisMonth;
        //初期化
        if (m_listGoDayItems == null)
        {
            m_listGoDayItems = new List<GameObject>();
            // 37 cells cover the worst case, a 31-day month whose first day falls on Saturday
            // (offset 6): 6 + 31 = 37. Cells are created only on the first call and are relabelled
            // on later calls.
            for (int i = 0; i < 37; i++)
            {
                GameObject newDayItem = Instantiate(m_goDayItem, m_goCalendar.transform, false);
                m_listGoDayItems.Add(newDayItem);
                newDayItem.SetActive(true);
            }
        }

        #region 生成奖杯
        //bar
        if (m_goTrophyBar == null)
        {
            m_goTrophyBar = UIMgr.Current.CreateMedalBar(m_goInsideFrame);
            m_goTrophyBar.transform.localPosition = new Vector2(0, -170);
            MedalBar script = m_goTrophyBar.GetComponent<MedalBar>();
            script.SetData(m_goInsideFrame.GetComponent<RectTransform>().sizeDelta.x - 40F, bThisMonth, 2);
        }
        else
        {
            m_goTrophyBar.GetComponent<MedalBar>().RefreshMedalBarUI(bThisMonth);
        }
        #endregion

        System.Globalization.GregorianCalendar gregorian = new System.Globalization.GregorianCalendar();
        DateTime curTime = DateTime.Now;
        if (bThisMonth)
        {
            //set bar medal_recode for current month
            m_goTrophyBar.GetComponent<MedalBar>().RefreshMedalBarUI(true);


            // dt is the first day of the current month. k is its weekday with Sunday as 0, which
            // is also the number of blank leading cells, and l is the month length.
            System.DateTime dt = curTime.AddDays(1 - curTime.Day).Date;
            int k = (int)dt.DayOfWeek;
            int l = gregorian.GetDaysInMonth(curTime.Year, curTime.Month);

            int j = gregorian.GetDayOfMonth(curTime);
            for (int i = 0; i < m_listGoDayItems.Count; i++)
            {
                GameObject goDayItem = m_listGoDayItems[i];
                // Cell i shows day t = i - k + 1 only when k <= i < l + k. Example: a 30-day month
                // starting on Wednesday gives k = 3, so cells 3..32 show days 1..30, and cells 0-2
                // and 33-36 are blank. Blank cells are named "0" so GetFlyTarget never matches
                // them.
                if (i < k || i >= l + k)
                {
                    goDayItem.transform.Find("TextDay").gameObject.SetActive(false);
                    goDayItem.GetComponent<Image>().enabled = false;
                    goDayItem.GetComponent<Button>().interactable = false;
                    goDayItem.name = "0";
                }
                else
                {
                    int t = i - k + 1;
                    goDayItem.transform.Find("TextDay").GetComponent<Text>().text = t.ToString();                  
                    goDayItem.transform.Find("TextDay").GetComponent<Text>().color = Color.white;
                    goDayItem.transform.Find("ImageCrown").GetComponent<Image>().gameObject.SetActive(false);
                    goDayItem.transform.Find("TextDay").GetComponent<Text>().gameObject.SetActive(true);
                    if (t == j)
                    {
                        m_nChooseDayID = j;
                    }
                    // The cell name carries its day number, and GetFlyTarget looks cells up by
                    // this name.
                    goDayItem.name = t.ToString();
                    // The lookup key is the month number, a dash and the day number with no
                    // leading zeros, for example "5-9". It must match the first two fields of the
                    // stored record. Level 1 picks m_spriteCrowns[0] and level 2 picks
                    // m_spriteCrowns[1], and the crown replaces the day number.
                    if (m_dicDailyChallengeRecord.ContainsKey(curTime.Month + "-" + t))
                    {
                        int result = m_dicDailyChallengeRecord[curTime.Month + "-" + t];
                        if (result != 0)
                        {
                            goDayItem.transform.Find("ImageCrown").GetComponent<Image>().gameObject.SetActive(true);
                            goDayItem.transform.Find("TextDay").GetComponent<Text>().gameObject.SetActive(false);
                            goDayItem.transform.Find("ImageCrown").GetComponent<Image>().sprite = m_spriteCrowns[result - 1];
                        }
                    }
                    goDayItem.GetComponent<Image>().enabled = true;
                    // Days after today stay visible but cannot be pressed.
                    goDayItem.GetComponent<Button>().interactable = t <= j;
                }
            }
            m_textMonth.text = I2.Loc.ScriptLocalization.Get("Month" + curTime.Month);

        }
        else
        {
            m_goTrophyBar.GetComponent<MedalBar>().RefreshMedalBarUI(false);
            m_nChooseDayID = -1;
            // Subtracting (Day - 1) days gives the first of this month. AddMonths(-1) then moves
            // to the first of the previous month, whose weekday is the leading offset.
            System.DateTime dt = curTime.AddDays(1 - curTime.Day).AddMonths(-1);
            //set the real data for last month
            //get last month day num
            int pastMonth = curTime.Month - 1;
            int pastYear = curTime.Year;
            // January wraps to December of the previous year, so GetDaysInMonth gets a valid
            // month.
            if (pastMonth == 0)
            {
                pastMonth = 12;
                pastYear = curTime.Year - 1;
            }
            int l = gregorian.GetDaysInMonth(pastYear, pastMonth);
            //get first day
            int k = (int)dt.DayOfWeek;
            for (int i = 0; i < m_listGoDayItems.Count; i++)
            {
                GameObject goDayItem = m_listGoDayItems[i];
                if (i < k || i >= l + k)
                {
                    goDayItem.transform.Find("TextDay").gameObject.SetActive(false);
                    goDayItem.GetComponent<Image>().enabled = false;
                    goDayItem.GetComponent<Button>().interactable = false;
                    goDayItem.name = "0";
                }
                else
                {
                    goDayItem.GetComponent<Image>().enabled = true;
                    // Unlike in the current month, every day cell of the previous month is
                    // pressable.
                    goDayItem.GetComponent<Button>().interactable = true;
                    int t = i - k + 1;
                    goDayItem.transform.Find("TextDay").GetComponent<Text>().text = t.ToString();
                    goDayItem.transform.Find("TextDay").GetComponent<Text>().color = Color.white;
                    goDayItem.transform.Find("ImageCrown").GetComponent<Image>().gameObject.SetActive(false);
                    goDayItem.transform.Find("TextDay").GetComponent<Text>().gameObject.SetActive(true);
                    goDayItem.name = t.ToString();

                    if (m_dicDailyChallengeRecord.ContainsKey(pastMonth + "-" + t))
                    {
                        int result = m_dicDailyChallengeRecord[pastMonth + "-" + t];
                        if (result != 0)
                        {
                            goDayItem.transform.Find("ImageCrown").GetComponent<Image>().gameObject.SetActive(true);
                            goDayItem.transform.Find("TextDay").GetComponent<Text>().gameObject.SetActive(false);
                            goDayItem.transform.Find("ImageCrown").GetComponent<Image>().sprite = m_spriteCrowns[result - 1];
                        }
                    }
                }
            }
            m_textMonth.text = I2.Loc.ScriptLocalization.Get("Month" + pastMonth);
        }
    }


    /// <summary>
    /// Returns the first calendar child whose name equals the day number, or null when no child
    /// carries that name.
    /// </summary>
    public GameObject GetFlyTarget(int day)
    {
        for (int i = 0; i != m_goCalendar.transform.childCount; ++i)
        {
            if (m_goCalendar.transform.GetChild(i).name != "0" && m_goCalendar.transform.GetChild(i).name == string.Empty + day)
            {
                return m_goCalendar.transform.GetChild(i).gameObject;
            }
        }
        return null;
    }

    public GameObject GetTrophyBarCrown()
    {
        if (m_goTrophyBar != null)
        {
            MedalBar script = m_goTrophyBar.GetComponent<MedalBar>();
            return script.GetBarCrown();
        }
        return null;
    }

    //the fill of the bar
    public void BarFillAniStart()
    {

        MedalBar script = m_goTrophyBar.GetComponent<MedalBar>();
        script.FillBarAni();

    }

    //fly to fill
    public void FlyToFillObj(GameObject flyObj)
    {
        MedalBar script = m_goTrophyBar.GetComponent<MedalBar>();
        script.FlyToFill(flyObj);
    }

    /// <summary>
    /// Scans the medal list in order and returns the first entry whose first two fields parse to
    /// the given year and month, split into its fields. Returns null when none matches. Every entry
    /// checked before a match must have two numeric fields, or int.Parse throws.
    /// </summary>
    public string[] GetNewestRecord(int year, int month)
    {
        for (int i = 0; i != TMonoSingleton<DataManager>.S.GetMedalList().Count; ++i)
        {
            string[] dayRecord = TMonoSingleton<DataManager>.S.GetMedalList()[i].Split('-');
            if (year == int.Parse(dayRecord[0]) && month == int.Parse(dayRecord[1]))
            {
                return dayRecord;
            }
        }
        return null;
    }

    //returns 0 no trophy; 1 at 10 days; 2 at 20 days; 3 every day of the month
    public int GetTrophyAni()
    {
        // The count tested is field 2 of the matching medal record plus one, or 1 when no record
        // exists. The checks run in the order 10, 20, then the month length. For a 30-day month, a
        // stored value of 19 gives 20 and returns 2, and a stored value of 29 gives 30 and returns
        // 3. A match also starts MedalBar.TrophxGetAni with the same id.
        MedalBar script = m_goTrophyBar.GetComponent<MedalBar>();
        System.Globalization.GregorianCalendar gregorian = new System.Globalization.GregorianCalendar();
 
            
        // The month length comes from the challenge date's year and month, not from the current
        // clock.
        int l = gregorian.GetDaysInMonth(int.Parse(playinfo[0]),int.Parse(playinfo[1]));

            int myRecord = 1;

            if (GetNewestRecord(int.Parse(playinfo[0]), int.Parse(playinfo[1])) != null)
            {
                myRecord = int.Parse(GetNewestRecord(int.Parse(playinfo[0]), int.Parse(playinfo[1]))[2]) + 1;
            }

            if (myRecord == 10)
            {
                script.TrophxGetAni(1);
                return 1;
            }

            if (myRecord == 20)
            {
                script.TrophxGetAni(2);
                return 2;
            }

            if (myRecord == l)
            {
                script.TrophxGetAni(3);
                return 3;
            }
        
        return 0;
    }

    public void SetDayState(GameObject obj, bool curDay)
    {

        // Swaps the day number for a crown on the given cell: m_spriteCrowns[1] for the current
        // day and [0] otherwise. These are the same sprites that crown levels 2 and 1 use in
        // RefreshCalendar.
        obj.transform.Find("ImageCrown").GetComponent<Image>().gameObject.SetActive(true);
        obj.transform.Find("TextDay").GetComponent<Text>().gameObject.SetActive(false);
        if (curDay)
        {
            obj.transform.Find("ImageCrown").GetComponent<Image>().sprite = m_spriteCrowns[1];
        }
        else
        {
            obj.transform.Find("ImageCrown").GetComponent<Image>().sprite = m_spriteCrowns[0];
        }

    }
}
