/*
 * Screens each request for configured forbidden substrings. StartProcessRequest skips multipart
 * uploads. It then lower-cases each query-string value, each form value except ASP.NET's hidden
 * state fields, and each cookie value, and passes it to pro. pro skips keys that contain a
 * configured key fragment and otherwise looks for the first forbidden substring. On a match, the
 * response is replaced by a message naming that substring and the request ends. The lists come
 * from Config: one for URLs, one shared by form fields and cookies, and one of key fragments.
 */
using System;
using System.Globalization;
using System.Web;
using CommonLibrary.Base;

namespace CommonLibrary.Web.HttpModule
{
    /// <summary>
    /// 自定义程序来捕获请求的信息
    /// </summary>
    public class ProcessRequest
    {
        /// <summary>
        /// 应该跳过上传请求，一定要记住，如果我们筛选出
        /// 这些请求在后端代码，如UploadFile.aspx，那么
        /// Web服务器将在上载文件时放弃并且失败。
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private Boolean IsUploadRequest(HttpRequest request)
        {
            // Upload posts send a content type such as "multipart/form-data; boundary=...",
            // matched here ignoring case.
            return StringStartsWithAnotherIgnoreCase(request.ContentType, "multipart/form-data");
        }

        /// <summary>
        /// 判断请求是附件类型
        /// </summary>
        /// <param name="s1"></param>
        /// <param name="s2"></param>
        /// <returns></returns>
        private static Boolean StringStartsWithAnotherIgnoreCase(String s1, String s2)
        {
            // Compares only the first s2.Length characters, ignoring case; a shorter s1 such as ""
            // compares unequal and gives false.
            return (String.Compare(s1, 0, s2, 0, s2.Length, /*ignoreCase=*/true, CultureInfo.InvariantCulture) == 0);
        }
        public void StartProcessRequest()
        {
            HttpRequest Request = HttpContext.Current.Request;
            HttpResponse Response = HttpContext.Current.Response;
            // Response.End inside pro raises ThreadAbortException. The runtime rethrows it at the
            // end of this catch, so a blocked request still ends.
            try
            {
                String key = String.Empty;
                //如果是上传文件，不对表单做任何处理
                if (IsUploadRequest(Request)) return;

                //如果是Url地址传参
                if (Request.QueryString != null && (CommonLibrary.Base.Config.sqlInjectString_url).IsNotNullOrEmpty())
                {
                    for (int i = 0; i < Request.QueryString.Count; i++)
                    {
                        key = Request.QueryString.Keys[i];
                        pro(Request, Response, key, Request.QueryString[key].ToLower(), CommonLibrary.Base.Config.sqlInjectString_url);
                    }
                }

                //如果是Post表单
                if (Request.Form != null && CommonLibrary.Base.Config.sqlInjectString_form.IsNotNullOrEmpty())
                {
                    for (int i = 0; i < Request.Form.Count; i++)
                    {
                        key = Request.Form.Keys[i];
                        // ASP.NET's own hidden state fields are left out of the scan.
                        if (key == "__VIEWSTATE" || key == "__EVENTVALIDATION" || key == "__PREVIOUSPAGE") continue;
                        pro(Request, Response, key, Request.Form[key].ToLower(), CommonLibrary.Base.Config.sqlInjectString_form);
                    }
                }
                //如果是Cookie
                if (Request.Cookies != null && CommonLibrary.Base.Config.sqlInjectString_form.IsNotNullOrEmpty())
                {
                    for (int i = 0; i < Request.Cookies.Count; i++)
                    {
                        key = Request.Cookies.Keys[i];
                        pro(Request, Response, key, Request.Cookies[key].Value.ToLower(), CommonLibrary.Base.Config.sqlInjectString_form);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 进行SQL注入处理
        /// </summary>
        /// <param name="Str"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        private bool ProcessSqlStr(String Str, out String s, String[] inject)
        {
            // Returns true when nothing matched; on the first match it puts that substring in s
            // and returns false. "" is never blocked. Values are already lower-cased and IndexOf
            // is case-sensitive, so an entry "select" matches input "SELECT", but an entry
            // "Select" never matches.
            s = String.Empty;
            bool ReturnValue = true;
            try
            {
                if (Str != "")
                {
                    foreach (String si in inject)
                    {
                        if (Str.IndexOf(si) >= 0)
                        {
                            s = si;
                            ReturnValue = false;
                            break;
                        }
                    }
                }
            }
            catch
            {
                // An exception, such as a null Str reaching IndexOf, counts as a match, so the
                // request is blocked with an empty substring in the message.
                ReturnValue = false;
            }
            return ReturnValue;
        }

        /// <summary>
        /// 跳过查询系统查询参数
        /// </summary>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <param name="getkeys"></param>
        /// <param name="str"></param>
        /// <param name="inject"></param>
        private void pro(HttpRequest Request, HttpResponse Response, string getkeys, String str, String[] inject)
        {
            String ss = String.Empty;
            foreach (var k in CommonLibrary.Base.Config.sqlInjectString_key)
            {
                // With a fragment "content" configured, a key such as "PageContent" is
                // lower-cased, matches, and its value is never scanned.
                if (getkeys != null && getkeys.ToLower().IndexOf(k) != -1)
                {
                    return;
                }
            }
            if (!ProcessSqlStr(str, out ss, inject))
            {
                // Clear drops buffered output, so the message is the whole body, and End stops the
                // request.
                Response.Clear();
                Response.Write("<div style='font-family:Verdana,Arial;'>包含非法字符<span style='color:red;'>&nbsp;" + ss + "&nbsp;</span>請替換其他字符。<hr><input type='button' value='回上一頁' onclick='history.go(-1);'/></div>");
                Response.End();
            }
        }
    }
}
