/*
 * Hosts a web page in a WebBrowser and exposes this form to the page's script, so page code can
 * call the public methods here, and the form calls back into page functions through SetText and
 * InvokeScript. On load it resolves working folders under Program.FileLocation, loads the upload
 * configuration, injects helper functions into each completed page and connects the scale named in
 * Program.com, which is either a USB device or a serial port polled by timer1. Photos from the
 * webcam, scanner or camera are recorded as JSON queue files in the PictureQueue folder. timer2
 * drains that folder on a background thread, posting each picture to the URL configured for its
 * GUID. Print requests download a PDF and send it to the shell print verb on worker threads that
 * take turns on printLock; each one restores the saved default printer and unlocks the page
 * afterwards.
 */
using CommonLibrary.IO;
using CommonLibrary.PrinterAPI;
using CommonLibrary.USB;
using CommonLibrary.Validate;
using CommonLibrary.Win;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BriroMexModel;
using System.IO.Ports;
using CommonLibrary.Log;
using CommonLibrary.Xml;
using CommonLibrary.DEncrypt;
using System.Diagnostics;
using System.Net;
using System.Web;
using System.Drawing.Printing;
using CommonLibrary.Common;
using System.ComponentModel;
using System.Drawing;

namespace AlviDor
{
    /// <summary>
    /// 让系统和网页进行交互
    /// </summary>
    [ComVisibleAttribute(true)]
    public partial class TMain : Form
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public TMain()
        {
            InitializeComponent();
            // Turns off the cross-thread check so the weighing and upload worker threads can
            // update labels and call startorstop directly; calls into the page still go through
            // SetText, which marshals with Invoke.
            CheckForIllegalCrossThreadCalls = false;
        }

        #region 变量

        /// <summary>
        /// Serial port for a non-USB scale; configured and opened in bangdingscale and closed by
        /// startorstop(1) or lbl_start_Click.
        /// </summary>
        SerialPort Sp = new SerialPort();
        /// <summary>
        /// Photo record being built: created by GetImagePath, completed and written to disk by
        /// SetOrderNumber, and reused for its GUID by the retake button.
        /// </summary>
        private BriroMexModel.Queue Queue;
        /// <summary>
        /// These four paths are set in TMain_Load: the upload configuration file, the folder for
        /// captured pictures, the queue folder of pending uploads and the scratch folder for
        /// downloaded PDFs.
        /// </summary>
        private string PictureXmlPath;
        private string ThePicture;
        private string PictureQueue;
        private string FilePathPDF;
        /// <summary>
        /// Static and shared; maps page GUIDs to upload targets, and is replaced by CreateFilePath
        /// from the XML file.
        /// </summary>
        public static ConfigureXML configureXML = new ConfigureXML();
        /// <summary>
        /// Scanner window opened by SetScannerGuid; kept so the three-argument overload can close a
        /// still-open one before opening another.
        /// </summary>
        private ScannerForm sf;

        /// <summary>
        /// 判断Com是否锁住
        /// </summary>
        private bool IsLock = false;

        /// <summary>
        /// 上传图片的配置文件名称
        /// </summary>
        private string UploadPICName = "Configure.xml";

        /// <summary>
        /// Same role as IsLock for the upload worker: set by timer2_Tick before the thread starts
        /// and cleared in UploadPICThread's finally, so a pass that outlasts the 2000 ms tick is
        /// not started twice.
        /// </summary>
        private bool IsUploadPICLock = false;

        /// <summary>
        /// Reports readings through ProgressChanged and failures through ProgressErrorChanged, both
        /// wired in TMain_Load.
        /// </summary>
        USBHelper usb = new USBHelper();

        LogHelper log = new LogHelper();

        /// <summary>
        /// Default printer to restore after a print job; saved by PrintSetDefault or by
        /// ThePrintOperation before switching, and written back in ThePrintOperation's finally.
        /// </summary>
        private string defaultPrinter = "";

        /// <summary>
        /// Serialises ThePrintOperation across its worker threads.
        /// </summary>
        private readonly object printLock = new object();
        #endregion 变量

        #region 事件

        /// <summary>
        /// 打开当前页面时执行事件
        /// </summary>
        private void TMain_Load(object sender, EventArgs e)
        {

            // Handlers are attached before bangdingcom runs, so a USB scale connected during load
            // already reports to the page.
            usb.ProgressChanged += new EventHandler<USBHelper.ProgressChangedEventArgs>(usb_ProgressChanged);

            usb.ProgressErrorChanged += new EventHandler<USBHelper.ProgressChangedErrorEventArgs>(usb_ProgressErrorChanged);

            //获取上传文件的路径
            PictureXmlPath = Path.Combine(Program.FileLocation, UploadPICName);
            // Plain concatenation, unlike Path.Combine above, so Program.FileLocation is expected
            // to end with a directory separator.
            ThePicture = Program.FileLocation + "ThePicture";
            PictureQueue = Program.FileLocation + "PictureQueue";
            FilePathPDF = Program.FileLocation + "PDF";
            // Must follow the path assignments: it reads the configuration from PictureXmlPath and
            // creates or empties the folders.
            CreateFilePath();
            // timer1 only gets its polling period here; it is enabled later, once a serial scale
            // opens.
            timer1.Interval = Program.interval;
            //设置url
            webBrowser1.Url = new Uri(Program.wsuri);
            //在对象级别将Automation对象公开，而不是作为显示该对象的ActiveX控件的Windows窗体托管的一部分。
            webBrowser1.ObjectForScripting = this;
            //绑定版本
            bangdingdata();
            //绑定接口
            bangdingcom();
        }

