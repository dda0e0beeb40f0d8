using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The main client as Program starts it (settings in Program's statics, files in a fresh
    /// FileLocation), shown, with what the browser engine stand-in prints captured.
    /// </summary>
    sealed class Client : IDisposable
    {
        public static readonly string Repo = FindRepo();
        public readonly string Folder = TestFolder.Create();
        public readonly AlviDor.TMain Form;
        readonly StringWriter output = new StringWriter();
        readonly TextWriter console = Console.Out;

        public Client(string page, string com = "", Action<string> prepare = null)
        {
            File.WriteAllText(Folder + "Config.ini", "1.0.2.4\nfile:///nowhere/\n");
            File.Copy(Path.Combine(Repo, "004_AlviDor", "Configure.xml"), Folder + "Configure.xml");
            File.WriteAllText(Folder + "page.html", page);
            AlviDor.Program.FileLocation = Folder;
            AlviDor.Program.com = com;
            AlviDor.Program.wsuri = TestFolder.Url(Folder) + "page.html";
            if (prepare != null)
                prepare(Folder);
            Console.SetOut(TextWriter.Synchronized(output));
            Form = new AlviDor.TMain();
            Form.Show();
        }

        public string Output { get { return output.ToString(); } }

        /// <summary>
        /// Pumps the window's messages until the condition holds (at most 15 s).
        /// </summary>
        public bool WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 15000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return condition();
        }

        public T Get<T>(string field)
        {
            return (T)typeof(AlviDor.TMain).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public object Call(string method, params object[] args)
        {
            return typeof(AlviDor.TMain).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, args);
        }

        public void Dispose()
        {
            Form.Dispose();
            Console.SetOut(console);
        }

        static string FindRepo()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "BriroMex.sln")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }
    }
}
