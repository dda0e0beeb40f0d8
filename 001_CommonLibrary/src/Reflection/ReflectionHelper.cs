/*
 * Reads and writes instance properties and fields by name, public or not. The setters pass the
 * value through ConvertHelper.ConvertTo, so, for example, the string "5" can be stored into an int
 * property.
 */
using System;
using System.Reflection;

namespace CommonLibrary.Reflection
{
    /// <summary>
    /// 反射读写对象的属性和字段(公有和非公有实例成员)
    /// </summary>
    public class ReflectionHelper
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static object GetPropertyValue(object obj, string name)
        {
            // Names are case-sensitive. When no member matches, GetProperty returns null and the
            // call then throws NullReferenceException.
            return obj.GetType().GetProperty(name, Flags).GetValue(obj, null);
        }

        public static void SetPropertyValue(object obj, string name, object value)
        {
            PropertyInfo property = obj.GetType().GetProperty(name, Flags);
            // The value is converted first, so an unconvertible value throws before anything is
            // assigned.
            property.SetValue(obj, DataType.ConvertHelper.ConvertTo(value, property.PropertyType), null);
        }

        public static object GetFieldValue(object obj, string name)
        {
            return obj.GetType().GetField(name, Flags).GetValue(obj);
        }

        public static void SetFieldValue(object obj, string name, object value)
        {
            FieldInfo field = obj.GetType().GetField(name, Flags);
            field.SetValue(obj, DataType.ConvertHelper.ConvertTo(value, field.FieldType));
        }
    }
}
