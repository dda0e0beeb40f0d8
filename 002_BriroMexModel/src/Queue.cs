/*
 * Describes one queued file upload as four string properties, an identifier, file name, order
 * number and picture path, with no logic tying them together.
 */
using System;
using System.Collections.Generic;

namespace BriroMexModel
{
    /// <summary>
    /// 文件上传队列
    /// </summary>
    [Serializable]
    public class Queue
    {
        /// <summary>
        /// All four values default to null and accept any string, so a missing order number or path
        /// is not detected here.
        /// </summary>
        private string _GUID;
        public string GUID
        {
            get { return _GUID; }
            set { _GUID = value; }
        }
        private string _FileName;
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }
        private string _OrderNumber;
        public string OrderNumber
        {
            get { return _OrderNumber; }
            set { _OrderNumber = value; }
        }
        private string _PicturePath;
        public string PicturePath
        {
            get { return _PicturePath; }
            set { _PicturePath = value; }
        }
    }
}
