/*
 * Static checks on input values: a null-or-empty test for objects, plus regex and parse tests that
 * tell whether a string is digits, a signed or decimal number, an e-mail address, a URL, a dotted
 * IPv4 address or a date, contains CJK ideographs, or contains any of a set of punctuation
 * characters. The methods keep no state. All the regex-based ones pass the string straight to
 * Regex, so a null string throws ArgumentNullException instead of returning false.
 */
using System;
using System.Web;
using System.Text.RegularExpressions;

namespace CommonLibrary.Validate
{
    public class ValidateHelper
    {
        /// <summary>
        /// 判断参数是否为空
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty<T>(T data)
        {
            // True for null, for "" (but not for " "), and for DBNull.Value as read from a
            // database; 0 or an empty collection gives false. For a value-type T, data == null is
            // false.
            if (data == null)
                return true;
            if (data is string && string.IsNullOrEmpty(data.ToString()))
                return true;
            if (data is DBNull)
                return true;
            return false;
        }

        /// <summary>
        /// Same three tests as the generic overload; a value type passed here is boxed, so it is
        /// never null.
        /// </summary>
        public static bool IsNullOrEmpty(object data)
        {
            if (data == null)
                return true;
            if (data is string && string.IsNullOrEmpty(data.ToString()))
                return true;
            if (data is DBNull)
                return true;
            return false;
        }


        /// <summary>
        /// 是否数字字符串
        /// </summary>
        /// <param name="s">输入字符串</param>
        /// <returns></returns>        
        public static bool IsNumber(string s)
        {
            // Anchored test for digits only, with no length cap: "0123" matches, while "" and "-1"
            // do not.
            return Regex.Match(s, @"^[0-9]+$").Success;
        }


        /// <summary>
        /// 是否是带符号整数
        /// </summary>
        /// <param name="s">输入字符串</param>
        /// <returns></returns>
        public static bool IsNumberSign(string s)
        {
            // Like IsNumber, but one leading + or - is allowed: "+5" and "-05" match, and "+"
            // alone does not.
            return Regex.Match(s, @"^[+-]?[0-9]+$").Success;
        }

        /// <summary>
        /// 是否是浮点数
        /// </summary>
        /// <param name="s">输入字符串</param>
        /// <returns></returns>
        public static bool IsDecimal(string s)
        {
            // When a dot is present, at least one digit is needed on each side of it: "3.14" and
            // "3" match, while ".5" and "3." do not.
            return Regex.Match(s, @"^[0-9]+([.][0-9]+)?$").Success;
        }

        /// <summary>
        /// 是否是浮点数
        /// </summary>
        /// <param name="s">输入字符串</param>
        /// <returns></returns>
        public static bool IsDecimalSign(string s)
        {
            return Regex.Match(s, @"^[+-]?[0-9]+([.][0-9]+)?$").Success;
        }

        /// <summary>
        /// 是否邮箱
        /// </summary>
        /// <param name="s">输入字符串</param>
        public static bool IsMail(string s)
        {
            return Regex.IsMatch(s, @"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
        }

        /// <summary>
        /// 是否汉字
        /// </summary>
        /// <param name="s">输入字符串</param> 
        public static bool IsHasCHZN(string s)
        {
            // Not anchored, so one character in U+4E00..U+9FA5 anywhere in the string is enough:
            // "abc中" gives true.
            return Regex.Match(s, "[\u4e00-\u9fa5]").Success;
        }

        /// <summary>
        /// 是否是字母
        /// </summary>
        /// <param name="s">输入字符串</param>        
        public static bool IsAlpha(string s, int minLength, int maxLength)
        {
            // Digits and underscore also pass. The bounds are spliced into the pattern, so
            // IsAlpha("ab_1", 2, 4) builds ^[0-9a-zA-Z_]{2,4}$ and returns true; a minLength above
            // maxLength makes Regex throw ArgumentException.
            return new Regex(@"^[0-9a-zA-Z_]{" + minLength + "," + maxLength + "}$").IsMatch(s);
        }

        /// <summary>
        /// 判断是否不符合字符串
        /// </summary>
        /// <param name="s">符合字符串的正则匹配</param>
        /// <param name="minLength">对判断的字符串位数下限</param>
        /// <param name="maxLength">对判断的字符串位数上限</param>
        /// <returns></returns>

        public static bool IsName(string s, int minLength, int maxLength)
        {
            // The match is negated, so this returns true when s is not minLength..maxLength word
            // characters: IsName("ab", 3, 5) is true and IsName("abc", 3, 5) is false.
            return !(new Regex(@"^\w{" + minLength + "," + maxLength + "}$").IsMatch(s));
        }
        /// <summary>
        /// 判断是否为数字
        /// </summary>
        /// <param name="s">符合字符串的正则匹配</param>
        /// <param name="minLength">对判断的字符串位数下限</param>
        /// <param name="maxLength">对判断的字符串位数上限</param>
        /// <returns></returns>

        public static bool IsNumber(string s, int minLength, int maxLength)
        {
            // Also checks the length: IsNumber("123", 1, 2) is false, while IsNumber("123") is
            // true. Without options, \d matches any Unicode decimal digit.
            return new Regex(@"^\d{" + minLength + "," + maxLength + "}$").IsMatch(s);
        }
        /// <summary>
        /// 判断是否为日期类型
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsDateTime(string str)
        {
            try
            {
                // null and "" return false without calling Parse. Any other string is parsed with
                // the current culture, and a FormatException also ends as false in the catch.
                if (!string.IsNullOrEmpty(str))
                {
                    DateTime.Parse(str);
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 验证网址是否有效
        /// </summary>
        /// <param name="str_url"></param>
        /// <returns></returns>
        public static bool IsUrl(string str_url)
        {
            return Regex.IsMatch(str_url, @"http(s)?://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?");
        }
        /// <summary>
        /// 验证IP地址
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static bool IsIP(string ip)
        {
            return Regex.IsMatch(ip, @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?)$");
        }
        /// <summary>
        /// 防止SQL
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsSafeSqlString(string str)
        {
            // Returns false as soon as any listed character appears; the '|' signs inside the
            // class are literal members too. So "a-b" and "O'Neil" give false, and plain letters
            // give true.
            return !Regex.IsMatch(str, @"[-|;|,|\/|\(|\)|\[|\]|\}|\{|%|@|\*|!|\']");

        }
    }
}
