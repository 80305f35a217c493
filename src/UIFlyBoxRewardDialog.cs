/*
 * Lets the player take the base coins on close, or watch a rewarded video for a multiplied amount
 * that is then collected with a Claim button. Start reads baseCoins and videoADID, so they must be
 * set before it runs, as UIFlyBox does right after opening the dialog. The game stays paused by
 * the dialog from Start until DestroySelf, which both OnClose and OnClaim reach.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Ixberex;
using DG.Tweening;

public class UIFlyBoxRewardDialog : SaDialog
{
    const int kMiddleVideoMultiples = 10;
    const int kHightVideoMultiples = 15;

    [HideInInspector]
    public int baseCoins;
    [HideInInspector]
    public int videoADID;

    [SerializeField]
    TextPic m_rewardText;
    
    [SerializeField]
    Button m_videoButton;

    [SerializeField]
    Button m_claimButton;

    [SerializeField]
    Button m_closeButton;

    [SerializeField]
    Text m_videoMultipleText;

    int m_usingMultiples;

    protected void Start(){
        base.Start();

        m_rewardText.text = "#coin# +" + baseCoins;


        var grd = TSingleton<ADMgr>.S.GetVideoADGrade(videoADID);
        // A Hight grade uses 15 and any other grade uses 10. With 10 base coins, that gives 150 or
        // 100.
        m_usingMultiples = grd == ADMgr.AdGrade.Hight ? kHightVideoMultiples : kMiddleVideoMultiples;
        m_videoMultipleText.text = "x" + m_usingMultiples;

        m_videoButton.onClick.AddListener(OnVideo);
        m_closeButton.onClick.AddListener(OnClose);
        m_claimButton.onClick.AddListener(OnClaim);
        m_videoButton.gameObject.SetActive(true);
        m_claimButton.gameObject.SetActive(false);
        GameManager.Instance.IsPausingByDialog = true;
    }
    protected void OnDestroy() {
        base.OnDestroy();
        //ADMgr dependency
        TSingleton<ADMgr>.S.RemoveRewardVideoListener( videoADID );
    }

    void OnClose(){
        GetCloseReward(baseCoins);
    }

    void OnClaim()
    {
        TMonoSingleton<DataManager>.S.AddCoin(baseCoins * m_usingMultiples, true);
        DestroySelf();
    }

    void GetCloseReward(int rewards)
    {
        m_closeButton.interactable = false;
        m_videoButton.interactable = false;
        TMonoSingleton<DataManager>.S.AddCoin(rewards, true);
        DestroySelf();
    }

    void GetVideoReward(int rewards)
    {
        // Only Claim remains, so the multiplied amount is paid once through OnClaim. OnClaim
        // recomputes baseCoins × m_usingMultiples rather than reading this text.
        m_closeButton.gameObject.SetActive(false);
        m_videoButton.gameObject.SetActive(false);
        m_claimButton.gameObject.SetActive(true);
        m_rewardText.text = "#coin# +" + rewards;
    }

    void DestroySelf()
    {
        GameManager.Instance.IsPausingByDialog = false;
        UIMgr.Current.CloseUIDialog(eUIClassName.FlyBoxRewardDialog);
        // This is sent on both the close path and the claim path.
        TSingleton<EventSystem>.S.Send(eUICommonMessage.FlyBoxDidClaimReward);
    }

    void OnVideo(){
        if( TSingleton<ADMgr>.S.ShowVideoAD(videoADID, true) ){
            TSingleton<ADMgr>.S.AddRewardVideoListener( videoADID,videoDismiss);
        }
    }
    void videoDismiss(bool result,ADMgr.AdType adType){
        if( result ){
            GetVideoReward(baseCoins * m_usingMultiples);
        }
    }
}
