namespace Ixberex
{
    /// <summary>
    /// Setting-change messages on the EventSystem bus. Values start at 3000 so they never meet
    /// the other message enums' values.
    /// </summary>
    public enum ePropertyMessage
    {
        ChangeAnimationSpeed = 3000,
        ChangeCardBack,
        ChangeCardFace,
        ChangeCardSize,
        ChangeLeftOrRightHand,
        ChangeTheme,
        ChangeWinAnimation,
    }
}
