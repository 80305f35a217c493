/*
 * Keeps a saved guide step and shows a guide dialog for it. SetGuideStepToKeyStep rewrites the
 * step stored in PlayerStorageMgr to an earlier checkpoint. ProcessGuideStep hands a check to
 * Timer.S.Post2Scale. When that check fires, it compares the stored step with the requested one
 * and applies coin, star or PlayerPrefs checks that may return early or move the step. Otherwise
 * it opens GuideDialog aimed at the given button. Both methods read and write the same guideStep
 * value.
 */
using UnityEngine;
using Ixberex;
using DG.Tweening;

public class GuideMgr : TSingleton<GuideMgr> {

    private const bool GUIDE_SYSTEM_ON = true;

    /// <summary>
    /// Steps not listed keep their value; for example a stored CloseShop becomes 4, and
    /// BuyOneAnimation also becomes 4.
    /// </summary>
    public void SetGuideStepToKeyStep()
    {
        switch ((ConstData.eGuideStep)TSingleton<PlayerStorageMgr>.S.guideStep)
        {
            case ConstData.eGuideStep.OpenShop:
            case ConstData.eGuideStep.BuyOneCard:
                TSingleton<PlayerStorageMgr>.S.guideStep = 0;
                break;
            case ConstData.eGuideStep.CloseShop:
                TSingleton<PlayerStorageMgr>.S.guideStep = 4;
                break;
            case ConstData.eGuideStep.BuyOneAnimation:
                TSingleton<PlayerStorageMgr>.S.guideStep = 4;
                break;
            case ConstData.eGuideStep.CloseShopAgain:
                TSingleton<PlayerStorageMgr>.S.guideStep = 7;
                break;
            case ConstData.eGuideStep.ChooseDefaultBG:
                TSingleton<PlayerStorageMgr>.S.guideStep = 8;
                break;
            case ConstData.eGuideStep.CloseBag:
                TSingleton<PlayerStorageMgr>.S.guideStep = 11;
                break;
        }
    }

    public void ProcessGuideStep(ConstData.eGuideStep eGuideStep, UnityEngine.UI.Button targetButton, bool bRevertTarget = true, int maskAlpha = 180, float fDelayShowMask = 0f, bool bScaleAnimation = true, float fHandOffsetX = 0f, float fHandOffsetY = 0f)
    {
        Timer.S.Post2Scale((int repectCount)=>{
            // The step is read when the callback runs, so if it changed since the call, no dialog
            // opens.
            if (TSingleton<PlayerStorageMgr>.S.guideStep != (int)eGuideStep)
            {
                return;
            }
            switch (eGuideStep)
            {
                case ConstData.eGuideStep.ResultDoneGuide:
                case ConstData.eGuideStep.OpenShop:
                    // With too few coins for a card, this returns without changing the step, so a
                    // later call can try again.
                    if (TMonoSingleton<DataManager>.S.CoinNum < TMonoSingleton<DataManager>.S.GetBuyCardFrontNeedCoin())
                    {
                        return;
                    }
                    break;
                case ConstData.eGuideStep.BuyOneCard:
                    if (TMonoSingleton<DataManager>.S.CoinNum < TMonoSingleton<DataManager>.S.GetBuyCardFrontNeedCoin())
                    {
                        // Here a coin shortage also rewinds the stored step to 1 before returning.
                        TSingleton<PlayerStorageMgr>.S.guideStep = 1;
                        return;
                    }
                    break;
                case ConstData.eGuideStep.OpenShopAgain:
                    // A nonzero value under the key keyAnimOpen_1 skips to step 7 without opening
                    // the dialog.
                    if (PlayerPrefs.GetInt("keyAnimOpen_" + 1) != 0)
                    {
                        TSingleton<PlayerStorageMgr>.S.guideStep = 7;
                        return;
                    }
                    if(TMonoSingleton<DataManager>.S.CoinNum < TMonoSingleton<DataManager>.S.GetBuyWinCardAnimationNeedCoin(1))
                    {
                        return;
                    }
                    break;
                case ConstData.eGuideStep.BuyOneAnimation:
                    if (PlayerPrefs.GetInt("keyAnimOpen_" + 1) != 0)
                    {
                        // The same key here advances the stored step by one instead.
                        TSingleton<PlayerStorageMgr>.S.guideStep ++;
                        return;
                    }
                    if (TMonoSingleton<DataManager>.S.CoinNum < TMonoSingleton<DataManager>.S.GetBuyWinCardAnimationNeedCoin(1))
                    {
                        TSingleton<PlayerStorageMgr>.S.guideStep = 4;
                        return;
                    }
                    break;
                case ConstData.eGuideStep.OpenStarBox:
                    if (TSingleton<PlayerStorageMgr>.S.starCount < TMonoSingleton<DataManager>.S.GetStarBoxOpenStar())
                    {
                        return;
                    }
                    break;
            }
            // Reached only when all checks for this step pass; steps absent from the switch come
            // straight here.
            UIMgr.Current.OpenUIDialog(eUIClassName.GuideDialog, (GameObject guideDialog) =>
            {
                guideDialog.GetComponent<GuideDialog>().SetGuideTarget(targetButton.gameObject, bRevertTarget, maskAlpha, fDelayShowMask, bScaleAnimation, fHandOffsetX, fHandOffsetY);
            });
        }, 0.01f, 1);
    }
}
