using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static TestScreen;
using JavaDDJni = com.cocos2d.fendetec.template.DDJni;

/// <summary>
/// The menu screens (issue 12): the top bar, settings, in-game settings, name, trophies, medals,
/// the guide and the small dialogs, used through the host's scene and commands (the add-experience
/// and level-up dialogs are in PlayTests' win).
/// </summary>
public class MenuTests
{
    #region Helpers
    /// <summary>
    /// Runs the test on the menu of a later start (TestScreen.Menu).
    /// </summary>
    private static void InMenu(Action<TestGame> test, string switches = "", Action arrange = null)
    {
        // Both games are disposed when the test returns or throws, the menu game first and then
        // the one it came from.
        using (TestGame first = new TestGame(null, switches))
        using (TestGame game = Menu(first, switches, arrange))
        {
            test(game);
        }
    }
    #endregion

    #region Top bar
    [Fact]
    public void TopBarShowsThePlayerAndItsButtonsOpenTheirScreens()
    {
        InMenu(game =>
        {
            // A new player as the menu shows one: level 1, the default name, no coins and an empty
            // star box of three.
            string top = Part(game, "TopPanel");
            Assert.Contains("m_textLevel text=\"Lv.1\"", top);
            Assert.Contains("m_textName text=\"player\"", top);
            Assert.Contains("m_textCoins0 text=\"0\"", top);
            Assert.Contains("m_textStarCount text=\"0/3\"", top);

            // Panels slide in under the sub bar, titled, and its close takes them away.
            foreach (var (button, panel, title) in new[] { ("m_buttonTrophy", "TrophyPanel", "Trophies"), ("m_buttonSetting", "SettingPanel", "Settings"), ("m_buttonBag", "BagPanel", "Bag"), ("m_buttonLuckySpin", "LuckySpinPanel", "Lucky Spin") })
            {
                game.Run("click " + button, "wait 0.5");
                Assert.NotNull(Part(game, panel));
                Assert.Contains("m_textOpenPanelTitle text=\"" + title + "\"", Part(game, "TopPanel"));
                game.Run("click TopPanel/m_buttonClose", "wait 0.5");
                Assert.Null(Part(game, panel));
            }

            // A second close during the slide closes the panel once.
            game.Run("click m_buttonTrophy", "wait 0.5", "click TopPanel/m_buttonClose", "click TopPanel/m_buttonClose", "wait 0.5");
            Assert.Null(Part(game, "TrophyPanel"));
            // Neither the panel nor a BlockPanel may be left behind, and the engine must have
            // logged no errors from the doubled close.
            Assert.Null(Part(game, "BlockPanel"));
            Assert.Empty(EngineLoop.Errors);
        });
    }

    [Fact]
    public void TopBarVideoGivesCoinsAndCountsDown()
    {
        InMenu(game =>
        {
            // The two-second wait leaves time for the video to finish and the reward to land.
            game.Run("click m_buttonWatchVideo", "wait 2");
            string top = Part(game, "TopPanel");
            // One video gives 100 coins and takes the remaining count to 4, and the stored coin
            // total matches what the bar shows.
            Assert.Contains("m_textCoins0 text=\"100\"", top);
            Assert.Contains("m_textWatchVideoRemainTimes text=\"4\"", top);
            Assert.Equal(100, PlayerStorageMgr.S.coin);
        });
    }

    #endregion

