/*
 * Drives the bottom bar's two button groups: a menu group (shop, play, daily challenge, each of
 * the first and last with a red hint badge) and an in-game group (settings, hint, undo, pause).
 * SetShowType switches between them, and when it shows the menu group it refreshes both badges and
 * may pass shop guide steps to GuideMgr. Button handlers either open panels and dialogs through
 * UIMgr.Current or send game messages through the EventSystem singleton. The bar also listens for
 * panel open and close messages so it can hide itself while any panel is open, and for coin
 * refreshes so it can update the shop badge. Awake registers these three handlers and OnDestroy
 * unregisters the same three.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using DG.Tweening;
using I2.Loc;
using Ixberex;

public class BottomPanel : MonoBehaviour 
{
    #region 需要在Inspector窗口设置的对象
    [SerializeField]
    GameObject m_goShowInMenu;
    [SerializeField]
    Button m_buttonShop;
    [SerializeField]
    Image m_imageShopRedHint;
    [SerializeField]
    Button m_buttonPlay;
    [SerializeField]
    Button m_buttonDailyChallenge;
    [SerializeField]
    Image m_imageDailyChallengeRedHint;

    [SerializeField]
    GameObject m_goShowInGame;
    [SerializeField]
    Button m_buttonSettings;
    [SerializeField]
    Button m_buttonHint;
    [SerializeField]
    Button m_buttonUndo;
    [SerializeField]
    Button m_buttonPause;
    [SerializeField]
    TextPic m_textPicPlay;
    #endregion

    #region 私有属性
    /// <summary>
    /// Last applied group. Awake sets it to None, so the first SetShowType call with any other
    /// value takes effect. Repeat calls with the same value return early without touching
    /// visibility or badges.
    /// </summary>
    ConstData.eBottomMenuShowType m_eCurrentShowType;
    #endregion
     
    #region 事件
    private void Awake()
    {
        m_buttonShop.onClick.AddListener(this.onClickShop);
        m_buttonPlay.onClick.AddListener(this.onClickPlay);
        m_buttonDailyChallenge.onClick.AddListener(this.onClickDailyChallenge);

        m_buttonSettings.onClick.AddListener(this.onClickSettings);
        m_buttonHint.onClick.AddListener(this.onClickHint);
        m_buttonUndo.onClick.AddListener(this.onClickUndo);
        m_buttonPause.onClick.AddListener(this.onClickPause);

        this.m_eCurrentShowType = ConstData.eBottomMenuShowType.None;
        // The label is the localized "Play" text followed by the "#star#" token. It is set once
        // here and is not changed by SetShowType.
        this.m_textPicPlay.text = ScriptLocalization.Get("Play") + "#star#";

        // Open and close messages share one handler. That handler recomputes visibility from
        // UIMgr's open panel count rather than tracking the messages itself.
        TSingleton<EventSystem>.S.Register(eUICommonMessage.OpenPanel, this.refreshBottomShowStatus);
        TSingleton<EventSystem>.S.Register(eUICommonMessage.ClosePanel, this.refreshBottomShowStatus);
        TSingleton<EventSystem>.S.Register(eUICommonMessage.RefreshCoins, this.recvRefreshCoin);
    }
    
    private void OnDestroy()
    {
        TSingleton<EventSystem>.S.UnRegister(eUICommonMessage.OpenPanel, this.refreshBottomShowStatus);
        TSingleton<EventSystem>.S.UnRegister(eUICommonMessage.ClosePanel, this.refreshBottomShowStatus);
        TSingleton<EventSystem>.S.UnRegister(eUICommonMessage.RefreshCoins, this.recvRefreshCoin);
    }
    #endregion

    #region 公有方法
    /// <summary>
    /// Any value other than InGame shows the menu group. nAddStarCount matters only on the menu
    /// path: when it is positive, the OpenShop and OpenShopAgain guide steps are passed to GuideMgr
    /// on the shop button, and with 0 or less no guide step is processed.
    /// </summary>
    public void SetShowType(ConstData.eBottomMenuShowType eShowType, int nAddStarCount = 0)
    {
        if (this.m_eCurrentShowType == eShowType)
        {
            return;
        }
        this.m_eCurrentShowType = eShowType;

        if (this.m_eCurrentShowType == ConstData.eBottomMenuShowType.InGame)
        {
            m_goShowInMenu.SetActive(false);
            m_goShowInGame.SetActive(true);
            // Tweens the in-game group's local position to zero over 0.5 s each time the group is
            // shown.
            m_goShowInGame.transform.DOLocalMove(Vector3.zero, 0.5f);
        }
        else
        {
            m_goShowInGame.SetActive(false);
            m_goShowInMenu.SetActive(true);

            refreshChallengeRedHint();
            refreshShopRedHint();
            if (nAddStarCount > 0)
            {
                // Both guide steps are passed in turn with the same shop button and the same
                // arguments.
                TSingleton<GuideMgr>.S.ProcessGuideStep(ConstData.eGuideStep.OpenShop, m_buttonShop, true, 180, 1.5f, true, 0f, 0f);
                TSingleton<GuideMgr>.S.ProcessGuideStep(ConstData.eGuideStep.OpenShopAgain, m_buttonShop, true, 180, 1.5f, true, 0f, 0f);
            }
        }
    }

    /// <summary>
    /// Hides only the in-game group and leaves m_eCurrentShowType unchanged. If the current type is
    /// already InGame, a later SetShowType(InGame) returns early and does not reshow the group.
    /// </summary>
    public void ForceHideInGame()
    {
        m_goShowInGame.gameObject.SetActive(false);
    }
    #endregion

    #region 私有方法
    private void onClickShop()
    {
        UIMgr.Current.PlayButtonSound();
        UIMgr.Current.OpenUIPanel(eUIClassName.ShopPanel, delegate (GameObject shopPanel)
        {
            // At guide step 4 the shop opens on page 1. Any other step opens it on page 0.
            if (TSingleton<PlayerStorageMgr>.S.guideStep == 4)
            {
                shopPanel.GetComponent<ShopPanel>().SetDefaultSelectedPage(1);
            }
            else
            {
                shopPanel.GetComponent<ShopPanel>().SetDefaultSelectedPage(0);
            }
        });
    }

    private void onClickPlay()
    {
        UIMgr.Current.PlayButtonSound();

        GameManager.Instance.StartGame(DealType.Play, false);
    }

    private void onClickDailyChallenge()
    {
        UIMgr.Current.PlayButtonSound();

        UIMgr.Current.OpenUIPanel(eUIClassName.DailyChallengePanel, delegate (GameObject dailyChallengePanel)
        {
            dailyChallengePanel.GetComponent<DailyChallengePanel>().backFromGame = false;
        });
    }

    private void onClickSettings()
    {
        UIMgr.Current.PlayButtonSound();

        UIMgr.Current.OpenUIDialog(eUIClassName.InGameSettingDialog, null);
    }

    private void onClickHint()
    {
        UIMgr.Current.PlayButtonSound();

        TSingleton<EventSystem>.S.Send(eGameMessage.ClickShowHint);
    }

    private void onClickUndo()
    {
        UIMgr.Current.PlayButtonSound();

        TSingleton<EventSystem>.S.Send(eGameMessage.ClickUndo);
    }

    private void onClickPause()
    {
        UIMgr.Current.PlayButtonSound();

        UIMgr.Current.OpenUIDialog(eUIClassName.BackDialog, null);
    }

    /// <summary>
    /// Hides the whole bar while UIMgr reports one or more open panels and shows it when the count
    /// is 0. key and param are ignored.
    /// </summary>
    void refreshBottomShowStatus(int key, params object[] param)
    {
        if (UIMgr.Current.openPanelCount > 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    void recvRefreshCoin(int key, params object[] param)
    {
        refreshShopRedHint();
    }

    void refreshChallengeRedHint()
    {
        // The badge shows when GetNextDailyChallengeDay(true) returns a non-empty string. A null
        // or empty result hides it.
        if (!string.IsNullOrEmpty(TMonoSingleton<DataManager>.S.GetNextDailyChallengeDay(true)))
        {
            m_imageDailyChallengeRedHint.gameObject.SetActive(true);
        }
        else
        {
            m_imageDailyChallengeRedHint.gameObject.SetActive(false);
        }
    }

    void refreshShopRedHint()
    {
        m_imageShopRedHint.gameObject.SetActive(TMonoSingleton<DataManager>.S.GetShopHasNew());
    }
    #endregion
}
