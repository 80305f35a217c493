/*
 * Feeds a UITableView 208 reused TrophyCell rows in descending level order, so index 0 is level
 * 208 and index 207 is level 1, each as tall as the prefab. On start, the view scrolls to an
 * offset derived from the player's level.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 奖杯面板
/// </summary>
public class TrophyPanel : MonoBehaviour, UITableViewDelegate, UITableViewDataSource
{
	const int TROPHY_COUNT = 208;

	[SerializeField] GameObject m_goTrophyCell;
	[SerializeField] GameObject m_goContent;
	[SerializeField] UITableView m_tableView;

	List<GameObject> m_listTrophyCells;
	
	void Awake()
	{
		m_tableView.Datasource = this;
		m_tableView.Delegate = this;
	}

	void Start ()
	{
		scrollToCurrentLevel();		
	}
	
	void scrollToCurrentLevel()
	{
		int nLevel = DataManager.S.Level;
		
		// True only for a level of zero or below, which is treated as level 208.
		if (TROPHY_COUNT - nLevel >= TROPHY_COUNT)
		{
			nLevel = TROPHY_COUNT;
		}
		
		float cellHeight = m_goTrophyCell.GetComponent<RectTransform>().sizeDelta.y;
		// The level's row offset minus a tenth of a cell: level 200 with 100-high cells gives
		// 100*8 - 10 = 790.
		float posY = cellHeight * (TROPHY_COUNT - nLevel) - cellHeight * 0.1f;
		
		m_tableView.ScrollToOffset(new Vector2(0f, posY));
	}
	
	public UITableViewCell CellForIndex(UITableView tableview, int index)
	{
		TrophyCell cell = m_tableView.DequeueReusableCellWithIdentifier("trophyCell") as TrophyCell;
		if (cell == null)
		{
			cell = Instantiate(m_goTrophyCell).GetComponent<TrophyCell>();
			cell.identifier = "trophyCell";
		}
		// cell index对应level  
		cell.SetCellData(TROPHY_COUNT - index);
		return cell;
	}
	
	public float HeightForIndex(UITableView tableView, int index)
	{
		return m_goTrophyCell.GetComponent<RectTransform>().sizeDelta.y;
	}
	
	public uint NumberOfCells(UITableView tableview)
	{
		return TROPHY_COUNT;
	}
	
	public void OnScrollChanged(Vector2 pos)
	{
	}
}