    #region Settings
    [Fact]
    public void SettingsSwitchesAreSavedAndTheNextDealFollowsThem()
    {
        InMenu(game =>
        {
            // All switches are changed in one run, with a single short wait at the end before the
            // panel is read.
            game.Run("click m_buttonSetting", "wait 0.5", "click m_buttonSound", "click m_buttonDraw", "click m_buttonHand",
                "click m_togglesCardSize1", "click m_togglesAnimationSpeed2", "wait 0.2");
            string panel = Part(game, "SettingPanel");
            Assert.Contains("m_togglesCardSize1 [toggle on]", panel);
            Assert.Contains("m_togglesAnimationSpeed2 [toggle on]", panel);
            // Each switch's state is read from the sprite its background shows and which of its on
            // or off children is present.
            Assert.Contains("m_buttonSound [button]\n        buttonBg image=m_spriteOff\n        buttonOff", panel);
            Assert.Contains("m_buttonDraw [button]\n        buttonBg image=m_spriteOn\n        buttonOn", panel);
            Assert.Contains("m_buttonHand [button]\n        buttonBg image=m_spriteOff\n        buttonOff", panel);
            PlayerStorageMgr storage = PlayerStorageMgr.S;
            // Card size toggle 1 is stored as larger text cards, and animation speed toggle 2 as a
            // speed of 2.
            Assert.Equal((false, true, true, true, 2f), (storage.isOpenSound, storage.isDrawThreeCard, storage.isUseLeftHand, storage.isLargerTextCard, storage.animationSpeed));

            // Left hand: the pile goes to the left and the foundations to the right.
            game.Run("click TopPanel/m_buttonClose", "wait 0.5", "click m_buttonPlay", "wait 2");
            int nPile = Pile(game.Show()).x;
            // The pile lies left of the screen's middle, and the first foundation, projected to
            // screen space through the scene camera, lies to its right.
            Assert.True(nPile < SceneBuilder.SCREEN_WIDTH / 2);
            Assert.True(game.scene.camera.WorldToScreenPoint(game.scene.gameManager.destTransforms[0].position).x > nPile);
            // Card number sprites whose names end in L appear once larger text is on.
            Assert.Matches(@"/front/num num\d+L ", game.Show());
        });
    }

    [Fact]
    public void RateShowsFromTheThirdGameAndFiveStarsGoToTheStore()
    {
        InMenu(game =>
        {
            // The rate button is present here only because the arrange step below set the play
            // count to 3.
            game.Run("click m_buttonSetting", "wait 0.5", "click m_buttonShowRate", "wait 0.2");
            string rate = Part(game, "RatePanel");
            // Done is hidden until a star is chosen.
            Assert.DoesNotContain("m_buttonDone", rate);
            // Two clicks in a row, the lower one last, before the panel is read again.
            game.Run("click m_buttonStars4", "click m_buttonStars1", "wait 0.2");
            rate = Part(game, "RatePanel");
            // After them, five star buttons still show in the form the pattern matches, and the
            // panel offers the store, so the choice treated as five stars stands.
            Assert.Equal(5, Regex.Matches(rate, @"m_buttonStars\d \[button\]\n\s+Image\n").Count);
            Assert.Contains("Go to Store", rate);
            game.Run("click RatePanel/m_buttonDone", "wait 0.2");
            Assert.Null(Part(game, "RatePanel"));
            // Done with five stars asked the platform layer to open the rating page.
            Assert.Contains("rate-app", JavaDDJni.OpenedPages);

            // Shown once: the button goes.
            game.Run("click TopPanel/m_buttonClose", "wait 0.5", "click m_buttonSetting", "wait 0.5");
            // After one rating the settings panel no longer offers the rate button.
            Assert.DoesNotContain("m_buttonShowRate", Part(game, "SettingPanel"));
        }, "", () => PlayerStorageMgr.S.totalPlayCount = 3);
    }

    [Fact]
    public void RateHiddenBeforeTheThirdGameAndFewerStarsOnlyThank()
    {
        InMenu(game =>
        {
            game.Run("click m_buttonSetting", "wait 0.5");
            // Without the arrange step the play count is below three and the settings panel has no
            // rate button.
            Assert.DoesNotContain("m_buttonShowRate", Part(game, "SettingPanel"));
            // The rate dialog as the guide's end opens it.
            UIMgr.Current.OpenUIDialog(Ixberex.eUIClassName.RateDialog);
            game.Run("wait 0.2", "click m_buttonStars3", "wait 0.2");
            string rate = Part(game, "RatePanel");
            Assert.Contains("m_textHint text=\"Thanks for your rating!\"", rate);
            Assert.Contains("Text text=\"Done\"", rate);
            game.Run("click RatePanel/m_buttonDone", "wait 0.2");
            // Fewer than five stars only thank the player; no page is opened.
            Assert.Empty(JavaDDJni.OpenedPages);
        });
    }

