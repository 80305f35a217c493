using System;
using System.Collections.Generic;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The card-face page of the shop and the bag: one ShopCardFaceGroup for each grade, and the button
/// that buys the upgrade of a random card at the price shown. A tap on that button sends
/// BuyShopCardFaceItem with this cell; the panel then has it show the upgraded card.
/// </summary>
public class ShopItemCardFaceCell : MonoBehaviour
{
    [SerializeField]
    private Button m_buttonBuy;
    [SerializeField]
    private Text m_textPrice;
    [SerializeField]
    private Transform m_groupContainer;
    [SerializeField]
    private GameObject m_cardFaceGroupPrefab;

    [HideInInspector]
    public bool bInDialog;

    void Awake()
    {
        m_buttonBuy.onClick.AddListener(OnClickBuy);
    }

    void Start()
    {
        // The panels rebuild this cell after every change, so it is drawn once here.
        List<ShopItem> cardFaces = TMonoSingleton<DataManager>.S.GetAllShopCardFaces();
        for (int i = 0; i != cardFaces.Count; ++i)
        {
            GameObject groupObj = Instantiate(m_cardFaceGroupPrefab);
            groupObj.transform.SetParent(m_groupContainer, false);
            ShopCardFaceGroup group = groupObj.GetComponent<ShopCardFaceGroup>();
            group.shopItem = cardFaces[i] as ShopItemCardFace;
            group.bInDialog = bInDialog;
            group.Reload();
        }

        // 0 means every card is at the top grade: nothing left to buy.
        int nNeed = TMonoSingleton<DataManager>.S.GetBuyCardFrontNeedCoin();
        m_textPrice.gameObject.SetActive(nNeed != 0);
        m_textPrice.text = nNeed.ToString();

        TSingleton<GuideMgr>.S.ProcessGuideStep(ConstData.eGuideStep.BuyOneCard, m_buttonBuy, true, 180, 0.5f);
    }

    /// <summary>
    /// Shows the card just upgraded in the new-card dialog; onDone runs once the card has appeared,
    /// and the dialog closes a moment later.
    /// </summary>
    public void DoNewCardAnimation(int cardIndex, Action onDone)
    {
        GameObject dialog = UIMgr.Current.OpenUIDialog(eUIClassName.CardFaceNewCardCommingDialog, (GameObject newCardDialog) =>
        {
            ShopCardFaceAnimation animation = newCardDialog.GetComponentInChildren<ShopCardFaceAnimation>();
            CardInfo cardInfo = CardHelper.Num2CardInfo(cardIndex);
            animation.cardNo = cardIndex;
            animation.previewSprite = TMonoSingleton<ResMgr>.S.GetCardFrontUnlockedPreviewSprite(TMonoSingleton<DataManager>.S.GetCardMaxGrade(cardInfo.cardNum, cardInfo.cardSuit));
            animation.cardAppearCallBack = () =>
            {
                TMonoSingleton<Timer>.S.Post2Scale((int repeatCount) =>
                {
                    UIMgr.Current.CloseUIDialog(eUIClassName.CardFaceNewCardCommingDialog);
                }, 1f, 1);
                if (onDone != null)
                {
                    onDone();
                }
            };
        });

        // Without the dialog the purchase still finishes.
        if (dialog == null && onDone != null)
        {
            onDone();
        }
    }

    private void OnClickBuy()
    {
        TSingleton<EventSystem>.S.Send(eUICommonMessage.BuyShopCardFaceItem, this);
    }
}
