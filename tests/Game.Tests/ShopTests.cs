/*
 * Drives the game through its menu, shop, bag, coin shop, lucky spin, star chest, fly box,
 * Messenger invite and gift panel the way a player would, then checks both what the screen shows
 * and what is saved in PlayerStorageMgr, DataManager and PlayerPrefs. Each test opens a first
 * TestGame, then uses Menu to reach the main menu with a chosen coin count, win count and
 * saved-data setup. It presses buttons by path, waits, and reads game.Show() or Shows() for the
 * visible state. Coin amounts are checked against Coins(), so each step's price or reward shows as
 * the change from a known start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using com.cocos2d.fendetec.template;
using UnityEngine;
using Xunit;
using static TestScreen;

/// <summary>
/// The shop, the bag and the coin screens, used from the start as a player does, and the rules
/// they rest on.
/// </summary>
public class ShopTests
{
    /// <summary>
    /// Switch names passed to every TestGame started here, including the restarted game in the
    /// lucky spin test.
    /// </summary>
    private const string SWITCHES = "CheatWin,CheatBag";
    /// <summary>
    /// Product id of the first coin pack; the lucky purchase answer below is built around it.
    /// </summary>
    private const string PACK1 = "solitairedaily.coins1";

    #region Helpers

    /// <summary>
    /// The menu (TestScreen.Menu) of a player who has won nWins games and finished the guide, with
    /// nCoins coins; setup changes the saved data before the start.
    /// </summary>
    private static TestGame Menu(TestGame first, int nCoins, int nWins = 1, Action setup = null)
    {
        // The saved data is set before the menu appears. The win count and guide step put the
        // player past the guide, and setup runs last, so it can change anything set above it.
        TestGame game = TestScreen.Menu(first, SWITCHES, () =>
        {
            PlayerStorageMgr.S.totalWinCount = nWins;
            PlayerStorageMgr.S.guideStep = (int)ConstData.eGuideStep.GainStarChest;
            PlayerStorageMgr.S.coin = nCoins;
            if (setup != null)
            {
                setup();
            }
        });
        // Gives the menu a second to settle before the test reads it.
        game.Run("wait 1");
        return game;
    }

    /// <summary>
    /// Writes the same grade for card ids 1 to 52 straight into PlayerPrefs, so the table draws
    /// every card at that grade.
    /// </summary>
    private static void AllCardsAtGrade(int nGrade)
    {
        for (int nCardId = 1; nCardId <= 52; nCardId++)
        {
            PlayerPrefs.SetInt(PlayerStorageMgr.keyCardGrade_ + nCardId, nGrade);
        }
    }

    private static int Coins()
    {
        return DataManager.S.CoinNum;
    }

    /// <summary>
    /// The sprites of the cards on the table, one a card.
    /// </summary>
    private static List<string> CardSprites(TestGame game)
    {
        // Each card's sprite name, in the order Cards reads them from the screen text.
        return Cards(game.Show()).Select(c => c.sprite).ToList();
    }

    /// <summary>
    /// Long waits a second a frame.
    /// </summary>
    private static void Step(TestGame game, int nSeconds)
    {
        // Each EngineLoop.Step(1f) moves game time on by one second. A 61-second call makes 61
        // such steps before the short wait that lets the screen update.
        for (int i = 0; i < nSeconds; i++)
        {
            EngineLoop.Step(1f);
        }
        game.Run("wait 0.1");
    }

    #endregion

    #region Shop

    [Fact]
    public void ShopUpgradeTakesCoinsRaisesOneCardShowsItAndSelectingTheGradeTogglesIt()
    {
        using (TestGame first = new TestGame(null, SWITCHES))
        using (TestGame game = Menu(first, 100))
        {
            Assert.True(Shows(game, "m_imageShopRedHint"));
            // The first upgrade costs 20 coins: 100 becomes 80, as the next line checks.
            game.Run("click m_buttonShop", "wait 1", "click CardFaceCell/m_buttonBuy", "wait 0.5");
            Assert.Equal(80, Coins());
            // The new-card dialog shows the preview for grade 2, the grade the upgrade has just
            // reached.
            Assert.True(Shows(game, "cardFaceNewCommingPrefab"));
            Assert.Contains("m_imagePreview image=preview2", game.Show());

            // The new card has appeared: the dialog closes and the grade just reached is chosen.
            game.Run("wait 3");
            Assert.False(Shows(game, "cardFaceNewCommingPrefab"));
            List<ShopItem> faces = DataManager.S.GetAllShopCardFaces();
            // Index 1 is the card face raised by this first upgrade. Its inventory of 1 matches
            // the "x 1" text on screen.
            Assert.Equal(1, ((ShopItemCardFace)faces[1]).inventory);
            Assert.Equal(ShopItem.ItemStatus.Selected, faces[1].status);
            Assert.Contains("text=\"x 1\"", game.Show());
            Assert.Equal(2, PlayerPrefs.GetInt(PlayerStorageMgr.keySelectedCardGrade));

            // Clicking the group that is already chosen drops the selected grade to 0, and
            // clicking it again brings back 2. The choice toggles and is not a one-way switch.
            game.Run("click CardFaceGroup:1/m_mainButton");
            Assert.Equal(ShopItem.ItemStatus.Normal, DataManager.S.GetAllShopCardFaces()[1].status);
            Assert.Equal(0, PlayerPrefs.GetInt(PlayerStorageMgr.keySelectedCardGrade));
            game.Run("click CardFaceGroup:1/m_mainButton");
            Assert.Equal(2, PlayerPrefs.GetInt(PlayerStorageMgr.keySelectedCardGrade));
        }
    }

    [Fact]
    public void ShopUpgradeShortOfCoinsOpensTheCoinShopAndPastTheTopSaysAllSupreme()
    {
        using (TestGame first = new TestGame(null, SWITCHES))
        using (TestGame game = Menu(first, 10))
        {
            // With 10 coins the 20-coin upgrade cannot be paid, so the coin shop opens instead and
            // no coins or grades change.
            game.Run("click m_buttonShop", "wait 1", "click CardFaceCell/m_buttonBuy", "wait 0.5");
            Assert.True(Shows(game, "CoinShopDialog"));
            Assert.Equal(10, Coins());
            Assert.Equal(1, DataManager.S.GetMaxCardGroupGrade());
            game.Run("click CoinShopDialog/m_buttonClose", "wait 0.5");

            // Raises random cards until UpgradeARandomCard returns 0, which this test takes to
            // mean nothing is left to raise. After that the buy button gives the supreme-grade
            // message and does not open the coin shop.
            while (DataManager.S.UpgradeARandomCard() != 0)
            {
            }
            game.Run("click CardFaceCell/m_buttonBuy", "wait 0.5");
            Assert.Contains("supreme grade!", game.Show());
            Assert.False(Shows(game, "CoinShopDialog"));
            Assert.Equal(10, Coins());
        }
    }

    [Fact]
    public void ShopWinAnimationsAreBoughtWithCoinsAndAtLeastOneStaysSelected()
    {
        using (TestGame first = new TestGame(null, SWITCHES))
        using (TestGame game = Menu(first, 100))
        {
            // m_topToggles1 is the win-animation tab. Animation 1 starts out as bought-able
            // (NewAvailable).
            game.Run("click m_buttonShop", "wait 1", "click m_topToggles1", "wait 0.5");
            List<ShopItem> anims = DataManager.S.GetAllShopWinAnimations();
            Assert.Equal(ShopItem.ItemStatus.NewAvailable, anims[1].status);

            game.Run("click WinAnimationCell:1/m_buttonBuy", "wait 0.5");
            // Animation 1 costs 50 coins: 100 becomes 50. Buying it also selects it, makes it the
            // forced win animation and saves it as open.
            Assert.Equal(50, Coins());
            Assert.Equal(ShopItem.ItemStatus.Selected, anims[1].status);
            Assert.Equal(1, PlayerStorageMgr.S.forcedWinAnimation);
            Assert.Equal(1, PlayerPrefs.GetInt(PlayerStorageMgr.keyAnimOpen_ + 1));

            // Two are chosen: one may go; the last one stays.
            game.Run("click WinAnimationCell:0/m_mainButton", "click WinAnimationCell:1/m_mainButton");
            Assert.Equal(ShopItem.ItemStatus.Normal, anims[0].status);
            Assert.Equal(ShopItem.ItemStatus.Selected, anims[1].status);
            Assert.Equal(0, PlayerPrefs.GetInt(PlayerStorageMgr.keyAnimSelect_ + 0));

            // Animation 2 costs more than the 50 coins left, so the coin shop opens and animation
            // 2 stays NewAvailable.
            game.Run("click WinAnimationCell:2/m_buttonBuy", "wait 0.5");
            Assert.True(Shows(game, "CoinShopDialog"));
            Assert.Equal(50, Coins());
            Assert.Equal(ShopItem.ItemStatus.NewAvailable, anims[2].status);
        }
    }

    #endregion

    #region Bag

    [Fact]
    public void BagBackgroundWonAndChosenChangesTheTableAndClearsItsNewMarks()
    {
        using (TestGame first = new TestGame(null, SWITCHES))
        using (TestGame game = Menu(first, 0))
        {
            // Opened from the menu, the bag has no close button. The table still shows the first
            // background, bg_01.
            game.Run("click m_buttonBag", "wait 1");
            Assert.False(Shows(game, "m_closeButton"));
            Assert.Contains("m_RawImageBG image=gamebg/bg_01", game.Show());
            // The bag's test button leaves a background marked NewAvailable, along with the tab
            // and bag red marks checked below.
            game.Run("click BagPanel/m_buttonTest", "wait 0.5");

            // The won background is the first one marked NewAvailable. Its index must be above 0,
            // because index 0 is the background in use.
            int nIndex = DataManager.S.GetAllShopBackgrounds().FindIndex(item => item.status == ShopItem.ItemStatus.NewAvailable);
            Assert.True(nIndex > 0);
            Assert.True(Shows(game, "m_topNewTagObjs0"));
            Assert.True(Shows(game, "m_imageBagRedHint"));

            game.Run("click BackgroundCell:" + nIndex + "/m_mainButton", "wait 0.5");
            // Image names count from 1, so for example index 2 shows gamebg/bg_03. The index is
            // also saved as cardTheme.
            Assert.Contains("m_RawImageBG image=gamebg/bg_0" + (nIndex + 1), game.Show());
            Assert.Equal(nIndex, PlayerStorageMgr.S.cardTheme);
            Assert.Equal(ShopItem.ItemStatus.Normal, DataManager.S.GetAllShopBackgrounds()[0].status);
            // The new marks are compared with DataManager's own has-new answers, so the test holds
            // however many new items remain.
            Assert.Equal(DataManager.S.GetShopBackgroundsHasNew(), Shows(game, "m_topNewTagObjs0"));
            Assert.Equal(DataManager.S.GetBagHasNew(), Shows(game, "m_imageBagRedHint"));
        }
    }

    [Fact]
    public void InGameBagCardBackChangesEveryCardsBackWhileTheGameWaits()
    {
        using (TestGame first = new TestGame(null, SWITCHES))
        using (TestGame game = Menu(first, 0, 1, () => PlayerPrefs.SetInt(PlayerStorageMgr.keyCardBackOpen + 3, 1)))
        {
            game.Run("click m_buttonPlay", "wait 2");
            // Counts the face-down cards showing the default back. The deal is expected to leave
            // at least 21 of them.
            int nBacks = CardSprites(game).Count(s => s == "CardBacks/cardback_01");
            Assert.True(nBacks >= 21);

            game.Run("click m_buttonInGameBag", "wait 0.5", "click m_topToggles1", "wait 0.5");
            // Opening the bag during play pauses the game through the dialog flag until the bag
            // closes.
            Assert.True(GameManager.Instance.IsPausingByDialog);
            Assert.True(Shows(game, "m_topNewTagObjs1"));
            game.Run("click CardBackCell:3/m_mainButton", "wait 0.5");
            List<string> sprites = CardSprites(game);
            // Every back that showed cardback_01 now shows cardback_04, the sprite for cell 3. The
            // count stays the same, so no card is left with the old back.
            Assert.Equal(nBacks, sprites.Count(s => s == "CardBacks/cardback_04"));
            Assert.DoesNotContain("CardBacks/cardback_01", sprites);
            Assert.False(Shows(game, "m_topNewTagObjs1"));

            game.Run("click InGameBagDialog/m_closeButton", "wait 0.5");
            Assert.False(Shows(game, "InGameBagDialog"));
            Assert.False(GameManager.Instance.IsPausingByDialog);
        }
    }

    [Fact]
    public void InGameBagCardFaceGradeRedrawsTheCardsAndWinAnimationsAreBought()
    {
        using (TestGame first = new TestGame(null, SWITCHES))
        using (TestGame game = Menu(first, 100, 1, () => AllCardsAtGrade(3)))
        {
            game.Run("click m_buttonPlay", "wait 2");
            Assert.Contains("front3", CardSprites(game));
            game.Run("click m_buttonInGameBag", "wait 0.5", "click m_topToggles2", "wait 0.5");
            // In the in-game bag, tab 2 lists card faces. Clicking grade group 1 redraws the open
            // cards as front2, and a second click goes back to front3.
            game.Run("click CardFaceGroup:1/m_mainButton", "wait 0.5");
            List<string> sprites = CardSprites(game);
            Assert.Contains("front2", sprites);
            Assert.DoesNotContain("front3", sprites);
            game.Run("click CardFaceGroup:1/m_mainButton", "wait 0.5");
            Assert.Contains("front3", CardSprites(game));

            // Win animation 2 costs 80 coins: 100 becomes 20, and it becomes selected and forced.
            // Animation 3 then cannot be paid from 20, so the coin shop opens.
            game.Run("click m_topToggles3", "wait 0.5", "click WinAnimationCell:2/m_buttonBuy", "wait 0.5");
            Assert.Equal(20, Coins());
            Assert.Equal(ShopItem.ItemStatus.Selected, DataManager.S.GetAllShopWinAnimations()[2].status);
            Assert.Equal(2, PlayerStorageMgr.S.forcedWinAnimation);
            game.Run("click WinAnimationCell:3/m_buttonBuy", "wait 0.5");
            Assert.True(Shows(game, "CoinShopDialog"));
        }
    }

    #endregion

    #region Coin shop

    [Fact]
    public void CoinShopVideoGivesCoinsAndItsSpinButtonOpensTheWheel()
    {
        using (TestGame first = new TestGame(null, SWITCHES))
        using (TestGame game = Menu(first, 5))
        {
            // A watched video adds 100 coins (5 becomes 105). It also closes the coin shop and
            // counts once toward the WatchVideo daily task.
            game.Run("click m_buttonCoinShop0", "wait 0.5", "click CoinShopDialog/m_buttonWatchVideo", "wait 1");
            Assert.Equal(105, Coins());
            Assert.False(Shows(game, "CoinShopDialog"));
            Assert.Equal(1, DataManager.S.GetTaskFinishCountByType(ConstData.eDailyTaskType.WatchVideo));

            // The daily task dialog shown after the video must be closed first. The spin button
            // then swaps the coin shop for the lucky spin panel.
            game.Run("click DailyTaskDialog/m_buttonClose", "click m_buttonCoinShop0", "wait 0.5", "click CoinShopDialog/m_buttonLuckySpin", "wait 1");
            Assert.False(Shows(game, "CoinShopDialog"));
            Assert.True(Shows(game, "LuckySpinPanel"));
        }
    }

    [Fact]
    public void CoinPacksAnsweredUnpaidAddNoCoinsAndLeaveNothingPending()
    {
        using (TestGame first = new TestGame(null, SWITCHES))
        using (TestGame game = Menu(first, 5))
        {
            // Both packs are tapped, and the 2-second wait lets their purchases come back unpaid:
            // coins stay at 5 and the coin shop stays open.
            game.Run("click m_buttonCoinShop0", "wait 0.5", "click CoinShopDialog/m_buttonBuyCoin199", "wait 0.5", "click CoinShopDialog/m_buttonBuyCoin999", "wait 2");
            Assert.Equal(5, Coins());
            Assert.True(Shows(game, "CoinShopDialog"));

            // Nothing waits for payment any more: a late answer for pack 1 brings nothing.
            UnityPlayer.UnitySendMessage("UnityMessenger", "OnIabPurchaseFinished", "{\"purchase\":{\"productId\":\"" + PACK1 + "\",\"purchaseTime\":1},\"error\":null}");
            game.Run("wait 2");
            Assert.Equal(5, Coins());
        }
    }

    #endregion

    #region Lucky spin

    [Fact]
    public void LuckySpinStopsOnThePrizeItGivesAndTheLastSpinOfTheDayHidesIt()
    {
        // Coin prizes by wheel slot; slot n sits at n times 72 degrees.
        int[] prizes = { 50, 75, 100, 150, 200 };
        using (TestGame first = new TestGame(null, SWITCHES))
        using (TestGame game = Menu(first, 0, 1, () => PlayerStorageMgr.S.todayLuckySpinCount = 2))
        {
            Assert.Contains("m_textLuckySpinRemainTimes text=\"1\"", game.Show());
            game.Run("click m_buttonLuckySpin", "wait 1");
            Assert.Contains("m_remainTimesText text=\"(1/3)\"", game.Show());
            // The first click starts the wheel and the second, after 2 seconds, asks it to stop.
            // Seven one-second steps let it come to rest on "Claim".
            game.Run("click LuckySpinPanel/m_mainButton", "wait 2", "click LuckySpinPanel/m_mainButton");
            Step(game, 7);
            Assert.Contains("m_buttonText text=\"Claim\"", game.Show());
            Transform wheel = UnityEngine.Object.FindObjectOfType<LuckySpinPanel>().transform.Find("m_wheelObject");
            // Turns the wheel's resting angle into a slot. For example, z = 144 gives 144 / 72 =
            // 2, so slot 2 pays 100. A full turn of 360 rounds to 5, and the % 5 makes it slot 0.
            int nSlot = Mathf.RoundToInt(wheel.localRotation.eulerAngles.z / 72f) % 5;
            UnityEngine.UI.Image lamp = wheel.parent.Find("m_allLampImages0").GetComponent<UnityEngine.UI.Image>();

            game.Run("click LuckySpinPanel/m_mainButton", "wait 3");
            Assert.Equal(prizes[nSlot], Coins());
            Assert.False(Shows(game, "LuckySpinPanel"));
            // The lamps stop with the panel.
            lamp.sprite = null;
            game.Run("wait 1");
            Assert.Null(lamp.sprite);
            // This was the third spin of the day, so the menu button is hidden and IsLuckySpinOn
            // reports false.
            Assert.Equal(3, PlayerStorageMgr.S.todayLuckySpinCount);
            Assert.False(Shows(game, "m_buttonLuckySpin"));
            Assert.False(LuckySpinPanel.IsLuckySpinOn());

            // The next day the spins are there again.
            PlayerPrefs.SetString(PlayerStorageMgr.DAILY_TASK_DATE, DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
            using (TestGame next = game.Restart(SWITCHES))
            {
                next.Run("wait 2");
                Assert.Contains("m_textLuckySpinRemainTimes text=\"3\"", next.Show());
                Assert.True(Shows(next, "m_buttonLuckySpin"));
            }
        }
    }

    #endregion

    #region Star chest, fly box, Messenger, gift

    [Fact]
    public void StarChestOpensOnceEnoughStarsAreGatheredAndGivesCoinsAndABackground()
    {
        using (TestGame first = new TestGame(null, SWITCHES))
        using (TestGame game = Menu(first, 0, 1, () => PlayerStorageMgr.S.starCount = 3))
        {
            game.Run("click m_buttonStarBox", "wait 0.5");
            Assert.True(Shows(game, "StarBoxRewardPanel"));
            // The claim button is hidden at first; it shows after the 2.5-second wait below.
            Assert.False(Shows(game, "m_buttonClaim"));
            Assert.Equal(0, PlayerStorageMgr.S.starCount);
            Assert.Contains("m_textRewardName2 text=\"Background\"", game.Show());
            ShopItem won = DataManager.S.GetAllShopBackgrounds().Find(item => item.status == ShopItem.ItemStatus.NewAvailable);
            Assert.NotNull(won);
            Assert.Contains("m_imageRewardIcon2 image=bgThumb" + won.index, game.Show());
            // Adds up the "+n" values of reward rows 0 and 1. The total is expected to fall
            // between 10 and 19 and becomes the coin count after claiming.
            MatchCollection coins = Regex.Matches(game.Show(), "m_textRewardValue[01] text=\"\\+(\\d+)\"");
            int nCoins = coins.Sum(m => int.Parse(m.Groups[1].Value));
            Assert.InRange(nCoins, 10, 19);

            game.Run("wait 2.5", "click m_buttonClaim", "wait 2");
            Assert.False(Shows(game, "StarBoxRewardPanel"));
            Assert.Equal(nCoins, Coins());
            Assert.Contains("m_textStarCount text=\"0/5\"", game.Show());
            // The background won from the chest is new in the bag, so the bag's red mark shows.
            Assert.True(Shows(game, "m_imageBagRedHint"));
        }
    }

    [Fact]
    public void FlyBoxAppearsInPlayAndItsVideoMultipliesTheBaseCoins()
    {
        using (TestGame first = new TestGame(null, SWITCHES))
        using (TestGame game = Menu(first, 0, 2))
        {
            game.Run("click m_buttonPlay", "wait 1");
            Assert.False(Shows(game, "UIFlyBox"));
            Step(game, 61);
            game.Run("click UIFlyBox/m_mainButton", "wait 0.5");
            Assert.Contains("m_rewardText text=\"#coin# +10\"", game.Show());
            // The base reward is 10 coins and a video multiplies it by 15, giving the 150 shown
            // after the video button.
            Assert.Contains("m_videoMultipleText text=\"x15\"", game.Show());
            Assert.True(GameManager.Instance.IsPausingByDialog);

            game.Run("click FlyBoxRewardDialog/m_videoButton", "wait 0.5");
            Assert.Contains("m_rewardText text=\"#coin# +150\"", game.Show());
            // The video only raises the offer. Coins arrive on claim, going from 0 to 150.
            Assert.Equal(0, Coins());
            game.Run("click FlyBoxRewardDialog/m_claimButton", "wait 0.5");
            Assert.Equal(150, Coins());
            Assert.False(Shows(game, "FlyBoxRewardDialog"));
            Assert.False(GameManager.Instance.IsPausingByDialog);

            // It flies again after its interval; closing its dialog takes the base coins.
            Step(game, 181);
            game.Run("click UIFlyBox/m_mainButton", "wait 0.5", "click FlyBoxRewardDialog/m_closeButton", "wait 0.5");
            Assert.Equal(160, Coins());
        }
    }

    [Fact]
    public void MessengerInviteShareGivesCoinsOnceADay()
    {
        using (TestGame first = new TestGame(null, SWITCHES))
        using (TestGame game = Menu(first, 0, 4))
        {
            // Sharing pays 50 coins and closes the dialog. It also hides the menu button and saves
            // today's date as "yyyy-MM-dd", which is how once a day is kept.
            game.Run("click m_buttonFBMessenger", "wait 0.5", "click FBMessengerInviteDialog/m_shareButton", "wait 1");
            Assert.Equal(50, Coins());
            Assert.False(Shows(game, "FBMessengerInviteDialog"));
            Assert.False(Shows(game, "m_buttonFBMessenger"));
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), PlayerStorageMgr.S.lastMessengerShareDay);
            Assert.Equal(1, PlayerStorageMgr.S.showMessengerSharePanelCount);
        }
    }

    [Fact]
    public void GiftPanelGivesItsCoinsThenDoneClosesIt()
    {
        using (TestGame first = new TestGame(null, SWITCHES))
        using (TestGame game = Menu(first, 0))
        {
            game.Run("click m_buttonPlay", "wait 1");
            // The gift panel is opened straight through UIMgr and not through a button.
            UIMgr.Current.OpenUIPanel(Ixberex.eUIClassName.GiftPanel);
            game.Run("wait 1.5");
            Assert.True(Shows(game, "gift"));
            // The done button is still hidden 1.5 seconds after opening. One more second later the
            // coins have been paid, one of 10, 15, 20, 25 or 30.
            Assert.False(Shows(game, "doneButtonGO"));
            game.Run("wait 1");
            Assert.Contains(Coins(), new int[] { 10, 15, 20, 25, 30 });
            game.Run("click doneButtonGO", "wait 0.5");
            Assert.False(Shows(game, "GiftPanel"));

            // The gift menu item's open button closes it and saves a gift time string, which the
            // test requires to be non-empty.
            UIMgr.Current.OpenUIPanel(Ixberex.eUIClassName.GiftMenuItem);
            game.Run("wait 0.5", "click GiftMenuItem/m_buttonOpenGift", "wait 0.5");
            Assert.False(Shows(game, "GiftMenuItem"));
            Assert.NotEqual(string.Empty, PlayerPrefs.GetString(PlayerStorageMgr.keyGiftTime));
        }
    }

    #endregion
}
