/*
 * Drives the top status bar in two layouts: a menu layout with level, experience, coins, star box,
 * daily task, bag, video, lucky spin and messenger buttons, and an in-game layout with score,
 * time, moves and reward icon. Awake wires the buttons and registers event handlers that
 * TriggerEvents removes again in OnDestroy. Most handlers pull current values from DataManager and
 * PlayerStorageMgr, while the coin, move, score, time, star-box and close-panel handlers also read
 * param[0]. TriggerShowInMenu picks the layout and sets m_bInMenu, which later decides whether
 * refreshDailyProcess refreshes buttons and whether AutoShowMenu and AutoHideMenu toggle the main
 * menu. Most number changes are animated with DOTween tweens on sliders and texts.
 */
using UnityEngine;
using Ixberex;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using I2.Loc;
using System;

/// <summary>
/// 顶部状态栏
/// </summary>
public class TopPanel : MonoBehaviour
{
    /// <summary>
    /// Main menu block; MoveTopMenu shifts its local Y by TOP_MOVE_OFFSETY, and AutoShowMenu shows
    /// it temporarily during a game.
    /// </summary>
    [SerializeField] private GameObject m_goMainMenu;
    [SerializeField] private Button m_buttonTrophy;
    [SerializeField] private Text m_textLevel;
    [SerializeField] private Text m_textName;
    [SerializeField] private Button m_buttonName;
    /// <summary>
    /// Every coin label on the bar; each one is written with the same value, and recvPlayAddCoins
    /// parses their text back as an int, so they must hold plain integers.
    /// </summary>
    [SerializeField] private Text[] m_textCoins;
    [SerializeField] private Button m_buttonSetting;
    [SerializeField] private Button m_buttonClose;
    [SerializeField] private Slider m_sliderExpBar;
    [SerializeField] private Image m_imageCoin;
    /// <summary>
    /// Several buttons open the same coin shop dialog; AutoShowMenu disables all of them and
    /// AutoHideMenu enables them again.
    /// </summary>
    [SerializeField] private Button[] m_buttonCoinShop;
    /// <summary>
    /// Sub menu holding the open panel title and the close button; Awake lifts it by
    /// TOP_MOVE_OFFSETY so it starts out of view, and MoveTopMenu slides it down and back.
    /// </summary>
    [SerializeField] private GameObject m_goSubMenu;
    [SerializeField] private Text m_textOpenPanelTitle;
    /// <summary>
    /// Side group slid horizontally by MoveTopMenu: to minus the canvas width when a panel opens,
    /// and back to 0 when it closes.
    /// </summary>
    [SerializeField] private GameObject m_goOtherMenu;
    [SerializeField] private Button m_buttonStarBox;
    public Button starBoxButton { get { return m_buttonStarBox; } }
    [SerializeField] private Text m_textStarBoxTitle;
    [SerializeField] private Text m_textStarBoxOpen;
    [SerializeField] private GameObject m_goStarBox;
    [SerializeField] private Slider m_sliderStarBar;
    [SerializeField] private Text m_textStarCount;
    [SerializeField] private Button m_buttonDailyTask;
    [SerializeField] private Image m_imageDailyTaskRedHint;
    [SerializeField] private Button m_buttonBag;
    [SerializeField] private Image m_imageBagRedHint;
    [SerializeField] private Button m_buttonWatchVideo;
    [SerializeField] private Text m_textWatchVideoCD;
    [SerializeField] private Text m_textWatchVideoRemainTimes;
    [SerializeField] private Button m_buttonTest;
    [SerializeField] private Text m_textTest;
    [SerializeField] private Button m_buttonLuckySpin;
    [SerializeField] private Text m_textLuckySpin;
    [SerializeField] private Text m_textLuckySpinRemainTimes;
    [SerializeField] private Button m_buttonFBMessenger;


    /// <summary>
    /// Root of the in-game layout, shown only when TriggerShowInMenu is called with false.
    /// </summary>
    [SerializeField] private GameObject m_goInGame;
    [SerializeField] private Image m_imageRewardIcon;
    [SerializeField] private Text m_textScore;
    [SerializeField] private Text m_textTime;
    [SerializeField] private Text m_textMove;
    [SerializeField] private GameObject m_goInGameBagContainer;
    [SerializeField] private Button m_buttonInGameBag;
    [SerializeField] private Image m_imageInGameBagRedHint;

    private int m_nWatchVideoTimer = -1;

    /// <summary>
    /// recvChangeScore tweens from this value, so a new ChangeScore arriving during a running tween
    /// starts from the partly counted number.
    /// </summary>
    private int m_nScore;   //当前显示的分数

    //是否在菜单界面
    private bool m_bInMenu = false;
    private bool m_bApplicationQuit = false;

