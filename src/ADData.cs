/// <summary>
/// Ad position ids of the game's own interstitial slots, passed to ADMgr like the literal ids used
/// elsewhere (which leave these numbers free).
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
