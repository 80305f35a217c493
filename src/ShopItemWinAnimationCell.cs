using Ixberex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One win animation in the shop or the bag: its thumbnail, a check mark when it is among those
/// played, and a buy button with the price while it is not bought. A tap on the cell sends
/// ClickShopWinAnimationItem, a tap on the buy button BuyShopWinAnimationItem, both with the
/// item's index.
/// </summary>
public class ShopItemWinAnimationCell : MonoBehaviour
{
    [SerializeField]
    private Button m_mainButton;
    [SerializeField]
    private Button m_buttonBuy;
    [SerializeField]
    private Text m_textPrice;
    [SerializeField]
    private Image m_imageThumbnail;
    [SerializeField]
    private Image m_imageBg;
    [SerializeField]
    private GameObject m_checkerObj;

    [HideInInspector]
    public bool bInDialog;

    private ShopItem m_shopItem;

    /// <summary>
    /// Setting the item redraws the cell.
    /// </summary>
    public ShopItem shopItem
    {
        get { return m_shopItem; }
        set
        {
            m_shopItem = value;
            Reload();
        }
    }

    void Awake()
    {
        m_mainButton.onClick.AddListener(OnClick);
        m_buttonBuy.onClick.AddListener(OnClickBuy);
    }

    void Start()
    {
        m_imageBg.color = (bInDialog == true ? Color.white : new Color(0.004f, 0.082f, 0.129f));

        // Guide: animation 1 is the one the guide has the player buy (GuideMgr checks its price).
        if (m_shopItem != null && m_shopItem.index == 1 && m_shopItem.status == ShopItem.ItemStatus.NewAvailable)
        {
            TSingleton<GuideMgr>.S.ProcessGuideStep(ConstData.eGuideStep.BuyOneAnimation, m_buttonBuy, true, 180, 0.5f);
        }
    }

    private void Reload()
    {
        bool bBought = m_shopItem.status != ShopItem.ItemStatus.NewAvailable && m_shopItem.status != ShopItem.ItemStatus.Locked && m_shopItem.status != ShopItem.ItemStatus.Unavailable;
        m_imageThumbnail.sprite = m_shopItem.itemThumbnailSprite;
        m_checkerObj.SetActive(m_shopItem.status == ShopItem.ItemStatus.Selected);
        m_buttonBuy.gameObject.SetActive(!bBought);
        m_textPrice.gameObject.SetActive(!bBought);
        m_textPrice.text = m_shopItem.price.ToString();
    }

    private void OnClick()
    {
        TSingleton<EventSystem>.S.Send(eUICommonMessage.ClickShopWinAnimationItem, m_shopItem.index);
    }

    private void OnClickBuy()
    {
        TSingleton<EventSystem>.S.Send(eUICommonMessage.BuyShopWinAnimationItem, m_shopItem.index);
    }
}