    /// <summary>
    /// The same offset is used in Awake and in both directions of MoveTopMenu, so the menus return
    /// to their start positions.
    /// </summary>
    private const float TOP_MOVE_OFFSETY = 200f;    //顶部菜单移动距离
    /// <summary>
    /// World position of the coin icon, cached once in Start and used as the target of the coin fly
    /// animation.
    /// </summary>
    private Vector3 m_vecTopCoinIconPosition = Vector3.zero;

    /// <summary>
    /// Selects what AutoShowMenu adds: NONE only shows the menu, EXP animates experience, and COIN
    /// adds coins.
    /// </summary>
    public enum eAddType
    {
        NONE,
        EXP,
        COIN,
    }

    void Awake()
    {
        //这个位置默认设置好，以此作为参照
        m_goSubMenu.transform.localPosition = new Vector2(m_goSubMenu.transform.localPosition.x,
                m_goSubMenu.transform.localPosition.y + TOP_MOVE_OFFSETY);

        // Listeners are added once here; nothing in this class removes them.
        m_buttonTrophy.onClick.AddListener(onClickTrophy);
        m_buttonName.onClick.AddListener(onClickName);
        foreach (Button b in m_buttonCoinShop)
        {
            b.onClick.AddListener(onClickCoinShop);
        }
        m_buttonSetting.onClick.AddListener(onClickSetting);
        m_buttonClose.onClick.AddListener(onClickClose);
        m_buttonStarBox.onClick.AddListener(onClickStarBox);
        m_buttonDailyTask.onClick.AddListener(onClickDailyTask);
        m_buttonBag.onClick.AddListener(onClickBag);
        m_buttonWatchVideo.onClick.AddListener(onClickWatchVideo);
        m_buttonLuckySpin.onClick.AddListener(onClickLuckySpin);
        m_buttonFBMessenger.onClick.AddListener(onClickFBMessenger);
        m_buttonInGameBag.onClick.AddListener(onClickInGameBag);

        // The test button starts hidden; refreshButtons shows it only when
        // DDJni.IsTestOn("TestButton") is true.
        m_buttonTest.onClick.AddListener(onClickTest);
        m_buttonTest.gameObject.SetActive(false);
        m_textTest.text = "Test\n" + DGSta.GetABVersion();

        // Registration in Awake is paired with unregistration in OnDestroy, using the same message
        // and delegate for each handler.
        TriggerEvents(true);
    }

    void OnDestroy()
    {
        TriggerEvents(false);
    }

    void OnApplicationQuit()
    {
        m_bApplicationQuit = true;
    }

    void Start()
    {
        // Cached once; if the layout later moves the icon, the fly target stays at this position.
        m_vecTopCoinIconPosition = m_imageCoin.transform.position;
        foreach (Text t in m_textCoins)
        {
            t.text = DataManager.S.CoinNum.ToString();
        }
        // Passing false as param[0] takes the non-animated branch of refreshStarBox; all three
        // handlers ignore the key argument.
        refreshStarBox(0, false);
        refreshDailyProcess(0);
        refreshBagRedHints(0);
    }

    #region Event
    /// <summary>
    /// 接受、移除事件监听
    /// </summary>
    /// <param name="bRegister"></param>
    private void TriggerEvents(bool bRegister)
    {
        // Both branches must list the same message and handler pairs; a pair missing from the else
        // branch would never be unregistered here.
        if (bRegister)
        {
            TSingleton<EventSystem>.S.Register(eUICommonMessage.PlayAddCoinAction, recvPlayAddCoins);
            TSingleton<EventSystem>.S.Register(eUICommonMessage.RefreshName, recvChangeName);
            //宝箱进度
            TSingleton<EventSystem>.S.Register(eUICommonMessage.RefreshStarCount, refreshStarBox);
            //每日任务
            TSingleton<EventSystem>.S.Register(eUICommonMessage.RefreshDailyProcess, refreshDailyProcess);
            //背包红点
            TSingleton<EventSystem>.S.Register(eUICommonMessage.RefreshBagNew, refreshBagRedHints);

            //更新游戏中的数字
            TSingleton<EventSystem>.S.Register(eGameMessage.Move, recvCardMove);
            TSingleton<EventSystem>.S.Register(eGameMessage.ChangeScore, recvChangeScore);
            TSingleton<EventSystem>.S.Register(eGameMessage.RefreshTime, recvRefreshTime);

            TSingleton<EventSystem>.S.Register(eUICommonMessage.ClosePanel, recvClosePanel);
            TSingleton<EventSystem>.S.Register(eUICommonMessage.RefreshFBMessengerIcon, recvRefreshFBMessengerIcon);
        }
        else
        {
            TSingleton<EventSystem>.S.UnRegister(eUICommonMessage.PlayAddCoinAction, recvPlayAddCoins);
            TSingleton<EventSystem>.S.UnRegister(eUICommonMessage.RefreshName, recvChangeName);
            TSingleton<EventSystem>.S.UnRegister(eUICommonMessage.RefreshStarCount, refreshStarBox);
            TSingleton<EventSystem>.S.UnRegister(eUICommonMessage.RefreshDailyProcess, refreshDailyProcess);
            TSingleton<EventSystem>.S.UnRegister(eUICommonMessage.RefreshBagNew, refreshBagRedHints);
            //更新游戏中的数字
            TSingleton<EventSystem>.S.UnRegister(eGameMessage.Move, recvCardMove);
            TSingleton<EventSystem>.S.UnRegister(eGameMessage.ChangeScore, recvChangeScore);
            TSingleton<EventSystem>.S.UnRegister(eGameMessage.RefreshTime, recvRefreshTime);
            TSingleton<EventSystem>.S.UnRegister(eUICommonMessage.ClosePanel, recvClosePanel);
            TSingleton<EventSystem>.S.UnRegister(eUICommonMessage.RefreshFBMessengerIcon, recvRefreshFBMessengerIcon);
        }
    }
    #endregion

