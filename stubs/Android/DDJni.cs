// Stand-in for the Java class com.cocos2d.fendetec.template.DDJni (ads, notifications, device facts, app tools).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.cocos2d.fendetec.template
{
    /// <summary>
    /// The native helper that DDJni_Android and DGAd_Android call by name. Every ad kind is always
    /// loaded (only a disabled placement has none). A shown interstitial or rewarded video ends at
    /// once and answers the game's messenger object; banners, native ads and the stickee keep their
    /// shown state, which tests read through the static properties below. Device facts and the test
    /// switches come from the settings (environment variables).
    /// </summary>
    [JavaClass("com.cocos2d.fendetec.template.DDJni")]
    public static class DDJni
    {
        private const string kMessenger = "UnityMessenger";

        /// <summary>
        /// Height of a standard phone banner in native pixels.
        /// </summary>
        private const float kBannerHeight = 50f;

        private static readonly List<LocalNotification> m_listNotifications = new List<LocalNotification>();
        private static readonly List<string> m_listOpenedPages = new List<string>();
        private static readonly List<string> m_listAlerts = new List<string>();
        private static readonly List<string> m_listLoggedEvents = new List<string>();
        private static readonly HashSet<string> m_setDisabledPlacements = new HashSet<string>();

        #region test-facing state

        public static bool BannerShown { get; private set; }
        public static bool BannerTop { get; private set; }
        public static string BannerToken { get; private set; }
        public static bool StickeeShown { get; private set; }
        public static bool NativeAdShown { get; private set; }
        public static string NativeAdToken { get; private set; }
        public static bool NativeAdExitShown { get; private set; }
        public static bool NativeAdXShown { get; private set; }
        public static bool BbannerShown { get; private set; }
        public static string BbannerToken { get; private set; }

        /// <summary>
        /// Full-screen ads shown so far (each ended at once).
        /// </summary>
        public static int InterstitialShowCount { get; private set; }
        public static int RewardedVideoShowCount { get; private set; }

        /// <summary>
        /// The text of the progress dialog on screen, or null when none is.
        /// </summary>
        public static string ProgressText { get; private set; }
        public static bool LoadingIndicatorShown { get; private set; }

        /// <summary>
        /// The scheduled local notifications, in the order they were set.
        /// </summary>
        public static IReadOnlyList<LocalNotification> Notifications
        {
            get { return m_listNotifications; }
        }

        /// <summary>
        /// Outside pages opened: "rate-app", "privacy-policy", "app-store:PACKAGE", "more-games",
        /// "charging-boost".
        /// </summary>
        public static IReadOnlyList<string> OpenedPages
        {
            get { return m_listOpenedPages; }
        }

        /// <summary>
        /// System alerts shown, as "title|message".
        /// </summary>
        public static IReadOnlyList<string> Alerts
        {
            get { return m_listAlerts; }
        }

        public static IReadOnlyList<string> LoggedEvents
        {
            get { return m_listLoggedEvents; }
        }

        #endregion

        #region settings

        /// <summary>
        /// A setting from the environment; unset or empty gives the default.
        /// </summary>
        private static string Setting(string strName, string strDefault)
        {
            string strValue = Environment.GetEnvironmentVariable(strName);
            return string.IsNullOrEmpty(strValue) ? strDefault : strValue;
        }

        public static string getAppVersion()
        {
            return Setting("GAME_APP_VERSION", "1.0.0");
        }

        public static string getAppID()
        {
            return Setting("GAME_APP_ID", "app");
        }

        public static string getDeviceId()
        {
            return Setting("GAME_DEVICE_ID", "device-1");
        }

        public static string getCountryCode()
        {
            return Setting("GAME_COUNTRY", "US");
        }

        public static string getLanguageCode()
        {
            return Setting("GAME_LANGUAGE", "en");
        }

        /// <summary>
        /// True for a key listed in GAME_TEST_SWITCHES (comma-separated).
        /// </summary>
        public static bool isTestOn(string key)
        {
            string[] arrKeys = Setting("GAME_TEST_SWITCHES", string.Empty).Split(',');
            for (int i = 0; i < arrKeys.Length; ++i)
            {
                if (arrKeys[i].Trim() == key)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region full-screen ads

        /// <summary>
        /// The ad is closed at once and the messenger told by this method (the startup ad has its own).
        /// </summary>
        private static void EndInterstitial(string token, string strMethod = "OnInterstitialDismissed")
        {
            CoverGame();
            InterstitialShowCount++;
            Debug.Log("DDJni interstitial shown " + token);
            UnityPlayer.UnitySendMessage(kMessenger, strMethod, token ?? string.Empty);
        }

        private static void EndRewardedVideo(string token)
        {
            CoverGame();
            RewardedVideoShowCount++;
            Debug.Log("DDJni rewarded video shown " + token);
            UnityPlayer.UnitySendMessage(kMessenger, "OnRewardedVideoResult", "1");
        }

        /// <summary>
        /// A full-screen ad covers the game: the app pauses while it shows and resumes when it is
        /// closed (the game tells this pause from the user's by DDJni.isPausedByApp).
        /// </summary>
        private static void CoverGame()
        {
            EngineLoop.Pause(true);
            EngineLoop.Pause(false);
        }

        private static bool IsPlacementOn(string placement)
        {
            return !m_setDisabledPlacements.Contains(placement ?? string.Empty);
        }

        public static bool isInterstritialReady()
        {
            return true;
        }

        public static bool isInterstritialOnlyReady()
        {
            return true;
        }

        public static bool isRewardedInterstritialOnlyReady()
        {
            return true;
        }

        public static void cacheInterstritialOnly()
        {
        }

        public static void cacheRewardedInterstritialOnly()
        {
        }

        public static void showInterstritial(string token)
        {
            EndInterstitial(token);
        }

        public static void showInterstritialOnly(string token)
        {
            EndInterstitial(token);
        }

        /// <summary>
        /// A rewarded interstitial earns its reward like a video.
        /// </summary>
        public static void showRewardedInterstritialOnly(string token)
        {
            EndRewardedVideo(token);
        }

        public static bool hasCBInterstitial()
        {
            return true;
        }

        public static void cacheCBInterstritial()
        {
        }

        public static void loadChartBoost(string token)
        {
            EndInterstitial(token);
        }

        public static void showStartInterstitial(string token)
        {
            EndInterstitial(token, "startInterstitialDidClose");
        }

        public static void cacheStartInterstitial()
        {
        }

        public static bool hasInterstitial()
        {
            return true;
        }

        public static void showInterstitial(string token)
        {
            EndInterstitial(token);
        }

        public static void cacheInterstitial()
        {
        }

        public static bool hasChartboostOnly()
        {
            return true;
        }

        public static void showChartboostOnly(string token)
        {
            EndInterstitial(token);
        }

        public static bool hasFendetecInterstitialOnly()
        {
            return true;
        }

        public static void showFendetecInterstitialOnly()
        {
            EndInterstitial(string.Empty);
        }

        public static bool isRewardedVideoReady()
        {
            return true;
        }

        public static void showRewardedVideo(string videoToken, string interToken)
        {
            EndRewardedVideo(videoToken);
        }

        public static bool isVideoOnlyReady()
        {
            return true;
        }

        public static void showVideoOnly(string token)
        {
            EndRewardedVideo(token);
        }

        public static bool hasADMobInterstitialOnly(string placement)
        {
            return IsPlacementOn(placement);
        }

        public static bool hasADMobInterstitialOnly(string placement, long platforms)
        {
            return IsPlacementOn(placement);
        }

        public static void showADMobInterstitialOnly(string token, string placement)
        {
            EndInterstitial(token);
        }

        public static void showADMobInterstitialOnly(string token, string placement, long platforms)
        {
            EndInterstitial(token);
        }

        /// <summary>
        /// The native side's own pause and startup interstitials: the stand-in shows none of its own,
        /// so the tokens and switches are not kept.
        /// </summary>
        public static void setPauseInterstitialToken(string pauseToken)
        {
        }

        public static void setWillShowPauseInterstitial(bool bShow)
        {
        }

        public static void setStartupInterstitialToken(string token)
        {
        }

        public static void setWillShowStartupInterstitial(bool bShow)
        {
        }

        #endregion

        #region ad scheduling

        public static void launcheEcpm()
        {
        }

        public static void setAutoLaunchEcpm(bool autoLaunch)
        {
        }

        public static void enableEcpmPlacement(string placement, bool enable)
        {
            if (enable)
            {
                m_setDisabledPlacements.Remove(placement);
            }
            else
            {
                m_setDisabledPlacements.Add(placement);
            }
        }

        public static void enablePlacementSubs(string placement)
        {
            m_setDisabledPlacements.Remove(placement);
        }

        public static void overrideSchedualInterval(long intervalMs)
        {
        }

        public static void overridePlacementSaturation(string placement, long saturation)
        {
        }

        public static bool hasAdWithGrades(long grades, string placement)
        {
            return IsPlacementOn(placement);
        }

        public static bool hasInterstitialWithGrades(long grades, string placement)
        {
            return IsPlacementOn(placement);
        }

        public static bool hasRewardedVideoWithGrades(long grades)
        {
            return true;
        }

        public static bool hasNativeAdWithGrades(long grades)
        {
            return true;
        }

        public static bool isAdPresent()
        {
            return NativeAdXShown;
        }

        #endregion

        #region banners

        public static void showAD(bool show, bool top, int tracker, string token)
        {
            BannerShown = show;
            BannerTop = top;
            BannerToken = token;
            Debug.Log("DDJni banner " + (show ? "shown " : "hidden ") + token);
        }

        /// <summary>
        /// The banner that alternates with the high banner; it counts as the one banner.
        /// </summary>
        public static void showBanner(float hBannerTime, bool show, bool top, int tracker, string nToken, string hToken)
        {
            showAD(show, top, tracker, nToken);
        }

        /// <summary>
        /// The banner's height in native pixels, 0 while none is shown.
        /// </summary>
        public static float getAdHeight()
        {
            return BannerShown ? kBannerHeight : 0f;
        }

        public static bool hasBbanner(string placement)
        {
            return IsPlacementOn(placement);
        }

        public static void showBbanner(string token, string placement, float x, float y, float w, float h, bool opengl)
        {
            BbannerShown = true;
            BbannerToken = token;
            Debug.Log("DDJni B-banner shown " + token + " at (" + x + ", " + y + ") size " + w + " x " + h);
        }

        /// <summary>
        /// With clean the banner is released, so a resume has nothing to show.
        /// </summary>
        public static void hideBbanner(string placement, bool clean)
        {
            BbannerShown = false;
            Debug.Log("DDJni B-banner hidden " + placement);
            if (clean)
            {
                BbannerToken = null;
            }
        }

        public static void resumeBbanner(string placement, string token)
        {
            if (BbannerToken != null)
            {
                BbannerShown = true;
                Debug.Log("DDJni B-banner shown again " + BbannerToken);
            }
        }

        public static void showStickee(int position, string token)
        {
            StickeeShown = true;
        }

        public static void cacheStickee()
        {
        }

        public static void hideStickee()
        {
            StickeeShown = false;
        }

        #endregion

        #region native ads

        public static bool hasNativeAd()
        {
            return true;
        }

        public static bool hasNativeAdEcpm()
        {
            return true;
        }

        public static bool hasNativeAdSpread()
        {
            return true;
        }

        public static bool hasNativeAdExit()
        {
            return true;
        }

        public static bool hasNativeAdExitEcpm()
        {
            return true;
        }

        public static bool hasNativeAdExitSpread()
        {
            return true;
        }

        public static void setNativeAdRect(float x, float y, float w, float h)
        {
        }

        public static void setNativeAdRectExit(float x, float y, float w, float h)
        {
        }

        /// <summary>
        /// An empty token shows again the ad kept by a hide without cleanup.
        /// </summary>
        public static void showNativeAd(string theme, string token)
        {
            NativeAdShown = true;
            if (!string.IsNullOrEmpty(token))
            {
                NativeAdToken = token;
            }
        }

        public static void doPresentAnimation(int anim, float duration)
        {
        }

        public static void showNativeAdExit()
        {
            NativeAdExitShown = true;
        }

        public static void showNativeAdExit(string theme, string token)
        {
            NativeAdExitShown = true;
        }

        public static void hideNativeAd(bool cleanup)
        {
            NativeAdShown = false;
            if (cleanup)
            {
                NativeAdToken = null;
            }
        }

        public static void hideNativeAdExit(bool cleanup)
        {
            NativeAdExitShown = false;
        }

        public static bool hasNativeAdX()
        {
            return true;
        }

        public static bool hasNativeAdXEcpm()
        {
            return true;
        }

        public static bool hasNativeAdXSpread()
        {
            return true;
        }

        public static void showNativeAdX(string theme, string token, int anchor)
        {
            NativeAdXShown = true;
        }

        public static void closeNativeAdX()
        {
            NativeAdXShown = false;
        }

        public static void setInnerNativeTokens(string exitToken, string pauseToken)
        {
        }

        #endregion

        #region more games, charging boost, tapjoy

        public static bool hasMore()
        {
            return true;
        }

        public static void showMore(string token)
        {
            m_listOpenedPages.Add("more-games");
        }

        public static void cacheMore()
        {
        }

        public static bool isChargingBoostOpen()
        {
            return false;
        }

        public static void showChargingBoostAlert()
        {
            m_listAlerts.Add("charging-boost|");
        }

        public static void openChargingBoostDirectly()
        {
            m_listOpenedPages.Add("charging-boost");
        }

        public static bool hasTapjoyRewards()
        {
            return true;
        }

        public static void cacheTapjoyRewards()
        {
        }

        /// <summary>
        /// The offer wall closes at once with no currency earned, so nothing is reported.
        /// </summary>
        public static void showTapjoyRewards()
        {
        }

        public static void tapjoyActionComplete(string actionId)
        {
        }

        #endregion

        #region notifications

        /// <summary>
        /// A notification set again under the same id replaces the earlier one.
        /// </summary>
        public static void setNotificationNew(string body, string title, int seconds, int nid)
        {
            m_listNotifications.RemoveAll((LocalNotification n) => n.Id == nid);
            m_listNotifications.Add(new LocalNotification(body, title, seconds, nid, DateTime.Now.AddSeconds(seconds)));
            Debug.Log("DDJni notification " + nid + " set in " + seconds + " s: " + body);
        }

        public static void cancelNotificationNew(int nid)
        {
            m_listNotifications.RemoveAll((LocalNotification n) => n.Id == nid);
            Debug.Log("DDJni notification " + nid + " cancelled");
        }

        public static void cancelAllNotificationNew()
        {
            m_listNotifications.Clear();
        }

        #endregion

        #region app tools

        public static void gotoRateApp()
        {
            m_listOpenedPages.Add("rate-app");
            Debug.Log("DDJni page opened: the store's rating page");
        }

        public static void showPrivacyPolicy()
        {
            m_listOpenedPages.Add("privacy-policy");
            Debug.Log("DDJni page opened: privacy policy");
        }

        /// <summary>
        /// The device has no other app installed.
        /// </summary>
        public static bool isAppInstalled(string pkg)
        {
            return false;
        }

        public static void gotoAppStore(string pkg)
        {
            m_listOpenedPages.Add("app-store:" + pkg);
        }

        public static void logEvent(string eventId)
        {
            m_listLoggedEvents.Add(eventId);
        }

        public static void showSystemAlert(string title, string msg, string ok)
        {
            m_listAlerts.Add(title + "|" + msg);
        }

        public static void showSystemAlertV2(string title, string msg, string cancel, string others, string tag)
        {
            m_listAlerts.Add(title + "|" + msg);
        }

        public static void showProgress(string message)
        {
            ProgressText = message ?? string.Empty;
        }

        public static void dismissProgress()
        {
            ProgressText = null;
        }

        public static void showLoadingIndicator()
        {
            LoadingIndicatorShown = true;
        }

        public static void hideLoadingIndicator()
        {
            LoadingIndicatorShown = false;
        }

        #endregion
    }
}
