using UnityEngine;

/// <summary>
/// Cross-platform facade over DGAd_Android. The methods that show full-screen ads first set
/// DDJni.isPausedByApp, so the pause caused by the ad can be told apart from one made by the user.
/// </summary>
public class DGAd {
    /// <summary>
    /// 广告管理组
    ///      Default: 默认
    ///      Hight:   优质
    ///      Middle:  一般
    ///      Low:     低质
    /// </summary>
    public enum CacheGroupGrade {
        /// <summary>
        /// The values above Default are single bits, so grades can be OR-ed into the uint masks
        /// taken by the Has...WithGrades methods. For example, Hight | Middle = 3.
        /// </summary>
        Default = 0,
        Hight = 1,
        Middle = (1 << 1),
        Low = (1 << 2),
    }

    /// <summary>
    /// 广告渠道
    /// </summary>
    public enum Platform {
        /// <summary>
        /// Each channel is a distinct power of two, so channels combine into the long platforms
        /// mask. For example, Adsense | Facebook = 3. New entries must keep to unused bits.
        /// </summary>
        Unknown   = 0,  /* 未知 */
        Adsense   = 1,  /* Admob */
        Facebook  = 2,  /* Facebook */
        IronSource= 4,  /* IronSource */
        Tapjoy    = 8,  /* Tapjoy */
        Mopub     = 16, /* Mopub */
        Unity     = 32, /* Unity */
        Vungle    = 64, /* Vungle */
        Chartboost= 128,/* Chartboost */
        Mmedia    = 256,/* Mmedia */
        Adcolony  = 512,/* Adcolony */
        MobVista  = 1024,/* Mobvista */
        Tencent   = 2048,/* Tencent */
        Inmobi    = 4096,/* Inmobi */
        IronSource2 = 8192,/* IronSource2 */
    }

    /// <summary>
    /// The placement names are sent to the native side verbatim and must match its configuration.
    /// </summary>
    public const string PLACEMENT_BANNER = "banner_0";
    public const string PLACEMENT_HBANNER = "hbanner_0";
    public const string PLACEMENT_BBANNER = "bbanner_0";
    public const string PLACEMENT_INTERSTITIAL = "fullscreen_0";
    public const string PLACEMENT_REWARDEDVIDEO = "rewardedvideo_0";
    public const string PLACEMENT_NATIVE = "native_0";

    /// <summary>
    /// 是否自动加载广告
    /// </summary>
    /// <param name="autoLaunch">是否自动加载</param>
	public static void SetAutoLaunch(bool autoLaunch)
	{
        DGAd_Android.SetAutoLaunch(autoLaunch);
	}

    /// <summary>
    /// 启动广告
    /// </summary>
	public static void Launch()
    {
        DGAd_Android.Launch();
    }

    /// <summary>
    /// 启用/禁用广告位
    /// </summary>
    /// <param name="placement">广告位</param>
    /// <param name="enable">是否可用</param>
    public static void EnablePlacement(string placement, bool enable)
    {
        DGAd_Android.EnablePlacement(placement, enable);
    }

    /// <summary>
    /// 尝试启用订阅渠道
    /// </summary>
    /// <param name="placement">广告位</param>
    public static void EnablePlacementSubs(string placement)
    {
        DGAd_Android.EnablePlacementSubs(placement);
    }

    /// <summary>
    /// 覆盖调度间隔
    /// </summary>
    /// <param name="interval">调度间隔（秒）</param>
    public static void OverrideSchedualInterval(double interval)
    {
        // Seconds are converted to milliseconds and the fraction is truncated. For example, 1.5 s
        // becomes 1500 and 0.0004 s becomes 0.
        DGAd_Android.OverrideSchedualInterval((long)(interval * 1000));
    }

    /// <summary>
    /// 覆盖广告饱和时长
    /// </summary>
    /// <param name="placement">广告位</param>
    /// <param name="saturation">饱和时长</param>
    public static void OverridePlacementSaturation(string placement, uint saturation)
    {
        DGAd_Android.OverridePlacementSaturation(placement, saturation);
    }
    
