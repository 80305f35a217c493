namespace Ixberex
{
    /// <summary>
    /// UI messages on the EventSystem bus. Values start at 2000 so they never meet the other
    /// message enums' values.
    /// </summary>
    public enum eUICommonMessage
    {
        BuyShopCardFaceItem = 2000,
        BuyShopWinAnimationItem,
        ClickShopBackgroundItem,
        ClickShopCardBackItem,
        ClickShopCardFaceItem,
        ClickShopWinAnimationItem,
        CloseGift,
        ClosePanel,
        EnterPanelOver,
        ExitPanelOver,
        FlyBoxDidClaimReward,
        OpenGift,
        OpenPanel,
        PlayAddCoinAction,
        RefreshBagNew,
        RefreshCoins,
        RefreshDailyProcess,
        RefreshFBMessengerIcon,
        RefreshName,
        RefreshStarCount,
        RefreshWatchVideoCD,
    }
}
