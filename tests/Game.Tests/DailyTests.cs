/*
 * Checks the daily features end to end through the test harness, each test on freshly saved data.
 * Start quits a first TestGame, writes PlayerPrefs over a set of defaults and restarts on them.
 * The test then runs scripted commands (waits, clicks, drags, pause and resume) and checks the
 * screen dump from Show, PlayerPrefs or the game's singletons. The dates s_now and s_lastMonth are
 * fixed once for the class, and the expected keys and texts are built from them with Date, Month
 * and Json. Reminders are found by id among the notifications DDJni records, with a minute's slack
 * on their fire times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestScreen;

/// <summary>
/// Daily sign-in, daily tasks, the daily challenge panel and its success dialog, and the reminders
/// (SaPush), each started on saved data: a player at level 2 who has won a game before.
/// </summary>
public class DailyTests
{
    /// <summary>
    /// Read once when the class is first used, so every test builds its saved dates and expected
    /// texts from the same moment.
    /// </summary>
    private static readonly DateTime s_now = DateTime.Now;
    /// <summary>
    /// Day 1 of the month before s_now: on day 15, AddDays(-14) gives day 1, then AddMonths(-1)
    /// steps back a month. Taking day 1 first means AddMonths never has to clamp a day such as 31.
    /// </summary>
    private static readonly DateTime s_lastMonth = s_now.AddDays(1 - s_now.Day).AddMonths(-1);

    /// <summary>
    /// Year, month and day joined by hyphens with no leading zeros, so month 3 day 7 gives
    /// year-3-7; challenge records and challengeDateStr are compared in this shape.
    /// </summary>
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
        // The defaults come first and the caller's pairs after them, so a key given again (EXP in
        // SignInCycle) is written later and wins.
        object[] all = new object[] { "TOTALWINCOUNT", 1, "EXP", 10, "FIRSTOPENDAILY", 0, "COIN", 0 }.Concat(prefs).ToArray();
        for (int i = 0; i < all.Length; i += 2)
        {
            // Values must be int or string: an int goes to SetInt, and anything else is cast to
            // string, which throws for any other type.
            if (all[i + 1] is int n)
            {
                PlayerPrefs.SetInt((string)all[i], n);
            }
            else
            {
                PlayerPrefs.SetString((string)all[i], (string)all[i + 1]);
            }
        }
        // Writes the values out before the restart loads the game again.
        PlayerPrefs.Save();
        return first.Restart("CheatWin");
    }

    private static string Json(params string[] items)
    {
        // Json("a", "b") gives ["a","b"] and Json() gives []; items are not escaped, so they must
        // hold no quotes.
        return "[" + string.Join(",", items.Select(s => "\"" + s + "\"")) + "]";
    }

    private static T Find<T>() where T : Component
    {
        // Null when no such object exists; SignInCycle counts that as day 0.
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    private static List<com.cocos2d.fendetec.template.LocalNotification> Reminders(int nId)
    {
        // Every notification DDJni has recorded under that id, so a test can tell none, one and
        // repeats apart.
        return com.cocos2d.fendetec.template.DDJni.Notifications.Where(n => n.Id == nId).ToList();
    }

    private static void AssertNear(DateTime expected, DateTime actual)
    {
        // Passes within 60 seconds either way, since the game reads its own clock a little apart
        // from the test's.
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
            // The last sign-in was yesterday on day 3, so this open is day 4 of the cycle.
            Assert.Equal(4, Find<DailySignDialog>().currentDay);
            game.Run("wait 4");
            // Day 4 shows 130 coins; the video below doubles it to 260.
            Assert.Contains("Text text=\"130\"", game.Show());
            // The B-banner's place on the screen is the dialog's nativead area.
            Rect rect = SaUI.ToScreenRect((RectTransform)Find<DailySignDialog>().transform.Find("popBoxBg/nativead"));
            Assert.True(rect.xMin >= 0 && rect.yMin >= 0 && rect.xMax <= SceneBuilder.SCREEN_WIDTH && rect.yMax <= SceneBuilder.SCREEN_HEIGHT && rect.width > 0);
            game.Run("click videoButton", "wait 1");
            Assert.Contains("Text text=\"260\"", game.Show());
            game.Run("click doneButton", "wait 2");
            string screen = game.Show();
            Assert.DoesNotContain("DailySignDialog", screen);
            // COIN started at 0, so the counter holds exactly the doubled reward.
            Assert.Contains("m_textCoins0 text=\"260\"", screen);
            using (TestGame next = game.Restart())
            {
                next.Run("wait 3");
                // Restarting on the same day shows no second dialog and leaves the cycle day at 4.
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
    [InlineData(3, 5, 10, 0, 1)]
    [InlineData(1, 5, 0, 0, 0)]
    [InlineData(-1, 0, 10, 1, 0)]
    public void SignInCycle(int nDaysAgo, int nLastDay, int nExp, int nFirstOpen, int nExpectedDay)
    {
        // A negative nDaysAgo stores an empty sign-in date. The passed EXP and FIRSTOPENDAILY
        // override Start's defaults, and today's keyDayOpenNum key is set to 0.
        using (TestGame first = new TestGame())
        using (TestGame game = Start(first, "GETDAILYAWARDTIME", nDaysAgo < 0 ? string.Empty : s_now.AddDays(-nDaysAgo).ToShortDateString(),
            "GETDAILYAWARDDAY", nLastDay, "EXP", nExp, "FIRSTOPENDAILY", nFirstOpen, "keyDayOpenNum_" + s_now.ToString("yyyy-MM-dd"), 0))
        {
            game.Run("wait 1");
            DailySignDialog dialog = Find<DailySignDialog>();
            // In the first row the last sign-in was yesterday on day 7, so the cycle wraps to 1;
            // in the second a three-day gap starts it again at 1.
            Assert.Equal(nExpectedDay, dialog == null ? 0 : dialog.currentDay);
        }
    }

    #endregion

    #region Daily tasks

    private static void ClickGo(TestGame game, string strTitle)
    {
        // Picks the first task cell with a Text equal to the title (First throws if none matches)
        // and invokes its Go button's onClick directly, so the button need not be hit on screen.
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
            // Split gives one piece more than there are matches, so this counts two tasks at 0/1.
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
            // Split gives matches plus one pieces, so 1 here means exactly two Go buttons in the
            // dump.
            Assert.Equal(1, game.Show().Split("m_buttonGo [button]").Length - 2);
            ClickGo(game, "Win a daily challenge");
            Assert.Contains("DailyChallengePanel", game.Show());
            Assert.DoesNotContain("DailyTaskDialog", game.Show());

            // Closing the panel and reopening the tasks reaches the third task, whose Go deals a
            // normal game.
            game.Run("click TopPanel/m_buttonClose", "wait 1", "click m_buttonDailyTask", "wait 1");
            ClickGo(game, "Win 3 games");
            game.Run("wait 2");
            Assert.Equal(52, Cards(game.Show()).Count);
            Assert.Equal(DealType.Play, GameManager.Instance.dealType);
        }
    }

    #endregion

    #region Daily challenge

    private static string Month(DateTime day)
    {
        // The invariant culture gives the English month name whatever culture the test machine
        // uses.
        return System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(day.Month);
    }

    /// <summary>
    /// What a calendar day shows first: its number (TextDay) or its crown (ImageCrown and sprite).
    /// </summary>
    private static string Day(string screen, int nDay)
    {
        // Finds the line reading the day number and [button], captures its indentation, and
        // returns the next line indented two more spaces, the button's first child; with no match
        // Groups[2] is empty.
        return System.Text.RegularExpressions.Regex.Match(screen, @"\n(\s+)" + nDay + @" \[button\]\n\1  (.*)").Groups[2].Value;
    }

    [Fact]
    public void ChallengePanelShowsBothMonthsTheirCrownsAndMedalBarAndPlaysTheChosenDay()
    {
        // Day 5 of last month, since s_lastMonth is day 1.
        DateTime lastMonth5 = s_lastMonth.AddDays(4);
        // Today is recorded with flag 1 and last month's day 5 with flag 0, and each month has one
        // crown in the medal list.
        using (TestGame first = new TestGame())
        using (TestGame game = Start(first, "DAILYCHALLENGELIST", Json(Date(s_now) + "-1", Date(lastMonth5) + "-0"),
            "MEDALLIST", Json(s_now.Year + "-" + s_now.Month + "-1", s_lastMonth.Year + "-" + s_lastMonth.Month + "-1")))
        {
            game.Run("wait 1", "click m_buttonDailyChallenge", "wait 1");
            string screen = game.Show();
            Assert.Contains("m_textMonth text=\"" + Month(s_now) + "\"", screen);
            // The flag 1 entry draws spriteCrowns1, as the flag 0 entry on day 5 below draws
            // spriteCrowns0.
            Assert.Equal("ImageCrown image=spriteCrowns1", Day(screen, s_now.Day));
            // The medal bar counts crowns over the days of the month, here one of them.
            Assert.Contains("m_TextGrownText text=\"1/" + DateTime.DaysInMonth(s_now.Year, s_now.Month) + "\"", screen);

            game.Run("click m_buttonLeft", "wait 0.5");
            screen = game.Show();
            int nLastDay = DateTime.DaysInMonth(s_lastMonth.Year, s_lastMonth.Month);
            Assert.Contains("m_textMonth text=\"" + Month(s_lastMonth) + "\"", screen);
            // With last month shown, the date label is its three-letter name and its last day
            // number.
            Assert.Contains("m_textDate text=\"" + Month(s_lastMonth).Substring(0, 3) + " " + nLastDay + "\"", screen);
            Assert.Equal("ImageCrown image=spriteCrowns0", Day(screen, 5));
            // Day 6 was not won, so its button shows its number.
            Assert.Equal("TextDay text=\"6\"", Day(screen, 6));
            Assert.Contains("m_TextGrownText text=\"1/" + nLastDay + "\"", screen);

            game.Run("click DailyChallengePanel/m_goCalendar/5", "wait 0.5");
            screen = game.Show();
            // A day already won offers Replay and its crown.
            Assert.Contains("Text text=\"Replay\"", screen);
            Assert.Contains("m_imageCrown image=spriteCalendarCrowns1", screen);

            game.Run("click DailyChallengePanel/m_goCalendar/6", "click DailyChallengePanel/m_buttonPlay", "wait 2");
            screen = game.Show();
            Assert.Equal(52, Cards(screen).Count);
            Assert.Equal(DealType.Challenge, GameManager.Instance.dealType);
            // s_lastMonth is day 1, so AddDays(5) is day 6, the day chosen.
            Assert.Equal(Date(s_lastMonth.AddDays(5)), DataManager.S.challengeDateStr);
            // The deal is line month * 6 of the challenge resource, wrapped by its line count:
            // with 20 lines, month 3 gives 18 and month 4 gives 24 % 20 = 4.
            int nLine = s_lastMonth.Month * 6 % FileMgr.ReadResourcesFile("challenge").Count;
            Assert.Contains("gameIndexText text=\"challenge: " + nLine + "\"", screen);
            Assert.Equal(Tops("challenge", nLine), FaceUp(screen));
            Assert.Contains("DailyChallengeDateDialog", screen);
            // The date dialog shows day/month/year without padding.
            Assert.Contains(" 6/" + s_lastMonth.Month + "/" + s_lastMonth.Year + "\"", screen);
        }
    }

    /// <summary>
    /// Today's reminder at that time, or none once the time has passed.
    /// </summary>
    private static void AssertChallengeReminder(int nHour, int nMinute)
    {
        // Today at the given 24-hour time, checked against DateTime.Now, since time has passed
        // since s_now was read.
        DateTime time = s_now.Date.AddHours(nHour).AddMinutes(nMinute);
        List<com.cocos2d.fendetec.template.LocalNotification> reminders = Reminders(SaConst.challengeNotifyID);
        if (time > DateTime.Now)
        {
            Assert.Single(reminders);
            AssertNear(time, reminders[0].FireTime);
            Assert.Equal("Today's Daily Challenge is waiting for you!", reminders[0].Body);
        }
        else
        {
            Assert.Empty(reminders);
        }
    }

    [Fact]
    public void ReminderSwitchAndTimePickerSetTheChallengeReminder()
    {
        // The reminder is on at 9:30 with keyChallengeNoon 1, which the time picker shows as 09:30
        // PM.
        using (TestGame first = new TestGame())
        using (TestGame game = Start(first, "keyChallengeNotify", 1, "keyChallengeNoon", 1, "keyChallengeHour", 9, "keyChallengeMinute", 30))
        {
            game.Run("wait 1", "click m_buttonDailyChallenge", "wait 1");
            Assert.Contains("ImageOn", game.Show());
            game.Run("click m_buttonNotify", "wait 0.5");
            Assert.Contains("ImageOff", game.Show());
            // The switch is read back from SaPush as well as from its icon.
            Assert.False(SaPush.Current.GetChallengePushIsOpen());
            game.Run("click m_buttonNotify", "wait 0.5");
            Assert.Contains("ImageOn", game.Show());

            game.Run("click m_buttonNotifySet", "wait 1");
            Assert.Contains("m_textTime text=\"09:30 PM\"", game.Show());
            // The wheels (hour, minute, AM/PM from the left, 100 px an item) turned by drags: the
            // hour up two items, the minute one; AM/PM takes five items a step. The drag begins
            // at its first move.
            game.Run("drag 170 540 170 790", "drag 320 540 320 690", "wait 0.5", "click NotifySetDialog/m_buttonDone", "wait 0.5");
            Assert.DoesNotContain("NotifySetDialog", game.Show());
            // Hour 9 became 11 and minute 30 became 31, still PM.
            Assert.Equal(new[] { 11, 31, 1 }, new[] { "keyChallengeHour", "keyChallengeMinute", "keyChallengeNoon" }.Select(k => PlayerPrefs.GetInt(k)));
            // 11:31 PM is 23:31 in the 24-hour time the helper takes.
            AssertChallengeReminder(23, 31);
            // A 610 px drag on the AM/PM wheel is six items, past the five a step, so PM turns to
            // AM.
            game.Run("click m_buttonNotifySet", "wait 1", "drag 470 520 470 1130", "wait 0.5", "click NotifySetDialog/m_buttonDone", "wait 0.5");
            Assert.Equal(0, PlayerPrefs.GetInt("keyChallengeNoon"));
            AssertChallengeReminder(11, 31);
        }
    }

    /// <summary>
    /// Day 10 of last month won, with that many crowns in the month before: a day not won yet shows
    /// the success dialog, with the medal at 10, 20 and every day of the month; the crown is
    /// recorded once the dialog closes. A day already won shows the result at once.
    /// </summary>
    [Theory]
    [InlineData(9, false, "Bronze")]
    [InlineData(19, false, "Silver")]
    [InlineData(-1, false, "Gold")]
    [InlineData(4, false, null)]
    [InlineData(4, true, null)]
    public void ChallengeSuccessDialogAfterANewDayAndItsMedals(int nCrowns, bool bWon, string strMedal)
    {
        int nDays = DateTime.DaysInMonth(s_lastMonth.Year, s_lastMonth.Month);
        // -1 stands for one short of the month's day count. In a 30-day month, 29 crowns become 30
        // for Gold; 9 becomes 10 for Bronze, 19 becomes 20 for Silver, and 4 becomes 5 with no
        // medal.
        nCrowns = nCrowns < 0 ? nDays - 1 : nCrowns;
        string strMonth = s_lastMonth.Year + "-" + s_lastMonth.Month;
        // Last month holds nCrowns crowns, and bWon also records day 10 as already won with flag
        // 0.
        using (TestGame first = new TestGame())
        using (TestGame game = Start(first, "MEDALLIST", Json(strMonth + "-" + nCrowns), "DAILYCHALLENGELIST", bWon ? Json(strMonth + "-10-0") : "[]",
            "DAILYTASKDATE", s_now.ToString("yyyy-MM-dd"), "DAILYTASKLIST", "{\"Challenge\":1}"))
        {
            game.Run("wait 1", "click m_buttonDailyChallenge", "wait 1", "click m_buttonLeft", "click DailyChallengePanel/m_goCalendar/10",
                "click DailyChallengePanel/m_buttonPlay", "wait 2", "click m_buttonCheatWin");
            // A day already won goes straight to the result; a new one shows the success dialog
            // first.
            Until(bWon ? "ResultDialog" : "DailyChallengeSuccessDialog", 30f);
            string screen = game.Show();
            if (bWon)
            {
                Assert.DoesNotContain("DailyChallengeSuccessDialog", screen);
                // Replaying a won day leaves the crown count as it was.
                Assert.Equal(Json(strMonth + "-" + nCrowns), PlayerPrefs.GetString(PlayerStorageMgr.MEDAL_LIST));
                return;
            }
            game.Run("wait 5.5");
            screen = game.Show();
            // With no medal the text is empty and newMedalCount stays 0.
            Assert.Contains("m_SprtieTrophxText text=\"" + (strMedal == null ? string.Empty : "You won the " + strMedal + " medal!") + "\"", screen);
            Assert.Equal(strMedal == null ? 0 : 1, PlayerStorageMgr.S.newMedalCount);
            Until("ResultDialog", 10f);
            screen = game.Show();
            Assert.DoesNotContain("DailyChallengeSuccessDialog", screen);
            // The crown is counted once the dialog has closed: 9 becomes 10 in the first row.
            Assert.Equal(Json(strMonth + "-" + (nCrowns + 1)), PlayerPrefs.GetString(PlayerStorageMgr.MEDAL_LIST));
            Assert.True(DataManager.S.HaveDailyChallengeRecord(s_lastMonth.Year.ToString(), s_lastMonth.Month.ToString(), "10"));
        }
    }

    #endregion

    #region Reminders

    [Fact]
    public void RemindersAreSetAtTheirTimesAndTheChallengeOneGoesOnceTodayIsWon()
    {
        // The challenge reminder an hour from now, today if the clock allows.
        DateTime time = s_now.AddHours(1);
        // If an hour on passes midnight, 23:59 today is used instead, so the reminder still falls
        // today.
        time = time.Date > s_now.Date ? s_now.Date.AddHours(23).AddMinutes(59) : time;
        // The time goes in as the picker's 12-hour keys: 13:05 gives noon 1 and hour 1, and 00:40
        // gives noon 0 and hour 12. The last sign-in was yesterday on day 1, so the dialog shows,
        // and one pause is already counted today.
        using (TestGame first = new TestGame())
        using (TestGame game = Start(first, "keyChallengeNoon", time.Hour / 12, "keyChallengeHour", time.Hour % 12 == 0 ? 12 : time.Hour % 12,
            "keyChallengeMinute", time.Minute, "GETDAILYAWARDTIME", s_now.AddDays(-1).ToShortDateString(), "GETDAILYAWARDDAY", 1,
            SaPush.kTodayPauseTimes, 1, SaPush.kUpdateTime, Utils.ConvertToLocalTimestamp(s_now).ToString()))
        {
            game.Run("wait 1");
            AssertChallengeReminder(time.Hour, time.Minute);

            // Signing in sets a daily-bonus reminder for each of the next seven days.
            game.Run("wait 4", "click doneButton", "wait 1");
            for (int i = 0; i < 7; i++)
            {
                // The ids step by 100 from the base plus 3: base+3 for the first day up to
                // base+603 for the seventh.
                com.cocos2d.fendetec.template.LocalNotification reminder = Assert.Single(Reminders(SaPush.kPushNotificationBaseId + i * 100 + 3));
                // Reminder i fires i + 1 days on, so tomorrow first and a week on last.
                AssertNear(DateTime.Now.AddDays(i + 1), reminder.FireTime);
                Assert.Equal("Your daily bonus is ready. Come and claim it!", reminder.Body);
            }

            // The second pause of the day sets the idle reminder five minutes on.
            Assert.Empty(Reminders((int)Noti.ReminderWakeUp));
            game.Run("pause", "resume");
            com.cocos2d.fendetec.template.LocalNotification idle = Assert.Single(Reminders((int)Noti.ReminderWakeUp));
            AssertNear(DateTime.Now.AddMinutes(5), idle.FireTime);
            // The pause count is back at 0 once the idle reminder is set.
            Assert.Equal(0, PlayerPrefs.GetInt(SaPush.kTodayPauseTimes));

            game.Run("click m_buttonDailyChallenge", "wait 1", "click DailyChallengePanel/m_buttonPlay", "wait 2");
            // With no day chosen in the panel, Play takes today.
            Assert.Equal(Date(s_now), DataManager.S.challengeDateStr);
            game.Run("click m_buttonCheatWin", "wait 1");
            // Winning today's challenge clears its reminder.
            Assert.Empty(Reminders(SaConst.challengeNotifyID));
        }
    }

    #endregion

    #region Rules

    /// <summary>
    /// A day is recorded once, flagged when won on the day itself, and adds a crown to its month;
    /// the list holds this month and last month only. With every day of this month won up to today
    /// the next day to play is the latest one of last month not won, and the panel opens there.
    /// </summary>
    [Fact]
    public void ChallengeRecordsOnceADayWithTodaysFlagAndCountsCrownsPerMonth()
    {
        // Two months before s_lastMonth, older than the list keeps.
        DateTime twoMonthsAgo = s_lastMonth.AddMonths(-1);
        int nLastDay = DateTime.DaysInMonth(s_lastMonth.Year, s_lastMonth.Month);
        using (TestGame first = new TestGame())
        using (TestGame game = Start(first))
        {
            DataManager data = DataManager.S;
            List<string> listExpected = new List<string>();
            // Each day of this month up to today is added twice to show that a repeat is dropped.
            // In the expected list today comes first with flag -1 and the others with -0.
            for (int nDay = s_now.Day; nDay >= 1; nDay--)
            {
                data.AddDailyChallengeData(s_now.Year, s_now.Month + "-" + nDay);
                data.AddDailyChallengeData(s_now.Year, s_now.Month + "-" + nDay);
                listExpected.Add(s_now.Month + "-" + nDay + (nDay == s_now.Day ? "-1" : "-0"));
            }
            data.AddDailyChallengeData(s_lastMonth.Year, s_lastMonth.Month + "-" + nLastDay);
            data.AddDailyChallengeData(s_lastMonth.Year, s_lastMonth.Month + "-3");
            data.AddDailyChallengeData(twoMonthsAgo.Year, twoMonthsAgo.Month + "-3");
            // The entry from two months ago is left out of the expected list, since only this
            // month and last month are kept.
            listExpected.Add(s_lastMonth.Month + "-" + nLastDay + "-0");
            listExpected.Add(s_lastMonth.Month + "-3-0");
            using (TestGame next = game.Restart())
            {
                // Read again so the checks run on what the restarted game loaded.
                data = DataManager.S;
                Assert.Equal(listExpected, data.GetDailyChallengeDataList());
                // Crowns per month: today's day number for this month, 2 for last month and 1 for
                // two months ago, whose medal entry stays although its days are dropped.
                Assert.Equal(new[] { s_now.Year + "-" + s_now.Month + "-" + s_now.Day, s_lastMonth.Year + "-" + s_lastMonth.Month + "-2", twoMonthsAgo.Year + "-" + twoMonthsAgo.Month + "-1" }, data.GetMedalList());
                Assert.True(data.HaveDailyChallengeRecord(s_lastMonth.Year.ToString(), s_lastMonth.Month.ToString(), "3"));
                Assert.False(data.HaveDailyChallengeRecord(s_lastMonth.Year.ToString(), s_lastMonth.Month.ToString(), "4"));
                // Last month's last day is won, so the latest day not won is the one before it:
                // day 29 in a 30-day month, that is s_lastMonth plus nLastDay - 2 days.
                string strNext = Date(s_lastMonth.AddDays(nLastDay - 2));
                Assert.Equal(strNext, data.GetNextDailyChallengeDay(false));
                // Both argument values give the same day here.
                Assert.Equal(strNext, data.GetNextDailyChallengeDay(true));

                next.Run("wait 1", "click m_buttonDailyChallenge", "wait 1");
                // The panel opens on last month, where that day lies, and Right steps to this
                // month.
                Assert.Contains("m_textMonth text=\"" + Month(s_lastMonth) + "\"", next.Show());
                next.Run("click m_buttonRight", "wait 0.5");
                Assert.Contains("m_textMonth text=\"" + Month(s_now) + "\"", next.Show());
            }
        }
    }

    #endregion
}