    /// <summary>
    /// 是否有满足加载优先级的广告
    /// </summary>
    /// <param name="grades">优先级</param>
    /// <param name="placement">广告位</param>
    public static bool HasAdWithGrades(uint grades, string placement) {
        return DGAd_Android.HasAdWithGrades(grades, placement);
    }

    /// <summary>
    /// 是否有满足加载优先级的插屏
    /// </summary>
    /// <param name="grades">优先级</param>
    /// <param name="placement">广告位</param>
    public static bool HasInterstitialWithGrades(uint grades, string placement = PLACEMENT_INTERSTITIAL)
    {
        return DGAd_Android.HasInterstitialWithGrades(grades, placement);
    }

    /// <summary>
    /// 是否有满足加载优先级的视频
    /// </summary>
    /// <param name="grades">优先级</param>
    public static bool HasRewardedVideoWithGrades(uint grades)
    {
        return DGAd_Android.HasRewardedVideoWithGrades(grades);
    }

    /// <summary>
    /// 是否有满足加载优先级的原生
    /// </summary>
    /// <param name="grades">优先级</param>
    public static bool HasNativeAdWithGrades(uint grades)
    {
        return DGAd_Android.HasNativeAdWithGrades(grades);
    }
    
    /// <summary>
    /// 视频广告是否缓存了
    /// </summary>
    public static bool IsVideoOnlyReady()
    {
        return DGAd_Android.IsVideoOnlyReady();
    }

    /// <summary>
    /// 显示视频广告
    /// </summary>
    /// <param name="token">广告回调标记</param>
    public static void ShowVideoOnly(string token)
    {
        // The flag is set before the show call, so it is already true when the app pauses for the
        // ad.
        DDJni.isPausedByApp = true;
        DGAd_Android.ShowVideoOnly(token);
    }

    /// <summary>
    /// 插屏广告是否缓存了
    /// </summary>
    /// <param name="placement">广告位</param>
    public static bool HasADMobInterstitialOnly(string placement = PLACEMENT_INTERSTITIAL)
    {
        return DGAd_Android.HasADMobInterstitialOnly(placement);
    }

    /// <summary>
    /// 显示插屏广告
    /// </summary>
    /// <param name="placement">广告位</param>
    /// <param name="token">广告回调标记</param>
    public static void ShowADMobInterstitialOnly(string token, string placement = PLACEMENT_INTERSTITIAL)
    {
        DDJni.isPausedByApp = true;
        DGAd_Android.ShowADMobInterstitialOnly(token, placement);
    }

    /// <summary>
    /// 插屏广告是否缓存了
    /// </summary>
    /// <param name="placement">广告位</param>
    /// <param name="platforms">广告渠道</param>
    public static bool HasADMobInterstitialOnly(string placement, long platforms)
    {
        return DGAd_Android.HasADMobInterstitialOnly(placement, platforms);
    }

    /// <summary>
    /// 显示插屏广告
    /// </summary>
    /// <param name="placement">广告位</param>
    /// <param name="platforms">广告渠道</param>
    /// <param name="token">广告回调标记</param>
    public static void ShowADMobInterstitialOnly(string token, string placement, long platforms)
    {
        DDJni.isPausedByApp = true;
        DGAd_Android.ShowADMobInterstitialOnly(token, placement, platforms);
    }

    /// <summary>
    /// This overload always returns false and never reaches the native side.
    /// </summary>
    public static bool HasADMobInterstitialOnly(string placement, long platform, long count = 1)
    {
        return false;
    }

    /// <summary>
    /// This overload does nothing, so no ad is shown through it.
    /// </summary>
    public static void ShowADMobInterstitialOnly(string token, string placement, long platform, long count = 1)
    {
    }