    #region Show (menu/ingame)
    /// <summary>
    /// 显示为主菜单的样式
    /// </summary>
    public void TriggerShowInMenu(bool bShowInMenu, DealType gameType = DealType.Play)
    {
        // m_bInMenu is later read by refreshDailyProcess, AutoShowMenu and AutoHideMenu.
        m_bInMenu = bShowInMenu;
        m_goMainMenu.SetActive(bShowInMenu);
        m_goSubMenu.SetActive(bShowInMenu);
        m_goOtherMenu.SetActive(bShowInMenu);

        m_goInGame.SetActive(!bShowInMenu);

        if (bShowInMenu)
        {
            // Name, experience bar and buttons are refreshed from stored data; the 0 is an unused
            // key.
            recvChangeName(0);
            refreshExp();
            refreshButtons();
        }
        else
        {
            // Each handler receives 0 as param[0], so moves and time show 0 and the score tweens
            // down to 0 from the last shown value.
            recvCardMove(0, 0);
            recvChangeScore(0, 0);
            recvRefreshTime(0, 0);
            refreshRewardIcon(gameType);
            // Drops the listener that onClickWatchVideo registers under the same ad type value.
            TSingleton<ADMgr>.S.RemoveRewardVideoListener(27);
        }
    }

    /// <summary>
    /// 开、关panel的时候移动顶部状态栏位置
    /// </summary>
    /// <param name="bShowMainMenu"></param>
    public void MoveTopMenu(bool bShowMainMenu, float duration, string panelTitle)
    {
        // Moves are relative to the current local positions, so calls must alternate between false
        // and true; two opening calls in a row would push the menus a second offset away.
        if (!bShowMainMenu)
        {
            // panelTitle is a localization term, not display text.
            m_textOpenPanelTitle.text = ScriptLocalization.Get(panelTitle);
            // Opening: the main menu rises for half the duration, then the sub menu drops into
            // view for the other half, while the side group slides left over the full duration.
            m_goMainMenu.transform.DOLocalMoveY(m_goMainMenu.transform.localPosition.y + TOP_MOVE_OFFSETY, duration / 2).OnComplete(() =>
            {
                m_goSubMenu.transform.DOLocalMoveY(m_goSubMenu.transform.localPosition.y - TOP_MOVE_OFFSETY, duration / 2);
            });
            m_goOtherMenu.transform.DOLocalMoveX(-Utils.GetCanvasSize().x, duration);
            TSingleton<ADMgr>.S.RemoveRewardVideoListener(27);
        }
        else
        {
            // Closing reverses the order: the sub menu rises first, then the main menu drops back,
            // and the side group returns to x = 0.
            m_goSubMenu.transform.DOLocalMoveY(m_goSubMenu.transform.localPosition.y + TOP_MOVE_OFFSETY, duration / 2).OnComplete(() =>
            {
                m_goMainMenu.transform.DOLocalMoveY(m_goMainMenu.transform.localPosition.y - TOP_MOVE_OFFSETY, duration / 2);
            });
            m_goOtherMenu.transform.DOLocalMoveX(0, duration);
        }
    }

    /// <summary>
    /// 自动显示（清理界面动画全部完成之前使用，经验奖励动画完成后已经被置成了可以修改的状态）
    /// </summary>
    public void AutoShowMenu(eAddType addType, int addValue)
    {
        // Outside the menu, the main menu is shown only for the reward animation, with settings
        // hidden and coin shop buttons disabled; AutoHideMenu undoes exactly these three changes.
        if (!m_bInMenu)
        {
            m_goMainMenu.SetActive(true);
            m_buttonSetting.gameObject.SetActive(false);
            foreach (Button b in m_buttonCoinShop)
            {
                b.interactable = false;
            }
        }
        if (addType == eAddType.EXP)
        {
            // Plays the experience animation and adds the experience to DataManager; see
            // refreshExp.
            refreshExp(addValue);
        }
        else if (addType == eAddType.COIN)
        {
            // Only the data changes here; the label animation comes through the coin events
            // handled elsewhere in this class, if they are sent.
            DataManager.S.AddCoin(addValue, true);
        }
    }

