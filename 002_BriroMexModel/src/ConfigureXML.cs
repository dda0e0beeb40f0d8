/*
 * Holds lists of FTP and HTTP server connection settings as nested types whose members are plain
 * string properties over private fields, with no logic or validation. Both lists start null and
 * stay null until a caller assigns them, so readers of Configures or HttpConfigures must handle
 * null. Each entry has its own GUID string, and nothing here checks that GUIDs are present or
 * unique. All types are public with implicit parameterless constructors, so a serializer can
 * create and fill them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriroMexModel
{
    [Serializable]
    public class ConfigureXML
    {

        /// <summary>
        /// Null until the setter runs; the setter keeps the caller's list reference, so later
        /// changes to that list show up here.
        /// </summary>
        List<Configure> _configures;
        /// <summary>
        /// FTP服务器列表
        /// </summary>
        public List<Configure> Configures
        {
            get { return _configures; }
            set { _configures = value; }
        }

        /// <summary>
        /// Same rule as the FTP list: null until assigned, and the assigned reference is shared
        /// with the caller.
        /// </summary>
        List<HttpConfigure> _httpConfigures;

        /// <summary>
        /// HTTP服务器列表
        /// </summary>
        public List<HttpConfigure> HttpConfigures
        {
            get { return _httpConfigures; }
            set { _httpConfigures = value; }
        }

        /// <summary>
        /// FTP服务器
        /// </summary>
        public class Configure
        {

            /// <summary>
            /// No format is enforced; any string, including null or empty, is accepted as the
            /// identifier.
            /// </summary>
            private string _GUID;
            /// <summary>
            /// GUID
            /// </summary>
            public string GUID
            {
                get { return _GUID; }
                set { _GUID = value; }
            }

            private string _FtpURL;

            /// <summary>
            /// FTP服务器地址
            /// </summary>
            public string FtpURL
            {
                get { return _FtpURL; }
                set { _FtpURL = value; }
            }
            private string _FtpUserName;

            /// <summary>
            /// 用户名
            /// </summary>
            public string FtpUserName
            {
                get { return _FtpUserName; }
                set { _FtpUserName = value; }
            }
            private string _FtpPassWord;

            /// <summary>
            /// 密码
            /// </summary>
            public string FtpPassWord
            {
                get { return _FtpPassWord; }
                set { _FtpPassWord = value; }
            }
            /// <summary>
            /// Packet size is held as text, so a value such as 4096 is stored as the string "4096"
            /// and nothing here parses it or checks that it is positive.
            /// </summary>
            private string _FtpByteLength;

            /// <summary>
            /// 每包大小
            /// </summary>
            public string FtpByteLength
            {
                get { return _FtpByteLength; }
                set { _FtpByteLength = value; }
            }
            /// <summary>
            /// Port is also text; "21" or a non-numeric value is stored unchanged.
            /// </summary>
            private string _FtpPort;

            /// <summary>
            /// 端口
            /// </summary>
            public string FtpPort
            {
                get { return _FtpPort; }
                set { _FtpPort = value; }
            }
            /// <summary>
            /// Free text with no fixed set of accepted values in this class.
            /// </summary>
            private string _FtpMode;

            /// <summary>
            /// 连接模式
            /// </summary>
            public string FtpMode
            {
                get { return _FtpMode; }
                set { _FtpMode = value; }
            }
            private string _FtpPath;

            /// <summary>
            /// 文件夹
            /// </summary>
            public string FtpPath
            {
                get { return _FtpPath; }
                set { _FtpPath = value; }
            }
        }
        /// <summary>
        /// HTTP服务器
        /// </summary>
        public class HttpConfigure {

            /// <summary>
            /// This GUID is separate from the one in Configure, and the two lists are independent,
            /// so the same GUID could appear in both.
            /// </summary>
            private string _GUID;
            /// <summary>
            /// GUID
            /// </summary>
            public string GUID
            {
                get { return _GUID; }
                set { _GUID = value; }
            }

            private string _HttpURL;
            /// <summary>
            /// 服务器地址
            /// </summary>
            public string HttpURL
            {
                get { return _HttpURL; }
                set { _HttpURL = value; }
            }
            private string _HttpUserName;
            /// <summary>
            /// 用户名
            /// </summary>
            public string HttpUserName
            {
                get { return _HttpUserName; }
                set { _HttpUserName = value; }
            }
            private string _HttpPassWord;
            /// <summary>
            /// 密码
            /// </summary>
            public string HttpPassWord
            {
                get { return _HttpPassWord; }
                set { _HttpPassWord = value; }
            }
        }

    }
}
