/*
 * Saves a posted file from a FileUpload control under a folder relative to the site root, and
 * checks its extension and size. Upload creates the folder when needed. Without a given name, it
 * names the file from the current time plus the lower-cased extension, adding numeric prefixes
 * until the name is unused. The Validate methods return false when nothing was posted, so they can
 * run before Upload.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using CommonLibrary.Base;

namespace CommonLibrary.Web.Control
{
    /// <summary>
    /// FileUpload帮助方法
    /// </summary>
    public class FileUploadHelper
    {
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="file"></param>
        /// <param name="path"></param>
        /// <returns>图片名称</returns>
        public static string Upload(FileUpload file, string path, string uploadFileName)
        {
            // Returns null instead of a name when nothing was posted, so callers must check the
            // result.
            if (!file.HasFile)
            {
                return null;
            }

            string name = string.Empty;

            // "upload/img" maps to the physical folder of ~/upload/img/ with a trailing separator,
            // so path + name below is a full file path.
            path = HttpContext.Current.Server.MapPath("~/" + path + "/");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // IsNotNullOrEmpty is the extension method from CommonLibrary.Base. A given name is
            // used unchanged, and SaveAs overwrites any file that already has that name.
            if (uploadFileName.IsNotNullOrEmpty())
            {
                name = uploadFileName;
            }
            else
            {
                string date = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                name = date + FileUploadHelper.GetExtension(file);

                // Prefixes stack on the previous name: with T as the 14-digit timestamp, if T.jpg
                // exists the next try is 0_T.jpg, then 1_0_T.jpg. After 1000 tries the last name
                // is used whether or not it exists.
                for (int i = 0; i < 1000; i++)
                {
                    if (!File.Exists(path + name))
                    {
                        break;
                    }

                    name = i + "_" + name;
                }
            }

            file.SaveAs(path + name);

            return name;
        }

        /// <summary>
        /// 验证扩展名
        /// </summary>
        /// <param name="file"></param>
        /// <param name="type">后缀名：.jpg,.png</param>
        /// <returns></returns>
        public static bool ValidateExt(FileUpload file, string type)
        {
            if (!file.HasFile)
            {
                return false;
            }
            if (string.IsNullOrEmpty(type))
            {
                // ValidateExtension compares exactly, so the list needs lowercase entries with a
                // leading dot and no spaces, such as ".jpg,.png".
                type = ".jpg,.png,.gif,.bmp,.jpeg";
            }

            string fExt = FileUploadHelper.GetExtension(file);

            return ValidateExtension(fExt, type);
        }

        public static bool ValidateExtension(string ext, string type)
        {
            string[] types = type.Split(',');
            for (int i = 0; i < types.Length; i++)
            {
                if (types[i] == ext)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 验证长度
        /// </summary>
        /// <param name="file"></param>
        /// <param name="iKb"></param>
        /// <returns></returns>
        public static bool ValidateLength(FileUpload file, int iKb)
        {
            if (!file.HasFile)
            {
                return false;
            }
            // iKb counts units of 1024 bytes: iKb 200 allows up to 204800 bytes, and a file of
            // exactly that size passes.
            if (file.PostedFile.ContentLength > iKb * 1024)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 返回文件的扩展名:.jpg,.png
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static string GetExtension(FileUpload file)
        {
            // Lower-cased so that ".JPG" equals ".jpg"; a file name without an extension gives "".
            return System.IO.Path.GetExtension(file.FileName).ToLower();
        }
    }
}
