/*
 * A pause dialog shown over a running game that offers Back, Replay and Home. Start asks the ad
 * manager for banner slot 18 and picks one of two prefab layouts: index 1 when a banner is
 * granted, 0 otherwise. The chosen layout's text and buttons are copied into the m_*Show fields
 * and wired to the click handlers. Each action closes the dialog, shows an interstitial once at
 * least 60 of played time has passed, saves a loss, then routes back to the menu or restarts.
 * OnDestroy uses the recorded open time to decide whether a Challenge deal shows its date again.
 */
using Ixberex;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using I2.Loc;

public class BackDialog : SaBbannerDlg
{
    [SerializeField]
    private GameObject m_goNoAD;
    [SerializeField]
    private GameObject m_goHasAD;
    [SerializeField]
    private GameObject m_goBbanerArea;

    [SerializeField]
    private Text[] m_textBack;
    [SerializeField]
    private Button[] m_buttonBacks;
    [SerializeField]
    private Button[] m_buttonReplays;
    [SerializeField]
    private Button[] m_buttonHomes;
    private Button m_buttonShowBack;
    private Button m_buttonShowReplay;
    private Button m_buttonShowHome;
    private Text m_textShowBack;

    /// <summary>
    /// Set when the dialog opens; OnDestroy subtracts it from the current timestamp and compares
    /// the gap with 5.
    /// </summary>
    private double m_nPauseTime;    //暂停时间

    protected void Start()
    {
        base.Start();

        //广告信息
        int nIndex = 0;
        // A granted banner selects layout 1 and shows the ad 0.5 later by name through Invoke;
        // CancelInvoke in OnDestroy drops it if the dialog closes first.
        if (TSingleton<ADMgr>.S.AskForABBanner(18, true))
        {
            m_goHasAD.gameObject.SetActive(true);
            m_goNoAD.gameObject.SetActive(false);
            Invoke("InvokeShowBbannerAD", 0.5f);
            nIndex = 1;
        }
        else
        {
            m_goHasAD.gameObject.SetActive(false);
            m_goNoAD.gameObject.SetActive(true);
            nIndex = 0;
        }
        // Each of the four arrays needs entries at both index 0 and index 1, since nIndex can be
        // either.
        m_textShowBack = m_textBack[nIndex];
        m_buttonShowBack = m_buttonBacks[nIndex];
        m_buttonShowReplay = m_buttonReplays[nIndex];
        m_buttonShowHome = m_buttonHomes[nIndex];

        m_nPauseTime = Utils.ConvertToUnixTimestamp(System.DateTime.Now);

        if (GameManager.Instance.dealType == DealType.Challenge)
        {
            m_textShowBack.text = ScriptLocalization.Get("Back");
        }
        else
        {
            m_textShowBack.text = ScriptLocalization.Get("New Deal");
        }
        m_buttonShowBack.onClick.AddListener(onClickBack);
        m_buttonShowReplay.onClick.AddListener(onClickReplay);
        m_buttonShowHome.onClick.AddListener(onClickHome);

        // A player with no wins yet sees only Replay.
        if (TSingleton<PlayerStorageMgr>.S.totalWinCount == 0)
        {
            m_buttonShowBack.gameObject.SetActive(false);
            m_buttonShowHome.gameObject.SetActive(false);
        }
    }

    protected void OnDestroy()
    {
        base.OnDestroy();

        if (GameManager.Instance.dealType == DealType.Challenge)
        {
            double now = Utils.ConvertToUnixTimestamp(System.DateTime.Now);
            // Example: opened at 1000.0 and destroyed at 1007.2 gives a gap of 7.2, which exceeds
            // 5, so the date message is sent; a gap of 3 sends nothing.
            if (now - m_nPauseTime > 5)
            {
                //大于5秒的暂停，显示当前日期
                TSingleton<EventSystem>.S.Send(eGameMessage.ShowChallengeDate);
            }
        }

        CancelInvoke();
    }

    void InvokeShowBbannerAD()
    {
        ShowBbannerAd(m_goBbanerArea.transform, 18);
    }

    public void onClickClose()
    {
        UIMgr.Current.PlayButtonSound();

        UIMgr.Current.CloseUIDialog(eUIClassName.BackDialog);
    }

    private void onClickBack()
    {
        onClickClose();

        // Both the loss save and the navigation run whether or not an interstitial is shown.
        if (GameManager.Instance.PlayedTime >= 60)
        {
            TSingleton<ADMgr>.S.ShowInterstitialAD(8);
        }

        // Saved before BackToMenu and StartGame, so the abandoned deal is recorded as lost.
        GameManager.Instance.SaveLoseData();

        GameManager.Instance.BackToMenu(0);

        if (GameManager.Instance.dealType == DealType.Challenge)
        {
            // The callback runs once the panel exists and marks it as reached from a game.
            UIMgr.Current.OpenUIPanel(eUIClassName.DailyChallengePanel, (dailyChallengePanel) =>
            {
                dailyChallengePanel.GetComponent<DailyChallengePanel>().backFromGame = true;
            });
        }
        else
        {
            TSingleton<PlayerStorageMgr>.S.mustWinCount = 3;    //因为后序是开始即亏损，所以策划让将mustWinCount保存为3
            GameManager.Instance.StartGame(DealType.Play, false);
        }
    }

    private void onClickReplay()
    {
        onClickClose();
        if (GameManager.Instance.PlayedTime >= 60)
        {
            TSingleton<ADMgr>.S.ShowInterstitialAD(8);
        }
        GameManager.Instance.SaveLoseData();
        // Restarts the same deal type; the other handlers instead pass DealType.Play or return to
        // the menu.
        GameManager.Instance.StartGame(GameManager.Instance.dealType, true);
    }

    private void onClickHome()
    {
        onClickClose();
        if (GameManager.Instance.PlayedTime >= 60)
        {
            TSingleton<ADMgr>.S.ShowInterstitialAD(8);
        }
        GameManager.Instance.SaveLoseData();
        GameManager.Instance.BackToMenu(0);
        
        // dealType is read after BackToMenu, so this relies on BackToMenu leaving it unchanged.
        if (GameManager.Instance.dealType == DealType.Play)
        {
            TSingleton<PlayerStorageMgr>.S.mustWinCount = 3;    //因为后序是开始即亏损，所以策划让将mustWinCount保存为3
        }
    }
}
