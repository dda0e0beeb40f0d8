/*
 * Binds printers to paper types on a remote service, using hidden WebBrowser controls as the HTTP
 * client for its JSON endpoints. On load, and after each add, modify or delete reply,
 * ThreadGetPrintSet clears both group boxes and requests the paper-type list and this machine's
 * configured printers. It then starts a worker that waits for both Navigated handlers to store
 * their parsed replies. The worker marshals onto the UI thread to build one row per configured
 * printer in groupBox1 and one per local printer without a server row in groupBox2. Margins,
 * rotation and direction edited per row stay in three dictionaries until an add or modify request
 * sends them as comma-joined query values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using AlviDor.Print;
using System.Web;

namespace AlviDor
{
    /// <summary>
    /// Dialog whose rows are created at run time from server replies, so its controls are only
    /// partly laid out by InitializeComponent.
    /// </summary>
    public class PrintBinding : Form
    {
        /// <summary>
        /// Set before the worker starts and cleared in its finally block, so a reload requested
        /// while one is still running does nothing.
        /// </summary>
        private bool IsLock = false;

        /// <summary>
        /// Margin strings in the form "top|bottom|left|right", keyed by server id for configured
        /// rows and by printer name for local rows, matching the names given to the row buttons.
        /// </summary>
        private Dictionary<string, string> dicPrintSettings;
        /// <summary>
        /// Rotation per row, keyed the same way as dicPrintSettings.
        /// </summary>
        private Dictionary<string, int> dicPrintRotateSettings;
        /// <summary>
        /// Direction per row, keyed the same way as dicPrintSettings.
        /// </summary>
        private Dictionary<string, int> dicPrintDirectionSettings;
        
        /// <summary>
        /// Last parsed configured-printer list; SetPrintSet, SetLocalPrint and both submit handlers
        /// read it.
        /// </summary>
        private BriroMexModel.PrintSet PrintSet = null;

        /// <summary>
        /// Last parsed paper-type list; its commDictionaries feed every combo box and map a chosen
        /// content back to its messageID.
        /// </summary>
        private BriroMexModel.PrintType PrintType = null;

        /// <summary>
        /// Written on the UI thread by wb_Navigated1 and polled by the worker thread; volatile
        /// makes the worker read the current value on each pass. It also chooses between the load
        /// branch and the reply branch of that handler.
        /// </summary>
        private volatile bool IsPrintType = false;
        /// <summary>
        /// Same role as IsPrintType, for wb_printlist and wb_Navigated2.
        /// </summary>
        private volatile bool IsPrintList = false;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btn_update;
        private System.Windows.Forms.GroupBox groupBox2;
        /// <summary>
        /// Carries both the paper-type list request and the modify request, so wb_Navigated1 tells
        /// the two apart by IsPrintType.
        /// </summary>
        private System.Windows.Forms.WebBrowser wb_printtype;
        /// <summary>
        /// Carries both the configured-list request and the add request, told apart by IsPrintList
        /// in wb_Navigated2.
        /// </summary>
        private System.Windows.Forms.WebBrowser wb_printlist;
        private System.Windows.Forms.Button btn_add;
        private System.Windows.Forms.PictureBox pictureBox1;
        /// <summary>
        /// Used only for delete requests; its reply always triggers a full reload.
        /// </summary>
        private System.Windows.Forms.WebBrowser wb_printdel;

        public PrintBinding()
        {
            InitializeComponent();
            // Turns off WinForms' check that raises an exception when a control is touched from a
            // thread other than the one that created it.
            Control.CheckForIllegalCrossThreadCalls = false;
            // Each browser gets its own handler because each request type's reply is parsed into a
            // different model.
            wb_printtype.Navigated += new WebBrowserNavigatedEventHandler(this.wb_Navigated1);
            wb_printlist.Navigated += new WebBrowserNavigatedEventHandler(this.wb_Navigated2);
            wb_printdel.Navigated += new WebBrowserNavigatedEventHandler(this.wb_Navigated3);
        }

        /// <summary>
        /// Wraps GetPrintSet so it can be passed to the Thread constructor as its start method.
        /// </summary>
        private delegate void GetPrintSetDelegate();

        /// <summary>
        /// Starts one load cycle: resets state, fires both list requests and starts the worker that
        /// waits for them.
        /// </summary>
        private void ThreadGetPrintSet()
        {
            if (!IsLock)
            {
                // Clearing both flags before navigating makes the coming replies take the load
                // branch of their handlers instead of the reply branch.
                IsPrintType = false;
                IsPrintList = false;

                // Removing every control also drops the row buttons and combo boxes of the
                // previous load, so stale ids cannot be submitted.
                groupBox1.Controls.Clear();
                groupBox2.Controls.Clear();

                pictureBox1.Visible = true;

                // The reply arrives later in wb_Navigated1; Navigate returns without waiting.
                wb_printtype.Navigate(Program.postprintnameurl + "printtypelist.do");

                // The query carries this computer's MAC address, so the reply lists only printers
                // configured for this machine.
                wb_printlist.Navigate(Program.postprintnameurl + "printsetlist.do?mac=" + CommonLibrary.Win.ComputerInfo.MacAddress);

                // New dictionaries per load, so edits from an earlier cycle are discarded and the
                // Add calls in SetPrintSet do not meet keys left from before.
                dicPrintSettings = new Dictionary<string, string>();
                dicPrintRotateSettings = new Dictionary<string, int>();
                dicPrintDirectionSettings = new Dictionary<string, int>();
                
                // Set before the thread starts, so a second call arriving before the worker runs
                // is already blocked.
                IsLock = true;
                GetPrintSetDelegate getPrintSetDelegate = new GetPrintSetDelegate(GetPrintSet);
                System.Threading.Thread thread = new System.Threading.Thread(getPrintSetDelegate.Invoke);
                thread.Start();
            }
            
        }

        /// <summary>
        /// Runs on the worker thread. Fills configured rows first, then local rows, since
        /// SetLocalPrint filters against the configured list.
        /// </summary>
        private void GetPrintSet()
        {
            try
            {
                // Spins without sleeping until both navigation handlers have set their flags. This
                // runs on a worker thread, so it burns a core while it waits. A response that fails
                // to deserialize sets DialogResult, as closing the form does; the worker then ends.
                while (!IsPrintType || !IsPrintList)
                {
                    if (this.DialogResult != DialogResult.None)
                        return;
                }

                // Both calls are marshaled onto the UI thread through Invoke inside them, so this
                // thread blocks until each finishes.
                SetPrintSet(groupBox1);

                SetLocalPrint(groupBox2);
            }
            catch (Exception ex)
            {
                // Any failure while building rows is reported here and the lock is still released
                // below.
                MessageBox.Show("Be careful:"+ex.Message, "Tips"); 
            }
            finally
            {
                // Released in finally so a later add, modify or delete reply can start a new load
                // even after an error.
                IsLock = false;
            }

        }

        /// <summary>
        /// Shared by SetPrintSet and SetLocalPrint to re-invoke themselves on the group box's UI
        /// thread.
        /// </summary>
        private delegate void SetGetPrintSetCallback(GroupBox gb);

        /// <summary>
        /// Called from the worker thread; when InvokeRequired is true it re-enters itself through
        /// gb.Invoke, so the else branch always runs on the UI thread. It builds rows in groupBox1
        /// regardless of gb.
        /// </summary>
        public void SetPrintSet(GroupBox gb)
        {
            if (gb.InvokeRequired)
            {
                SetGetPrintSetCallback d = new SetGetPrintSetCallback(SetPrintSet);
                gb.Invoke(d, new object[] { gb });
            }
            else
            {
                // A success code other than "100", a null list or an empty list all lead to the
                // single placeholder label below.
                if (PrintSet.success == "100" && PrintSet.printSets != null && PrintSet.printSets.Count > 0)
                {
                    for (int i = 0; i < PrintSet.printSets.Count; i++)
                    {
                        // Every paper type becomes one combo item "messageID、messageContent"; with
                        // messageID "3" and content "A4" the item reads "3、A4".
                        string[] items = PrintType.commDictionaries.Select(s => new { item = s.messageID + "、" + s.messageContent }.item).ToArray();
                        // Row i sits 32 pixels below row i-1; for i = 2 the label panel is at y =
                        // 34 + 64 = 98 and the other row controls at y = 95.
                        groupBox1.Controls.Add(SetLabel(i, PrintSet.printSets[i].printName, PrintSet.printSets[i].id));
                        string message = "";
                        // An empty dictionaryID leaves message empty, so the combo box starts with
                        // no paper type chosen.
                        if (PrintSet.printSets[i].dictionaryID != "")
                            message = PrintType.commDictionaries.Where(s => s.messageID == PrintSet.printSets[i].dictionaryID).First().messageContent;
                        // The combo box is named "cb_" + server id; btn_update_Click reads that id
                        // back from the name.
                        groupBox1.Controls.Add(SetComboBox(i, message, PrintSet.printSets[i].id,items));
                        groupBox1.Controls.Add(SetButton(i, "Print settings", PrintSet.printSets[i].id));
                        groupBox1.Controls.Add(SetDelButton(i, "X", PrintSet.printSets[i].id));
                        // Stores the server's current margins, rotation and direction so bt_Click
                        // opens the dialog with them and btn_update_Click resends them unchanged
                        // if not edited.
                        dicPrintSettings.Add(PrintSet.printSets[i].id, PrintSet.printSets[i].margins);
                        dicPrintRotateSettings.Add(PrintSet.printSets[i].id, PrintSet.printSets[i].rotate);
                        dicPrintDirectionSettings.Add(PrintSet.printSets[i].id, PrintSet.printSets[i].direction);
                    }
                }
                else
                {
                    Label lbl = new Label();
                    lbl.AutoSize = true;
                    lbl.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                    lbl.ForeColor = System.Drawing.Color.Maroon;
                    lbl.Location = new System.Drawing.Point(20, 153);
                    lbl.Name = "lbl_no";
                    lbl.Size = new System.Drawing.Size(110, 16);
                    lbl.Text = "no configured printer";
                    groupBox1.Controls.Add(lbl);
                }
            }
        }

        /// <summary>
        /// Wraps the label in a fixed 165 by 32 panel placed by row index; the label fills the
        /// panel, so a long name is clipped to that width.
        /// </summary>
        private Panel SetLabel(int i, string text, string id)
        {
            Label lbl = new Label();
            lbl.Name = "lbl_" + id;
            lbl.Size = new Size(41, 12);
            lbl.AutoSize = false;
            lbl.Dock = DockStyle.Fill;
            lbl.Text = "Name：" + text;

            Panel panel = new Panel();
            panel.Location = new Point(8, 34 + 32 * i);
            panel.Width = 165;
            panel.Height = 32;
            panel.Controls.Add(lbl);

            return panel;
        }

        /// <summary>
        /// Builds a drop-down-list combo from the items; the item whose part after "、" equals text
        /// becomes its initial text. Passing an empty text leaves nothing chosen, since each paper
        /// type has content.
        /// </summary>
        public ComboBox SetComboBox(int i, string text, string id, string[] items)
        {
            ComboBox cb = new ComboBox();
            cb.FormattingEnabled = true;
            foreach (string s in items)
            {
                cb.Items.Add(s);

                if (s.Split('、')[1] == text)
                {
                    cb.Text = s;
                }
            }
            // Placed at x 174 with the same 31 + 32 * i row offset used by both button builders.
            cb.Location = new System.Drawing.Point(174, 31 + 32 * i);
            cb.Name = "cb_" + id;
            cb.Size = new System.Drawing.Size(100, 20);
            cb.DropDownStyle = ComboBoxStyle.DropDownList;
 
            return cb;
        }

        /// <summary>
        /// The "bt_" + id name is the only link from a click back to its row, read again in
        /// bt_Click.
        /// </summary>
        public Button SetButton(int i, string text, string id)
        {
            Button bt = new Button();
            bt.Click += new EventHandler(this.bt_Click);
            bt.Location = new System.Drawing.Point(274, 31 + 32 * i);
            bt.Name = "bt_" + id;
            bt.Text = text;
            bt.TextAlign = ContentAlignment.MiddleCenter;
            bt.Size = new System.Drawing.Size(100, 20);

            return bt;
        }

        /// <summary>
        /// The "bt_del_" prefix is stripped in bt_DelClick to recover the server id.
        /// </summary>
        public Button SetDelButton(int i, string text, string id)
        {
            Button bt = new Button();
            bt.Click += new EventHandler(this.bt_DelClick);
            bt.Location = new System.Drawing.Point(379, 31 + 32 * i);
            bt.Name = "bt_del_" + id;
            bt.Text = text;
            bt.TextAlign = ContentAlignment.MiddleCenter;
            bt.Size = new System.Drawing.Size(20, 20);

            return bt;
        }

        /// <summary>
        /// Sends the delete for one configured row; wb_Navigated3 reports the outcome and reloads
        /// the lists.
        /// </summary>
        private void bt_DelClick(object sender, EventArgs e)
        {
            string id = (sender as Button).Name.Replace("bt_del_", "");

            wb_printdel.Navigate(Program.postprintnameurl + "deleteprintset.do?id=" + id);
        }

        /// <summary>
        /// Opens the page settings dialog for one row, prefilled from the dictionaries when the id
        /// is known. Values are kept locally only; nothing is sent until a submit button is
        /// pressed.
        /// </summary>
        private void bt_Click(object sender, EventArgs e)
        {
            string id = (sender as Button).Name.Replace("bt_", "");

            PageSettings pageSettings = new PageSettings();
            if (dicPrintSettings.Keys.Contains(id))
            {
                // The stored string splits into four numbers in top, bottom, left, right order;
                // "10|12|5|5" gives top 10, bottom 12, left 5, right 5.
                string[] margins = dicPrintSettings[id].Split('|');
                pageSettings.top = Convert.ToInt32(margins[0]);
                pageSettings.bottom = Convert.ToInt32(margins[1]);
                pageSettings.left = Convert.ToInt32(margins[2]);
                pageSettings.right = Convert.ToInt32(margins[3]);
                pageSettings.rotate = dicPrintRotateSettings[id];
                pageSettings.direction = dicPrintDirectionSettings[id];
            }
            // Modal, so the lines below run only after the dialog is closed.
            pageSettings.ShowDialog();

            DialogResult iResult = pageSettings.DialogResult;

            // Only an OK result writes back; any other result keeps the earlier values, or none
            // for a new row.
            if (iResult == DialogResult.OK)
            {
                // Rebuilt in the same top|bottom|left|right order that the prefill step above
                // splits.
                string margins = pageSettings.top + "|" + pageSettings.bottom + "|" + pageSettings.left + "|" + pageSettings.right;
                if (dicPrintSettings.Keys.Contains(id))
                {
                    dicPrintSettings[id] = margins;
                }
                else
                {
                    dicPrintSettings.Add(id, margins);
                }

                if (dicPrintRotateSettings.Keys.Contains(id))
                {
                    dicPrintRotateSettings[id] = pageSettings.rotate;
                }
                else
                {
                    dicPrintRotateSettings.Add(id, pageSettings.rotate);
                }

                if (dicPrintDirectionSettings.Keys.Contains(id))
                {
                    dicPrintDirectionSettings[id] = pageSettings.direction;
                }
                else
                {
                    dicPrintDirectionSettings.Add(id, pageSettings.direction);
                }
            }
        }

        /// <summary>
        /// Handles both the paper-type list reply and the modify reply, which share wb_printtype;
        /// IsPrintType, cleared only by ThreadGetPrintSet, decides which one this is.
        /// </summary>
        private void wb_Navigated1(object sender, WebBrowserNavigatedEventArgs e)
        {
            try
            {
                if (!IsPrintType)
                {
                    // DocumentText holds the raw response body, parsed here directly as JSON.
                    PrintType = JsonConvert.DeserializeObject<BriroMexModel.PrintType>((sender as WebBrowser).DocumentText);
                    IsPrintType = true;
                }
                else
                {
                    BriroMexModel.PrintType update_PrintType = JsonConvert.DeserializeObject<BriroMexModel.PrintType>((sender as WebBrowser).DocumentText);
                    // Any code other than "100" is shown as failure, but the lists are reloaded
                    // either way.
                    if (update_PrintType.success == "100")
                    {
                        pictureBox1.Visible = false;
                        MessageBox.Show("Be careful:printer configuration modifying is successful", "Tips");
                    }
                    else
                    {
                        MessageBox.Show("Be careful:printer configuration modifying failed", "Tips");
                    }
                    ThreadGetPrintSet();
                }
            }
            catch
            {
                // A reply that cannot be parsed sets DialogResult to No, which stops the waiting
                // worker and is kept by the FormClosing handler.
                this.DialogResult = DialogResult.No;
            }
        }

        /// <summary>
        /// Same two-branch scheme as wb_Navigated1, for the configured-list reply and the add reply
        /// on wb_printlist.
        /// </summary>
        private void wb_Navigated2(object sender, WebBrowserNavigatedEventArgs e)
        {
            try
            {
                if (!IsPrintList)
                {

                    PrintSet = JsonConvert.DeserializeObject<BriroMexModel.PrintSet>((sender as WebBrowser).DocumentText);

                    IsPrintList = true;
                }
                else
                {
                    BriroMexModel.PrintSet update_PrintSet = JsonConvert.DeserializeObject<BriroMexModel.PrintSet>((sender as WebBrowser).DocumentText);
                    if (update_PrintSet.success == "100")
                    {
                        pictureBox1.Visible = false;
                        MessageBox.Show("Be careful:Printer configuration adding is successful", "Tips");
                    }
                    else
                    {
                        MessageBox.Show("Be careful:Printer configuration adding failed", "Tips");
                    }

                    ThreadGetPrintSet();
                }
            }
            catch
            {
                this.DialogResult = DialogResult.No;
            }
        }

        /// <summary>
        /// Has no load branch because wb_printdel carries only delete requests.
        /// </summary>
        private void wb_Navigated3(object sender, WebBrowserNavigatedEventArgs e)
        {
            try
            {
                BriroMexModel.PrintSet delete_PrintSet = JsonConvert.DeserializeObject<BriroMexModel.PrintSet>((sender as WebBrowser).DocumentText);
                if (delete_PrintSet.success == "100")
                {
                    pictureBox1.Visible = false;
                    MessageBox.Show("Be careful:Printer configuration delete is successful", "Tips");
                }
                else
                {
                    MessageBox.Show("Be careful:Printer configuration delete failed", "Tips");
                }
                ThreadGetPrintSet();
            }
            catch
            {
                this.DialogResult = DialogResult.No;
            }
        }

        /// <summary>
        /// The first load cycle starts when the form loads.
        /// </summary>
        private void PrintBinding_Load(object sender, EventArgs e)
        {
            ThreadGetPrintSet();
        }

        /// <summary>
        /// Builds groupBox2 rows for installed printers that have no server row. Runs on the UI
        /// thread through the same Invoke pattern as SetPrintSet, and hides the loading image when
        /// done.
        /// </summary>
        private void SetLocalPrint(GroupBox gb)
        {
            if (gb.InvokeRequired)
            {
                SetGetPrintSetCallback d = new SetGetPrintSetCallback(SetLocalPrint);
                gb.Invoke(d, new object[] { gb });
            }
            else
            {
                // Names of printers installed on this computer.
                var strlist = CommonLibrary.PrinterAPI.Printer.GetPrinterList().ToArray();
                
                List<string> list = new List<string>();
                if (PrintType.success == "100" && PrintType.commDictionaries != null && PrintType.commDictionaries.Count > 0)
                {
                    for (int i = 0; i < strlist.Length; i++)
                    {
                        // Local printers that already have a server row are left out. If the type
                        // list failed, no local printers are listed at all. No list means no rows.
                        if (PrintSet.printSets == null || PrintSet.printSets.Where(s => s.printName == strlist[i].ToString()).Count() == 0)
                        {
                            list.Add(strlist[i].ToString());
                        }
                    }
                }

                if(list.Count>0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        // Paper types already taken by a configured printer are left out of the
                        // choices, so a new binding cannot reuse them.
                        string[] items = PrintType.commDictionaries.Where(s => PrintSet.printSets == null || !PrintSet.printSets.Select(s1 => s1.dictionaryID).Contains(s.messageID))
                            .Select(s => new { item = s.messageID + "、" + s.messageContent }.item).ToArray();
 
                        // The label panel takes the row index as its id, while the combo box and
                        // button are named with the printer name, which btn_add_Click and bt_Click
                        // read back.
                        gb.Controls.Add(SetLabel(i, list[i].ToString(), i.ToString()));
                        gb.Controls.Add(SetComboBox(i, "", list[i].ToString(), items));
                        gb.Controls.Add(SetButton(i, "Print settings", list[i].ToString()));
                    }
                }
                else
                {
                    Label lbl = new Label();
                    lbl.AutoSize = true;
                    lbl.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                    lbl.ForeColor = System.Drawing.Color.Maroon;
                    lbl.Location = new System.Drawing.Point(20, 145);
                    lbl.Name = "lbl_nol";
                    lbl.Size = new System.Drawing.Size(110, 16);
                    lbl.Text = "Local Printer Configuration";
                    gb.Controls.Add(lbl);
                }
                // Hidden here rather than in SetPrintSet because this is the last step of a load
                // cycle.
                pictureBox1.Visible = false;
            }
        }

        /// <summary>
        /// Collects every configured row with a paper type chosen and sends them all as one modify
        /// request. The reply comes back through wb_Navigated1's reply branch.
        /// </summary>
        private void btn_update_Click(object sender, EventArgs e)
        {
            List<string> printList = new List<string>();
            List<string> dictionaryIDList = new List<string>();
            List<string> marginsList = new List<string>();
            List<string> rotateList = new List<string>();
            List<string> directionList = new List<string>();

            // Only combo boxes count; labels in panels and buttons share the group box and are
            // skipped by the type test.
            for (int i = 0; i < groupBox1.Controls.Count; i++)
            {
                if (groupBox1.Controls[i].GetType() == typeof(ComboBox))
                {
                    if (groupBox1.Controls[i].Text != "")
                    {
                        // Second underscore-separated part of "cb_" + id, the server id given in
                        // SetPrintSet.
                        string printname = groupBox1.Controls[i].Name.Split('_')[1];
                        printList.Add(printname);

                        // Maps the chosen item's content part back to its messageID by a content
                        // match in the paper-type list.
                        string dictionaryid = PrintType.commDictionaries.Where(s => s.messageContent == groupBox1.Controls[i].Text.Split('、')[1]).First().messageID;

                        // Two rows on the same paper type abort the whole request before anything
                        // is sent.
                        if (dictionaryIDList.Contains(dictionaryid))
                        {
                            MessageBox.Show("Be careful:Please choose a different types of print paper.", "Tips"); 
                            return;
                        }
                        else
                        {
                            dictionaryIDList.Add(dictionaryid);
                        }
                        // Rows never edited and without stored values fall back to "0|0|0|0",
                        // rotation 0 and direction 0, keeping the five lists the same length.
                        if (dicPrintSettings.Keys.Contains(printname))
                        {
                            marginsList.Add(dicPrintSettings.Where(s => s.Key == printname).First().Value);
                        }
                        else
                        {
                            marginsList.Add("0|0|0|0");
                        }
                        if (dicPrintRotateSettings.Keys.Contains(printname))
                        {
                            rotateList.Add(dicPrintRotateSettings[printname].ToString());
                        }
                        else
                        { 
                            rotateList.Add("0");
                        }
                        if (dicPrintDirectionSettings.Keys.Contains(printname))
                        {
                            directionList.Add(dicPrintDirectionSettings[printname].ToString());
                        }
                        else
                        {
                            directionList.Add("0");
                        }
                    }
                }
            }
            // The five lists are position-aligned, so the n-th value of each query parameter
            // belongs to the n-th id. The request is sent even when no row has a paper type
            // chosen.
            wb_printtype.Navigate(Program.postprintnameurl + "updateprintset.do?id=" + string.Join(",", printList.ToArray()) + "&dictionaryID=" + string.Join(",", dictionaryIDList.ToArray())
                        + "&margins=" + string.Join(",", marginsList.ToArray()) + "&rotate=" + string.Join(",", rotateList.ToArray()) + "&direction=" + string.Join(",", directionList.ToArray()));
        }

        /// <summary>
        /// Same collection as btn_update_Click over groupBox2's local printers, sent as one add
        /// request tagged with this computer's MAC address and name.
        /// </summary>
        private void btn_add_Click(object sender, EventArgs e)
        {
           List<string> printList = new List<string>();
            List<string> dictionaryIDList = new List<string>();
            List<string> marginsList = new List<string>();
            List<string> rotateList = new List<string>();
            List<string> directionList = new List<string>();
 
            for (int i = 0; i < groupBox2.Controls.Count; i++)
            {
                if (groupBox2.Controls[i].GetType() == typeof(ComboBox))
                {
                    if (groupBox2.Controls[i].Text != "")
                    {
                        // Splitting at most once keeps underscores that belong to the printer
                        // name: "cb_HP_Laser" yields "HP_Laser".
                        string printname = groupBox2.Controls[i].Name.Split(new char[] { '_' }, 2)[1];
                        // Encoded because printer names can hold spaces or characters that would
                        // break the query string; the raw name is still used below as the
                        // dictionary key.
                        printList.Add(HttpUtility.UrlEncode(printname));

                        string dictionaryid = PrintType.commDictionaries.Where(s => s.messageContent == groupBox2.Controls[i].Text.Split('、')[1]).First().messageID;

                        if (dictionaryIDList.Contains(dictionaryid))
                        {
                            MessageBox.Show("Be careful:Please choose a different types of print paper.", "Tips"); 
                            return;
                        }
                        else
                        {
                            dictionaryIDList.Add(dictionaryid);
                        }

                        if (dicPrintSettings.Keys.Contains(printname))
                        {
                            marginsList.Add(dicPrintSettings.Where(s => s.Key == printname).First().Value);
                        }
                        else
                        {
                            marginsList.Add("0|0|0|0");
                        }

                        if (dicPrintRotateSettings.Keys.Contains(printname))
                        {
                            rotateList.Add(dicPrintRotateSettings[printname].ToString());
                        }
                        else
                        {
                            rotateList.Add("0");
                        }

                        if (dicPrintDirectionSettings.Keys.Contains(printname))
                        {
                            directionList.Add(dicPrintDirectionSettings[printname].ToString());
                        }
                        else
                        {
                            directionList.Add("0");
                        }
                    }
                }
            }

            // With no local row chosen, nothing is sent and the form stays as it is.
            if (printList.Count > 0)
            {
                wb_printlist.Navigate(Program.postprintnameurl + "insertprintset.do?mac=" + CommonLibrary.Win.ComputerInfo.MacAddress + "&computerName=" + CommonLibrary.Win.ComputerInfo.ComputerName
                    + "&printName=" + string.Join(",", printList.ToArray()) + "&dictionaryID=" + string.Join(",", dictionaryIDList.ToArray())
                    + "&margins=" + string.Join(",", marginsList.ToArray()) + "&rotate=" + string.Join(",", rotateList.ToArray()) + "&direction=" + string.Join(",", directionList.ToArray()));
            }
        }

        /// <summary>
        /// Keeps No when a parse failure set it and otherwise reports OK on close.
        /// </summary>
        private void PrintBinding_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.DialogResult != DialogResult.No)
            {
                this.DialogResult = DialogResult.OK; 
            }
        }

        /// <summary>
        /// Disposes the designer container; the runtime-built row controls belong to the group
        /// boxes and go with the form's own disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the three browsers stay hidden, and the loading image fills the form
        /// and is added to Controls first, so it lies above the group boxes while shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.wb_printtype = new System.Windows.Forms.WebBrowser();
            this.btn_update = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.wb_printlist = new System.Windows.Forms.WebBrowser();
            this.btn_add = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.wb_printdel = new System.Windows.Forms.WebBrowser();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.wb_printdel);
            this.groupBox1.Controls.Add(this.wb_printtype);
            this.groupBox1.Location = new System.Drawing.Point(398, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(409, 310);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Configured printer";
            // 
            // wb_printtype
            // 
            this.wb_printtype.Location = new System.Drawing.Point(3, 284);
            this.wb_printtype.MinimumSize = new System.Drawing.Size(20, 20);
            this.wb_printtype.Name = "wb_printtype";
            this.wb_printtype.Size = new System.Drawing.Size(405, 20);
            this.wb_printtype.TabIndex = 4;
            this.wb_printtype.Visible = false;
            // 
            // btn_update
            // 
            this.btn_update.Location = new System.Drawing.Point(398, 325);
            this.btn_update.Name = "btn_update";
            this.btn_update.Size = new System.Drawing.Size(409, 37);
            this.btn_update.TabIndex = 2;
            this.btn_update.Text = "Modify the configured  printer";
            this.btn_update.UseVisualStyleBackColor = true;
            this.btn_update.Click += new System.EventHandler(this.btn_update_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.wb_printlist);
            this.groupBox2.Location = new System.Drawing.Point(12, 6);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(380, 310);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "The printer is not configured";
            // 
            // wb_printlist
            // 
            this.wb_printlist.Location = new System.Drawing.Point(3, 284);
            this.wb_printlist.MinimumSize = new System.Drawing.Size(20, 20);
            this.wb_printlist.Name = "wb_printlist";
            this.wb_printlist.Size = new System.Drawing.Size(371, 20);
            this.wb_printlist.TabIndex = 5;
            this.wb_printlist.Visible = false;
            // 
            // btn_add
            // 
            this.btn_add.Location = new System.Drawing.Point(12, 325);
            this.btn_add.Name = "btn_add";
            this.btn_add.Size = new System.Drawing.Size(380, 37);
            this.btn_add.TabIndex = 4;
            this.btn_add.Text = "Modify the unconfigured printer";
            this.btn_add.UseVisualStyleBackColor = true;
            this.btn_add.Click += new System.EventHandler(this.btn_add_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Image = global::AlviDor.Properties.Resources.loading;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(819, 362);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 110;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // wb_printdel
            // 
            this.wb_printdel.Location = new System.Drawing.Point(0, 258);
            this.wb_printdel.MinimumSize = new System.Drawing.Size(20, 20);
            this.wb_printdel.Name = "wb_printdel";
            this.wb_printdel.Size = new System.Drawing.Size(405, 20);
            this.wb_printdel.TabIndex = 5;
            this.wb_printdel.Visible = false;
            // 
            // PrintBinding
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(819, 362);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.btn_add);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.btn_update);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "PrintBinding";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Printer Configuration";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PrintBinding_FormClosing);
            this.Load += new System.EventHandler(this.PrintBinding_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

    }
}
