/*
 * Small gift prompt whose open and close buttons both play the button sound, close the
 * GiftMenuItem panel and store the current local time as a string under "keyGiftTime" in
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;
using System;

public class GiftMenuItem : MonoBehaviour
{
    #region 需要在Inspector窗口设置的对象
    [SerializeField]
    Button m_buttonOpenGift;
    [SerializeField]
    Button m_buttonClose;
    #endregion

    #region 私有方法
    /// <summary>
    /// Opening does nothing beyond closing, so both buttons end in the same close and time save.
    /// </summary>
    private void OnClickOpenGift()
    {
        OnClickClose();
    }

    private void OnClickClose()
    {
        UIMgr.Current.PlayButtonSound();
        UIMgr.Current.CloseUIPanel(Ixberex.eUIClassName.GiftMenuItem, false);
        PlayerPrefs.SetString("keyGiftTime", System.DateTime.Now.ToString());
    }
    #endregion

    #region 事件
    void Start()
    {
        this.m_buttonOpenGift.onClick.AddListener(OnClickOpenGift);
        this.m_buttonClose.onClick.AddListener(OnClickClose);        
    }
    #endregion
}
