/*
 * Shows a monthly medal progress bar. It counts the days in the chosen month, looks up that
 * month's recorded count in DataManager's medal list and maps the count to a three-band slider
 * fill, with a badge for unseen medals. SetData scales the bar and calls RefreshMedalBarUI. That
 * refresh stores playYear, playMonth and dayCountInMonth, which GetThisMonthRecord, FlyToFill and
 * FillBarAniStart read later, so those need a refresh first. The animation methods are DOTween
 * tweens that callers trigger; FillBarAni displays the count plus one without storing it.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using Ixberex;

public class MedalBar : MonoBehaviour
{

	public GameObject m_SpriteRedIcon;
	public Text m_TextRedIconText;

	public Text m_TextGrownText;
	public Text m_TextLastOneTrophx;
	public GameObject m_SpriteFillObj;
	public GameObject m_SpriteBgSide;
	[SerializeField]
	private GameObject m_SpriteCrown;
	DateTime todayTime;
	int dayCountInMonth;
	bool m_bIsCurMonth;
	int playYear, playMonth;
	[SerializeField]
	GameObject[] m_SpriteTrophx;
	[SerializeField]
	GameObject m_SpriteParticle;
	[SerializeField]
	GameObject m_StartPoint;
	[SerializeField]
	private Button m_buttonShowMedalDialog;

	[HideInInspector]
	private float barWidth = 640f;

	void Start()
	{
		m_buttonShowMedalDialog.onClick.AddListener (onClickShowMedalDialog);
	}

	/// <summary>
	/// 设置进度条长度
	/// </summary>
	/// <param name="width">Width.</param>
	/// <param name="isCurMonth">是否显示当前月，否则显示上个月</param>
	public void SetData(float width,bool isCurMonth,int nType = 0){
		barWidth = width;
		m_bIsCurMonth = isCurMonth;
		m_buttonShowMedalDialog.interactable = true;
		// nType 1 and 2 both disable the dialog button; 1 also refreshes with the current month
		// before the refresh below, which uses isCurMonth.
		if (nType == 1) {
			m_buttonShowMedalDialog.interactable = false;
			RefreshMedalBarUI (true);
		} else if (nType == 2) {
			m_buttonShowMedalDialog.interactable = false;
		}
		// Uniform scale is the requested width over the rect's own width, e.g. width 320 on a
		// 640-wide rect gives 0.5 on x and y.
		transform.GetComponent<RectTransform> ().localScale = new Vector3 (barWidth / GetComponent<RectTransform> ().sizeDelta.x,barWidth / GetComponent<RectTransform> ().sizeDelta.x,1f);
		RefreshMedalBarUI (m_bIsCurMonth);
	}

	/// <summary>
	/// 进度条数据初始化
	/// </summary>
	public void RefreshMedalBarUI(bool isCurMonth){
		var calendar = new System.Globalization.GregorianCalendar();
		todayTime = System.DateTime.Now;
		if (isCurMonth) {
			playYear = todayTime.Year;
			playMonth = todayTime.Month;
		} else {
			// The previous month wraps across the year: January goes back to December of the year
			// before.
			if (todayTime.Month == 1) {
				playYear = todayTime.Year - 1;
				playMonth = 12;
			} else {
				playYear = todayTime.Year;
				playMonth = todayTime.Month - 1;
			}
		}
		dayCountInMonth = calendar.GetDaysInMonth(playYear,playMonth);

		// The red badge shows how many medals are unseen and is hidden at zero; clicking the bar
		// hides it, and the medal room resets the count when it opens.
		int newMedalCount = TSingleton<PlayerStorageMgr>.S.newMedalCount;
		m_TextRedIconText.text = string.Empty + newMedalCount;
		if (newMedalCount != 0) {
			m_SpriteRedIcon.SetActive (true);
		} else {
			m_SpriteRedIcon.SetActive (false);
		}

		m_TextLastOneTrophx.text = string.Empty + dayCountInMonth;
        m_TextGrownText.text = GetThisMonthRecord() + "/" + dayCountInMonth;
        // The fill uses three bands: 0–10 days fill up to 0.33, 11–20 up to 0.66, and the month's
        // remaining days share the last 0.34. E.g. 15 gives 0.33+0.33*0.5=0.495; 25 of 30 gives
        // 0.66+0.34*5/10=0.83.
        if (GetThisMonthRecord() <= 10 && GetThisMonthRecord() >= 0) {
			m_SpriteFillObj.GetComponent<Slider> ().value = 0.33f * (GetThisMonthRecord () / 10f);
		} else if (GetThisMonthRecord() <= 20) {
			int num = GetThisMonthRecord() - 10;
			m_SpriteFillObj.GetComponent<Slider> ().value = 0.33f + 0.33f * (num / 10f);
		} else {
			int num = GetThisMonthRecord() - 20;
			m_SpriteFillObj.GetComponent<Slider> ().value = 0.66f + 0.34f * (num / (dayCountInMonth - 20f));
		}

	}

	private void onClickShowMedalDialog(){
		m_SpriteRedIcon.SetActive (false);
		UIMgr.Current.OpenUIDialog (eUIClassName.MedalRoomDailog);
	}
    /// <summary>
    /// Returns the count field of the first medal-list entry whose year and month match playYear
    /// and playMonth, or 0 when none does; entries are split on '-' as year-month-count, and
    /// int.Parse throws on a non-numeric field.
    /// </summary>
    int GetThisMonthRecord()
    {
        for(int i = 0; i != TMonoSingleton<DataManager>.S.GetMedalList().Count; i ++)
        {
            string[] temp = TMonoSingleton<DataManager>.S.GetMedalList()[i].Split('-');
            if (playYear == int.Parse(temp[0]) && playMonth == int.Parse(temp[1]))
            {
                return  int.Parse(temp[2]);
            }
        }
        return 0;
    }
	public GameObject GetBarCrown(){
		return m_SpriteCrown;
	}
	//飞行奖章到进度条
	public void FlyToFill(GameObject obj){
		// Moves obj over 0.5 s to an x picked by the same three record bands as the fill, keeping
		// the start point's y and z.
		Vector3 initStarPos = m_StartPoint.transform.position;
        float x;
        int num = GetThisMonthRecord();
        if (num <= 10 && num >= 0)
        {
            x = initStarPos.x + 0.053f  * num;
        }
        else if (num <= 20)
        {
            
            x = 0.12f  + 0.056f  * (num - 10);
        }
        else
        {
            x = 0.68f  + 0.61f / (dayCountInMonth - 20) * (num - 20);
		}
		Vector3 targetPos = new Vector3 (x,initStarPos.y,initStarPos.z);
		obj.transform.DOMove (targetPos, 0.5f,false);
	}
	//填充奖章
	public void FillBarAni(){
		m_SpriteParticle.SetActive (true);
		FillBarAniStart ();
	}
	private void FillBarAniStart(){
        // Shows the record plus one, the count after the medal being added, and tweens the slider
        // to that band position over 1 s; the particles stay on until the tween completes.
        int num = GetThisMonthRecord()+1;
        m_TextGrownText.text = num + "/" + dayCountInMonth;

        float fillNum;
        if (num <= 10 && num >= 0)
        {
            fillNum = 0.33f * (num / 10f);
        }
        else if (num <= 20)
        {
            int realNum = num - 10;
            fillNum = 0.33f + 0.33f * (realNum / 10f);
        }
        else
        {
            int realNum = num - 20;
            fillNum = 0.66f + 0.34f * (realNum / (dayCountInMonth - 20f));
        }
        m_SpriteFillObj.GetComponent<Slider> ().DOValue (fillNum,1f,false).OnComplete(()=>{
			m_SpriteParticle.SetActive(false);
		});
	}

	public void TrophxGetAni(int id){
		// id is 1-based into m_SpriteTrophx; the icon scales to 1.5 and back to 1, taking 0.3 s
		// each way.
		m_SpriteTrophx [id - 1].transform.DOScale (1.5f, 0.3f).OnComplete (() => {
			m_SpriteTrophx [id - 1].transform.DOScale (1f, 0.3f);
		});
	}
}