    [Fact]
    public void StatisticsShowTheSavedFiguresAndResetOnlyAfterTheConfirm()
    {
        // The CheatWin switch shows a button that wins the game at once, giving one recorded win
        // to read back.
        using (TestGame first = new TestGame(null, "CheatWin"))
        {
            first.Run("wait 1", "click m_buttonCheatWin", "wait 1");
            // Restart gives a new start of the game, so the figures checked come from saved state,
            // not memory.
            using (TestGame game = first.Restart())
            {
                game.Run("wait 1", "click m_buttonSetting", "wait 0.5", "click m_buttonStat", "wait 0.2");
                string stats = Part(game, "StatisticsDialog");
                Assert.Contains("win1 text=\"1\"", stats);
                Assert.Contains("play1 text=\"1\"", stats);
                // The score only has to start with a non-zero digit; its exact value is not fixed
                // here.
                Assert.Matches("score1 text=\"[1-9]", stats);
                Assert.Contains("win3 text=\"0\"", stats);

                // The confirm's close keeps them, its done clears them.
                game.Run("click m_buttonResetStatistics", "wait 0.2");
                string confirm = Part(game, "CommonDialog");
                Assert.Contains("m_textContent text=\"Are you sure you want to reset your statistics?\"", confirm);
                Assert.Contains("m_textTitle text=\"Message\"", confirm);
                // The confirm dialog is the shared CommonDialog in its message form, without the
                // coin line it can show.
                Assert.DoesNotContain("m_textCoins", confirm);
                game.Run("click CommonDialog/m_buttonClose", "wait 0.2");
                Assert.Null(Part(game, "CommonDialog"));
                // Closing the confirm keeps the figures as they were.
                Assert.Contains("win1 text=\"1\"", Part(game, "StatisticsDialog"));
                game.Run("click m_buttonResetStatistics", "wait 0.2", "click CommonDialog/m_buttonDone", "wait 0.2");
                stats = Part(game, "StatisticsDialog");
                Assert.Contains("win1 text=\"0\"", stats);
                Assert.Contains("score1 text=\"0\"", stats);
                // Done clears the figures in the dialog and the saved total as well.
                Assert.Equal(0, PlayerPrefs.GetInt("keyTotalPlays_1"));
            }
        }
    }

    [Fact]
    public void RulesScoreRulesAndPrivacyPolicyOpen()
    {
        InMenu(game =>
        {
            game.Run("click m_buttonSetting", "wait 0.5");
            foreach (string dialog in new[] { "GameRuleDialog", "ScoreRuleDialog" })
            {
                // Each shows its banner after half a second, and takes it away.
                game.Run("click " + (dialog == "GameRuleDialog" ? "m_buttonRule" : "m_buttonScoreRule"), "wait 0.6");
                Assert.NotNull(Part(game, dialog));
                Assert.True(JavaDDJni.BbannerShown);
                game.Run("click " + dialog + "/m_buttonClose", "wait 0.2");
                Assert.Null(Part(game, dialog));
                // Closing the dialog hides the banner again.
                Assert.False(JavaDDJni.BbannerShown);
            }
            // No wait is needed: the page request is recorded on the click itself.
            game.Run("click m_buttonPrivacyPolicy");
            Assert.Equal(new[] { "privacy-policy" }, JavaDDJni.OpenedPages);
        });
    }
    #endregion

    #region In game
    [Fact]
    public void InGameSettingsChangeTheBoardAtOnceAndOpenTheBag()
    {
        InMenu(game =>
        {
            game.Run("click m_buttonPlay", "wait 2");
            // The pile's x in the right-hand layout is taken before the settings change, to
            // compare with after.
            int nRightPile = Pile(game.Show()).x;
            game.Run("click m_buttonSettings", "wait 0.2");
            // Opening the in-game settings pauses the game.
            Assert.True(game.scene.gameManager.IsPausingByDialog);
            game.Run("click InGameSettingDialog/m_buttonHand", "click InGameSettingDialog/m_togglesCardSize1", "click InGameSettingDialog/m_buttonSound",
                "click InGameSettingDialog/m_togglesAnimationSpeed0", "wait 1");
            // Unlike the menu settings, the hand switch moves the board of the game in progress,
            // from the right half to the left.
            Assert.True(Pile(game.Show()).x < SceneBuilder.SCREEN_WIDTH / 2 && nRightPile > SceneBuilder.SCREEN_WIDTH / 2);
            Assert.Matches(@"/front/num num\d+L ", game.Show());
            // After the size change no plain number sprite is left: every card took its L form.
            Assert.DoesNotMatch(@"/front/num num\d+ ", game.Show());
            PlayerStorageMgr storage = PlayerStorageMgr.S;
            // Speed toggle 0 is stored as 0.5.
            Assert.Equal((false, true, true, 0.5f), (storage.isOpenSound, storage.isUseLeftHand, storage.isLargerTextCard, storage.animationSpeed));

            game.Run("click InGameSettingDialog/m_buttonBag", "wait 0.2");
            // The bag button replaces the settings dialog with the bag dialog rather than stacking
            // them.
            Assert.Null(Part(game, "InGameSettingDialog"));
            Assert.NotNull(Part(game, "InGameBagDialog"));
            game.Run("click InGameBagDialog/m_closeButton", "wait 0.2");
            // Closing the bag lifts the pause the settings dialog set.
            Assert.False(game.scene.gameManager.IsPausingByDialog);
        });
    }
    #endregion

