/*
 * Plays the crown celebration after a daily challenge is won, then closes both dialogs. Start
 * reads the challenge date, picks the crown sprite and starts a timeline of name-based Invoke
 * calls. The timeline moves the crown from this panel to a day cell of DailyChallengeDialog and
 * then to its medal bar. The last step asks the calendar dialog for a trophy id, then either shows
 * the trophy screen or closes both dialogs and sends ProcessDailyChallengeOver.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Ixberex;

public class DailyChallengeSucceedDialog : MonoBehaviour
{
    [SerializeField]
    private GameObject m_SpriteShowWinPanel; //背景画和皇冠的图片
    [SerializeField]
    private GameObject m_SpriteLight; //光线特效
    [SerializeField]
    private GameObject m_SpriteCrown; //皇冠
    [SerializeField]
    private Sprite[] m_ImageCrown; //现况or非现况

    Tweener trophxScaleTweener;

    bool m_bIsCurMonth;
    GameObject m_SpriteDailyChallengeWindow;

    private string[] dailyChallengeRecord;
    #region  成就相关
    //datas
    [SerializeField]
    private DailyChallengeDialog m_scriptChallengeDialog;
    //显示成就时的各个画面
    [SerializeField]
    private GameObject[] m_SpriteShowTrophx;

    [SerializeField]
    private GameObject m_SpriteTitle;

    [SerializeField]
    private GameObject m_SprtieTrophxText;
    #endregion
    [SerializeField]
    private GameObject m_SpriteParticle;

    GameObject target;

    float startPoint = -0.51f;
    System.DateTime todayTime;
    void Start()
    {
        dailyChallengeRecord = TMonoSingleton<DataManager>.S.challengeDateStr.Split('-');
        todayTime = System.DateTime.Now;
        // Fields 0, 1 and 2 of challengeDateStr are read as the year, month and day.
        if(int.Parse(dailyChallengeRecord[0]) == todayTime.Year && int.Parse(dailyChallengeRecord[1]) == todayTime.Month && int.Parse(dailyChallengeRecord[2]) == todayTime.Day)
        {
            // Sprite 1 marks a challenge dated today and sprite 0 any other date. SetDayState
            // makes the same choice for the day cell.
            m_SpriteCrown.GetComponent<Image>().sprite = m_ImageCrown[1];
        }else{
            m_SpriteCrown.GetComponent<Image>().sprite = m_ImageCrown[0];
        }

        // Only the month field is compared; the year is not checked.
        if (int.Parse(dailyChallengeRecord[1]) == todayTime.Month)
        {
            m_bIsCurMonth = true;
        }
        else
        {
            m_bIsCurMonth = false;
        }

        showCrownAni();
    }

    void showCrownAni()
    {
        transform.GetComponent<Image>().DOFade(0.5f, 1f);
        m_SpriteShowWinPanel.transform.DOScale(1, 1f).SetDelay(0.1f);

        // Invoke finds methods by their name strings, so renaming any of these methods silently
        // breaks the timeline. The calendar appears at 1.5 s. The crown travels to its day cell
        // over 0.5 s starting at 1.7 s, then waits 0.5 s and flies to the bar over 0.4 s, arriving
        // at 3.1 s. The bar-fill steps run at 3.2 s and 3.7 s, and the trophy check runs at 4.9 s.
        Invoke("showDailyChallenge", 1.5f);
        Invoke("FlyCrownToDailyChallengeWindow", 1.7f);
        Invoke("FlyCrownToBar", 2.2f);
        Invoke("FlyToFillBar", 3.2f);
        Invoke("CloseCrown", 3.7f);
        Invoke("FillAniStart", 3.7f);
        Invoke("AniOver", 4.9f);

    }

    void showDailyChallenge()
    {
        m_scriptChallengeDialog.gameObject.SetActive(true);
    }
    void FlyCrownToDailyChallengeWindow()
    {
        // target is kept for FlyCrownToBar, which marks that cell 0.5 s later.
        target = m_scriptChallengeDialog.GetFlyTarget(int.Parse(dailyChallengeRecord[2]));

        if (target != null)
        {
            m_SpriteCrown.transform.DOMove(target.transform.position, 0.5f);
            m_SpriteCrown.transform.DOScale(new Vector3(0.1f, 0.1f, 0.1f), 0.5f);
        }
    }

    void FlyCrownToBar()
    {
        if(int.Parse(dailyChallengeRecord[0]) == todayTime.Year && int.Parse(dailyChallengeRecord[1]) == todayTime.Month && int.Parse(dailyChallengeRecord[2]) == todayTime.Day){
            m_scriptChallengeDialog.SetDayState(target, true);
        }else{
            m_scriptChallengeDialog.SetDayState(target, false);
        }
  
        if (m_scriptChallengeDialog.GetTrophyBarCrown() != null)
        {
            // The particle object is reparented under the crown so that it moves with it.
            m_SpriteParticle.transform.SetParent(m_SpriteCrown.transform, false);
            m_SpriteParticle.SetActive(true);
            GameObject barCrown = m_scriptChallengeDialog.GetTrophyBarCrown();
            m_SpriteCrown.transform.DOMove(barCrown.transform.position, 0.4f).SetDelay(0.5f);
            m_SpriteCrown.transform.DOScale(new Vector3(0.15f, 0.15f, 0.15f), 0.4f).SetDelay(0.5f);
        }
    }

    void FillAniStart()
    {
        m_SpriteCrown.SetActive(false);
        m_scriptChallengeDialog.BarFillAniStart();
    }
    void FlyToFillBar()
    {
        m_scriptChallengeDialog.FlyToFillObj(m_SpriteCrown);
    }

    void CloseCrown()
    {
        m_SpriteCrown.GetComponent<Image>().enabled = false;
    }

    //进度条满后开始成就检查
    void AniOver()
    {
        // Id 0 closes everything after 1 s. Ids 1 to 3 show the trophy and hide the calendar at
        // 0.65 s, the same delay the trophy elements use to scale in.
        int trophxID = m_scriptChallengeDialog.GetTrophyAni();
        if (trophxID == 0)
        {
            Invoke("DestoryPanel", 1f);
        }
        else
        {
            ShowTrophxAni(trophxID);
            Invoke("CloseTheWindow", 0.65f);
        }
    }

    void CloseTheWindow()
    {
        m_scriptChallengeDialog.gameObject.SetActive(false);
    }
    #region 成就获得
    int trophxType;

    /// <summary>
    /// id indexes m_SpriteShowTrophx as id - 1, so ids 1 to 3 need at least three entries. The
    /// trophy's GameObject name doubles as its localization key, and the translated name fills the
    /// "3 Medal" template. ClosePanel runs after 2.5 s and shrinks the trophy over 0.4 s before the
    /// panel is destroyed.
    /// </summary>
    void ShowTrophxAni(int id)
    {
        TSingleton<PlayerStorageMgr>.S.newMedalCount++;
        string str = I2.Loc.ScriptLocalization.Get(m_SpriteShowTrophx[id - 1].name);
        m_SprtieTrophxText.GetComponent<Text>().text = string.Format(I2.Loc.ScriptLocalization.Get("3 Medal"), str);
        trophxType = id;
        m_SpriteShowTrophx[id - 1].transform.DOScale(1, 0.4f).SetDelay(0.65f);
        m_SpriteTitle.transform.DOScale(1, 0.4f).SetDelay(0.65f);
        m_SprtieTrophxText.transform.DOScale(1f, 0.4f).SetDelay(0.65f);
        Invoke("ClosePanel", 2.5f);
    }

    void ClosePanel()
    {
        m_SpriteLight.SetActive(false);
        trophxScaleTweener = m_SpriteShowTrophx[trophxType - 1].transform.DOScale(0, 0.4f);
        m_SpriteTitle.transform.DOScale(0, 0.4f);
        m_SprtieTrophxText.transform.DOScale(0f, 0.4f);
        Invoke("DestoryPanel", 0.4f);
    }
    #endregion
    void DestoryPanel()
    {
        UIMgr.Current.CloseUIDialog(eUIClassName.DailyChallengeDialog);
        string[] playinfo = Ixberex.TMonoSingleton<DataManager>.S.challengeDateStr.Split('-');
        Ixberex.TSingleton<Ixberex.EventSystem>.S.Send<Ixberex.eGameMessage>(Ixberex.eGameMessage.ProcessDailyChallengeOver);
        // CancelInvoke drops any timeline calls still pending before this dialog closes.
        CancelInvoke();
        UIMgr.Current.CloseUIDialog(eUIClassName.DailyChallengeSuccessDialog);
    }
}
