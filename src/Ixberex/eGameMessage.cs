namespace Ixberex
{
    /// <summary>
    /// Game-play messages on the EventSystem bus. Values start at 1000 so they never meet the
    /// other message enums' values.
    /// </summary>
    public enum eGameMessage
    {
        ChangeScore = 1000,
        ClickShowHint,
        ClickUndo,
        Move,
        ProcessAddExpOver,
        ProcessBestScoreOver,
        ProcessDailyChallengeOver,
        ProcessDailyTaskOver,
        RefreshTime,
        ShowChallengeDate,
        UseMagicWand,
    }
}
