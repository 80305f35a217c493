/*
 * Shows the saved challenge reminder time as two-digit "HH:MM AM/PM", e.g. 7, 5 and noon 1 give
 * "07:05 PM"; Done closes the dialog and then runs the callback set through setDoneCallBack, if
 * one was set.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;
using LitJson;


public class NotifyDialog : SaDialog
{
	[SerializeField]
	private Text m_textTime;
	[SerializeField]
	private Button m_buttonDone;

	private System.Action m_doneCallBack;

	protected void Start()
	{
		base.Start ();

		// Missing keys read as 0, and noon 0 means AM.
		int hour = PlayerPrefs.GetInt ("keyChallengeHour");
		int minute = PlayerPrefs.GetInt ("keyChallengeMinute");
		int noon = PlayerPrefs.GetInt ("keyChallengeNoon");
		string strHour = string.Format ("{0:D2}", hour);
		string strMinute = string.Format ("{0:D2}", minute);
		string strNoon = noon == 0 ? "AM" : "PM";

		m_textTime.text = strHour + ":" + strMinute + " " + strNoon;

		m_buttonDone.onClick.AddListener (onClickDone);
	}

	public void setDoneCallBack(System.Action callback){
		m_doneCallBack = callback;
	}

	private void onClickDone(){
		UIMgr.Current.PlayButtonSound ();
		UIMgr.Current.CloseUIDialog (eUIClassName.NotifySetDialog);

		if (m_doneCallBack != null) {
			m_doneCallBack ();
		}
	}

}
