/// <summary>
/// The kind of deal: a normal game or the daily challenge.
/// </summary>
public enum DealType
{
    Play,
    Challenge,
}