    public void AutoHideMenu()
    {
        // In menu mode AutoShowMenu changed nothing, so nothing is undone.
        if (!m_bInMenu)
        {
            m_goMainMenu.SetActive(false);
            m_buttonSetting.gameObject.SetActive(true);
            foreach (Button b in m_buttonCoinShop)
            {
                b.interactable = true;
            }
        }
    }

    public void AddOneStar()
    {
        // Only the punch scale and the stored count change here; the bar and label are updated in
        // refreshStarBox.
        m_buttonStarBox.transform.DOPunchScale(Vector3.one * 0.1f, 0.1f, 10, 1);
        TSingleton<PlayerStorageMgr>.S.starCount += 1;
    }
    #endregion

    #region Guide
    /// <summary>
    /// 强制引导点击关闭按钮（例如引导的时候点击游戏按钮会自动关闭界面）
    /// </summary>
    /// <param name="eGuideStep"></param>
    public void GuideForceClickClose(ConstData.eGuideStep eGuideStep, float fDelay = 0f)
    {
        // Hands the close button to the guide; 180 and the delay are forwarded unchanged.
        TSingleton<GuideMgr>.S.ProcessGuideStep(eGuideStep, m_buttonClose, true, 180, fDelay);
    }
    #endregion

    #region Refresh
    /// <summary>
    /// 刷新每日任务红点
    /// </summary>
    private void refreshDailyProcess(int key, params object[] param)
    {
        // The red hint is on while any task is unfinished; for example, 5 tasks with 3 finished
        // gives 2, so it shows, and with all 5 finished it hides.
        m_imageDailyTaskRedHint.gameObject.SetActive(DataManager.S.GetAllDailyTask().Count - DataManager.S.GetFinishedDailyTaskCount() > 0);

        // Buttons are refreshed only in menu mode, where they are visible.
        if (m_bInMenu)
        {
            refreshButtons();
        }
    }

    private void refreshBagRedHints(int key, params object[] param)
    {
        // The same flag drives both the menu bag hint and the in-game bag hint.
        m_imageBagRedHint.gameObject.SetActive(DataManager.S.GetBagHasNew());
        m_imageInGameBagRedHint.gameObject.SetActive(DataManager.S.GetBagHasNew());
    }

