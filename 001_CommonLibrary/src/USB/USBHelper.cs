/*
 * Finds HID devices whose report descriptor declares the scale usage page, and reads their weight
 * reports. GetEquipment fills deviceItems. Connect opens the device chosen by its path and starts
 * a background thread that loops on blocking reads, decodes each report with Decode and raises
 * ProgressChanged for usable readings. Errors while connecting or reading reach
 * ProgressErrorChanged as messages. Close clears the shared stream field, which ends the read loop
 * and stops that read's exception from being reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using HidSharp;

namespace CommonLibrary.USB
{
    /// <summary>
    /// USB(HID)电子秤：列出设备，连接后读取重量报告
    /// </summary>
    public class USBHelper
    {
        /// <summary>
        /// HID 用途页：秤
        /// </summary>
        private const int ScaleUsagePage = 0x8D;

        /// <summary>
        /// 重量单位代码(HID POS 秤报告)
        /// </summary>
        private static readonly string[] Units = { "", "MG", "G", "KG", "CT", "TAEL", "GR", "DWT", "T", "TON", "OZT", "OZ", "LB" };

        /// <summary>
        /// mUSBAddress holds the device path that Connect looks up.
        /// </summary>
        public List<DeviceItem> deviceItems = new List<DeviceItem>();

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public event EventHandler<ProgressChangedErrorEventArgs> ProgressErrorChanged;

        private HidStream stream;

        private Thread reader;

        /// <summary>
        /// 获取连接的 USB 秤，名称带 "USB"
        /// </summary>
        public void GetEquipment()
        {
            deviceItems.Clear();
            foreach (HidDevice device in DeviceList.Local.GetHidDevices())
            {
                try
                {
                    // Each usage value carries its usage page in the upper 16 bits, so shifting
                    // right by 16 compares the page alone.
                    if (device.GetReportDescriptor().DeviceItems.Any(d => d.Usages.GetAllValues().Any(u => (u >> 16) == ScaleUsagePage)))
                    {
                        deviceItems.Add(new DeviceItem { mUSBName = "USB " + device.GetProductName(), mUSBAddress = device.DevicePath });
                    }
                }
                catch (Exception)
                {
                    // 无法读取描述的设备不是可用的秤
                }
            }
        }

        /// <summary>
        /// 连接设备，在后台读取重量
        /// </summary>
        public void Connect(string address)
        {
            try
            {
                // First throws InvalidOperationException when no device has this path; the catch
                // below reports it as an error event.
                HidDevice device = DeviceList.Local.GetHidDevices().First(d => d.DevicePath == address);
                stream = device.Open();
                // An infinite timeout makes Read block until a report arrives or the stream is
                // closed.
                stream.ReadTimeout = Timeout.Infinite;
                int length = device.GetMaxInputReportLength();
                // A background thread does not keep the process alive. Events are raised on this
                // thread, not on the UI thread.
                reader = new Thread(() => Read(length)) { IsBackground = true };
                reader.Start();
            }
            catch (Exception ex)
            {
                OnError(ex);
            }
        }

        private void Read(int length)
        {
            try
            {
                byte[] report = new byte[length];
                // Close sets stream to null, which ends the loop once the current read returns.
                while (stream != null)
                {
                    int count = stream.Read(report, 0, report.Length);
                    // Only the bytes actually read are decoded, so a short report fails Decode's
                    // length check.
                    ProgressChangedEventArgs e = Decode(report.Take(count).ToArray());
                    if (e != null && ProgressChanged != null)
                    {
                        ProgressChanged(this, e);
                    }
                }
            }
            catch (Exception ex)
            {
                // A null stream means Close caused the failure, so no error is reported.
                if (stream != null)
                    OnError(ex);
            }
        }

        private void OnError(Exception ex)
        {
            if (ProgressErrorChanged != null)
            {
                ProgressErrorChanged(this, new ProgressChangedErrorEventArgs { error = ex.Message });
            }
        }

        /// <summary>
        /// 解析秤的数据报告：报告号、状态、单位、指数(有符号)、重量(低位在前)；
        /// 不是稳定或零位的重量返回 null
        /// </summary>
        public static ProgressChangedEventArgs Decode(byte[] report)
        {
            // Byte 0, the report number, is not checked.
            if (report.Length < 6)
                return null;
            int status = report[1];
            int unit = report[2];
            // The exponent byte is signed: 0xFE becomes -2.
            int exponent = (sbyte)report[3];
            // The weight is little-endian: bytes 0x10, 0x27 give 10000.
            int raw = report[4] | (report[5] << 8);
            // Status 2 is reported as weight 0. Any status other than 2 or 4 is dropped.
            if (status == 2)
                raw = 0;
            else if (status != 4)
                return null;
            // Example: raw 10000 with exponent -2 gives 100, formatted "F2" as "100.00". An
            // exponent of 0 or more formats with no decimals.
            decimal weight = raw * (decimal)Math.Pow(10, exponent);
            return new ProgressChangedEventArgs
            {
                weight = weight.ToString(exponent < 0 ? "F" + (-exponent) : "F0", System.Globalization.CultureInfo.InvariantCulture),
                company = unit < Units.Length ? Units[unit] : ""
            };
        }

        public void Close()
        {
            // Copied to a local and nulled before Close, so the reader thread sees null when its
            // blocked Read fails.
            HidStream s = stream;
            stream = null;
            if (s != null)
                s.Close();
        }

        public class DeviceItem
        {
            public string mUSBName { get; set; }
            public string mUSBAddress { get; set; }
        }

        public class ProgressChangedEventArgs : EventArgs
        {
            /// <summary>
            /// 重量
            /// </summary>
            public string weight { get; set; }
            /// <summary>
            /// 单位
            /// </summary>
            public string company { get; set; }
        }

        public class ProgressChangedErrorEventArgs : EventArgs
        {
            public string error { get; set; }
        }
    }
}
