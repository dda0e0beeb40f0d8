/*
 * Tests of the main client TMain and its scale input. They cover startup with a page (scripts
 * injected, SetMac called, folders made, old PDFs removed, configuration read) and the positional
 * order of the command-line settings. They also cover weights from a serial scale, fed by a shell
 * script on a serial device path and delivered to the page as AddWeight calls. Finally, they
 * decode USB scale reports and check the error raised when no USB device can be opened.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using CommonLibrary.USB;
using Xunit;

namespace Tests
{
    public class MainClientTests
    {
        const string Guid = "8f2c1a4e5b7d4c3a9e612d4f8a7b3c10";

        [Fact]
        public void ClientStartOpensPageAndTalksToIt()
        {
            // prepare leaves an old file in PDF before the form starts; startup is expected to
            // empty that folder.
            Action<string> oldPdf = folder =>
            {
                Directory.CreateDirectory(folder + "PDF");
                File.WriteAllText(folder + "PDF/old.pdf", "old");
            };
            using (var client = new Client("<html><body><input id=\"print\"/><input id=\"" + Guid + "\"/></body></html>", "", oldPdf))
            {
                // Waits for the SetMac call. The script lines and folders are then checked as
                // already present.
                Assert.True(Client.WaitFor(() => client.Output.Contains("SetMac(")));
                Assert.Contains("script: function AddWeight(weight)", client.Output);
                Assert.Contains("script: function SetUnLock(unlock)", client.Output);
                Assert.Contains("script: SetMac(\"" + CommonLibrary.Win.ComputerInfo.MacAddress + "\")", client.Output);
                Assert.True(Directory.Exists(client.Folder + "ThePicture") && Directory.Exists(client.Folder + "PictureQueue") && Directory.Exists(client.Folder + "Log"));
                Assert.Empty(Directory.GetFiles(client.Folder + "PDF"));
                Assert.True(client.Get<GroupBox>("groupBox1").Visible);
                // The label shows the first line of the Config.ini that Client wrote.
                Assert.Equal("1.0.2.4", client.Get<ToolStripStatusLabel>("lbl_version").Text);
                // configureXML is static and read from the Configure.xml that Client copied. Its
                // first entry's GUID is the id of the page's second input.
                Assert.Equal(Guid, AlviDor.TMain.configureXML.Configures[0].GUID);
            }
        }

        [Fact]
        public void SettingsAreReadInTheirOrder()
        {
            MethodInfo each = typeof(AlviDor.Program).GetMethod("EachExecutive", BindingFlags.NonPublic | BindingFlags.Static);
            // The settings are positional: serial port, poll interval, page address,
            // print-settings address. The last one comes back trimmed.
            each.Invoke(null, new object[] { new[] { "/dev/ttyS9", "900", "http://h/index", " http://h/print/ " } });
            Assert.Equal("/dev/ttyS9", AlviDor.Program.com);
            Assert.Equal(900, AlviDor.Program.interval);
            Assert.Equal("http://h/index", AlviDor.Program.wsuri);
            Assert.Equal("http://h/print/", AlviDor.Program.postprintnameurl);
            // A non-numeric interval fails with FormatException, wrapped by reflection's Invoke.
            var error = Assert.Throws<TargetInvocationException>(() => each.Invoke(null, new object[] { new[] { "COM1", "fast", "a", "b" } }));
            Assert.IsType<FormatException>(error.InnerException);
        }

        /// <summary>
        /// Through the serial scale stand-in (socat and the feeder), as the client polls it.
        /// </summary>
        [Fact]
        public void SerialScaleWeightsReachThePage()
        {
            const string port = "/dev/ttyS21";
            // The script gets the port path to create and three readings to feed in order. The
            // middle one is malformed and must never reach the page.
            Process scale = Process.Start(new ProcessStartInfo("bash", Path.Combine(Client.Repo, "stubs/scale/scale.sh") + " " + port + " '12.34 kg gr' 'ERR kg gr' '0.50 LB GR'") { UseShellExecute = false });
            // Waits up to 5 s for the port path to exist before the client tries to open it.
            for (int i = 0; i < 50 && !File.Exists(port); i++)
                System.Threading.Thread.Sleep(100);
            using (var client = new Client("<html><body><input id=\"ScaleScanWeight\"/></body></html>", port))
            {
                try
                {
                    Assert.True(Client.WaitFor(() => client.Output.Contains("AddWeight(\"     12.34 KG \")")));
                    // Only a prefix is checked for the third reading, so whatever follows LB GR is
                    // left open.
                    Assert.True(Client.WaitFor(() => client.Output.Contains("AddWeight(\"      0.50 LB GR")));
                    Assert.DoesNotContain("ERR", client.Output);
                    // Between two polls (the poll thread holds IsLock), as a click on the window lands.
                    Assert.True(Client.WaitFor(() => !client.Get<bool>("IsLock")));
                    // The handler is called directly on the test thread, as a click would run it.
                    // Afterwards the port must be closed and the poll timer stopped.
                    client.Call("lbl_stop_Click", null, EventArgs.Empty);
                    Assert.False(client.Get<System.IO.Ports.SerialPort>("Sp").IsOpen);
                    Assert.False(client.Get<Timer>("timer1").Enabled);
                }
                finally
                {
                    // Process.Kill ends only the bash process, not what it started, so the link
                    // process is also killed by its command line.
                    Process.Start("pkill", "-f \"link=" + port + "\"").WaitForExit();
                    scale.Kill();
                }
            }
        }

        [Fact]
        public void UsbScaleReportsDecode()
        {
            // A six-byte report decodes to a weight and a unit. The same bytes with the second one
            // changed, or a two-byte report, give null.
            var stable = USBHelper.Decode(new byte[] { 3, 4, 3, 0xFE, 0xD2, 0x04 });
            Assert.Equal("12.34", stable.weight);
            Assert.Equal("KG", stable.company);
            Assert.Equal("0", USBHelper.Decode(new byte[] { 3, 2, 12, 0, 9, 9 }).weight);
            Assert.Equal("LB", USBHelper.Decode(new byte[] { 3, 2, 12, 0, 9, 9 }).company);
            Assert.Null(USBHelper.Decode(new byte[] { 3, 3, 3, 0xFE, 0xD2, 0x04 }));
            Assert.Null(USBHelper.Decode(new byte[] { 3, 4 }));
        }

        [Fact]
        public void UsbScaleWithoutDeviceReportsError()
        {
            var usb = new USBHelper();
            usb.GetEquipment();
            Assert.Empty(usb.deviceItems);
            string error = null;
            // The handler is attached before Connect because the error is expected to arrive
            // during the call itself, with no device found and a path that does not exist.
            usb.ProgressErrorChanged += (sender, e) => error = e.error;
            usb.Connect("/dev/hidraw-none");
            Assert.NotNull(error);
        }
    }
}
