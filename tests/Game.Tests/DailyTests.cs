using System;
using System.Collections.Generic;
using System.Linq;
using Ixberex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Daily sign-in, daily tasks, the daily challenge panel and its success dialog, and the reminders
/// (SaPush), each started on saved data: a player at level 2 who has won a game before.
/// </summary>
public class DailyTests
{
    private static readonly DateTime s_now = DateTime.Now;
    private static readonly DateTime s_lastMonth = s_now.AddDays(1 - s_now.Day).AddMonths(-1);

    private static string Date(DateTime day)
    {
        return day.Year + "-" + day.Month + "-" + day.Day;
    }

    /// <summary>
    /// Quits the first start and starts again on its data with these PlayerPrefs set (key, value
    /// pairs: int or string), as a player who has won once and reached level 2.
    /// </summary>
    private static TestGame Start(TestGame first, params object[] prefs)
    {
        first.commands.Quit();
        object[] all = new object[] { "TOTALWINCOUNT", 1, "EXP", 10, "FIRSTOPENDAILY", 0, "COIN", 0 }.Concat(prefs).ToArray();
        for (int i = 0; i < all.Length; i += 2)
        {
            if (all[i + 1] is int n)
            {
                PlayerPrefs.SetInt((string)all[i], n);
            }
            else
            {
                PlayerPrefs.SetString((string)all[i], (string)all[i + 1]);
            }
        }
        PlayerPrefs.Save();
        return first.Restart("CheatWin");
    }

    private static string Json(params string[] items)
    {
        return "[" + string.Join(",", items.Select(s => "\"" + s + "\"")) + "]";
    }

    private static T Find<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    private static List<com.cocos2d.fendetec.template.LocalNotification> Reminders(int nId)
    {
        return com.cocos2d.fendetec.template.DDJni.Notifications.Where(n => n.Id == nId).ToList();
    }

    private static void AssertNear(DateTime expected, DateTime actual)
    {
        Assert.InRange((actual - expected).TotalSeconds, -60, 60);
    }

    #region Daily sign-in

    [Fact]
    public void SignInOnANewDayGivesTheNextDaysCoinsDoubledAfterTheVideoAndNothingTwiceADay()
    {
        using (TestGame first = new TestGame())
        using (TestGame game = Start(first, "GETDAILYAWARDTIME", s_now.AddDays(-1).ToShortDateString(), "GETDAILYAWARDDAY", 3,
            "DAILYTASKDATE", s_now.ToString("yyyy-MM-dd"), "DAILYTASKLIST", "{\"WatchVideo\":1}"))
        {
            game.Run("wait 1");
            Assert.Equal(4, Find<DailySignDialog>().currentDay);
            Assert.Contains("Text text=\"130\"", game.Show());
            game.Run("wait 4", "click videoButton", "wait 1", "click doneButton", "wait 2");
            string screen = game.Show();
            Assert.DoesNotContain("DailySignDialog", screen);
            Assert.Contains("m_textCoins0 text=\"260\"", screen);
            using (TestGame next = game.Restart())
            {
                next.Run("wait 3");
                Assert.DoesNotContain("DailySignDialog", next.Show());
                Assert.Equal(4, PlayerStorageMgr.S.getDailyAwardDay);
            }
        }
    }

    /// <summary>
    /// The day after the last sign-in goes on with the cycle (7 wraps to 1); a longer gap starts it
    /// again; none at level 1, and none on the first open of the first day.
    /// </summary>
    [Theory]
    [InlineData(1, 7, 10, 0, 1)]
    [InlineData(1, 5, 10, 0, 6)]
    [InlineData(3, 5, 10, 0, 1)]
    [InlineData(1, 5, 0, 0, 0)]
    [InlineData(-1, 0, 10, 1, 0)]
    public void SignInCycle(int nDaysAgo, int nLastDay, int nExp, int nFirstOpen, int nExpectedDay)
    {
        using (TestGame first = new TestGame())
        using (TestGame game = Start(first, "GETDAILYAWARDTIME", nDaysAgo < 0 ? string.Empty : s_now.AddDays(-nDaysAgo).ToShortDateString(),
            "GETDAILYAWARDDAY", nLastDay, "EXP", nExp, "FIRSTOPENDAILY", nFirstOpen, "keyDayOpenNum_" + s_now.ToString("yyyy-MM-dd"), 0))
        {
            game.Run("wait 1");
            DailySignDialog dialog = Find<DailySignDialog>();
            Assert.Equal(nExpectedDay, dialog == null ? 0 : dialog.currentDay);
        }
    }

    #endregion

    #region Daily tasks

    private static void ClickGo(TestGame game, string strTitle)
    {
        DailyTaskCell cell = UnityEngine.Object.FindObjectsOfType<DailyTaskCell>().First(c => c.GetComponentsInChildren<Text>().Any(t => t.text == strTitle));
        cell.transform.Find("m_buttonGo").GetComponent<Button>().onClick.Invoke();
        game.Run("wait 0.5");
    }

    [Fact]
    public void DailyTasksShowProgressTheirGoButtonsLeadOnAndADoneTaskOpensItsChest()
    {
        using (TestGame first = new TestGame())
        using (TestGame game = Start(first, "DAILYTASKDATE", s_now.ToString("yyyy-MM-dd"), "DAILYTASKLIST", "{\"Play\":2}"))
        {
            game.Run("wait 1", "click m_buttonDailyTask", "wait 1");
            string screen = game.Show();
            Assert.Contains("text=\"Win 3 games\"", screen);
            Assert.Contains("m_textTaskCondition text=\"2/3\"", screen);
            Assert.Equal(2, screen.Split("m_textTaskCondition text=\"0/1\"").Length - 1);

            // The video: its task is done, the dialog shows the chest, which pays 50 a done task.
            ClickGo(game, "Watch a video");
            game.Run("wait 3");
            Assert.Contains("m_textPicReward text=\"#coin#+50\"", game.Show());
            game.Run("click DailyTaskRewardDialog/m_buttonDone", "wait 2");
            screen = game.Show();
            Assert.DoesNotContain("DailyTaskDialog", screen);
            Assert.Contains("m_textCoins0 text=\"150\"", screen);

            game.Run("click m_buttonDailyTask", "wait 1");
            Assert.Equal(1, game.Show().Split("m_buttonGo [button]").Length - 2);
            ClickGo(game, "Win a daily challenge");
            Assert.Contains("DailyChallengePanel", game.Show());
            Assert.DoesNotContain("DailyTaskDialog", game.Show());

            game.Run("click TopPanel/m_buttonClose", "wait 1", "click m_buttonDailyTask", "wait 1");
            ClickGo(game, "Win 3 games");
            game.Run("wait 2");
            Assert.Equal(52, StartTests.Cards(game.Show()).Count);
            Assert.Equal(DealType.Play, GameManager.Instance.dealType);
        }
    }

    #endregion
}
