namespace Ixberex
{
    /// <summary>
    /// Log shows a message when Log.Level is at or above the message's level, so each member
    /// shows everything listed before it.
    /// </summary>
    public enum LogLevel
    {
        Exception,
        Error,
        Warning,
        Normal,
        Verbose,
    }
}
