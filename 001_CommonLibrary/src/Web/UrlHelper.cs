/*
 * Appends or replaces query parameters in URL text, inserting name and value exactly as given,
 * with no encoding.
 */
using System;
using System.Text.RegularExpressions;

namespace CommonLibrary.Web
{
    public class UrlHelper
    {
        /// <summary>
        /// 在地址后加参数(value 已编码)
        /// </summary>
        public static string AddParam(Uri url, string name, string value)
        {
            string address = url.ToString();
            string separator = url.Query.Length > 0 ? "&" : "?";
            if (address.EndsWith("?") || address.EndsWith("&"))
                separator = "";
            return address + separator + name + "=" + value;
        }

        /// <summary>
        /// 替换地址中已有参数的值(value 已编码)
        /// </summary>
        public static string UpdateParam(string url, string name, string value)
        {
            // Matches name= after "?" or "&", ignoring case, up to the next "&" or "#". Every
            // occurrence is replaced, and a missing parameter leaves the URL unchanged.
            return Regex.Replace(url, @"([?&]" + Regex.Escape(name) + "=)[^&#]*", m => m.Groups[1].Value + value, RegexOptions.IgnoreCase);
        }
    }
}
