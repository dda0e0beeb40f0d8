/*
 * Exercises the print-binding dialog and the printer helpers against a local stub server and the
 * CUPS queues Office and Label. Each dialog test starts a Server on its own port and points
 * AlviDor.Program.postprintnameurl at it before Show. It then reaches the dialog's private group
 * boxes and click handlers by reflection, waits with Client.WaitFor for the asynchronous UI, and
 * reads the server's stored settings back. Client.DismissMessages is called before Show so message
 * texts raised later can be checked. The PDF and HTML tests drive a Client form and count the
 * SetUnLock script calls in its output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommonLibrary.PrinterAPI;
using CommonLibrary.Win;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Against the CUPS queues Office (default) and Label of stubs/printers.sh.
    /// </summary>
    public class PrintingTests
    {
        /// <summary>
        /// Runs lpstat -d and keeps the text after the last colon, trimmed, so "system default
        /// destination: Office" gives "Office".
        /// </summary>
        static string CupsDefault()
        {
            Process lpstat = Process.Start(new ProcessStartInfo("lpstat", "-d") { UseShellExecute = false, RedirectStandardOutput = true });
            string text = lpstat.StandardOutput.ReadToEnd();
            lpstat.WaitForExit();
            return text.Split(':').Last().Trim();
        }

        /// <summary>
        /// Reads a private instance field by name; GetField returns null for an unknown name, so a
        /// wrong name ends in a NullReferenceException.
        /// </summary>
        static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// Calls a private handler with (sender, EventArgs.Empty) as a click would; sender is null
        /// unless given.
        /// </summary>
        static void Click(object target, string handler, object sender = null)
        {
            target.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new[] { sender, EventArgs.Empty });
        }

        [Fact]
        public void PrintSettingsAddModifyAndDelete()
        {
            using (var server = new Server(8071))
            using (var dialog = new AlviDor.PrintBinding())
            {
                // Set before Show so every request the dialog makes reaches this server.
                AlviDor.Program.postprintnameurl = server.Url + "print/";
                // The server's settings list for this machine's MAC address, read back to check
                // what the dialog stored.
                string list = "print/printsetlist.do?mac=" + ComputerInfo.MacAddress;
                var messages = Client.DismissMessages();
                dialog.Show();
                // As the assertions show, groupBox1 lists configured printers and groupBox2 lists
                // local printers that still need a paper type.
                GroupBox configured = Field<GroupBox>(dialog, "groupBox1"), local = Field<GroupBox>(dialog, "groupBox2");
                // Two combo boxes, one for each CUPS queue.
                Assert.True(Client.WaitFor(() => local.Controls.OfType<ComboBox>().Count() == 2));
                Assert.Contains(configured.Controls.OfType<Label>(), l => l.Text == "no configured printer");

                // Index 1 is stored as dictionaryID "2" below, and index 2 as "3" after the
                // update.
                local.Controls.OfType<ComboBox>().Single(c => c.Name == "cb_Label").SelectedIndex = 1;
                Click(dialog, "btn_add_Click");
                Assert.True(Client.WaitFor(() => configured.Controls.OfType<ComboBox>().Any()));
                Assert.Contains("\"printName\":\"Label\",\"dictionaryID\":\"2\",\"margins\":\"0|0|0|0\",\"rotate\":0,\"direction\":0", server.Get(list));
                // Once Label is bound, only Office's combo stays local, still with its two paper
                // types.
                Assert.Equal("cb_Office", local.Controls.OfType<ComboBox>().Single().Name);
                Assert.Equal(2, local.Controls.OfType<ComboBox>().Single().Items.Count);

                configured.Controls.OfType<ComboBox>().Single().SelectedIndex = 2;
                Click(dialog, "btn_update_Click");
                Assert.True(Client.WaitFor(() => messages.Any(m => m.Contains("modifying is successful"))));
                Assert.Contains("\"dictionaryID\":\"3\"", server.Get(list));

                // The configured list is rebuilt after the update, so the delete button is waited
                // for afresh.
                Assert.True(Client.WaitFor(() => configured.Controls.OfType<Button>().Any(b => b.Name.StartsWith("bt_del_"))));
                // The clicked button is passed as sender, which is how the handler knows the row
                // to delete.
                Click(dialog, "bt_DelClick", configured.Controls.OfType<Button>().Single(b => b.Name.StartsWith("bt_del_")));
                Assert.True(Client.WaitFor(() => messages.Any(m => m.Contains("delete is successful"))));
                Assert.Contains("\"printSets\":null", server.Get(list));
            }
        }

        [Fact]
        public void UnreadablePrintSettingsCloseWithNoAndEndTheWorker()
        {
            using (var server = new Server(8073))
            using (var dialog = new AlviDor.PrintBinding())
            {
                // A path the server does not serve, so loading fails; the dialog must close with
                // No and clear its IsLock flag.
                AlviDor.Program.postprintnameurl = server.Url + "missing/";
                dialog.Show();
                Assert.True(Client.WaitFor(() => dialog.DialogResult == DialogResult.No));
                Assert.True(Client.WaitFor(() => !Field<bool>(dialog, "IsLock")));
            }
        }

        [Fact]
        public void OnePaperTypeForTwoPrintersIsRefused()
        {
            using (var server = new Server(8072))
            using (var dialog = new AlviDor.PrintBinding())
            {
                AlviDor.Program.postprintnameurl = server.Url + "print/";
                var messages = Client.DismissMessages();
                dialog.Show();
                GroupBox local = Field<GroupBox>(dialog, "groupBox2");
                Assert.True(Client.WaitFor(() => local.Controls.OfType<ComboBox>().Count() == 2));
                // Index 0 in both combos binds one paper type to both printers, which must be
                // refused with nothing stored.
                foreach (ComboBox combo in local.Controls.OfType<ComboBox>())
                    combo.SelectedIndex = 0;
                Click(dialog, "btn_add_Click");
                Assert.True(Client.WaitFor(() => messages.Any(m => m.Contains("Please choose a different types of print paper."))));
                Assert.Contains("\"printSets\":null", server.Get("print/printsetlist.do?mac=" + ComputerInfo.MacAddress));
            }
        }

        [Fact]
        public void DefaultPrinterSwitchesInCups()
        {
            Assert.True(Printer.PrinterInList("Label"));
            Assert.False(Printer.PrinterInList("Nowhere"));
            Assert.Contains("Office", Printer.GetPrinterList().Cast<string>());
            // The finally block puts Office back as default even when an assertion fails, since
            // other tests expect Office.
            try
            {
                Assert.True(Printer.SetPrinterToDefault("Label"));
                Assert.Equal("Label", CupsDefault());
                Assert.False(Printer.SetPrinterToDefault("Nowhere"));
            }
            finally
            {
                Printer.SetPrinterToDefault("Office");
            }
            Assert.Equal("Office", CupsDefault());
        }

        [Fact]
        public void PagePdfPrintDownloadsAndUnlocks()
        {
            using (var client = new Client("<html><body><input id=\"barCode\"/></body></html>"))
            {
                File.WriteAllText(client.Folder + "label.pdf", "%PDF-1.4\n%%EOF\n");
                // Printing is started only after the page script defines SetUnLock.
                Assert.True(Client.WaitFor(() => client.Output.Contains("function SetUnLock")));
                client.Form.AutoPrintPDF(TestFolder.Url(client.Folder) + "label.pdf", "2", "Label");
                // Splitting into 5 pieces means four SetUnLock("true") calls so far; the copy
                // count "2" yields two files in the PDF folder.
                Assert.True(Client.WaitFor(() => client.Output.Split(new[] { "script: SetUnLock(\"true\")" }, StringSplitOptions.None).Length == 5));
                Assert.All(Directory.GetFiles(client.Folder + "PDF"), pdf => Assert.Equal("%PDF-1.4\n%%EOF\n", File.ReadAllText(pdf)));
                Assert.Equal(2, Directory.GetFiles(client.Folder + "PDF").Length);
                // The default is still Office after printing to Label.
                Assert.Equal("Office", CupsDefault());

                client.Form.SetPrintPDF(TestFolder.Url(client.Folder) + "missing.pdf", "1");
                // Seven pieces means six calls: the failed download still unlocks, and its name is
                // logged.
                Assert.True(Client.WaitFor(() => client.Output.Split(new[] { "script: SetUnLock(\"true\")" }, StringSplitOptions.None).Length == 7));
                Assert.Contains("missing.pdf", Client.Log);
            }
        }

        [Fact]
        public void HtmlPrintStopsAtMonosDomAndIsReported()
        {
            using (var client = new Client("<html><head></head><body><div>label</div></body></html>"))
            {
                var messages = Client.DismissMessages();
                // HTML printing needs an mshtml interface, which is not supported here, so a
                // warning and a NotSupportedException are expected.
                client.Form.AutoPrint(AlviDor.Program.wsuri, "Label", "0", "1", "5|5|10|10", 90, 1);
                Assert.Contains(messages, m => m.Contains("Be careful:Retrieving a reference to an mshtml interface is not supported"));
                Assert.Contains("NotSupportedException", Client.Log);
            }
        }
    }
}
