/*
 * Lists per-month medal counts one year at a time, from the earliest month in DataManager's medal
 * list up to the current month. Awake clears the unseen-medal count, caches the list and finds the
 * earliest year and month; Start then shows the current year and the details of the selected
 * month. Twelve cells are built once and reused, with cell i standing for month 12 - i. Picking a
 * cell changes selectedTime and the detail panel, and the year buttons step m_nCurrentYear within
 * the allowed range.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using I2.Loc;
using Ixberex;
using System;

public class MedalRoomDialog : MonoBehaviour {

	[SerializeField]
	private Text m_textShowYear;
	[SerializeField]
	private GameObject m_goMedalCell;
	[SerializeField]
	private GameObject m_goMedalContent;

	[SerializeField]
	private Image m_imageLight;
	[SerializeField]
	private Image m_imageMedalIcon;
	[SerializeField]
	private Text m_textDate;
	[SerializeField]
	private Text m_textContent;

	[SerializeField]
	private Button m_buttonLastYear;
	[SerializeField]
	private Button m_buttonNextYear;
	[SerializeField]
	private Button m_buttonClose;
	
	private const int ALL_MONTH = 12;
	private DateTime todayTime;
	private DateTime selectedTime;
	private int m_nCurrentYear;
	private int m_nMinYear;
	private int m_nMinMonth;
	private List<string> m_listMedal;
	private List<GameObject> m_listMedalCells;


	void Awake(){
		TSingleton<PlayerStorageMgr>.S.newMedalCount = 0;

		m_listMedal = TMonoSingleton<DataManager>.S.GetMedalList ();

		todayTime = System.DateTime.Now;
		// selectedTime starts on today and is kept across year changes, so a year's cells
		// re-highlight it whenever that year is shown again.
		selectedTime = todayTime;
		GetMinDate ();
		m_buttonClose.onClick.AddListener (onClickClose);
		m_buttonLastYear.onClick.AddListener (onClickLastYear);
		m_buttonNextYear.onClick.AddListener (onClickNextYear);
	}
	// Use this for initialization
	void Start () {
		RefreshYear (todayTime.Year);
		RefreshContentInfo ();
	}

	void RefreshYear(int year){
		m_nCurrentYear = year;
		m_textShowYear.text = year.ToString ();

		RefreshMedalCell ();
		// The previous-year button appears only above the earliest year and the next-year button
		// only below the current year, which keeps m_nCurrentYear inside the range
		// RefreshMedalCell fills.
		m_buttonLastYear.gameObject.SetActive (false);
		m_buttonNextYear.gameObject.SetActive (false);
		if (year > m_nMinYear) {
			m_buttonLastYear.gameObject.SetActive (true);
		}
		if (year < todayTime.Year) {
			m_buttonNextYear.gameObject.SetActive (true);
		}
	}

	private void RefreshMedalCell(){
		// Cells are created on the first call only, in reverse month order so December comes
		// first; later calls hide and deselect every cell before the filter below re-enables some.
		if (m_listMedalCells == null) {
			m_listMedalCells = new List<GameObject>();
			for(var i = 0;i < ALL_MONTH;i ++){
				GameObject cell = Instantiate (m_goMedalCell);
                cell.transform.SetParent (m_goMedalContent.transform, false);
                
				cell.name = "Month" + (ALL_MONTH - i);
				MedalCell medalCell = cell.GetComponent<MedalCell> ();
				medalCell.index = i;
				medalCell.selectedCallback = MedalCellDidSelected;
				m_listMedalCells.Add (cell);
				
				medalCell.isSelected = false;
			}
		} else {
			for (int i = 0; i < m_listMedalCells.Count; i++) {
				m_listMedalCells [i].GetComponent<MedalCell> ().isSelected = false;
				m_listMedalCells [i].SetActive (false);
			}
		}

		int allActiveCell = 0;
		// Years strictly between the earliest and current year show all twelve months.
		if (m_nCurrentYear > m_nMinYear && m_nCurrentYear < todayTime.Year) {
			allActiveCell = 12;
			for (int i = 0; i < m_listMedalCells.Count; i++) {
				MedalCell cell = m_listMedalCells [i].GetComponent<MedalCell> ();
				cell.SetMedalDate (m_nCurrentYear,12 - i,getMedalRecordByDate(m_nCurrentYear,12 - i));
				cell.isSelected = cell.year == selectedTime.Year && cell.month == selectedTime.Month;

				m_listMedalCells [i].SetActive (true);
			}
		} else if (m_nCurrentYear == todayTime.Year || m_nCurrentYear == m_nMinYear) {
			for(int i = 0;i < m_listMedalCells.Count;i ++){
				// In the current year, later months are skipped; in the earliest year, months
				// before the first record are skipped; when both are the same year both limits
				// apply. E.g. earliest month 3 and today's month 8 in one year shows months 8 down
				// to 3.
				if (m_nCurrentYear == todayTime.Year) {
					if (m_nCurrentYear == m_nMinYear) {
						if (12 - i > todayTime.Month || 12 - i < m_nMinMonth) {
							continue;
						}
					} else {
						if (12 - i > todayTime.Month) {
							continue;
						}
					}
				} else {
					if (12 - i < m_nMinMonth) {
						continue;
					}
				}
				allActiveCell += 1;
				MedalCell cell = m_listMedalCells [i].GetComponent<MedalCell> ();
				cell.SetMedalDate (m_nCurrentYear,12 - i,getMedalRecordByDate(m_nCurrentYear,12 - i));
				m_listMedalCells [i].SetActive (true);
				cell.isSelected = cell.year == selectedTime.Year && cell.month == selectedTime.Month;
			}
		}

		// Content height fits rows of three cells: 7 active cells give ceil(7/3)=3 rows, each the
		// cell prefab's height plus 22.
		double verticalMeshoNum = Math.Ceiling (allActiveCell / 3f);
		m_goMedalContent.GetComponent<RectTransform> ().sizeDelta = new Vector2 (m_goMedalContent.GetComponent<RectTransform>().sizeDelta.x,(m_goMedalCell.GetComponent<RectTransform>().sizeDelta.y + 22) * (int)verticalMeshoNum);
	}

	public void MedalCellDidSelected(MedalCell cell){
		int index = cell.index;
		// Every cell is cleared first because selection state lives on each MedalCell rather than
		// in this dialog.
		for (int i = 0; i != m_listMedalCells.Count; i ++) {
			MedalCell item = m_listMedalCells [i].GetComponent<MedalCell> ();
			item.isSelected = false;
		}
		cell.isSelected = true;
		selectedTime = new DateTime (cell.year, cell.month, 1);
		RefreshContentInfo ();

	}
		
	private void RefreshContentInfo(){
		var calendar = new System.Globalization.GregorianCalendar();
		int dayCountInMonth = calendar.GetDaysInMonth(selectedTime.Year,selectedTime.Month);
		string strMonth = "Month" + selectedTime.Month;
		m_textDate.text = ScriptLocalization.Get (strMonth) + " " + selectedTime.Year;

		int num = getMedalRecordByDate (selectedTime.Year, selectedTime.Month);
		// A full month shows sprite 3. Otherwise the sprite is the current level and the text
		// counts down to the next one: 14 days shows sprite 1 and 6 more toward the "Sliver" key,
		// and 20 or more counts down to the month's full length.
		if (num == dayCountInMonth) {
			m_textContent.text = ScriptLocalization.Get ("Won All Medals");
			m_imageMedalIcon.sprite = TMonoSingleton<ResMgr>.S.GetMedalSmallSprite (3);
		} else {
			string nextLevelName;
			int nextLevelNum;
			if (num >= 20) {
				nextLevelName = "Gold";
				nextLevelNum = dayCountInMonth - num;
                m_imageMedalIcon.sprite = TMonoSingleton<ResMgr>.S.GetMedalSmallSprite (2);
			} else if (num >= 10) {
				nextLevelName = "Sliver";
				nextLevelNum = 20 - num;
                m_imageMedalIcon.sprite = TMonoSingleton<ResMgr>.S.GetMedalSmallSprite (1);
			} else {
				nextLevelName = "Bronze";
				nextLevelNum = 10 - num;
                m_imageMedalIcon.sprite = TMonoSingleton<ResMgr>.S.GetMedalSmallSprite (0);
			}

			// The localized "More Medal" format receives, in order, the count, the days in the
			// month, the days still needed and the localized next level name.
			m_textContent.text = string.Format (ScriptLocalization.Get ("More Medal"),num,dayCountInMonth,nextLevelNum,ScriptLocalization.Get (nextLevelName));
		}
		// The light behind the icon shows only when the count is not zero.
		m_imageLight.gameObject.SetActive (num != 0);

	}

	private void onClickClose(){
		UIMgr.Current.CloseUIDialog (eUIClassName.MedalRoomDailog);
	}

	private void onClickLastYear(){
		RefreshYear (m_nCurrentYear - 1);
	}

	private void onClickNextYear(){
		RefreshYear (m_nCurrentYear + 1);
	}
		
	private void GetMinDate(){
		// Finds the earliest year, then the earliest month within it; 9999 and 99 start high so
		// the first entry replaces them. An empty list falls back to today, so only the current
		// month can be browsed.
		if (m_listMedal.Count != 0) {
			m_nMinYear = 9999;
			m_nMinMonth = 99;
			for (int i = 0; i != m_listMedal.Count; i ++) {
				string[] itemDate = m_listMedal[i].Split('-');
				// A smaller year resets the month to that entry's month, since months seen in
				// later years no longer matter.
				if (m_nMinYear > int.Parse (itemDate [0])) {
					m_nMinYear = int.Parse (itemDate [0]);
					m_nMinMonth = int.Parse (itemDate [1]);

				}
				else if(m_nMinYear == int.Parse(itemDate [0]) && m_nMinMonth > int.Parse (itemDate [1])){ 
					m_nMinMonth = int.Parse (itemDate [1]);
				}
			}
		} else {
			m_nMinYear = todayTime.Year;
			m_nMinMonth = todayTime.Month;
		}
	}

	private int getMedalRecordByDate(int year,int month){
		// Returns the count of the first entry matching year and month, or 0 if none does; a later
		// duplicate for the same month is never read.
		for (int i = 0; i != m_listMedal.Count; i ++) {
			string[] itemDate = m_listMedal[i].Split('-');
			if (year == int.Parse (itemDate [0]) && month == int.Parse (itemDate [1])) {
				return int.Parse (itemDate [2]);
			}
		}
		return 0;
	}


}
