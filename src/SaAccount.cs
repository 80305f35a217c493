/// <summary>
/// A player account: uid is the platform's id with the platform's prefix ("fb:123"), as
/// SaAccountFB.FormatUid makes it.
/// </summary>
public class SaAccount
{
    private const char kUidSeparator = ':';

    public string uid;
    public string name;
    public string picture;

    /// <summary>
    /// The id on the platform itself: uid without its prefix.
    /// </summary>
    public string PlatformUid
    {
        get
        {
            if (uid == null)
            {
                return null;
            }
            int nIndex = uid.IndexOf(kUidSeparator);
            return nIndex < 0 ? uid : uid.Substring(nIndex + 1);
        }
    }
}
