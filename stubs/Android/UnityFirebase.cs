// Stand-in for the Java class com.cocos2d.fendetec.template.UnityFirebase (dynamic links, analytics).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.cocos2d.fendetec.template
{
    /// <summary>
    /// Firebase without its servers: links are built in the long form (no shortening service), the
    /// game was never opened through a link, and analytics events are kept in a list.
    /// </summary>
    [JavaClass("com.cocos2d.fendetec.template.UnityFirebase")]
    public static class UnityFirebase
    {
        private static readonly List<string> m_listLoggedEvents = new List<string>();

        /// <summary>
        /// Analytics events logged, as "eventId" or "eventId paramsJson".
        /// </summary>
        public static IReadOnlyList<string> LoggedEvents
        {
            get { return m_listLoggedEvents; }
        }

        /// <summary>
        /// The long dynamic link: https://DOMAIN/?link=LINK&amp;apn=PACKAGE&amp;isi=APPSTOREID.
        /// </summary>
        public static string buildLink(string link, string domain, string appstoreId, string pkg, bool shorten)
        {
            string strHost = domain ?? string.Empty;
            if (!strHost.StartsWith("http://") && !strHost.StartsWith("https://"))
            {
                strHost = "https://" + strHost;
            }
            return strHost.TrimEnd('/') + "/?link=" + Uri.EscapeDataString(link ?? string.Empty)
                + "&apn=" + Uri.EscapeDataString(pkg ?? string.Empty)
                + "&isi=" + Uri.EscapeDataString(appstoreId ?? string.Empty);
        }

        /// <summary>
        /// No link opened the game: nothing is left to handle and the url is empty.
        /// </summary>
        public static string getDynamicLinks()
        {
            return "{\"isComplete\":true,\"url\":\"\"}";
        }

        public static void removeDynamicLink(string url)
        {
        }

        public static void analyticsLogEvent(string eventId, string paramsJson)
        {
            m_listLoggedEvents.Add(string.IsNullOrEmpty(paramsJson) ? eventId : eventId + " " + paramsJson);
        }
    }
}
