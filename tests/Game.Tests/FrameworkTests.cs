/*
 * Checks the base services through a running TestGame: the Timer's once, repeating, endless,
 * cancelled and unscaled posts, the event bus's register, send and unregister rules, and
 * UIDialog's count of open dialogs. Each test first runs "wait 1" so the scene and its singletons
 * exist before they are reached through TMonoSingleton or TSingleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the base layer rests on: Timer, the message bus, the pop count.
/// </summary>
public class FrameworkTests
{
    [Fact]
    public void TimerFiresOnceRepeatsOrIsCancelledInScaledOrRealTime()
    {
        using (TestGame game = new TestGame())
        {
            // The singletons are read only after this wait, because the scene builds them during
            // its first frames.
            game.Run("wait 1");
            Timer timer = TMonoSingleton<Timer>.S;
            List<int> listOnce = new List<int>(), listThree = new List<int>(), listEver = new List<int>(), listCancelled = new List<int>();
            // Over the 1.1 seconds waited below, a 0.3 s single post fires once, at 0.3 s, and its
            // callback gets 1: the argument is the firing's 1-based count.
            timer.Post2Scale(n => listOnce.Add(n), 0.3f);
            // A repeat count of 3 at 0.2 s fires at 0.2, 0.4 and 0.6 s and then stops, giving 1,
            // 2, 3 even though time remains.
            timer.Post2Scale(n => listThree.Add(n), 0.2f, 3);
            // A count of 0 repeats until cancelled: at 0.25, 0.5, 0.75 and 1.0 s within 1.1 s, so
            // four calls.
            int nEver = timer.Post2Scale(n => listEver.Add(n), 0.25f, 0);
            // Cancelling with the id Post2Scale returns, before any time passes, means the
            // callback never runs.
            timer.Cancel(timer.Post2Scale(n => listCancelled.Add(n), 0.3f));
            // Cancelled from its own callback, as AddExpDialog does.
            int nSelf = 0;
            List<int> listSelf = new List<int>();
            // The lambda captures the variable, not its value, so it reads the id assigned here
            // when it first fires at 0.1 s, and the cancel from inside the callback stops every
            // later firing.
            nSelf = timer.Post2Scale(n => { listSelf.Add(n); timer.Cancel(nSelf); }, 0.1f, 0);

            game.Run("wait 1.1");
            Assert.Equal(new[] { 1 }, listOnce);
            Assert.Equal(new[] { 1, 2, 3 }, listThree);
            Assert.Equal(new[] { 1, 2, 3, 4 }, listEver);
            Assert.Empty(listCancelled);
            Assert.Equal(new[] { 1 }, listSelf);

            timer.Cancel(nEver);
            // With timeScale at 0, scaled time stands still, so only the Post2Really timer should
            // fire during the half second that follows.
            Time.timeScale = 0f;
            List<int> listScaled = new List<int>(), listReally = new List<int>();
            timer.Post2Scale(n => listScaled.Add(n), 0.1f);
            timer.Post2Really(n => listReally.Add(n), 0.1f);
            game.Run("wait 0.5");
            Assert.Empty(listScaled);
            Assert.Equal(new[] { 1 }, listReally);
            // Restoring the scale lets the scaled 0.1 s post fire within 0.2 s, and sets timeScale
            // back for whatever runs next.
            Time.timeScale = 1f;
            game.Run("wait 0.2");
            Assert.Equal(new[] { 1 }, listScaled);
            // Still four after 1.8 s in all, since the endless post was cancelled at 1.1 s.
            Assert.Equal(4, listEver.Count);
            Assert.Empty(EngineLoop.Errors);
        }
    }

    [Fact]
    public void MessageReachesItsRegisteredHandlersAndNotAfterUnregistering()
    {
        // The bus keys handlers by the int value of each message, as the key passed to handlers
        // shows, so values shared by two message enums would reach each other's handlers.
        int[] values = Enum.GetValues<eGameMessage>().Select(e => (int)e)
            .Concat(Enum.GetValues<eUICommonMessage>().Select(e => (int)e))
            .Concat(Enum.GetValues<ePropertyMessage>().Select(e => (int)e)).ToArray();
        Assert.Equal(values.Length, values.Distinct().Count());

        using (TestGame game = new TestGame())
        {
            game.Run("wait 1");
            EventSystem bus = TSingleton<EventSystem>.S;
            List<string> listCalls = new List<string>();
            OnEvent first = (key, param) => listCalls.Add("first " + key + " " + string.Join(",", param));
            OnEvent second = (key, param) => listCalls.Add("second " + key + " " + param.Length);

            Assert.True(bus.Register(eGameMessage.Move, first));
            // A second Register of the same handler for the same message returns false, so it is
            // not called twice.
            Assert.False(bus.Register(eGameMessage.Move, first));
            bus.Register(eGameMessage.Move, second);
            bus.Send(eGameMessage.Move, 7, "x");
            int nMove = (int)eGameMessage.Move;
            // Handlers run in registration order and get the int key and the parameters as sent:
            // "7,x" for the first and a length of 2 for the second.
            Assert.Equal(new[] { "first " + nMove + " 7,x", "second " + nMove + " 2" }, listCalls);
            // The top bar, registered by the game, got it as well.
            Assert.Contains("m_textMove text=\"Moves:\\n7\"", game.Show());

            listCalls.Clear();
            Assert.True(bus.UnRegister(eGameMessage.Move, first));
            // UnRegister reports false once the handler is gone.
            Assert.False(bus.UnRegister(eGameMessage.Move, first));
            bus.Send(eGameMessage.Move, 8);
            bus.Send(eGameMessage.ClickUndo);
            // Only the remaining handler saw Move with its one parameter, and ClickUndo, with none
            // of these handlers registered for it, added nothing.
            Assert.Equal(new[] { "second " + nMove + " 1" }, listCalls);
        }
    }

    [Fact]
    public void PopCountIsTheDialogsOpenNowAndCardsWaitForZero()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 1");
            Assert.Equal(0, UIDialog.GetPops());
            var pile = TestScreen.Pile(game.Show());
            string tap = "tap " + pile.x + " " + pile.y;

            // Two dialogs are opened straight through the UI manager, bypassing clicks.
            game.scene.uiMgr.ShowNotEnoughCoin();
            GameObject goName = game.scene.uiMgr.OpenUIDialog(eUIClassName.NameDialog);
            game.Run("wait 0.1");
            Assert.Equal(2, UIDialog.GetPops());
            // Deactivating the dialog's object drops the count at once, with no wait, so the count
            // follows dialogs active now rather than those opened.
            goName.SetActive(false);
            Assert.Equal(1, UIDialog.GetPops());
            // With one dialog still counted, tapping the pile draws nothing.
            game.Run(tap, "wait 0.5");
            Assert.Equal(pile.count, TestScreen.Pile(game.Show()).count);

            game.Run("click CommonDialog/m_buttonClose", "wait 0.1");
            Assert.Equal(0, UIDialog.GetPops());
            game.Run(tap, "wait 0.5");
            // Once the count is back to zero the same tap draws one card from the pile.
            Assert.Equal(pile.count - 1, TestScreen.Pile(game.Show()).count);
        }
    }
}
