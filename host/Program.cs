using System;

// The start: does the engine's part (builds the scene, runs frames, reads commands).
public static class Program
{
    public static int Main(string[] args)
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", GameServer.Start());
        SceneBuilder.Build();
        new Commands(Console.Out).RunAll(Console.In);
        return 0;
    }
}
