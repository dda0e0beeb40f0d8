// Stand-ins for the devices the main client drives and that are not here (a webcam, a Canon
// camera, a scanner): each delivers generated pictures that name the device, a counter and the
// time. The Canon camera's shutter is on the camera: here it is released from outside the program
// by creating the file named in CANON_SHUTTER (default: canon-shutter in the temp folder).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;

namespace Devices
{
    static class Picture
    {
        public static Bitmap Make(string device, int number, int width, int height)
        {
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.FromArgb(40 + number * 37 % 180, 90, 140));
                g.DrawRectangle(Pens.White, 4, 4, width - 9, height - 9);
                g.DrawString(device + " #" + number + "\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.ff"), SystemFonts.DefaultFont, Brushes.White, 10, 10);
            }
            return bitmap;
        }
    }

    /// <summary>
    /// A webcam: each frame asked for is a new generated picture.
    /// </summary>
    public class Webcam
    {
        int frames;

        public bool IsOpen { get; private set; }

        public void Open() { IsOpen = true; }

        public void Close() { IsOpen = false; }

        public Bitmap GetFrame(int width, int height)
        {
            if (!IsOpen)
                throw new InvalidOperationException("webcam not open");
            return Picture.Make("webcam", ++frames, width, height);
        }
    }

    /// <summary>
    /// A Canon camera: a session, live view frames, and a shutter that raises PictureTaken with
    /// the shot as JPEG bytes.
    /// </summary>
    public class CanonCamera
    {
        int frames;
        int shots;
        Timer shutterWatch;

        public event EventHandler<byte[]> PictureTaken;

        public static string ShutterFile
        {
            get { return Environment.GetEnvironmentVariable("CANON_SHUTTER") ?? Path.Combine(Path.GetTempPath(), "canon-shutter"); }
        }

        public bool IsSessionOpen { get; private set; }

        public void OpenSession()
        {
            IsSessionOpen = true;
            shutterWatch = new Timer(_ => CheckShutter(), null, 200, 200);
        }

        public void CloseSession()
        {
            IsSessionOpen = false;
            if (shutterWatch != null)
                shutterWatch.Dispose();
        }

        public Bitmap GetLiveViewImage(int width, int height)
        {
            return Picture.Make("canon live view", ++frames, width, height);
        }

        void CheckShutter()
        {
            if (!IsSessionOpen || !File.Exists(ShutterFile))
                return;
            File.Delete(ShutterFile);
            using (Bitmap shot = Picture.Make("canon shot", ++shots, 1200, 800))
            using (MemoryStream jpeg = new MemoryStream())
            {
                shot.Save(jpeg, System.Drawing.Imaging.ImageFormat.Jpeg);
                if (PictureTaken != null)
                    PictureTaken(this, jpeg.ToArray());
            }
        }
    }

    /// <summary>
    /// A scanner with a document feeder holding three pages; the flatbed gives one.
    /// </summary>
    public class Scanner
    {
        int scans;

        public List<Bitmap> Acquire(bool feeder)
        {
            scans++;
            List<Bitmap> pages = new List<Bitmap>();
            for (int i = 1; i <= (feeder ? 3 : 1); i++)
            {
                pages.Add(Picture.Make("scan " + scans + " page", i, 850, 1100));
            }
            return pages;
        }
    }
}
