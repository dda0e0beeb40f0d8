/*
 * Queries the local printers through System.Drawing.Printing, and sets the Windows default printer
 * with SetDefaultPrinter from winspool.drv.
 */
using System;
using System.Collections;
using System.Drawing.Printing;
using System.Runtime.InteropServices;

namespace CommonLibrary.PrinterAPI
{
    /// <summary>
    /// 本机打印机
    /// </summary>
    public class Printer
    {
        /// <summary>
        /// Returns false on failure; SetLastError lets Marshal.GetLastWin32Error report the reason
        /// afterwards.
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool SetDefaultPrinter(string name);

        /// <summary>
        /// 已安装的打印机名称
        /// </summary>
        public static ArrayList GetPrinterList()
        {
            ArrayList list = new ArrayList();
            foreach (string name in PrinterSettings.InstalledPrinters)
            {
                list.Add(name);
            }
            return list;
        }

        /// <summary>
        /// 默认打印机名称
        /// </summary>
        public static string GetDeaultPrinterName()
        {
            // A new PrinterSettings starts on the system default printer, so its name is the
            // default's name.
            return new PrinterSettings().PrinterName;
        }

        /// <summary>
        /// 设为默认打印机
        /// </summary>
        public static bool SetPrinterToDefault(string name)
        {
            return SetDefaultPrinter(name);
        }

        public static bool PrinterInList(string name)
        {
            // Re-enumerates the installed printers on each call and compares names with exact,
            // case-sensitive string equality.
            return GetPrinterList().Contains(name);
        }
    }
}
