/// <summary>
/// The last banner request given to DDJni.ShowAD. A struct, so a copy keeps the state to restore
/// later.
/// </summary>
public struct DDBannerData
{
    public bool visible;
    public bool top;
    public string token;
    public int tracker;
}