    #region Name
    [Fact]
    public void NameIsKeptWhenTheServerAcceptsItAndATakenNameShowsTheMessage()
    {
        InMenu(game =>
        {
            game.Run("click m_buttonName", "wait 0.2");
            // OK starts disabled while the field is empty.
            Assert.Contains("m_buttonOK [button off]", Part(game, "NameDialog"));
            game.Run("type m_inputFieldName Alice", "click m_buttonOK");
            // The name is checked by the game server, so the test waits until the dialog closes
            // rather than for a fixed time.
            UntilAnswered(game, () => Part(game, "NameDialog") == null);
            Assert.Null(Part(game, "NameDialog"));
            Assert.Contains("m_textName text=\"Alice\"", Part(game, "TopPanel"));
            Assert.Equal("Alice", PlayerStorageMgr.S.name);

            // Another player's name.
            using (HttpClient client = new HttpClient())
            {
                string body = "{\"name\":\"Bob\",\"device\":\"device-2\"}";
                client.PostAsync(Environment.GetEnvironmentVariable("GAME_SERVER_URL") + SaConst.set_name, new StringContent(body, Encoding.UTF8, "application/json")).Result.Dispose();
            }
            game.Run("click m_buttonSetting", "wait 0.5", "click SettingPanel/m_buttonName", "wait 0.2", "type m_inputFieldName Bob", "click m_buttonOK");
            // This time the wait ends when the error dialog appears.
            UntilAnswered(game, () => Part(game, "CommonDialog") != null);
            Assert.Contains("m_textContent text=\"This nickname is already taken.\"", Part(game, "CommonDialog"));
            Assert.NotNull(Part(game, "NameDialog"));
            // A refused name leaves the name dialog open and the stored name unchanged.
            Assert.Contains("m_textName text=\"Alice\"", Part(game, "SettingPanel"));
        });
    }

    [Fact]
    public void NameIsCutByWidthAndABlankNameCannotBeSent()
    {
        InMenu(game =>
        {
            // Eight wide characters come back as six, and two narrow plus eight wide as two plus
            // five; both fit a limit of 12 if a wide character counts 2 and a narrow one 1 (6 × 2
            // = 12, 2 + 5 × 2 = 12).
            game.Run("click m_buttonName", "wait 0.2", "type m_inputFieldName 名字名字名字名字");
            Assert.Contains("[input \"名字名字名字\"]", Part(game, "NameDialog"));
            game.Run("type m_inputFieldName ab名字名字名字");
            Assert.Contains("[input \"ab名字名字名\"]", Part(game, "NameDialog"));
            // A character outside the basic plane that crosses the limit goes whole.
            game.Run("type m_inputFieldName ab名字名字\U0001F600");
            Assert.Contains("[input \"ab名字名字\"]", Part(game, "NameDialog"));
            Assert.Contains("m_buttonOK [button]", Part(game, "NameDialog"));
            // Typing nothing empties the field, which disables OK again.
            game.Run("type m_inputFieldName");
            Assert.Contains("m_buttonOK [button off]", Part(game, "NameDialog"));
        });
    }
    #endregion

