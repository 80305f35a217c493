using Ixberex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One background in the bag: its thumbnail, a check mark when in use, a lock when not won yet
/// and a new tag when won and not seen. A tap sends ClickShopBackgroundItem with the item's index.
/// </summary>
public class ShopItemBackgroundCell : MonoBehaviour
{
    [SerializeField]
    private Button m_mainButton;
    [SerializeField]
    private Image m_imageThumbnail;
    [SerializeField]
    private Image m_imageBg;
    [SerializeField]
    private GameObject m_checkerObj;
    [SerializeField]
    private GameObject m_lockObj;
    [SerializeField]
    private GameObject m_newTagObj;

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
    }

    void Start()
    {
        // bInDialog is set right after the cell is made, so it is read here, as ShopCardFaceGroup does.
        m_imageBg.color = (bInDialog == true ? Color.white : new Color(0.004f, 0.082f, 0.129f));

        // Guide: the first background not seen yet is the one to choose.
        if (m_shopItem != null && m_shopItem == TMonoSingleton<DataManager>.S.GetAllShopBackgrounds().Find(item => item.status == ShopItem.ItemStatus.NewAvailable))
        {
            TSingleton<GuideMgr>.S.ProcessGuideStep(ConstData.eGuideStep.ChooseDefaultBG, m_mainButton, true, 180, 0.5f);
        }
    }

    private void Reload()
    {
        m_imageThumbnail.sprite = m_shopItem.itemThumbnailSprite;
        m_checkerObj.SetActive(m_shopItem.status == ShopItem.ItemStatus.Selected);
        m_lockObj.SetActive(m_shopItem.status == ShopItem.ItemStatus.Unavailable);
        m_newTagObj.SetActive(m_shopItem.status == ShopItem.ItemStatus.NewAvailable);
    }

    private void OnClick()
    {
        TSingleton<EventSystem>.S.Send(eUICommonMessage.ClickShopBackgroundItem, m_shopItem.index);
    }
}