    /// <summary>
    /// 刷新经验条
    /// </summary>
    /// <param name="nAddValue"> 增加值（有增加值会播放加经验动画） </param>
    private void refreshExp(int nAddValue = 0)
    {
        // nNeedExpPerLevel is the width of the current level and nCurExp the progress inside it,
        // both measured from GetLevelExp(Level); for example, with GetLevelExp(Level)=100,
        // GetNextLevelNeedExp()=200 and Exp=150, the bar is at 50/100 = 0.5.
        int nNeedExpPerLevel = DataManager.S.GetNextLevelNeedExp() - DataManager.S.GetLevelExp(DataManager.S.Level);
        int nCurExp = DataManager.S.Exp - DataManager.S.GetLevelExp(DataManager.S.Level);
        // Both branches compute from the stored values before AddExp runs at the end, so the
        // tweens and the level-up test see the experience as it was before the gain.
        if (nAddValue > 0)
        {
            // The dialog animates the gain toward the trophy button's position while the bar
            // tweens.
            UIMgr.Current.OpenUIDialog(eUIClassName.AddExpDialog, (GameObject dialog) =>
            {
                dialog.GetComponent<AddExpDialog>().PlayAddExpAnimation(nAddValue, m_buttonTrophy.transform.position);
            });

            // Continuing the example, adding 30 gives 80 < 100 and takes the plain branch; adding
            // 60 gives 110 >= 100 and levels up.
            if (nCurExp + nAddValue >= nNeedExpPerLevel)    //升级
            {
                // fakeLevel - 1 is Level + 1, the level shown after the gain; the new bar fraction
                // is measured inside it, from GetLevelExp(Level + 1) to GetLevelExp(Level + 2).
                // The display advances by exactly one level.
                int fakeLevel = DataManager.S.Level + 2;
                int fakeNeedExp = DataManager.S.GetLevelExp(fakeLevel) - DataManager.S.GetLevelExp(fakeLevel - 1);
                int fakeCurExp = DataManager.S.Exp + nAddValue - DataManager.S.GetLevelExp(fakeLevel - 1);
                DOSetter<float> setter = (float x) => { m_sliderExpBar.value = x; };
                // After a 0.5 s delay the bar fills to 1 over 0.5 s; on completion the label,
                // trophy and base switch, then the bar runs from 0 to the new fraction over 0.2 s
                // and LevelUpDialog opens.
                DOTween.To(setter, m_sliderExpBar.value, 1f, 0.5f).OnComplete(() =>
                {
                    m_textLevel.text = "Lv." + (fakeLevel - 1).ToString();
                    // This callback runs after AddExp has already been called, so
                    // DataManager.S.Level is read after the gain, while the label uses the
                    // precomputed fakeLevel - 1.
                    m_buttonTrophy.image.sprite = ResMgr.S.GetTrophyIconByLevel(DataManager.S.Level);
                    Transform trfBase = m_buttonTrophy.transform.Find("ImageBase");
                    if (trfBase)
                    {
                        // The base image is shown only above level 52; the non-animated branch
                        // repeats the same check.
                        if (DataManager.S.Level > 52)
                        {
                            trfBase.GetComponent<Image>().gameObject.SetActive(true);
                            trfBase.GetComponent<Image>().sprite = ResMgr.S.GetTrophyBaseByLevel(DataManager.S.Level);
                        }
                        else
                        {
                            trfBase.GetComponent<Image>().gameObject.SetActive(false);
                        }
                    }
                    DOTween.To(setter, 0f, (float)(fakeCurExp) / (float)(fakeNeedExp), 0.2f).OnComplete(() =>
                    {
                        UIMgr.Current.OpenUIDialog(eUIClassName.LevelUpDialog);
                    });
                }).SetDelay(0.5f);
            }
            else
            {
                DOSetter<float> setter = (float x) => { m_sliderExpBar.value = x; };
                // In the example, with 30 added the bar tweens from 0.5 to 0.8; ProcessAddExpOver
                // is sent only on this branch, while the level-up branch ends by opening
                // LevelUpDialog.
                DOTween.To(setter, m_sliderExpBar.value, (float)(nCurExp + nAddValue) / (float)(nNeedExpPerLevel), 0.5f).OnComplete(() =>
                {
                    TSingleton<EventSystem>.S.Send(eGameMessage.ProcessAddExpOver);
                }).SetDelay(0.5f);
            }

            // Runs immediately, before any of the tweens above finish.
            DataManager.S.AddExp(nAddValue);
        }
        else
        {
            // Without a gain, the bar, label and trophy are set at once from stored data.
            m_sliderExpBar.value = (float)nCurExp / nNeedExpPerLevel;
            m_textLevel.text = "Lv." + DataManager.S.Level.ToString();
            m_buttonTrophy.image.sprite = ResMgr.S.GetTrophyIconByLevel(DataManager.S.Level);
            Transform trfBase = m_buttonTrophy.transform.Find("ImageBase");
            if (trfBase)
            {
                if (DataManager.S.Level > 52)
                {
                    trfBase.GetComponent<Image>().gameObject.SetActive(true);
                    trfBase.GetComponent<Image>().sprite = ResMgr.S.GetTrophyBaseByLevel(DataManager.S.Level);
                }
                else
                {
                    trfBase.GetComponent<Image>().gameObject.SetActive(false);
                }
            }
        }
    }

    private void refreshButtons()
    {
        // Remaining spins are the daily maximum minus the spins used today; for example, 3 - 1
        // shows 2.
        m_buttonLuckySpin.gameObject.SetActive(LuckySpinPanel.IsLuckySpinOn());
        int nAllCount = SaGameConfig.Current.GetOneDayMaxLuckySpinCount();
        int nHasSpin = PlayerStorageMgr.S.todayLuckySpinCount;
        m_textLuckySpinRemainTimes.text = (nAllCount - nHasSpin).ToString();

        // With this flag on, the video button hides once today's count reaches the daily maximum;
        // with it off, only the parent of the remaining-times label is hidden and the button's
        // visibility is left as it is.
        if (SaGameConfig.Current.ABVersionIsSubsOn())
        {
            bool bShow = true;
            int nHasVideo = PlayerStorageMgr.S.todayHomepageVideoCount;
            int nAllVideo = SaGameConfig.Current.GetOneDayMaxHomepageVideoCount();
            if (nHasVideo >= nAllVideo)
            {
                bShow = false;
            }
            m_buttonWatchVideo.gameObject.SetActive(bShow);
            m_textWatchVideoRemainTimes.text = (nAllVideo - nHasVideo).ToString();
        }
        else
        {
            m_textWatchVideoRemainTimes.transform.parent.gameObject.SetActive(false);
        }

        // The messenger icon is re-evaluated with every button refresh.
        recvRefreshFBMessengerIcon(0);

        m_buttonTest.gameObject.SetActive(DDJni.IsTestOn("TestButton"));
    }

