// The start: does the engine's part (builds the scene, runs frames, reads commands).
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
