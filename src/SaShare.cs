/// <summary>
/// Shares the game in Facebook Messenger; the answer comes back on UnityMessenger.eventPlatformShare.
/// </summary>
public static class SaShare
{
    public static void Share2Messenger()
    {
        DGFacebook.Share2Messenger(
            string.Empty,
            SaConst.shareQuote,
            string.Format(SaConst.promotionDes, SaConst.promotionCoins),
            SaConst.inviteImage,
            SaConst.shareLink);
    }
}
