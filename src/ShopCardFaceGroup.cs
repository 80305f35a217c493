/*
 * Shows one shop item as a group of four card faces with an inventory count and checker, lock and
 * frame visuals. Set shopItem (and bInDialog before the first frame), then call Reload to apply
 * the item's status and grade to the whole group. Awake wires the main button to broadcast the
 * item's index through the event system, and Start tints the checker background once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Ixberex;
using DG.Tweening;

public class ShopCardFaceGroup : MonoBehaviour
{
    [SerializeField]
    private Text m_textInventory;
    [SerializeField]
    ShopCardFace[] m_shopCardFaces;
    [SerializeField]
    protected Button m_mainButton;
    [SerializeField]
    protected GameObject m_checkerBgObj;
    [SerializeField]
    protected GameObject m_checkerObj;
    [SerializeField]
    protected GameObject m_lockObj;
    [SerializeField]
    protected Image m_shopCardUIContainer;
    [SerializeField]
    protected Image m_bgImage;
    [SerializeField]
    protected Image m_frameImage;
    [HideInInspector]
    public ShopItemCardFace shopItem;
    [HideInInspector]
    public bool bInDialog;

    void Awake()
    {
        // The lambda reads shopItem when the click happens, so an item assigned after Awake still
        // sends its own index.
        m_mainButton.onClick.AddListener(() => OnClick(shopItem.index));


    }

    private void Start()
    {
        Image checker_bg = m_checkerBgObj.GetComponent<Image>();
        // bInDialog is read only here, so changing it after Start has no effect on this tint.
        checker_bg.color = (bInDialog == true ? Color.white : new Color(0.004f, 0.082f, 0.129f));
    }

    public void Reload()
    {
        // A status other than these three leaves every object and color as it was.
        if (shopItem.status == ShopItem.ItemStatus.Normal)
        {
            m_checkerBgObj.SetActive(true);
            m_checkerObj.SetActive(false);
            m_lockObj.SetActive(false);
            m_textInventory.gameObject.SetActive(true);
            m_textInventory.text = "x " + shopItem.inventory.ToString();
            m_shopCardUIContainer.gameObject.SetActive(true);
            m_bgImage.color = new Color(0, 0, 0, 80f / 255f);
            m_frameImage.color = new Color(48f / 255f, 53f / 255f, 106f / 255f, 1f);
        }
        else if (shopItem.status == ShopItem.ItemStatus.Selected)
        {
            m_checkerBgObj.SetActive(true);
            m_checkerObj.SetActive(true);
            m_lockObj.SetActive(false);
            m_textInventory.gameObject.SetActive(true);
            m_textInventory.text = "x " + shopItem.inventory.ToString();
            m_shopCardUIContainer.gameObject.SetActive(true);
            m_bgImage.color = new Color(0, 0, 0, 80f / 255f);
            m_frameImage.color = new Color(48f / 255f, 53f / 255f, 106f / 255f, 1f);
        }
        else if (shopItem.status == ShopItem.ItemStatus.Locked)
        {
            m_checkerBgObj.SetActive(false);
            m_checkerObj.SetActive(false);
            m_lockObj.SetActive(true);
            m_textInventory.gameObject.SetActive(false);
            m_shopCardUIContainer.gameObject.SetActive(false);
            m_bgImage.color = new Color(13f / 255f, 40f / 255f, 73f / 255f);
            m_frameImage.color = new Color(79f / 255f, 103f / 255f, 108f / 255f, 1f);
        }

        // Grade 1 forces the checker on after the status branches, even for a Locked item, which
        // otherwise hides it.
        if(shopItem.grade == 1)
        {
            m_checkerBgObj.SetActive(true);
            m_checkerObj.SetActive(true);
        }

        int[] cardNums = new int[] { 11, 12, 13, 1 };
        ConstData.eCardSuit[] cardSuits = new ConstData.eCardSuit[] { ConstData.eCardSuit.Heart, ConstData.eCardSuit.Spade, ConstData.eCardSuit.Diamond, ConstData.eCardSuit.Club };
        int i = 0;
        // Indexes m_shopCardFaces from 0 to 3, so the array needs at least four entries.
        while (i != 4)
        {
            ShopCardFace shopCardFace = m_shopCardFaces[i];
            // Locked items show every face's back.
            shopCardFace.showBack = shopItem.status == ShopItem.ItemStatus.Locked;

            CardInfo info = new CardInfo();
            // Card numbers 11, 12, 13 and 1 are paired by position with Heart, Spade, Diamond and
            // Club.
            info.cardNum = cardNums[i];
            info.cardSuit = cardSuits[i];
            info.cardGrade = shopItem.grade;
            info.isLarge = PlayerStorageMgr.S.isLargerTextCard;
            shopCardFace.cardInfo = info;
            shopCardFace.Reload();

            ++i;
        }
    }

    protected void OnClick(int index)
    {
        // Index 0 sends no message, so a click on that item does nothing.
        if (index == 0)
        {
            return;
        }
        Ixberex.TSingleton<Ixberex.EventSystem>.S.Send(eUICommonMessage.ClickShopCardFaceItem, index);
    }

    public Vector3 GetInventoryTextPosition()
    {
        return m_textInventory.transform.position;
    }
}
