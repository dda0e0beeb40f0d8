/*
 * Tests of the launcher and the updater. The launcher test fills a fresh folder with a version
 * file, Config.ini and two shell scripts named after the updater and the client. It runs
 * BriroMex.Program.Main by reflection and checks which script left a .started mark. The updater
 * tests drive ElviVel.UMain's private load and upgrade methods against a folder served by file
 * URL, and check its guard on target paths.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

namespace Tests
{
    public class LauncherTests
    {
        /// <summary>
        /// Stands in for BriroMexUPD / BriroMexForm: a start script that leaves a mark.
        /// </summary>
        static void WriteMarkingScript(string folder, string name)
        {
            // "$0" is the script's own path, so each script leaves <name>.started beside itself.
            // chmod makes it executable, so it can be started directly.
            File.WriteAllText(folder + name, "#!/bin/sh\necho started > \"$0.started\"\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + folder + name + "\"").WaitForExit();
        }

        /// <summary>
        /// A newer version with a listed file should start the updater; the same version with no
        /// files should start the client directly.
        /// </summary>
        [Theory]
        [InlineData("1.0.2.4\nnew.dll\n", "BriroMexUPD")]
        [InlineData("1.0.2.3\n", "BriroMexForm")]
        public void LauncherStartsUpdaterOnlyWhenFilesAreListed(string versionFile, string expected)
        {
            string folder = TestFolder.Create();
            File.WriteAllText(folder + "ClientVersion.txt", versionFile);
            File.WriteAllText(folder + "Config.ini", "1.0.2.3\n" + TestFolder.Url(folder) + "\n");
            WriteMarkingScript(folder, "BriroMexUPD");
            WriteMarkingScript(folder, "BriroMexForm");

            // Loaded by assembly-qualified name. Its public static settings are set before the
            // non-public static Main runs.
            Type program = Type.GetType("BriroMex.Program, BriroMex");
            program.GetField("FileLocation").SetValue(null, folder);
            program.GetField("FileName").SetValue(null, "BriroMex");
            program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

            // The script is a separate process, so the test polls up to 5 s for its mark. Single
            // then shows that the other script had not also started by that time.
            for (int i = 0; i < 50 && !File.Exists(folder + expected + ".started"); i++)
                Thread.Sleep(100);
            Assert.True(File.Exists(folder + expected + ".started"));
            Assert.Single(Directory.GetFiles(folder, "*.started"));
        }

        static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        [Theory]
        [InlineData("notes.txt\n", "1.0.2.4")]
        [InlineData("notes.txt\nmissing.txt\n", "1.0.2.3")]
        public void UpdaterDownloadsListedFilesAndRewritesConfigWhenAllArrived(string files, string version)
        {
            string server = TestFolder.Create();
            Directory.CreateDirectory(server + "DownloadClient");
            // The second case lists missing.txt, which the server folder lacks; only notes.txt
            // exists under DownloadClient.
            File.WriteAllText(server + "ClientVersion.txt", "1.0.2.4\n" + files + "--UpdatedContent--\nnew notes\n");
            File.WriteAllText(server + "DownloadClient/notes.txt", "downloaded");
            string client = TestFolder.Create();
            File.WriteAllText(client + "Config.ini", "1.0.2.3\n" + TestFolder.Url(server) + "\n");

            // Started before the form, so any message box opened during the upgrade is closed and
            // its text counted.
            var messages = Client.DismissMessages();
            using (var form = new ElviVel.UMain())
            {
                form.FileLocation = client;
                // UMain_Load is run before ClickUpgrade, as the form's Load event would run before
                // any click.
                Call(form, "UMain_Load", form, EventArgs.Empty);
                Call(form, "ClickUpgrade");
            }

            Assert.Equal("downloaded", File.ReadAllText(client + "notes.txt"));
            Assert.Equal(new[] { version, TestFolder.Url(server) }, File.ReadAllLines(client + "Config.ini"));
            Assert.Equal(files.Contains("missing") ? 1 : 0, messages.Count);
        }

        [Fact]
        public void UpdaterRefusesNamesLeavingItsFolder()
        {
            using (var form = new ElviVel.UMain())
            {
                form.FileLocation = TestFolder.Create();
                // A name that climbs out of FileLocation throws InvalidOperationException, which
                // reaches the test wrapped by reflection. A name that climbs back inside resolves
                // to the inner file.
                var error = Assert.Throws<TargetInvocationException>(() => Call(form, "GetTargetPath", "../outside.txt"));
                Assert.IsType<InvalidOperationException>(error.InnerException);
                Assert.EndsWith("inside.txt", (string)Call(form, "GetTargetPath", "sub/../inside.txt"));
            }
        }
    }
}
