/*
 * Drives a settings screen: Start wires each button and toggle, hides the rating button under
 * three conditions, subscribes to name-change messages and then calls every Refresh method so the
 * controls match the values stored in PlayerStorageMgr. Each click handler flips or sets one
 * PlayerStorageMgr field, then calls the matching Refresh method, which redraws the control from
 * the stored value rather than from the click itself. Hand and animation-speed changes also
 * broadcast an ePropertyMessage through the EventSystem singleton. The toggle lists depend on
 * their Refresh methods detaching and reattaching listeners around each programmatic isOn change.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixberex;
using UnityEngine.UI;

public class SettingPanel : MonoBehaviour {
	[SerializeField]
	Button m_buttonShowRate;

	[SerializeField]
	Button m_buttonStat;

	[SerializeField]
	Button m_buttonName;

	[SerializeField]
	Button m_buttonSound;

	[SerializeField]
	Button m_buttonDraw;

	[SerializeField]
	Button m_buttonHand;

    [SerializeField]
    List<Toggle> m_togglesCardSize;

	[SerializeField]
	List<Toggle> m_togglesAnimationSpeed;

	[SerializeField]
	Button m_buttonRule;

	[SerializeField]
	Button m_buttonScoreRule;

    [SerializeField]
    Button m_buttonPrivacyPolicy;

    [SerializeField]
	Text m_textName;

	/// <summary>
	/// Background sprites for the sound, draw and hand switches; the hand switch uses m_spriteOn
	/// for right hand.
	/// </summary>
	[SerializeField]
	Sprite m_spriteOn;

	[SerializeField]
	Sprite m_spriteOff;

	void Start () {
		m_buttonShowRate.onClick.AddListener(()=>{
            UIMgr.Current.PlayButtonSound();
            UIMgr.Current.OpenUIDialog(eUIClassName.RateDialog);
        });

        m_buttonStat.onClick.AddListener(()=>{
            UIMgr.Current.PlayButtonSound();
            UIMgr.Current.OpenUIDialog(eUIClassName.StatisticsDialog);
        });

        m_buttonRule.onClick.AddListener(()=>{
            UIMgr.Current.PlayButtonSound();
            UIMgr.Current.OpenUIDialog(eUIClassName.GameRuleDialog);
        });

        m_buttonScoreRule.onClick.AddListener(()=>{
            UIMgr.Current.PlayButtonSound();
            UIMgr.Current.OpenUIDialog(eUIClassName.ScoreRuleDialog);
        });

		m_buttonName.onClick.AddListener(OnClickName);
        m_buttonSound.onClick.AddListener(onClickSound);
        m_buttonDraw.onClick.AddListener(onClickDraw);
        m_buttonHand.onClick.AddListener(onClickHand);
        m_buttonPrivacyPolicy.onClick.AddListener(onClickPrivacyPolicy);

        // Each of the three checks can only hide the rating button and none shows it again, so it
        // stays visible only when all three pass: the audit flag is not 1, at least 3 plays, and
        // no earlier rating panel shown.
        if (SaGameConfig.GetISAuditedVersion() == 1)
        {
            m_buttonShowRate.gameObject.SetActive(false);
        }

        //如果还没玩三盘 则不可评价
        if (TSingleton<PlayerStorageMgr>.S.totalPlayCount < 3)
        {
            m_buttonShowRate.gameObject.SetActive(false);
        }

        //如果已经评价过则不可评价
        if (TSingleton<PlayerStorageMgr>.S.showRatePanelCount > 0)
        {
            m_buttonShowRate.gameObject.SetActive(false);
        }

        // Registering before the direct call shows the current name at once and keeps the text
        // updated on any later RefreshName message.
        TSingleton<EventSystem>.S.Register(eUICommonMessage.RefreshName, recvRefreshName);
        recvRefreshName((int)eUICommonMessage.RefreshName);

        RefreshSound();
        RefreshDeal3();
        RefreshHand();

        RefreshCardSize();
        RefreshAnimationSpeed();
    }

    /// <summary>
    /// Removes the same handler added in Start so the event system stops calling into this
    /// destroyed panel.
    /// </summary>
    void OnDestroy() {
        TSingleton<EventSystem>.S.UnRegister(eUICommonMessage.RefreshName, recvRefreshName);
    }

    void OnClickName() {
        //打开修改名称界面
        UIMgr.Current.PlayButtonSound();
        UIMgr.Current.OpenUIDialog(eUIClassName.NameDialog);
    }

    void recvRefreshName(int key, params object[] param) {
        m_textName.text = TSingleton<PlayerStorageMgr>.S.name;
    }

    /// <summary>
    /// Flips the stored flag and redraws from it; onClickDraw and onClickHand follow the same
    /// pattern.
    /// </summary>
    void onClickSound() {
        UIMgr.Current.PlayButtonSound();
        TSingleton<PlayerStorageMgr>.S.isOpenSound = !TSingleton<PlayerStorageMgr>.S.isOpenSound;
        RefreshSound();
    }

    /// <summary>
    /// Expects child objects named buttonBg, buttonOn and buttonOff under the button; buttonOn is
    /// visible when sound is on and buttonOff when it is off.
    /// </summary>
    void RefreshSound () {
        m_buttonSound.transform.Find("buttonBg").GetComponent<Image>().sprite = TSingleton<PlayerStorageMgr>.S.isOpenSound ? m_spriteOn : m_spriteOff;
        m_buttonSound.transform.Find("buttonOn").gameObject.SetActive(TSingleton<PlayerStorageMgr>.S.isOpenSound);
        m_buttonSound.transform.Find("buttonOff").gameObject.SetActive(!TSingleton<PlayerStorageMgr>.S.isOpenSound);
    }

    void onClickDraw() {
        UIMgr.Current.PlayButtonSound();
        TSingleton<PlayerStorageMgr>.S.isDrawThreeCard = !TSingleton<PlayerStorageMgr>.S.isDrawThreeCard;
        RefreshDeal3();
    }

    void RefreshDeal3 () {
        m_buttonDraw.transform.Find("buttonBg").GetComponent<Image>().sprite = TSingleton<PlayerStorageMgr>.S.isDrawThreeCard ? m_spriteOn : m_spriteOff;
        m_buttonDraw.transform.Find("buttonOn").gameObject.SetActive(TSingleton<PlayerStorageMgr>.S.isDrawThreeCard);
        m_buttonDraw.transform.Find("buttonOff").gameObject.SetActive(!TSingleton<PlayerStorageMgr>.S.isDrawThreeCard);
    }

    void onClickHand () {
        UIMgr.Current.PlayButtonSound();
        TSingleton<PlayerStorageMgr>.S.isUseLeftHand = !TSingleton<PlayerStorageMgr>.S.isUseLeftHand;
        RefreshHand();
    }

    void RefreshHand () {
        // The switch reads as on for right hand: with isUseLeftHand true it shows m_spriteOff and
        // the buttonOff child.
        m_buttonHand.transform.Find("buttonBg").GetComponent<Image>().sprite = TSingleton<PlayerStorageMgr>.S.isUseLeftHand ? m_spriteOff : m_spriteOn;
        m_buttonHand.transform.Find("buttonOn").gameObject.SetActive(!TSingleton<PlayerStorageMgr>.S.isUseLeftHand);
        m_buttonHand.transform.Find("buttonOff").gameObject.SetActive(TSingleton<PlayerStorageMgr>.S.isUseLeftHand);

        // Sent on every refresh, including the first one from Start, not only after a click.
        TSingleton<EventSystem>.S.Send(ePropertyMessage.ChangeLeftOrRightHand);
    }

    void OnClickCardSize(bool b) {
        // Toggles also report being switched off; those calls are ignored so only the toggle that
        // became on stores a value.
        if (!b) {
            return;
        }

        UIMgr.Current.PlayButtonSound();
        int index = -1;
        // Only the first two toggles are scanned; index 0 means normal size and index 1 larger
        // text cards.
        for (int i = 0; i < 2; ++i) {
            if (m_togglesCardSize[i].isOn) {
                index = i;
                break;
            }
        }

        if (index == -1) {
            return;
        }

        TSingleton<PlayerStorageMgr>.S.isLargerTextCard = (index == 1) ? true : false;

        RefreshCardSize();
    }

    void RefreshCardSize() {
        bool isLargerTextCard = TSingleton<PlayerStorageMgr>.S.isLargerTextCard;
        int currentIndex = isLargerTextCard ? 1 : 0;

        // Listeners are removed first because setting isOn raises onValueChanged, which would
        // otherwise call OnClickCardSize again from inside this refresh.
        if (m_togglesCardSize != null) {
            foreach (var item in m_togglesCardSize) {
                item.onValueChanged.RemoveAllListeners();
            }
        }

        // The list must hold at least two toggles, since index 1 is used when isLargerTextCard is
        // true.
        m_togglesCardSize[currentIndex].isOn = true;

        if (m_togglesCardSize != null) {
            foreach (var item in m_togglesCardSize) {
                item.onValueChanged.AddListener(OnClickCardSize);
            }
        }
    }

	void RefreshAnimationSpeed() {
		float animationSpeed = TSingleton<PlayerStorageMgr>.S.animationSpeed;
		int currentIndex = 1;

		// Exact float comparison maps 0.5 to index 0 and 2.0 to index 2; any other stored value,
		// such as 1.0 or 1.5, selects the middle toggle.
		if (animationSpeed == 0.5f) {
			currentIndex = 0;
		} else if (animationSpeed == 2.0f) {
			currentIndex = 2;
		}

		if (m_togglesAnimationSpeed != null) {
			foreach (var item in m_togglesAnimationSpeed) {
				item.onValueChanged.RemoveAllListeners();
			}
		}

		m_togglesAnimationSpeed[currentIndex].isOn = true;

		if (m_togglesAnimationSpeed != null) {
			foreach (var item in m_togglesAnimationSpeed) {
				item.onValueChanged.AddListener(OnClickAnimationSpeed);
			}
		}
	}

    void onClickPrivacyPolicy() {
        UIMgr.Current.PlayButtonSound();
        DDJni.ShowPrivacyPolicy();
    }

    void OnClickAnimationSpeed(bool b) {
        if (!b) {
            return;
        }

        UIMgr.Current.PlayButtonSound();
        int index = -1;
        // Only the first three toggles are scanned, so their order must match the speeds array
        // below.
        for (int i = 0; i < 3; ++i) {
            if (m_togglesAnimationSpeed[i].isOn) {
                index = i;
                break;
            }
        }

        if (index == -1) {
            return;
        }

        // Toggle index picks the speed: index 0 gives 0.5, 1 gives 1, 2 gives 2, the same values
        // RefreshAnimationSpeed maps back to indices.
        float[] speeds = new float[3] {0.5f, 1f, 2f};
        TSingleton<PlayerStorageMgr>.S.animationSpeed = speeds[index];
        RefreshAnimationSpeed();

        // Sent only after the new speed is stored and the toggles are redrawn.
        TSingleton<EventSystem>.S.Send(ePropertyMessage.ChangeAnimationSpeed);
    }
}