    /// <summary>
    /// 刷新开启宝箱进度
    /// </summary>
    /// <param name="key"></param>
    private void refreshStarBox(int key, params object[] param)
    {
        // param[0] must be a bool: true animates, false sets the values at once; a call with no
        // params changes nothing.
        if (param.Length > 0)
        {
            bool bUIRefresh = (bool)param[0];
            if (bUIRefresh)
            {
                // Restarts the chest clip from its beginning on layer 0, enabling the animator
                // first if it was off.
                Animator starChestAnimator = m_goStarBox.GetComponent<Animator>();
                if (starChestAnimator)
                {
                    if (!starChestAnimator.enabled)
                    {
                        starChestAnimator.enabled = true;
                    }
                    starChestAnimator.Play("IconStarchest", 0, 0);
                }
                DOSetter<float> setter = (float x) => { m_sliderStarBar.value = x; };
                // The fraction is starCount over the open threshold; for example, 7 of 10 gives
                // 0.7 and the label "7/10". At or above the threshold, refreshStarBoxStatus hides
                // the bar.
                DOTween.To(setter, m_sliderStarBar.value, (float)PlayerStorageMgr.S.starCount / (float)DataManager.S.GetStarBoxOpenStar(), 0.2f).OnComplete(() =>
                {
                    m_textStarCount.text = PlayerStorageMgr.S.starCount + "/" + DataManager.S.GetStarBoxOpenStar();
                    refreshStarBoxStatus();

                    // The block panel is released only here, after the 0.2 s bar tween finishes.
                    UIMgr.Current.TriggerBlockPanel(false);
                    TSingleton<GuideMgr>.S.ProcessGuideStep(ConstData.eGuideStep.OpenStarBox, m_buttonStarBox, true, 180, 0.5f);

                    //FB messenger invite
                    if (PlayerStorageMgr.S.showMessengerSharePanelCount < 1 &&
                        PlayerStorageMgr.S.totalWinCount + 1 >= 5 &&
                        DGFacebook.IsMessengerInstalled() &&
                        PlayerStorageMgr.S.guideStep == (int)ConstData.eGuideStep.GainStarChest)
                    {
                        // The invite opens only while showMessengerSharePanelCount is below 1,
                        // totalWinCount + 1 is at least 5, the messenger app is installed and the
                        // guide step equals GainStarChest.
                        UIMgr.Current.OpenUIDialog(eUIClassName.FBMessengerInviteDialog);
                    }
                });
            }
            else
            {
                m_textStarCount.text = PlayerStorageMgr.S.starCount + "/" + DataManager.S.GetStarBoxOpenStar();
                m_sliderStarBar.value = (float)PlayerStorageMgr.S.starCount / (float)DataManager.S.GetStarBoxOpenStar();

                refreshStarBoxStatus();
            }
        }

    }

    /// <summary>
    /// 开启星星宝箱
    /// </summary>
    private void refreshStarBoxStatus()
    {
        // Same threshold as onClickStarBox: at or above it, the button switches to the open sprite
        // and the title and bar give way to the open label.
        if (PlayerStorageMgr.S.starCount >= DataManager.S.GetStarBoxOpenStar())
        {
            m_buttonStarBox.image.sprite = ResMgr.S.GetStarBoxButtonSprite(true);
            m_textStarBoxTitle.gameObject.SetActive(false);
            m_sliderStarBar.gameObject.SetActive(false);
            m_textStarBoxOpen.gameObject.SetActive(true);
        }
        else
        {
            m_buttonStarBox.image.sprite = ResMgr.S.GetStarBoxButtonSprite(false);
            m_textStarBoxTitle.gameObject.SetActive(true);
            m_sliderStarBar.gameObject.SetActive(true);
            m_textStarBoxOpen.gameObject.SetActive(false);
        }
    }
    #endregion

    #region Event
    /// <summary>
    /// 播放增加金币动画
    /// </summary>
    /// <param name="key"></param>
    /// <param name="param"></param>
    private void recvPlayAddCoins(int key, params object[] param)
    {
        // param[0] is the number of coins to animate; null or empty params do nothing.
        if (param != null && param.Length > 0)
        {
            int nCount = (int)param[0];
            if (nCount > 0)
            {
                // The fly animation targets the coin icon position cached in Start and uses the
                // icon's rect size; its completion callback sends RefreshCoins.
                UIMgr.Current.ShowTokensFlyAnimation(nCount, null, Vector3.forward, m_vecTopCoinIconPosition, m_imageCoin.GetComponent<RectTransform>().rect.size, () =>
                {
                    TSingleton<EventSystem>.S.Send(eUICommonMessage.RefreshCoins);
                }, (float actionTime) =>
                    {
                       
                        // The step callback supplies the animation time; each label counts from
                        // its current parsed text up to CoinNum over that time.
                        foreach (Text txt in m_textCoins)
                        {
                            // The getter parses the label text, so the label must already contain
                            // an integer.
                            DOGetter<int> getter = () => { return int.Parse(txt.text); };
                            DOSetter<int> setter = (int x) => { txt.text = x.ToString(); };
                            DOTween.To(getter, setter, DataManager.S.CoinNum, actionTime);
                        }
                    });
            }
            else
            {

                // A zero or negative count skips the animation and writes CoinNum into every label
                // at once.
                foreach (Text txt in m_textCoins)
                {
                    txt.text = DataManager.S.CoinNum.ToString();
                }
                TSingleton<EventSystem>.S.Send(eUICommonMessage.RefreshCoins);
            }

        }
    }

