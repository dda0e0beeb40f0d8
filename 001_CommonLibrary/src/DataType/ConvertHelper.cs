/*
 * Converts loosely typed values, such as database fields, to common types. Each To* method goes
 * through ToStr and TryParse, so values that ValidateHelper reports empty, and unparsable text,
 * give the type's default rather than an exception. ConvertTo is stricter: failures in Enum.Parse
 * or Convert.ChangeType throw.
 */
using System;

namespace CommonLibrary.DataType
{
    /// <summary>
    /// 类型转换：null、DBNull 或无法转换的值得到该类型的默认值
    /// </summary>
    public class ConvertHelper
    {
        public static string ToStr(object obj)
        {
            return Validate.ValidateHelper.IsNullOrEmpty(obj) ? string.Empty : obj.ToString();
        }

        public static int ToInt32(object obj)
        {
            int result;
            // Trimming lets " 42 " parse to 42, while "4.2" fails integer parsing and gives 0.
            return int.TryParse(ToStr(obj).Trim(), out result) ? result : 0;
        }

        public static bool ToBoolean(object obj)
        {
            string s = ToStr(obj).Trim();
            bool result;
            if (bool.TryParse(s, out result))
                return result;
            // TryParse accepts "true" or "false" in any case. Otherwise only the exact text "1"
            // counts as true, so "0", "yes" and "" are false.
            return s == "1";
        }

        public static float ToFloat(object obj)
        {
            float result;
            return float.TryParse(ToStr(obj).Trim(), out result) ? result : 0;
        }

        public static double ToDouble(object obj)
        {
            double result;
            return double.TryParse(ToStr(obj).Trim(), out result) ? result : 0;
        }

        /// <summary>
        /// 转为指定类型，Nullable 与枚举也可；null 得到 null(值类型得到默认值)
        /// </summary>
        public static object ConvertTo(object obj, Type type)
        {
            // For int? the target is int; for a non-nullable type, target equals type.
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (Validate.ValidateHelper.IsNullOrEmpty(obj))
                return type.IsValueType && target == type ? Activator.CreateInstance(type) : null;
            if (target.IsInstanceOfType(obj))
                return obj;
            if (target.IsEnum)
                return Enum.Parse(target, obj.ToString(), true);
            return Convert.ChangeType(obj, target);
        }
    }
}
