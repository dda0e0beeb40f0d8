/*
 * Static shortcuts to HttpContext.Current and its Application, Session, Request and Response, plus
 * helpers for cookies, the current URL, the HTTP method, the client IP, search-engine referrers,
 * caching and no-cache headers. Every member reads HttpContext.Current, so outside a request it is
 * null and access throws NullReferenceException.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class WebServer
{
    #region Base

    /// <summary>
    /// 应用程序状态
    /// </summary>
    public static HttpApplicationState application
    {
        get { return HttpContext.Current.Application; }
    }
    /// <summary>
    /// 会话状态
    /// </summary>
    public static System.Web.SessionState.HttpSessionState session
    {
        get { return HttpContext.Current.Session; }
    }
    /// <summary>
    /// 请求数据
    /// </summary>
    public static System.Web.HttpRequest request
    {
        get { return HttpContext.Current.Request; }
    }
    /// <summary>
    /// 响应请求
    /// </summary>
    public static System.Web.HttpResponse response
    {
        get { return HttpContext.Current.Response; }
    }
    /// <summary>
    /// 页面对象
    /// </summary>
    public static System.Web.UI.Page page
    {
        // Null when the current handler is not a Page, because of the as cast.
        get { return HttpContext.Current.Handler as Page; }
    }

    /// <summary>
    ///  写Cookie对象
    /// </summary>
    public static HttpCookieCollection setCookies
    {
        // Cookies to send come from the Response, while getCookies below reads the cookies the
        // client sent in the Request.
        get { return response.Cookies; }
    }
    /// <summary>
    /// 读Cookie对象
    /// </summary>
    public static HttpCookieCollection getCookies
    {
        get { return request.Cookies; }
    }
    /// <summary>
    /// 检测是否有Cookie
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static bool isExistCookie(string name)
    {
        // Returns false both when the cookie is missing and when its value is an empty string.
        if (WebServer.getCookies[name] != null && WebServer.getCookies[name].Value != "")
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 清除Cookie对象
    /// </summary>
    /// <param name="name"></param>
    public static void removeCookie(string name)
    {
        // The Response.Cookies indexer creates the cookie if it is absent, so this always sends an
        // empty cookie that expired a day ago, which tells the browser to delete it.
        WebServer.setCookies[name].Value = "";
        WebServer.setCookies[name].Expires = DateTime.Now.AddDays(-1);
    }
    /// <summary>
    /// 当前页面位置
    /// </summary>
    public static string Url
    {
        get { return request.FilePath; }
    }
    /// <summary>
    /// 当前页面位置和参数
    /// </summary>
    public static string UrlParameters
    {
        get
        {
            // Returns an empty string rather than throwing when the URL is missing or cannot be
            // read.
            try
            {
                if (System.Web.HttpContext.Current.Request.Url == null)
                {
                    return string.Empty;
                }
                return System.Web.HttpContext.Current.Request.Url.ToStr();
            }
            catch
            {
                return string.Empty;
            }
        }
    }

    #endregion Base

    #region IsPost

    /// <summary>
    /// 当前请求是否为POST
    /// </summary>
    public static bool IsPost
    {
        get
        {
            // An exact, case-sensitive comparison against the request's HTTP method.
            return request.HttpMethod.Equals("POST");
        }
    }
    /// <summary>
    /// 当前请求是否为GET
    /// </summary>
    public static bool IsGet
    {
        get
        {
            return request.HttpMethod.Equals("GET");   
        }
    }

    #endregion IsPost

    #region IPAddress

    /// <summary>
    /// 获取请求的IP地址
    /// </summary>
    public static string IPAddress
    {
        get
        {
            string ip = string.Empty;
            ip = request.ServerVariables["REMOTE_ADDR"];

            if (ip == null || ip == string.Empty)
            {
                ip = request.UserHostAddress;
            }

            if (ip != null && ip != string.Empty && CommonLibrary.Validate.ValidateHelper.IsIP(ip))
            {
                return ip;
            }

            return "0.0.0.0";
        }
    }

    #endregion IPAddress

    #region IsSearchEngine

    /// <summary>
    /// 判断用户是否来自搜索引擎
    /// </summary>
    public static bool IsSearchEngine
    {
        get
        {
            if (request.UrlReferrer == null)
            {
                return false;
            }
            string[] keywords = { "google", "yahoo", "msn", "baidu", "sogou", "sohu", "sina", "163", "lycos", "tom", "yisou", "iask", "soso", "gougou", "zhongsou", "youdao", "bing" };
            string tmpReferrer = request.UrlReferrer.ToString().ToLower();
            for (int i = 0; i < keywords.Length; i++)
            {
                if (tmpReferrer.IndexOf(keywords[i]) >= 0)
                    return true;
            }
            return false;
        }
    }

    #endregion IsSearchEngine

    #region Cache

    /// <summary>
    /// 插入缓存
    /// </summary>
    /// <param name="key"></param>
    /// <param name="o"></param>
    public static void InsertAsync(string key, object o)
    {
        // Runs synchronously and replaces any item already stored under the key. The item expires
        // after one minute without access and is marked NotRemovable, so memory pressure does not
        // evict it.
        HttpContext.Current.Cache.Insert(key, o, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(1), System.Web.Caching.CacheItemPriority.NotRemovable, null);
    }

    #endregion Cache

    #region PreventBack

    /// <summary>
    /// 页面后退到缓存的问题
    /// </summary>
    public static void Preventback()
    {
        // Sets an expiry in the past together with no-cache headers, so the browser fetches the
        // page again instead of showing a cached copy when the user goes back.
        HttpContext.Current.Response.Expires = 0;
        HttpContext.Current.Response.Buffer = true;
        HttpContext.Current.Response.ExpiresAbsolute = DateTime.Now.AddSeconds(-1);
        HttpContext.Current.Response.AddHeader("pragma", "no-cache");
        HttpContext.Current.Response.CacheControl = "no-cache";
    }

    #endregion PreventBack
}
