/*
 * Canon camera control. Initialize creates the device wrapper and subscribes to PictureTaken.
 * IsOpen opens a session and refreshes the live view every 200 ms until closeCanonCamera stops it.
 * Each picture taken arrives as JPEG bytes: the handler writes them into FilePath, then writes a
 * JSON Queue entry carrying TrackNo as the order number into Queuepath under the program folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CommonLibrary.IO;
using Newtonsoft.Json;

namespace CanonCamera
{
    /// <summary>
    /// 单反相机：实时取景，每拍一张保存到 FilePath 并按单号排入上传队列 Queuepath
    /// </summary>
    public class CanonCameraControl : UserControl
    {
        private readonly PictureBox liveView = new PictureBox();
        private readonly Timer timer = new Timer();
        private Devices.CanonCamera camera;

        public CanonCameraControl()
        {
            liveView.Dock = DockStyle.Fill;
            liveView.SizeMode = PictureBoxSizeMode.Zoom;
            Controls.Add(liveView);
            timer.Interval = 200;
            timer.Tick += (sender, e) => ShowLiveView();
        }

        /// <summary>
        /// 单号
        /// </summary>
        public string TrackNo { get; set; }

        /// <summary>
        /// 图片文件夹
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// 上传队列文件夹(相对路径在程序目录下)
        /// </summary>
        public string Queuepath { get; set; }

        /// <summary>
        /// 上传服务器的 GUID，为空时用 Configure.xml 的第一个
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// Set by Initialize. The other methods use camera, which stays null until Initialize runs.
        /// </summary>
        public bool IsInitialize { get; set; }

        public void Initialize()
        {
            camera = new Devices.CanonCamera();
            camera.PictureTaken += Camera_PictureTaken;
            IsInitialize = true;
        }

        /// <summary>
        /// 打开相机并开始实时取景
        /// </summary>
        public void IsOpen()
        {
            // Opens a session only when none is open, so IsOpen can be called again after
            // closeCanonCamera.
            if (!camera.IsSessionOpen)
                camera.OpenSession();
            ShowLiveView();
            timer.Start();
        }

        private void ShowLiveView()
        {
            Image old = liveView.Image;
            // Requests an image at the control's size, clamped to at least 1 so a zero-sized
            // control still asks for a valid size.
            liveView.Image = camera.GetLiveViewImage(Math.Max(Width, 1), Math.Max(Height, 1));
            if (old != null)
                old.Dispose();
        }

        private void Camera_PictureTaken(object sender, byte[] jpeg)
        {
            // A centisecond timestamp, so two pictures within the same hundredth of a second share
            // a name and the later one overwrites.
            string name = DateTime.Now.ToString("yyyyMMddHHmmssff");
            string picturePath = FilePath + "\\" + name + ".jpg";
            File.WriteAllBytes(picturePath, jpeg);
            // A null Guid falls back to the first GUID in TMain.configureXML.Configures, while an
            // empty string is kept as it is.
            BriroMexModel.Queue queue = new BriroMexModel.Queue()
            {
                FileName = name,
                GUID = Guid ?? AlviDor.TMain.configureXML.Configures[0].GUID,
                OrderNumber = TrackNo,
                PicturePath = picturePath
            };
            // Path.Combine keeps an absolute Queuepath unchanged and places a relative one under
            // Program.FileLocation. The queue file shares the image's name and has no extension.
            FileHelper.WriteText(Path.Combine(AlviDor.Program.FileLocation, Queuepath) + "\\" + name, JsonConvert.SerializeObject(queue));
        }

        public void closeCanonCamera()
        {
            timer.Stop();
            // camera is null if Initialize was never called.
            if (camera != null)
                camera.CloseSession();
            liveView.Image = null;
        }
    }
}
