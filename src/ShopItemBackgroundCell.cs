using Ixberex;
using UnityEngine;

/// <summary>
/// One background in the bag: a lock when not won yet and a new tag when won and not seen, beside
/// what every cell shows. A tap sends ClickShopBackgroundItem.
/// </summary>
public class ShopItemBackgroundCell : ShopItemCell
{
    [SerializeField]
    private GameObject m_lockObj;
    [SerializeField]
    private GameObject m_newTagObj;

    protected override eUICommonMessage clickMessage
    {
        get { return eUICommonMessage.ClickShopBackgroundItem; }
    }

    protected override void Start()
    {
        base.Start();

        // Guide: the first background not seen yet is the one to choose.
        if (m_shopItem != null && m_shopItem == TMonoSingleton<DataManager>.S.GetAllShopBackgrounds().Find(item => item.status == ShopItem.ItemStatus.NewAvailable))
        {
            TSingleton<GuideMgr>.S.ProcessGuideStep(ConstData.eGuideStep.ChooseDefaultBG, m_mainButton, true, 180, 0.5f);
        }
    }

    protected override void Reload()
    {
        base.Reload();
        m_lockObj.SetActive(m_shopItem.status == ShopItem.ItemStatus.Unavailable);
        m_newTagObj.SetActive(m_shopItem.status == ShopItem.ItemStatus.NewAvailable);
    }
}
