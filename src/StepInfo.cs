/// <summary>
/// Plain data records: StepInfo for one recorded move, including the table card it turned up;
/// MagicWandInfo for a card and the state to restore.
/// </summary>
public class StepInfo
{
    public Card[] cards;
    public CardStatus status;
    public int column = -1;
    public int score;
    public Card flippedCard;
}

public class MagicWandInfo
{
    public Card card;
    public Card[] restoreCards;
    public int[] restoreOrders;
    public int destIndex = -1;
}