    #region Trophies and medals
    [Fact]
    public void TrophiesScrollToThePlayersLevelAndLockTheOnesAbove()
    {
        InMenu(game =>
        {
            game.Run("click m_buttonTrophy", "wait 0.5");
            // Splitting on each cloned cell's line and skipping the text before the first gives
            // one string per cell.
            string[] cells = Regex.Split(Part(game, "TrophyPanel"), @"\n\s+TrophyCell\(Clone\)").Skip(1).ToArray();
            // With the arrange step putting the player exactly at level 60's experience, the list
            // shows two cells, the next level first.
            Assert.Equal(2, cells.Length);
            Assert.Contains("m_textLevel text=\"Level  61\"", cells[0]);
            Assert.Contains("m_imageTrophy image=leveltrophyicons/level_trophy_b1", cells[0]);
            // The level above the player is locked and the player's own level is not.
            Assert.Contains("m_imageLock", cells[0]);
            Assert.Contains("m_textLevel text=\"Level  60\"", cells[1]);
            Assert.Contains("m_imageTrophy image=leveltrophyicons/level_trophy_b8", cells[1]);
            Assert.Contains("m_imageTrophyBase image=leveltrophyicons/TrophyBase_4_1", cells[1]);
            Assert.DoesNotContain("m_imageLock", cells[1]);
        }, "", () => PlayerStorageMgr.S.exp = DataManager.S.GetLevelExp(60));
    }

    [Fact]
    public void MedalRoomShowsTheMonthsCrownsAndYearsSinceTheFirstRecord()
    {
        // Taken once, so the arrange step and the checks use the same year and month.
        DateTime now = DateTime.Now;
        InMenu(game =>
        {
            game.Run("click m_buttonDailyChallenge", "wait 0.5", "click m_buttonShowMedalDialog", "wait 0.2");
            string room = Part(game, "MedalRoomDialog");
            Assert.Contains("m_textShowYear text=\"" + now.Year + "\"", room);
            // The current year lists one month entry for each month so far.
            Assert.Equal(now.Month, Regex.Matches(room, @"Month\d+\n").Count);
            // Twelve crowns from the arrange step, out of this month's days; the text puts Silver
            // 8 further on, at 20.
            Assert.Contains("12/" + DateTime.DaysInMonth(now.Year, now.Month) + " crowns this month. 8 more for Silver.", room);
            Assert.Contains("m_imageMedalIcon image=medal1", room);
            Assert.Contains("m_buttonLastYear", room);
            // The current year has no later year to go to, and there are records a year back, so
            // only the back button shows.
            Assert.DoesNotContain("m_buttonNextYear", room);

            // Month 11 of last year is opened after switching years.
            game.Run("click m_buttonLastYear", "click Month11/m_buttonMainButton", "wait 0.2");
            room = Part(game, "MedalRoomDialog");
            Assert.Contains("m_textShowYear text=\"" + (now.Year - 1) + "\"", room);
            // Last year lists December then November only, the months from the first record on,
            // latest first.
            Assert.Equal(new[] { "Month12", "Month11" }, Regex.Matches(room, @"(Month\d+)\n").Select(m => m.Groups[1].Value));
            // All 30 days of the month were recorded, which shows as 30/30 with the top medal.
            Assert.Contains("m_textMedalInfo text=\"30/30\"\n          m_imageMedal image=medal3", room);
            Assert.Contains("m_textContent text=\"You won every medal this month!\"", room);
            Assert.Contains("m_buttonNextYear", room);
            // No records before last year, so there is no button to go further back.
            Assert.DoesNotContain("m_buttonLastYear", room);
            game.Run("click MedalRoomDialog/m_buttonClose", "wait 0.2");
            Assert.Null(Part(game, "MedalRoomDialog"));
        }, "", () =>
        {
            // Thirty days of last November are added, and the first twelve days of this month.
            for (int day = 1; day <= 30; day++)
            {
                DataManager.S.AddDailyChallengeData(now.Year - 1, "11-" + day);
            }
            for (int day = 1; day <= 12; day++)
            {
                DataManager.S.AddDailyChallengeData(now.Year, now.Month + "-" + day);
            }
        });
    }
    #endregion

