using System;
using System.IO;

namespace Tests
{
    /// <summary>
    /// A fresh temporary folder (with a trailing separator, as the programs' FileLocation has).
    /// </summary>
    static class TestFolder
    {
        public static string Create()
        {
            string path = Path.Combine(Path.GetTempPath(), "briromex-test-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(path);
            return path;
        }

        public static string Url(string folder)
        {
            return new Uri(folder).AbsoluteUri;
        }
    }
}
