using Ixberex;
using UnityEngine;

/// <summary>
/// One card back in the bag: a lock when not won yet and a new tag when won and not seen, beside
/// what every cell shows. A tap sends ClickShopCardBackItem.
/// </summary>
public class ShopItemCardBackCell : ShopItemCell
{
    [SerializeField]
    private GameObject m_lockObj;
    [SerializeField]
    private GameObject m_newTagObj;

    protected override eUICommonMessage clickMessage
    {
        get { return eUICommonMessage.ClickShopCardBackItem; }
    }

    protected override void Reload()
    {
        base.Reload();
        m_lockObj.SetActive(m_shopItem.status == ShopItem.ItemStatus.Unavailable);
        m_newTagObj.SetActive(m_shopItem.status == ShopItem.ItemStatus.NewAvailable);
    }
}
