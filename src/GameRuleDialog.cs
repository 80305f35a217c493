/*
 * Shows the game rules panel and wires its close button. If the ad manager grants a banner for
 * slot 13, it queues that banner under m_goBbanner through the shared Timer. The timer id is kept
 * so OnDestroy can cancel the pending banner if the dialog closes first.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;
using DG.Tweening;
using I2.Loc;
using UnityEngine.Assertions;

public class GameRuleDialog : SaBbannerDlg
{
    [SerializeField]
    private Button m_buttonClose;

    [SerializeField]
    private GameObject m_goMaskArea;

    [SerializeField]
    private GameObject m_goBbanner;

    // 计时器
    private int m_nTimer = -1;

    protected void Start()
    {
        base.Start();

        m_buttonClose.onClick.AddListener(onClickClose);

        // 显示banner广告
        ShowGameRuleBbanner();
    }

    protected void OnDestroy()
    {
        base.OnDestroy();

        // Cancels only when a callback was actually posted (id not -1) and the Timer singleton
        // still exists. The id is then reset so the same timer is never cancelled twice.
        if (m_nTimer != -1 && TMonoSingleton<Timer>.S != null)
        {
            TMonoSingleton<Timer>.S.Cancel(m_nTimer);

            m_nTimer = -1;
        }
    }

    private void onClickClose()
    {
        UIMgr.Current.PlayButtonSound();

        UIMgr.Current.CloseUIDialog(eUIClassName.GameRuleDialog);
    }

    private void ShowGameRuleBbanner()
    {
        int nADID = 13;

        if (TSingleton<ADMgr>.S.AskForABBanner(nADID))
        {
            // The banner is not shown at once but posted to Timer with a 0.5 delay argument, and
            // the repeat count passed to the callback is ignored.
            m_nTimer = Timer.S.Post2Scale(delegate (int repectCount)
                {
                    ShowBbannerAd(m_goBbanner.transform, nADID);
                }, 0.5f);
        }
    }
}
