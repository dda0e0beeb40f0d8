/*
 * Reads the site's appSettings through ConfigurationManager on every property access, with no
 * caching. The three injection lists go through GetArray, which lower-cases the value and splits
 * it on '|', so callers must compare against lower-case text. The two log settings are returned
 * raw and are null when the key is absent.
 */
using System;
using System.Configuration;

namespace CommonLibrary.Base
{
    /// <summary>
    /// Web 应用的 appSettings：注入字符串以 | 分隔
    /// </summary>
    public class Config
    {
        /// <summary>
        /// Url 参数中禁止的字符串
        /// </summary>
        public static string[] sqlInjectString_url
        {
            // Null when the key is missing or empty, unlike sqlInjectString_key.
            get { return GetArray("sqlInjectString_url"); }
        }

        /// <summary>
        /// 表单和 Cookie 中禁止的字符串
        /// </summary>
        public static string[] sqlInjectString_form
        {
            get { return GetArray("sqlInjectString_form"); }
        }

        /// <summary>
        /// 不检查的参数名(包含即跳过)
        /// </summary>
        public static string[] sqlInjectString_key
        {
            // An empty array is the fallback here, so callers can loop over it without a null
            // check.
            get { return GetArray("sqlInjectString_key") ?? new string[0]; }
        }

        /// <summary>
        /// 错误日志目录(站点根目录下)，为空不记录
        /// </summary>
        public static string errorLogDirectory
        {
            get { return ConfigurationManager.AppSettings["errorLogDirectory"]; }
        }

        /// <summary>
        /// 出错后跳转的页面(站点根目录下)
        /// </summary>
        public static string errorLogPage
        {
            get { return ConfigurationManager.AppSettings["errorLogPage"]; }
        }

        private static string[] GetArray(string key)
        {
            string value = ConfigurationManager.AppSettings[key];
            if (string.IsNullOrEmpty(value))
                return null;
            // Example: "Exec|| Select" gives ["exec", " select"]; empty pieces are dropped but
            // surrounding spaces are kept.
            return value.ToLower().Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
