/*
 * Runs a seven-day sign-in reward dialog whose rewards grow with the day number. Show opens one of
 * two dialog variants and passes in the day. Start lays out all seven day panels, hides the
 * buttons and starts a one-second timer. The timer begins a timed chain: the paper shakes, the
 * title flips away, the tool icon pulses, the check mark appears and then the Done and video
 * buttons grow in. DispalyDailyRewardInfo caches the current-day objects for every later step, so
 * currentDay is expected to be in 1..kMaxDays. Done pays floor(kBaseCoins * factor), doubled when
 * a rewarded video finished successfully.
 */
#define UNITY

using UnityEngine;
using System;

using Ixberex;
using DG.Tweening;

using UnityEngine.UI;

public class DailySignDialog : SaBbannerDlg
{
    public const int kMaxDays = 7;
    public const int kBaseCoins = 100;

    [HideInInspector]
    public int currentDay = 0;

    [SerializeField]
    GameObject doneButton;

    [SerializeField]
    GameObject videoButton;


    GameObject currentDayToolIconObj;

    GameObject currentDayTitlePanel;

    GameObject currentDayBottomPanel;

    GameObject currentDayduiGouObg;

    private Text m_textCurrentRewardCount;

    private bool m_bWatchVideoSuccess = false;

    static public bool isShowing = false;


    public RectTransform transToolsImagePanel;

    /// <summary>
    /// These are per-day reward multipliers indexed by day - 1, so they need kMaxDays entries. Day
    /// 1 gives 100 coins and day 6 gives 150.
    /// </summary>
    private readonly float[] factors = { 1.0f, 1.1f, 1.2f, 1.3f, 1.4f, 1.5f, 1.8f };

    private float toolOrgScale = 1.0f;

    /// <summary>
    /// This records which dialog variant was opened, so that OnDoneClick closes that same variant.
    /// </summary>
    private eUIClassName m_currentDailySignName = eUIClassName.DailySignDialog;

    public eUIClassName currentDailySignName
    {
        get
        {
            return m_currentDailySignName;
        }

        set
        {
            m_currentDailySignName = value;
        }
    }

    public static void Show(int dayNO)
    {
        // The banner is hidden before asking the ad manager. A true answer from AskForABBanner
        // opens the preview variant instead of the plain dialog.
        TSingleton<ADMgr>.S.HideBbanner();
        bool adabshow = TSingleton<ADMgr>.S.AskForABBanner(10, true);
        eUIClassName dialogname = adabshow ? eUIClassName.DailySignPreviewDialog : eUIClassName.DailySignDialog;

        // The open callback stores the day and the variant name on the new component. Start reads
        // both later.
        UIMgr.Current.OpenUIDialog(dialogname, delegate (GameObject dialogObj)
        {
            DailySignDialog dsd = dialogObj.GetComponent<DailySignDialog>();
            dsd.currentDay = dayNO;
            dsd.currentDailySignName = dialogname;
        });
    }

    // Start
    protected void Start()
    {
        base.Start();

        // The static flag stays true from Start until OnDestroy.
        isShowing = true;

        DispalyDailyRewardInfo();

        // Each button starts at zero scale and inactive. duiAnimationFinish later grows it to 0.8,
        // so it appears from nothing.
        doneButton.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        doneButton.SetActive(false);
        doneButton.GetComponent<Button>().onClick.AddListener(OnDoneClick);

        videoButton.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        videoButton.SetActive(false);
        videoButton.GetComponent<Button>().onClick.AddListener(OnVideoClick);

        // The one-second delay gives the dialog's entry animation time to play before the
        // current-day sequence starts.
        Invoke("enterAnimationFinish", 1.0f);
    }

    protected void OnDestroy()
    {
        base.OnDestroy();
        doneButton.GetComponent<Button>().onClick.RemoveAllListeners();
        videoButton.GetComponent<Button>().onClick.RemoveAllListeners();
        isShowing = false;

        TSingleton<ADMgr>.S.RemoveRewardVideoListener(29);
    }

    void enterAnimationFinish()
    {
        ShowCurrentDayInfo();
        // The banner ad is requested half a second after the current-day sequence starts.
        Invoke("InvokeShowBbannerAD", .5f);
    }

