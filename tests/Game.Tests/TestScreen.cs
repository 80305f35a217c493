using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// What several test files share: the cards and parts that `show` lists, the deal files the game
/// loads, waiting for a screen or a server's answer, and the menu of a later start.
/// </summary>
public static class TestScreen
{
    /// <summary>
    /// The cards that `show` lists: one (name, sprite, point) a card, its parts left out.
    /// </summary>
    public static List<(string name, string sprite, string point)> Cards(string screen)
    {
        return Regex.Matches(screen, @"^\s*Cards/(\w+) (\S+) (\(\d+, \d+\))$", RegexOptions.Multiline)
            .Select(m => (m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value)).ToList();
    }

    /// <summary>
    /// The place where most cards lie (the pile at a deal): its point as `show` writes it, its x
    /// and y, and how many cards lie there.
    /// </summary>
    public static (string point, int x, int y, int count) Pile(string screen)
    {
        var pile = Cards(screen).GroupBy(c => c.point).OrderByDescending(g => g.Count()).First();
        int[] xy = Regex.Matches(pile.Key, @"\d+").Select(m => int.Parse(m.Value)).ToArray();
        return (pile.Key, xy[0], xy[1], pile.Count());
    }

    /// <summary>
    /// The face-up cards that `show` lists.
    /// </summary>
    public static string[] FaceUp(string screen)
    {
        return Cards(screen).Where(c => c.sprite.StartsWith("front")).Select(c => c.name).ToArray();
    }

    /// <summary>
    /// The lines of `show` from the first object of that name down through its children, or null.
    /// </summary>
    public static string Part(string screen, string name)
    {
        string[] lines = screen.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string trimmed = lines[i].TrimStart();
            if (trimmed == name || trimmed.StartsWith(name + " ") || trimmed.StartsWith(name + "(Clone)"))
            {
                int indent = lines[i].Length - trimmed.Length;
                int end = i + 1;
                while (end < lines.Length && lines[end].Length - lines[end].TrimStart().Length > indent)
                {
                    end++;
                }
                return string.Join("\n", lines, i, end - i);
            }
        }
        return null;
    }

    public static string Part(TestGame game, string name)
    {
        return Part(game.Show(), name);
    }

    /// <summary>
    /// Whether `show` lists an object of that name (a screen, a mark).
    /// </summary>
    public static bool Shows(TestGame game, string name)
    {
        return Part(game, name) != null;
    }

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
    /// Frames of 0.1 s until the condition holds (at most the given game seconds).
    /// </summary>
    public static void Until(Func<bool> condition, float seconds)
    {
        for (float t = 0f; t < seconds && !condition(); t += 0.1f)
        {
            EngineLoop.Step(0.1f);
        }
        Assert.True(condition());
    }

    /// <summary>
    /// Until that screen is open, and one more frame for its Start.
    /// </summary>
    public static void Until(string screen, float seconds)
    {
        Until(() => GameObject.Find(screen + "(Clone)") != null, seconds);
        EngineLoop.Step(0.1f);
    }

    /// <summary>
    /// Runs frames until the condition holds, giving the game server real time to answer.
    /// </summary>
    public static void UntilAnswered(TestGame game, Func<bool> condition)
    {
        for (int i = 0; i < 300 && !condition(); i++)
        {
            game.Run("wait 0.05");
            Thread.Sleep(2);
        }
        Assert.True(condition());
    }

    /// <summary>
    /// The menu as a player who has won once finds it on the next start (the first start deals at
    /// once): arrange changes the saved data on the first start, before it is read again.
    /// </summary>
    public static TestGame Menu(TestGame first, string switches = "", Action arrange = null)
    {
        first.Run("wait 1");
        PlayerStorageMgr.S.totalWinCount = 1;
        if (arrange != null)
        {
            arrange();
        }
        TestGame game = first.Restart(switches);
        game.Run("wait 1");
        return game;
    }
}
