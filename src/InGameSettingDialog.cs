/*
 * Runs the in-game settings panel: sound, left/right hand, card size, animation speed, a shortcut
 * to the bag, and a theme section. Each click flips or sets a value in the PlayerStorageMgr
 * singleton. It then calls the matching Refresh method to redraw from that stored value, and for
 * hand, card size and speed it sends an ePropertyMessage so other parts can react. Start also
 * marks the game as paused by a dialog, and OnDestroy clears that flag, so the pause lasts exactly
 * as long as this panel exists.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

public class InGameSettingDialog : SaDialog
{   
    [SerializeField]
    private Button m_buttonClose;

    [SerializeField]
    private Button m_buttonSound;

    [SerializeField]
    private Button m_buttonHand;

    [SerializeField]
    private System.Collections.Generic.List<Toggle> m_togglesCardSize;

    [SerializeField]
    private System.Collections.Generic.List<Toggle> m_togglesAnimationSpeed;

    [SerializeField]
    private Button m_buttonBag;

    [SerializeField]
    private Sprite m_spriteOn;

    [SerializeField]
    private Sprite m_spriteOff;

    [SerializeField]
    private GameObject m_goThemeSetting;

    /// <summary>
    /// Each Refresh reads the stored setting, so the panel always opens showing what
    /// PlayerStorageMgr holds, not the prefab defaults.
    /// </summary>
    protected void Start()
    {
        base.Start();

        m_buttonClose.onClick.AddListener(OnClickClose);

        m_buttonSound.onClick.AddListener(onClickSound);

        m_buttonHand.onClick.AddListener(onClickHand);

        m_buttonBag.onClick.AddListener(onClickBag);

        RefreshSound();

        RefreshHand();

        RefreshCardSize();

        RefreshAnimationSpeed();

        // Paired with the reset in OnDestroy; any other path that destroys this panel still clears
        // the pause.
        GameManager.Instance.IsPausingByDialog = true;

        // The theme section stays hidden until the player has at least one recorded win
        // (totalWinCount 0 hides it).
        m_goThemeSetting.SetActive(TSingleton<PlayerStorageMgr>.S.totalWinCount == 0 ? false : true);
    }

    protected void OnDestroy()
    {
        base.OnDestroy();

        GameManager.Instance.IsPausingByDialog = false;
    }

    private void OnClickClose()
    {
        UIMgr.Current.PlayButtonSound();

        UIMgr.Current.CloseUIDialog(eUIClassName.InGameSettingDialog);
    }

    private void onClickSound()
    {
        UIMgr.Current.PlayButtonSound();

        TSingleton<PlayerStorageMgr>.S.isOpenSound = !TSingleton<PlayerStorageMgr>.S.isOpenSound;

        RefreshSound();
    }

    private void RefreshSound()
    {
        // Expects children named "buttonBg", "buttonOn" and "buttonOff" under the button; exactly
        // one of On/Off is active at a time.
        m_buttonSound.transform.Find("buttonBg").GetComponent<Image>().sprite = TSingleton<PlayerStorageMgr>.S.isOpenSound ? m_spriteOn : m_spriteOff;

        m_buttonSound.transform.Find("buttonOn").gameObject.SetActive(TSingleton<PlayerStorageMgr>.S.isOpenSound);

        m_buttonSound.transform.Find("buttonOff").gameObject.SetActive(!TSingleton<PlayerStorageMgr>.S.isOpenSound);
    }

    private void onClickHand()
    {
        UIMgr.Current.PlayButtonSound();

        // Flips the stored flag first so RefreshHand and the ChangeLeftOrRightHand listeners both
        // see the new value.
        TSingleton<PlayerStorageMgr>.S.isUseLeftHand = !TSingleton<PlayerStorageMgr>.S.isUseLeftHand;

        RefreshHand();

        TSingleton<EventSystem>.S.Send<ePropertyMessage>(ePropertyMessage.ChangeLeftOrRightHand);
    }

    private void RefreshHand()
    {
        // The mapping is inverted relative to sound: right hand (isUseLeftHand false) shows the
        // "on" sprite and "buttonOn" child, left hand shows "off".
        m_buttonHand.transform.Find("buttonBg").GetComponent<Image>().sprite = TSingleton<PlayerStorageMgr>.S.isUseLeftHand ? m_spriteOff : m_spriteOn;

        m_buttonHand.transform.Find("buttonOn").gameObject.SetActive(!TSingleton<PlayerStorageMgr>.S.isUseLeftHand);

        m_buttonHand.transform.Find("buttonOff").gameObject.SetActive(TSingleton<PlayerStorageMgr>.S.isUseLeftHand);
    }

    /// <summary>
    /// Called by every card-size toggle's onValueChanged. Calls with b false return early, so only
    /// a toggle turning on changes the setting. The loop checks only the first two toggles; index 0
    /// means normal cards and index 1 means larger text cards. If neither is on, nothing is saved
    /// or sent.
    /// </summary>
    private void OnClickCardSize(bool b)
    {
        if(!b)
        {
            return;
        }

        UIMgr.Current.PlayButtonSound();

        int index = -1;

        for (int i = 0; i != 2; ++i )
        {
            if (m_togglesCardSize[i].isOn)
            {
                index = i;
                break;
            }
        }

        if (index == -1)
        {
            return;
        }

        TSingleton<PlayerStorageMgr>.S.isLargerTextCard = (index == 1 ? true : false);

        RefreshCardSize();

        TSingleton<EventSystem>.S.Send<ePropertyMessage>(ePropertyMessage.ChangeCardSize);
    }

    /// <summary>
    /// Listeners are removed before isOn is set and re-added after, so setting the toggle here does
    /// not re-enter OnClickCardSize. Without this, a refresh would play a click sound, save again
    /// and send another ChangeCardSize event. Stored true selects toggle 1, false selects toggle 0.
    /// </summary>
    private void RefreshCardSize()
    {
        bool bIsLargeSize = TSingleton<PlayerStorageMgr>.S.isLargerTextCard;

        int index = bIsLargeSize ? 1 : 0;

        if (null != m_togglesCardSize)
        {
            foreach (Toggle item in m_togglesCardSize)
            {
                item.onValueChanged.RemoveAllListeners();
            }
        }
      
        m_togglesCardSize[index].isOn = true;

        if (null != m_togglesCardSize)
        {
            foreach (Toggle item in m_togglesCardSize)
            {
                item.onValueChanged.AddListener(OnClickCardSize);
            }
        }
    }

    /// <summary>
    /// Same pattern as card size, but over three toggles. Toggle i maps to aniSpeed[i], so the
    /// third toggle stores 2f.
    /// </summary>
    private void OnClickAnimationSpeed(bool b)
    {
        if(!b)
        {
            return;
        }

        UIMgr.Current.PlayButtonSound();

        int index = -1;

        for (int i = 0; i != 3; ++i)
        {
            if(m_togglesAnimationSpeed[i].isOn)
            {
                index = i;
                break;
            }
        }

        if (index == -1)
        {
            return;
        }

        float[] aniSpeed = new float[] { 0.5f, 1f, 2f };

        TSingleton<PlayerStorageMgr>.S.animationSpeed = aniSpeed[index];

        // Re-syncs the toggles from the value just stored before notifying ChangeAnimationSpeed
        // listeners.
        RefreshAnimationSpeed();

        TSingleton<EventSystem>.S.Send<ePropertyMessage>(ePropertyMessage.ChangeAnimationSpeed);
    }

    /// <summary>
    /// Maps the stored speed back to a toggle: exactly 0.5 selects 0, exactly 2 selects 2, and any
    /// other value, including 1, selects the middle toggle. The exact float comparisons hold
    /// because only 0.5, 1 and 2 are written by OnClickAnimationSpeed, and all three are exact in
    /// binary. Listeners are detached around the isOn change for the same re-entry reason as
    /// RefreshCardSize.
    /// </summary>
    private void RefreshAnimationSpeed()
    {
        float fAnimationSpeed = TSingleton<PlayerStorageMgr>.S.animationSpeed;

        int index = 1;

        if (fAnimationSpeed == 0.5f)
        {
            index = 0;
        }else if(fAnimationSpeed == 2f)
        {
            index = 2;
        }

        if (null != m_togglesAnimationSpeed)
        {
            foreach (Toggle item in m_togglesAnimationSpeed)
            {
                item.onValueChanged.RemoveAllListeners();
            }
        }

        m_togglesAnimationSpeed[index].isOn = true;

        if (null != m_togglesAnimationSpeed)
        {
            foreach (Toggle item in m_togglesAnimationSpeed)
            {
                item.onValueChanged.AddListener(OnClickAnimationSpeed);
            }
        }
    }

    /// <summary>
    /// Closes this panel before opening the bag, so OnDestroy clears IsPausingByDialog before
    /// InGameBagDialog opens.
    /// </summary>
    private void onClickBag()
    {
        UIMgr.Current.PlayButtonSound();

        UIMgr.Current.CloseUIDialog(eUIClassName.InGameSettingDialog);

        UIMgr.Current.OpenUIDialog(eUIClassName.InGameBagDialog);
    }
}
