namespace Ixberex
{
    /// <summary>
    /// The screens UIMgr knows, in its registration order. A panel's name is also the I2 term of
    /// its title.
    /// </summary>
    public enum eUIClassName
    {
        BlockPanel,
        BottomPanel,
        TopPanel,
        NameDialog,
        DailySignDialog,
        DailySignDialogL,
        DailyTaskDialog,
        DailyTaskRewardDialog,
        SettingPanel,
        DailyChallengeDateDialog,
        RateDialog,
        PausePanel,
        GiftMenuItem,
        GiftPanel,
        MedalRoomDailog,
        BackDialog,
        BestScoreDialog,
        LevelUpDialog,
        AddExpDialog,
        CommonDialog,
        NotifySetDialog,
        DailyChallengePanel,
        DailyChallengeSuccessDialog,
        DailyChallengeDialog,
        TrophyPanel,
        BagPanel,
        ShopPanel,
        StarFlyToBoxDialog,
        StarNotEnoughDialog,
        StarBoxRewardPanel,
        ResultDialog,
        ResultRewardDialog,
        GuideDialog,
        CoinShopDialog,
        StatisticsDialog,
        GameRuleDialog,
        ScoreRuleDialog,
        LuckySpinPanel,
        FlyBoxRewardDialog,
        FBMessengerInviteDialog,
        InGameSettingDialog,
        InGameBagDialog,
        MagicWandDialog,
        CardFaceNewCardCommingDialog,
        TestDialog,

        // The sign-in variant that UIMgr registers as DailySignDialogL.
        DailySignPreviewDialog = DailySignDialogL,
    }
}
