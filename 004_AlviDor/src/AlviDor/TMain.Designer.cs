namespace AlviDor
{
    partial class TMain
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TMain));
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lbl_comtext = new System.Windows.Forms.ToolStripStatusLabel();
            this.sbtn_com = new System.Windows.Forms.ToolStripDropDownButton();
            this.lbl_start = new System.Windows.Forms.ToolStripStatusLabel();
            this.lbl_stop = new System.Windows.Forms.ToolStripStatusLabel();
            this.lbl_refresh = new System.Windows.Forms.ToolStripStatusLabel();
            this.btn_printset = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.lbl_upload = new System.Windows.Forms.ToolStripStatusLabel();
            this.lbl_version_text = new System.Windows.Forms.ToolStripStatusLabel();
            this.lbl_version = new System.Windows.Forms.ToolStripStatusLabel();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btn_Photograph = new System.Windows.Forms.Button();
            this.cameraControl1 = new Camera.CameraControl();
            this.p_Preview = new System.Windows.Forms.Panel();
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.gb_camera = new System.Windows.Forms.GroupBox();
            this.button4 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.linkLabel4 = new System.Windows.Forms.LinkLabel();
            this.lbl_tracknumber = new System.Windows.Forms.Label();
            this.canonCameraControl1 = new CanonCamera.CanonCameraControl();
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.button1 = new System.Windows.Forms.Button();
            this.statusStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.gb_camera.SuspendLayout();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lbl_comtext,
            this.sbtn_com,
            this.lbl_start,
            this.lbl_stop,
            this.lbl_refresh,
            this.btn_printset,
            this.toolStripStatusLabel1,
            this.lbl_upload,
            this.lbl_version_text,
            this.lbl_version});
            this.statusStrip1.Location = new System.Drawing.Point(0, 560);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(971, 22);
            this.statusStrip1.TabIndex = 81;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lbl_comtext
            // 
            this.lbl_comtext.Name = "lbl_comtext";
            this.lbl_comtext.Size = new System.Drawing.Size(204, 17);
            this.lbl_comtext.Text = "The currently available interface：";
            // 
            // sbtn_com
            // 
            this.sbtn_com.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.sbtn_com.Image = ((System.Drawing.Image)(resources.GetObject("sbtn_com.Image")));
            this.sbtn_com.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.sbtn_com.Name = "sbtn_com";
            this.sbtn_com.Size = new System.Drawing.Size(13, 20);
            // 
            // lbl_start
            // 
            this.lbl_start.IsLink = true;
            this.lbl_start.Name = "lbl_start";
            this.lbl_start.Size = new System.Drawing.Size(146, 17);
            this.lbl_start.Text = "Starting electronic scale";
            this.lbl_start.Click += new System.EventHandler(this.lbl_start_Click);
            // 
            // lbl_stop
            // 
            this.lbl_stop.IsLink = true;
            this.lbl_stop.Name = "lbl_stop";
            this.lbl_stop.Size = new System.Drawing.Size(128, 17);
            this.lbl_stop.Text = "Stop electronic scale";
            this.lbl_stop.Click += new System.EventHandler(this.lbl_stop_Click);
            // 
            // lbl_refresh
            // 
            this.lbl_refresh.IsLink = true;
            this.lbl_refresh.Name = "lbl_refresh";
            this.lbl_refresh.Size = new System.Drawing.Size(128, 17);
            this.lbl_refresh.Text = "Refresh the interface";
            this.lbl_refresh.Click += new System.EventHandler(this.lbl_refresh_Click);
            // 
            // btn_printset
            // 
            this.btn_printset.IsLink = true;
            this.btn_printset.Name = "btn_printset";
            this.btn_printset.Size = new System.Drawing.Size(83, 17);
            this.btn_printset.Text = "Print settings";
            this.btn_printset.Click += new System.EventHandler(this.btn_printset_Click);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.IsLink = true;
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(83, 17);
            this.toolStripStatusLabel1.Spring = true;
            // 
            // lbl_upload
            // 
            this.lbl_upload.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.lbl_upload.ForeColor = System.Drawing.Color.Blue;
            this.lbl_upload.Name = "lbl_upload";
            this.lbl_upload.Size = new System.Drawing.Size(163, 17);
            this.lbl_upload.Text = "Upload pictures：【9/10】";
            this.lbl_upload.Visible = false;
            // 
            // lbl_version_text
            // 
            this.lbl_version_text.Name = "lbl_version_text";
            this.lbl_version_text.Size = new System.Drawing.Size(136, 17);
            this.lbl_version_text.Text = "The version number：";
            // 
            // lbl_version
            // 
            this.lbl_version.Name = "lbl_version";
            this.lbl_version.Size = new System.Drawing.Size(35, 17);
            this.lbl_version.Text = "1.0.0";
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(971, 416);
            this.webBrowser1.TabIndex = 82;
            this.webBrowser1.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btn_Photograph);
            this.groupBox1.Controls.Add(this.cameraControl1);
            this.groupBox1.Controls.Add(this.p_Preview);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBox1.Location = new System.Drawing.Point(0, 416);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(971, 144);
            this.groupBox1.TabIndex = 84;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "The photographic operations";
            this.groupBox1.Visible = false;
            // 
            // btn_Photograph
            // 
            this.btn_Photograph.Location = new System.Drawing.Point(374, 18);
            this.btn_Photograph.Name = "btn_Photograph";
            this.btn_Photograph.Size = new System.Drawing.Size(145, 120);
            this.btn_Photograph.TabIndex = 86;
            this.btn_Photograph.Text = "To take pictures";
            this.btn_Photograph.UseVisualStyleBackColor = true;
            this.btn_Photograph.Visible = false;
            this.btn_Photograph.Click += new System.EventHandler(this.btn_Photograph_Click);
            // 
            // cameraControl1
            // 
            this.cameraControl1.Location = new System.Drawing.Point(4, 13);
            this.cameraControl1.Name = "cameraControl1";
            this.cameraControl1.PHeight = 120;
            this.cameraControl1.PWidth = 160;
            this.cameraControl1.Size = new System.Drawing.Size(182, 128);
            this.cameraControl1.TabIndex = 85;
            // 
            // p_Preview
            // 
            this.p_Preview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.p_Preview.Cursor = System.Windows.Forms.Cursors.Default;
            this.p_Preview.Location = new System.Drawing.Point(192, 18);
            this.p_Preview.Name = "p_Preview";
            this.p_Preview.Size = new System.Drawing.Size(160, 120);
            this.p_Preview.TabIndex = 84;
            // 
            // timer2
            // 
            this.timer2.Enabled = true;
            this.timer2.Interval = 2000;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // gb_camera
            // 
            this.gb_camera.Controls.Add(this.button4);
            this.gb_camera.Controls.Add(this.button3);
            this.gb_camera.Controls.Add(this.linkLabel4);
            this.gb_camera.Controls.Add(this.lbl_tracknumber);
            this.gb_camera.Controls.Add(this.canonCameraControl1);
            this.gb_camera.Dock = System.Windows.Forms.DockStyle.Right;
            this.gb_camera.Location = new System.Drawing.Point(61, 0);
            this.gb_camera.Name = "gb_camera";
            this.gb_camera.Size = new System.Drawing.Size(910, 416);
            this.gb_camera.TabIndex = 85;
            this.gb_camera.TabStop = false;
            this.gb_camera.Text = "照相机操作";
            this.gb_camera.Visible = false;
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(745, 14);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(75, 23);
            this.button4.TabIndex = 101;
            this.button4.Text = "换单号";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(827, 14);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.TabIndex = 100;
            this.button3.Text = "关闭相机";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // linkLabel4
            // 
            this.linkLabel4.AutoSize = true;
            this.linkLabel4.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.linkLabel4.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabel4.Location = new System.Drawing.Point(105, 22);
            this.linkLabel4.Name = "linkLabel4";
            this.linkLabel4.Size = new System.Drawing.Size(112, 16);
            this.linkLabel4.TabIndex = 98;
            this.linkLabel4.TabStop = true;
            this.linkLabel4.Text = "TX000000001US";
            // 
            // lbl_tracknumber
            // 
            this.lbl_tracknumber.AutoSize = true;
            this.lbl_tracknumber.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_tracknumber.Location = new System.Drawing.Point(16, 21);
            this.lbl_tracknumber.Name = "lbl_tracknumber";
            this.lbl_tracknumber.Size = new System.Drawing.Size(93, 16);
            this.lbl_tracknumber.TabIndex = 93;
            this.lbl_tracknumber.Text = "当前单号：";
            // 
            // canonCameraControl1
            // 
            this.canonCameraControl1.AutoSize = true;
            this.canonCameraControl1.FilePath = null;
            this.canonCameraControl1.Guid = null;
            this.canonCameraControl1.IsInitialize = false;
            this.canonCameraControl1.Location = new System.Drawing.Point(5, 39);
            this.canonCameraControl1.Name = "canonCameraControl1";
            this.canonCameraControl1.Queuepath = null;
            this.canonCameraControl1.Size = new System.Drawing.Size(900, 600);
            this.canonCameraControl1.TabIndex = 0;
            this.canonCameraControl1.TrackNo = null;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(0, 237);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 86;
            this.button1.Text = "初始化";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // TMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(971, 582);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.gb_camera);
            this.Controls.Add(this.webBrowser1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.statusStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "TMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Transport System";
            this.Load += new System.EventHandler(this.TMain_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.gb_camera.ResumeLayout(false);
            this.gb_camera.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel lbl_version_text;
        private System.Windows.Forms.WebBrowser webBrowser1;
        private System.Windows.Forms.ToolStripStatusLabel lbl_version;
        private System.Windows.Forms.ToolStripStatusLabel lbl_comtext;
        private System.Windows.Forms.ToolStripStatusLabel lbl_start;
        private System.Windows.Forms.ToolStripStatusLabel lbl_stop;
        private System.Windows.Forms.ToolStripDropDownButton sbtn_com;
        private System.Windows.Forms.ToolStripStatusLabel lbl_refresh;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel p_Preview;
        private System.Windows.Forms.ToolStripStatusLabel lbl_upload;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.ToolStripStatusLabel btn_printset;
        private Camera.CameraControl cameraControl1;
        private System.Windows.Forms.Button btn_Photograph;
        private CanonCamera.CanonCameraControl canonCameraControl1;
        private System.Windows.Forms.LinkLabel linkLabel4;
        private System.Windows.Forms.Label lbl_tracknumber;
        internal System.Windows.Forms.GroupBox gb_camera;
        private System.Drawing.Printing.PrintDocument printDocument1;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button4;
    }
}