    /// <summary>
    /// 判端底部横幅是否缓存了
    /// </summary>
    /// <param name="placement">底部横幅广告位</param>
    public static bool HasBbanner(string placement = PLACEMENT_BBANNER)
    {
        return DGAd_Android.HasBbanner(placement);
    }

    /// <summary>
    /// 显示底部横幅广告
    /// </summary>
    /// <param name="placement">底部横幅广告位</param>
    /// <param name="x">左侧坐标（屏幕左下方为坐标原点）</param>
    /// <param name="y">下测坐标（屏幕左下方为坐标原点）</param>
    /// <param name="w">宽</param>
    /// <param name="h">高</param>
    /// <param name="opengl">是否是opengl实现</param>
    /// <param name="token">底部横幅回调标记</param>
    public static void ShowBbanner(string token, float x, float y, float w, float h, string placement = PLACEMENT_BBANNER, bool opengl = true)
    {
        // Coordinates are measured from the bottom-left corner of the screen. Note that the
        // placement goes before x in the native call.
        DGAd_Android.ShowBbanner(token, placement, x, y, w, h, opengl);
    }

    /// <summary>
    /// 显示底部横幅广告
    /// </summary>
    /// <param name="placement">底部横幅广告位</param>
    /// <param name="x">左侧坐标（屏幕左下方为坐标原点）</param>
    /// <param name="y">下测坐标（屏幕左下方为坐标原点）</param>
    /// <param name="w">宽</param>
    /// <param name="h">高</param>
    /// <param name="opengl">是否是opengl实现</param>
    /// <param name="token">底部横幅回调标记</param>
    public static void ShowBbanner(string token, float scale, float x, float y, float w, float h, string placement = PLACEMENT_BBANNER, bool opengl = true)
    {
        // scale is accepted but not forwarded. This overload behaves exactly like the one without
        // scale.
        DGAd_Android.ShowBbanner(token, placement, x, y, w, h, opengl);
    }

    /// <summary>
    /// 隐藏底部横幅广告
    /// </summary>
    /// <param name="placement">广告位</param>
    /// <param name="clean">是否清理</param>
    public static void HideBbanner(string placement = PLACEMENT_BBANNER, bool clean = true)
    {
        DGAd_Android.HideBbanner(placement, clean);
    }

    /// <summary>
    /// 恢复底部横幅广告
    /// </summary>
    /// <param name="placement">广告位</param>
    /// <param name="token">广告回调标记</param>
    public static void ResumeBbanner(string placement = PLACEMENT_BBANNER, string token = "")
    {
        DGAd_Android.ResumeBbanner(placement, token);
    }

    /// <summary>
    /// 是否的组合原生广告
    /// </summary>
    public static bool HasNativeAd()
    {
        return DGAd_Android.HasNativeAd();
    }

    /// <summary>
    /// 是否有G组原生广告
    /// </summary>
    public static bool HasNativeAdEcpm()
    {
        return DGAd_Android.HasNativeAdEcpm();
    }

    /// <summary>
    /// 是否有S组原生广告
    /// </summary>
    public static bool HasNativeAdSpread()
    {
        return DGAd_Android.HasNativeAdSpread();
    }

    /// <summary>
    /// 退出广告位是否有原生广告
    /// </summary>
    /// <returns>是否有的组合原生广告</returns>
    public static bool HasNativeAdExit()
    {
        return DGAd_Android.HasNativeAdExit();
    }

    /// <summary>
    /// 退出广告位是否有原生广告
    /// </summary>
    /// <returns>是否最高优先组原生广告</returns>
    public static bool HasNativeAdExitEcpm()
    {
        return DGAd_Android.HasNativeAdExitEcpm();
    }

    /// <summary>
    /// 退出广告位是否有原生广告
    /// </summary>
    /// <returns>是否有S组原生广告</returns>
    public static bool HasNativeAdExitSpread()
    {
        return DGAd_Android.HasNativeAdExitSpread();
    }