        /// <summary>
        /// A USB failure drops the UI back to the stopped state, closing the device, before the
        /// message is shown.
        /// </summary>
        void usb_ProgressErrorChanged(object sender, USBHelper.ProgressChangedErrorEventArgs e)
        {
            startorstop(1);
            MessageBox.Show("Be careful:" + e.error, "Tips");
        }

        void usb_ProgressChanged(object sender, USBHelper.ProgressChangedEventArgs e)
        {
            // Forwards the USB reading to the page's AddWeight as the two values joined by a
            // space, e.g. 1.5 and kg give '1.5 kg'.
            SetText(webBrowser1, e.weight + " " + e.company, "AddWeight");
        }

        /// <summary>
        /// 绑定电子秤COM
        /// </summary>
        private void bangdingscale()
        {
            // Any configured name containing USB is treated as a USB device listed by bangdingcom;
            // First throws if no device has exactly that name.
            if (Program.com.Contains("USB"))
            {
                usb.Connect(usb.deviceItems.Where(s => s.mUSBName == Program.com).First().mUSBAddress);
            }
            else
            {
                //设置串口属性
                Sp.PortName = Program.com;//需要配置的串口
                // Fixed line settings: 9600 baud, odd parity, two stop bits and seven data bits.
                Sp.BaudRate = 9600;
                Sp.Parity = Parity.Odd;
                Sp.StopBits = StopBits.Two;
                // ReceivedBytesThreshold stays at its default, 1 (Mono does not implement setting it).
                Sp.DataBits = 7;
                // Readings are not taken from this event; ATCommand polls the port on timer1
                // ticks.
                Sp.DataReceived += new SerialDataReceivedEventHandler(Sp_DataReceived); //绑定事件
                try
                {
                    Sp.Open();
                    // Polling starts only after a successful open; a failure leaves timer1 off and
                    // the UI in the stopped state.
                    timer1.Enabled = true;
                    startorstop(0);
                }
                catch (Exception err)
                {
                    startorstop(1);
                    log.createLog(err);
                }
            }

        }

