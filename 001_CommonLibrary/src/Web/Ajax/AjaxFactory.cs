/*
 * Lets client script call public page methods marked with TheAjaxMethodAttribute.
 * RegisterAjaxHandle is the entry point. On a normal request it registers the embedded Ajax.js
 * resource and emits a pair of JavaScript stubs for each marked method. When the request carries a
 * SOLSALIX_AJAXCALLBACK value, it treats the request as a call instead: it finds the named method
 * by reflection, invokes it on the current page with the decoded string arguments, and writes the
 * JSON result back in escaped form. The stubs join escaped arguments with commas, and DoFunction
 * splits them in the same order.
 */
using System;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.Script.Serialization;

namespace CommonLibrary.Web.Ajax
{
    public abstract class AjaxFactory
    {
        /// <summary>
        /// 客户浏览器注册从服务器执行函数的方法
        /// </summary>
        /// <param name="type"></param>
        /// <param name="page"></param>
        private static void ClientMethodRegister(Type type, Page page)
        {
            // For a marked Add(int a, int b), this emits function Add(p0,p1,callbackfun), which
            // calls ____HandleParameters_Add(p0,p1,2); that helper returns the escaped arguments
            // joined by commas.
            StringBuilder jso = new StringBuilder();
            // hd and pstr are reset after each stub is written, so the next method starts with an
            // empty parameter list.
            bool hd = false;
            string pstr = string.Empty;
            // GetMethods returns only public methods, including inherited ones, so a private
            // marked method gets no stub.
            foreach (MethodInfo mi in type.GetMethods())
            {
                int pcount = 0;
                foreach (Attribute ai in mi.GetCustomAttributes(false))
                {
                    if (ai is TheAjaxMethodAttribute)
                    {
                        hd = true;
                        pcount = mi.GetParameters().Length;
                        for (int i = 0; i < pcount; i++)
                            pstr += "p" + i + ",";
                    }
                }
                if (hd)
                {
                    jso.Append("function " + mi.Name + "(" + pstr + "callbackfun){");
                    jso.Append("var p=____HandleParameters_" + mi.Name + "(" + pstr + pcount + ");");
                    jso.Append("if(callbackfun!=null) return SOLSALIX_CallbackServerFunction('" + mi.Name + "',p,true,callbackfun);");
                    jso.Append("else return SOLSALIX_CallbackServerFunction('" + mi.Name + "',p,false,null);");
                    jso.Append("}");

                    jso.Append("function ____HandleParameters_" + mi.Name + "(" + pstr + "pcount){");
                    jso.Append("var rs='';");
                    jso.Append("for(i=0;i<pcount;i++){");
                    jso.Append("rs+=escape(eval('p'+i))+',';");
                    jso.Append("}");
                    jso.Append("if(rs.length>0) rs=rs.substr(0,rs.length-1);");
                    jso.AppendLine("return rs;}");
                    hd = false;
                    pstr = string.Empty;
                }
            }
            // The key is the type's name, so a second call for the same type on the same page adds
            // the block only once.
            page.ClientScript.RegisterClientScriptBlock(type, type.Name, string.Format("\n<script language='javascript' type='text/javascript'>\n{0};\n</script>", jso.ToString()));
        }

        /// <summary>
        /// 监听请求
        /// </summary>
        /// <param name="page"></param>
        private static void CallBackListener(Page page)
        {
            // Acts only when both values are present and the trimmed action equals
            // CallbackServerFunction; otherwise the page renders as usual. Request[...] also
            // searches cookies and server variables.
            string action = page.Request["SOLSALIX_AJAXCALLBACK"];
            string funname = page.Request["FunctionName"];
            string pars = page.Request["Parameters"];
            if (action != null && funname != null)
            {
                action = action.Trim(); funname = funname.Trim();
                if (pars != null)
                    pars = pars.Trim();
                if (action == "CallbackServerFunction")
                {
                    string rs = string.Empty;
                    // Reflection wraps a method's own exception in TargetInvocationException, so
                    // ex.Message here is the wrapper's message, sent as "Error:..." text.
                    try
                    {
                        rs = AjaxFactory.DoFunction(funname, pars, page);
                    }
                    catch (Exception ex)
                    {
                        rs = "Error:" + ex.Message;
                    }
                    page.Response.ContentType = "application/text";
                    // Clear drops any output already buffered, and Close after Flush ends the
                    // connection, so no page markup follows the result.
                    page.Response.Clear();
                    page.Response.Write(AjaxFactory.escape(rs));
                    page.Response.Flush();
                    page.Response.Close();
                }
            }
        }

        /// <summary>
        /// 执行页面方法
        /// </summary>
        /// <param name="funname"></param>
        /// <param name="pars"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        private static string DoFunction(string funname, string pars, Page page)
        {
            string[] p = null;
            // Each piece is decoded after the split, so a comma inside an argument must arrive as
            // %2C: "a%2Cb,c" gives ["a,b","c"]. With no parameters p stays null, which Invoke
            // accepts for a parameterless method.
            if (pars != null && pars.Length > 0)
            {
                p = pars.Split(',');
                int l = p.Length;
                for (int i = 0; i < l; i++)
                    p[i] = AjaxFactory.unescape(p[i]);
            }

            Type oType = page.GetType();
            // A name whose method lacks the attribute is reported as MissingMethodException.
            // Overloads sharing the name make GetMethod throw AmbiguousMatchException.
            MethodInfo m = oType.GetMethod(funname);
            if (m == null || !Attribute.IsDefined(m, typeof(TheAjaxMethodAttribute)))
                throw new MissingMethodException(oType.FullName, funname);

            JavaScriptSerializer osearializer = new JavaScriptSerializer();
            // Invoke receives strings, so a non-string parameter makes it throw ArgumentException.
            // A null return serializes to "null".
            return osearializer.Serialize(m.Invoke(page, p));
        }

        /// <summary>
        /// 转UTF8
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string escape(string s)
        {
            // Writes each UTF-16 code unit as %uXXXX with the high byte first, swapping the
            // little-endian order of Encoding.Unicode: "A" becomes %u0041. A null input throws
            // inside GetBytes and returns null.
            try
            {
                StringBuilder sb = new StringBuilder();
                byte[] ba = System.Text.Encoding.Unicode.GetBytes(s);
                for (int i = 0; i < ba.Length; i += 2)
                {
                    sb.Append("%u");
                    sb.Append(ba[i + 1].ToString("X2"));
                    sb.Append(ba[i].ToString("X2"));
                }
                return sb.ToString();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 反转码
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string unescape(string s)
        {
            try
            {
                // HttpUtility.UrlDecode decodes both %XX and %uXXXX forms and turns + into a
                // space.
                return System.Web.HttpUtility.UrlDecode(s);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 注册客户端资源
        /// </summary>
        /// <param name="page"></param>
        private static void RegisterClientScriptResource(Page page)
        {
            page.ClientScript.RegisterClientScriptResource(typeof(AjaxFactory), "CommonLibrary.Web.Ajax.Ajax.js");
        }

        /// <summary>
        /// 页面类型
        /// </summary>
        /// <param name="type"></param>
        public static void RegisterAjaxHandle(Type type)
        {
            // The cast throws InvalidCastException when the current handler is not a Page.
            Page page = (Page)HttpContext.Current.Handler;
            if (page.Request["SOLSALIX_AJAXCALLBACK"] == null)
            {
                RegisterClientScriptResource(page);
                ClientMethodRegister(type, page);
            }
            else
            {
                CallBackListener(page);
            }
        }
    }
}
