/*
 * Shows a card face that takes no input and does not move, and with ExecuteInEditMode it also
 * updates in edit mode. Assigning CardInfo sets the sprites and the pip layout, and SortingOrder
 * draws the background at n and the marks at n+1. Awake stores the prefab's pip positions that the
 * large-text layout offsets from.
 */
using UnityEngine;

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
        // Every assignment refreshes the whole face, even when the value is unchanged.
        set { mCardInfo = value; RefreshInfo(); }
    }
    private int mSortingOrder;
    // Where the prefab places the pips, which the large-text option offsets from.
    private Vector3 m_vecSuitPos;
    private Vector3 m_vecNumPos;
    public int SortingOrder
    {
        get { return mSortingOrder; }
        // Orders are reapplied only when the value changes.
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
        // Starts from the prefab's background order; the base positions are stored here, so
        // RefreshInfo lays the pips out correctly only after Awake has run.
        mSortingOrder = cardSR.sortingOrder;
        m_vecSuitPos = suitSR1.transform.localPosition;
        m_vecNumPos = numSR.transform.localPosition;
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

		// The large-text option offsets the pips from the prefab's positions, so calling this
		// again leaves them in place.
		if(Ixberex.TSingleton<PlayerStorageMgr>.S.isLargerTextCard) {
			suitSR1.transform.localScale = new Vector3(0.62f, 0.62f, 1);
			suitSR1.transform.localPosition = new Vector3 (
				m_vecSuitPos.x - 0.01f,
				m_vecSuitPos.y - 0.01f,
				m_vecSuitPos.z
			);
			numSR.transform.localPosition = new Vector3 (
				m_vecNumPos.x,
				m_vecNumPos.y - 0.01f,
				m_vecNumPos.z
			);

		} else {
			// With the option off, the default 0.5 pip scale and the stored positions come back,
			// which undoes any earlier large-text layout.
			suitSR1.transform.localScale = new Vector3(0.5f, 0.5f, 1);
			suitSR1.transform.localPosition = m_vecSuitPos;
			numSR.transform.localPosition = m_vecNumPos;
		}
    }

    private void ApplySortingOrder()
    {
        // The marks draw one above the background: an order of 10 gives 10 and 11.
        cardSR.sortingOrder = mSortingOrder;
        numSR.sortingOrder = mSortingOrder + 1;
        suitSR1.sortingOrder = mSortingOrder + 1;
        suitSR2.sortingOrder = mSortingOrder + 1;
    }
}
