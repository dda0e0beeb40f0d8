using System.ComponentModel.Design;
using System.Drawing.Design;
namespace DynamicProps
{
    #region Enumerations
    /// <summary>
    /// 动态属性排序方式
    /// </summary>
    /// <description> 
    /// <para><b>Default</b> -- 保持属性的定义顺序</para>
    /// <para><b>Natural</b> -- 按系统排序</para>
    /// <para><b>UsePropertySortAttributes</b> -- 使用属性的排序特性</para>
    /// </description>
    public enum DynPropertySortTypes
    {
        /// <summary>
        /// Keeps the order in which the properties are defined.
        /// </summary>
        Default,    
        Natural,
        /// <summary>
        /// Orders by the sort attributes placed on the properties.
        /// </summary>
        UsePropertySortAttributes
    }
    #endregion
}
