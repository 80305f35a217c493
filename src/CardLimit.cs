using UnityEngine;

/// <summary>
/// Display-only card that also runs in the editor, so its draw order shows without entering Play
/// mode.
/// </summary>
[ExecuteInEditMode]
public class CardLimit : MonoBehaviour
{
    public SpriteRenderer cardSR;
    public SpriteRenderer numSR;
    public SpriteRenderer suitSR1;
    public SpriteRenderer suitSR2;
    //--------------------------------------------CARD INFO--------------------------------------------
    private CardInfo mCardInfo;
    public CardInfo CardInfo
    {
        get { return mCardInfo; }
        // Setting the info immediately refreshes the sprites and the name.
        set { mCardInfo = value; RefreshInfo(); }
    }
    private int mSortingOrder;
    public int SortingOrder
    {
        get { return mSortingOrder; }
        set
        {
            if (mSortingOrder != value)
            {
                mSortingOrder = value;
                ApplySortingOrder();
            }
        }
    }

    void Awake()
    {
        // Starts from the serialized background order, so the setter skips an unchanged value.
        mSortingOrder = cardSR.sortingOrder;
    }

    void Start()
    {
        ApplySortingOrder();
    }

    private void RefreshInfo()
    {
        var info = CardInfo;
        name = string.Format("{0}_{1}", info.cardSuit, info.cardNum);
        cardSR.sprite = CardHelper.GetCardFrontBGSprite(info);
        numSR.sprite = CardHelper.GetCardNumberSprite(info);
        numSR.color = CardHelper.GetCardNumColor(info);
        suitSR1.sprite = CardHelper.GetCardSuitSprite(info, false);
        suitSR2.sprite = CardHelper.GetCardSuitSprite(info, true);

		// The large-text option adjusts the offsets relative to the current position, so calling
		// this again moves the sprites further.
		if(Ixberex.TSingleton<PlayerStorageMgr>.S.isLargerTextCard) {
			suitSR1.transform.localScale = new Vector3(0.62f, 0.62f, 1);
			suitSR1.transform.localPosition = new Vector3 (
				suitSR1.transform.localPosition.x - 0.01f,
				suitSR1.transform.localPosition.y - 0.01f,
				suitSR1.transform.localPosition.z
			);
			numSR.transform.localPosition = new Vector3 (
				numSR.transform.localPosition.x,
				numSR.transform.localPosition.y - 0.01f,
				numSR.transform.localPosition.z
			);

		} else {
			suitSR1.transform.localScale = new Vector3(0.5f, 0.5f, 1);
		}
    }

    private void ApplySortingOrder()
    {
        cardSR.sortingOrder = mSortingOrder;
        // The pips draw one order above the background.
        numSR.sortingOrder = mSortingOrder + 1;
        suitSR1.sortingOrder = mSortingOrder + 1;
        suitSR2.sortingOrder = mSortingOrder + 1;
    }
}
