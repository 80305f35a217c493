using UnityEngine;

public class DGFirebase
{
    /// <summary>
    /// Declared for callers; nothing in this file reads it.
    /// </summary>
    public enum MatchType
    {
        None,
        Weak,
        Default,
        Unique,
    };

    /// 生成动态链接字符串
    /// link - url 完整的网址(https只有这个协议)
    /// domain - url 使用的是什么域名，默认是 xxx.page.link
    /// appstoreId -ios App ID 或着包名
    /// androidPackage -android package 名
    ///	shorten - 是否生成短分享链接
    public static string BuildLink (string link, string domain, string appstoreId, string androidPackage, bool shorten=true)
    {
        // Returns whatever the native builder yields; shorten defaults to true.
        return DGFirebase_Android.BuildLink(link, domain, appstoreId, androidPackage, shorten);
    }

    /// 此处拿到最后一次分享进入游戏附带的参数
    /// 会先判断打开游戏是否是通过 DynamicLink
    /// 如果是会把 dynamic link 生成后的字符串直接返回
    /// json - string {
    ///isComplete: //是否已经处理，如果是应该会返回空的字符串
    ///url:	//动态链接生成的字符串，如果上一次打开游戏不是 dynamic link 会返回空的字符串
    ///}
    public static string GetDynamicLinks ()
    {
        return DGFirebase_Android.GetDynamicLinks();
    }

    /// 处理完当前的链接后把标记清空
    /// - url - 分享进入游戏时链接字符串
    public static void RemoveDynamicLink(string url)
    {
        // Pass the same url that GetDynamicLinks reported so that link is marked handled.
        DGFirebase_Android.RemoveDynamicLink(url);
    }

    /// Log Event 上报，不充许用下划线开头的key
    ///eventId 事件id
    /// paramsJson json_string
    public static void AnalyticsLogEvent(string eventId, string paramsJson = "")
    {
        DGFirebase_Android.AnalyticsLogEvent(eventId, paramsJson);
    }
}
