using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Ixberex;
using LitJson;
using UnityEngine;
using Xunit;
using static TestScreen;

/// <summary>
/// Game play (issue 11) through the host's scene and commands. The first start deals line 8 of
/// `easy`: columns H12 | D13 C4 | H1 C1 H11 | D8 D7 S13 C7 | C9 C6 C12 C8 H10 |
/// H6 S8 S10 S12 S6 D4 | C13 D3 H8 S4 H2 D9 S11, the pile's top C3 then S1. On the 640 x 1136
/// screen column i is at x = 50 + 90 i (top cards from y 804 down), the foundations at
/// (50 + 90 j, 961), the pile at (590, 961) and the waste's three places at x 413, 455, 497.
/// The daily-challenge deal is played in DailyTests, through its panel.
/// </summary>
public class PlayTests
{
    private const string PILE = "590 961";

    #region Helpers
    private static string Text(string screen, string name)
    {
        Match m = Regex.Match(screen, name + @"\d? text=""([^""]*)""");
        return m.Success ? m.Groups[1].Value.Replace("\\n", "\n") : null;
    }

    /// <summary>
    /// The last number of a text: the score, the move count, the seconds of the clock.
    /// </summary>
    private static int Number(string screen, string name)
    {
        return int.Parse(Regex.Match(Text(screen, name), @"(\d+)$").Groups[1].Value);
    }

    private static string Point(string screen, string card)
    {
        return Cards(screen).Single(c => c.name == card).point;
    }

    /// <summary>
    /// Auto-play until the game has made that many moves, then auto-play off.
    /// </summary>
    private static void AutoMoves(TestGame game, int count)
    {
        game.Run("click autoButton");
        Until(() => game.scene.gameManager.stepInfos.Count == count, count * 0.2f + 1f);
        game.Run("click autoButton", "wait 1");
    }

    #endregion

    #region Jobs
    [Fact]
    public void FirstDealIsEasyLineEightAndReplayDealsItAgain()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 2");
            string screen = game.Show();
            Assert.Equal("easy: 8", Text(screen, "gameIndexText"));
            Assert.Equal(Tops("easy", 8), FaceUp(screen));
            var cards = Cards(screen);

