/*
 * Implements an online upgrade window and the Version helper that reads the server's update
 * manifest. On load, Config.ini in the application directory gives the local version (first line)
 * and the base URL (second line). Version then downloads ClientVersion.txt from that URL and takes
 * the server version, the file list and the change notes from it. Pressing NEXT ends processes
 * named after each file, downloads each file into the application directory and advances the
 * progress bar. Config.ini is rewritten only if no download failed; a second press launches the
 * companion program and exits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Threading;
using System.IO;
using CommonLibrary.IO;

namespace ElviVel
{
    public class UMain : Form
    {
        private Version vs;
        private Panel panel1;
        private Label lbl_serviceNo;
        private Label lbl_localNo;
        private Label label3;
        private Label label2;
        private Label label1;
        private GroupBox groupBox1;
        private TextBox tb_centent;
        private Button btn_next;
        private Button btn_close;
        private Panel panel2;
        private Label lbl_speed;
        private ProgressBar progressBar1;
        private Label lbl_updatetext;
        private IContainer components = null;
        public UMain()
        {
            InitializeComponent();
            // Disables the WinForms cross-thread check, so ClickUpgrade can update controls
            // without an exception when it runs on the worker thread started by
            // ThreadClickUpgrade.
            Control.CheckForIllegalCrossThreadCalls = false;
        }
        public String FileLocation = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Keeps the executable name up to its first dot, e.g. "AppUPD.exe" gives "AppUPD";
        /// UMain_Load then strips "UPD" to get "App".
        /// </summary>
        public String FileName = AppDomain.CurrentDomain.FriendlyName.Split('.')[0];
        string htmlurl = "";
        #region 
        private void UMain_Load(object sender, EventArgs e)
        {
            FileName = FileName.Replace("UPD", "");
            this.Text = "[" + FileName + "]Online upgrade";
            string[] config = FileHelper.ReadAllLines(Path.Combine(FileLocation, "Config.ini"), Encoding.UTF8);
            // The base URL is joined to file names by plain concatenation, so it must end with
            // '/'.
            string ver = config[0].Trim();
            htmlurl = config[1].Trim();
            // The constructor downloads the manifest synchronously, so Load waits on the network;
            // if the server version equals ver, no files are listed and the message is empty.
            vs = new Version(htmlurl + "ClientVersion.txt", ver);//获取更新内容
            lbl_localNo.Text = ver;
            lbl_serviceNo.Text = vs.version;
            tb_centent.Text = vs.message;
        }
        #endregion

        private void ThreadClickUpgrade()
        {
            GetClickUpgradeDelegate gc = new GetClickUpgradeDelegate(ClickUpgrade);
            Thread thr = new Thread(new ThreadStart(gc.Invoke));
            thr.Start();
        }
        delegate void GetClickUpgradeDelegate();
        /// <summary>
        ///  点击升级
        /// </summary>
        #region 
        private void ClickUpgrade()
        {
            if (btn_next.Text == "NEXT")
            {
                panel1.Visible = false;
                panel2.Visible = true;
                btn_next.Enabled = false;
                groupBox1.Text = "Updating";
                tb_centent.Text = "";
                bool isDownloaded = true;
                for (int i = 0; i < vs.filenames.Count; i++)
                {
                    // Percentage done after file i, truncated: with 3 files, i = 0, 1, 2 gives 33,
                    // 66 and 100.
                    int bl = (int)((double.Parse((i + 1).ToString()) * 100) / vs.filenames.Count);
                    string filename = vs.filenames[i];
                    tb_centent.Text = tb_centent.Text + @"Downloading[" + (i + 1) + "/" + vs.filenames.Count + "]：" + filename + Environment.NewLine;
                    using (WebClient client = new WebClient())
                    {
                        try
                        {
                            string targetPath = GetTargetPath(filename);
                            //杀进程
                            Process[] ps = Process.GetProcesses();
                            // Matches processes by the file name before its first dot, e.g.
                            // "Tool.exe" matches "Tool"; each is killed and awaited so the file is
                            // not held open when it is overwritten.
                            var processs = from s in ps
                                           where s.ProcessName == filename.Split('.')[0]
                                           select s;
                            if (processs.Count() > 0)
                            {
                                foreach (Process p in processs)
                                {
                                    p.Kill();
                                    p.WaitForExit();
                                }
                            }

                            // Downloads from base URL + "DownloadClient/" + file name and
                            // overwrites the resolved local path.
                            client.DownloadFile(htmlurl + "DownloadClient/" + filename, targetPath);
                        }
                        catch (Exception es)
                        {
                            // A failed file does not stop the loop; the remaining files still
                            // download and progress still advances, but Config.ini keeps the old
                            // version.
                            isDownloaded = false;
                            MessageBox.Show(es.Message, "Tips");
                        }
                    };
                    progressBar1.Value = bl;
                    lbl_speed.Text = bl + "%";
                }
                btn_next.Text = "Complete";
                btn_next.Enabled = true;
                groupBox1.Text = "The update is complete";
                lbl_updatetext.Text = "[The update is complete]";
                tb_centent.Text = tb_centent.Text + "[All the update is complete, the update" + vs.filenames.Count + "File]" + Environment.NewLine;
                //写入配置(有文件未下载时不写，下次启动再更新)
                if (isDownloaded)
                    FileHelper.WriteText(Path.Combine(FileLocation, "Config.ini"), vs.version + Environment.NewLine + htmlurl);
            }
            else {
                // Reached once the button reads "Complete": starts FileName + "Form" from the
                // application directory, then quits.
                Process.Start(Path.Combine(FileLocation, FileName+"Form"));
                Application.Exit();
            }
        }
        #endregion

        /// <summary>
        /// Resolves a manifest file name against the application directory and throws for any
        /// result outside it, e.g. "..\x.dll"; ClickUpgrade's catch shows the error and counts that
        /// file as failed.
        /// </summary>
        private string GetTargetPath(string filename)
        {
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(FileLocation) ? "." : FileLocation);
            // The trailing separator stops a sibling folder such as "C:\AppX" from passing the
            // prefix test for "C:\App".
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(basePath, filename));
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("Invalid file name: " + filename);
            return fullPath;
        }

        /// <summary>
        /// Runs the whole upgrade synchronously on the UI thread.
        /// </summary>
        private void btn_next_Click(object sender, EventArgs e)
        {
            ClickUpgrade();
        }

        private void btn_close_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UMain));
            this.panel1 = new Panel();
            this.lbl_serviceNo = new Label();
            this.lbl_localNo = new Label();
            this.label3 = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.groupBox1 = new GroupBox();
            this.tb_centent = new TextBox();
            this.btn_next = new Button();
            this.btn_close = new Button();
            this.panel2 = new Panel();
            this.lbl_speed = new Label();
            this.progressBar1 = new ProgressBar();
            this.lbl_updatetext = new Label();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.lbl_serviceNo);
            this.panel1.Controls.Add(this.lbl_localNo);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new Point(7, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(469, 61);
            this.panel1.TabIndex = 0;
            // 
            // lbl_serviceNo
            // 
            this.lbl_serviceNo.AutoSize = true;
            this.lbl_serviceNo.Location = new Point(391, 38);
            this.lbl_serviceNo.Name = "lbl_serviceNo";
            this.lbl_serviceNo.Size = new Size(47, 12);
            this.lbl_serviceNo.TabIndex = 4;
            this.lbl_serviceNo.Text = "1.0.0.2";
            // 
            // lbl_localNo
            // 
            this.lbl_localNo.AutoSize = true;
            this.lbl_localNo.Location = new Point(154, 38);
            this.lbl_localNo.Name = "lbl_localNo";
            this.lbl_localNo.Size = new Size(47, 12);
            this.lbl_localNo.TabIndex = 3;
            this.lbl_localNo.Text = "1.0.0.1";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(218, 38);
            this.label3.Name = "label3";
            this.label3.Size = new Size(167, 12);
            this.label3.TabIndex = 2;
            this.label3.Text = "The server version number：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(11, 38);
            this.label2.Name = "label2";
            this.label2.Size = new Size(137, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "Local version number：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("宋体", 10F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.label1.ForeColor = Color.Red;
            this.label1.Location = new Point(8, 11);
            this.label1.Name = "label1";
            this.label1.Size = new Size(318, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "Find the latest version on the server！";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tb_centent);
            this.groupBox1.Location = new Point(7, 69);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(469, 266);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Updated content";
            // 
            // tb_centent
            // 
            this.tb_centent.BorderStyle = BorderStyle.FixedSingle;
            this.tb_centent.Enabled = false;
            this.tb_centent.Location = new Point(5, 20);
            this.tb_centent.Multiline = true;
            this.tb_centent.Name = "tb_centent";
            this.tb_centent.Size = new Size(458, 240);
            this.tb_centent.TabIndex = 0;
            // 
            // btn_next
            // 
            this.btn_next.Location = new Point(320, 341);
            this.btn_next.Name = "btn_next";
            this.btn_next.Size = new Size(75, 36);
            this.btn_next.TabIndex = 2;
            this.btn_next.Text = "NEXT";
            this.btn_next.UseVisualStyleBackColor = true;
            this.btn_next.Click += new EventHandler(this.btn_next_Click);
            // 
            // btn_close
            // 
            this.btn_close.Location = new Point(401, 341);
            this.btn_close.Name = "btn_close";
            this.btn_close.Size = new Size(75, 36);
            this.btn_close.TabIndex = 3;
            this.btn_close.Text = "CLOSE";
            this.btn_close.UseVisualStyleBackColor = true;
            this.btn_close.Click += new EventHandler(this.btn_close_Click);
            // 
            // panel2
            // 
            this.panel2.BorderStyle = BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.lbl_speed);
            this.panel2.Controls.Add(this.progressBar1);
            this.panel2.Controls.Add(this.lbl_updatetext);
            this.panel2.Location = new Point(7, 5);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(469, 61);
            this.panel2.TabIndex = 1;
            this.panel2.Visible = false;
            // 
            // lbl_speed
            // 
            this.lbl_speed.AutoSize = true;
            this.lbl_speed.Location = new Point(419, 37);
            this.lbl_speed.Name = "lbl_speed";
            this.lbl_speed.Size = new Size(29, 12);
            this.lbl_speed.TabIndex = 5;
            this.lbl_speed.Text = "100%";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new Point(11, 38);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(400, 11);
            this.progressBar1.TabIndex = 1;
            // 
            // lbl_updatetext
            // 
            this.lbl_updatetext.AutoSize = true;
            this.lbl_updatetext.Font = new Font("宋体", 10F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.lbl_updatetext.ForeColor = Color.Blue;
            this.lbl_updatetext.Location = new Point(8, 11);
            this.lbl_updatetext.Name = "lbl_updatetext";
            this.lbl_updatetext.Size = new Size(143, 14);
            this.lbl_updatetext.TabIndex = 0;
            this.lbl_updatetext.Text = "Loading update...";
            // 
            // UMain
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(483, 382);
            this.Controls.Add(this.btn_close);
            this.Controls.Add(this.btn_next);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "UMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "[BriroMex]Online upgrade";
            this.Load += new EventHandler(this.UMain_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}

/// <summary>
/// Holds the result of reading the server manifest: the version, the files to download and the
/// change notes.
/// </summary>
public class Version
{
    /// <summary>
    /// 下载地址
    /// </summary>
    private string _htmlurl;

    /// <summary>
    /// 表示版本号
    /// </summary>
    ///  
    private string _version;
    /// <summary>
    /// Every field must be set before GetUpdateVersion runs, because parsing compares against
    /// version and appends to filenames and message.
    /// </summary>
    public Version(string htmlurl,string version)
    {
        _htmlurl = htmlurl;
        _filenames = new List<string>();
        _version = version;
        _message = "";
        GetUpdateVersion();
    }

    /// <summary>
    /// 下载地址
    /// </summary>
    public string htmlurl
    {
        get { return _htmlurl; }
        set { _htmlurl = value; }
    }
    /// <summary>
    /// 表示版本号
    /// </summary>
    ///  
    public string version
    {
        get { return _version; }
        set { _version = value; }
    }

    private List<string> _filenames;
    /// <summary>
    /// 文件数组
    /// </summary>
    public List<string> filenames
    {
        get { return _filenames; }
        set { _filenames = value; }
    }

    private string _message;
    /// <summary>
    /// 升级内容
    /// </summary>
    public string message
    {
        get { return _message; }
        set { _message = value; }
    }

    /// <summary>
    /// 从服务器获取文本内容并读取所需内容 
    /// </summary>
    private void GetUpdateVersion()
    {
        try
        {
            string newVersion = "";
            using (WebClient client = new WebClient())
            {
                newVersion = client.DownloadString(htmlurl);
            }
            
            // If splitting on Environment.NewLine gives only one entry, the text probably uses
            // bare "\n" line ends, so it is split again on "\n".
            string[] result = newVersion.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            if (result.Length == 1)
            {
                result = newVersion.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
            }
            
            for (int i = 0; i < result.Length; i++)
            {
                if (i == 0)
                {
                    string v = result[i].Trim();
                    // A matching version returns at once, leaving filenames empty and message "",
                    // so NEXT downloads nothing.
                    if (version != v)
                    {
                        version = v;
                    }
                    else {
                        return;
                    }
                }
                else
                {
                    string file = result[i].Trim();
                    // An empty message marks the file-list section; the "--UpdatedContent--"
                    // marker sets it to a newline, and each later line is appended as notes.
                    // Example: "2.0", "A.dll", "B.exe", "--UpdatedContent--", "Fixed X" gives
                    // files [A.dll, B.exe] and message "\r\nFixed X\r\n".
                    if (message == "")
                    {
                        if (file != "--UpdatedContent--")
                            filenames.Add(file);
                        else
                            message = Environment.NewLine;
                    }
                    else {
                        message = message + file + Environment.NewLine;
                    }
                }
            }
        }
        catch (Exception es) {
            // A network or parse failure puts the exception text into message, which the window
            // shows; version keeps any value already read, and filenames keeps entries added
            // before the failure.
            message = es.Message;
        }
    }
}
