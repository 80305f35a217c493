/*
 * Singleton that decides whether a banner, bottom banner, interstitial or rewarded video may be
 * shown for an ad id and, if so, shows it through DGAd and DDJni. Each Get*Type method first
 * returns CoolDownTime when ads are blocked (no-ad purchase, ad switch off in config, or level
 * below the configured opening level), then checks what is loaded; the AskFor* wrappers turn that
 * result into a bool and can record a no-fill. Callers register a listener per ad id and then call
 * Show*; one-shot dismiss handlers attached to Platform.UnityMessenger call and remove the most
 * recently added listener.
 */
using System;
using System.Collections.Generic;
using DG;
using Ixberex;
using UnityEngine;

public class ADMgr : TSingleton<ADMgr>
{
	public delegate void OnRewardVideoCallback(bool result, AdType adType);
	public delegate void OnInterstitialDidCloseCallback();
	/// <summary>
	/// Hight, Middle and Low are cast to uint and passed as the grade argument of the DGAd
	/// availability queries; Default is returned when no grade applies.
	/// </summary>
	public enum AdGrade {
		Default = 0,
		Hight = 1,
		Middle = 2,
		Low = 4,
	}
	/// <summary>
	/// CoolDownTime is returned when ads are blocked by purchase, config, level or the daily video
	/// cap; None means ads are allowed but nothing is loaded, and only None is reported as a
	/// no-fill.
	/// </summary>
	public enum AdType {
		CoolDownTime = -1,
		None = 0,
		Banner = 1,
		Interstitial = 2,
		RewardedVideo = 3,
		BBanner = 4,
		Native = 5,
	}

	/// <summary>
	/// Pairs an ad id with its callback; the list holds at most one entry per id, and the dismiss
	/// handlers consume its last entry.
	/// </summary>
	private class RewardVideoListenerGroup {
		public int adId;
		public OnRewardVideoCallback listener;
	}

	private class InterstitialListenerGroup {
		public int adId;
		public OnInterstitialDidCloseCallback listener;
	}

	/// <summary>
	/// Minimum gap between interstitials shown in place of a rewarded video, measured in the units
	/// returned by Utils.ConvertToUnixTimestamp.
	/// </summary>
	private const int kInterstitialAltVideoCoolDownTime = 60;
	/// <summary>
	/// Snapshot of DDJni.banner taken by the first PauseBanner, so that ResumeBanner can restore
	/// the same position, token and tracker.
	/// </summary>
	private DDBannerData m_bannerData;
	/// <summary>
	/// Nesting depth of PauseBanner calls, capped at 4; the banner stays hidden while it is above
	/// zero.
	/// </summary>
	private int m_bannerPausingCount;
	/// <summary>
	/// The kind ShowBbanner chose, so that hide, pause and resume act on that same kind; None after
	/// HideBbanner.
	/// </summary>
	private AdType m_currentBBannerType;
	private int m_lastInterstitialAltVideoTime;
	// 广告播放监听
	List<RewardVideoListenerGroup> m_allRewardVideoListeners;
	List<InterstitialListenerGroup> m_allInterstitialListeners;
	Dictionary<AdType, string> m_placementsDic;

	public ADMgr()
	{
		// Placement names used by the policy loops; every type listed in an ad policy needs an
		// entry here, or the indexer throws KeyNotFoundException.
		m_placementsDic = new Dictionary<AdType, string>()
		{
			{ AdType.BBanner, "bbanner_0" },
			{ AdType.Native, "native_0" },
			{ AdType.RewardedVideo, "rewardedvideo_0" },
			{ AdType.Interstitial, "fullscreen_0" },
		};
	}

	~ADMgr()
	{
		if (Platform.UnityMessenger != null) {
			Platform.UnityMessenger.eventRewardedVideoResult -= OnVideoDismiss;
			Platform.UnityMessenger.eventInterstitialDismissed -= OnInterstitialAltVideoDismiss;
			Platform.UnityMessenger.eventInterstitialDismissed -= OnInterstitialDismiss;
		}
	}

