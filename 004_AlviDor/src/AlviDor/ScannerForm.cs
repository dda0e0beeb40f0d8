/*
 * Scanning window. Scan asks the scanner for pages, with isLeaflets choosing the mode. For each
 * page it writes a JPEG into picturePath and writes a JSON Queue entry, named after the image,
 * into queuePath. It then adds a thumbnail and raises ProgressChanged with the image path. Each
 * queue entry carries scannerGuid and an empty order number.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using CommonLibrary.IO;
using Newtonsoft.Json;

namespace AlviDor
{
    /// <summary>
    /// 扫描：每张扫描图保存到图片文件夹，按扫描仪 GUID 排入上传队列，并通知页面
    /// </summary>
    public class ScannerForm : Form
    {
        private readonly string picturePath;
        private readonly string scannerGuid;
        private readonly string queuePath;
        private readonly bool isLeaflets;
        private readonly bool isRandomNumber;
        private readonly Devices.Scanner scanner = new Devices.Scanner();
        private readonly Random random = new Random();
        private readonly Button btn_scan = new Button();
        private readonly FlowLayoutPanel thumbnails = new FlowLayoutPanel();

        /// <summary>
        /// Raised once per saved page, on the thread that called Scan.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <param name="picturePath">图片文件夹</param>
        /// <param name="scannerGuid">上传服务器的 GUID</param>
        /// <param name="queuePath">上传队列文件夹</param>
        /// <param name="isLeaflets">散页：从进纸器扫描全部页，否则平板扫描一页</param>
        /// <param name="isRandomNumber">文件名加随机数，否则加页号</param>
        public ScannerForm(string picturePath, string scannerGuid, string queuePath, bool isLeaflets, bool isRandomNumber)
        {
            this.picturePath = picturePath;
            this.scannerGuid = scannerGuid;
            this.queuePath = queuePath;
            this.isLeaflets = isLeaflets;
            this.isRandomNumber = isRandomNumber;

            btn_scan.Text = "Scan";
            btn_scan.Dock = DockStyle.Top;
            btn_scan.Height = 36;
            btn_scan.Click += (sender, e) => Scan();
            thumbnails.Dock = DockStyle.Fill;
            thumbnails.AutoScroll = true;
            Controls.Add(thumbnails);
            Controls.Add(btn_scan);
            ClientSize = new Size(560, 420);
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Scanner";
        }

        public void Scan()
        {
            List<Bitmap> pages = scanner.Acquire(isLeaflets);
            // A centisecond timestamp shared by every page of one scan; the suffix below tells the
            // pages apart.
            string time = DateTime.Now.ToString("yyyyMMddHHmmssff");
            for (int i = 0; i < pages.Count; i++)
            {
                // Page 3 gets the suffix "03". In random mode the suffix is a four-digit number
                // from 1000 to 9999, which can repeat within one scan.
                string name = time + (isRandomNumber ? random.Next(1000, 10000).ToString() : (i + 1).ToString("00"));
                // Joined with a backslash, so a picturePath ending in one gives a doubled
                // separator.
                string path = picturePath + "\\" + name + ".jpg";
                using (FileStream file = File.Create(path))
                {
                    pages[i].Save(file, ImageFormat.Jpeg);
                }
                BriroMexModel.Queue queue = new BriroMexModel.Queue() { FileName = name, GUID = scannerGuid, OrderNumber = "", PicturePath = path };
                // The queue file has the image's name and no extension. WriteText creates
                // queuePath if it is missing and overwrites a file of the same name.
                FileHelper.WriteText(queuePath + "\\" + name, JsonConvert.SerializeObject(queue));
                // The thumbnail is taken before the Dispose below; the page bitmap is not used
                // after that.
                thumbnails.Controls.Add(new PictureBox { Image = pages[i].GetThumbnailImage(85, 110, null, IntPtr.Zero), Size = new Size(85, 110) });
                pages[i].Dispose();
                if (ProgressChanged != null)
                    ProgressChanged(this, new ProgressChangedEventArgs { filename = path });
            }
        }

        public class ProgressChangedEventArgs : EventArgs
        {
            /// <summary>
            /// 保存的图片路径
            /// </summary>
            public string filename { get; set; }
        }
    }
}
