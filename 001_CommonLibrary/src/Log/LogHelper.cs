/*
 * Appends timestamped lines to a daily log file under the application's base directory, one file
 * per local calendar day.
 */
using System;
using System.IO;

namespace CommonLibrary.Log
{
    /// <summary>
    /// 写日志：程序目录下 Log\yyyyMMdd.log
    /// </summary>
    public class LogHelper
    {
        /// <summary>
        /// Static, so all instances share it, which serialises writes to the same file within this
        /// process.
        /// </summary>
        private static readonly object Lock = new object();

        public void createLog(Exception ex)
        {
            // The exception type, message and stack trace become one multi-line entry.
            createLog(ex.GetType().FullName + "：" + ex.Message + Environment.NewLine + ex.StackTrace);
        }

        public void createLog(string message)
        {
            string directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            lock (Lock)
            {
                Directory.CreateDirectory(directory);
                File.AppendAllText(Path.Combine(directory, DateTime.Now.ToString("yyyyMMdd") + ".log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
        }
    }
}