	/// <summary>
	/// Player level derived from wins: 0 wins gives level 1 and 5 wins gives level 6; it is
	/// compared against each ad's opening level.
	/// </summary>
	private int currentLevel {
		get {
			return TSingleton<PlayerStorageMgr>.S.totalWinCount + 1;
		}
	}

	//--------------------------------------------------------------------------------------------
	//banner
	public bool AskForABanner(int nADID, bool recordNoFill = false)
	{
		AdType bannerType = TSingleton<ADMgr>.S.GetBannerType(nADID);
		if (bannerType == AdType.None && recordNoFill) {
			DGSta.OnAdPresent(DGSta.GetToken(nADID, currentLevel), DGSta.AdType.Banner);
		}
		return bannerType != AdType.None && bannerType != AdType.CoolDownTime;
	}

	/// <summary>
	/// Only the block checks run; when none applies, Banner is returned without asking whether a
	/// banner is loaded.
	/// </summary>
	public AdType GetBannerType(int nADID)
	{
		if (DDJni.IsIAPNoAD() ||
			!SaGameConfig.Current.GetAdSwitchConfig(nADID) ||
			currentLevel < SaGameConfig.Current.GetAdOpenLevelConfig(nADID)
		) {
			return AdType.CoolDownTime;
		}
		return AdType.Banner;
	}

	public void ShowBanner(int nADID)
	{
		string token = DGSta.GetToken(nADID, currentLevel);
		SaStaRecord.ShowAD(true, false, token, SaStaBannerTracker.Banner);
	}

	public void HideBanner()
	{
		SaStaRecord.ShowAD(false, false, null, SaStaBannerTracker.Banner);
	}

	public void PauseBanner()
	{
		// Pauses beyond four nested calls are ignored and do not raise the count.
		if (m_bannerPausingCount >= 4) {
			return;
		}
		// Only the pause that takes the count from 0 to 1 snapshots and hides the banner; deeper
		// pauses only count.
		if (m_bannerPausingCount++ > 0) {
			return;
		}
		m_bannerData = DDJni.banner;
		if (m_bannerData.visible) {
			SaStaRecord.ShowAD(false, m_bannerData.top, m_bannerData.token, (SaStaBannerTracker)m_bannerData.tracker);
		}
	}

	public void ResumeBanner()
	{
		if (m_bannerPausingCount == 0) {
			return;
		}
		// Re-shows only when the last pause is released and the banner was visible at snapshot
		// time: Pause, Pause, Resume leaves it hidden, and a second Resume shows it.
		if ((--m_bannerPausingCount) == 0 && m_bannerData.visible) {
			SaStaRecord.ShowAD(true, m_bannerData.top, m_bannerData.token, (SaStaBannerTracker)m_bannerData.tracker);
		}
	}

	//--------------------------------------------------------------------------------
	//bbanner
	public bool AskForABBanner(int nADID, bool recordNoFill = true)
	{
		AdType adType = TSingleton<ADMgr>.S.GetBBannerType(nADID);
		if (adType == AdType.None && recordNoFill) {
			DGSta.OnAdPresent(DGSta.GetToken(nADID, currentLevel), DGSta.AdType.Bbanner);
		}
		return adType != AdType.None && adType != AdType.CoolDownTime;
	}

