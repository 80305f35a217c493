using Ixberex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the cells of the shop and the bag share: the thumbnail, a check mark when in use and the
/// backing colour. A tap sends the cell's message with the item's index.
/// </summary>
public abstract class ShopItemCell : MonoBehaviour
{
    [SerializeField]
    protected Button m_mainButton;
    [SerializeField]
    private Image m_imageThumbnail;
    [SerializeField]
    private Image m_imageBg;
    [SerializeField]
    private GameObject m_checkerObj;

    [HideInInspector]
    public bool bInDialog;

    protected ShopItem m_shopItem;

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

    protected abstract eUICommonMessage clickMessage { get; }

    protected virtual void Awake()
    {
        m_mainButton.onClick.AddListener(OnClick);
    }

    protected virtual void Start()
    {
        // bInDialog is set right after the cell is made, so it is read here, as ShopCardFaceGroup does.
        m_imageBg.color = (bInDialog == true ? Color.white : new Color(0.004f, 0.082f, 0.129f));
    }

    protected virtual void Reload()
    {
        m_imageThumbnail.sprite = m_shopItem.itemThumbnailSprite;
        m_checkerObj.SetActive(m_shopItem.status == ShopItem.ItemStatus.Selected);
    }

    private void OnClick()
    {
        TSingleton<EventSystem>.S.Send(clickMessage, m_shopItem.index);
    }
}
