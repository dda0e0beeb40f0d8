/*
 * HTTP module that runs the ProcessRequest scan at the start of every request and, when an error
 * log folder is configured, records unhandled errors. The error handler appends the exception
 * details to a per-day file under year/month folders, clears the error, and then redirects to a
 * configured error page if one is set. Error writes are serialised through a lock object kept in
 * the ASP.NET cache.
 */
using System;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.Caching;
using CommonLibrary.Base;


namespace CommonLibrary.Web.HttpModule
{
    /// <summary>
    /// 定义Http模块，处理请求
    /// </summary>
    public class WebFilter : IHttpModule
    {
        /// <summary>
        /// 每次HttpApplication对象实例化之后被触发，
        /// </summary>
        /// <param name="application"></param>
        public void Init(System.Web.HttpApplication application)
        {
            // Init runs once per HttpApplication instance, and the runtime may create several,
            // each with its own handlers.
            application.BeginRequest +=new EventHandler(Application_BeginRequest);
            // Error logging is wired only if the directory is configured when Init runs.
            if (CommonLibrary.Base.Config.errorLogDirectory.IsNotNullOrEmpty())
            {
                application.Error += new EventHandler(application_Error);
            }
        }


        /// <summary>
        /// 错误处理后将数据写入日志中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void application_Error(object sender, EventArgs e)
        {
            // The lock object has a one-minute sliding expiration with NotRemovable priority: it
            // stays while errors keep arriving within a minute of each other, and is recreated
            // after a quiet minute.
            if (HttpContext.Current.Cache["errorloglock"] == null)
            {
                HttpContext.Current.Cache.Insert("errorloglock", "1", null, Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(1), System.Web.Caching.CacheItemPriority.NotRemovable, null);
            }
            Object objLock = HttpContext.Current.Cache["errorloglock"];
            Monitor.Enter(objLock);
            try
            {
                // GetBaseException follows InnerException to the innermost exception, so an
                // HttpUnhandledException wrapping a page error logs the page's own exception.
                Exception exc = HttpContext.Current.Server.GetLastError().GetBaseException();
                //处理异常的方法
                //捕捉错误类容并记录到日志
                String strDateInfo = String.Empty;
                String strExcepPage = String.Empty;
                String strExcInfo = String.Empty;
                String strErrorInfo = String.Empty;
                String strStackInfo = String.Empty;

                strDateInfo = "发生时间:" + DateTime.Now.ToString();
                strExcepPage = "发生异常页: " + HttpContext.Current.Request.Url.ToString();
                strExcInfo = "异常信息: \r\n\t" + exc.Message;
                strErrorInfo = "错误源:" + exc.Source;
                strStackInfo = "堆栈信息:\r\n" + exc.StackTrace;
                // Clearing the error keeps ASP.NET from showing its own error page for this
                // exception.
                HttpContext.Current.Server.ClearError();

                StreamWriter writer = null;
                try
                {
                    string year = DateTime.Now.Year.ToString();
                    string month = DateTime.Now.Month.ToString();
                    string today = string.Empty;
                    string fileName = DateTime.Now.Day.ToString() + ".log";
                    // With errorLogDirectory "logs", an error on day 5 of month 3 goes to
                    // ~/logs/<year>/3/5.log; months and days have no leading zero.
                    today = HttpContext.Current.Server.MapPath("~/" + CommonLibrary.Base.Config.errorLogDirectory + "/") + year + "/" + month;
                    if (!Directory.Exists(today))
                    {
                        Directory.CreateDirectory(today);
                    }
                    FileInfo file = new FileInfo(today + "/" + fileName);
                    // true opens the file for appending and creates it if missing, so one day's
                    // errors share a file, each entry ending with a dashed line and the exception
                    // type name.
                    writer = new StreamWriter(file.FullName, true);
                    writer.WriteLine("用户IP:" + HttpContext.Current.Request.UserHostAddress);
                    writer.WriteLine(strDateInfo);
                    writer.WriteLine(strExcepPage);
                    writer.WriteLine(strErrorInfo);
                    writer.WriteLine(strExcInfo);
                    writer.WriteLine(strStackInfo);
                    writer.WriteLine("-------------------------------------------------------------------------------------" + exc.GetType().FullName);
                }
                finally
                {
                    if (writer != null) writer.Close();
                }
            }
            finally
            {
                // Released in finally, so a failure while writing still frees the lock for the
                // next error.
                Monitor.Exit(objLock);
            }
            //处理完异常后，重定向页面
            if (CommonLibrary.Base.Config.errorLogPage.IsNotNullOrEmpty())
            {
                // The redirect happens only after the lock is released.
                HttpContext.Current.Response.Redirect("~/" + CommonLibrary.Base.Config.errorLogPage);
            }
        }
       
        void Application_BeginRequest(object source, EventArgs e)
        {
            //BeginRequest()事件引发新的请求
            ProcessRequest prorequest = new ProcessRequest();
            // A new ProcessRequest is created for each request; it has no fields to share.
            prorequest.StartProcessRequest();
        }

        public void Dispose()
        {
        }
    }
}
