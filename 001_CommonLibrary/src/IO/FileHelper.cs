/*
 * Thin wrappers over the System.IO File and Directory calls. The existence checks make
 * CreateDirectory, DeleteDirectory and DeleteFile do nothing when there is nothing to do.
 * GetFileNames instead throws DirectoryNotFoundException for a missing folder. The read methods
 * pass through whatever File raises.
 */
using System;
using System.IO;
using System.Text;

namespace CommonLibrary.IO
{
    /// <summary>
    /// 文件和目录操作
    /// </summary>
    public class FileHelper
    {
        public static string[] ReadAllLines(string filePath, Encoding encoding)
        {
            return File.ReadAllLines(filePath, encoding);
        }

        public static string FileToString(string filePath, Encoding encoding)
        {
            return File.ReadAllText(filePath, encoding);
        }

        /// <summary>
        /// 写入文本(覆盖)，目录不存在时创建
        /// </summary>
        public static void WriteText(string filePath, string content)
        {
            // For a bare file name the directory is empty, so no folder is created and the file is
            // written relative to the current directory.
            string directory = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(directory))
                CreateDirectory(directory);
            // UTF8Encoding(false) writes no byte-order mark, and any existing file is overwritten.
            File.WriteAllText(filePath, content, new UTF8Encoding(false));
        }

        public static bool IsExistDirectory(string directoryPath)
        {
            return Directory.Exists(directoryPath);
        }

        public static void CreateDirectory(string directoryPath)
        {
            // Directory.CreateDirectory also creates any missing parent folders.
            if (!IsExistDirectory(directoryPath))
                Directory.CreateDirectory(directoryPath);
        }

        /// <summary>
        /// 删除目录及其中所有文件
        /// </summary>
        public static void DeleteDirectory(string directoryPath)
        {
            if (IsExistDirectory(directoryPath))
                Directory.Delete(directoryPath, true);
        }

        public static string[] GetFileNames(string directoryPath)
        {
            if (!IsExistDirectory(directoryPath))
                throw new DirectoryNotFoundException(directoryPath);
            // Lists the top level only, and returns paths built from directoryPath plus each file
            // name.
            return Directory.GetFiles(directoryPath);
        }

        public static bool IsExistFile(string filePath)
        {
            return File.Exists(filePath);
        }

        public static void DeleteFile(string filePath)
        {
            if (IsExistFile(filePath))
                File.Delete(filePath);
        }
    }
}