	public AdType GetBBannerType(int nADID)
	{
		if (DDJni.IsIAPNoAD() || !SaGameConfig.Current.GetAdSwitchConfig(nADID) || currentLevel < SaGameConfig.Current.GetAdOpenLevelConfig(nADID)) {
			return AdType.CoolDownTime;
		}
		
		var adPolicy = SaGameConfig.Current.GetAdPolicy(AdType.BBanner, DDJni.GetCountryCode());
		// sortedAdTypes and sortedAdGrades are parallel lists in priority order; the first type
		// whose placement has an ad of its grade wins, and None is returned if no entry does.
		for (int i = 0; i != adPolicy.sortedAdTypes.Count; ++i) {
			AdType adType = adPolicy.sortedAdTypes[i];
			AdGrade adGrade = adPolicy.sortedAdGrades[i];
			String placement = m_placementsDic[adType];
			if (DGAd.HasAdWithGrades((uint)adGrade, placement)) {
				return adType;
			}
		}
		return AdType.None;
	}

	public void ShowBbanner(int nADID, float x, float y, float w, float h)
	{
		// The chosen type is stored even when it is None or CoolDownTime, in which case the later
		// hide, pause and resume calls do nothing.
		AdType adType = GetBBannerType(nADID);
		m_currentBBannerType = adType;
		if (adType == AdType.BBanner) {
			string token = DGSta.GetToken(nADID, currentLevel);
			DGAd.ShowBbanner(token, x, y, w, h, "bbanner_0", true);
		}
		else if (adType == AdType.Native) {
			// The native fallback uses theme id 2 and a token built from ad id 22 rather than
			// nADID.
			DGAd.SetNativeAdRect(x, y, w, h);
			string theme = SaGameConfig.Current.GetNativeThemeById(2);
			string token = DGSta.GetToken(22, currentLevel);
			DGAd.ShowNativeAd(theme, token);
		}
	}

	/// <summary>
	/// Passes true and clears the stored type, so a later ResumeBbanner does nothing; PauseBbanner
	/// passes false and keeps the type for resuming.
	/// </summary>
	public void HideBbanner()
	{
		if (m_currentBBannerType == AdType.BBanner) {
			DGAd.HideBbanner("bbanner_0", true);
		}
		else if (m_currentBBannerType == AdType.Native) {
			DGAd.HideNativeAd(true);
		}
		m_currentBBannerType = AdType.None;
	}

	public void PauseBbanner()
	{
		if (m_currentBBannerType == AdType.BBanner) {
			DGAd.HideBbanner("bbanner_0", false);
		}
		else if (m_currentBBannerType == AdType.Native) {
			DGAd.HideNativeAd(false);
		}
	}
	
	public void ResumeBbanner()
	{
		if (m_currentBBannerType == AdType.BBanner) {
			DGAd.ResumeBbanner("bbanner_0", string.Empty);
		}
		else if (m_currentBBannerType == AdType.Native) {
			DGAd.ShowNativeAd(string.Empty, string.Empty);
		}
	}

	//--------------------------------------------------------------------------------------------
	//interstitial
	public bool AskForAnInterstitial(int nADID, bool recordNoFill = false)
	{
		AdType adType = TSingleton<ADMgr>.S.GetInterstitialADType(nADID);
		if (adType == AdType.None && recordNoFill) {
			DGSta.OnAdPresent(DGSta.GetToken(nADID, currentLevel), DGSta.AdType.Interstitial);
		}
		return adType != AdType.None && adType != AdType.CoolDownTime;
	}

	public AdType GetInterstitialADType(int nADID)
	{
		if (DDJni.IsIAPNoAD() || !SaGameConfig.Current.GetAdSwitchConfig(nADID) || currentLevel < SaGameConfig.Current.GetAdOpenLevelConfig(nADID)) {
			return AdType.CoolDownTime;
		}
		
		AdType interstitialADType = AdType.None;
		// Only DDJni's readiness decides availability; interstitials get no policy or grade check.
		if (DDJni.IsInterstritialOnlyReady()) {
			interstitialADType = AdType.Interstitial;
		}
		return interstitialADType;
	}

