/*
 * Checks DataManager's coins, card upgrades and daily tasks, Utils.RandomIndex, card lookup by
 * suit and number, and reading saved state back after TestGame.Restart. Game-bound tests start a
 * TestGame and wait one second before reaching the DataManager singleton, and register their own
 * handlers on the event bus to record what is announced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixberex;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: DataManager's coins, card grades and daily tasks, saved across
/// starts (the challenge records are DailyTests' own); the weighted random index; card equality.
/// </summary>
public class ModelTests
{
    [Fact]
    public void CoinsAreNeverSpentPastZeroAndEachChangeIsAnnounced()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 1");
            DataManager data = TMonoSingleton<DataManager>.S;
            List<string> listSent = new List<string>();
            TSingleton<EventSystem>.S.Register(eUICommonMessage.RefreshCoins, (key, param) => listSent.Add("refresh"));
            TSingleton<EventSystem>.S.Register(eUICommonMessage.PlayAddCoinAction, (key, param) => listSent.Add("play " + param[0]));

            // +30, then -50 would go to -20 but leaves 0; -1 at 0 stays 0; +25 gives 25.
            data.AddCoin(30, false);
            data.AddCoin(-50, true);
            Assert.Equal(0, data.CoinNum);
            data.AddCoin(-1, false);
            Assert.Equal(0, data.CoinNum);
            data.AddCoin(25, true);
            Assert.Equal(25, data.CoinNum);
            // The top bar is open in play: it plays each change it is asked to, then the count is
            // refreshed.
            game.Run("wait 2");
            // Only changes made with true as the second argument are played, and the 30 added with
            // false is not; the last message sent is a refresh.
            Assert.Equal(new[] { "play -50", "play 25" }, listSent.Where(s => s.StartsWith("play")));
            Assert.Equal("refresh", listSent.Last());
        }
    }

    [Fact]
    public void CardUpgradeRaisesALowestCardOneGradeAtThatGradesPriceUntilAllAreAtTheTop()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 1");
            DataManager data = TMonoSingleton<DataManager>.S;
            List<ShopItem> listFaces = data.GetAllShopCardFaces();
            // The count of shop card faces is the top grade; every card starts at grade 1.
            int nTop = listFaces.Count;
            Assert.True(nTop > 1);
            Assert.Equal(1, data.GetMaxCardGroupGrade());
            // Each pass lifts all 52 cards one grade, so with three faces there would be two
            // passes and 104 upgrades.
            for (int nGrade = 1; nGrade < nTop; nGrade++)
            {
                int nPrice = data.GetBuyCardFrontNeedCoin();
                Assert.True(nPrice > 0);
                // The shop shows the grade's face at the price its cards are bought for.
                Assert.Equal(nPrice, data.GetAllShopCardFaces()[nGrade].price);
                HashSet<int> setIds = new HashSet<int>();
                for (int i = 0; i < 52; i++)
                {
                    // The price stays the same for every card within a grade.
                    Assert.Equal(nPrice, data.GetBuyCardFrontNeedCoin());
                    int nId = data.UpgradeARandomCard();
                    // Each upgrade within a pass returns a card not yet raised, so the lowest
                    // cards are the ones chosen.
                    Assert.True(setIds.Add(nId));
                    CardInfo info = CardHelper.Num2CardInfo(nId);
                    Assert.Equal(nGrade + 1, data.GetCardMaxGrade(info.cardNum, info.cardSuit));
                    Assert.Equal(nGrade + 1, data.GetMaxCardGroupGrade());
                    // After i + 1 upgrades exactly that many cards sit at the new top grade.
                    Assert.Equal(i + 1, data.GetCardsOfMaxCardGroupGrade());
                }
                // After the pass the shop counts all 52 cards as owned at that face.
                Assert.Equal(52, ((ShopItemCardFace)data.GetAllShopCardFaces()[nGrade]).inventory);
            }
            // With every card at the top there is nothing to buy: the price is 0 and the upgrade
            // returns 0.
            Assert.Equal(0, data.GetBuyCardFrontNeedCoin());
            Assert.Equal(0, data.UpgradeARandomCard());
            Assert.Equal(nTop, data.GetMaxCardGroupGrade());
        }
    }

    [Fact]
    public void DailyTaskCompletedAtTheEndOfAGameShowsItsChestThenTheResult()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 1");
            DataManager data = TMonoSingleton<DataManager>.S;
            int nCondition = data.GetDailyTaskDataByType(ConstData.eDailyTaskType.Play).conditionValue;
            List<int> listOver = new List<int>();
            TSingleton<EventSystem>.S.Register(eGameMessage.ProcessDailyTaskOver, (key, param) => listOver.Add((int)param[0]));

            // One short of the condition: each call returns false and no task counts as finished.
            for (int i = 1; i < nCondition; i++)
            {
                Assert.False(data.ProcessDailyTask(ConstData.eDailyTaskType.Play));
            }
            Assert.Equal(nCondition - 1, data.GetTaskFinishCountByType(ConstData.eDailyTaskType.Play));
            Assert.Equal(0, data.GetFinishedDailyTaskCount());
            int nCoins = data.CoinNum;

            // The game that completes the task shows it and its chest; the result waits.
            data.ProcessGameDailyTask(DealType.Play);
            game.Run("wait 3");
            string screen = game.Show();
            Assert.Contains("DailyTaskDialog", screen);
            Assert.Contains("text=\"" + nCondition + "/" + nCondition + "\"", screen);
            Assert.DoesNotContain("ResultDialog", screen);
            // ProcessDailyTaskOver is not yet sent while the task's dialog is up, so the result
            // waits behind it.
            Assert.Empty(listOver);
            Assert.Equal(1, data.GetFinishedDailyTaskCount());

            game.Run("click DailyTaskRewardDialog/m_buttonDone", "wait 0.5");
            screen = game.Show();
            // Taking the reward sends the task type, then the result opens and coins rise.
            Assert.Equal(new[] { (int)ConstData.eDailyTaskType.Play }, listOver);
            Assert.Contains("ResultDialog", screen);
            Assert.DoesNotContain("DailyTaskDialog", screen);
            Assert.True(data.CoinNum > nCoins);

            // Done for today: the next game counts no more and goes straight on to the result.
            data.ProcessGameDailyTask(DealType.Play);
            // A further game once the task is done sends -1 at once, with no wait, and the count
            // stays at the condition.
            Assert.Equal(new[] { (int)ConstData.eDailyTaskType.Play, -1 }, listOver);
            Assert.Equal(nCondition, data.GetTaskFinishCountByType(ConstData.eDailyTaskType.Play));
        }
    }

    [Fact]
    public void RandomIndexFollowsTheWeightsAndSkipsTheEmptyOnes()
    {
        int[] counts = new int[4];
        for (int i = 0; i < 4000; i++)
        {
            // Weights 0, 3, -2, 1: zero and negative weights are never picked, and index 1 should
            // take 3 of 4, about 3000 of 4000 draws.
            counts[Utils.RandomIndex(new[] { 0, 3, -2, 1 })]++;
        }
        Assert.Equal(0, counts[0]);
        Assert.Equal(0, counts[2]);
        // The range allows 200 either side of the 3000 expected.
        Assert.InRange(counts[1], 2800, 3200);
        Assert.Equal(4000, counts[1] + counts[3]);
        // With no positive weight at all the result is 0.
        Assert.Equal(0, Utils.RandomIndex(new[] { 0, 0 }));
    }

    [Fact]
    public void CardsAreFoundBySuitAndNumberWhateverTheirGradeOrSize()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 1");
            GameManager manager = game.scene.gameManager;
            foreach (ConstData.eCardSuit eSuit in Enum.GetValues<ConstData.eCardSuit>())
            {
                for (int nNum = 1; nNum <= 13; nNum++)
                {
                    // Grade 9 and large size are set on the lookup only; the card found must still
                    // match by suit and number.
                    CardInfo info = new CardInfo { cardSuit = eSuit, cardNum = nNum, cardGrade = 9, isLarge = true };
                    Card card = manager.FindCard(info);
                    Assert.Equal(eSuit, card.cardInfo.cardSuit);
                    Assert.Equal(nNum, card.cardInfo.cardNum);
                    // Equal hash codes show that grade and size do not enter the hash either.
                    Assert.Equal(info.GetHashCode(), card.cardInfo.GetHashCode());
                }
            }
        }
    }

    [Fact]
    public void SavedStateIsReadBackOnTheNextStart()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 1");
            DataManager data = TMonoSingleton<DataManager>.S;
            data.AddCoin(70, false);
            int nCardId = data.UpgradeARandomCard();
            // The third background is selected and the first set back to normal, so both changes
            // must be saved.
            data.GetAllShopBackgrounds()[2].status = ShopItem.ItemStatus.Selected;
            data.GetAllShopBackgrounds()[0].status = ShopItem.ItemStatus.Normal;
            data.GetAllShopCardBacks()[3].status = ShopItem.ItemStatus.NewAvailable;
            data.GetAllShopWinAnimations()[4].status = ShopItem.ItemStatus.Selected;
            data.ProcessDailyTask(ConstData.eDailyTaskType.Play);

            using (TestGame next = game.Restart())
            {
                next.Run("wait 1");
                data = TMonoSingleton<DataManager>.S;
                // Each change made before the restart is read back on the next start.
                Assert.Equal(70, data.CoinNum);
                CardInfo info = CardHelper.Num2CardInfo(nCardId);
                Assert.Equal(2, data.GetCardMaxGrade(info.cardNum, info.cardSuit));
                Assert.Equal(1, data.GetCardsOfMaxCardGroupGrade());
                Assert.Same(data.GetAllShopBackgrounds()[2], data.GetSelectedShopBackground());
                Assert.Equal(ShopItem.ItemStatus.Normal, data.GetAllShopBackgrounds()[0].status);
                // The second background, untouched, keeps its starting status.
                Assert.Equal(ShopItem.ItemStatus.Unavailable, data.GetAllShopBackgrounds()[1].status);
                Assert.True(data.GetShopCardBacksHasNew());
                Assert.Equal(ShopItem.ItemStatus.NewAvailable, data.GetAllShopCardBacks()[3].status);
                Assert.Contains(data.GetAllShopWinAnimations()[4], data.GetSelectedShopWinAnimations());
                Assert.Equal(1, data.GetTaskFinishCountByType(ConstData.eDailyTaskType.Play));

                // A new day starts the daily tasks again.
                PlayerPrefs.SetString(PlayerStorageMgr.DAILY_TASK_DATE, "2020-02-29");
                using (TestGame third = next.Restart())
                {
                    third.Run("wait 1");
                    data = TMonoSingleton<DataManager>.S;
                    Assert.Equal(0, data.GetTaskFinishCountByType(ConstData.eDailyTaskType.Play));
                }
            }
        }
    }
}
