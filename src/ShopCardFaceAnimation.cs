/*
 * Sets up a card reveal. Start builds a ShopCardFace for cardNo at that card's maximum grade
 * inside the face container, puts the selected card-back sprite on the back object and shows
 * previewSprite. Callers must set cardNo, previewSprite and cardAppearCallBack before Start runs.
 */
using UnityEngine;
using System;
using Ixberex;
using UnityEngine.UI;
using DG.Tweening;

public class ShopCardFaceAnimation : MonoBehaviour
{
    [HideInInspector]
    public Sprite previewSprite = null;

    [SerializeField]
    private GameObject m_cardBackObj;
    [SerializeField]
    private GameObject m_cardFaceContainerObj;
    [SerializeField]
    private GameObject m_realShopCardPrefab;
    [SerializeField]
    private Image m_imagePreview;

    [HideInInspector]
    public int cardNo = 0;

    [HideInInspector]
    public Action cardAppearCallBack;

    private void Start()
    {
        // Hides the container's own image so that only the created card is drawn.
        m_cardFaceContainerObj.GetComponent<Image>().enabled = false;

        GameObject cardObj = Instantiate(m_realShopCardPrefab);
        CardInfo cardInfo = CardHelper.Num2CardInfo(cardNo);
        // Replaces the grade from Num2CardInfo with the card's maximum grade from DataManager.
        cardInfo.cardGrade = DataManager.S.GetCardMaxGrade(cardInfo.cardNum, cardInfo.cardSuit);

        cardObj.transform.SetParent(m_cardFaceContainerObj.transform, false);
        cardObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        cardObj.GetComponent<ShopCardFace>().cardInfo = cardInfo;
        cardObj.GetComponent<ShopCardFace>().Reload();

        m_cardBackObj.GetComponent<Image>().sprite = DataManager.S.GetSelectedShopCardBack().itemResourceSprite;
        m_imagePreview.sprite = previewSprite;
    }

    /// <summary>
    /// Runs cardAppearCallBack and then clears it, so a second call does nothing.
    /// </summary>
    private void OnCardAppear()
    {
        if (cardAppearCallBack != null)
        {
            cardAppearCallBack.Invoke();
            cardAppearCallBack = null;
        }
    }
}
