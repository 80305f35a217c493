/*
 * Fills and drives one row of the daily task list. SetCellData reads the task definition and its
 * progress from DataManager, then sets the title, the reward, the "count/target" text, the frame
 * colour and the Go button. When the dialog was opened for a just-finished task, the row for that
 * task animates its slider to full before showing the finish mark. Go either jumps to the task's
 * activity or plays a rewarded video at position 28, which OnDestroy unregisters.
 */
#define UNITY
using DG.Tweening;
using Ixberex;
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailyTaskCell : MonoBehaviour
{
    [SerializeField]
    private Image m_imageFrame;
    [SerializeField]
    private Text m_textTaskContent;
    [SerializeField]
    private Text m_textTaskCondition;
    [SerializeField]
    private Slider m_sliderTaskCondition;
    [SerializeField]
    private Image m_imageTaskRewardIcon;
    [SerializeField]
    private Text m_textTaskReward;
    [SerializeField]
    private Button m_buttonGo;
    [SerializeField]
    private Image m_imageFinish;

    private ConstData.eDailyTaskType m_eDailyTaskType;

    private void Awake()
    {
        m_buttonGo.onClick.AddListener(onClickButtonGo);
    }

    private void OnDestroy()
    {
        TSingleton<ADMgr>.S.RemoveRewardVideoListener(28);
    }

    public void SetCellData(ConstData.eDailyTaskType eDailyTaskType, int nFinishDailyTaskType)
    {
        m_eDailyTaskType = eDailyTaskType;

        DailyTaskData dailyTaskData = TMonoSingleton<DataManager>.S.GetDailyTaskDataByType(eDailyTaskType);

        m_textTaskContent.text = dailyTaskData.title;
        m_textTaskReward.text = dailyTaskData.rewardValue.ToString();

        // A task counts as finished only when the count equals the target exactly. For example, 3
        // of 3 is finished and 2 of 3 is not.
        bool isFinish = TMonoSingleton<DataManager>.S.GetTaskFinishCountByType(eDailyTaskType) == dailyTaskData.conditionValue;
        m_textTaskCondition.text = TMonoSingleton<DataManager>.S.GetTaskFinishCountByType(eDailyTaskType).ToString() + "/" + dailyTaskData.conditionValue.ToString();
        m_buttonGo.gameObject.SetActive(!isFinish);

        if (isFinish)
        {
            // A finished task gets a green frame and an unfinished one gets a dark blue frame.
            m_imageFrame.color = new Color32(0, 120, 34, 255);
        }
        else
        {
            m_imageFrame.color = new Color32(48, 53, 103, 255);
        }
        // Any value other than -1 means the dialog is showing a just-completed task, so the Go
        // button is hidden on every row.
        if(nFinishDailyTaskType != -1)
        {
            m_buttonGo.gameObject.SetActive(false);
        }

        if (nFinishDailyTaskType == (int)eDailyTaskType)
        {
            m_imageFinish.gameObject.SetActive(false);
            // The slider starts one step short and animates to full over one second, and only then
            // is the finish mark shown. With a target of 3 and a count of 3, it moves from 2/3 to
            // 1.
            m_sliderTaskCondition.value = (float)(TMonoSingleton<DataManager>.S.GetTaskFinishCountByType(eDailyTaskType) - 1) / (float)dailyTaskData.conditionValue;
            m_sliderTaskCondition.DOValue(1.0f, 1.0f)
                              .OnComplete(() =>
                              {
                                  m_imageFinish.gameObject.SetActive(true);
                              });
        }
        else
        {
            // Other rows show their plain progress fraction, with the finish mark shown only when
            // the task is finished.
            m_sliderTaskCondition.value = (float)TMonoSingleton<DataManager>.S.GetTaskFinishCountByType(eDailyTaskType) / (float)dailyTaskData.conditionValue;
            m_imageFinish.gameObject.SetActive(isFinish);
        }
                
    }

    private void onClickButtonGo()
    {
        UIMgr.Current.PlayButtonSound();

        // Only the Challenge and Play choices close the task dialog right away. The video choice
        // keeps it open until the video reports a result.
        bool isClose = false;
        switch (m_eDailyTaskType)
        {
            case ConstData.eDailyTaskType.Challenge:
                UIMgr.Current.OpenUIPanel(eUIClassName.DailyChallengePanel,
                             (GameObject dailyChallengePanel) =>
                             {
                                 dailyChallengePanel.GetComponent<DailyChallengePanel>().backFromGame = false;
                             }
                            );
                isClose = true;
                break;

            case ConstData.eDailyTaskType.Play:
                GameManager.Instance.StartGame(DealType.Play, false);
                isClose = true;
                break;

            case ConstData.eDailyTaskType.WatchVideo:
                int nVideoPositionIndex = 28;
                if (TSingleton<ADMgr>.S.ShowVideoAD(nVideoPositionIndex, true))
                {
                    TSingleton<ADMgr>.S.AddRewardVideoListener(nVideoPositionIndex,
                                                              new ADMgr.OnRewardVideoCallback(this.videoDismiss)
                                                              );
                }
                break;

        }

        if(isClose)
        {
            UIMgr.Current.CloseUIDialog(eUIClassName.DailyTaskDialog);
        }

    }

    private void videoDismiss(bool result, ADMgr.AdType adType)
    {
        if (result)
        {
            // After a successful video, the dialog closes, the watch time is saved, the WatchVideo
            // task is advanced, and 100 coins are added directly.
            UIMgr.Current.CloseUIDialog(eUIClassName.DailyTaskDialog);
            TSingleton<PlayerStorageMgr>.S.watchCoinVideoTime = System.DateTime.Now.ToString();
            TMonoSingleton<DataManager>.S.ProcessDailyTask(ConstData.eDailyTaskType.WatchVideo);
            TMonoSingleton<DataManager>.S.AddCoin(100, true);
        }
    }
}
