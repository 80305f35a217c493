/*
 * One month tile in the medal room: it stores its year and month, shows the localized month name,
 * a "count/days" text and a small medal sprite chosen by the count, and reports clicks to its
 * owner through selectedCallback.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Ixberex;

public class MedalCell : MonoBehaviour {
	public int index;

	[SerializeField]
	private Text m_textDate;
	[SerializeField]
	private Text m_textMedalInfo;
	[SerializeField]
	private Image m_imageMedal;
	[SerializeField]
	private Image m_imageSelected;
	[SerializeField]
	private Button m_buttonMainButton;

	private bool m_isSelected = false;
	public int year;
	public int month;

	public SelectedCallback selectedCallback = null;
	public delegate void SelectedCallback(MedalCell cell);
	// Use this for initialization
	void Start () {
		// Clicks on an already selected cell are ignored, so the callback fires only when the
		// selection changes.
		m_buttonMainButton.onClick.AddListener (() => {
			if(isSelected)
				return ;
			if(selectedCallback != null)
				selectedCallback(this);
		});
	}
	

	public bool isSelected{
		set{
			m_isSelected = value;
			m_imageSelected.gameObject.SetActive(m_isSelected);
		}
		get{
			return m_isSelected;
		}
	}

	public void SetMedalDate(int nYear,int nMonth,int crownCount){
		year = nYear;
		month = nMonth;

		var calendar = new System.Globalization.GregorianCalendar();
		int dayCountInMonth = calendar.GetDaysInMonth(nYear,nMonth);
		string strMonth = "Month" + month;
		m_textDate.text = ScriptLocalization.Get (strMonth);
		m_textMedalInfo.text = crownCount + "/" + dayCountInMonth;
		 int medalLevel = 0;
		// Level 3 needs every day of the month, 2 needs 20, 1 needs 10, otherwise 0; e.g. 20 of 31
		// gives 2 and 31 of 31 gives 3.
		if (crownCount == dayCountInMonth) {
			medalLevel = 3;
		} else if (crownCount >= 20) {
			medalLevel = 2;
		} else if (crownCount >= 10) {
			medalLevel = 1;
		}
		m_imageMedal.GetComponent<Image> ().sprite = TMonoSingleton<ResMgr>.S.GetMedalSmallSprite (medalLevel);
	}
}