    /// <summary>
    /// 设置原生广告矩形参数（屏幕左下角为坐标原点）
    /// </summary>
    /// <param name="x">左侧坐标（屏幕左下方为坐标原点）</param>
    /// <param name="y">下测坐标（屏幕左下方为坐标原点）</param>
    /// <param name="w">宽</param>
    /// <param name="h">高</param>
	public static void SetNativeAdRect(float x, float y, float w, float h)
	{
        DGAd_Android.SetNativeAdRect(x, y, w, h);
	}

    /// <summary>
    /// 设置退出原生广告矩形参数（屏幕左下角为坐标原点）
    /// </summary>
    /// <param name="x">左侧坐标（屏幕左下方为坐标原点）</param>
    /// <param name="y">下测坐标（屏幕左下方为坐标原点）</param>
    /// <param name="w">宽</param>
    /// <param name="h">高</param>
    public static void SetNativeAdRectExit(float x, float y, float w, float h)
    {
        DGAd_Android.SetNativeAdRectExit(x, y, w, h);
    }

    /// <summary>
    /// 显示原生广告
    /// </summary>
    /// <param name="theme">主题</param>
    /// <param name="token">原生广告回调标记</param>
    public static void ShowNativeAd(string theme, string token)
    {
        DGAd_Android.ShowNativeAd(theme, token);
    }

    /// <summary>
    /// 动画效果
    /// </summary>
    public enum NativeAnimation {
        /// <summary>
        /// None is 0xFFFF so that it stays clear of the direction values 0 to 3. It is filtered out
        /// below and never sent to native.
        /// </summary>
        None    = 0xFFFF,
        Top     = 0,
        Left    = 1,
        Bottom  = 2,
        Right   = 3
    }

    /// <summary>
    /// 执行原生广告显示动画
    /// </summary>
    /// <param name="animation">动画枚举</param>
    /// <param name="durtaion">动画时长</param>
    public static void DoPresentAnimation(NativeAnimation animation, float durtaion)
    {
        // With None, no native call is made at all.
        if (animation == NativeAnimation.None) return;
        DGAd_Android.DoPresentAnimation(animation, durtaion);
    }

    /// <summary>
    /// 显示原生广告出渠道退出广告
    /// </summary>
    public static void ShowNativeAdExit()
    {
        DGAd_Android.ShowNativeAdExit();
    }

    /// <summary>
    /// 显示原生广告出渠道退出广告
    /// </summary>
    /// <param name="theme">主题</param>
    /// <param name="token">广告回调标记</param>
    public static void ShowNativeAdExit(string theme, string token)
    {
        DGAd_Android.ShowNativeAdExit(theme, token);
    }

    /// <summary>
    /// 隐藏原生广告
    /// </summary>
    /// <param name="cleanup">是否清理</param>
    public static void HideNativeAd(bool cleanup = true)
    {
        DGAd_Android.HideNativeAd(cleanup);
    }

    /// <summary>
    /// 隐藏退出原生广告
    /// </summary>
    /// <param name="cleanup">是否清理</param>
    public static void HideNativeAdExit(bool cleanup = true)
    {
        DGAd_Android.HideNativeAdExit(cleanup);
    }

    /// <summary>
    /// 插屏原生广告是否缓存了
    /// </summary>
    public static bool HasNativeAdX()
    {
        return DGAd_Android.HasNativeAdX();
    }

    /// <summary>
    /// 显示插屏原生广告
    /// </summary>
    /// <param name="theme">主题</param>
    /// <param name="token">广告回调标记</param>
    /// <param name="pos">位置</param>
    public static void ShowNativeAdX(string theme, string token, SaAnchorPos pos = SaAnchorPos.Center)
    {
        DGAd_Android.ShowNativeAdX(theme, token, pos);
    }

    /// <summary>
    /// 广告是否正在显示中
    /// </summary>
	public static bool IsAdPresent()
	{
        return DGAd_Android.IsAdPresent();
	}
}
