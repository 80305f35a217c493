/*
 * Shows a reward chest popup whose Done button closes the popup and then runs a callback supplied
 * by the opener. On Start, it shows the top menu and creates the chest prefab as the first child
 * of the content background, so the chest is drawn behind the other children. SetDoneCallBackData
 * both stores the callback and adds the click listener, so Done does nothing until it is called,
 * and each call adds another listener.
 */
#define UNITY
using DG.Tweening;
using Ixberex;
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailyTaskRewardDialog : MonoBehaviour
{
    [SerializeField]
    private Button m_buttonDone;
    [SerializeField]
    private GameObject m_goContentBG;


    private GameObject m_goBonusBox;
    private Action m_clickDoneCallBack;

    public void SetDoneCallBackData(Action doneCallBack)
    {
        m_clickDoneCallBack = doneCallBack;
        m_buttonDone.onClick.AddListener(onClickDone);
    }

    private void Start()
    {
        UIMgr.Current.GetOpenedUIPanelByName(eUIClassName.TopPanel).GetComponent<TopPanel>().AutoShowMenu(TopPanel.eAddType.NONE, 0);

        m_goBonusBox = (GameObject)Instantiate(TMonoSingleton<ResMgr>.S.GetBonusBoxPrefab("DailyBonusChest"));
        m_goBonusBox.transform.SetParent(m_goContentBG.transform, false);
        m_goBonusBox.transform.SetAsFirstSibling();
    }

    private void onClickDone()
    {
        UIMgr.Current.PlayButtonSound();
        UIMgr.Current.CloseUIDialog(eUIClassName.DailyTaskRewardDialog);
        // The dialog is closed before the callback runs, and a null callback is skipped.
        if (m_clickDoneCallBack != null)
        {
            m_clickDoneCallBack();
        }
    }
}
