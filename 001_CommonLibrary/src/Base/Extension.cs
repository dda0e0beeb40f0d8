/*
 * Gives every object extension methods that read or write a named property or field by handing the
 * target and name straight to ReflectionHelper.
 */
using System;
using CommonLibrary.Reflection;

namespace CommonLibrary.Base
{
    public static class Extension
    {
        /// <summary>
        /// No checks are added here, so a null target or an unknown name is handled however
        /// ReflectionHelper handles it.
        /// </summary>
        public static object GetPropertyValue(this Object self, string name)
        {
            return ReflectionHelper.GetPropertyValue(self, name);
        }
        public static void SetPropertyValue(this Object self, string name, object value)
        {
            ReflectionHelper.SetPropertyValue(self, name, value);
        }

        public static object GetFieldValue(this Object self, string name)
        {
            return ReflectionHelper.GetFieldValue(self, name);
        }
        public static void SetFieldValue(this Object self, string name, object value)
        {
            ReflectionHelper.SetFieldValue(self, name, value);
        }
    }
}
