using System;

/// <summary>
/// One card to draw: rank 1..13, suit, art grade and the large-text option. Two infos are equal
/// when suit and rank are.
/// </summary>
[Serializable]
public class CardInfo
{
    public int cardNum;
    public ConstData.eCardSuit cardSuit;
    public int cardGrade;
    public bool isLarge;

    public CardInfo()
    {
    }

    public CardInfo(CardInfo other)
    {
        cardNum = other.cardNum;
        cardSuit = other.cardSuit;
        cardGrade = other.cardGrade;
        isLarge = other.isLarge;
    }

    /// <summary>
    /// 1..52, the inverse of CardHelper.Num2CardInfo: each suit is one run of 13.
    /// </summary>
    public int CardId
    {
        get { return ((int)cardSuit - 1) * 13 + cardNum; }
    }

    public override bool Equals(object obj)
    {
        CardInfo other = obj as CardInfo;
        return other != null && other.cardSuit == cardSuit && other.cardNum == cardNum;
    }

    public override int GetHashCode()
    {
        return CardId;
    }
}