	public bool ShowInterstitialAD(int nADID)
	{
		string token = DGSta.GetToken(nADID, currentLevel);
		AdType interstitialADType = GetInterstitialADType(nADID);
		if (interstitialADType == AdType.Interstitial) {
			// The interstitial is scheduled after a configured delay, so true means scheduled, not
			// yet shown.
			float duration = SaGameConfig.Current.GetAdDelay(nADID);
			_ShowInterstitialOnly(token, duration);
			return true;
		}
		// CoolDownTime falls through to false without recording a no-fill or enabling the
		// placement.
		if (interstitialADType == AdType.None) {
			DGSta.OnAdPresent(token, DGSta.AdType.Interstitial);
			DGAd.EnablePlacementSubs("fullscreen_0");
		}
		return false;
	}

	void _ShowInterstitialOnly(string token, float duration)
	{
		// The callback runs after the delay; removing the handler before adding it keeps it
		// attached at most once, because removing an absent delegate does nothing.
		TMonoSingleton<Timer>.S.Post2Scale((int repectCount) => {
			Platform.UnityMessenger.eventInterstitialDismissed -= OnInterstitialDismiss;
			Platform.UnityMessenger.eventInterstitialDismissed += OnInterstitialDismiss;
			DDJni.ShowInterstritialOnly(token);
		}, duration);
	}

	public void AddIntersititialListener(int nADID, OnInterstitialDidCloseCallback listenrer)
	{
		if (m_allInterstitialListeners == null) {
			m_allInterstitialListeners = new List<InterstitialListenerGroup>();
		}
		// Removing any entry for the same id before appending keeps one entry per id and moves the
		// new callback to the end, where the dismiss handlers look.
		for (int i = 0; i != m_allInterstitialListeners.Count; ++i) {
			InterstitialListenerGroup listenerGroup = m_allInterstitialListeners[i];
			if (listenerGroup.adId == nADID) {
				m_allInterstitialListeners.RemoveAt(i);
				break;
			}
		}
		InterstitialListenerGroup group = new InterstitialListenerGroup();
		group.adId = nADID;
		group.listener = listenrer;
		m_allInterstitialListeners.Add(group);
	}

	public void RemoveIntersititialListener(int nADID)
	{
		if (m_allInterstitialListeners == null) {
			return;
		}
		for (int i = 0; i != m_allInterstitialListeners.Count; ++i) {
			InterstitialListenerGroup listenerGroup = m_allInterstitialListeners[i];
			if (listenerGroup.adId == nADID) {
				m_allInterstitialListeners.RemoveAt(i);
				break;
			}
		}
	}

	//--------------------------------------------------------------------------------------------
	//video
	public bool AskForAVideo(int nADID, bool recordNoFill = false)
	{
		AdType video = TSingleton<ADMgr>.S.GetVideoADType(nADID);
		if (video == AdType.None && recordNoFill) {
			DGSta.OnAdPresent(DGSta.GetToken(nADID, currentLevel), DGSta.AdType.Rewardedvideo);
		}
		return video != AdType.None && video != AdType.CoolDownTime;
	}

