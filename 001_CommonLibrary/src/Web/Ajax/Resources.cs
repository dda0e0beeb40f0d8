/*
 * Holds the client JavaScript shared by all BasePage stubs, served ahead of the per-session stubs.
 * Get creates the single instance on first use and returns that same instance afterwards. The
 * class has no other field, so the script text is rebuilt on every read of the property.
 */
using System;


namespace CommonLibrary.Web.Ajax
{
    /// <summary>
    /// 资源
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Once created, this instance is shared by every request in the app domain.
        /// </summary>
        private static Resources _r;

        private Resources() { }

        /// <summary>
        /// 获取资源
        /// </summary>
        /// <returns></returns>
        public static Resources Get()
        {
            if (_r == null)
                _r = new Resources();
            return _r;
        }

        public string AjaxPublicScript
        {
            get
            {
                // SOLSALIX_GetXmlHttp tries three ActiveX XMLHTTP ids, then XMLHttpRequest, and
                // returns null if all fail. SOLSALIX_CallbackServerFunction posts to the current
                // URL with a temp value set to the UTC milliseconds, so consecutive calls use
                // different URLs. It sends Action, FunctionName and the joined Parameters as form
                // fields. On status 200 it unescapes the body, tries to evaluate it as a
                // JavaScript value, and hands it to the callback. The returned rs is filled only
                // if the handler has already run, as in the synchronous mode.
                return "function SOLSALIX_GetXmlHttp()" +
                "{var xmlHttp;" +
                "try{return new ActiveXObject(\"Msxml2.XMLHTTP.4.0\")}catch(ex){}" +
                "try{return new ActiveXObject(\"MSXML2.XMLHTTP\")}catch(ex){}" +
                "try{return new ActiveXObject(\"Microsoft.XMLHTTP\")}catch(ex){}" +
                "try{return new XMLHttpRequest()}catch(ex){}" +
                "return null}" +
                "function SOLSALIX_CallbackServerFunction(funname,pars,asyn,callbackfun){" +
                "var rs=null;" +
                "try{" +
                "funname=escape(funname);pars=escape(pars);" +
                "var ____url=window.location.href;" +
                "if(____url.indexOf('?')>-1){" +
                "____url=____url+\"&temp=\"+(new Date()).getUTCMilliseconds()" +
                "}else{" +
                "____url=____url+\"?temp=\"+(new Date()).getUTCMilliseconds()" +
                "}" +
                "var xmlHttp=SOLSALIX_GetXmlHttp();" +
                "var content=null;" +
                "if(pars!=null&&pars!=\"\"){" +
                "content=\"Action=CallbackServerFunction&FunctionName=\"+funname+\"&Parameters=\"+pars" +
                "}else{" +
                "content=\"Action=CallbackServerFunction&FunctionName=\"+funname" +
                "}" +
                "xmlHttp.onreadystatechange=function(){if(xmlHttp.readyState==4){" +
                "if(xmlHttp.status==200){" +
                "rs=unescape(xmlHttp.responseText);" +
                "try{rs=eval(\"(\"+rs+\")\")}catch(exex){}" +
                "if(callbackfun!=null){callbackfun(rs)}" +
                "}}};" +
                "try{xmlHttp.open(\"POST\",____url,asyn)}catch(ex1){xmlHttp.Open(\"POST\",____url,asyn)}" +
                "xmlHttp.setRequestHeader(\"Content-Length\",content.length);" +
                "xmlHttp.setRequestHeader(\"CONTENT-TYPE\",\"application/x-www-form-urlencoded\");" +
                "try{xmlHttp.send(content)}catch(ex2){xmlHttp.Send(content)}" +
                "}catch(ex){alert(\"Error:\"+ex)}" +
                "return rs}";
            }
        }
    }
}
