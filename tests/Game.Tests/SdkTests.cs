/*
 * Exercises the ad, purchase, social, server and config layers by starting a TestGame, driving it
 * with scripted commands and waits, and then checking the manager singletons and the counters and
 * flags that JDDJni exposes. Many tests write PlayerPrefs or environment variables and then call
 * Restart, so that the next TestGame reads that state as it starts. Tests that change an
 * environment variable put the old value back in a finally block. KeepConfig edits the stored game
 * config JSON, and Send pushes a method name and text to the platform messenger object. Each Run
 * wait or UntilAnswered gives queued callbacks time to arrive before the asserts run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Ixberex;
using LitJson;
using UnityEngine;
using Xunit;
using static TestScreen;
using com.cocos2d.fendetec.template;
using JDDJni = com.cocos2d.fendetec.template.DDJni;

/// <summary>
/// The SDK jobs (issue 15) and the rules they rest on (issue 7): ads, purchases, social data and
/// the server, the app config, the native side's callbacks and settings.
/// </summary>
public class SdkTests
{
    /// <summary>
    /// These are the two product ids whose prices the purchase test checks. A finished purchase of
    /// PACK1 is expected to add 1200 coins.
    /// </summary>
    private const string PACK1 = "solitairedaily.coins1";
    private const string PACK2 = "solitairedaily.coins2";

    /// <summary>
    /// The getter reads TSingleton&lt;ADMgr&gt;.S on each use, so after a Restart it returns
    /// whatever the singleton holds at that point.
    /// </summary>
    private static ADMgr Ads
    {
        get { return TSingleton<ADMgr>.S; }
    }

    /// <summary>
    /// Writes (or with null removes) one key of the game config kept on the device, read at the
    /// next start.
    /// </summary>
    private static void KeepConfig(string strKey, string strJson)
    {
        // This relies on a JSON object already being stored under kSaGameConfig; its keys are
        // edited in place.
        JsonData config = JsonMapper.ToObject(PlayerPrefs.GetString(SaConst.kSaGameConfig));
        // A null value removes the key, which lets the game fall back to its default.
        // GameConfigAnswersFromTheKeptConfigThenTheDefault does this for giftCD.
        if (strJson == null)
        {
            ((System.Collections.IDictionary)config).Remove(strKey);
        }
        else
        {
            // The value is wrapped as {"v": ...} and v is taken back out, so any JSON text parses
            // into a JsonData value. For example, "2" becomes a number and the adSwitch text
            // becomes a nested object.
            config[strKey] = JsonMapper.ToObject("{\"v\": " + strJson + "}")["v"];
        }
        // Only the stored text changes and the running game is not told, which is why the tests
        // call Restart after KeepConfig.
        PlayerPrefs.SetString(SaConst.kSaGameConfig, config.ToJson());
    }

    private static void Send(string strMethod, string strText)
    {
        // The text is routed by object name, Platform.kMessengerName, and method name. The
        // callback tests below use this path to feed in each native answer.
        UnityPlayer.UnitySendMessage(Platform.kMessengerName, strMethod, strText);
    }

    #region ADMgr

    [Fact]
    public void AdSlotOpensAtItsLevelWhileItsSwitchIsOn()
    {
        using (TestGame game = new TestGame(null, "CheatWin"))
        {
            game.Run("wait 1");
            // Before any win, slot 8 is refused and slot 32 is granted.
            Assert.False(Ads.AskForAnInterstitial(8));
            Assert.True(Ads.AskForAnInterstitial(32));
            // The win raises the level, and the 20 seconds let its dialogs run.
            // GameConfigAnswersFromTheKeptConfigThenTheDefault expects GetAdOpenLevelConfig(8) to
            // be 2, so after the win slot 8 is expected to open.
            game.Run("click m_buttonCheatWin", "wait 20");
            // The count is read after the win, so only the show asked for next is compared.
            int nShown = JDDJni.InterstitialShowCount;
            Assert.True(Ads.ShowInterstitialAD(8));
            game.Run("wait 1");
            Assert.Equal(nShown + 1, JDDJni.InterstitialShowCount);

            // This turns off slot 8's switch while the default stays on. After the restart, slot 8
            // is refused both when asked and when shown, while slot 32 is still granted.
            KeepConfig("adSwitch", "{\"default\": true, \"8\": false}");
            using (TestGame next = game.Restart())
            {
                next.Run("wait 1");
                Assert.False(Ads.AskForAnInterstitial(8));
                Assert.False(Ads.ShowInterstitialAD(8));
                Assert.True(Ads.AskForAnInterstitial(32));
            }
        }
    }

    [Fact]
    public void RewardedVideoTellsTheNewestListenerAndStopsAtTheDailyCap()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 1");
            List<string> results = new List<string>();
            // The show is asked for before any listener is added. Both listeners are then added in
            // the same frame, and only the last added, the one for 26, receives the result.
            Assert.True(Ads.ShowVideoAD(26));
            Ads.AddRewardVideoListener(25, (r, t) => results.Add("25 " + r + " " + t));
            Ads.AddRewardVideoListener(26, (r, t) => results.Add("26 " + r + " " + t));
            game.Run("wait 0.1");
            Assert.Equal(new[] { "26 True RewardedVideo" }, results);
            Assert.Equal(1, PlayerStorageMgr.S.todayWatchVideoCount);

            // Setting today's count to the config's daily maximum reaches the cap without playing
            // more videos. GetVideoADType then reports CoolDownTime and ShowVideoAD refuses.
            PlayerStorageMgr.S.todayWatchVideoCount = SaGameConfig.Current.GetOneDayMaxVideoCount();
            Assert.Equal(ADMgr.AdType.CoolDownTime, Ads.GetVideoADType(26));
            Assert.False(Ads.ShowVideoAD(26));
            game.Run("wait 0.5");
            // A refused show puts up this message on screen.
            Assert.Contains("The video is not available now", game.Show());
            // The refusal neither calls a listener nor reaches the native side, so there is still
            // one result and one video show.
            Assert.Single(results);
            Assert.Equal(1, JDDJni.RewardedVideoShowCount);
        }
    }

    [Fact]
    public void InterstitialStandsInForAMissingVideoOnceAMinute()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 1");
            // With the rewarded-video placement switched off, ShowVideoAD still returns true. The
            // listener is told "True Interstitial", and the interstitial counts toward today's
            // watched videos.
            DGAd.EnablePlacement(DGAd.PLACEMENT_REWARDEDVIDEO, false);
            string result = null;
            Assert.True(Ads.ShowVideoAD(24));
            Ads.AddRewardVideoListener(24, (r, t) => result = r + " " + t);
            game.Run("wait 1");
            Assert.Equal("True Interstitial", result);
            Assert.Equal(1, JDDJni.InterstitialShowCount);
            Assert.Equal(1, PlayerStorageMgr.S.todayWatchVideoCount);

            // Within its cool-down no interstitial stands in: no video, and the video slot is
            // asked for again.
            Assert.Equal(ADMgr.AdType.None, Ads.GetVideoADType(24));
            Assert.False(Ads.ShowVideoAD(24, false));
            // After the refused call, the type for slot 24 goes back to RewardedVideo.
            Assert.Equal(ADMgr.AdType.RewardedVideo, Ads.GetVideoADType(24));
        }
    }

    [Fact]
    public void BannerComesBackWhenEveryPauseIsResumed()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 1");
            // The banner is up one second after start.
            Assert.True(JDDJni.BannerShown);
            // The back dialog pauses the banner for its own B-banner.
            game.Run("click m_buttonPause", "wait 1");
            Assert.False(JDDJni.BannerShown);
            Assert.True(JDDJni.BbannerShown);
            // This adds a second pause from outside the dialog. When the dialog closes and
            // releases its own pause, the banner stays hidden, so pauses are counted rather than
            // kept as one flag.
            Ads.PauseBanner();
            game.Run("click BackDialog/ButtonClose", "wait 1");
            Assert.DoesNotContain("BackDialog", game.Show());
            Assert.False(JDDJni.BbannerShown);
            Assert.False(JDDJni.BannerShown);
            // The first resume balances the test's own pause and brings the banner back. The extra
            // resume that follows leaves it shown.
            Ads.ResumeBanner();
            Assert.True(JDDJni.BannerShown);
            Ads.ResumeBanner();
            Assert.True(JDDJni.BannerShown);
        }
    }

    #endregion

    #region IAPMgr and DGIAP

    [Fact]
    public void PurchaseWaitsInItsCacheAcrossARestartAndPricesComeFromTheStore()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 1");
            IAPMgr iap = IAPMgr.GetInstance();
            // Before the store has answered, the fallback passed in is returned.
            Assert.Equal("$1.99", iap.GetIAPPriceOfProductId(PACK1, "$1.99"));
            // A price is set only for PACK1, and then both ids are validated. PACK2 has no price
            // set, so it keeps its fallback.
            UnityIap.SetPrice(PACK1, "2,29 €");
            DDJni.ValidateIAPIds(new List<string> { PACK1, PACK2 });
            game.Run("wait 0.1");
            Assert.Equal("2,29 €", iap.GetIAPPriceOfProductId(PACK1, "$1.99"));
            Assert.Equal("$4.99", iap.GetIAPPriceOfProductId(PACK2, "$4.99"));

            // Quit while the store's page is up: the answer comes at the next start.
            int nCoins = PlayerStorageMgr.S.coin;
            // Coins are read first so the grant can be measured. The purchase is started and the
            // game restarts before any answer comes.
            iap.StartPurchase(iap.GetAllIapDatas()[0]);
            using (TestGame next = game.Restart())
            {
                next.Run("wait 1");
                // The price learned before the restart is still returned by the new instance.
                Assert.Equal("2,29 €", IAPMgr.GetInstance().GetIAPPriceOfProductId(PACK1, "$1.99"));
                // The finished-purchase text has the shape OnIabPurchaseFinished takes: productId
                // and purchaseTime under purchase, with a null error.
                string paid = "{\"purchase\":{\"productId\":\"" + PACK1 + "\",\"purchaseTime\":1},\"error\":null}";
                Send("OnIabPurchaseFinished", paid);
                next.Run("wait 1");
                // The first delivery credits 1200 coins.
                Assert.Equal(nCoins + 1200, PlayerStorageMgr.S.coin);
                // The same purchase text is sent again and the coin total does not change, so a
                // repeated answer is not credited twice.
                Send("OnIabPurchaseFinished", paid);
                next.Run("wait 1");
                Assert.Equal(nCoins + 1200, PlayerStorageMgr.S.coin);
            }
        }
    }

    [Fact]
    public void SubscriptionsAreReadBackFromBilling()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 0.1");
            DGIAP.Instance.Init();
            Assert.Equal(DGSubsStatus.False, DGIAP.Instance.hasSubScription("sub.week", 0));
            // Starting a subscription that UnityIap has not marked as paid leaves the status
            // False.
            DDJni.StartSubscription("sub.week");
            game.Run("wait 0.1");
            Assert.Equal(DGSubsStatus.False, DGIAP.Instance.hasSubScription("sub.week", 0));

            // Once sub.week is marked paid, the same start call turns the status True.
            UnityIap.SetPaid("sub.week");
            DDJni.StartSubscription("sub.week");
            game.Run("wait 0.1");
            Assert.Equal(DGSubsStatus.True, DGIAP.Instance.hasSubScription("sub.week", 0));
            // Init reads the subscriptions back. sub.week returns as an auto-renewing
            // subscription, and an id never bought gives null.
            DGIAP.Instance.Init();
            DGPurchase sub = DGIAP.Instance.GetSubScription("sub.week");
            Assert.True(sub.isSubscription && sub.isAutoRenewing);
            Assert.Null(DGIAP.Instance.GetSubScription("sub.month"));
        }
    }

    #endregion

    #region SaGameData and the server

    [Fact]
    public void LoginAuthsWithTheServerMailsTheRewardOnceAndLogoutForgets()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 0.1");
            SaGameData data = SaGameData.ShareInstance;
            List<bool> logins = new List<bool>();
            data.eventLoginAccount += b => logins.Add(b);
            bool bLoggedOut = false;
            data.eventLogoutAccount += () => bLoggedOut = true;

            data.Login();
            // Mails are waited for because they arrive after the login answer. By then exactly one
            // login event, true, has been raised.
            UntilAnswered(game, () => SaMailData.ShareInstance.Mails != null);
            Assert.Equal(new[] { true }, logins);
            Assert.True(data.IsLogin());
            // The uid and name asserted here are both built from device-1.
            Assert.Equal("fb:device-1", data.account.uid);
            Assert.Equal("Player device-1", data.account.name);
            // The progress text is cleared once the login finishes.
            Assert.Null(JDDJni.ProgressText);
            // The first login mails one reward of SaConst.loginRewardsCoins coins.
            SaMail mail = Assert.Single(SaMailData.ShareInstance.Mails);
            Assert.Equal("login", mail.type);
            Assert.Equal(SaConst.loginRewardsCoins, mail.coins);

            // A second login keeps the same account key and sends no second login mail. The extra
            // half second gives any second mail time to arrive.
            string key = data.account.key;
            data.Login();
            UntilAnswered(game, () => logins.Count == 2);
            game.Run("wait 0.5");
            Assert.Equal(key, data.account.key);
            Assert.Single(SaMailData.ShareInstance.Mails);

            // Logout raises its event at once and leaves the data neither authed nor logged in.
            data.Logout();
            Assert.True(bLoggedOut);
            Assert.False(data.IsAuth() || data.IsLogin());
        }
    }

    [Fact]
    public void SocialRequestsAnswerThroughTheirEvents()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 0.1");
            SaGameData data = SaGameData.ShareInstance;
            List<string> answers = new List<string>();
            data.eventGameRequest += u => answers.Add("request " + (u == null ? "none" : string.Join(",", u)));
            data.eventAppInvite += b => answers.Add("invite " + b);
            data.eventShare += b => answers.Add("share " + b);
            data.eventGraphRequest += o => answers.Add("graph " + o["path"] + " " + JsonHelper.ContainsKey(o, "err"));
            data.eventFriendsUpdate += a => answers.Add("friends " + string.Join(",", a.friends.Select(f => f.uid + " " + f.name)));

            // The two recipients come back as their uids joined by a comma.
            data.SendRequest("Play", "Join me", new[] { new SaAccount { uid = "fb:7" }, new SaAccount { uid = "fb:8" } });
            game.Run("wait 0.1");
            // With null recipients the request event gets null, which the handler reports as
            // "none".
            data.SendRequest("Play", "Join me", null);
            data.Invite(SaConst.inviteLink, SaConst.inviteImage);
            data.Share("Solitaire", SaConst.shareQuote, string.Empty, SaConst.shareLink);
            data.GraphRequest("me", "fields=name");
            // A second request while the first waits: each answer is told once.
            data.GraphRequest("me/friends", string.Empty);
            // The friends the platform answers with (the local player has none of its own).
            Send("OnPlatformFriends", "[{\"id\":\"7\",\"name\":\"Ann\",\"picture\":{\"data\":{\"url\":\"u7\"}}},{\"id\":\"8\",\"name\":\"Bo\",\"picture\":{\"data\":{\"url\":\"u8\"}}}]");
            // The friends come from the OnPlatformFriends text above. Each uid gets the "fb:"
            // prefix and keeps the name sent.
            data.UpdateFriends();
            game.Run("wait 0.1");
            // The answers arrive in the same order as the calls, each exactly once.
            Assert.Equal(new[] { "request fb:7,fb:8", "request none", "invite True", "share True", "graph me True", "graph me/friends True", "friends fb:7 Ann,fb:8 Bo" }, answers);
            // A share records its time in the config's lastSharestamp.
            Assert.True(SaGameConfig.Current.lastSharestamp > 0);
        }
    }

    [Fact]
    public void GameDataIsReadBackAtTheNextStart()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 0.1");
            SaGameData data = SaGameData.ShareInstance;
            data.account.uid = "fb:1";
            data.account.friends = new[] { new SaAccount { uid = "fb:7", name = "Ann" }, new SaAccount { uid = "fb:8", name = "Bo" } };
            data.AddReqs(new[] { "fb:7" });
            data.AddGives(new[] { "fb:8" });
            data.ShareRewards = true;
            // The same code is added twice but is read back only once.
            data.AddPromotionCode("CODE1");
            data.AddPromotionCode("CODE1");
            // The data is saved locally before the restart, so the new start can read it back.
            data.SaveOnLocal();
            using (TestGame next = game.Restart())
            {
                next.Run("wait 0.1");
                SaGameData read = SaGameData.ShareInstance;
                // The restart builds a fresh instance that holds the read-back values.
                Assert.NotSame(data, read);
                Assert.Equal("fb:1", read.account.uid);
                Assert.Equal("fb:8", Assert.Single(read.FriendsReq).uid);
                Assert.Equal("fb:7", Assert.Single(read.FriendsGive).uid);
                Assert.True(read.ShareRewards);
                Assert.True(read.ContainPromotionCode("CODE1"));
                Assert.Single(read.promotions);
                Assert.False(read.ContainPromotionCode("CODE2"));
            }
        }
    }

    [Fact]
    public void HeartsComeBackOneEveryPeriodUntilFull()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 0.1");
            SaGameData data = SaGameData.ShareInstance;
            // Every stamp in this test is in Unix seconds relative to this moment.
            double dNow = Utils.ConvertToUnixTimestamp(DateTime.Now);
            data.Hearts = 6;
            // Due 350 s ago: that heart and one more a period later; the next is due then.
            data.HeartStamp = dNow - 350;
            game.Run("wait 0.1");
            // Six hearts become eight, and the stamp moves two periods on from dNow - 350. The 3
            // sets the decimal places compared.
            Assert.Equal(8, data.Hearts);
            Assert.Equal(dNow - 350 + 2 * SaConst.recorveySecs, data.HeartStamp, 3);

            // Ten periods overdue fills the hearts to SaConst.maxTimes, and a stamp of 0 means no
            // heart is due.
            data.HeartStamp = dNow - 10 * SaConst.recorveySecs;
            game.Run("wait 0.1");
            Assert.Equal(SaConst.maxTimes, data.Hearts);
            Assert.Equal(0, data.HeartStamp);

            // One spent: the clock starts now.
            data.Hearts = SaConst.maxTimes - 1;
            // Dropping one below full starts the clock. The next heart is due about one period
            // from now, with a few seconds of slack for the waits.
            game.Run("wait 0.1");
            Assert.Equal(SaConst.maxTimes - 1, data.Hearts);
            Assert.InRange(data.HeartStamp - dNow, SaConst.recorveySecs - 1, SaConst.recorveySecs + 5);
        }
    }

    [Fact]
    public void ServerClientReportsRefusalsAndUnreachableServers()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 0.1");
            List<string> results = new List<string>();
            // Each answer is written as the result's JSON or "null", then the error, then the key
            // from the parameters.
            SaIServer.Current.eventReadMail += (r, e, p) => results.Add((r == null ? "null" : r.ToJson()) + " " + e + " " + p["key"]);
            SaIServer.Current.ReadMail("no-such-key");
            UntilAnswered(game, () => results.Count == 1);
            // An unknown key is answered with no result and SaConst.err_key_invalid, and the key
            // it was asked with is echoed back.
            Assert.Equal("null " + SaConst.err_key_invalid + " no-such-key", results[0]);

            // The current URL is kept so the finally block can restore it.
            string strUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            // Binding port 0 gets a free loopback port. Stopping the listener at once leaves the
            // new URL pointing at a port with nothing listening.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int nPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + nPort);
            try
            {
                // The restarted game reads the new URL when it starts.
                using (TestGame next = game.Restart())
                {
                    next.Run("wait 0.1");
                    // A handler is added on the new server's instance, and its answer is checked
                    // at index 1 of results.
                    SaIServer.Current.eventReadMail += (r, e, p) => results.Add((r == null ? "null" : r.ToJson()) + " " + (e != null));
                    SaIServer.Current.ReadMail("k");
                    SaGameData data = SaGameData.ShareInstance;
                    bool? bLogin = null;
                    data.eventLoginAccount += b => bLogin = b;
                    data.Login();
                    UntilAnswered(next, () => bLogin != null && results.Count == 2);
                    Assert.Equal("null True", results[1]);
                    // With no server reachable, the login reports false, nothing is authed, and
                    // the progress text is still cleared.
                    Assert.False(bLogin.Value);
                    Assert.False(data.IsAuth());
                    Assert.Null(JDDJni.ProgressText);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", strUrl);
            }
        }
    }

    #endregion

    #region AppConfig, DDJni, the config and the native callbacks

    [Fact]
    public void AppConfigReadsTheBundledConfigAndKeepsItWhenNoServerAnswers()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 0.1");
            AppConfig config = AppConfig.Instance;
            // These are the values of the bundled appconfig as the game reads them at start.
            Assert.Equal(2, config.GetNoADTimes());
            Assert.False(config.ShouldShowStartFull() || config.ShouldShowAdvancePlay());
            Assert.True(config.ShouldShowBattery());
            Assert.Equal(new[] { 1f, 0.5f, 0.5f, 0.5f, 0f }, new[] { config.GetCBRateMiniGame(), config.GetCBDelay(), config.GetInterstritialDelay(), config.GetCloseOverDelay(), config.GetCloseShopDelay() });
            Assert.Equal(new[] { 3, 120, 2 }, new[] { config.GetFreqCB(), config.GetSecondsCB(), config.GetHBannerShowTime() });

            // OnGameStart turns newbie mode on. Two OnGameOver calls end it, and ShouldShowCB
            // turns true only after the third.
            config.OnGameStart();
            Assert.True(config.IsNewBeeModel());
            config.OnGameOver();
            config.OnGameOver();
            Assert.False(config.IsNewBeeModel());
            Assert.False(config.ShouldShowCB());
            config.OnGameOver();
            Assert.True(config.ShouldShowCB());

            // The check for a newer config finds no server.
            for (int i = 0; i < 20; i++)
            {
                game.Run("wait 0.1");
                Thread.Sleep(100);
            }
            // With no server answer, nothing is stored under the file or version key, and the
            // bundled values stay.
            Assert.Equal(string.Empty, PlayerPrefs.GetString(AppConfig.kConfigFile) + PlayerPrefs.GetString(AppConfig.kConfigVersion));
            Assert.Equal(2, config.GetNoADTimes());
            Assert.Equal(2, config.GetNewBeePlayTimes());

            // A kept config that turns the advance play on without its count waits 3 games.
            string strConfig = Resources.Load<TextAsset>("appconfig").text;
            // The replacement strings must match the bundled text exactly, or the stored config
            // would be unchanged. The result turns advance play on and drops its count.
            PlayerPrefs.SetString(AppConfig.kConfigFile, strConfig.Replace("\"showadvanceplay\": false", "\"showadvanceplay\": true").Replace("\"advanceplays\": 3,", string.Empty));
            using (TestGame next = game.Restart())
            {
                next.Run("wait 0.1");
                config = AppConfig.Instance;
                // Without its count, advance play shows only after the third game over.
                config.OnGameOver();
                config.OnGameOver();
                Assert.False(config.ShouldShowAdvancePlay());
                config.OnGameOver();
                Assert.True(config.ShouldShowAdvancePlay());
            }
        }
    }

    [Fact]
    public void TestSwitchesAndTheCountryComeFromTheNativeSide()
    {
        string strCountry = Environment.GetEnvironmentVariable("GAME_COUNTRY");
        try
        {
            using (TestGame game = new TestGame())
            {
                game.Run("wait 1");
                // Without the CheatWin switch the cheat button is absent.
                Assert.DoesNotContain("m_buttonCheatWin", game.Show());
                Assert.Equal(ADMgr.AdType.RewardedVideo, Ads.GetVideoADType(24));
                // This policy sends rewarded-video slots to an interstitial in DE and to a
                // rewarded video everywhere else.
                KeepConfig("adPolicy", "{\"RewardedVideo\": {\"DE\": [{\"type\": \"Interstitial\", \"grade\": 1}], \"default\": [{\"type\": \"RewardedVideo\", \"grade\": 1}]}}");
                Environment.SetEnvironmentVariable("GAME_COUNTRY", "DE");
                using (TestGame next = game.Restart("CheatWin"))
                {
                    next.Run("wait 1");
                    Assert.Contains("m_buttonCheatWin", next.Show());
                    Assert.Equal(ADMgr.AdType.Interstitial, Ads.GetVideoADType(24));
                    // The country is read on each call, so changing the variable changes the
                    // answer without a restart.
                    Environment.SetEnvironmentVariable("GAME_COUNTRY", "US");
                    Assert.Equal(ADMgr.AdType.RewardedVideo, Ads.GetVideoADType(24));
                }
            }
        }
        finally
        {
            // The variable is restored even when an assert fails.
            Environment.SetEnvironmentVariable("GAME_COUNTRY", strCountry);
        }
    }

    [Fact]
    public void GameConfigAnswersFromTheKeptConfigThenTheDefault()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 0.1");
            KeepConfig("oneDayMaxVideoCount", "2");
            KeepConfig("giftCD", null);
            using (TestGame next = game.Restart())
            {
                // No wait is needed here, since the config is read as soon as the restart returns.
                SaGameConfig config = SaGameConfig.Current;
                Assert.Equal(2, config.GetOneDayMaxVideoCount());
                // With giftCD removed from the kept config, the default of 600 is returned.
                Assert.Equal(600, config.GetGiftCD());
                Assert.Equal(new[] { 1, 2, 3 }, new[] { config.GetAdOpenLevelConfig(1), config.GetAdOpenLevelConfig(8), config.GetAdOpenLevelConfig(31) });
                Assert.True(config.GetAdSwitchConfig(31));
                Assert.Equal(0.5f, config.GetAdDelay(5));
                SaAdPolicy policy = config.GetAdPolicy(ADMgr.AdType.BBanner, "FR");
                // For FR, the BBanner policy lists BBanner and then Native.
                Assert.Equal(new[] { ADMgr.AdType.BBanner, ADMgr.AdType.Native }, policy.sortedAdTypes);
                Assert.Equal(15, config.GetGameDifficulty().Length);
                Assert.Equal(0f, SaAppConfig.GetCBInterstitialRate());
            }
        }
    }

    [Fact]
    public void NativeCallbackTextsReachTheirEventsParsed()
    {
        using (TestGame game = new TestGame())
        {
            game.Run("wait 1");
            List<string> got = new List<string>();
            // Each purchase is written as its id, time, subscription flag and auto-renew flag, or
            // "null".
            Func<DGPurchase, string> text = p => p == null ? "null" : p.productId + " " + p.purchaseTimeMs + " " + p.isSubscription + " " + p.isAutoRenewing;
            Platform.UnityMessenger.eventRewardedVideoResult += b => got.Add("video " + b);
            Platform.UnityMessenger.eventInterstitialDismissed += t => got.Add("dismissed " + t);
            Platform.UnityMessenger.eventPlatformLogin += t => got.Add("login " + t);
            UnityMessenger.eventIabPurchaseFinished += (p, e) => got.Add("purchase " + text(p) + " " + e);
            UnityMessenger.eventIabSubscriptions += s => got.Add("subs " + string.Join(",", s.Select(text)));
            UnityMessenger.eventIabRestoreFinished += p => got.Add("restore " + text(p));
            UnityMessenger.eventIabValidateFinished += t => got.Add("prices " + t);
            int nCoins = PlayerStorageMgr.S.coin;

            Send("OnRewardedVideoResult", "0");
            Send("OnRewardedVideoResult", "1");
            Send("OnInterstitialDismissed", "8_2_5");
            Send("startInterstitialDidClose", "start");
            // This purchase has autoRenewing false yet is read as a subscription. The null error
            // joins as an empty string, which leaves the trailing space in the expected text.
            Send("OnIabPurchaseFinished", "{\"purchase\":{\"productId\":\"sub.week\",\"purchaseTime\":1500,\"autoRenewing\":false},\"error\":null}");
            Send("OnIabPurchaseFinished", "{\"purchase\":null,\"error\":\"cancelled\"}");
            // A missing autoRenewing reads as False, and text that is not JSON gives an empty
            // list, "subs ".
            Send("OnIabSubscriptions", "[{\"productId\":\"a\",\"purchaseTime\":1,\"autoRenewing\":true},{\"productId\":\"b\",\"purchaseTime\":2}]");
            Send("OnIabSubscriptions", "not json");
            Send("OnIabRestoreFinished", "{\"productId\":\"c\",\"purchaseTime\":3,\"autoRenewing\":true}");
            Send("OnIabValidateFinished", "{\"a\":\"$1\"}");
            Send("OnPlatformLogin", "{\"userID\":\"9\"}");
            // "25" adds 25 coins, while "many" adds none and raises none of the events listened to
            // here.
            Send("OnTapjoyAddCurrency", "25");
            Send("OnTapjoyAddCurrency", "many");
            game.Run("wait 0.1");

            Assert.Equal(new[]
            {
                "video False", "video True", "dismissed 8_2_5", "dismissed start",
                "purchase sub.week 1500 True False ", "purchase null cancelled",
                "subs a 1 True True,b 2 False False", "subs ", "restore c 3 True True",
                "prices {\"a\":\"$1\"}", "login {\"userID\":\"9\"}",
            }, got);
            Assert.Equal(nCoins + 25, PlayerStorageMgr.S.coin);
        }
    }

    #endregion
}
