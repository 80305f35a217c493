/// <summary>
/// Ad position ids of the game's own interstitial slots (the same kind of id as the literal ids
/// passed to ADMgr elsewhere, which use 1, 6 to 10, 12 to 14, 18, 20 to 22 and 24 to 34).
/// </summary>
public static class ADData
{
    public static class PositionId
    {
        public const int PauseAd = 3;
        public const int ReplayAd = 4;
        public const int StartGameAd = 5;
    }
}