    private void recvChangeName(int key, params object[] param)
    {
        m_textName.text = PlayerStorageMgr.S.name;
    }

    #region Change game info
    private void recvCardMove(int key, params object[] param)
    {
        // param[0] must be a boxed int; the label is the localized "Moves:" term, a newline, then
        // the number.
        m_textMove.text = ScriptLocalization.Get("Moves:") + "\n" + ((int)param[0]).ToString();
    }

    private void recvChangeScore(int key, params object[] param)
    {
        // Counts m_nScore toward param[0] over 0.1 s and rewrites the label on each step.
        DOGetter<int> getter = () => { return m_nScore; };
        DOSetter<int> setter = (int x) => { m_nScore = x; m_textScore.text = ScriptLocalization.Get("Score:") + "\n" + m_nScore.ToString(); };
        DOTween.To(getter, setter, (int)param[0], 0.1f);
    }

    private void recvRefreshTime(int key, params object[] param)
    {
        // param[0] must be a boxed int, formatted by GetMinSecString.
        m_textTime.text = ScriptLocalization.Get("Time:") + "\n" + DataManager.S.GetMinSecString((int)param[0]);
    }


    #endregion

    private void recvClosePanel(int key, params object[] param)
    {
        // Buttons are refreshed whenever any panel closes.
        refreshButtons();

        if (param.Length > 0)
        {
            eUIClassName eUIName = (eUIClassName)param[0];
            // Closing StarBoxRewardPanel starts the bag guide step with a 2 s delay.
            if (eUIName == eUIClassName.StarBoxRewardPanel)
            {
                TSingleton<GuideMgr>.S.ProcessGuideStep(ConstData.eGuideStep.OpenBag, m_buttonBag, true, 180, 2f);
            }
        }
    }

    private void recvRefreshFBMessengerIcon(int key, params object[] param)
    {
        // Today's local date in yyyy-MM-dd form is compared with lastMessengerShareDay, so the
        // icon stays hidden for the rest of any day on which that value equals today.
        string strCurDay = System.DateTime.Now.ToString("yyyy-MM-dd");
        int nCurWinCount = PlayerStorageMgr.S.totalWinCount + 1;
        // totalWinCount + 1 >= 5 lets the icon appear once totalWinCount reaches 4; all four
        // conditions must hold.
        bool bShowFBMessenger = PlayerStorageMgr.S.lastMessengerShareDay != strCurDay && nCurWinCount >= 5 && DGFacebook.IsMessengerInstalled() && PlayerStorageMgr.S.guideStep == (int)ConstData.eGuideStep.GainStarChest;
        m_buttonFBMessenger.gameObject.SetActive(bShowFBMessenger);
    }
    #endregion

    #region RefreshInGame
    private void refreshRewardIcon(DealType dealType)
    {
        if (dealType == DealType.Challenge)
        {
            // challengeDateStr is split on '-' and read as year, month and day at indexes 0, 1 and 2.
            // It needs at least three numeric parts, or Split or int.Parse throws.
            string[] dateArray = DataManager.S.challengeDateStr.Split('-');
            // Year and month are compared first, and the day only when both match; only an exact
            // match with today selects the variant icon by passing true.
            bool bHalf = int.Parse(dateArray[0]) == DateTime.Now.Year && int.Parse(dateArray[1]) == DateTime.Now.Month;
            if (bHalf)
            {
                bHalf = int.Parse(dateArray[2]) == DateTime.Now.Day;
                if (bHalf)
                {
                    m_imageRewardIcon.sprite = ResMgr.S.GetGameRewardIcon(dealType, true);
                }
                else
                {
                    m_imageRewardIcon.sprite = ResMgr.S.GetGameRewardIcon(dealType);
                }
            }
            else
            {
                m_imageRewardIcon.sprite = ResMgr.S.GetGameRewardIcon(dealType);
            }
        }
        else
        {
            m_imageRewardIcon.sprite = ResMgr.S.GetGameRewardIcon(dealType);
        }
        // Resizes the image to the chosen sprite's size.
        m_imageRewardIcon.SetNativeSize();

        // The in-game bag stays hidden while totalWinCount is 0.
        m_goInGameBagContainer.SetActive(PlayerStorageMgr.S.totalWinCount != 0);
    }
    #endregion

