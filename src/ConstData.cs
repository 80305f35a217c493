/// <summary>
/// The game's shared enums.
/// </summary>
public static class ConstData
{
    /// <summary>
    /// Values 1 to 4 (0 means none): odd suits are red, even suits black, and arrays by suit are
    /// indexed with the value minus 1.
    /// </summary>
    public enum eCardSuit
    {
        Heart = 1,
        Spade = 2,
        Diamond = 3,
        Club = 4,
    }

    public enum eBottomMenuShowType
    {
        None,
        InMenu,
        InGame,
    }

    /// <summary>
    /// The tutorial steps in order; the value is the saved PlayerStorageMgr.guideStep, and
    /// GainStarChest means the guide is done.
    /// </summary>
    public enum eGuideStep
    {
        ResultDoneGuide = 0,
        OpenShop = 1,
        BuyOneCard = 2,
        CloseShop = 3,
        OpenShopAgain = 4,
        BuyOneAnimation = 5,
        CloseShopAgain = 6,
        OpenStarBox = 7,
        OpenBag = 8,
        ChooseDefaultBG = 9,
        CloseBag = 10,
        GainStarChest = 11,
    }

    public enum eGameStatus
    {
        InMenu,
        InGame,
    }

    /// <summary>
    /// A finished task's int value travels with ProcessDailyTaskOver; WatchVideo (3) is the one
    /// finished outside the end of a game.
    /// </summary>
    public enum eDailyTaskType
    {
        Challenge = 1,
        Play = 2,
        WatchVideo = 3,
    }
}
