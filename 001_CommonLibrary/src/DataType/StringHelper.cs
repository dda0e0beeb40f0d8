/*
 * Measures and truncates text by display width. Any char above 127, such as a Chinese character,
 * counts as two units, and every other char counts as one. CutString uses GetLength and CharLength
 * so both share the same count.
 */
using System;
using System.Text;

namespace CommonLibrary.DataType
{
    public class StringHelper
    {
        /// <summary>
        /// 获取字符串长度(一个汉字算两位)
        /// </summary>
        public static int GetLength(string s)
        {
            if (string.IsNullOrEmpty(s))
                return 0;
            int length = 0;
            foreach (char c in s)
            {
                length += CharLength(c);
            }
            return length;
        }

        /// <summary>
        /// 截取字符串(一个汉字算两位)，截断时在后面加上 appendString
        /// </summary>
        public static string CutString(string s, int length, string appendString)
        {
            // Text that already fits is returned without appendString, and the suffix itself is
            // not counted toward length.
            if (GetLength(s) <= length)
                return s;
            StringBuilder sb = new StringBuilder();
            int current = 0;
            foreach (char c in s)
            {
                current += CharLength(c);
                // Stops before a wide char would overflow: with length 3, "a中文" keeps "a中" (width
                // 3), because 文 would bring it to 5.
                if (current > length)
                    break;
                sb.Append(c);
            }
            return sb.ToString() + appendString;
        }

        private static int CharLength(char c)
        {
            return c > 127 ? 2 : 1;
        }

        /// <summary>
        /// 空字符串时返回默认值
        /// </summary>
        public static string ToDefault(string s, string defaultValue)
        {
            return string.IsNullOrEmpty(s) ? defaultValue : s;
        }

        public static DateTime? ToDateTime(string s)
        {
            DateTime result;
            if (DateTime.TryParse(s, out result))
                return result;
            // Null or unparsable text gives null instead of DateTime.MinValue.
            return null;
        }
    }
}
