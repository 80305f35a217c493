/*
 * Shows the in-game pause or quit dialog, chosen by panelType, with a sound toggle, a resume
 * button, and, in quit mode, a quit button. It also shows a rewarded video that grants 100 coins.
 * Start hides the current banner and after half a second tries to show a banner ad at a slot that
 * depends on the panel type. If no banner is available, a static image is shown instead, and that
 * image's enabled flag then tells the result dialog whether to pause and resume the banner.
 * OnDestroy cancels the pending timer, resumes the banner and removes the video listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausePanel : SaBbannerDlg
{
    public enum PanelType
    {
        Pause = 0,
        Quit = 1,
    }

    public PanelType panelType;

    [SerializeField]
    private RawImage
        m_rawImageBG;

    [SerializeField]
    private Button
        m_buttonSound,
        m_buttonStart;

    [SerializeField]
    private Sprite
        m_spriteButtonOnBG,
        m_spriteButtonOffBG;

    [SerializeField]
    private Image
        m_imageAD;

    [SerializeField]
    private Button
        m_buttonWatchVideo;

    [SerializeField]
    private GameObject
        m_goWatchResultDialog;

    [SerializeField]
    private Image
        m_imageRewardIcon;

    [SerializeField]
    private Text
        m_textRewardCount;

    [SerializeField]
    private Text
        m_textContent;

    [SerializeField]
    private Button
        m_buttonDone;

    [SerializeField]
    private Button
        m_buttonQuit;

    [SerializeField]
    private Text
        m_textWatchReward;

    [SerializeField]
    private GameObject m_goPauseTitle;

    [SerializeField]
    private GameObject m_goQuitTitle;

    /// <summary>
    /// Clears the full-pause flag and restores normal time scale before closing, so gameplay
    /// resumes whichever way the panel is dismissed.
    /// </summary>
    public static void ForceClose()
    {
        GameManager.Instance.IsPausingByFull = false;
        Time.timeScale = 1.0f;
        UIMgr.Current.CloseUIPanel(Ixberex.eUIClassName.PausePanel, false);
    }

    private int m_nTimer = -1;

    protected void Start()
    {
        base.Start();

        m_buttonSound.onClick.AddListener(onClickSound);
        m_buttonStart.onClick.AddListener(onClickStart);
        m_buttonWatchVideo.onClick.AddListener(onClickWatchVideo);
        m_buttonDone.onClick.AddListener(onClickCloseWatchResultDialog);
        m_buttonQuit.onClick.AddListener(onClickQuit);

        ShopItem item = Ixberex.TMonoSingleton<DataManager>.S.GetSelectedShopBackground();
        if (item != null)
        {
            this.m_rawImageBG.texture = SaResourcesLoader.GetInstance().LoadAsset<Sprite>(SaConst.kAssetBundleGameBackgroundUI, item.itemResourceName).texture;
        }

        // The reward amount 100 is written here, in OpenWatchResult and in videoDismiss; all three
        // must match.
        m_textWatchReward.text = "+" + 100;

        RefreshSound();

        Ixberex.TSingleton<ADMgr>.S.PauseBanner();
        Ixberex.TSingleton<ADMgr>.S.HideBbanner();
        // The returned id is kept so OnDestroy can cancel the delayed banner call if the panel
        // closes first.
        m_nTimer = Ixberex.TMonoSingleton<Ixberex.Timer>.S.Post2Really(ShowBbannerAD, 0.5f);

        if ((int)panelType == 0)
        {
            this.m_goPauseTitle.SetActive(true);
            this.m_goQuitTitle.SetActive(false);

            m_buttonQuit.gameObject.SetActive(false);
        }
        else
        {
            this.m_goPauseTitle.SetActive(false);
            this.m_goQuitTitle.SetActive(true);

            m_buttonQuit.gameObject.SetActive(true);
        }
    }

    protected void OnDestroy()
    {
        base.OnDestroy();
        if (m_nTimer != -1 && Ixberex.TMonoSingleton<Ixberex.Timer>.S != null)
        {
            Ixberex.TMonoSingleton<Ixberex.Timer>.S.Cancel(m_nTimer);
            m_nTimer = -1;
        }

        //播放获得金币动画！
        Ixberex.TSingleton<Ixberex.EventSystem>.S.Send(Ixberex.eUICommonMessage.PlayAddCoinAction, 0);
        Ixberex.TSingleton<ADMgr>.S.ResumeBanner();

        Ixberex.TSingleton<ADMgr>.S.RemoveRewardVideoListener(25);
    }

    private void ShowBbannerAD(int repeatCount)
    {
        // Banner position 21 is used for the pause panel and 33 for the quit panel.
        int pos = (int)panelType == 0 ? 21 : 33;

        if (Ixberex.TSingleton<ADMgr>.S.AskForABBanner(pos, true))
        {
            if (m_imageAD)
            {
                // When a banner is available the placeholder image is hidden and the banner is
                // placed at its transform. A disabled image therefore means a live banner.
                m_imageAD.enabled = false;
                ShowBbannerAd(m_imageAD.transform, pos);
            }
        }
        else
        {
            m_imageAD.enabled = true;
        }
    }

    public void OpenWatchResult(bool bSuccess)
    {
        // Pauses the live banner while the result dialog is open; onClickCloseWatchResultDialog
        // resumes it with the same check.
        if (!m_imageAD.enabled)
        {
            Ixberex.TSingleton<ADMgr>.S.PauseBbanner();
        }

        m_goWatchResultDialog.SetActive(true);

        if (bSuccess)
        {
            m_textContent.text = string.Empty;
            m_imageRewardIcon.gameObject.SetActive(true);
            m_textRewardCount.text = "+ " + 100;
        }
        else
        {
            m_imageRewardIcon.gameObject.SetActive(false);
            m_textContent.text = I2.Loc.ScriptLocalization.Get("video is not available");
        }
    }

    void onClickSound()
    {
        Ixberex.TSingleton<PlayerStorageMgr>.S.isOpenSound = !Ixberex.TSingleton<PlayerStorageMgr>.S.isOpenSound;
        RefreshSound();
    }

    void RefreshSound()
    {
        m_buttonSound.transform.Find("ImageSwitchBG").GetComponent<Image>().sprite = Ixberex.TSingleton<PlayerStorageMgr>.S.isOpenSound ? m_spriteButtonOnBG : m_spriteButtonOffBG;
        m_buttonSound.transform.Find("ImageOn").gameObject.SetActive(Ixberex.TSingleton<PlayerStorageMgr>.S.isOpenSound);
        m_buttonSound.transform.Find("ImageOff").gameObject.SetActive(!Ixberex.TSingleton<PlayerStorageMgr>.S.isOpenSound);
    }

    void onClickStart()
    {
        ForceClose();
        UIMgr.Current.PlayButtonSound();
    }

    void onClickQuit()
    {
        Application.Quit();
    }

    void onClickWatchVideo()
    {
        UIMgr.Current.PlayButtonSound();

        int id = 25;

        // The listener for id 25 is added only when the video actually starts, and OnDestroy
        // removes it. When no video is available, the failure dialog shows at once.
        if (Ixberex.TSingleton<ADMgr>.S.ShowVideoAD(id, false))
        {
            Ixberex.TSingleton<ADMgr>.S.AddRewardVideoListener(id, videoDismiss);
        }
        else
        {
            OpenWatchResult(false);
        }
    }

    void onClickCloseWatchResultDialog()
    {
        UIMgr.Current.PlayButtonSound();

        m_goWatchResultDialog.SetActive(false);

        if (!m_imageAD.enabled)
        {
            Ixberex.TSingleton<ADMgr>.S.ResumeBbanner();
        }
    }

    /// <summary>
    /// Coins are granted only on a successful result; a false result leaves the panel unchanged.
    /// </summary>
    void videoDismiss(bool result, ADMgr.AdType adType)
    {
        if (result)
        {
            Ixberex.TMonoSingleton<DataManager>.S.AddCoin(100, false);
            OpenWatchResult(true);
        }
    }
}
