/*
 * Runs the reward-box popup that ResultDialog opens. Start spawns the bonus box animation, hides
 * the buttons and hint until the box calls onAnimtorOver, pauses banners, and scales the title in
 * after 1.5 s. Watching the slot-30 video swaps the Watch and Close buttons for Claim. Claim pays
 * the extra coins, and both Claim and Close hand back whether the video succeeded through the
 * callback given to SetMultiples. OnDestroy resumes banners and removes the video listener.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;
using DG.Tweening;

public class ResultRewardDialog : MonoBehaviour
{
    [SerializeField]
    private Button m_buttonClose;

    [SerializeField]
    private Button m_buttonWatch;

    [SerializeField]
    private Image m_imageMultiples;

    [SerializeField]
    private Text m_textHint;

    [SerializeField]
    private GameObject m_goTitle;
    
    [SerializeField]
    private Button m_buttonClaim;

    private GameObject m_goRewardBox;

    private System.Action<bool> m_onCloseRewardCallBack;

    private bool m_bWatchVideoSuccess = false;

    /// <summary>
    /// Defaults to 4 until SetMultiples provides the real multiplier.
    /// </summary>
    private int m_nMultiples = 4;

    private void Start()
    {
        // Start passes m_nMultiples to the box here, so the box only gets the multiplier from
        // SetMultiples if that was called before Start ran.
        m_goRewardBox = Instantiate(TMonoSingleton<ResMgr>.S.GetBonusBoxPrefab("ResultBonusBox"));

        m_goRewardBox.transform.SetParent(transform, false);

        m_goRewardBox.GetComponent<ResultBonusBoxBehaviour>().SetData(m_nMultiples, onAnimtorOver);

        m_buttonWatch.onClick.AddListener(onClickWatch);

        m_buttonClose.onClick.AddListener(onClickClose);

        m_buttonClaim.onClick.AddListener(onClickClaim);

        // 按钮初始化
        m_buttonWatch.gameObject.SetActive(false);
        m_buttonClose.gameObject.SetActive(false);

        m_goTitle.transform.localScale = Vector3.zero;

        m_textHint.gameObject.SetActive(false);

        // 视频播放时暂停其他banner广告
        TSingleton<ADMgr>.S.PauseBbanner();

        // CancelInvoke in OnDestroy stops this title animation if the popup closes within 1.5 s.
        Invoke("invokeShowTitle", 1.5f);
    }

    void OnDestroy()
    {
        CancelInvoke();

        // 视频关闭后然可以其他banner广告
        TSingleton<ADMgr>.S.ResumeBbanner();

        TSingleton<ADMgr>.S.RemoveRewardVideoListener(30);
    }

    /// <summary>
    /// Stores the multiplier and close callback, then sets the number sprite (for example
    /// "starbox_shuzi_6") and the localized hint, with nMultiples as the format argument.
    /// </summary>
    public void SetMultiples(int nMultiples, System.Action<bool> onCloseRewardCallBack)
    {
        m_nMultiples = nMultiples;

        m_onCloseRewardCallBack = onCloseRewardCallBack;

        m_imageMultiples.sprite = TMonoSingleton<ResMgr>.S.GetBonusBoxSprite("starbox_shuzi_" + nMultiples.ToString());

        m_textHint.text = string.Format(I2.Loc.ScriptLocalization.Get("You get a chance"),nMultiples);
    }

    #region Button Callback
    /// <summary>
    /// Like ResultDialog's free-coin button, but on ad slot 30, and the listener is added only if
    /// the video started.
    /// </summary>
    private void onClickWatch()
    {
        UIMgr.Current.PlayButtonSound();

        int nAdID = 30;

        if (TSingleton<ADMgr>.S.ShowVideoAD(nAdID))
        {
            TSingleton<ADMgr>.S.AddRewardVideoListener(nAdID, videoDismiss);
        }
    }

    /// <summary>
    /// The callback receives false here unless a video succeeded, in which case Close would already
    /// be hidden.
    /// </summary>
    private void onClickClose()
    {
        UIMgr.Current.PlayButtonSound();

        UIMgr.Current.CloseUIDialog(eUIClassName.ResultRewardDialog);

        if(m_onCloseRewardCallBack != null)
        {
            m_onCloseRewardCallBack(m_bWatchVideoSuccess);
        }
    }
    /// <summary>
    /// Pays only the bonus above the base 25 that ResultDialog already granted. With m = 6 it adds
    /// 125, so the total is 150. The callback then gets true after a successful video, so
    /// ResultDialog updates its display without paying again.
    /// </summary>
    private void onClickClaim()
    {
        TMonoSingleton<DataManager>.S.AddCoin(25 * m_nMultiples - 25, true);

        UIMgr.Current.CloseUIDialog(eUIClassName.ResultRewardDialog);

        if (m_onCloseRewardCallBack != null)
        {
            m_onCloseRewardCallBack(m_bWatchVideoSuccess);
        }
    }
    #endregion

    #region AnimCallBack
    private void invokeShowTitle()
    {
        m_goTitle.transform.DOScale(Vector3.one, 0.5f);
    }

    private void onAnimtorOver()
    {
        m_buttonWatch.gameObject.SetActive(true);

        m_buttonClose.gameObject.SetActive(true);

        m_goTitle.gameObject.SetActive(true);

        m_textHint.gameObject.SetActive(true);
    }
    #endregion
    # region Callback
    public void onWatchFreeCoinVideoCallBack()
    {
        // Watch and Close are hidden, so after a successful video Claim is the only way out, and
        // the coins are always credited.
        m_bWatchVideoSuccess = true;

        m_buttonWatch.gameObject.SetActive(false);

        m_buttonClose.gameObject.SetActive(false);

        m_buttonClaim.gameObject.SetActive(true);
    }
    #endregion
    # region Private Functions

    // 视频播放完回调
    private void videoDismiss(bool result, ADMgr.AdType adType)
    {
        // Skipped or failed videos change nothing, so the player can still try again or close.
        if(result)
        {
            onWatchFreeCoinVideoCallBack();
        }
    }
    #endregion

}
