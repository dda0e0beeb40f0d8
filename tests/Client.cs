/*
 * Shared helpers for the UI tests. Client writes Config.ini, Configure.xml and a page into a fresh
 * folder, points AlviDor.Program's static settings at them, captures console output and shows a
 * TMain. Server runs StubServer.exe under mono on a given port and waits until it answers. Tests
 * reach TMain's private fields and methods by reflection through Get and Call, and pump its
 * messages with WaitFor. Program's statics, Console.Out and fixed ports are shared by the whole
 * process, so the assembly turns off xUnit's parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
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
        /// <summary>
        /// Computed once per run: the first folder above the test binaries that holds BriroMex.sln.
        /// Configure.xml, StubServer.exe and the scale script are all found from it.
        /// </summary>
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
            // prepare runs once the files and settings are in place but before the form exists, so
            // it can add files that startup will find. ClientStartOpensPageAndTalksToIt puts an
            // old PDF there this way.
            if (prepare != null)
                prepare(Folder);
            // Synchronized so that writes from other threads and reads of Output go through one
            // lock. It is set before the form is built, so the form's first lines are caught.
            Console.SetOut(TextWriter.Synchronized(output));
            Form = new AlviDor.TMain();
            Form.Show();
        }

        public string Output { get { return output.ToString(); } }

        /// <summary>
        /// LogHelper writes into the running program's folder: the test host's here.
        /// </summary>
        public static string Log
        {
            // Concatenates every file in the Log folder, and nothing here empties that folder, so
            // text from earlier runs is included too. If the folder does not exist yet,
            // Directory.GetFiles throws DirectoryNotFoundException.
            get { return string.Join("", Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log")).Select(File.ReadAllText)); }
        }

        /// <summary>
        /// Pumps the window's messages until the condition holds (at most 15 s).
        /// </summary>
        public static bool WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 15000)
            {
                // DoEvents handles only the calling thread's messages, so WaitFor must run on the
                // thread that created the form. The 20 ms sleep keeps the loop from spinning.
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            // The condition is checked once more here, so one that comes true just at the 15 s
            // limit still passes.
            return condition();
        }

        public T Get<T>(string field)
        {
            // Only TMain's non-public instance fields are found. An unknown name makes GetField
            // return null, so GetValue throws NullReferenceException; a wrong T throws
            // InvalidCastException.
            return (T)typeof(AlviDor.TMain).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public object Call(string method, params object[] args)
        {
            // Exceptions thrown inside the method arrive wrapped in TargetInvocationException.
            // args must match the parameters, for example null and EventArgs.Empty for an event
            // handler.
            return typeof(AlviDor.TMain).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, args);
        }

        public void Dispose()
        {
            // The form is disposed before Console.Out is restored, so lines written while it
            // closes still go to the captured writer.
            Form.Dispose();
            Console.SetOut(console);
        }

        /// <summary>
        /// Closes each message box as it opens, keeping its text (Mono's MessageBoxForm draws it
        /// from msgbox_text): a user's OK.
        /// </summary>
        static Timer dismisser;

        public static List<string> DismissMessages()
        {
            List<string> texts = new List<string>();
            // Only one dismisser runs at a time: a new call disposes the previous timer, and that
            // timer's list stops growing.
            if (dismisser != null)
                dismisser.Dispose();
            // A WinForms timer ticks on the UI thread. A modal message box runs its own message
            // loop, so ticks still arrive while the box blocks the caller.
            Timer timer = dismisser = new Timer { Interval = 50, Enabled = true };
            timer.Tick += (sender, e) =>
            {
                // ToList takes a snapshot because Close removes the form from
                // Application.OpenForms while the loop runs.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    texts.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                    form.Close();
                }
            };
            // The timer fills this list later, so callers read it only after the code that shows
            // the boxes has finished; LauncherTests counts it after ClickUpgrade.
            return texts;
        }

        static string FindRepo()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // TrimEnd is needed because GetDirectoryName of a path ending in a separator returns
            // that same folder. If no BriroMex.sln exists up to the root, GetDirectoryName gives
            // null and Path.Combine throws ArgumentNullException.
            while (!File.Exists(Path.Combine(dir, "BriroMex.sln")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }
    }

    /// <summary>
    /// The company's server stand-in (stubs/server) on a port of this machine.
    /// </summary>
    sealed class Server : IDisposable
    {
        readonly Process process;
        public readonly string Uploads = TestFolder.Create();
        public readonly string Url;

        public Server(int port)
        {
            Url = "http://127.0.0.1:" + port + "/";
            // Runs StubServer.exe with the port, the www folder to serve and this Server's own
            // fresh upload folder. Output is redirected, so the server's request lines stay out of
            // the test host's console.
            process = Process.Start(new ProcessStartInfo("mono", Path.Combine(Client.Repo, "bin", "StubServer.exe") + " " + port + " " + Path.Combine(Client.Repo, "stubs", "server", "www") + " " + Uploads) { UseShellExecute = false, RedirectStandardOutput = true });
            // Tries up to 100 times, 100 ms apart (about 10 s), until ClientVersion.txt is served.
            // An exited process throws at once; running out of tries returns without an error.
            for (int i = 0; i < 100; i++)
            {
                if (process.HasExited)
                    throw new InvalidOperationException("the stub server did not start on port " + port);
                try
                {
                    new WebClient().DownloadString(Url + "ClientVersion.txt");
                    return;
                }
                catch (WebException)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
        }

        public string Get(string path)
        {
            // DownloadString throws WebException on an error status, such as the 404 the server
            // gives for a missing file.
            using (WebClient client = new WebClient())
                return client.DownloadString(Url + path);
        }

        public void Dispose()
        {
            // WaitForExit lets the process end, and release its port, before another Server binds
            // the same fixed port (PhotoTests uses 8066).
            process.Kill();
            process.WaitForExit();
        }
    }
}