    #region Guide and dialogs
    [Fact]
    public void GuideLeadsFromTheFirstResultThroughTheShop()
    {
        // A fresh start, not InMenu: the guide begins from the first result, so the win must be
        // the player's first game.
        using (TestGame game = new TestGame(null, "CheatWin"))
        {
            // Eight seconds lets the win's dialogs play through to the level-up dialog, whose done
            // button leads into the guide.
            game.Run("wait 1", "click m_buttonCheatWin", "wait 8", "click LevelUpDialog/m_buttonDone", "wait 0.5");
            Assert.Contains("m_buttonDones1 [button]", Part(game, "GuideDialog"));
            game.Run("click GuideDialog/m_buttonDones1", "wait 2");
            Assert.Contains("m_buttonShop [button]", Part(game, "GuideDialog"));
            // The game's star reached the star box.
            Assert.Contains("m_sliderStarBar [slider 0.33]\n          m_textStarCount text=\"1/3\"", Part(game, "TopPanel"));
            game.Run("click GuideDialog/m_buttonShop", "wait 1");
            Assert.NotNull(Part(game, "ShopPanel"));
            Assert.Contains("m_buttonBuy [button]", Part(game, "GuideDialog"));
            game.Run("click GuideDialog/m_buttonBuy", "wait 2");
            Assert.Contains("m_buttonClose [button]", Part(game, "GuideDialog"));
            game.Run("click GuideDialog/m_buttonClose", "wait 1");
            Assert.Null(Part(game, "GuideDialog"));
            Assert.Null(Part(game, "ShopPanel"));
            // Ending the shop part leaves the saved guide step at OpenShopAgain.
            Assert.Equal((int)ConstData.eGuideStep.OpenShopAgain, PlayerStorageMgr.S.guideStep);
            // The guided buttons are back in their bars.
            Assert.Contains("m_buttonShop [button]", Part(game, "BottomPanel"));
            Assert.Contains("m_buttonClose [button]", Part(game, "TopPanel"));
        }
    }

    [Fact]
    public void GuideLeadsFromAFullStarBoxThroughTheBagToTheRating()
    {
        InMenu(game =>
        {
            // The TestButton switch shows a test panel whose button adds the third star, which the
            // guide at its star box step picks up.
            game.Run("click m_buttonTest", "wait 0.2", "click m_buttonAddStar", "wait 2");
            Assert.Contains("m_textStarCount text=\"3/3\"", Part(game, "GuideDialog"));
            // The chest and its claim need their own animation time before the guide moves on to
            // the bag.
            game.Run("click GuideDialog/m_buttonStarBox", "wait 3", "click m_buttonClaim", "wait 2.5");
            Assert.Contains("m_buttonBag [button]", Part(game, "GuideDialog"));
            game.Run("click GuideDialog/m_buttonBag", "wait 1");
            Assert.Contains("m_mainButton [button]", Part(game, "GuideDialog"));
            game.Run("click GuideDialog/m_mainButton", "wait 1.5", "click GuideDialog/m_buttonClose", "wait 1");
            Assert.Null(Part(game, "BagPanel"));
            Assert.Equal((int)ConstData.eGuideStep.GainStarChest, PlayerStorageMgr.S.guideStep);
            // The guide's end moves the step to GainStarChest and opens the rate panel.
            Assert.NotNull(Part(game, "RatePanel"));
        }, "TestButton", () =>
        {
            PlayerStorageMgr.S.guideStep = (int)ConstData.eGuideStep.OpenStarBox;
            PlayerStorageMgr.S.starCount = 2;
        });
    }

    [Fact]
    public void GuideStartsAnInterruptedPartAgainOnTheNextStart()
    {
        // A guide saved at step 5 starts again from 4, and one saved at 7 stays at 7.
        foreach (var (saved, start) in new[] { (5, 4), (7, 7) })
        {
            InMenu(game => Assert.Equal(start, PlayerStorageMgr.S.guideStep), "", () => PlayerStorageMgr.S.guideStep = saved);
        }
    }

    [Fact]
    public void StarNotEnoughTellsTheStarsNeededAndPlayDeals()
    {
        InMenu(game =>
        {
            game.Run("click m_buttonStarBox", "wait 0.2");
            // An empty star box tells the player that three stars open it.
            Assert.Contains("m_textHint text=\"Collect 3 stars to open the star box!\"", Part(game, "StarNotEnoughDialog"));
            game.Run("click StarNotEnoughDialog/m_buttonPlay", "wait 1");
            Assert.Null(Part(game, "StarNotEnoughDialog"));
            // Play from this dialog deals a game: 52 cards with distinct names on screen.
            Assert.Equal(52, Cards(game.Show()).Select(c => c.name).Distinct().Count());
        });
    }
    #endregion
}
