/*
 * Reads wins, plays, best score, best move, best time and total time from PlayerPrefs for the
 * slots numbered 1 and 3. It writes each value into a Text child of m_goInfoArea found by name.
 * The reset button asks for confirmation through a CommonDialog, then zeroes every one of these
 * keys and redraws. Start also asks ADMgr for banner 12 and shows it through a 0.5 s timer that
 * OnDestroy cancels.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StatisticsDialog : SaBbannerDlg
{
    #region 需要在Inspector窗口设置的对象
    [SerializeField]
    Button m_buttonResetStatistics;
    [SerializeField]
    Button m_buttonClose;
    [SerializeField]
    GameObject m_goInfoArea;
    [SerializeField]
    GameObject m_goBbanner;
    #endregion

    #region 私有字段
    /// <summary>
    /// -1 means no banner timer is pending. Any other value is the id returned by Post2Scale.
    /// </summary>
    int m_nTimer = -1;
    #endregion

    #region 私有方法
    private void onClickClose()
    {
        UIMgr.Current.PlayButtonSound();

        UIMgr.Current.CloseUIDialog(Ixberex.eUIClassName.StatisticsDialog);
    }

    private void OnClickResetStatistics()
    {
        UIMgr.Current.PlayButtonSound();

        UIMgr.Current.OpenUIDialog(Ixberex.eUIClassName.CommonDialog, delegate (GameObject commonDialog)
        {
            // The reset runs only from the CommonDialog's confirm callback, so opening the dialog
            // alone changes nothing.
            commonDialog.GetComponent<CommonDialog>().SetData("Are you sure you want to reset your statistics?", delegate ()
            {
                OnResetStatCallback();
            }, 0, true, false);
        });
    }

    private void OnResetStatCallback()
    {
        // i takes only the values 1 and 3. Keys such as keyGameWins_1 and keyGameWins_3 are reset,
        // and no key ending in _2 is touched.
        for (int i = 1; i <= 3; i += 2)
        {
            PlayerPrefs.SetInt("keyGameWins_" + i, 0);
            PlayerPrefs.SetInt("keyTotalPlays_" + i, 0);
            PlayerPrefs.SetInt("keyBestScore_" + i, 0);
            PlayerPrefs.SetInt("keyBestMove_" + i, 0);
            PlayerPrefs.SetInt("keyBestTime_" + i, 0);
            PlayerPrefs.SetInt("keyTotalTime_" + i, 0);
        }
        // Redraws at once so the zeros show without reopening the dialog.
        RefreshStat();
    }

    private void RefreshStat()
    {
        for (int i = 1; i <= 3; i += 2)
        {
            // Children named like "win1" and "win3" must exist under m_goInfoArea; otherwise Find
            // returns null and the GetComponent call throws.
            m_goInfoArea.transform.Find("win" + i).GetComponent<Text>().text = PlayerPrefs.GetInt("keyGameWins_" + i).ToString();
            m_goInfoArea.transform.Find("play" + i).GetComponent<Text>().text = PlayerPrefs.GetInt("keyTotalPlays_" + i).ToString();
            m_goInfoArea.transform.Find("score" + i).GetComponent<Text>().text = PlayerPrefs.GetInt("keyBestScore_" + i).ToString();
            m_goInfoArea.transform.Find("move" + i).GetComponent<Text>().text = PlayerPrefs.GetInt("keyBestMove_" + i).ToString();
            int bestTime = PlayerPrefs.GetInt("keyBestTime_" + i);
            // Times are whole seconds shown as two-digit minutes and seconds: 125 becomes "02:05".
            // Minutes are not capped at 59, so 3725 shows "62:05".
            string minute = string.Format("{0:D2}", Mathf.FloorToInt(bestTime) / 60);
            string second = string.Format("{0:D2}", Mathf.FloorToInt(bestTime) % 60);
            m_goInfoArea.transform.Find("time" + i).GetComponent<Text>().text = minute + ":" + second;
            int totalTime = PlayerPrefs.GetInt("keyTotalTime_" + i);
            string totalMinute = string.Format("{0:D2}", Mathf.FloorToInt(totalTime) / 60);
            string totalSecond = string.Format("{0:D2}", Mathf.FloorToInt(totalTime) % 60);
            m_goInfoArea.transform.Find("totalTime" + i).GetComponent<Text>().text = totalMinute + ":" + totalSecond;
        }
    }

    private void ShowStatisticsBbanner()
    {
        int nADID = 12;
        if (Ixberex.TSingleton<ADMgr>.S.AskForABBanner(nADID, true))
        {
            m_nTimer = Ixberex.TMonoSingleton<Ixberex.Timer>.S.Post2Scale(delegate (int repectCount)
            {
                this.ShowBbannerAd(m_goBbanner.transform, nADID);
            }, 0.5f);
        }
    }
    #endregion

    #region 事件
    protected void Start()
    {
        base.Start();

        m_buttonResetStatistics.onClick.AddListener(OnClickResetStatistics);
        m_buttonClose.onClick.AddListener(onClickClose);

        RefreshStat();

        ShowStatisticsBbanner();
    }

    protected void OnDestroy()
    {
        base.OnDestroy();

        // Cancels only while the timer singleton still exists; otherwise the id is left as it is.
        if (m_nTimer != -1)
        {
            if (Ixberex.TMonoSingleton<Ixberex.Timer>.S != null)
            {
                Ixberex.TMonoSingleton<Ixberex.Timer>.S.Cancel(m_nTimer);
                m_nTimer = -1;
            }
        }
    }
    #endregion
    
}
