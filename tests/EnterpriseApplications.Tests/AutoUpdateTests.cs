/*
 * Runs the updater executable under mono from a temporary install folder that SignApp prepares. It
 * then finds the program the updater launched by scanning /proc, reads that program's arguments
 * and kills it. Publish places a manifest, and optionally a newer exe, in the update server's
 * folder before Run copies the updater under a chosen name and waits for it to finish. Launched
 * and InstalledVersion then check what was started and which file version ended up installed. The
 * collection attribute keeps these tests from running at the same time as other classes in the
 * same collection.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using AutoUpdate;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EnterpriseApplications.Tests
{
    /// <summary>
    /// 001 AutoUpdate run as the EMR runs it, from the install folder of 006 (SignApp: ini USER=1, the update
    /// file pointing at its update server), and 006's own update of AutoUpdate.exe. The newer QUAVOVEX.Sign.exe
    /// (1.0.1.0, the build's is 1.0.0.0) is built by the test project into newer/.
    /// </summary>
    [Collection("QUAVOVEX.Sign")]
    public class AutoUpdateTests
    {
        /// <summary>
        /// One pipe-separated argument; the launched program is expected to receive it followed by
        /// the updater's own file name as a separate argument.
        /// </summary>
        const string Request = "doctor1|IM||D001|00000001|2024-05-02|O|F101";
        /// <summary>
        /// Test output folder holding AutoUpdate.exe, KspS1Probe.exe and the newer build under
        /// newer/.
        /// </summary>
        static readonly string BinDir = AppDomain.CurrentDomain.BaseDirectory;

        static void Publish(SignApp app, string manifest, string exe = null)
        {
            // Publish is called once per test, since File.Copy below throws if 1.0.1.0.exe already
            // exists.
            Directory.CreateDirectory(Path.Combine(app.UpdateDir, "update_version"));
            File.WriteAllText(Path.Combine(app.UpdateDir, "update_version", "update_version.txt"), manifest);
            // The exe is always stored as 1.0.1.0.exe, so that is the only version the manifest
            // can name with a file behind it.
            if (exe != null)
                File.Copy(exe, Path.Combine(app.UpdateDir, "update_version", "1.0.1.0.exe"));
        }

        /// <summary>AutoUpdate.exe under the name given in the install folder (as 006 copies it), run to its end (a message box would keep it).</summary>
        static void Run(SignApp app, string name, params string[] args)
        {
            // The name chosen here is what the tests later expect as the trailing argument of the
            // launched program, for example "OcrReturnUpdate".
            File.Copy(Path.Combine(BinDir, "AutoUpdate.exe"), Path.Combine(app.Dir, name + ".exe"));
            // Each argument is wrapped in double quotes so a request containing spaces reaches the
            // updater as one argument.
            var start = new ProcessStartInfo("mono", name + ".exe " + string.Join(" ", args.Select(a => "\"" + a + "\""))) { WorkingDirectory = app.Dir, UseShellExecute = false };
            // MONO_IOMAP=all makes mono resolve Windows-style backslash paths and letter case on
            // Linux.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process exe = Process.Start(start))
            {
                // Waits up to 60 seconds; on timeout the process is killed and the assert fails
                // with the updater's log as its message.
                bool exited = exe.WaitForExit(60000);
                if (!exited)
                    exe.Kill();
                Assert.True(exited, File.ReadAllText(Path.Combine(app.Dir, "AutoUpdate_log.txt")));
            }
        }

        /// <summary>The arguments of the install folder's QUAVOVEX.Sign.exe that AutoUpdate started (read from /proc), which is then ended.</summary>
        static string Launched(SignApp app)
        {
            string exe = Path.Combine(app.Dir, "QUAVOVEX.Sign.exe");
            // Polls at most 50 times, sleeping 200 ms after each full pass, so it gives up after
            // about 10 seconds.
            for (int i = 0; i < 50; i++, Thread.Sleep(200))
                foreach (string proc in Directory.GetDirectories("/proc"))
                {
                    string[] command;
                    // cmdline is NUL-separated with a trailing NUL; entries without a readable
                    // cmdline, such as /proc/sys or a process that just exited, are skipped by the
                    // catch.
                    try { command = File.ReadAllText(proc + "/cmdline").TrimEnd('\0').Split('\0'); }
                    catch (Exception) { continue; }
                    // Index 0 is the mono runtime and index 1 the exe path, so the program's own
                    // arguments start at index 2.
                    if (command.Length > 1 && command[1] == exe)
                    {
                        using (Process launched = Process.GetProcessById(int.Parse(Path.GetFileName(proc))))
                        {
                            launched.Kill();
                            launched.WaitForExit();
                        }
                        // The arguments are rejoined with spaces, so a launch with Request and
                        // "AutoUpdate" comes back as "<Request> AutoUpdate".
                        return string.Join(" ", command.Skip(2));
                    }
                }
            // Null makes the callers' Assert.Equal fail when nothing was launched in time.
            return null;
        }

        static bool Same(string file, string other)
        {
            // Any IOException, including a missing or still-locked file, counts as different, so
            // the polling loop keeps waiting.
            try { return File.ReadAllBytes(file).SequenceEqual(File.ReadAllBytes(other)); }
            catch (IOException) { return false; }
        }

        static string InstalledVersion(SignApp app) => FileVersionInfo.GetVersionInfo(Path.Combine(app.Dir, "QUAVOVEX.Sign.exe")).FileVersion;

        [Fact]
        public void NewerVersionOnTheServerIsInstalledThenLaunchedWithTheRequest()
        {
            using (var app = new SignApp(emr: false))
            {
                Publish(app, "cst2_exe:1.0.0.0,\r\ncst1_exe:1.0.1.0", Path.Combine(BinDir, "newer", "QUAVOVEX.Sign.exe"));
                Run(app, "AutoUpdate", Request);
                Assert.Equal(Request + " AutoUpdate", Launched(app));
                Assert.Equal("1.0.1.0", InstalledVersion(app));
            }
        }

        [Fact]
        public void CurrentVersionIsLaunchedAsItIsWithTheModeAlone()
        {
            using (var app = new SignApp(emr: false))
            {
                // nothing to download: a download of 1.0.0.0.exe would fail and launch nothing
                Publish(app, "cst1_exe:1.0.0.0");
                // With no arguments, the launched program is expected to receive only the
                // updater's name.
                Run(app, "AutoUpdate");
                Assert.Equal("AutoUpdate", Launched(app));
                Assert.Equal("1.0.0.0", InstalledVersion(app));
            }
        }

        [Fact]
        public void WithoutTheServerTheCopysRequestIsLaunchedUnderItsNameEvenWhileTheProgramRuns()
        {
            // ExeDataSend reads the AutoUpdate layout alone: forwarded, this request's sequence would become the
            // running program's HOSPITAL_NO, and its EMR login would find nobody
            const string ocrReturn = "doctor1|IM||D001|00000001|101|12345678|20240502|1";
            // Waits up to 10 seconds for an earlier test's service to stop, so that Listening
            // below reflects this test's program.
            for (int i = 0; i < 100 && SignServiceTests.Listening(); i++)
                Thread.Sleep(100);
            using (var app = new SignApp())
            using (Process running = app.StartExe(Request, "AutoUpdate"))
            {
                try
                {
                    // Waits up to 60 seconds for the started program to listen, so it is running
                    // when the copy is run.
                    for (int i = 0; i < 600 && !SignServiceTests.Listening(); i++)
                        Thread.Sleep(100);
                    app.StopUpdateServer();
                    Run(app, "OcrReturnUpdate", ocrReturn);
                    // Expects a fresh launch carrying the copy's own name, not a forward to the
                    // running program.
                    Assert.Equal(ocrReturn + " OcrReturnUpdate", Launched(app));
                    Assert.Equal("1.0.0.0", InstalledVersion(app));
                    // The running program still answers with doctor1, the user from its own launch
                    // request.
                    Assert.Equal("doctor1", (string)JObject.Parse(SignServiceTests.Post("login2", SignServiceTests.Json(new { id = "doctor1", pw = "doctor1" })))["idnumber"]);
                }
                finally
                {
                    running.Kill();
                    running.WaitForExit();
                }
            }
        }

        [Fact]
        public void RequestIsForwardedToTheRunningProgram()
        {
            // the running program as start.sh starts it, without its EMR: the tablet's login then answers with the launch's user
            for (int i = 0; i < 100 && SignServiceTests.Listening(); i++)
                Thread.Sleep(100);
            using (var app = new SignApp(emr: false))
            using (Process running = app.StartExe(Request, "AutoUpdate"))
            {
                try
                {
                    string User()
                    {
                        // Retries every 100 ms; while i < 600 the exception filter swallows
                        // errors, after about 60 seconds the exception propagates and fails the
                        // test.
                        for (int i = 0; ; i++, Thread.Sleep(100))
                            try { return (string)JObject.Parse(SignServiceTests.Post("login2", SignServiceTests.Json(new { id = "x", pw = "x" })))["idnumber"]; }
                            catch (Exception) when (i < 600) { }
                    }
                    Assert.Equal("doctor1", User());

                    // A second request with a different user; the login below is expected to
                    // switch to nurse1.
                    Run(app, "AutoUpdate", "nurse1|IM||D001|00000002|20240503|O|F102");
                    Assert.Equal("nurse1", User());
                    // forwarded instead of updated and launched
                    Assert.False(File.Exists(Path.Combine(app.Dir, "QUAVOVEX.Sign.exe.update.lock")));
                    Assert.Single(Process.GetProcessesByName("QUAVOVEX.Sign"));
                }
                finally
                {
                    running.Kill();
                    running.WaitForExit();
                }
            }
        }

        [Fact]
        public void ForwardWithNothingListeningGivesTheRefusedConnectionMessage()
        {
            // the service of an earlier start closes in the background; the log goes beside the install folder's exe
            for (int i = 0; i < 100 && SignServiceTests.Listening(); i++)
                Thread.Sleep(100);
            using (new SignApp(emr: false))
                Assert.Equal("같은 PC의 동의서 실행 요청 수신 기능에 연결할 수 없습니다. (연결 거부, 10061)", new ExeDataSend(Request).ErrorMessage);
        }

        [Fact]
        public void SignDownloadsTheServersNewerAutoUpdateAndCopiesItToOcrReturnUpdate()
        {
            using (var app = new SignApp(emr: false))
            {
                string served = Path.Combine(app.UpdateDir, "AutoUpdate.exe");
                File.Copy(Path.Combine(BinDir, "AutoUpdate.exe"), served);
                // an older updater and its copy
                foreach (string name in new[] { "AutoUpdate.exe", "OcrReturnUpdate.exe" })
                {
                    // Both installed updaters are replaced by a different exe dated 30 days back,
                    // so their bytes and write time differ from the served updater.
                    File.Copy(Path.Combine(BinDir, "KspS1Probe.exe"), Path.Combine(app.Dir, name));
                    File.SetLastWriteTime(Path.Combine(app.Dir, name), DateTime.Now.AddDays(-30));
                }

                using (Process exe = app.StartExe(Request, "AutoUpdate"))
                {
                    string copy = Path.Combine(app.Dir, "OcrReturnUpdate.exe");
                    // Polls for up to 30 seconds (150 × 200 ms) until the copy matches the served
                    // file byte for byte.
                    for (int i = 0; i < 150 && !Same(copy, served); i++)
                        Thread.Sleep(200);
                    exe.Kill();
                    exe.WaitForExit();
                }
                Assert.Equal(File.ReadAllBytes(served), File.ReadAllBytes(Path.Combine(app.Dir, "AutoUpdate.exe")));
                Assert.Equal(File.ReadAllBytes(served), File.ReadAllBytes(Path.Combine(app.Dir, "OcrReturnUpdate.exe")));
                // Write times are compared to the second via the sortable "s" format, so the
                // copied updater must keep the served file's timestamp.
                Assert.Equal(File.GetLastWriteTime(served).ToString("s"), File.GetLastWriteTime(Path.Combine(app.Dir, "AutoUpdate.exe")).ToString("s"));
            }
        }
    }
}
