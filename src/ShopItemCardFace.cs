using System;

/// <summary>
/// One card-face grade in the shop: grade is index + 1, inventory is how many of the 52 cards have
/// reached it. DataManager refreshes both, and the status, each time the list is asked for.
/// </summary>
public class ShopItemCardFace : ShopItem
{
    public int grade;
    public int inventory;

    public ShopItemCardFace(int nIndex, Action<ShopItem> onStatusChanged)
        : base(ItemType.CardFace, nIndex, onStatusChanged)
    {
        grade = nIndex + 1;
    }
}