        /// <summary>
        /// 事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Sp_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {

        }

        /// <summary>
        /// 绑定版本
        /// </summary>
        private void bangdingdata()
        {
            // Only the first line of Config.ini is used; an empty file would make ss[0] throw
            // during load.
            string[] ss = FileHelper.ReadAllLines(Path.Combine(Program.FileLocation, "Config.ini"), Encoding.UTF8);
            string version = ss[0].Trim();
            lbl_version.Text = version;
        }

        /// <summary>
        /// 绑定COM 的按钮
        /// </summary>
        private void bangdingcom()
        {

            // Candidates are the serial port names followed by the names of USB devices found by
            // GetEquipment.
            List<string> lstPortname = SerialPort.GetPortNames().ToList<string>();
            sbtn_com.DropDownItems.Clear();
            //获取USB
            usb.GetEquipment();
            if (usb.deviceItems.Count > 0)
            {
                for (int i = 0; i < usb.deviceItems.Count; i++)
                {
                    lstPortname.Add(usb.deviceItems[i].mUSBName);
                }
            }
            foreach (string s in lstPortname)
            {
                // Picking an entry only changes the button text; the choice takes effect when
                // lbl_start_Click saves and connects it.
                sbtn_com.DropDownItems.Add(s, null, SetCOMtext);
            }

            // Auto-connects only when the saved interface is still present; otherwise state 1
            // offers the list, or state 2 offers a refresh when nothing is found.
            if (lstPortname.Where(s => s == Program.com).Count() > 0)
            {
                sbtn_com.Text = Program.com;
                this.bangdingscale();
            }
            else
            {
                if (lstPortname.Count > 0)
                {
                    sbtn_com.Text = "Please select the interface";
                    startorstop(1);
                }
                else
                {
                    sbtn_com.Text = "There is no available interface";
                    startorstop(2);
                }
            }
        }

        private void SetCOMtext(object sender, EventArgs e)
        {
            ToolStripMenuItem s = sender as ToolStripMenuItem;
            if (s != null)
            {
                sbtn_com.Text = s.Text;
            }
        }

        private delegate void SetQueueCallback(WebBrowser wb, string text, string methodName);

        /// <summary>
        /// 多线程添加数据
        /// </summary>
        /// <param name="wb">当前窗体</param>
        /// <param name="text">添加内容</param>
        public void SetText(WebBrowser wb, string text, string methodName)
        {
            // Page scripts must run on the UI thread, so calls from worker threads are re-posted
            // through Invoke with the same arguments, and the caller waits for them.
            if (wb.InvokeRequired)
            {
                SetQueueCallback d = new SetQueueCallback(SetText);
                wb.Invoke(d, new object[] { wb, text, methodName });
            }
            else
            {
                // Targets the innermost frame document, so the named function must exist there, as
                // AddJavaScript arranges for AddWeight, SetGoods and SetUnLock.
                HtmlDocument wbDoc = GetHtmlDocument(wb);
                wbDoc.InvokeScript(methodName, new Object[] { text });
            }
        }

        private delegate void ATCommand3Delegate();
        private void ATCommand3Thread()
        {
            // IsLock is set here and only cleared at the end of ATCommand, so at most one weighing
            // query runs at a time and ticks arriving meanwhile are skipped.
            if (!this.IsLock)
            {
                this.IsLock = true;
                ATCommand3Delegate del = new ATCommand3Delegate(ATCommand3);
                Thread demo = new Thread(new ThreadStart(del));
                demo.Start();
            }
        }

        /// <summary>
        /// The catch covers only starting the thread; errors inside the query are handled in
        /// ATCommand.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                ATCommand3Thread();
            }
            catch (Exception err)
            {
                startorstop(1);
                log.createLog(err);
                MessageBox.Show("Be careful:" + err.Message, "Tips");
            }
        }

        private void ATCommand3()
        {
            string s = "";
            s = ATCommand("\r\n", "OK");
        }

        /// <summary>
        /// 查询电子秤的重量
        /// </summary>
        /// <param name="ATCmd"></param>
        /// <param name="StCmd"></param>
        /// <returns></returns>
        private string ATCommand(string ATCmd, string StCmd)
        {
            string result = "";
            try
            {
                // '\r\n' already ends with a line break, so nothing is appended; any other command
                // without CR or Ctrl-Z gets a CR.
                if (!ATCmd.EndsWith("\x1a") && !ATCmd.EndsWith("\r") && !ATCmd.EndsWith("\r\n"))
                    ATCmd += "\r";
                // WriteLine also appends the port's NewLine sequence after the command.
                Sp.WriteLine(ATCmd);
                // The reply is not awaited: only bytes already buffered are read. Fewer than 18
                // stay in the buffer and are read together with newer data on a later tick.
                int count = Sp.BytesToRead;
                if (count == 18 || count > 18)
                {
                    byte[] readBuffer = new byte[count];
                    Sp.Read(readBuffer, 0, count);
                    string TextMessage = Encoding.ASCII.GetString(readBuffer);
                    // Uppercase GR and lowercase gr messages are handled alike, except that for gr
                    // only the text before GR is sent.
                    if (TextMessage.Contains("GR"))
                    {
                        string relust = "";
                        if (TextMessage.ToUpper().Contains("LB"))
                        {
                            // For GR messages the checked number is the text before LB, or before
                            // KG when no LB appears, but the whole uppercased message is sent to
                            // AddWeight.
                            relust = TextMessage.ToUpper().Split(new string[] { "LB" }, StringSplitOptions.None)[0].Trim();
                            if (ValidateHelper.IsDecimalSign(relust))
                            {
                                SetText(webBrowser1, TextMessage.ToUpper(), "AddWeight");
                            }
                        }
                        else
                        {
                            // Without LB the split falls back to KG; a message with neither unit
                            // keeps the whole text, which then has to pass IsDecimalSign itself.
                            relust = TextMessage.ToUpper().Split(new string[] { "KG" }, StringSplitOptions.None)[0].Trim();
                            if (ValidateHelper.IsDecimalSign(relust))
                            {
                                SetText(webBrowser1, TextMessage.ToUpper(), "AddWeight");
                            }
                        }
                    }
                    else if (TextMessage.Contains("gr"))
                    {
                        string relust = "";
                        if (TextMessage.ToUpper().Contains("LB"))
                        {
                            // Example: '  1.25 lb gr' contains gr; splitting at LB gives '1.25'.
                            // If that passes IsDecimalSign, the page receives '  1.25 LB ', the
                            // uppercased text before GR.
                            relust = TextMessage.ToUpper().Split(new string[] { "LB" }, StringSplitOptions.None)[0].Trim();
                            if (ValidateHelper.IsDecimalSign(relust))
                            {
                                SetText(webBrowser1, TextMessage.ToUpper().Split(new string[] { "GR" }, StringSplitOptions.None)[0], "AddWeight");
                            }
                        }
                        else
                        {
                            relust = TextMessage.ToUpper().Split(new string[] { "KG" }, StringSplitOptions.None)[0].Trim();
                            if (ValidateHelper.IsDecimalSign(relust))
                            {
                                SetText(webBrowser1, TextMessage.ToUpper().Split(new string[] { "GR" }, StringSplitOptions.None)[0], "AddWeight");
                            }
                        }
                    }
                    else
                    {

                    }
                }
            }
            catch (Exception E)
            {
                // Any port error stops the scale, closing the port and disabling timer1, so
                // polling resumes only after the user restarts it.
                startorstop(1);
                log.createLog(E);
                MessageBox.Show("Be careful:" + E.Message, "Tips");
            }
            finally
            {
                GCHelper.CG();
                // Releasing the lock here lets the next timer1 tick start a new query, whatever
                // the outcome.
                IsLock = false;
            }
            return result;
        }

        /// <summary>
        /// 当网页显示改变时触发
        /// </summary>
        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Runs on every completed navigation, so the helpers are injected again and the camera
            // and printer checks repeat for each page.
            HtmlDocument document = GetHtmlDocument(webBrowser1);
            AddJavaScript(document);
            IsPrintSetDefault(document);
            IsStartCamera(document);
        }
        #endregion 事件

        #region webbrowser 方法
        /// <summary>
        /// 添加js
        /// </summary>
        /// <param name="document">当前页</param>
        private void AddJavaScript(HtmlDocument document)
        {
            // One script element is reused: its text is set to each helper in turn and it is
            // appended to the body after each change.
            HtmlElement script = document.CreateElement("Script");
            //添加给input赋值的方法，此方法被重量秤调用
            script.SetAttribute("Language", "JavaScript");
            // AddWeight fills the input with id ScaleScanWeight and does nothing on pages without
            // it.
            script.SetAttribute("text", "function AddWeight(weight){ if(document.getElementById(\"ScaleScanWeight\")!=null){document.getElementById(\"ScaleScanWeight\").value=weight;}}");
            document.Body.AppendChild(script);
            //添加给控件设置图片地址的方法 此方法被调用方法
            script.SetAttribute("text", "function SetGoods(id,imagepath){ document.getElementById(id).setAttribute('imagepath', imagepath);}");
            document.Body.AppendChild(script);
            //解除锁的方法
            script.SetAttribute("text", "function SetUnLock(unlock){ $('#barCode').attr('disabled', false);$('#barCode').val('');$('#barCode').focus();$('#loading').hide();}");
            // SetUnLock relies on the page having loaded jQuery ($). It re-enables, clears and
            // focuses the barCode input and hides the loading element.
            document.Body.AppendChild(script);
        }

        /// <summary>
        /// 找着标签，判断默认打印机是否选中，并添加MAC地址
        /// </summary>
        /// <param name="document"></param>
        private void IsPrintSetDefault(HtmlDocument document)
        {
            HtmlElementCollection lstHE = document.GetElementsByTagName("input");
            foreach (HtmlElement he in lstHE)
            {
                // SetMac is called once for each input whose id is print, so a page with such an
                // input must define SetMac.
                if (he.Id == "print")
                {
                    //将MAC地址绑定到当前页
                    document.InvokeScript("SetMac", new object[] { ComputerInfo.MacAddress });
                }
            }
        }

        private void IsStartCamera(HtmlDocument document)
        {
            HtmlElementCollection lstHE = document.GetElementsByTagName("input");
            bool isstart = false;
            foreach (HtmlElement he in lstHE)
            {
                // An input whose id equals a configured GUID marks a page that takes photos; the
                // camera is started once, when the panel is first shown.
                if (configureXML.Configures.Where(s => s.GUID == he.Id).Count() > 0)
                {
                    isstart = true;
                    if (!groupBox1.Visible)
                    {
                        this.groupBox1.Visible = true;
                        this.cameraControl1.StartCamera();
                    }
                }
            }
            // Leaving such a page for one without a matching input hides the panel and closes the
            // camera.
            if (!isstart && groupBox1.Visible)
            {
                Complete();
            }
        }

        /// <summary>
        /// 设置默认打印机
        /// </summary>
        /// <param name="printname">打印机名称</param>
        public void PrintSetDefault(string printname)
        {
            // Unknown printer names are ignored and leave defaultPrinter unchanged; otherwise the
            // current default is saved first so ThePrintOperation can restore it.
            if (CommonLibrary.PrinterAPI.Printer.PrinterInList(printname))
            {
                defaultPrinter = CommonLibrary.PrinterAPI.Printer.GetDeaultPrinterName();
                //设置打印机
                CommonLibrary.PrinterAPI.Printer.SetPrinterToDefault(printname);
            }
        }

        /// <summary>
        /// Called from page script; copies the printer names from the untyped ArrayList into
        /// strings.
        /// </summary>
        public List<string> GetListPrintName()
        {
            ArrayList ar = CommonLibrary.PrinterAPI.Printer.GetPrinterList();
            List<string> lstPrintname = new List<string>();
            foreach (var s in ar)
            {
                lstPrintname.Add(s.ToString());
            }
            return lstPrintname;
        }
        #endregion webbrowser 方法

        #region 窗体方法

        /// <summary>
        /// Sets the status bar for 0 (connected), 1 (stopped: disables polling and closes the USB
        /// device or serial port chosen by Program.com) or any other value (no interface, offers
        /// refresh).
        /// </summary>
        private void startorstop(int IsStart)
        {
            /*
              0:开始
              1:重启
              2:没有可用的接口
             * */
            if (IsStart == 0)
            {
                lbl_stop.Text = "[Stop electronic scale]";
                lbl_start.Visible = false;
                sbtn_com.Visible = false;
                lbl_stop.Visible = true;
                lbl_refresh.Visible = false;
                lbl_comtext.Text = "The current connection interface：" + Program.com;
            }
            else if (IsStart == 1)
            {
                timer1.Enabled = false;
                if (Program.com.Contains("USB"))
                {
                    usb.Close();
                }
                else
                {
                    Sp.Close();
                }
                lbl_start.Text = "[Starting electronic scale]";
                lbl_comtext.Text = "The currently available serial：";
                lbl_stop.Visible = false;
                lbl_start.Visible = true;
                try
                {
                    sbtn_com.Visible = true;
                }
                catch (Exception e)
                {

                    log.createLog(e);
                }
                lbl_refresh.Visible = false;
            }
            else
            {
                lbl_comtext.Text = "The current connection interface：";
                lbl_refresh.Text = "[Refresh the interface]";
                lbl_refresh.Visible = true;
                lbl_stop.Visible = false;
                lbl_start.Visible = false;
                sbtn_com.Visible = true;
            }
        }

        /// <summary>
        /// Reconnects with the interface shown on the button: closes the serial port, saves the
        /// name, then binds again.
        /// </summary>
        private void lbl_start_Click(object sender, EventArgs e)
        {
            if (Sp.IsOpen)
            {
                Sp.Close();
            }
            writeportname();
            this.bangdingscale();
        }

        /// <summary>
        /// 修改初始化文件的COM
        /// </summary>
        private void writeportname()
        {
            // Every occurrence of the old name in FormConfig.ini is replaced, so switching COM3 to
            // COM4 rewrites all COM3 text in that file, not only one setting.
            string comname = sbtn_com.Text.Trim();
            string textname = FileHelper.FileToString(Path.Combine(Program.FileLocation, "FormConfig.ini"), Encoding.UTF8).Replace(Program.com, comname);
            Program.com = comname;
            FileHelper.WriteText(Path.Combine(Program.FileLocation, "FormConfig.ini"), textname);
        }

        private void lbl_stop_Click(object sender, EventArgs e)
        {
            startorstop(1);
        }

        private void lbl_refresh_Click(object sender, EventArgs e)
        {
            bangdingcom();
        }

        /// <summary>
        /// 获得正确的html文档
        /// </summary>
        /// <param name="wb"></param>
        private HtmlDocument GetHtmlDocument(WebBrowser wb)
        {
            HtmlDocument wbDoc;
            HtmlDocument document = wb.Document;
            // Descends through the frames named main, mainFrame and activeFrame, stopping at the
            // first level that lacks the next element id, and returns that level's document.
            if (document.GetElementById("main") == null)
            {
                wbDoc = wb.Document;
            }
            else
            {
                HtmlDocument mainFrame = wb.Document.Window.Frames["main"].Document;
                if (mainFrame.GetElementById("mainFrame") == null)
                {
                    wbDoc = wb.Document.Window.Frames["main"].Document;
                }
                else
                {
                    HtmlDocument documentFrame = wb.Document.Window.Frames["main"].Document.Window.Frames["mainFrame"].Document;
                    if (documentFrame.GetElementById("activeFrame") == null)
                    {
                        wbDoc = wb.Document.Window.Frames["main"].Document.Window.Frames["mainFrame"].Document;
                    }
                    else
                    {
                        wbDoc = wb.Document.Window.Frames["main"].Document.Window.Frames["mainFrame"].Document.Window.Frames["activeFrame"].Document;
                    }
                }
            }
            return wbDoc;
        }

        /// <summary>
        /// 获取图片路径
        /// </summary>
        public void GetImagePath(string guid)
        {
            HtmlDocument document = GetHtmlDocument(webBrowser1);
            // Takes a picture into the ThePicture folder and returns its file path.
            string FilePath = cameraControl1.GetImage(ThePicture);
            // FileName is a timestamp down to hundredths of a second. It also names the queue
            // file, and its first eight characters (yyyyMMdd) pick the upload subfolder.
            Queue = new BriroMexModel.Queue()
            {
                FileName = DateTime.Now.ToString("yyyyMMddHHmmssff"),
                GUID = guid,
                PicturePath = FilePath,
                OrderNumber = ""
            };
            // The source image is disposed once the 160×120 thumbnail is built, so the file is not
            // held open while it waits in the queue.
            using (Image image = Image.FromFile(FilePath))
                p_Preview.BackgroundImage = image.GetThumbnailImage(160, 120, null, new IntPtr());
            p_Preview.Tag = FilePath;
            p_Preview.Cursor = Cursors.Hand;
            // Removing before adding keeps exactly one click handler on the panel however many
            // photos are taken.
            p_Preview.Click -= new EventHandler(p_Preview_Click);
            p_Preview.Click += new EventHandler(p_Preview_Click);
            // Tells the page which element the picture belongs to via SetGoods(guid, path).
            document.InvokeScript("SetGoods", new object[] { guid, FilePath });
            btn_Photograph.Visible = true;
        }

        private void p_Preview_Click(object sender, EventArgs e)
        {
            // Opens the picture with its associated program through the shell.
            Process.Start((sender as Panel).Tag.ToString());
        }

        /// <summary>
        /// 获取单号
        /// </summary>
        public void SetOrderNumber(string orderNumber)
        {
            // Requires a prior GetImagePath; Queue is null until then and this line would throw.
            Queue.OrderNumber = orderNumber;
            string jsonString = JsonConvert.SerializeObject(Queue);
            // The JSON file in PictureQueue is what UploadPICThread picks up and deletes after a
            // successful upload.
            FileHelper.WriteText(PictureQueue + "\\" + Queue.FileName, jsonString);
            p_Preview.BackgroundImage = null;
            p_Preview.Tag = null;
            p_Preview.Cursor = Cursors.Default;
            p_Preview.Click -= new EventHandler(p_Preview_Click);
            btn_Photograph.Visible = false;
        }

        /// <summary>
        /// 关闭摄像头
        /// </summary>
        public void Complete()
        {
            // IsStartCamera calls this when a page has no camera input, hiding the photo panel and
            // stopping the webcam.
            groupBox1.Visible = false;
            cameraControl1.CloseCamera();
        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        private void CreateFilePath()
        {
            // Loads the GUID-to-upload settings read by IsStartCamera and UploadPICThread; the as
            // cast yields null if the XML does not deserialize to ConfigureXML.
            configureXML = XMLHelper.Deserialize(typeof(ConfigureXML), FileHelper.FileToString(PictureXmlPath, Encoding.UTF8)) as ConfigureXML;
            if (!FileHelper.IsExistDirectory(ThePicture))
            {
                FileHelper.CreateDirectory(ThePicture);
            }
            if (!FileHelper.IsExistDirectory(PictureQueue))
            {
                FileHelper.CreateDirectory(PictureQueue);
            }
            if (!FileHelper.IsExistDirectory(Program.FileLocation + "Log"))
            {
                FileHelper.CreateDirectory(Program.FileLocation + "Log");
            }
            if (!FileHelper.IsExistDirectory(FilePathPDF))
            {
                FileHelper.CreateDirectory(FilePathPDF);
            }
            else
            {
                // The PDF folder is emptied on each start by deleting and recreating it,
                // discarding PDFs from earlier runs.
                FileHelper.DeleteDirectory(FilePathPDF);
                FileHelper.CreateDirectory(FilePathPDF);
            }
        }

        private delegate void UploadPICDelegate();

        private void timer2_Tick(object sender, EventArgs e)
        {
            // Same single-run guard as ATCommand3Thread; timer2 ticks every 2000 ms from startup.
            if (!IsUploadPICLock)
            {
                IsUploadPICLock = true;
                UploadPICDelegate del = new UploadPICDelegate(UploadPICThread);
                Thread demo = new Thread(new ThreadStart(del));
                demo.Start();
            }
        }

        /// <summary>
        /// 上传图片操作
        /// </summary>
        private void UploadPICThread()
        {
            try
            {
                // Each file in PictureQueue is read as a JSON Queue record, such as those written
                // by SetOrderNumber or by other windows handed this folder.
                string[]  files = FileHelper.GetFileNames(PictureQueue); 
                if (files.Length > 0)
                {
                    lbl_upload.Visible = true;
                    for (int i = 0; i < files.Length; i++)
                    {
                        // Shows progress; the third of ten files reads 【3/10】. The label is set
                        // from this worker thread.
                        lbl_upload.Text = "Upload pictures：【" + (i + 1) + "/" + files.Length + "】";
                        BriroMexModel.Queue queue = JsonConvert.DeserializeObject<BriroMexModel.Queue>(FileHelper.FileToString(files[i], Encoding.UTF8));
                        // Records whose GUID has no configuration are skipped and stay in the
                        // queue.
                        if (configureXML.Configures.Where(s => s.GUID == queue.GUID).Count() > 0)
                        {
                            ConfigureXML.Configure configure = configureXML.Configures.Where(s => s.GUID == queue.GUID).First();
                            using (WebClient wcClient = new WebClient()) //远程上传
                            {
                                if (FileHelper.IsExistFile(queue.PicturePath))
                                {
                                    // Posts the picture to the decrypted FtpURL with path
                                    // cs/<FtpPath>/<first eight characters of FileName>, which
                                    // groups uploads by day.
                                    byte[] result = wcClient.UploadFile(DESEncrypt.Decrypt(configure.FtpURL) + "?path=cs/" + configure.FtpPath + "/" + queue.FileName.Substring(0, 8), "post", queue.PicturePath);
                                    // The reply is decoded with the system default encoding and
                                    // parsed as JSON; only status ok counts as success.
                                    UploadPicReturn UploadPicReturnKey = JsonConvert.DeserializeObject<UploadPicReturn>(System.Text.Encoding.Default.GetString(result));
                                    if (UploadPicReturnKey.status == "ok")
                                    {
                                        // The record and the picture are removed only on success;
                                        // any other status leaves both for the next pass.
                                        FileHelper.DeleteFile(files[i]);
                                        FileHelper.DeleteFile(queue.PicturePath);
                                    }
                                }
                                else
                                {
                                    // A record whose picture is gone is dropped and logged instead
                                    // of retried.
                                    FileHelper.DeleteFile(files[i]);
                                    log.createLog(files[i] + "：" + queue.PicturePath + "：不存在");
                                }
                            }
                        }
                        else
                        {
                        }
                    }
                    lbl_upload.Text = "Upload【" + files.Length + "】The photo finish";
                }
            }
            catch (Exception e)
            {
                // One exception ends the whole pass; the remaining files wait for the next tick.
                lbl_upload.Text = "Error uploading pictures";
                log.createLog(e);
            }
            finally
            {
                GCHelper.CG();
                IsUploadPICLock = false;
            }
        }

        /// <summary>
        /// 清除剪贴板中内容
        /// </summary>
        public void clearClipboardClear()
        {
            // Called from page script on the UI thread; Clipboard access needs an STA thread such
            // as this one.
            Clipboard.Clear();
        }

        private void btn_printset_Click(object sender, EventArgs e)
        {
            // Opens the printer binding dialog modally; any result other than OK is reported as a
            // likely login or system problem.
            PrintBinding pb = new PrintBinding();
            pb.ShowDialog();
            if (pb.DialogResult == DialogResult.OK)
            {
            }
            else
            {
                MessageBox.Show("Be careful:Please check if the logged in, abnormal or system", "Tips");
            }
        }

        /// <summary>
        /// 不进行绘图打印
        /// </summary>
        /// <param name="url"></param>
        /// <param name="htmlWidth"></param>
        /// <param name="printCross"></param>
        /// <param name="printSize"></param>
        /// <param name="printPage"></param>
        /// <param name="margins"></param>
        public void SetPrint(string url, string htmlWidth, string printCross, string printSize, string printPage, string margins)
        {
            // Packs the job as True|url|htmlWidth|printCross|printSize|margins. ThePrintOperation
            // splits on '|' and reads fields by position, so the values are expected to contain no
            // '|'.
            string relust = string.Format("{0}|{1}|{2}|{3}|{4}|{5}", true, url, htmlWidth, printCross, printSize, margins);
            // Starts one thread per copy; printPage must parse as an integer, and the threads
            // print one copy each, in turn, under printLock.
            for (int i = 0; i < Convert.ToInt32(printPage); i++)
            {
                Thread t = new Thread(new ParameterizedThreadStart(ThePrintOperation));
                t.Start(relust);
            }
        }

        /// <summary>
        /// 打印PDF
        /// </summary>
        /// <param name="url"></param>
        /// <param name="printPage"></param>
        public void SetPrintPDF(string url, string printPage)
        {
            // False with only a URL: the PDF is downloaded as is and printed on the current
            // default printer.
            string relust = string.Format("{0}|{1}", false, url);
            for (int i = 0; i < Convert.ToInt32(printPage); i++)
            {
                Thread t = new Thread(new ParameterizedThreadStart(ThePrintOperation));
                t.Start(relust);
            }
        }
        public void AutoPrintPDF(string url, string printPage, string printName)
        {

            // The third field names a printer, which ThePrintOperation makes the default for this
            // copy.
            string relust = string.Format("{0}|{1}|{2}", false, url, printName);
            for (int i = 0; i < Convert.ToInt32(printPage); i++)
            {
                Thread t = new Thread(new ParameterizedThreadStart(ThePrintOperation));
                t.Start(relust);
            }
        }
        /// <summary>
        /// 自动打印
        /// </summary>
        /// <param name="url">路径</param>
        /// <param name="pintName">打印机名称</param>
        /// <param name="printCross">是否横打</param>
        /// <param name="printPage">打印页数</param>
        public void AutoPrint(string url, string pintName, string printCross, string printPage, string margins, int rotate, int direction)
        {
            try
            {
                // Unlike the PDF paths, this prints synchronously on the caller's thread, calling
                // StartPrinting once per copy on the same helper.
                PrintHtmlHelper printHtmlHelper = new PrintHtmlHelper(url, pintName, margins, rotate, direction);
                //开始打印
                printHtmlHelper.Printing += new EventHandler<PrintHtmlHelper.PrintingEventArgs>(printHtmlHelper_Printing);

                for (int i = 0; i < Convert.ToInt32(printPage); i++)
                {
                    printHtmlHelper.StartPrinting();
                }
            }
            catch (Exception e)
            {
                log.createLog(e);
                MessageBox.Show("Be careful:" + e.Message, "Tips");
            }
            finally
            {
                GCHelper.CG();
            }
        }

        void printHtmlHelper_Printing(object sender, PrintHtmlHelper.PrintingEventArgs e)
        {

        }

        private void ThePrintOperation(object obj)
        {
            // One copy at a time: each one switches and restores the default printer and ends the
            // PDF reader's processes.
            lock (printLock)
            {
                try
                {
                    // Fields by position: [0] is True for an HTML page to render or False for a
                    // ready PDF, [1] is the URL, and the rest are either width, cross, size and
                    // margins or an optional printer name.
                    string[] url = obj.ToString().Split('|');
                    // Timestamp plus a 32-character uppercase GUID keeps names unique when copies
                    // run back to back.
                    string filename = DateTime.Now.ToString("yyyyMMddHHmmssff") + GetGuid() + ".pdf";
                    using (WebClient wclient = new WebClient())
                    {
                        string printUrl = url[1];
                        if (Convert.ToBoolean(url[0]))
                        {
                            Uri s = new Uri(url[1]);
                            // The PDF service is reached on the page's own host and port; a page
                            // on port 80 uses the root path, and any other port adds /BriroMex.
                            string vitrulDir = (s.Port == 80) ? "" : "/BriroMex";
                            // Ampersands in the page URL become '*' before URL-encoding, so a
                            // query like a=1&b=2 travels as a=1*b=2 inside the pageurl parameter.
                            printUrl = "http://" + s.Authority.ToString() + vitrulDir + "/station/createpdf/downloadpdf/init.do?printtype=6&htmlWidth="
                                + url[2] + "&printnumber=&printcross=" + url[3] + "&printpage=1&margin=" + url[5] + "&printsize=" + url[4] + "&pageurl="
                                + HttpUtility.UrlEncode(url[1].Replace("&", "*"), Encoding.UTF8);
                        }
                        wclient.DownloadFile(printUrl, Path.Combine(FilePathPDF, filename));
                        // Only AutoPrintPDF supplies a third field for a PDF job, so only it
                        // switches the default printer, saving the old one first.
                        if (!Convert.ToBoolean(url[0]) && url.Length > 2)
                        {
                            defaultPrinter = CommonLibrary.PrinterAPI.Printer.GetDeaultPrinterName();
                            CommonLibrary.PrinterAPI.Printer.SetPrinterToDefault(url[2]);
                        }
                    }
                    // Ends running processes whose names contain PDF or ACRORD before launching
                    // the print, so a new reader instance handles this file.
                    PdfKill();
                    Process pdfProcess = new Process();
                    //隐藏DOS窗口
                    pdfProcess.StartInfo.CreateNoWindow = true;
                    //不显示程序窗口
                    pdfProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    pdfProcess.StartInfo.UseShellExecute = true;
                    pdfProcess.StartInfo.FileName = Path.Combine(FilePathPDF, filename);
                    // The print verb hands the file to its associated program; the wait is capped
                    // at 5000 ms, after which the next copy may proceed.
                    pdfProcess.StartInfo.Verb = "print";
                    pdfProcess.Start();
                    pdfProcess.WaitForExit(5000);
                }
                catch (System.ComponentModel.Win32Exception wEx)
                {
                    // 1155 is the Windows no-association error, raised when no program is
                    // registered to print PDFs; the user is then offered a page to download a
                    // reader.
                    if (wEx.NativeErrorCode == 1155)//未找到关联的PDF程序
                    {
                        var result = MessageBox.Show(this, "Be careful:" + wEx.Message + "！To download：https://get.adobe.com/reader/", "Tips",
                                       MessageBoxButtons.YesNo, MessageBoxIcon.Warning
                                   );
                        if (result == DialogResult.Yes)
                        {
                            System.Diagnostics.Process.Start("https://get.adobe.com/reader/");
                        }
                    }
                    else
                    {
                        log.createLog(wEx);
                    }
                }
                catch (Exception e)
                {
                    log.createLog(e);
                }
                finally
                {
                    GCHelper.CG();
                    // The finally restores the saved default printer and calls SetUnLock, so the
                    // page's barcode input is released whether or not printing worked.
                    CommonLibrary.PrinterAPI.Printer.SetPrinterToDefault(defaultPrinter);
                    SetText(webBrowser1, "true", "SetUnLock");
                    CommonLibrary.PrinterAPI.Printer.SetPrinterToDefault(defaultPrinter);
                    SetText(webBrowser1, "true", "SetUnLock");
                }
            }
        }

        private void PdfKill()
        {
            try
            {
                Process[] processes = Process.GetProcesses();

                // Matching is case-insensitive on the process name.
                processes = processes.Where(s => s.ProcessName.ToUpper().Contains("pdf".ToUpper()) || s.ProcessName.ToUpper().Contains("acrord".ToUpper())).ToArray();

                foreach (var p in processes)
                {
                    p.Kill();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Be careful:" + e.Message + ",Please close the PDF file!", "Tips");
            }
        }

        #endregion 窗体方法
        public string GetGuid()
        {
            // Gives 32 uppercase hex digits, the GUID without hyphens.
            return Guid.NewGuid().ToString().Replace("-", "").ToUpper();
        }

        private void btn_Photograph_Click(object sender, EventArgs e)
        {
            // Retakes for the current GUID; GetImagePath replaces Queue, so only the last shot is
            // queued when SetOrderNumber runs.
            GetImagePath(Queue.GUID);
        }

        /// <summary>
        /// 初始化扫描仪权限
        /// </summary>
        /// <param name="scannerGuid"></param>
        public void SetScannerGuid(string scannerGuid, bool isLeaflets, bool isRandomNumber)
        {
            // Closes a scanner window still open from a previous call before replacing it.
            if (sf != null && !sf.IsDisposed)
            {
                sf.Close();
            }
            sf = new ScannerForm(ThePicture, scannerGuid, PictureQueue, isLeaflets, isRandomNumber);
            sf.ProgressChanged += new EventHandler<ScannerForm.ProgressChangedEventArgs>(sf_ProgressChanged);
            sf.Show();
        }

        public void SetScannerGuid(string scannerGuid, bool isLeaflets)
        {
            // Same as above with isRandomNumber true, but without closing an existing window.
            sf = new ScannerForm(ThePicture, scannerGuid, PictureQueue, isLeaflets, true);
            sf.ProgressChanged += new EventHandler<ScannerForm.ProgressChangedEventArgs>(sf_ProgressChanged);
            sf.Show();
        }

        public void SetScannerGuid(string scannerGuid)
        {
            // Both flags default to true; an open window is not closed first.
            sf = new ScannerForm(ThePicture, scannerGuid, PictureQueue, true, true);
            sf.ProgressChanged += new EventHandler<ScannerForm.ProgressChangedEventArgs>(sf_ProgressChanged);
            sf.Show();
        }

        private void sf_ProgressChanged(object sender, ScannerForm.ProgressChangedEventArgs e)
        {
            // Only the file name after the last backslash is passed on, with today's date as
            // yyyyMMdd, to the page's GetImagePath.
            string filename = e.filename.Substring(e.filename.LastIndexOf("\\") + 1);
            HtmlDocument document = GetHtmlDocument(webBrowser1);
            document.InvokeScript("GetImagePath", new object[] { DateTime.Now.ToString("yyyyMMdd"), filename });
            GCHelper.CG();
        }

        #region 单反相机

        /// <summary>
        /// Gives the camera control the track number, picture folder and queue path; the control is
        /// initialised once and then asked to open on every call.
        /// </summary>
        public void CameraStart(string TrackNo, string queuepath)
        {
            gb_camera.Visible = true;
            this.canonCameraControl1.TrackNo = TrackNo;
            this.canonCameraControl1.FilePath = ThePicture;
            this.canonCameraControl1.Queuepath = queuepath;
            if (!this.canonCameraControl1.IsInitialize)
            {
                this.canonCameraControl1.Initialize();
            }
            this.canonCameraControl1.IsOpen();
        }

        public void CameraClose()
        {
            gb_camera.Visible = false;
            this.canonCameraControl1.closeCanonCamera();
        }
        #endregion

        private void button1_Click(object sender, EventArgs e)
        {
            CameraStart("asdasdasdsa", "asdsdads");
        }

        private void button3_Click(object sender, EventArgs e)
        {
            CameraClose();
        }

        private void button4_Click(object sender, EventArgs e)
        {
            // Hides the camera panel without closing the camera, unlike CameraClose.
            gb_camera.Visible = false;
        }

    }
}
