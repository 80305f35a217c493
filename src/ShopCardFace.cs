/*
 * Draws one card for shop displays. Reload shows either the selected shop card back with the rank
 * and suit images hidden, or the card front built from cardInfo through CardHelper. Callers set
 * cardInfo or showBack and then call Reload; nothing redraws on its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;


public class ShopCardFace : MonoBehaviour
{
    [SerializeField]
    private Image m_cardFaceImage;
    [SerializeField]
    private Image m_numImage;
    [SerializeField]
    private Image m_suit1Image;
    [SerializeField]
    private Image m_suit2Image;

    /// <summary>
    /// Must be set before Reload whenever showBack is false.
    /// </summary>
    [HideInInspector]
    public CardInfo cardInfo;
    [HideInInspector]
    public bool showBack = false;

    void Start()
    {

    }

    public void Reload()
    {
        if (showBack)
        {
            m_cardFaceImage.sprite = DataManager.S.GetSelectedShopCardBack().itemResourceSprite;
            m_numImage.gameObject.SetActive(false);
            m_suit1Image.gameObject.SetActive(false);
            m_suit2Image.gameObject.SetActive(false);
        }
        else
        {
            m_cardFaceImage.sprite = CardHelper.GetCardFrontBGSprite(cardInfo);
            m_numImage.gameObject.SetActive(true);
            m_suit1Image.gameObject.SetActive(true);
            m_suit2Image.gameObject.SetActive(true);

            m_numImage.sprite = CardHelper.GetCardNumberSprite(cardInfo);
            m_numImage.color = CardHelper.GetCardNumColor(cardInfo);

            m_suit1Image.sprite = CardHelper.GetCardSuitSprite(cardInfo, false);
            // The bool argument picks which of CardHelper's two suit sprites each image gets.
            m_suit2Image.sprite = CardHelper.GetCardSuitSprite(cardInfo, true);
        }
    }
}
