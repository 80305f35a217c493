using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class StartTests
{
    /// <summary>
    /// The cards that `show` lists: one (name, sprite, point) a card, its parts left out.
    /// </summary>
    public static List<(string name, string sprite, string point)> Cards(string screen)
    {
        return Regex.Matches(screen, @"^\s*Cards/(\w+) (\S+) (\(\d+, \d+\))$", RegexOptions.Multiline)
            .Select(m => (m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value)).ToList();
    }

    [Fact]
    public void FirstStartDealsDrawsAndTheNextStartReadsTheSavedData()
    {
        using (TestGame game = new TestGame(null, "CheatWin"))
        {
            game.Run("wait 2");
            var cards = Cards(game.Show());
            Assert.Equal(52, cards.Select(c => c.name).Distinct().Count());
            var pile = cards.GroupBy(c => c.point).OrderByDescending(g => g.Count()).First();
            Assert.Equal(24, pile.Count());
            Assert.All(pile, c => Assert.StartsWith("CardBacks/", c.sprite));
            Assert.Equal(7, cards.Count(c => c.sprite.StartsWith("front")));

            string[] point = Regex.Matches(pile.Key, @"\d+").Select(m => m.Value).ToArray();
            game.Run("tap " + point[0] + " " + point[1], "wait 1");
            cards = Cards(game.Show());
            Assert.Equal(23, cards.Count(c => c.point == pile.Key));
            Assert.Equal(8, cards.Count(c => c.sprite.StartsWith("front")));

            game.Run("click m_buttonCheatWin", "wait 20");
            Assert.Contains("text=\"Lv.2\"", game.Show());
            using (TestGame next = game.Restart())
            {
                next.Run("wait 2");
                Assert.Contains("text=\"Lv.2\"", next.Show());
            }
        }
    }
}
