/*
 * Page base class with a session-based form of the same client-to-server call scheme. A derived
 * page calls RegInstance with the object whose methods may be called, and RegFunction for each
 * allowed name. Both are kept in Session under keys that include the page's UniqueID, and
 * RegFunction also appends its JavaScript stub to a session script string. On every Load,
 * HandleAjaxRequest either runs a posted call against the stored instance, or serves the shared
 * script plus the session stubs for a GetClientScript request, or registers a script tag that
 * points back at this page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.Script.Serialization;
using System.Text;
using System.Reflection;

namespace CommonLibrary.Web.Ajax
{
    public class BasePage : Page
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public BasePage()
        {
            // Subscribed in the constructor, so every derived page handles these requests during
            // Load without wiring of its own.
            this.Load += new EventHandler(BasePage_Load);
        }

        void BasePage_Load(object sender, EventArgs e)
        {
            HandleAjaxRequest();
        }

        private void HandleAjaxRequest()
        {
            //action==CallbackServerFunction 执行js调用服务端代码
            string action = Request["Action"];      //请求类型
            string funname = Request["FunctionName"];   //请求的FunctionName
            string pars = Request["Parameters"];        //请求的参数,多个以 ，号分割
            // Reads the Action key, which is the key the shared script in Resources posts.
            if (action != null && funname != null)  //判断是否有请求
            {
                action = action.Trim(); funname = funname.Trim();
                if (pars != null)
                    pars = pars.Trim();
                if (action == "CallbackServerFunction")
                {
                    Response.ContentType = "application/text";
                    string rs = "";
                    try
                    {
                        rs = DoFunction(funname, pars);
                    }
                    catch (Exception ex)
                    {
                        rs = "Error:" + ex.Message;
                    }
                    // Close ends the response but execution continues, so the GetClientScript
                    // check below still runs in the same call.
                    Response.Write(escape(rs));
                    Response.Flush();
                    Response.Close();
                }
            }

            //GetClientScript获取本请求页面的客户端脚本类容，以做服务器运算函数调用
            string runtype = Request.QueryString["GetClientScript"];
            // The tag registered in the else branch points to this page with
            // ?GetClientScript=GetClientScript, so the browser's request for it lands here. The
            // session entry is set to "" first so ToString never runs on null.
            if (runtype != null && runtype.Trim() == "GetClientScript")
            {
                Response.ContentType = "application/text";
                if (Session["____ClientScript" + this.Page.UniqueID] == null)
                    Session["____ClientScript" + this.Page.UniqueID] = "";
                Response.Write(Resources.Get().AjaxPublicScript + Session["____ClientScript" + this.Page.UniqueID].ToString());
                Response.Flush();
                Response.Close();
            }
            else
            {
                //注册一段客户端脚本实现Ajax服务器函数调用
                RegScript("<script type=\"text/javascript\" src=\"" + GetPageFileName() + "?GetClientScript=GetClientScript\"></script>");
            }
        }

        /// <summary>
        /// 执行页面方法
        /// </summary>
        /// <param name="funname"></param>
        /// <param name="pars"></param>
        /// <returns></returns>
        private string DoFunction(string funname, string pars)
        {
            string[] p = null;
            if (pars != null && pars.Length > 0)
            {
                // Values are escaped twice on the client: "a,b" becomes a%2Cb in the stub, then
                // a%252Cb in the post. The request decodes it once to a%2Cb, the split leaves it
                // whole, and unescape gives "a,b".
                p = pars.Split(',');
                int l = p.Length;
                for (int i = 0; i < l; i++)
                    p[i] = AjaxFactory.unescape(p[i]);
            }

            // The target is the object stored by RegInstance, not the page. If none was stored, oo
            // is null and GetType throws NullReferenceException, which is reported as "Error:"
            // text.
            object oo = Session["____Instance" + this.Page.UniqueID]; Type oType = oo.GetType();
            MethodInfo m = oType.GetMethod(funname);
            // Only names stored by RegFunction for this page can run; the stored parameter count
            // is not compared with the number of arguments received.
            if (m == null || Session["____Function" + this.Page.UniqueID + funname] == null)
                throw new MissingMethodException(oType.FullName, funname);

            JavaScriptSerializer osearializer = new JavaScriptSerializer();
            return osearializer.Serialize(m.Invoke(oo, p));
        }

        /// <summary>
        /// 注册一个对象实例，以使Ajax进行服务器端脚本调用
        /// </summary>
        /// <param name="o"></param>
        public void RegInstance(object o)
        {
            Session["____Instance" + this.Page.UniqueID] = o;
        }

        /// <summary>
        /// 注册函数，使客户端能够进行服务器端函数调用
        /// </summary>
        /// <param name="FunName"></param>
        /// <param name="ParCount"></param>
        public void RegFunction(string FunName, int ParCount)
        {
            StringBuilder js = new StringBuilder();

            string PStr = "";
            // RegFunction("Save", 2) gives PStr "p0,p1," and emits function
            // Save(p0,p1,callbackfun), which calls ____HandleParameters_Save(p0,p1,2).
            for (int i = 0; i < ParCount; i++)
                PStr += "p" + i + ",";
            js.Append
            (
                "function " + FunName + "(" + PStr + "callbackfun)" +
                "{var p=____HandleParameters_" + FunName + "(" + PStr + ParCount + ");" +
                "if(callbackfun!=null) return SOLSALIX_CallbackServerFunction('" + FunName + "',p,true,callbackfun);" +
                "else return SOLSALIX_CallbackServerFunction('" + FunName + "',p,false,null);}"
            );
            js.Append("function ____HandleParameters_" + FunName + "(" + PStr + "pcount)" +
                "{var rs='';" +
                "for(i=0;i<pcount;i++){" +
                "rs+=escape(eval('p'+i))+',';" +
                "}" +
                "if(rs.length>0) rs=rs.substr(0,rs.length-1);" +
                "return rs;}");
            if (Session["____ClientScript" + this.Page.UniqueID] == null)
                Session["____ClientScript" + this.Page.UniqueID] = "";
            // Appended on every call, so registering the same name again in the session adds
            // another copy of its stub.
            Session["____ClientScript" + this.Page.UniqueID] += js.ToString();
            Session["____Function" + this.Page.UniqueID + FunName] = ParCount;
        }

        public void RegScript(string script)
        {
            // The counter lives on the instance, so each block in one request gets its own key:
            // clientScript1, clientScript2, and so on.
            clientScriptCount++;
            Page p = (Page)HttpContext.Current.Handler;
            if (!p.ClientScript.IsStartupScriptRegistered(p.GetType(), "clientScript" + clientScriptCount))
                p.ClientScript.RegisterClientScriptBlock(p.GetType(), "clientScript" + clientScriptCount, script);
        }

        /// <summary>
        /// 转UTF8
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public string escape(string s)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                // Same %uXXXX encoding as AjaxFactory.escape, high byte first; null input returns
                // null.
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
        public string unescape(string s)
        {
            try
            {
                return HttpUtility.UrlDecode(s);
            }
            catch
            {
                return null;
            }
        }

        private int clientScriptCount = 0;

        public string GetPageFileName()
        {
            string fp = Request.FilePath.ToString();
            // For "/a/b/Page.aspx", the text after the last slash is "Page.aspx"; with no slash
            // the whole path is returned.
            string pname = fp.Substring(fp.LastIndexOf("/") + 1);
            return pname;
        }
    }
}