	public AdType GetVideoADType(int nADID)
	{
		if (DDJni.IsIAPNoAD() || !SaGameConfig.Current.GetAdSwitchConfig(nADID) || currentLevel < SaGameConfig.Current.GetAdOpenLevelConfig(nADID)) {
			return AdType.CoolDownTime;
		}

		//如果普通视频看完记录加1 然后读取 oneDayMaxVideoCount 如果超过 这回话无视频
		int today_watch_video_count = TSingleton<PlayerStorageMgr>.S.todayWatchVideoCount;
		int one_day_max_video_count = SaGameConfig.Current.GetOneDayMaxVideoCount();
		if (today_watch_video_count >= one_day_max_video_count) {
			return AdType.CoolDownTime;
		}

		AdType result = AdType.None;
		var adPolicy = SaGameConfig.Current.GetAdPolicy(AdType.RewardedVideo, DDJni.GetCountryCode());
		for (int i = 0; i != adPolicy.sortedAdTypes.Count; ++i) {
			AdType adType = adPolicy.sortedAdTypes[i];
			AdGrade adGrade = adPolicy.sortedAdGrades[i];
			String placement = m_placementsDic[adType];
			// Interstitial entries qualify only when the interstitial for ad id 32 is available
			// and at least 60 have passed since the last substitute, e.g. last at 1000 and now
			// 1030 skips it; RewardedVideo entries always qualify, and other types are skipped.
			if ((adType == AdType.Interstitial
				&& GetInterstitialADType(32) != AdType.None
				&& GetInterstitialADType(32) != AdType.CoolDownTime
				&& (int)Utils.ConvertToUnixTimestamp(DateTime.Now) - m_lastInterstitialAltVideoTime >= kInterstitialAltVideoCoolDownTime)
				|| adType == AdType.RewardedVideo
			) {
				if (DGAd.HasAdWithGrades((uint)adGrade, placement)) {
					result = adType;
					break;
				}
			}
		}
		return result;
	}
	
	public AdGrade GetVideoADGrade(int nADID)
	{
		AdType adType = GetVideoADType(nADID);
		if (adType == AdType.None || adType == AdType.CoolDownTime) {
			return AdGrade.Default;
		}
		// The grade is probed on rewarded video only, highest first, even when the chosen type is
		// Interstitial.
		if (DGAd.HasRewardedVideoWithGrades((uint)AdGrade.Hight)) {
			return AdGrade.Hight;
		}
		if(DGAd.HasRewardedVideoWithGrades((uint)AdGrade.Middle)) {
			return AdGrade.Middle;
		}
		if (DGAd.HasRewardedVideoWithGrades((uint)AdGrade.Low)) {
			return AdGrade.Low;
		}
		return AdGrade.Default;
	}

	public bool ShowVideoAD(int nADID, bool showNoAdAlert = true)
	{
		string token = DGSta.GetToken(nADID, currentLevel);
		AdType videoADType = GetVideoADType(nADID);
		if (videoADType == AdType.RewardedVideo) {
			// Removing the alternate handler means only OnVideoDismiss reports this video to the
			// reward listener.
			Platform.UnityMessenger.eventRewardedVideoResult -= OnVideoDismiss;
			Platform.UnityMessenger.eventInterstitialDismissed -= OnInterstitialAltVideoDismiss;
			Platform.UnityMessenger.eventRewardedVideoResult += OnVideoDismiss;
			DGAd.ShowVideoOnly(token);
			return true;
		}
		else if (videoADType == AdType.Interstitial) {
			// Substitutes an interstitial under ad id 32; its scheduled show also attaches
			// OnInterstitialDismiss, so the dismiss event reaches both the reward listeners and
			// the interstitial listeners.
			int interstitialAdId = 32;
			if (ShowInterstitialAD(interstitialAdId)) {
				Platform.UnityMessenger.eventRewardedVideoResult -= OnVideoDismiss;
				Platform.UnityMessenger.eventInterstitialDismissed -= OnInterstitialAltVideoDismiss;
				Platform.UnityMessenger.eventInterstitialDismissed += OnInterstitialAltVideoDismiss;
				m_lastInterstitialAltVideoTime = (int)Utils.ConvertToUnixTimestamp(DateTime.Now);
				return true;
			}
		}
		else if (videoADType == AdType.None) {
			if (showNoAdAlert) {
				UIMgr.Current.OpenUIDialog(eUIClassName.CommonDialog, delegate(GameObject commonDialog) {
					commonDialog.GetComponent<CommonDialog>().SetData("video is not available", null, 0, true);
				});
			}
			// Unlike CoolDownTime, this case records the no-fill and enables the placement.
			DGSta.OnAdPresent(token, DGSta.AdType.Rewardedvideo);
			DGAd.EnablePlacementSubs("rewardedvideo_0");
			return false;
		}
		else if (videoADType == AdType.CoolDownTime) {
			if (showNoAdAlert) {
				UIMgr.Current.OpenUIDialog(eUIClassName.CommonDialog, delegate(GameObject commonDialog) {
					commonDialog.GetComponent<CommonDialog>().SetData("video is not available", null, 0, true);
				});
			}
			return false;
		}
		// Reached when the substitute interstitial could not be scheduled; no dialog is shown.
		return false;
	}

