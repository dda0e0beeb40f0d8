/*
 * Converts between the selected items of a CheckBoxList and a string of their values joined by a
 * separator, which is a comma by default.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CommonLibrary.Web.Control
{
    /// <summary>
    /// CheckBoxList帮助方法
    /// </summary>
    public class CheckBoxListHelper
    {
        public static string GetSelectedValues(CheckBoxList c)
        {
            return GetSelectedValues(c, ',');
        }

        public static string GetSelectedValues(CheckBoxList c, char ch)
        {
            // Every selected value gets the separator in front, and the leading separators are
            // trimmed at the end: selecting "1" and "3" builds ",1,3" and returns "1,3".
            string strs = "";
            for (int i = 0; i < c.Items.Count; i++)
            {
                if (c.Items[i].Selected)
                {
                    strs = strs + ch + c.Items[i].Value;
                }
            }
            return strs.TrimStart(ch);
        }

        public static void SetChecked(CheckBoxList c, string values)
        {
            SetChecked(c, values, ',');
        }

        public static void SetChecked(CheckBoxList c, string values, char ch)
        {
            // Only sets Selected to true, so items already selected but missing from values stay
            // selected. Matching is exact and case-sensitive, and a null values string throws.
            string[] array = values.Split(ch);

            for (int i = 0; i < array.Length; i++)
            {
                for (int j = 0; j < c.Items.Count; j++)
                {
                    if (array[i] == c.Items[j].Value)
                    {
                        c.Items[j].Selected = true;
                    }
                }
            }
        }
    }
}
