/*
 * Checks a remote version listing when the object is built. It downloads the text, compares its
 * first line with the given version and, if they differ, reads the rest. Lines before the
 * --UpdatedContent-- marker become file names, and lines after it are appended to message. Any
 * failure stores the exception text in message.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace CommonLibrary.Project {
    public class Version {
        /// <summary>
        /// 版本号，包括文件更新列表，--UpdatedContent--后的部，为更新内容
        /// </summary>
        /// <param name="htmlurl">版本的文件地址</param>
        public Version(string htmlurl, string version) {
            this.htmlurl = htmlurl;
            filenames = new List<string>();
            this.version = version;
            message = "";
            // The network check runs synchronously inside the constructor, so the properties hold
            // the results once construction finishes.
            GetUpdateVersion();
        }

        public string htmlurl { get; set; }

        public string version { get; set; }

        public List<string> filenames { get; set; }

        public string message { get; set; }

        private void GetUpdateVersion() {
            try {
                string text = "";
                using( WebClient client = new WebClient() ) {
                    text = client.DownloadString(htmlurl); 
                }
                string[] lines = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                // A single line means Environment.NewLine did not split the text, so the code
                // retries on a bare newline.
                if( lines.Length == 1 ) lines = text.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                for( int i = 0; i < lines.Length; i++ ) {
                    if( i == 0 ) {
                        string _v = lines[i].Trim();
                        if( version != _v ) {
                            //临时文件，修复自动更新的问题
                            
                            using( WebClient client = new WebClient() ) {
                                int currentVersion = Convert.ToInt32( version.Replace(".",""));
                                if( currentVersion < 01023 ) {
                                    client.DownloadFile(htmlurl.Replace("ClientVersion.txt", "") + "DownloadClient/ElviVel.exe",
                                        Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ElviVel.exe"));
                                }
                            }
                            // After this, version holds the remote value rather than the local
                            // one.
                            version = _v;
                        }
                        else return;
                    }
                    else {
                        string _l = lines[i].Trim();
                        // An empty message marks that the marker has not been seen yet. Setting it
                        // to a newline switches later lines to note collection.
                        if( message == "" ) {
                            if( _l != "--UpdatedContent--" ) filenames.Add(_l);
                            else message = Environment.NewLine;
                        }
                        else message += _l + Environment.NewLine;
                    }
                }
            }
            catch( Exception ex ) {
                // Any file names added before the failure stay in filenames.
                message = ex.Message;
            }
        }
    }
}