    #region Onclick
    private void onClickTrophy()
    {
        UIMgr.Current.PlayButtonSound();
        UIMgr.Current.OpenUIPanel(eUIClassName.TrophyPanel);
    }

    private void onClickName()
    {
        UIMgr.Current.PlayButtonSound();
        UIMgr.Current.OpenUIDialog(eUIClassName.NameDialog);
    }

    private void onClickCoinShop()
    {
        UIMgr.Current.PlayButtonSound();
        UIMgr.Current.OpenUIDialog(eUIClassName.CoinShopDialog);
    }

    private void onClickSetting()
    {
        UIMgr.Current.PlayButtonSound();
        UIMgr.Current.OpenUIPanel(eUIClassName.SettingPanel);
    }

    private void onClickStarBox()
    {
        UIMgr.Current.PlayButtonSound();
        // The reward panel opens only when stars reach the threshold; otherwise the not-enough
        // dialog opens.
        if (PlayerStorageMgr.S.starCount >= DataManager.S.GetStarBoxOpenStar())
        {
            UIMgr.Current.OpenUIPanel(eUIClassName.StarBoxRewardPanel);
        }
        else
        {
            UIMgr.Current.OpenUIDialog(eUIClassName.StarNotEnoughDialog);
        }
    }

    private void onClickDailyTask()
    {
        UIMgr.Current.PlayButtonSound();
        UIMgr.Current.OpenUIDialog(eUIClassName.DailyTaskDialog);
    }

    private void onClickBag()
    {
        UIMgr.Current.PlayButtonSound();
        UIMgr.Current.OpenUIPanel(eUIClassName.BagPanel);
    }

    private void onClickWatchVideo()
    {
        UIMgr.Current.PlayButtonSound();
        // TriggerShowInMenu and MoveTopMenu remove the listener under this same ad type value.
        int adType = 27;
        // If the ad is not shown, nothing changes; when it is, the button is disabled and
        // re-enabled after 5 s unless videoDismiss runs first.
        if (TSingleton<ADMgr>.S.ShowVideoAD(adType, true))
        {
            m_buttonWatchVideo.interactable = false;
            // The string must match the ActiveVideoButton method name, which the Invoke and
            // CancelInvoke calls both rely on.
            Invoke("ActiveVideoButton", 5f);
            TSingleton<ADMgr>.S.AddRewardVideoListener(adType, videoDismiss);
        }
    }

    /// <summary>
    /// Target of the delayed Invoke in onClickWatchVideo.
    /// </summary>
    void ActiveVideoButton()
    {
        m_buttonWatchVideo.interactable = true;
    }

    private void onClickLuckySpin()
    {
        UIMgr.Current.PlayButtonSound();
        UIMgr.Current.OpenUIPanel(eUIClassName.LuckySpinPanel);
    }

    /// <summary>
    /// 点击FB聊天按钮
    /// </summary>
    private void onClickFBMessenger()
    {
        UIMgr.Current.PlayButtonSound();
        UIMgr.Current.OpenUIDialog(eUIClassName.FBMessengerInviteDialog);
    }

    private void onClickInGameBag()
    {
        UIMgr.Current.PlayButtonSound();
        UIMgr.Current.OpenUIDialog(eUIClassName.InGameBagDialog);
    }

    private void onClickTest()
    {
        UIMgr.Current.PlayButtonSound();
        UIMgr.Current.OpenUIDialog(eUIClassName.TestDialog);
    }

    private void onClickClose()
    {
        UIMgr.Current.PlayButtonSound();
        // Closes whichever panel UIMgr reports as last opened.
        UIMgr.Current.CloseLastOpenPanel();
    }



    /// <summary>
    /// 视频广告关闭后调用
    /// </summary>
    /// <param name="result"></param>
    /// <param name="adType"></param>
    private void videoDismiss(bool result, ADMgr.AdType adType)
    {
        // Cancels the pending 5 s re-enable, since the button is re-enabled here directly.
        CancelInvoke("ActiveVideoButton");
        m_buttonWatchVideo.interactable = true;
        // Only a successful video grants the reward: the watch time is stored, the daily task
        // advances, 100 coins are added, and with the flag on, today's count grows by one.
        if (result)
        {
            //进行任务
            PlayerStorageMgr.S.watchCoinVideoTime = System.DateTime.Now.ToString();
            DataManager.S.ProcessDailyTask(ConstData.eDailyTaskType.WatchVideo);
            DataManager.S.AddCoin(100, true);
            if (SaGameConfig.Current.ABVersionIsSubsOn())
            {
                PlayerStorageMgr.S.todayHomepageVideoCount += 1;
            }

            // Reapplies the daily limit, which can hide the video button.
            refreshButtons();
        }
    }
    #endregion

    public void ForceHideInGame()
    {
        // Hides the in-game group without touching m_bInMenu or the menu objects.
        m_goInGame.gameObject.SetActive(false);
    }
}