	public void AddRewardVideoListener(int nADID, OnRewardVideoCallback listenrer)
	{
		if (m_allRewardVideoListeners == null) {
			m_allRewardVideoListeners = new List<RewardVideoListenerGroup>();
		}
		for (int i = 0; i != m_allRewardVideoListeners.Count; ++i) {
			RewardVideoListenerGroup listenerGroup = m_allRewardVideoListeners[i];
			if (listenerGroup.adId == nADID) {
				m_allRewardVideoListeners.RemoveAt(i);
				break;
			}
		}
		RewardVideoListenerGroup group = new RewardVideoListenerGroup();
		group.adId = nADID;
		group.listener = listenrer;
		m_allRewardVideoListeners.Add(group);
	}

	public void RemoveRewardVideoListener(int nADID)
	{
		if (m_allRewardVideoListeners == null) {
			return;
		}
		for (int i = 0; i != m_allRewardVideoListeners.Count; ++i) {
			RewardVideoListenerGroup listenerGroup = m_allRewardVideoListeners[i];
			if (listenerGroup.adId == nADID) {
				m_allRewardVideoListeners.RemoveAt(i);
				break;
			}
		}
	}
	
	public void OnVideoDismiss(bool result)
	{
		// The handler is one-shot, and ShowVideoAD must attach it again for each video.
		Platform.UnityMessenger.eventRewardedVideoResult -= OnVideoDismiss;
		// Returning here before counting means a successful video with no waiting listener does
		// not raise todayWatchVideoCount.
		if (m_allRewardVideoListeners == null || m_allRewardVideoListeners.Count == 0) {
			return;
		}
		if (result) { //统计视频播放 视频播放成功加1
			TSingleton<PlayerStorageMgr>.S.todayWatchVideoCount += 1;
		}
		// The most recently added listener is called and then removed, whatever id it was
		// registered under.
		RewardVideoListenerGroup group = m_allRewardVideoListeners[m_allRewardVideoListeners.Count - 1];
		group.listener(result, AdType.RewardedVideo);
		m_allRewardVideoListeners.RemoveAt(m_allRewardVideoListeners.Count - 1);
	}

	public void OnInterstitialAltVideoDismiss(string token)
	{
		Platform.UnityMessenger.eventInterstitialDismissed -= OnInterstitialAltVideoDismiss;
		// Counted unconditionally, before the listener check, and reported to the listener as
		// success.
		TSingleton<PlayerStorageMgr>.S.todayWatchVideoCount += 1; //统计视频播放 视频播放成功加1

		if (m_allRewardVideoListeners == null || m_allRewardVideoListeners.Count == 0) {
			return;
		}
		RewardVideoListenerGroup group = m_allRewardVideoListeners[m_allRewardVideoListeners.Count - 1];
		group.listener(true, AdType.Interstitial);
		m_allRewardVideoListeners.RemoveAt(m_allRewardVideoListeners.Count - 1);
	}

	public void OnInterstitialDismiss(string token)
	{
		Platform.UnityMessenger.eventInterstitialDismissed -= OnInterstitialDismiss;
		if (m_allInterstitialListeners == null || m_allInterstitialListeners.Count == 0) {
			return;
		}
		InterstitialListenerGroup group = m_allInterstitialListeners[m_allInterstitialListeners.Count - 1];
		group.listener();
		m_allInterstitialListeners.RemoveAt(m_allInterstitialListeners.Count - 1);
	}
}