            // Before a first win the in-game settings have no Bag and the back dialog offers
            // only the replay.
            game.Run("tap 410 756", "wait 1", "click m_buttonSettings", "wait 0.5");
            Assert.DoesNotContain("m_buttonBag", Part(game, "InGameSettingDialog"));
            game.Run("click InGameSettingDialog/m_buttonClose", "wait 0.5", "click m_buttonPause", "wait 0.5");
            screen = game.Show();
            Assert.DoesNotContain("m_buttonBacks", screen);
            Assert.DoesNotContain("New Deal", screen);
            game.Run("click BackDialog/m_buttonReplays1", "wait 2");
            screen = game.Show();
            Assert.Equal(cards, Cards(screen));
            Assert.Equal(0, Number(screen, "m_textMove"));
        }
    }

    [Fact]
    public void LaterDealsAreEasyThenWithinTheDifficultyBandThenRandom()
    {
        using (TestGame start = new TestGame())
        using (TestGame first = Menu(start))
        {
            first.Run("click m_buttonPlay", "wait 1");
            Assert.Matches(@"^easy: \d+$", Text(first.Show(), "gameIndexText"));

            // Five wins: a deal of `win` from the first 28 (wins under 10 pick the bands up to 125).
            PlayerPrefs.SetInt("keyGameWins_1", 5);
            first.Run("click m_buttonPause", "wait 0.5", "click BackDialog/m_buttonBacks1", "wait 1");
            int index = int.Parse(Regex.Match(Text(first.Show(), "gameIndexText"), @"^game: (\d+)$").Groups[1].Value);
            Assert.InRange(index, 0, 27);

            // Past the first day, with no winnable deal owed and a random win since the interval.
            PlayerPrefs.SetString("FIRSTPLAYDATE", "2020-01-01");
            PlayerPrefs.SetInt("MUSTWINCOUNT", 0);
            PlayerPrefs.SetInt("TOTALWINRANDOMCOUNT", 1);
            using (TestGame game = first.Restart())
            {
                game.Run("wait 1", "click m_buttonPlay", "wait 1");
                string screen = game.Show();
                Assert.Equal("random deal", Text(screen, "gameIndexText"));
                Assert.Equal(52, Cards(screen).Select(c => c.name).Distinct().Count());
            }
        }
    }

    [Fact]
    public void TapOnThePileDrawsOneOrThreeAndTheEmptyPileTakesBackTheWaste()
    {
        using (TestGame game = new TestGame())
        {
            GameManager gm = game.scene.gameManager;
            game.Run("wait 2", "tap " + PILE, "wait 0.5");

            TSingleton<PlayerStorageMgr>.S.isDrawThreeCard = true;
            game.Run("tap " + PILE, "wait 0.5");
            Assert.Equal(new[] { "Club_3", "Spade_1", "Diamond_12", "Club_11" }, gm.transList.Select(c => c.name));
            Assert.Equal("Club_11", Regex.Match(game.Show(), @"Cards/(\w+) front1 \(497, 961\)").Groups[1].Value);
            // Undone, the three lie on the pile as before.
            game.Run("click m_buttonUndo", "wait 0.5");
            Assert.Equal(new[] { "Club_11", "Diamond_12", "Spade_1" }, gm.pileList.Skip(20).Select(c => c.name));

            while (gm.pileList.Count > 0)
            {
                game.Run("tap " + PILE, "wait 0.4");
            }
            game.Run("tap " + PILE, "wait 0.5");
            Assert.Empty(gm.transList);
            Assert.Equal(24, gm.pileList.Count);
            Assert.All(gm.pileList, c => Assert.False(c.isFront));
            Assert.Equal("Heart_13", gm.pileList.Last().name);
            Assert.Equal(12, Number(game.Show(), "m_textMove"));
        }
    }

    [Fact]
    public void CardsMoveByTapAndByDragWithScoreAndMoveCountAndATapWithNoMoveShakes()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 2", "tap 50 804");
            Assert.NotNull(game.scene.gameManager.cardsContainer.Find("Heart_12").GetComponent<MoveLoop>());
            game.Run("wait 1", "tap 410 756", "wait 1");
            string screen = game.Show();
            Assert.Equal("(590, 691)", Point(screen, "Heart_10"));
            Assert.Equal((5, 1), (Number(screen, "m_textScore"), Number(screen, "m_textMove")));

            // The stack S11 H10, taken by S11's strip, onto H12; C8 onto C4 is no move.
            game.Run("drag 590 777 50 850", "wait 1", "drag 410 767 140 792", "wait 1");
            screen = game.Show();
            Assert.Equal(("(50, 763)", "(50, 722)"), (Point(screen, "Spade_11"), Point(screen, "Heart_10")));
            Assert.Equal("(410, 767)", Point(screen, "Club_8"));
            Assert.Equal((10, 2), (Number(screen, "m_textScore"), Number(screen, "m_textMove")));

            // S1 dragged from the waste to a foundation, C3 tapped onto D4.
            game.Run("tap " + PILE, "wait 0.4", "tap " + PILE, "wait 0.5", "drag 455 961 50 961", "wait 1", "tap 413 961", "wait 1");
            screen = game.Show();
            Assert.Equal(("(50, 961)", "(500, 703)"), (Point(screen, "Spade_1"), Point(screen, "Club_3")));
            Assert.Equal((25, 6), (Number(screen, "m_textScore"), Number(screen, "m_textMove")));
        }
    }

    [Fact]
    public void UndoHintByButtonAndWhenIdleAndAutoFinish()
    {
        using (TestGame game = new TestGame())
        {
            GameManager gm = game.scene.gameManager;
            Until(() => Time.time > 11f, 11f);
            Assert.Equal(string.Empty, gm.hintText.text);
            game.Run("wait 1.2");
            Assert.Equal("Move 1 of 2", gm.hintText.text);
            Assert.Contains("Cards/FakeCard", game.Show());

            game.Run("wait 2", "tap 410 756", "wait 1", "click m_buttonHint", "wait 0.3");
            Assert.Equal("Move 1 of 1", gm.hintText.text);
            game.Run("wait 2", "click m_buttonUndo", "wait 1");
            string screen = game.Show();
            Assert.Equal("(410, 756)", Point(screen, "Heart_10"));
            Assert.StartsWith("CardBacks/", Cards(screen).Single(c => c.name == "Club_8").sprite);
            Assert.Equal((0, 2), (Number(screen, "m_textScore"), Number(screen, "m_textMove")));

            // Auto-play until every table card is up; the next card turned up offers auto-finish.
            game.Run("click autoButton");
            Until(() => gm.tableLists.All(col => col.All(c => c.isFront)), 30f);
            game.Run("click autoButton", "wait 1");
            Assert.False(gm.autoFinishGO.activeSelf);
            while (!gm.autoFinishGO.activeSelf)
            {
                game.Run("tap " + PILE, "wait 0.5");
            }
            game.Run("click autoFinishGO");
            Until(() => gm.isGameOver, 20f);
            Assert.All(gm.destLists, d => Assert.Equal(13, d.Count));
        }
    }

    [Fact]
    public void GameClockCountsSecondsFromTheFirstMoveUntilTheWin()
    {
        using (TestGame game = new TestGame(null, "CheatWin"))
        {
            game.Run("wait 2.5");
            Assert.Equal(0, Number(game.Show(), "m_textTime"));
            game.Run("tap " + PILE);
            Until(() => game.scene.gameManager.PlayedTime == 3, 3.05f);
            Assert.Equal("Time:\n00:03", Text(game.Show(), "m_textTime"));
            game.Run("click m_buttonCheatWin");
            EngineLoop.Step(2f);
            Assert.Equal(3, game.scene.gameManager.PlayedTime);
        }
    }

    [Fact]
    public void MagicWandDialogByCoinsOrVideoMovesTheNextCardAndCloseShowsTheLoseText()
    {
        using (TestGame game = new TestGame())
        {
            GameManager gm = game.scene.gameManager;
            TMonoSingleton<DataManager>.S.AddCoin(100, false);
            game.Run("wait 2", "click ButtonMagicWand", "wait 0.5", "click m_buttonCoin", "wait 3");
            Assert.Equal(0, TMonoSingleton<DataManager>.S.CoinNum);
            Assert.Equal("Heart_1", gm.destLists[0].Single().name);
            Assert.Equal("(50, 961)", Point(game.Show(), "Heart_1"));
            Assert.Empty(gm.stepInfos);

            game.Run("click ButtonMagicWand", "wait 0.5", "click m_buttonVideo", "wait 0.5");
            Assert.DoesNotContain("m_buttonCoin", game.Show());
            game.Run("click m_buttonUse", "wait 3");
            Assert.Equal("Spade_1", gm.destLists[1].Single().name);

            game.Run("click ButtonMagicWand", "wait 0.5", "click MagicWandDialog/m_buttonClose", "wait 0.5");
            Assert.True(gm.loseText.activeSelf);
            Assert.DoesNotContain("MagicWandDialog", game.Show());
            game.Run("click loseText");
            Assert.False(gm.loseText.activeSelf);
        }
    }

    [Fact]
    public void WinShowsEachDialogInTurnThenTheStarFliesToTheChestAndStatisticsAreSaved()
    {
        using (TestGame game = new TestGame(null, "CheatWin"))
        {
            TSingleton<PlayerStorageMgr>.S.guideStep = (int)ConstData.eGuideStep.GainStarChest;
            game.Run("wait 2", "click m_buttonCheatWin", "wait 1.5");
            // The first 2D animation spreads the 52 cards over a circle.
            Assert.Equal(52, Cards(game.Show()).Select(c => c.point).Distinct().Count());
            Until("BestScoreDialog", 5f);
            Assert.Equal("4000", Text(game.Show(), "m_textScore"));
            Until("AddExpDialog", 10f);
            Assert.Equal("+ 10", Text(game.Show(), "m_textExp"));
            Until("LevelUpDialog", 10f);
            string screen = game.Show();
            Assert.DoesNotContain("AddExpDialog", screen);
            Assert.Equal("Lv.2", Text(screen, "m_textLevel"));
            Assert.Equal("Level 2", Text(screen, "m_textLevels"));
            Assert.Contains("m_imageLastTrophy image=leveltrophyicons/level_trophy_b1", screen);
            Assert.Contains("m_imageCurrentTrophy image=leveltrophyicons/level_trophy_b2", screen);
            Assert.DoesNotContain("ResultDialog", screen);
            game.Run("wait 0.5", "click LevelUpDialog/m_buttonDone");
            Until("ResultDialog", 10f);
            Assert.Equal("+25", Text(game.Show(), "m_textRewards"));
            Assert.Equal(25, TMonoSingleton<DataManager>.S.CoinNum);

            // The reward box offers six times the coins for a video; declined, the result
            // dialog's own video button gives them.
            Until("ResultRewardDialog", 3f);
            Until(() => GameObject.Find("ResultRewardDialog(Clone)/m_buttonClose") != null, 5f);
            Assert.Equal("+150", Text(game.Show(), "m_textRewardCount"));
            game.Run("click ResultRewardDialog/m_buttonClose", "wait 0.5", "click ResultDialog/m_buttonFreeCoins1", "wait 0.5");
            Assert.Equal(150, TMonoSingleton<DataManager>.S.CoinNum);
            Assert.Equal("+150", Text(game.Show(), "m_textRewards"));

            game.Run("click ResultDialog/m_buttonDones1", "wait 0.3");
            Assert.Contains("StarFlyToBoxDialog", game.Show());
            Until(() => GameObject.Find("StarFlyToBoxDialog(Clone)") == null, 5f);
            game.Run("wait 0.5");
            screen = game.Show();
            Assert.Contains("m_buttonPlay", screen);
            Assert.Equal("1/3", Text(screen, "m_textStarCount"));

            Assert.Equal(new[] { 1, 1, 4000, 1 }, new[] { "keyTotalPlays_1", "keyGameWins_1", "keyBestScore_1", "TOTALWINCOUNT" }.Select(k => PlayerPrefs.GetInt(k)));
            Assert.Contains("\"Play\":1", PlayerPrefs.GetString("DAILYTASKLIST"));
            Assert.Empty(EngineLoop.Errors);
        }
    }

    [Theory]
    [InlineData("m_buttonDones1")]
    [InlineData("m_buttonFreeCoins1")]
    public void ResultClosedOrItsVideoWatchedBeforeTheRewardBoxPopsUpKeepsItAway(string strButton)
    {
        using (TestGame game = new TestGame(null, "CheatWin"))
        {
            TSingleton<PlayerStorageMgr>.S.guideStep = (int)ConstData.eGuideStep.GainStarChest;
            game.Run("wait 2", "click m_buttonCheatWin");
            Until("LevelUpDialog", 30f);
            game.Run("wait 0.5", "click LevelUpDialog/m_buttonDone");
            Until("ResultDialog", 10f);
            game.Run("wait 0.5", "click ResultDialog/" + strButton, "wait 2");
            Assert.DoesNotContain("ResultRewardDialog", game.Show());
            Assert.Empty(EngineLoop.Errors);
        }
    }

    [Fact]
    public void PauseBackDialogPausePanelAndQuitPanel()
    {
        using (TestGame first = new TestGame())
        using (TestGame game = Menu(first))
        {
            GameManager gm = game.scene.gameManager;
            game.Run("click m_buttonPlay", "wait 1", "tap " + PILE, "wait 0.5", "click m_buttonPause", "wait 0.5", "click BackDialog/ButtonClose", "wait 0.5");
            Assert.DoesNotContain("BackDialog", game.Show());

            // A new deal records the deal left as lost; home goes back to the menu.
            game.Run("click m_buttonPause", "wait 0.5", "click BackDialog/m_buttonBacks1", "wait 1");
            Assert.Equal(1, PlayerPrefs.GetInt("keyTotalPlays_1"));
            Assert.Equal(ConstData.eGameStatus.InGame, gm.currentStatus);
            Assert.Equal(0, Number(game.Show(), "m_textMove"));
            game.Run("click m_buttonPause", "wait 0.5", "click BackDialog/m_buttonHomes1", "wait 1");
            Assert.Equal(ConstData.eGameStatus.InMenu, gm.currentStatus);

            // More than a second in the background brings the pause panel back with the game.
            game.Run("click m_buttonPlay", "wait 1", "pause");
            Thread.Sleep(1100);
            game.Run("resume");
            string screen = game.Show();
            Assert.Contains("PausePanel", screen);
            Assert.Contains("m_goPauseTitle", screen);
            Assert.Equal(0f, Time.timeScale);
            game.Run("click m_buttonStart", "wait 0.5");
            Assert.DoesNotContain("PausePanel", game.Show());
            Assert.Equal(1f, Time.timeScale);

            game.Run("key escape", "wait 0.5");
            Assert.Contains("m_buttonQuit", game.Show());
            game.Run("key escape", "wait 0.5");
            Assert.DoesNotContain("PausePanel", game.Show());
        }
    }
    #endregion

    #region Rules
    /// <summary>
    /// Auto-play's first 47 moves of the first deal score 205 (+10 to a foundation, +5 from the
    /// waste to a column, +5 a card turned up). Then D2 from its foundation (index 3) onto C3:
    /// -15; its undo gives the 15 back and costs 2 and a move; the recycle of the waste costs 100.
    /// Then the lone king C13 is tapped onto the empty column 2.
    /// </summary>
    [Fact]
    public void EachKindOfMoveScoresItsPointsAndUndoAndRecycleCostTheirs()
    {
        using (TestGame game = new TestGame())
        {
            GameManager gm = game.scene.gameManager;
            game.Run("wait 2");
            AutoMoves(game, 47);
            string screen = game.Show();
            Assert.Equal((205, 47), (Number(screen, "m_textScore"), Number(screen, "m_textMove")));

            game.Run("tap 320 961", "wait 1");
            Assert.Equal(CardStatus.Table, gm.tableLists[5].Last().cardStatus);
            Assert.Equal("Diamond_2", gm.tableLists[5].Last().name);
            Assert.Equal(190, Number(game.Show(), "m_textScore"));
            game.Run("click m_buttonUndo", "wait 1");
            screen = game.Show();
            Assert.Equal("Diamond_2", gm.destLists[3].Last().name);
            Assert.Equal((203, 49), (Number(screen, "m_textScore"), Number(screen, "m_textMove")));

            while (gm.pileList.Count > 0)
            {
                game.Run("tap " + PILE, "wait 0.4");
            }
            game.Run("tap " + PILE, "wait 0.5");
            Assert.Empty(gm.transList);
            Assert.Equal(103, Number(game.Show(), "m_textScore"));

            // A king goes to the first empty column.
            game.Run("tap 590 804", "wait 1");
            Assert.Equal("Club_13", gm.tableLists[2].Single().name);
            Assert.Equal("(230, 804)", Point(game.Show(), "Club_13"));
        }
    }

    /// <summary>
    /// A drag that ends exactly on the card's new place (S1 from the waste to a foundation, level)
    /// leaves it drawn there: its move ends in the frame it starts. The touch's start, step and
    /// end are searched so that the card's own sums of the finger's steps land on that place.
    /// </summary>
    [Fact]
    public void ADragEndingExactlyOnTheNewPlaceLeavesTheCardThere()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 2", "tap " + PILE, "wait 0.4", "tap " + PILE, "wait 1");
            GameManager gm = game.scene.gameManager;
            Card card = gm.transList.Last();
            Camera cam = game.scene.camera;
            Func<float, float> world = v => cam.ScreenToWorldPoint(new Vector3(v, 961f, 0f)).x;
            float fBegin = card.transform.localPosition.x;
            float fTarget = gm.destTransforms[0].localPosition.x;
            float fScale = gm.transform.localScale.x;
            float fPerPixel = (world(1000f) - world(0f)) / 1000f;
            float[] x = null;
            for (int i = 0; i < 1000 && x == null; i++)
            {
                float m = 455f + (fTarget - fBegin) * fScale / fPerPixel + (i - 500) * 0.00002f;
                float p = fBegin + (world(m) - world(455f)) / fScale;
                float b = m + (fTarget - p) * fScale / fPerPixel - 0.0001f;
                for (int j = 0; j < 64 && x == null; j++, b = MathF.BitIncrement(b))
                {
                    x = p + (world(b) - world(m)) / fScale == fTarget ? new[] { 455f, m, b } : null;
                }
            }
            int[] points = { 0, 0, 1, 2, 2 };
            TouchPhase[] phases = { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Moved, TouchPhase.Moved, TouchPhase.Ended };
            for (int i = 0; i < phases.Length; i++)
            {
                EngineLoop.SetTouch(x[points[i]], 961f, phases[i]);
                EngineLoop.Step(Commands.FRAME_TIME);
            }
            game.Run("wait 1");
            Assert.Equal(card, gm.destLists[0].Single());
            Assert.Equal(gm.destTransforms[0].localPosition, card.transform.localPosition);
        }
    }

    /// <summary>
    /// Issue 9: the game's own auto-play wins the first deal in the number of moves its line ends
    /// with.
    /// </summary>
    [Fact]
    public void AutoPlayWinsTheFirstDealInTheMovesItsLineGives()
    {
        using (TestGame game = new TestGame())
        {
            GameManager gm = game.scene.gameManager;
            game.Run("wait 2", "click autoButton");
            Until(() => gm.isGameOver, 40f);
            Assert.All(gm.destLists, d => Assert.Equal(13, d.Count));
            JsonData deal = Deal("easy", 8);
            Assert.Equal((int)deal[deal.Count - 1], gm.stepInfos.Count);
        }
    }
    #endregion
}
