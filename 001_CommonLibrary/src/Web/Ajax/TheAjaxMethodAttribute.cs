/*
 * Marker attribute with no data: AjaxFactory emits stubs for, and invokes, only public methods
 * that carry it.
 */
using System;

namespace CommonLibrary.Web.Ajax
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
    public class TheAjaxMethodAttribute : Attribute
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public TheAjaxMethodAttribute()
        {
        }
    }
}
