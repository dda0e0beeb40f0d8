/*
 * Tests of TMain's picture paths. Webcam capture, scanning and a camera shot each save a picture
 * under the client folder, tell the page and write one JSON Queue file per picture into
 * PictureQueue. The upload test runs the local HTTP server on 8066 and one upload pass over three
 * queued pictures. A standalone ScannerForm test checks page counts and the lengths of queue file
 * names.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    public class PhotoTests
    {
        const string Guid = "8f2c1a4e5b7d4c3a9e612d4f8a7b3c10";
        const string Page = "<html><body><input id=\"" + Guid + "\"/></body></html>";

        /// <summary>
        /// Reads every queue file back as a Queue. Directory.GetFiles promises no order, so callers
        /// use Single or check all entries.
        /// </summary>
        static BriroMexModel.Queue[] Queued(Client client)
        {
            return Directory.GetFiles(client.Folder + "PictureQueue")
                .Select(f => JsonConvert.DeserializeObject<BriroMexModel.Queue>(File.ReadAllText(f))).ToArray();
        }

        [Fact]
        public void WebcamPhotoGoesToPageAndQueue()
        {
            using (var client = new Client(Page))
            {
                Assert.True(Client.WaitFor(() => client.Get<GroupBox>("groupBox1").Visible));
                client.Form.GetImagePath(Guid);
                client.Form.GetImagePath(Guid);
                Panel preview = client.Get<Panel>("p_Preview");
                // p_Preview's Tag carries the saved picture's path, expected under ThePicture in
                // the client folder.
                string picture = (string)preview.Tag;
                Assert.True(File.Exists(picture));
                Assert.StartsWith(client.Folder + "ThePicture", picture);
                Assert.Contains("script: SetGoods(\"" + Guid + "\",\"" + picture + "\")", client.Output);

                // Only SetOrderNumber writes the queue entry, holding GUID, order number and
                // picture path; its FileName begins with today's date as yyyyMMdd.
                client.Form.SetOrderNumber("ORD-1001");
                var queued = Queued(client).Single();
                Assert.Equal(new[] { Guid, "ORD-1001", picture }, new[] { queued.GUID, queued.OrderNumber, queued.PicturePath });
                Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), queued.FileName.Substring(0, 8));
                // OnClick is protected on Control, so the click on the preview is raised by
                // reflection.
                typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(preview, new object[] { EventArgs.Empty });

                // Complete hides groupBox1 again.
                client.Form.Complete();
                Assert.False(client.Get<GroupBox>("groupBox1").Visible);
            }
        }

        /// <summary>
        /// Configure.xml's upload address is this machine's port 8066.
        /// </summary>
        [Fact]
        public void UploadSendsDropsOrKeepsEachQueuedPicture()
        {
            using (var server = new Server(8066))
            using (var client = new Client("<html><body></body></html>"))
            {
                // timer2 is stopped and the test waits for IsUploadPICLock to clear, so no upload
                // pass of the client's own runs beside the direct call below.
                client.Get<Timer>("timer2").Enabled = false;
                Assert.True(Client.WaitFor(() => !client.Get<bool>("IsUploadPICLock")));
                string date = DateTime.Now.ToString("yyyyMMdd");
                // Writes a queue file named like the client's own entries: today's date followed
                // by a two-digit number.
                Action<string, string, string> queue = (name, guid, picture) => File.WriteAllText(client.Folder + "PictureQueue/" + name,
                    JsonConvert.SerializeObject(new BriroMexModel.Queue { FileName = name, GUID = guid, OrderNumber = "", PicturePath = picture }));
                File.WriteAllText(client.Folder + "ThePicture/sent.jpg", "picture");
                // Three cases: an existing picture for the configured GUID, a queued path with no
                // file, and an existing picture under a GUID other than the configured one.
                queue(date + "01", Guid, client.Folder + "ThePicture/sent.jpg");
                queue(date + "02", Guid, client.Folder + "ThePicture/missing.jpg");
                queue(date + "03", "unknown", client.Folder + "ThePicture/sent.jpg");

                // One pass on the test thread. The sent picture should land under cs/goods/<date>
                // in the server's uploads and be deleted locally with its queue file. The missing
                // picture's entry should be dropped with a log line naming it. The other GUID's
                // entry should stay queued.
                client.Call("UploadPICThread");

                Assert.Equal("picture", File.ReadAllText(Directory.GetFiles(server.Uploads + "cs/goods/" + date).Single()));
                Assert.False(File.Exists(client.Folder + "ThePicture/sent.jpg"));
                Assert.Equal(new[] { date + "03" }, Directory.GetFiles(client.Folder + "PictureQueue").Select(Path.GetFileName));
                Assert.Contains("missing.jpg：不存在", Client.Log);
            }
        }

        [Fact]
        public void ScannedPagesGoToPageAndQueue()
        {
            using (var client = new Client(Page))
            {
                // Waits for either sign that startup has run before scanning begins.
                Assert.True(Client.WaitFor(() => client.Output.Contains("SetMac") || client.Get<GroupBox>("groupBox1").Visible));
                client.Form.SetScannerGuid(Guid, true, false);
                AlviDor.ScannerForm first = client.Get<AlviDor.ScannerForm>("sf");
                first.Scan();
                // The first 16 characters of a queue file name are a timestamp, and its first 8
                // are the date. Page files are expected as timestamp + "0" + page number + ".jpg",
                // so page 2 is <time>02.jpg.
                string time = Queued(client).First().FileName.Substring(0, 16);
                for (int page = 1; page <= 3; page++)
                    Assert.Contains("script: GetImagePath(\"" + time.Substring(0, 8) + "\",\"" + time + "0" + page + ".jpg\")", client.Output);
                Assert.All(Queued(client), q => Assert.True(q.GUID == Guid && File.Exists(q.PicturePath)));

                // A second SetScannerGuid is expected to dispose the earlier ScannerForm held in
                // sf.
                client.Form.SetScannerGuid(Guid, true, false);
                Assert.True(first.IsDisposed);
            }
        }

        [Theory]
        [InlineData(true, false, 3, 18)]
        [InlineData(false, true, 1, 20)]
        public void ScannerLeafletsAndRandomNumbers(bool isLeaflets, bool isRandomNumber, int pages, int nameLength)
        {
            string folder = TestFolder.Create();
            Directory.CreateDirectory(folder + "queue");
            // The folder is passed without its trailing slash, while the queue folder keeps the
            // full path.
            using (var scanner = new AlviDor.ScannerForm(folder.TrimEnd('/'), Guid, folder + "queue", isLeaflets, isRandomNumber))
            {
                int reported = 0;
                // ProgressChanged fires once per scanned page, so reported equals pages, and each
                // page leaves one .jpg in the folder.
                scanner.ProgressChanged += (sender, e) => reported++;
                scanner.Scan();
                Assert.Equal(pages, reported);
                Assert.All(Directory.GetFiles(folder + "queue"), q => Assert.Equal(nameLength, Path.GetFileName(q).Length));
                Assert.Equal(pages, Directory.GetFiles(folder, "*.jpg").Length);
            }
        }

        [Fact]
        public void CanonShotIsQueuedForTheTrackNumber()
        {
            using (var client = new Client("<html><body></body></html>"))
            {
                // Set before CameraStart. The test then creates the file this variable names and
                // expects exactly one queued shot.
                Environment.SetEnvironmentVariable("CANON_SHUTTER", client.Folder + "shutter");
                // The track number becomes the queued OrderNumber, and the GUID comes from
                // Configure.xml, though the page has no inputs.
                client.Form.CameraStart("TX000000001US", "PictureQueue");
                Assert.True(client.Get<GroupBox>("gb_camera").Visible);
                File.WriteAllText(client.Folder + "shutter", "");
                Assert.True(Client.WaitFor(() => Queued(client).Length == 1));
                var queued = Queued(client).Single();
                Assert.Equal(new[] { Guid, "TX000000001US" }, new[] { queued.GUID, queued.OrderNumber });
                Assert.True(File.Exists(queued.PicturePath));

                client.Form.CameraClose();
                Assert.False(client.Get<GroupBox>("gb_camera").Visible);
            }
        }
    }
}
