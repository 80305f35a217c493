/*
 * Nickname dialog: the input is cut to a width-weighted length limit, OK sends the trimmed name to
 * the server, and the eventSetName reply either saves the name and closes the dialog or opens a
 * message dialog. The handler is attached in OnEnable and removed in OnDisable, so only an enabled
 * dialog reacts to replies.
 */
using System;
using System.Text;
using LitJson;
using UnityEngine;
using Ixberex;
using UnityEngine.UI;

public class NameDialog : SaDialog
{
	[SerializeField]
	private InputField m_inputFieldName;
	[SerializeField]
	private Button m_buttonOK;
	[SerializeField]
	private Button m_buttonClose;

	private string m_strName = string.Empty;

	protected void OnEnable()
	{
		base.OnEnable();
		if (null != SaIServer.Current)
		{
			SaIServer.Current.eventSetName += OnSetNameCallback;
		}
	}

	protected void OnDisable()
	{
		base.OnDisable();
		if (null != SaIServer.Current)
		{
			SaIServer.Current.eventSetName -= OnSetNameCallback;
		}
	}

	protected void Start()
	{
		base.Start();

		m_buttonOK.onClick.AddListener(onClickOK);
		m_buttonClose.onClick.AddListener(onClickClose);

		// Runs once at start so the OK button state matches any text already in the field.
		OnValueChanged();
	}

	public void OnValueChanged(){
		m_inputFieldName.text = splitNameByUnicode (m_inputFieldName.text);
		m_buttonOK.interactable = m_inputFieldName.text.Trim () != string.Empty;
	}

	private void OnSetNameCallback(JsonData result, string error, JsonData postData)
	{
		if (result != null)
		{
			// Status 1 saves m_strName, the name OK sent rather than the field's current text; any
			// other status is reported as an occupied nickname.
			int status = (int)result["status"];
			if (status == 1)
			{
				TSingleton<PlayerStorageMgr>.S.name = m_strName;
				onClickClose(); 
			}
			else
			{
				UIMgr.Current.OpenUIDialog(eUIClassName.CommonDialog,
					(commonDialog)=>{
						commonDialog.GetComponent<CommonDialog>().SetData("Nickname is occupied",null,0,true,false);
					}
				);
			}
		}
		else
		{
			if (error != null)
			{
				Utils.Log("error: " + error);
			}
			// A null result always shows the busy message, whether or not an error string came
			// with it.
			UIMgr.Current.OpenUIDialog(eUIClassName.CommonDialog,
				(commonDialog)=>{
					commonDialog.GetComponent<CommonDialog>().SetData("System busy",null,0,true,false);
				}
			);
		}
	}

	/// <summary>
	/// Counts each UTF-16 unit as 1 when its high byte is zero and 2 otherwise, keeping characters
	/// while the total stays within characterLimit. With a limit of 10, "abc" plus four wide
	/// characters counts 3, 5, 7, 9, 11, so the fourth wide one is dropped.
	/// </summary>
	private string splitNameByUnicode (string temp){
		string str = string.Empty;

		int count = 0;
		for (int i = 0; i < temp.Length; i++)
		{
			string t = temp.Substring(i, 1);
			byte[] bytes = Encoding.Unicode.GetBytes(t);
			if (bytes.Length == 2)
			{
				int bigEndian = bytes[1];
				if (bigEndian == 0)
				{
					count ++;
				}
				else
				{
					count += 2;
				}
			}
			if (count <= m_inputFieldName.characterLimit)
			{
				str += t;
			}
			else
			{
				// A character outside the basic plane is kept whole or not at all.
				if (str.Length > 0 && char.IsHighSurrogate(str[str.Length - 1]))
				{
					str = str.Substring(0, str.Length - 1);
				}
				break;
			}
		}

		return str;
	}

	private void onClickClose()
	{
		UIMgr.Current.PlayButtonSound();
		UIMgr.Current.CloseUIDialog(eUIClassName.NameDialog);
	}

	private void onClickOK()
	{
		UIMgr.Current.PlayButtonSound();

		m_strName = m_inputFieldName.text.Trim();
		if (m_strName != string.Empty)
		{
			JsonData postData = new JsonData();
			postData["name"] = m_strName;

			SaIServer.Current.SetName(postData);
		}
	}


}
