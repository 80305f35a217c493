using System;
using System.IO;
using System.Linq;
using LitJson;

/// <summary>
/// What several test files read: the deal files the game loads and the cards that `show` lists.
/// </summary>
public static class TestScreen
{
    /// <summary>
    /// A line of a deal file (`easy`, `win`, `challenge`): the 52 card numbers, then the score.
    /// </summary>
    public static JsonData Deal(string file, int line)
    {
        return JsonMapper.ToObject(File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", file + ".txt"))[line]);
    }

    /// <summary>
    /// The face-up top card of each column for a deal line (cards 1..52, 13 a suit).
    /// </summary>
    public static string[] Tops(string file, int line)
    {
        JsonData deal = Deal(file, line);
        return Enumerable.Range(0, 7).Select(i => CardName((int)deal[i * (i + 3) / 2])).ToArray();
    }

    private static string CardName(int n)
    {
        return (ConstData.eCardSuit)((n - 1) / 13 + 1) + "_" + ((n - 1) % 13 + 1);
    }

    /// <summary>
    /// The names of the face-up cards that `show` lists.
    /// </summary>
    public static string[] FaceUp(string screen)
    {
        return StartTests.Cards(screen).Where(c => c.sprite.StartsWith("front")).Select(c => c.name).ToArray();
    }
}
