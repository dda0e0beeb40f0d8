/*
 * Reads Config.ini beside the executable and launches a sibling program named after this one: the
 * "UPD" one when Version lists any filenames, else the "Form" one. Any error appears in a message
 * box.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using CommonLibrary.IO;
using System.Text;
using System.IO;
using CommonLibrary.Project;

namespace BriroMex
{
    static class Program
    {
        public static string FileLocation = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Keeps the text before the first dot, so "BriroMex.exe" yields "BriroMex".
        /// </summary>
        public static string FileName = AppDomain.CurrentDomain.FriendlyName.Split('.')[0];
        [STAThread]
        static void Main()
        {
            try
            {
                // The file needs at least two lines; with fewer, the indexing below throws and the
                // catch reports it.
                string[] Contents = FileHelper.ReadAllLines(Path.Combine(FileLocation, "Config.ini"), Encoding.UTF8);
                string usr = Contents[0].Trim();
                string path = Contents[1].Trim();
                // The path is joined by plain concatenation, so it must end with a separator.
                CommonLibrary.Project.Version version = new CommonLibrary.Project.Version(path + "ClientVersion.txt", usr);
                if (version.filenames.Count > 0)
                {
                    Process.Start(Path.Combine(FileLocation, FileName + "UPD"));
                }
                else
                {
                    Process.Start(Path.Combine(FileLocation, FileName+"Form"));
                }
                Application.Exit();
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message, "友情提示");
            }

        }
    }
}
