/// <summary>
/// Where a card is: tableau, stock, waste (Trans) or foundation (Dest). None, the default, is a
/// card not placed yet.
/// </summary>
public enum CardStatus
{
    None = 0,
    Table,
    Pile,
    Trans,
    Dest,
}
