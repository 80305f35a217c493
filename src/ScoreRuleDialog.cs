/*
 * Rules dialog with a close button. On Start it asks ADMgr for banner 14 and, if that is granted,
 * shows the banner in m_goBbanner through a 0.5 s timer that OnDestroy cancels.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScoreRuleDialog : SaBbannerDlg
{
    #region 需要在Inspector窗口设置的对象
    [SerializeField]
    Button m_buttonClose;
    [SerializeField]
    GameObject m_goMaskArea;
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

        UIMgr.Current.CloseUIDialog(Ixberex.eUIClassName.ScoreRuleDialog);
    }

    private void ShowGameRuleBbanner()
    {
        int nADID = 14;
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

        m_buttonClose.onClick.AddListener(onClickClose);

        ShowGameRuleBbanner();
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
