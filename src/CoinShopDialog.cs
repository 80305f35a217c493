/*
 * A shop dialog for earning coins through a rewarded video at position 26, one of the first two
 * IAP products, or a jump to Lucky Spin. Start wires the buttons, and LayoutButtons fills prices
 * and reward labels from IAPMgr's product list. The purchase handler is subscribed on each buy
 * click and removed after a success and in OnDestroy. The video listener is added only when
 * ShowVideoAD reports that the ad was shown, and OnDestroy removes it. A successful video closes
 * the dialog and grants 100 coins, while a failed one rebuilds the labels.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;
using DG.Tweening;

public class CoinShopDialog : MonoBehaviour
{
    [SerializeField]
    private Button m_buttonClose;
    [SerializeField]
    private Button m_buttonWatchVideo;
    [SerializeField]
    private Button m_buttonLuckySpin;
    [SerializeField]
    private Button m_buttonBuyCoin199;
    [SerializeField]
    private Button m_buttonBuyCoin999;
    [SerializeField]
    private Text m_textIAP1Reward;
    [SerializeField]
    private Text m_textIAP1Price;
    [SerializeField]
    private Text m_textIAP2Reward;
    [SerializeField]
    private Text m_textIAP2Price;
    [SerializeField]
    private Text m_textWatchReward;

    void Start()
    {
        m_buttonClose.onClick.AddListener(onClickClose);
        m_buttonWatchVideo.onClick.AddListener(onClickWatchVideo);
        m_buttonLuckySpin.onClick.AddListener(onClickLuckySpin);
        m_buttonBuyCoin199.onClick.AddListener(onClickBuyCoin1);
        m_buttonBuyCoin999.onClick.AddListener(onClickBuyCoin2);

        LayoutButtons();
    }

    void OnDestroy()
    {
        // Both hooks are removed here so that neither manager calls back into a destroyed dialog.
        IAPMgr.GetInstance().eventPurchaseSuccessed -= this.OnIapPurchaseSuccessed;
        TSingleton<ADMgr>.S.RemoveRewardVideoListener(26);
    }

    /**
     * 界面按钮布局调整
     * isStart 是否首次调用
     */
    private void LayoutButtons(bool isStart = false)
    {
        // Lucky Spin is offered only when the feature is on and the game is in the menu.
        m_buttonLuckySpin.gameObject.SetActive(LuckySpinPanel.IsLuckySpinOn() && GameManager.Instance.currentStatus == ConstData.eGameStatus.InMenu);
        // update text
        m_textWatchReward.text = "+" + 100.ToString();

        // Uses entries 0 and 1 of GetAllIapDatas. The "$" plus the price is passed to the price
        // lookup as the second argument, and reward counts are read through a cast to
        // IAPDataNormal.
        if (m_buttonBuyCoin199 != null && m_buttonBuyCoin999 != null)
        {
            var iapDatas = IAPMgr.GetInstance().GetAllIapDatas();
            m_textIAP1Price.text = IAPMgr.GetInstance().GetIAPPriceOfProductId(iapDatas[0].iapId, "$" + iapDatas[0].price);
            m_textIAP2Price.text = IAPMgr.GetInstance().GetIAPPriceOfProductId(iapDatas[1].iapId, "$" + iapDatas[1].price);
            m_textIAP1Reward.text = "+" + (iapDatas[0] as IAPDataNormal).coinNum;
            m_textIAP2Reward.text = "+" + (iapDatas[1] as IAPDataNormal).coinNum;
        }
    }

    private void onClickClose()
    {
        UIMgr.Current.PlayButtonSound();
        UIMgr.Current.CloseUIDialog(eUIClassName.CoinShopDialog);
    }

    private void onClickWatchVideo()
    {
        UIMgr.Current.PlayButtonSound();
        int nPosId = 26;
        // The reward listener is attached only when the ad was actually shown.
        if (TSingleton<ADMgr>.S.ShowVideoAD(nPosId, true))
        {
            TSingleton<ADMgr>.S.AddRewardVideoListener(nPosId, videoDismiss);
        }
    }

    private void onClickBuyCoin1()
    {
        UIMgr.Current.PlayButtonSound();
        // Removing before adding leaves exactly one subscription, however many times the button is
        // pressed.
        IAPMgr.GetInstance().eventPurchaseSuccessed -= this.OnIapPurchaseSuccessed;
        IAPMgr.GetInstance().eventPurchaseSuccessed += this.OnIapPurchaseSuccessed;
        IAPMgr.GetInstance().StartPurchase(IAPMgr.GetInstance().GetAllIapDatas()[0]);
    }

    private void onClickBuyCoin2()
    {
        UIMgr.Current.PlayButtonSound();
        IAPMgr.GetInstance().eventPurchaseSuccessed -= this.OnIapPurchaseSuccessed;
        IAPMgr.GetInstance().eventPurchaseSuccessed += this.OnIapPurchaseSuccessed;
        IAPMgr.GetInstance().StartPurchase(IAPMgr.GetInstance().GetAllIapDatas()[1]);
    }

    private void onClickLuckySpin()
    {
        UIMgr.Current.PlayButtonSound();
        UIMgr.Current.CloseUIDialog(eUIClassName.CoinShopDialog);
        UIMgr.Current.OpenUIPanel(eUIClassName.LuckySpinPanel);
    }

    private void OnIapPurchaseSuccessed(IAPData iapData)
    {
        // Unsubscribes first, so one purchase triggers this handler only once.
        IAPMgr.GetInstance().eventPurchaseSuccessed -= this.OnIapPurchaseSuccessed;
        IAPDataNormal iapDataNormal = iapData as IAPDataNormal;
        GameObject topObj = UIMgr.Current.GetOpenedUIPanelByName(eUIClassName.TopPanel);
        // IAPMgr has added the coins; the top bar only shows for the gain.
        if (topObj)
        {
            var topPanel = topObj.GetComponent<TopPanel>();
            // The coin count is passed only so the top bar can display the gain.
            topPanel.AutoShowMenu(TopPanel.eAddType.NONE, iapDataNormal.coinNum);
        }
    }

    private void videoDismiss(bool result, ADMgr.AdType adType)
    {
        // On success the dialog closes, the watch time is stored, the daily task advances and 100
        // coins are added.
        if (result)
        {
            UIMgr.Current.CloseUIDialog(eUIClassName.CoinShopDialog);
            TSingleton<PlayerStorageMgr>.S.watchCoinVideoTime = System.DateTime.Now.ToString();
            TMonoSingleton<DataManager>.S.ProcessDailyTask(ConstData.eDailyTaskType.WatchVideo);
            TMonoSingleton<DataManager>.S.AddCoin(100, true);
        }
        else
        {
            LayoutButtons();
        }
    }
}
