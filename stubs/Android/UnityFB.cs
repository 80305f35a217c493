// Stand-in for the Java class com.cocos2d.fendetec.template.UnityFB (Facebook sign-in, graph, requests, sharing).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;

namespace com.cocos2d.fendetec.template
{
    /// <summary>
    /// Facebook as a local account: signing in always succeeds as the device's own user (its id is
    /// the GAME_DEVICE_ID setting), who has no friends; dialogs (request, invite, share) complete at
    /// once. Every answer goes to the game's messenger object.
    /// </summary>
    [JavaClass("com.cocos2d.fendetec.template.UnityFB")]
    public static class UnityFB
    {
        private const string kMessenger = "UnityMessenger";

        private static bool m_bLogin;
        private static readonly List<string> m_listLoggedEvents = new List<string>();

        /// <summary>
        /// App events logged, as "eventId" or "eventId paramsJson".
        /// </summary>
        public static IReadOnlyList<string> LoggedEvents
        {
            get { return m_listLoggedEvents; }
        }

        private static string UserId
        {
            get { return DDJni.getDeviceId(); }
        }

        /// <summary>
        /// The login token as the game parses it: {"userID":…, "tokenString":…}.
        /// </summary>
        private static string TokenJson()
        {
            JsonObject token = new JsonObject();
            token["userID"] = UserId;
            token["tokenString"] = "token-" + UserId;
            return token.ToJsonString();
        }

        public static bool isLogin()
        {
            return m_bLogin;
        }

        public static bool isMessengerInstalled()
        {
            return true;
        }

        /// <summary>
        /// The login token JSON, or "" when not signed in.
        /// </summary>
        public static string getToken()
        {
            return m_bLogin ? TokenJson() : string.Empty;
        }

        /// <summary>
        /// No app invite has produced a promotion code.
        /// </summary>
        public static string getPromotionCodes()
        {
            return string.Empty;
        }

        public static void login(string perms)
        {
            m_bLogin = true;
            UnityPlayer.UnitySendMessage(kMessenger, "OnPlatformLogin", TokenJson());
        }

        public static void logout()
        {
            m_bLogin = false;
        }

        /// <summary>
        /// Answers {"path":…, "result":…}; only "me" is known (id, name and an empty picture url).
        /// Anything else, or no sign-in, answers {"path":…, "err":…}.
        /// </summary>
        public static void graphRequest(string path, string param)
        {
            JsonObject answer = new JsonObject();
            answer["path"] = path;
            if (!m_bLogin)
            {
                answer["err"] = "not logged in";
            }
            else if (path == "me")
            {
                JsonObject me = new JsonObject();
                me["id"] = UserId;
                me["name"] = "Player " + UserId;
                me["picture"] = new JsonObject { ["data"] = new JsonObject { ["url"] = string.Empty } };
                answer["result"] = me;
            }
            else
            {
                answer["err"] = "unknown path";
            }
            UnityPlayer.UnitySendMessage(kMessenger, "OnPlatformGraphRequest", answer.ToJsonString());
        }

        /// <summary>
        /// The local user has no friends.
        /// </summary>
        public static void fetchFriends(int limits, string param)
        {
            UnityPlayer.UnitySendMessage(kMessenger, "OnPlatformFriends", "[]");
        }

        /// <summary>
        /// The request goes to the given recipients (a comma-separated list of ids): {"to":[…]}.
        /// With none there is no friend to pick, so it answers {"err":…}.
        /// </summary>
        public static void sendRequest(string title, string message, string recipients, int filter)
        {
            JsonArray to = new JsonArray();
            foreach (string strId in (recipients ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                to.Add(strId);
            }
            JsonObject answer = new JsonObject();
            if (to.Count > 0)
            {
                answer["to"] = to;
            }
            else
            {
                answer["err"] = "no recipients";
            }
            UnityPlayer.UnitySendMessage(kMessenger, "OnPlatformGameRequest", answer.ToJsonString());
        }

        public static void invite(string appLink, string imageURL, string promotionCode, string promotionText)
        {
            UnityPlayer.UnitySendMessage(kMessenger, "OnPlatformAppInvite", "{\"didComplete\":1}");
        }

        public static void share(string title, string content, string image, string link)
        {
            UnityPlayer.UnitySendMessage(kMessenger, "OnPlatformShare", "{}");
        }

        public static void share2Messenger(string pageId, string title, string content, string image, string link, string button)
        {
            UnityPlayer.UnitySendMessage(kMessenger, "OnPlatformShare", "{}");
        }

        public static void logEvent(string eventId, string paramsJson)
        {
            m_listLoggedEvents.Add(string.IsNullOrEmpty(paramsJson) ? eventId : eventId + " " + paramsJson);
        }

        public static void logEventAchievedLevel(string levelId)
        {
            m_listLoggedEvents.Add("fb_mobile_level_achieved " + levelId);
        }

        public static void logEventCompletedTutorial(bool success, string contentId)
        {
            m_listLoggedEvents.Add("fb_mobile_tutorial_completion " + contentId + " " + (success ? "1" : "0"));
        }
    }
}
