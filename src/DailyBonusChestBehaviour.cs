using UnityEngine;
using UnityEngine.UI;

using UnityEngine.UI.Extensions;

/**
* This is the class for display daily bonus chest in daily bonus UI
*/
public class DailyBonusChestBehaviour : MonoBehaviour {
	[SerializeField]
	Image m_imageBox;
	[SerializeField]
	Image m_imageBoxOpen;
	[SerializeField]
	Image m_imageBoxClose;
	[SerializeField]
	Image m_imageRewardIcon;
	[SerializeField]
	TextPic m_textPicReward;

	/*display the daily task star box which reward depends on	how much task accomplished
	*
	*/
	void Start()
	{
		int nFinishedDailyTask = DataManager.S.GetFinishedDailyTaskCount();
		// Sprite names are built from the count, so a box sprite must exist for every count this
		// can return.
		m_imageBox.sprite = ResMgr.S.GetBonusBoxSprite("dailytask_box_" + nFinishedDailyTask);
		m_imageBoxOpen.sprite = ResMgr.S.GetBonusBoxSprite("dailytask_box_open_" + nFinishedDailyTask);
		m_imageBoxClose.sprite = ResMgr.S.GetBonusBoxSprite("dailytask_box_close_" + nFinishedDailyTask);
		m_textPicReward.inspectorIconList[0].sprite = ResMgr.S.GetCoinIcon();
		// Pays 50 coins per finished task, e.g. 3 tasks shows +150 and 0 tasks shows +0.
		m_textPicReward.text = "#coin#+" + (nFinishedDailyTask * 50);
	}
}
