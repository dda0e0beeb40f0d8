/*
 * Loads four settings from FormConfig.ini in the application's base directory into public static
 * fields, then starts the TMain form. Before the form runs, it installs handlers that show any
 * unhandled UI-thread or app-domain exception in a message box and end the process. Any error
 * while reading the settings or starting the form is shown as a message, and Main returns.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using BriroMexModel;
namespace AlviDor
{
    public static class Program
    {
        public static string com = "";
        /// <summary>
        /// Keeps 1100 only until the second config line is parsed and replaces it.
        /// </summary>
        public static int interval = 1100;
        public static string wsuri = "";
        public static string FileLocation = AppDomain.CurrentDomain.BaseDirectory;
        public static string postprintnameurl = "";
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            ///修改配置时修改
            try { 
            // Runs before the exception handlers are attached, so a missing file, a non-numeric
            // interval or fewer than four lines only reaches the catch block below.
            Program.EachExecutive(CommonLibrary.IO.FileHelper.ReadAllLines(System.IO.Path.Combine(FileLocation, "FormConfig.ini"), System.Text.Encoding.UTF8));
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            Application.Run(new TMain());
            }
            catch(Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "友情提示");
                return;
            }

        }

        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {

            Exception ex = e.Exception;
            string error = null;
            if (ex != null)
            {
                // Appending to a null string treats null as empty, so error ends up holding just
                // the formatted text.
                error += string.Format("出现应用程序未处理的异常<br>异常类型：{0}<br>异常消息：{1}<br>异常位置：{2}",
                    ex.GetType().Name,
                    ex.Message,
                    ex.StackTrace);
                MessageBox.Show(error);
                // Exits with the current Environment.ExitCode, which stays 0 unless other code
                // sets it, even though this path follows an error.
                Environment.Exit(Environment.ExitCode);
            }
            else
            {
                error = string.Format("Application ThreadError:{0}", e);
                MessageBox.Show(error);
                Environment.Exit(Environment.ExitCode);
            }
        }
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = e.ExceptionObject as Exception;
            string error = null;
            if (ex != null)
            {
                error = string.Format("Application UnhandledException:{0}<br>堆栈信息:<br>{1}",
                    ex.Message, ex.StackTrace);
                MessageBox.Show(error);
                Environment.Exit(Environment.ExitCode);
            }
            else
            {
                error = string.Format("Application UnhandledError:{0}", e);
                MessageBox.Show(error);
                Environment.Exit(Environment.ExitCode);
            }
        }
        static void EachExecutive(string[] content)
        {
            // Content must hold at least four lines, or the index throws. Only the fourth value is
            // trimmed, so stray spaces on the first three lines are kept.
            com = content[0];
            interval = int.Parse(content[1]);
            wsuri = content[2];
            postprintnameurl = content[3].Trim();
        }
    }
}
