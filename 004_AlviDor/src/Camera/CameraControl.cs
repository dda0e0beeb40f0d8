/*
 * Webcam preview control. StartCamera opens the webcam, and a 100 ms timer then replaces the
 * preview with a fresh 640x480 frame on each tick, disposing the previous frame. GetImage saves
 * whichever frame is currently shown. CloseCamera stops the timer before closing the webcam.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace Camera
{
    /// <summary>
    /// 摄像头预览和拍照
    /// </summary>
    public class CameraControl : UserControl
    {
        private readonly PictureBox preview = new PictureBox();
        private readonly Timer timer = new Timer();
        private readonly Devices.Webcam webcam = new Devices.Webcam();
        /// <summary>
        /// The latest frame, which is also the image the preview shows; it is disposed only after a
        /// new frame replaces it.
        /// </summary>
        private Bitmap frame;

        public CameraControl()
        {
            preview.SizeMode = PictureBoxSizeMode.StretchImage;
            preview.Location = new Point(0, 0);
            Controls.Add(preview);
            timer.Interval = 100;
            timer.Tick += (sender, e) => ShowFrame();
        }

        /// <summary>
        /// 预览宽度
        /// </summary>
        public int PWidth
        {
            get { return preview.Width; }
            set { preview.Width = value; }
        }

        /// <summary>
        /// 预览高度
        /// </summary>
        public int PHeight
        {
            get { return preview.Height; }
            set { preview.Height = value; }
        }

        public void StartCamera()
        {
            webcam.Open();
            // Shows the first frame at once instead of waiting for the first tick.
            ShowFrame();
            timer.Start();
        }

        private void ShowFrame()
        {
            Bitmap old = frame;
            frame = webcam.GetFrame(640, 480);
            // Assigned before the old frame is disposed, so the PictureBox never paints a disposed
            // bitmap.
            preview.Image = frame;
            if (old != null)
                old.Dispose();
        }

        /// <summary>
        /// 把当前画面保存到文件夹，返回完整路径
        /// </summary>
        public string GetImage(string folder)
        {
            // Named with a millisecond timestamp and written directly into folder.
            string path = Path.Combine(folder, DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".jpg");
            // Needs StartCamera first, since frame stays null until a frame has been grabbed.
            frame.Save(path, ImageFormat.Jpeg);
            return path;
        }

        public void CloseCamera()
        {
            timer.Stop();
            webcam.Close();
            preview.Image = null;
        }
    }
}
