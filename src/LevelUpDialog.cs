/*
 * Fills a level-up panel with the localized "Level" label and the current level, and shows the
 * trophy for the previous level beside the one for the new level. When destroyed, it sends
 * ProcessAddExpOver so any listener for that message can continue.
 */
using UnityEngine;
using Ixberex;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Spine.Unity;

public class LevelUpDialog : MonoBehaviour
{
    [SerializeField]
    Button m_buttonDone;

    [SerializeField]
    Text m_textLevels;

    [SerializeField]
    Image m_imageLastTrophy;

    [SerializeField]
    Image m_imageCurrentTrophy;


    void Start()
    {

        m_textLevels.text = I2.Loc.ScriptLocalization.Get("Level")+" " + System.Convert.ToString(TMonoSingleton<DataManager>.S.Level);
        m_buttonDone.onClick.AddListener(onClickDone);

        m_imageLastTrophy.sprite = (Sprite)TMonoSingleton<ResMgr>.S.GetTrophyIconByLevel(TMonoSingleton<DataManager>.S.Level - 1);
        Transform trophyBaseLast = m_imageLastTrophy.transform.Find("ImageBase");
        // The optional "ImageBase" child is shown with its base sprite only for levels above 52.
        // At level 53, the previous trophy (52) has no base while the current one (53) does.
        if( trophyBaseLast ) {
            if( TMonoSingleton<DataManager>.S.Level - 1 > 52 ) {
                trophyBaseLast.GetComponent<Image>().gameObject.SetActive(true);
                trophyBaseLast.GetComponent<Image>().sprite = (Sprite)TMonoSingleton<ResMgr>.S.GetTrophyBaseByLevel(TMonoSingleton<DataManager>.S.Level - 1);
            } else {
                trophyBaseLast.GetComponent<Image>().gameObject.SetActive(false);
            }
        }

        m_imageCurrentTrophy.sprite = (Sprite)TMonoSingleton<ResMgr>.S.GetTrophyIconByLevel(TMonoSingleton<DataManager>.S.Level);
        Transform trophyBaseCurr = m_imageCurrentTrophy.transform.Find("ImageBase");
        if( trophyBaseCurr ) {
            if( TMonoSingleton<DataManager>.S.Level > 52 ) {
                trophyBaseCurr.GetComponent<Image>().gameObject.SetActive(true);
                trophyBaseCurr.GetComponent<Image>().sprite = (Sprite)TMonoSingleton<ResMgr>.S.GetTrophyBaseByLevel(TMonoSingleton<DataManager>.S.Level);
            } else {
                trophyBaseCurr.GetComponent<Image>().gameObject.SetActive(false);
            }
        }

    }
    void OnDestroy()
    {
        // This is sent from OnDestroy, so it fires however the dialog is closed, not only through
        // the Done button.
        TSingleton<EventSystem>.S.Send(eGameMessage.ProcessAddExpOver);
    }
	
    void onClickDone()
    {
    	UIMgr.Current.PlayButtonSound();
        UIMgr.Current.CloseUIDialog(eUIClassName.LevelUpDialog);
    }
}
