/*
 * Runs a reward box that flies across the screen on a timer and opens a reward dialog when tapped.
 * Active schedules TryToShowFlyBox with Invoke. TryToShowFlyBox checks video id 31 and either
 * starts the flight or retries, and each finished flight schedules the next try. A tap freezes the
 * schedule, sends the box quickly off the right edge, and opens UIFlyBoxRewardDialog with the base
 * coins and the same id. The tweener is tagged kFlyingTweenerId so it can be killed by id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Ixberex;
using DG.Tweening;

public class UIFlyBox : MonoBehaviour 
{
    const int kBaseCoins = 10;
    const int kAdNoFillRequeryInterval = 15;

    const float kFlyBoxGUIWidth = 100f;
    const float kFlyNormalSpeed = 130f;
    const float kAnimationNormalSpeed = 0.3f;
    const float kFlyQuickSpeed = 850f;
    const float kAnimationQuickSpeed = 2f;

    const string kFlyingTweenerId = "flyingAnimation";


    [SerializeField] Button m_mainButton;
    [SerializeField] Text m_coinText;
    [SerializeField] Animator m_flyAnimator;

    /// <summary>
    /// Start sets this only if no instance is set yet; OnDestroy clears it regardless.
    /// </summary>
    static UIFlyBox s_instance = null;
    Vector2 m_originalAnchoredPosition;
    Tweener m_flyingTweener;

    int m_round;
    public static UIFlyBox Current{
        get{
            return s_instance;
        }
    }
    void Start(){
        if( null == s_instance ){
            s_instance = this;
        }

        m_originalAnchoredPosition = GetComponent<RectTransform>().anchoredPosition;
        m_coinText.text = "x" + kBaseCoins;

        m_mainButton.onClick.AddListener(OnClickMainButton);
        gameObject.SetActive(false);
    }
    void OnDestroy(){
        s_instance = null;
    }
    public void Active(bool bFirst = false){
        if(bFirst) {
            int vid = 31;
            // With bFirst, nothing is scheduled before the configured win count is reached. Past
            // that count, every other call is skipped: m_round 0 returns, 1 goes on, 2 returns. At
            // exactly the configured count, the call always goes on and m_round is untouched.
            int victories = TSingleton<PlayerStorageMgr>.S.totalWinCount + 1;
            if( victories < SaGameConfig.Current.GetAdOpenLevelConfig(vid) ) {
                return;
            }
            if( victories > SaGameConfig.Current.GetAdOpenLevelConfig(vid) ) {
                if ( (m_round++ % 2) == 0 ) {
                    return;
                }
            }
        }
        // Any pending try and running flight are cleared first, so repeated calls leave only one
        // scheduled try.
        CancelInvoke("TryToShowFlyBox");
        gameObject.SetActive(false);
        if( null != m_flyingTweener ){
            DOTween.Kill(kFlyingTweenerId);
            m_flyingTweener = null;
        }
        var cd = SaGameConfig.Current.GetFlyBoxAppearInterval();
        if(bFirst) {
            cd = SaGameConfig.Current.GetFlyBoxFirstAppearDelay();
        }
        Invoke("TryToShowFlyBox",cd);
    }
    public void Freeze(){
        CancelInvoke("TryToShowFlyBox");
        m_mainButton.interactable = false;
        if( null != m_flyingTweener ){
            DOTween.Kill(kFlyingTweenerId);
            m_flyingTweener = null;
        }
        ShowEscape();
    }
    private void OnClickMainButton(){
        Freeze();

        var dialog = UIMgr.Current.OpenUIDialog(eUIClassName.FlyBoxRewardDialog,null) .GetComponent<UIFlyBoxRewardDialog>();
        dialog.baseCoins = kBaseCoins;
        dialog.videoADID = 31;
    }
    private void TryToShowFlyBox(){
        int vid = 31;
        var adType = TSingleton<ADMgr>.S.GetVideoADType( vid );
        bool bNoadShow = false;
        if (adType == ADMgr.AdType.None) {
            bNoadShow = true;
        } else {
            var adGrade = TSingleton<ADMgr>.S.GetVideoADGrade( vid );
            if (adGrade != ADMgr.AdGrade.Hight && adGrade != ADMgr.AdGrade.Middle) {
                bNoadShow = true;
            }
        }
        // When the video type is None or its grade is neither Hight nor Middle, the missed
        // presentation is reported through DGSta with the next victory count.
        if (bNoadShow) {
            int victories = TSingleton<PlayerStorageMgr>.S.totalWinCount + 1;
            string token = DGSta.GetToken(vid, victories);
            DGSta.OnAdPresent(token, DGSta.AdType.Rewardedvideo, false);
        }
        // A cooldown also waits; in both cases the box is not shown and the check is retried after
        // 15 seconds.
        if( !bNoadShow && adType != ADMgr.AdType.CoolDownTime ){
            ShowFlyBox();
        }else{
            Invoke("TryToShowFlyBox",kAdNoFillRequeryInterval);
        }
    }
    private void ShowFlyBox(){
        gameObject.SetActive(true);
        m_mainButton.interactable = true;

        // Start and end sit half a box width beyond the left and right canvas edges. On a
        // 1080-wide canvas they are at x -590 and 590.
        Vector2 startPosition = new Vector2(-Utils.GetCanvasSize().x * 0.5f - kFlyBoxGUIWidth * 0.5f,m_originalAnchoredPosition.y);
        Vector2 endPosition = new Vector2(Utils.GetCanvasSize().x * 0.5f + kFlyBoxGUIWidth * 0.5f,m_originalAnchoredPosition.y);

        GetComponent<RectTransform>().anchoredPosition = startPosition;
        m_flyAnimator.speed = kAnimationNormalSpeed;

        UIFlyBox self = this;
        // t runs from 0 to 2: the first half flies left to right and the second half flies back.
        // On that canvas the duration is 1180 × 2 / 130, about 18.2 seconds.
        m_flyingTweener = DOTween.To( (t)=>{
            if( t < 1.0f ){
                self.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(startPosition,endPosition,t);
            }else{
                self.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(endPosition,startPosition,t - 1.0f);
            }
        },0f,2f,(endPosition.x - startPosition.x) * 2f / kFlyNormalSpeed)
        .SetEase(Ease.Linear)
        .OnComplete(()=>{
            self.gameObject.SetActive(false);
            m_mainButton.interactable = false;
            m_flyingTweener = null;
            
            int ivtvl = SaGameConfig.Current.GetFlyBoxAppearInterval();
            Invoke("TryToShowFlyBox",ivtvl);
        })
        .SetId(kFlyingTweenerId);
    }
    private void ShowEscape(){
        Vector2 startPosition = GetComponent<RectTransform>().anchoredPosition;
        Vector2 endPosition = new Vector2(Utils.GetCanvasSize().x * 0.5f + kFlyBoxGUIWidth * 0.5f,m_originalAnchoredPosition.y);

        m_flyAnimator.speed = kAnimationQuickSpeed;

        UIFlyBox self = this;
        // Moves from wherever the box is to past the right edge at 850 units per second. For
        // example, from x 0 on a 1080-wide canvas it takes 590 / 850, about 0.7 s. Unlike the
        // normal flight, its completion schedules no next try.
        m_flyingTweener = DOTween.To( (t)=>{
            self.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(startPosition,endPosition,t);
        },0f,1f,(endPosition.x - startPosition.x) / kFlyQuickSpeed)
        .SetEase(Ease.Linear)
        .OnComplete(()=>{
            self.gameObject.SetActive(false);
            m_mainButton.interactable = false;
            m_flyingTweener = null;
        })
        .SetId(kFlyingTweenerId);
    }
}
