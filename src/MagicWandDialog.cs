/*
 * Offers the magic wand for 100 coins or for a rewarded video. Paying, using after a video, or
 * closing each close the dialog and send UseMagicWand: true for use, false for close. A successful
 * video does not use the wand directly; it swaps the three offer buttons for a Use button.
 */
using UnityEngine;
using Ixberex;
using UnityEngine.UI;

using I2.Loc;
using System;
using DG.Tweening;
using Spine.Unity;

public class MagicWandDialog : SaDialog {
	[HideInInspector]
	public const int kPirce = 100;

    [SerializeField]
    Button m_buttonVideo;

    [SerializeField]
    Button m_buttonCoin;

    [SerializeField]
    Button m_buttonUse;

    [SerializeField]
    Button m_buttonClose;

    [SerializeField]
    Text m_coinNumText;

	protected void Start () {
		base.Start();


        m_buttonVideo.onClick.AddListener(OnClickVideo);
        m_buttonCoin.onClick.AddListener(OnClickCoin);
        m_buttonClose.onClick.AddListener(OnClickClose);
        m_buttonUse.onClick.AddListener(OnCliceUse);
        m_buttonUse.gameObject.SetActive(false);
		m_coinNumText.text = kPirce.ToString ();
	}
	protected void OnDestroy(){
		base.OnDestroy();
		//ADMgr dependency
        TSingleton<ADMgr>.S.RemoveRewardVideoListener( 34 );
	}

    void OnClickClose()
    {
    	UIMgr.Current.PlayButtonSound();	

        UIMgr.Current.CloseUIDialog(eUIClassName.MagicWandDialog);

        // Making these buttons non-interactable stops further clicks from sending the message
        // again.
        m_buttonCoin.interactable = false;
        m_buttonVideo.interactable = false;
        m_buttonClose.interactable = false;
        TSingleton<EventSystem>.S.Send(eGameMessage.UseMagicWand, false);
    }
    
   

    void  OnClickVideo()
    {
    	UIMgr.Current.PlayButtonSound();	

        var vad = 34;
        // videoDismiss is registered only when ShowVideoAD returns true for this id.
        if( TSingleton<ADMgr>.S.ShowVideoAD(vad, true) ){
            TSingleton<ADMgr>.S.AddRewardVideoListener( vad,videoDismiss);
        }
    }

    void OnCliceUse()
    {
    	UIMgr.Current.PlayButtonSound();	

        m_buttonUse.interactable = false;
        UIMgr.Current.CloseUIDialog(eUIClassName.MagicWandDialog);
        TSingleton<EventSystem>.S.Send(eGameMessage.UseMagicWand, true);
    }

    void OnClickCoin()
    {
    	UIMgr.Current.PlayButtonSound();

        // With 80 coins, the coin shop opens and nothing is spent. With 150 coins, -100 is passed
        // to AddCoin and the wand is used.
        if(TMonoSingleton<DataManager>.S.CoinNum < kPirce) {
            UIMgr.Current.OpenUIDialog(eUIClassName.CoinShopDialog);
            return;
        }
        TMonoSingleton<DataManager>.S.AddCoin(-kPirce, true);

        m_buttonCoin.interactable = false;
        m_buttonVideo.interactable = false;
        m_buttonClose.interactable = false;
        UIMgr.Current.CloseUIDialog(eUIClassName.MagicWandDialog);
        TSingleton<EventSystem>.S.Send(eGameMessage.UseMagicWand, true);
    }


    private void videoDismiss(bool result,ADMgr.AdType adType){
        if( result ){
            // Records the time of the successful video in player storage as the string form of
            // DateTime.Now.
            TSingleton<PlayerStorageMgr>.S.watchCoinVideoTime = DateTime.Now.ToString();
            m_buttonCoin.gameObject.SetActive(false);
            m_buttonClose.gameObject.SetActive(false);
            m_buttonVideo.gameObject.SetActive(false);
            m_buttonUse.gameObject.SetActive(true);
        }
    }
}
