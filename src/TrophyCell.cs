/*
 * Fills one trophy row for a level: levels above DataManager.S.Level show the level-1 icon tinted
 * black with a lock and no base, while reached levels show their own icon in white and add a base
 * sprite only above level 52. The label is the localized "Level" text followed by the number.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// 奖杯单元格
/// </summary>
public class TrophyCell : UITableViewCell
{
	[SerializeField] Image m_imageTrophy;
	[SerializeField] Image m_imageTrophyBase;
	[SerializeField] Text m_textLevel;
	[SerializeField] Image m_imageLock;
	
	public void SetCellData(int nLevel)
	{
		if (nLevel > DataManager.S.Level)
		{
			m_imageTrophy.sprite = ResMgr.S.GetTrophyIconByLevel(1);
			m_imageTrophy.color = Color.black;
			m_imageLock.gameObject.SetActive(true);
			m_imageTrophyBase.gameObject.SetActive(false);
		}
		else
		{
			m_imageLock.gameObject.SetActive(false);
			m_imageTrophy.sprite = ResMgr.S.GetTrophyIconByLevel(nLevel);
			m_imageTrophy.color = Color.white;
			if (nLevel > 52)
			{
				m_imageTrophyBase.gameObject.SetActive(true);
				m_imageTrophyBase.sprite = ResMgr.S.GetTrophyBaseByLevel(nLevel);
			}
			else
			{
				m_imageTrophyBase.gameObject.SetActive(false);
			}
		}
		m_textLevel.text = ScriptLocalization.Get("Level") + "  " + nLevel.ToString();
	}
}
