/*
 * Plays a fresh start through the host's commands: it checks the first deal, draws one card from
 * the pile, wins through the CheatWin switch, and then restarts on the same data folder to check
 * the saved level and that one IAPMgr remains after a second boot object.
 */
using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartDealsDrawsAndTheNextStartReadsTheSavedData()
    {
        using (TestGame game = new TestGame(null, "CheatWin"))
        {
            game.Run("wait 2");
            string screen = game.Show();
            var cards = TestScreen.Cards(screen);
            Assert.Equal(52, cards.Select(c => c.name).Distinct().Count());
            var pile = TestScreen.Pile(screen);
            // 52 cards less the 28 dealt into seven columns (1+2+…+7) leaves 24 in the pile, and
            // the seven column tops lie face up.
            Assert.Equal(24, pile.count);
            Assert.All(cards.Where(c => c.point == pile.point), c => Assert.StartsWith("CardBacks/", c.sprite));
            Assert.Equal(7, cards.Count(c => c.sprite.StartsWith("front")));

            // A tap on the pile turns one card face up, so the pile goes from 24 to 23 and the
            // face-up count from 7 to 8.
            game.Run("tap " + pile.x + " " + pile.y, "wait 1");
            cards = TestScreen.Cards(game.Show());
            Assert.Equal(23, cards.Count(c => c.point == pile.point));
            Assert.Equal(8, cards.Count(c => c.sprite.StartsWith("front")));

            game.Run("click m_buttonCheatWin", "wait 20");
            Assert.Contains("text=\"Lv.2\"", game.Show());
            // Restart quits and builds a new game on the same folder, so Lv.2 there can only come
            // from the saved data.
            using (TestGame next = game.Restart())
            {
                next.Run("wait 2");
                Assert.Contains("text=\"Lv.2\"", next.Show());

                // The boot scene loaded once more keeps the one global-resources object.
                UnityEngine.Object.Instantiate(UnityEngine.GameObject.Find("Inits"));
                next.Run("wait 0.1");
                Assert.Single(UnityEngine.EngineLoop.SceneObjects(), o => o.GetComponent<IAPMgr>() != null);
            }
        }
    }
}