    #region display
    /// <summary>
    /// Displaies the daily reward info.
    /// </summary>
    void DispalyDailyRewardInfo()
    {
        // Each pass finds the panel "ToolPanel1" to "ToolPanel7" under transToolsImagePanel. It
        // sets that panel's coin text and state based on how the day compares with currentDay.
        for (int i = 0; i != kMaxDays; ++i)
        {
            string index = (i + 1).ToString();
            string pathName = string.Format("{0}{1}", "ToolPanel", index);
            GameObject ruleObj = transToolsImagePanel.transform.Find(pathName).gameObject;
            GameObject dayTitlePanel = ruleObj.transform.Find("DayTitlePanel").gameObject;
            GameObject bottomPanel = ruleObj.transform.Find("BottomPanel").gameObject;

            GameObject duiGouObg = bottomPanel.transform.Find("duiGou").gameObject;
            GameObject lightImage = bottomPanel.transform.Find("LightImage").gameObject;
            // The reward text is reached by child index path 0/2/0, so it depends on the order of
            // the prefab's hierarchy.
            Text mText = ruleObj.transform.GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>();
            int currentCoins = Mathf.FloorToInt(kBaseCoins * factors[i]);
            mText.text = "" + currentCoins;

            // Earlier days are shown as already claimed, with the check mark visible, instead of
            // the title. For currentDay 3, days 1 and 2 take this branch.
            if (i + 1 < currentDay)
            {
                dayTitlePanel.SetActive(false);
                bottomPanel.SetActive(true);
                duiGouObg.SetActive(true);
                lightImage.SetActive(false);

                //show dayNodui
                DailySignCheckerCtrl dailyCheckerCtrl = duiGouObg.GetComponent<DailySignCheckerCtrl>();
                dailyCheckerCtrl.setVisble(false, 1.0f, null);
            }
            else
            {
                // The current day and all later days show only the title panel. Only the current
                // day's bottom panel is revealed later.
                dayTitlePanel.SetActive(true);
                bottomPanel.SetActive(false);

                if (i + 1 == currentDay)
                {
                    // These cached references are used by ShowCurrentDayInfo, the check-mark and
                    // icon animations, and videoDismiss.
                    currentDayTitlePanel = dayTitlePanel;
                    currentDayduiGouObg = duiGouObg;
                    currentDayBottomPanel = bottomPanel;
                    // The tool icon is looked up by the name "Image" plus the day number, for
                    // example "Image3".
                    currentDayToolIconObj = bottomPanel.transform.Find("Image" + currentDay).gameObject;
                    m_textCurrentRewardCount = mText;
                }
            }
        }
    }

    /// <summary>
    /// Shows the current day info.
    /// </summary>
    void ShowCurrentDayInfo()
    {
        // The bottom panel is activated before the shake, but its check mark is not.
        // duiGouAniamtion reveals the check mark later.
        currentDayBottomPanel.SetActive(true);

        //dayimg
        GameObject dayImageObj = currentDayTitlePanel.transform.Find("DayImage" + currentDay).gameObject;
        DailySignPaperAnimation dsp = dayImageObj.GetComponent<DailySignPaperAnimation>();
        // Once the shake ends, shakeFinish continues the chain.
        dsp.shakeFinishCall = new DailySignPaperAnimation.NoArgsCallback(this.shakeFinish);
        dsp.StartShake();
    }

    //shakeFinish
    void shakeFinish()
    {
        // A y scale of -1 flips the title panel vertically while it widens by 1.2 over one second.
        // The panel is then deactivated.
        Vector3 scaleV = new Vector3(1.2f, -1.0f, 1.0f);
        float intervalTime = 1.0f;


        currentDayTitlePanel.transform.DOScale(scaleV, intervalTime)
                      .OnComplete(() =>
                      {
                          currentDayTitlePanel.SetActive(false);
                      });

        // The title panel drops to world y -5.6 with snapping on, starting 0.1 s after the flip.
        currentDayTitlePanel.transform.DOMoveY(-5.60f, intervalTime, true)
                      .SetDelay(0.1f);

        //show tools animation
        Invoke("toolDisplayAniamtion", 0.3f);

        //show dui animation
        Invoke("duiGouAniamtion", 0.6f);
    }


    /// <summary>
    /// Toolses the display aniamtion.
    /// </summary>
    void toolDisplayAniamtion()
    {
        toolAniScale();
    }

    /// <summary>
    /// Duis the gou aniamtion.
    /// </summary>
    void duiGouAniamtion()
    {
        //show dui animation
        currentDayduiGouObg.SetActive(true);
        DailySignCheckerCtrl dailyCheckerCtrl = currentDayduiGouObg.GetComponent<DailySignCheckerCtrl>();
        // A zero-second reveal with a completion callback brings in the buttons when the
        // check-mark animation ends.
        dailyCheckerCtrl.setVisble(true, 0.0f
                                   , new DailySignCheckerCtrl.NoArgsCallback(this.duiAnimationFinish));
    }

