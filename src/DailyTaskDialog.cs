/*
 * Shows the daily task list together with an overall progress slider and a row of reward boxes.
 * Awake hides everything, and Start schedules DoShowingAnimation after m_showingDelayTime. That
 * method builds the boxes and one DailyTaskCell per task, and sets the slider to finished/total.
 * When the dialog is opened for a just-finished task, the close button is hidden and the slider
 * advances by one step. The reward dialog then opens, and its Done button comes back to
 * closeRewardDialogCallBack, which closes this dialog and pays finished * 50 coins.
 */
#define UNITY
using DG.Tweening;
using Ixberex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyTaskDialog : MonoBehaviour
{
    [SerializeField]
    private GameObject m_goTaskCell;
    [SerializeField]
    private GameObject m_goTaskCellContent;
    [SerializeField]
    private Button m_buttonClose;
    [SerializeField]
    private Slider m_sliderActive;
    [SerializeField]
    private GameObject[] m_goRewardBoxs;
    [SerializeField]
    private GameObject m_goMask;
    [SerializeField]
    private Animator m_showingAnimator;


    private Dictionary<ConstData.eDailyTaskType, DailyTaskData> m_dicAllTaskData;
    /// <summary>
    /// A value of -1 means the dialog was opened normally. Any other value is the task type that
    /// was just finished.
    /// </summary>
    private int m_nDailyTaskFinishType = -1;
    private const float m_fCellSpace = 10;
    private bool m_bApplicationQuit = false;
    public float m_showingDelayTime = 0.0f;

    /// <summary>
    /// Because Start reads m_showingDelayTime, the extra delay only takes effect if this is called
    /// before Start runs. Task type value 3 gets a 1.5 s delay.
    /// </summary>
    public void SetFinishTaskAutoOpen(int dailyTaskType)
    {
        m_nDailyTaskFinishType = dailyTaskType;
        if (dailyTaskType == 3)
        {
            m_showingDelayTime = 1.5f;
        }
    }

    private void Awake()
    {
        m_showingAnimator.enabled = false;
        m_showingAnimator.gameObject.SetActive(false);
        m_goMask.SetActive(false);
    }

    private void Start ()
    {
        
        Invoke("DoShowingAnimation", m_showingDelayTime);
    }

    private void OnApplicationQuit()
    {
        m_bApplicationQuit = true;
    }

    private void DoShowingAnimation()
    {
        m_goMask.SetActive(true);
        m_showingAnimator.gameObject.SetActive(true);
        // The panel is made active at zero scale before the animator is enabled, so the animator
        // controls how it grows in.
        m_showingAnimator.gameObject.transform.localScale = Vector3.zero;
        m_showingAnimator.enabled = true;

        m_buttonClose.onClick.AddListener(onClickClose);

        m_dicAllTaskData = TMonoSingleton<DataManager>.S.GetAllDailyTask();

        CreateBoxs();
        CreateTaskCell();
        // The slider shows the share of tasks finished. For example, 2 of 3 sets it to 0.67.
        m_sliderActive.value = (float)TMonoSingleton<DataManager>.S.GetFinishedDailyTaskCount() / (float)m_dicAllTaskData.Count;

        if (m_nDailyTaskFinishType != -1)
        {
            if (m_nDailyTaskFinishType == 3)
            {
                m_goTaskCellContent.transform.localPosition = new Vector2(0, 200);
            }

            m_buttonClose.gameObject.SetActive(false);

            if (TMonoSingleton<DataManager>.S.GetFinishedDailyTaskCount() > 0)
            {
                // The slider steps back by one task and animates forward over one second. With 2
                // of 3 finished it moves from 1/3 to 2/3, and the reward dialog opens only when it
                // finishes.
                m_sliderActive.value = (float)(TMonoSingleton<DataManager>.S.GetFinishedDailyTaskCount() - 1) / (float)m_dicAllTaskData.Count;
                m_sliderActive.DOValue((float)TMonoSingleton<DataManager>.S.GetFinishedDailyTaskCount() / (float)m_dicAllTaskData.Count, 1.0f)
                              .OnComplete(() =>
                              {
                                  UIMgr.Current.OpenUIDialog(eUIClassName.DailyTaskRewardDialog,
                                              (GameObject rewardDialog) =>
                                              {
                                                  rewardDialog.GetComponent<DailyTaskRewardDialog>().SetDoneCallBackData(closeRewardDialogCallBack);
                                              }
                                             );
                              });
            }
        }
    }

    // 创建宝箱
    private void CreateBoxs()
    {
        int nFinishCount = TMonoSingleton<DataManager>.S.GetFinishedDailyTaskCount();

        for (int i = 0; i < m_goRewardBoxs.Length; i++)
        {
            Image imageBox = m_goRewardBoxs[i].transform.Find("ImageBox").GetComponent<Image>();
            Image imageBoxClose = m_goRewardBoxs[i].transform.Find("ImageBoxClose").GetComponent<Image>();
            Image imageBoxOpen = m_goRewardBoxs[i].transform.Find("ImageBoxOpen").GetComponent<Image>();
            Image imageBoxImageStar = m_goRewardBoxs[i].transform.Find("ImageBoxCanOpen").GetComponent<Image>();

            imageBox.sprite = TMonoSingleton<ResMgr>.S.GetBonusBoxSprite("dailytask_box_" + (i + 1));
            imageBoxClose.sprite = TMonoSingleton<ResMgr>.S.GetBonusBoxSprite("dailytask_box_close_" + (i + 1));

            // Boxes at or beyond the finished count stay closed and are faded to 0.6 alpha. The
            // closed image takes the box image's colour values. Earlier boxes show their open
            // sprite.
            if (i >= nFinishCount)
            {
                imageBox.color = new Color(imageBox.color.r, imageBox.color.g, imageBox.color.b, 0.6f);
                imageBoxClose.color= new Color(imageBox.color.r, imageBox.color.g, imageBox.color.b, 0.6f);
            }
            else
            {
                imageBoxOpen.sprite = TMonoSingleton<ResMgr>.S.GetBonusBoxSprite("dailytask_box_open_" + (i + 1));
                imageBoxOpen.gameObject.SetActive(true);
                imageBoxClose.gameObject.SetActive(false);
            }

            // In finish mode, the box matching the newest finished count shows the star and closed
            // images instead of the open one.
            if (m_nDailyTaskFinishType != -1 && i + 1 == nFinishCount)
            {
                imageBoxImageStar.sprite = TMonoSingleton<ResMgr>.S.GetBonusBoxSprite("dailytask_baoxiang_star");
                imageBoxImageStar.gameObject.SetActive(true);
                imageBoxOpen.gameObject.SetActive(false);
                imageBoxClose.gameObject.SetActive(true);
            }
        }
    }

    // 创建任务条
    private void CreateTaskCell()
    {
        float fContentHeight = 0;
        foreach (KeyValuePair<ConstData.eDailyTaskType, DailyTaskData> kvp in m_dicAllTaskData)
        {
            GameObject goGameObject = Object.Instantiate(m_goTaskCell) as GameObject;
            goGameObject.transform.SetParent(m_goTaskCellContent.transform, false);
            goGameObject.GetComponent<DailyTaskCell>().SetCellData(kvp.Key, m_nDailyTaskFinishType);
            goGameObject.SetActive(true);
            // Each cell's height plus 10 is added to the content height. Three cells of height 120
            // give 390, which keeps the list scrollable.
            fContentHeight += goGameObject.GetComponent<RectTransform>().sizeDelta.y + m_fCellSpace;
        }

        m_goTaskCellContent.GetComponent<RectTransform>().sizeDelta = new Vector2(m_goTaskCellContent.GetComponent<RectTransform>().sizeDelta.x, fContentHeight);
    }

    // 关闭
    private void onClickClose()
    {
        UIMgr.Current.PlayButtonSound();
        UIMgr.Current.CloseUIDialog(eUIClassName.DailyTaskDialog);
    }

    private void closeRewardDialogCallBack()
    {
        UIMgr.Current.GetOpenedUIPanelByName(eUIClassName.TopPanel).GetComponent<TopPanel>().AutoHideMenu();
        UIMgr.Current.CloseUIDialog(eUIClassName.DailyTaskDialog);
        TSingleton<EventSystem>.S.Send(eGameMessage.ProcessDailyTaskOver, m_nDailyTaskFinishType);
        // The payout grows with the total finished tasks: three finished gives 150 coins.
        TMonoSingleton<DataManager>.S.AddCoin(TMonoSingleton<DataManager>.S.GetFinishedDailyTaskCount() * 50, true);
    }
}
