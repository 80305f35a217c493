/*
 * Runs the end-of-game result screen. Start grants a base 25 coins, asks whether a banner is
 * available and picks one of two parallel layouts (index 0 without banner, 1 with banner), then
 * fills in this game's and the stored best score, time and moves. After the tutorial, the
 * free-coin button offers a reward video whose multiplier (2, 4 or 6) depends on the ad grade. At
 * multiplier 6, ResultRewardDialog can also pop up on a timer. Closing this dialog is what returns
 * the game to the menu, because OnDestroy calls GameManager.BackToMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;
using DG.Tweening;

public class ResultDialog : SaBbannerDlg
{
    /// <summary>
    /// The layout arrays below are all indexed the same way: entry 0 belongs to the no-banner
    /// layout and entry 1 to the banner layout.
    /// </summary>
    [SerializeField]
    private GameObject m_goNoBbanner;

    [SerializeField]
    private GameObject m_goHasBbanner;

    [SerializeField]
    private GameObject m_goBbanerArea;

    [SerializeField]
    private Text[] m_textRewards;

    [SerializeField]
    private Text[] m_textScores;

    [SerializeField]
    private Text[] m_textTimes;

    [SerializeField]
    private Text[] m_textMoves;

    [SerializeField]
    private Text[] m_textBestScores;

    [SerializeField]
    private Text[] m_textBestTimes;

    [SerializeField]
    private Text[] m_textBestMoves;

    [SerializeField]
    private Button[] m_buttonDones;

    [SerializeField]
    private Button[] m_buttonFreeCoins;

    /// <summary>
    /// These point at the entries InitUI picked from the arrays above; they are null until InitUI
    /// runs.
    /// </summary>
    private Text m_textShowReward;
    private Text m_textShowTimeText;
    private Text m_textShowScoreText;
    private Text m_textShowMoveText;
    private Text m_textShowBestTimeText;
    private Text m_textShowBestScoreText;
    private Text m_textShowBestMoveText;

    private Button m_buttonShowDone;
    private Button m_buttonShowFreeCoin;

    private Vector3 m_vecShowButtonDoneScale;
    private Vector3 m_vecShowButtonFreeCoinScale;

    /// <summary>
    /// Public but hidden from the Inspector. Start reads them, so whoever opens this dialog must
    /// assign them before Start runs.
    /// </summary>
    [HideInInspector]
    public int scoreNum;
    [HideInInspector]
    public int moveNum;
    [HideInInspector]
    public int timeNum;

    /// <summary>
    /// Coin multiplier for the reward video. A full payout is 25 * m_nMultiples; it is set to 0
    /// once a video reward has been collected.
    /// </summary>
    private int m_nMultiples = 2;

    private bool m_multipleVideoIsWatched = false;

    private int m_nRewardDialogTimer = -1;

    /// <summary>
    /// Set on application quit so OnDestroy skips the ad, UI and menu calls while Unity is shutting
    /// down.
    /// </summary>
    private bool m_bApplicationQuit = false;

    void OnApplicationQuit()
    {
        m_bApplicationQuit = true;
    }

    protected void OnDestroy()
    {
        // Stops a still-pending InvokeShowBbannerAD if the dialog closes within 0.5 s of opening.
        CancelInvoke();

        base.OnDestroy();

        if(m_bApplicationQuit)
        {
            return;
        }
        // 关掉奖励视频的回调
        TSingleton<ADMgr>.S.RemoveRewardVideoListener(24);

        // The reward box no longer pops up over the menu.
        Timer.S.Cancel(m_nRewardDialogTimer);

        // Hides the top panel's menu and sends the game back to the menu, so this dialog closing
        // always ends the result flow.
        UIMgr.Current.GetOpenedUIPanelByName(Ixberex.eUIClassName.TopPanel).GetComponent<TopPanel>().AutoHideMenu();

        GameManager.Instance.BackToMenu(1);
    }

    protected void Start()
    {
        base.Start();

        TSingleton<ADMgr>.S.ShowInterstitialAD(6);

        // The base 25 coins are granted up front. Video rewards later add only 25 * m - 25, so the
        // player's total is 25 * m. For example, with m = 4 that is 25 + 75 = 100.
        TMonoSingleton<DataManager>.S.AddCoin(25, true);

        // Must run before the texts below are set, because it chooses which layout's Text and
        // Button references they write to.
        InitUI(TSingleton<ADMgr>.S.AskForABBanner(20, true));

        // 金币数量显示

        m_textShowReward.text = "+" + 25.ToString();

        m_textShowTimeText.text = TMonoSingleton<DataManager>.S.GetMinSecString(timeNum);

        m_textShowScoreText.text = scoreNum.ToString();

        m_textShowMoveText.text = moveNum.ToString();

        // 最佳成绩比较

        int bestScore = 0;
        int bestMove = 0;
        int bestTime = 0;

        // 挑战模式和普通模式的最佳成绩保存方式不同

        if (GameManager.Instance.dealType == DealType.Challenge)
        {
            // Challenge bests are stored per challenge date key, other modes per deal suffix.
            // PlayerPrefs.GetInt returns 0 for a key never saved.
            bestScore = PlayerPrefs.GetInt("keyChallengeScore_" + TMonoSingleton<DataManager>.S.challengeDateStr);
            bestMove = PlayerPrefs.GetInt("keyChallengeMove_" + TMonoSingleton<DataManager>.S.challengeDateStr);
            bestTime = PlayerPrefs.GetInt("keyChallengeTime_" + TMonoSingleton<DataManager>.S.challengeDateStr);
        }
        else
        {
            bestScore = PlayerPrefs.GetInt("keyBestScore_" + TSingleton<PlayerStorageMgr>.S.GetDealSuffix());
            bestMove = PlayerPrefs.GetInt("keyBestMove_" + TSingleton<PlayerStorageMgr>.S.GetDealSuffix());
            bestTime = PlayerPrefs.GetInt("keyBestTime_" + TSingleton<PlayerStorageMgr>.S.GetDealSuffix());
        }

        m_textShowBestTimeText.text = TMonoSingleton<DataManager>.S.GetMinSecString(bestTime);

        m_textShowBestScoreText.text = bestScore.ToString();

        m_textShowBestMoveText.text = bestMove.ToString();

        // 打破记录时显示动画
        m_textShowBestTimeText.GetComponent<ScaleAction>().enabled = (bestTime == timeNum ? true : false);
        m_textShowBestScoreText.GetComponent<ScaleAction>().enabled = (bestScore == scoreNum ? true : false);
        m_textShowBestMoveText.GetComponent<ScaleAction>().enabled = (bestMove == moveNum ? true : false);

        //////////////////////////////////////  Free Coin //////////////////////////////

        m_buttonShowDone.onClick.AddListener(OnClickDone);

        m_buttonShowFreeCoin.onClick.AddListener(onClickFreeCoin);
        
        // The editor scale is saved before the buttons are shrunk to zero. The DOScale tweens
        // later grow back to it, and the buttons only become clickable when their tween completes.
        m_vecShowButtonDoneScale = m_buttonShowDone.transform.localScale;

        m_vecShowButtonFreeCoinScale = m_buttonShowFreeCoin.transform.localScale;

        m_buttonShowDone.interactable = false;

        m_buttonShowFreeCoin.interactable = false;

        m_buttonShowDone.transform.localScale = Vector3.zero;

        m_buttonShowFreeCoin.transform.localScale = Vector3.zero;

        // guideStep 0 means the tutorial is still running. In that case the free-coin button is
        // hidden and only Done appears, driving the ResultDoneGuide step.
        if (TSingleton<PlayerStorageMgr>.S.guideStep != 0)
        {
            m_nMultiples = 2;

            int nAdID = 24;

            bool bHasRewardVideo = TSingleton<ADMgr>.S.AskForAVideo(nAdID, false);

            // Grade High gives 6, Middle gives 4, and any other grade or no video available keeps
            // 2.
            if (bHasRewardVideo)
            {
                if (TSingleton<ADMgr>.S.GetVideoADGrade(nAdID) == ADMgr.AdGrade.Hight)
                {
                    m_nMultiples = 6;
                } else if (TSingleton<ADMgr>.S.GetVideoADGrade(nAdID) == ADMgr.AdGrade.Middle)
                {
                    m_nMultiples = 4;
                }
            }

            // The reward box dialog pops up by itself 1.5 s later, and only at multiplier 6, unless
            // the dialog closes or its own video is watched first.
            if (TSingleton<ADMgr>.S.AskForAVideo(30, false) && m_nMultiples > 4)
            {
                // The returned id lets OnDestroy and onWatchFreeCoinVideoCallBack cancel the popup
                // if it has not opened yet.
                m_nRewardDialogTimer = Timer.S.Post2Scale(delegate(int repectCount)
                {
                    UIMgr.Current.OpenUIDialog(eUIClassName.ResultRewardDialog, delegate (GameObject dialog) 
                    {
                        dialog.GetComponent<ResultRewardDialog>().SetMultiples(m_nMultiples, onCloseRewardDialogCallBack);
                    });
                },
                1.5f);
            }

            // 设置奖励倍数图片

            if (m_buttonShowFreeCoin.transform.Find("ImageMultiples"))
            {
                // The multiplier picks the sprite by name, for example "starbox_shuzi_4" for
                // m_nMultiples 4.
                m_buttonShowFreeCoin.transform.Find("ImageMultiples").GetComponent<Image>().sprite = TMonoSingleton<ResMgr>.S.GetBonusBoxSprite("starbox_shuzi_" + m_nMultiples);

                m_buttonShowFreeCoin.transform.Find("ImageMultiples").GetComponent<Image>().SetNativeSize();
            }

            m_buttonShowDone.transform.DOScale(m_vecShowButtonDoneScale, 0.3f).
                OnComplete(() => { m_buttonShowDone.interactable = true; });

            m_buttonShowFreeCoin.transform.DOScale(m_vecShowButtonFreeCoinScale, 0.3f).
                OnComplete(() =>
                {
                    m_buttonShowFreeCoin.interactable = true;

                    // The free-coin button pulses only when the offer beats the base double
                    // (multiplier 4 or 6).
                    if (m_nMultiples > 2)
                    {
                        m_buttonShowFreeCoin.GetComponent<ScaleAction>().enabled = true;
                    }
                });
        }
        else
        {
            // 关闭双倍奖励

            hideFreeCoinButton();

            m_buttonShowDone.transform.DOScale(m_vecShowButtonDoneScale, 0.3f).
                    OnComplete(() => 
                    { 
                        m_buttonShowDone.interactable = true;

                        TSingleton<GuideMgr>.S.ProcessGuideStep(ConstData.eGuideStep.ResultDoneGuide, m_buttonShowDone, false, 20, 0.2f);
                    });
        }
    }

    /// <summary>
    /// Shows one layout and hides the other, then copies the matching index from every array.
    /// Example: a granted banner gives index 1, so m_textRewards[1] becomes the reward text. The
    /// banner itself is delayed 0.5 s by Invoke, which depends on the method name string staying
    /// "InvokeShowBbannerAD".
    /// </summary>
    private void InitUI(bool bShowBbanner)
    {
        int index = bShowBbanner ? 1 : 0;

        if (bShowBbanner)
        {
            m_goHasBbanner.gameObject.SetActive(true);

            m_goNoBbanner.gameObject.SetActive(false);

            Invoke("InvokeShowBbannerAD", 0.5f);
        }
        else
        {
            m_goHasBbanner.gameObject.SetActive(false);

            m_goNoBbanner.gameObject.SetActive(true);
        }

        m_textShowReward = m_textRewards[index];

        m_textShowTimeText = m_textTimes[index];

        m_textShowScoreText = m_textScores[index];

        m_textShowMoveText = m_textMoves[index];

        m_textShowBestTimeText = m_textBestTimes[index];

        m_textShowBestScoreText = m_textBestScores[index];

        m_textShowBestMoveText = m_textBestMoves[index];

        m_buttonShowDone = m_buttonDones[index];

        m_buttonShowFreeCoin = m_buttonFreeCoins[index];
    }

    # region Callback
    private void OnClickDone()
    {
        UIMgr.Current.PlayButtonSound();

        bool bHasMultipleVideo = false;

        if (m_nMultiples < 6 || m_multipleVideoIsWatched || !bHasMultipleVideo)
        {
            // Closing here runs OnDestroy, which sends the game back to the menu.
            UIMgr.Current.CloseUIDialog(Ixberex.eUIClassName.ResultDialog);
        }else
        {
            GameObject dialog =  UIMgr.Current.OpenUIDialog(eUIClassName.ResultRewardDialog);

            if(dialog)
            {
                dialog.GetComponent<ResultRewardDialog>().SetMultiples(m_nMultiples, onCloseRewardDialogCallBack);
            }
        }
    }

    private void onClickFreeCoin()
    {
        UIMgr.Current.PlayButtonSound();

        // The dismiss listener is registered only if the video actually started.
        if (TSingleton<ADMgr>.S.ShowVideoAD(24))
        {
            TSingleton<ADMgr>.S.AddRewardVideoListener(24, videoDismiss);
        }
    }

    /// <summary>
    /// Runs when ResultRewardDialog closes. It first restores both buttons to their saved scale and
    /// makes them clickable, since the popup may have opened before their tweens finished. If the
    /// popup's video was watched, its Claim has already paid the coins, so only the display is
    /// updated here. Otherwise the free-coin button is shown and pulsing again.
    /// </summary>
    private void onCloseRewardDialogCallBack(bool bClickWatchVideo)
    {
        //还原按钮初始化状态
        m_buttonShowDone.transform.localScale = m_vecShowButtonDoneScale;
        m_buttonShowDone.interactable = true;

        m_buttonShowFreeCoin.transform.localScale = m_vecShowButtonFreeCoinScale;
        m_buttonShowFreeCoin.interactable = true;

        //是否已广告点击关闭
        if (bClickWatchVideo)
        {
            onWatchFreeCoinVideoCallBack();
        }
        else
        {
            m_buttonShowFreeCoin.gameObject.SetActive(true);

            m_buttonShowFreeCoin.GetComponent<ScaleAction>().enabled = true;
        }

    }
    public void onWatchFreeCoinVideoCallBack()
    {
        // Reads m_nMultiples before it is zeroed below. For example, m = 6 shows "+150", which
        // equals the base 25 plus the 125 bonus.
        m_textShowReward.text = "+" + 25 * m_nMultiples;

        hideFreeCoinButton();

        Timer.S.Cancel(m_nRewardDialogTimer);

        // Zeroing the multiplier and cancelling the popup timer stop the automatic
        // ResultRewardDialog from appearing after a reward has been collected.
        m_nMultiples = 0;

        m_multipleVideoIsWatched = true;
    }
    #endregion

    #region Private Functions

    /// <summary>
    /// Uses banner slot 20, the same slot that was asked for in Start.
    /// </summary>
    private void InvokeShowBbannerAD()
    {
        ShowBbannerAd(m_goBbanerArea.transform, 20);
    }

    /// <summary>
    /// Without a banner, Done moves to (0, -300). With a banner it only recentres horizontally and
    /// keeps its current height.
    /// </summary>
    private void hideFreeCoinButton()
    {
        m_buttonShowFreeCoin.gameObject.SetActive(false);

        // 关闭奖励视频按钮时，需要判断是否需要调整继续按钮的位置
        if(m_goNoBbanner.activeSelf)
        {
            m_buttonShowDone.transform.localPosition = new Vector2(0, -300);
        }
        else
        {
            m_buttonShowDone.transform.localPosition = new Vector2(0, m_buttonShowDone.transform.localPosition.y);
        }
    }

    // 视频播放完回调
    private void videoDismiss(bool result, ADMgr.AdType adType)
    {
        // Only a completed video pays. The bonus is 25 * m - 25 because the base 25 was paid in
        // Start; with m = 6 that adds 125.
        if (result)
        {
            TMonoSingleton<DataManager>.S.AddCoin(25 * m_nMultiples - 25, true);

            onWatchFreeCoinVideoCallBack();
        }
    }
    #endregion
}