    void duiAnimationFinish()
    {
        //show button tween
        float intervalTime = 0.4f;

        doneButton.SetActive(true);
        // The Done button's grow starts 0.12 s after the video button's, so the two buttons appear
        // staggered.
        doneButton.transform.DOScale(new Vector3(0.8f, 0.8f, 1.0f), intervalTime)
                      .SetEase(Ease.InOutSine)
                      .SetDelay(0.12f);

        videoButton.SetActive(true);
        videoButton.transform.DOScale(new Vector3(0.8f, 0.8f, 1.0f), intervalTime)
                     .SetEase(Ease.InOutSine);
    }

    void toolAniScale()
    {
        // The icon's current x scale is saved so that ButtonScaleReset returns it exactly to its
        // starting size after the pulse to 1.3 times.
        toolOrgScale = currentDayToolIconObj.transform.localScale.x;
        currentDayToolIconObj.transform.DOScale(new Vector3(toolOrgScale * 1.3f, toolOrgScale * 1.3f, 1), 0.3f)
                             .SetEase(Ease.InBack)
                             .OnComplete(() =>
                             {
                                 ButtonScaleReset();
                             });
    }

    void ButtonScaleReset()
    {
        currentDayToolIconObj.transform.DOScale(new Vector3(toolOrgScale * 1.0f, toolOrgScale * 1.0f, 1), 0.3f)
                             .SetEase(Ease.OutElastic);
    }
    #endregion

    #region BUtton callbacik

    /// <summary>
    /// Raises the done click event.
    /// 
    /// </summary>
    public void OnDoneClick()
    {
        UIMgr.Current.PlayButtonSound();

        // The claimed day and today's short date string are saved before any coins are added.
        TSingleton<PlayerStorageMgr>.S.getDailyAwardDay = currentDay;
        TSingleton<PlayerStorageMgr>.S.getDailyAwardTime = System.DateTime.Now.ToShortDateString();

        // For day 6 the reward is floor(100 * 1.5) = 150, or 300 after a successful video.
        int currentCoins = Mathf.FloorToInt(kBaseCoins * factors[currentDay - 1]);
        if (m_bWatchVideoSuccess)
        {
            currentCoins *= 2;
        }
        TMonoSingleton<DataManager>.S.AddCoin(currentCoins, true);

        SaPush.Current.SetDailyBonusPush(false);
        // CancelInvoke stops any still-pending timers on this component, such as the banner
        // request, before the dialog closes.
        CancelInvoke();
        UIMgr.Current.CloseUIDialog(currentDailySignName);
    }

    public void OnVideoClick()
    {
        UIMgr.Current.PlayButtonSound();

        int nVideoPositionIndex = 29;
        // The reward listener is registered only if the ad actually started. Position 29 is the
        // same position that OnDestroy unregisters.
        if (TSingleton<ADMgr>.S.ShowVideoAD(nVideoPositionIndex, true))
        {
            TSingleton<ADMgr>.S.AddRewardVideoListener(nVideoPositionIndex,
                                                      new ADMgr.OnRewardVideoCallback(this.videoDismiss)
                                                      );
        }
    }

    private void InvokeShowBbannerAD()
    {
        // The banner is shown only if the prefab contains the "popBoxBg/nativead" child. That
        // child's transform and the value 10 are passed to ShowBbannerAd.
        Transform abannerTrans = transform.Find("popBoxBg/nativead");
        if (abannerTrans != null)
        {
            int vielocaltY = 10;
            ShowBbannerAd(abannerTrans, vielocaltY);
        }
    }

    private void videoDismiss(bool result, ADMgr.AdType adType)
    {
        if (result)
        {

            // Setting this flag makes OnDoneClick double the payout. The coins themselves are
            // granted only when Done is clicked.
            m_bWatchVideoSuccess = true;

            TSingleton<PlayerStorageMgr>.S.watchCoinVideoTime = System.DateTime.Now.ToString();
            TMonoSingleton<DataManager>.S.ProcessDailyTask(ConstData.eDailyTaskType.WatchVideo);

            videoButton.gameObject.SetActive(false);
            // The video button is hidden and the Done button is centred horizontally, keeping its
            // height. The shown reward changes to double, for example 150 becomes 300.
            doneButton.transform.localPosition = new Vector2(0, doneButton.transform.localPosition.y);


            int currentCoins = Mathf.FloorToInt(kBaseCoins * factors[currentDay - 1]);
            m_textCurrentRewardCount.text = "" + (currentCoins * 2).ToString();
        }
    }

    #endregion
}
