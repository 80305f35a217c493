/// <summary>
/// Local notification ids. SaPush schedules the idle reminder as ReminderWakeUp and the daily bonus
/// reminders as 11000 + i * 100 + ReminderDailyBonus. Its CheckRetain looks for 11002 and for
/// 11000 + i * 10 + 3, so of the daily bonus reminders only the first (11003) is among them.
/// </summary>
public enum Noti
{
    ReminderDailyBonus = 3,
    ReminderChallenge = SaConst.challengeNotifyID,
    ReminderWakeUp = SaPush.kPushNotificationBaseId + 2,
}
