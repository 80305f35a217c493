/*
 * Gift-opening dialog. Start sends OpenGift, then a coroutine waits a second, loops the box-open
 * animation and picks one of five gifts at random to show as a skin. A second later it reveals the
 * done button and credits that gift's coins. OnDone shows interstitial ad 7, closes the panel and
 * sends CloseGift.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using Spine.Unity;
using Ixberex;

public class GiftPanel : SaDialog
{
    #region 需要在Inspector窗口设置的对象
    public GameObject box;
    public GameObject gift;
    public GameObject doneButtonGO;
    #endregion

    #region 事件
    protected void Start()
    {
        base.Start();

        Ixberex.TSingleton<Ixberex.EventSystem>.S.Send(eUICommonMessage.OpenGift);

        StartCoroutine(_ShowGift());
    }
    #endregion

    #region 公有方法
    public void OnDone()
    {
        Ixberex.TSingleton<ADMgr>.S.ShowInterstitialAD(7);

        UIMgr.Current.PlayButtonSound();

        UIMgr.Current.CloseUIPanel(eUIClassName.GiftPanel, false);

        Ixberex.TSingleton<Ixberex.EventSystem>.S.Send(eUICommonMessage.CloseGift);
    }
    #endregion

    #region 私有方法
    IEnumerator _ShowGift()
    {
        yield return new WaitForSeconds(1);
        SkeletonAnimation boxAnim = box.GetComponent<SkeletonAnimation>();
        boxAnim.state.AddAnimation(0, "gift_box_open_idle", true, 0f);

        // giftCoins and giftNames are paired by index, so both arrays must keep the same length
        // and order. For example, index 2 shows "gift_gold_150" and adds 20 coins.
        int[] giftCoins = new int[] { 10, 15, 20, 25, 30 };
        string[] giftNames = new string[] { "gift_gold_50", "gift_gold_100", "gift_gold_150", "gift_gold_200", "gift_gold_250" };
        // Random.Range with int bounds excludes the upper bound, so giftIndex is 0 to 4 and valid
        // for both arrays.
        int giftIndex = UnityEngine.Random.Range(0, giftNames.Length);
        SkeletonAnimation giftAnim = gift.GetComponent<SkeletonAnimation>();
        giftAnim.initialSkinName = giftNames[giftIndex];
        this.gift.SetActive(true);

        yield return new WaitForSeconds(1);
        doneButtonGO.SetActive(true);
        // Coins are credited only after the second wait, together with the done button. If the
        // panel is destroyed earlier, its coroutine stops and nothing is credited.
        int giftCoin = giftCoins[giftIndex];
        TMonoSingleton<DataManager>.S.AddCoin(giftCoin, true);
    }

    #endregion
}
