/*
 * Extension methods on object, string, DataTable and HttpResponse, most of which pass their
 * arguments unchanged to a static helper: ReflectionHelper for member access, ConvertHelper for
 * type conversion, ValidateHelper for checks and StringHelper for string work. Because they only
 * forward, a call on null or on bad input behaves exactly as the matching helper does. The two
 * redirect methods instead read the URL of the current request from HttpContext.Current, so they
 * only work while a request is being served.
 */
using System;
using CommonLibrary.Reflection;

/// <summary>
/// 反射扩展
/// </summary>
public static class Extension
{
    /// <summary>
    /// Reads or writes a property or field by its name. The four reflection methods differ only in
    /// which ReflectionHelper method they call.
    /// </summary>
    public static object GetPropertyValue(this Object self, String name)
    {
        return ReflectionHelper.GetPropertyValue(self, name);
    }

    public static void SetPropertyValue(this Object self, String name, Object value)
    {
        ReflectionHelper.SetPropertyValue(self, name, value);
    }

    public static object GetFieldValue(this Object self, String name)
    {
        return ReflectionHelper.GetFieldValue(self, name);
    }

    public static void SetFieldValue(this Object self, String name, Object value)
    {
        ReflectionHelper.SetFieldValue(self, name, value);
    }

    /// <summary>
    /// 对象类型转换
    /// </summary>
    /// <param name="self"></param>
    /// <returns></returns>
    public static string ToStr(this Object self)
    {
        // The To* methods return whatever ConvertHelper gives for a value it cannot convert;
        // nothing is caught here.
        return CommonLibrary.DataType.ConvertHelper.ToStr(self);
    }
    public static int ToInt(this Object self)
    {
        return CommonLibrary.DataType.ConvertHelper.ToInt32(self);
    }
    public static bool ToBoolean(this Object self)
    {
        return CommonLibrary.DataType.ConvertHelper.ToBoolean(self);
    }
    public static float ToFloat(this Object self)
    {
        return CommonLibrary.DataType.ConvertHelper.ToFloat(self);
    }
    public static double ToDouble(this Object self)
    {
        return CommonLibrary.DataType.ConvertHelper.ToDouble(self);
    }

    public static object ToType(this Object self, Type type)
    {
        return CommonLibrary.DataType.ConvertHelper.ConvertTo(self, type);
    }

    /// <summary>
    /// 对象验证有效性
    /// </summary>
    /// <param name="self"></param>
    /// <returns></returns>
    public static bool IsNotNullOrEmpty(this Object self)
    {
        // The exact negation of IsNullOrEmpty below, so the two can never both be true for the
        // same value.
        return !CommonLibrary.Validate.ValidateHelper.IsNullOrEmpty(self);
    }
    public static bool IsNullOrEmpty(this Object self)
    {
        return CommonLibrary.Validate.ValidateHelper.IsNullOrEmpty(self);
    }

    /// <summary>
    /// 获取字符串长度(一个汉字算两位)
    /// </summary>
    /// <param name="self"></param>
    /// <returns></returns>
    public static int GetLength(this String self)
    {
        return CommonLibrary.DataType.StringHelper.GetLength(self);
    }
    /// <summary>
    /// 截取字符串(一个汉字算两位)
    /// </summary>
    /// <param name="self"></param>
    /// <param name="length">要截取的长度</param>
    /// <param name="appendString">截取之后添加的字符串</param>
    /// <returns></returns>
    public static String Cut(this String self, int length, String appendString)
    {
        return CommonLibrary.DataType.StringHelper.CutString(self, length, appendString);
    }
    /// <summary>
    /// 判断是否是数字
    /// </summary>
    /// <param name="self"></param>
    /// <returns></returns>
    public static bool IsNum(this String self)
    {
        return CommonLibrary.Validate.ValidateHelper.IsNumber(self);
    }

    /// <summary>
    /// 判断DataTable是否存在
    /// </summary>
    /// <param name="dt"></param>
    /// <returns></returns>
    public static bool IsExists(this System.Data.DataTable dt)
    {
        // A null table and a table with zero rows both count as not existing, so callers can skip
        // a separate null check before reading rows.
        return dt != null && dt.Rows.Count > 0;
    }

    /// <summary>
    /// 客户端URL跳转
    /// </summary>
    /// <param name="res"></param>
    public static void Redirect(this System.Web.HttpResponse res)
    {
        // Redirects to the current path without its query string. Passing true ends the response,
        // which in ASP.NET throws ThreadAbortException, so code after the call does not run.
        res.Redirect(System.Web.HttpContext.Current.Request.FilePath, true);
    }
    /// <summary>
    /// 客户端URL跳转(含参数)
    /// </summary>
    /// <param name="res"></param>
    public static void RedirectByParameters(this System.Web.HttpResponse res)
    {
        // Like Redirect, but keeps the full URL including its query string, turned into text
        // through the ToStr extension.
        res.Redirect(System.Web.HttpContext.Current.Request.Url.ToStr(), true);
    }

    public static string ToDefault(this string obj, String s)
    {
        return CommonLibrary.DataType.StringHelper.ToDefault(obj,s);
    }
    public static DateTime? ToDateTime(this string obj)
    {
        return CommonLibrary.DataType.StringHelper.ToDateTime(obj);
    }
}
