using Ixberex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One win animation in the shop or the bag: beside what every cell shows, a buy button with the
/// price while it is not bought. A tap on the cell sends ClickShopWinAnimationItem, a tap on the
/// buy button BuyShopWinAnimationItem, both with the item's index.
/// </summary>
public class ShopItemWinAnimationCell : ShopItemCell
{
    [SerializeField]
    private Button m_buttonBuy;
    [SerializeField]
    private Text m_textPrice;

    protected override eUICommonMessage clickMessage
    {
        get { return eUICommonMessage.ClickShopWinAnimationItem; }
    }

    protected override void Awake()
    {
        base.Awake();
        m_buttonBuy.onClick.AddListener(OnClickBuy);
    }

    protected override void Start()
    {
        base.Start();

        // Guide: animation 1 is the one the guide has the player buy (GuideMgr checks its price).
        if (m_shopItem != null && m_shopItem.index == 1 && m_shopItem.status == ShopItem.ItemStatus.NewAvailable)
        {
            TSingleton<GuideMgr>.S.ProcessGuideStep(ConstData.eGuideStep.BuyOneAnimation, m_buttonBuy, true, 180, 0.5f);
        }
    }

    protected override void Reload()
    {
        base.Reload();
        bool bBought = m_shopItem.status != ShopItem.ItemStatus.NewAvailable && m_shopItem.status != ShopItem.ItemStatus.Locked && m_shopItem.status != ShopItem.ItemStatus.Unavailable;
        m_buttonBuy.gameObject.SetActive(!bBought);
        m_textPrice.gameObject.SetActive(!bBought);
        m_textPrice.text = m_shopItem.price.ToString();
    }

    private void OnClickBuy()
    {
        TSingleton<EventSystem>.S.Send(eUICommonMessage.BuyShopWinAnimationItem, m_shopItem.index);
    }
}
