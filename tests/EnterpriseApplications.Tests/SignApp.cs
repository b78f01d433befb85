using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using QUAVOVEX.Sign;
using QUAVOVEX.Sign.Class;
using Xunit;

namespace EnterpriseApplications.Tests
{
    /// <summary>
    /// Test helper: QUAVOVEX.Sign (006) installed in a fresh folder with the files its build ships, the
    /// process made to look like the exe started there, and the servers its start reaches: the update
    /// server (python3 http.server) with config/server_url.txt and config/1, the site config
    /// stubs/UpdateServer/site_config.txt encrypted by 006's own Crypttxt and pointed at the EMR stand-in
    /// (EmrServer, or a closed port), the e-form server stand-in (when asked for, else a closed port)
    /// and, as start.sh points it, EMR/ in the install folder. Start runs Program's start in this process;
    /// StartExe runs the real exe as start.sh does.
    /// In this process ConfigurationManager.AppSettings (repositoryServerURL) keeps what it first read: Mono
    /// reloads nothing on the start's RefreshSection.
    /// </summary>
    public sealed class SignApp : IDisposable
    {
        [DllImport("__Internal")]
        static extern int mono_runtime_set_main_args(int argc, string[] argv);

        static readonly string BinDir = AppDomain.CurrentDomain.BaseDirectory;
        public const string UpdateFile = @"C:\Program Files (x86)\QUAVOVEX\QUAVOVEX.Sign\update_quavovex_sign.txt";
        // Files the code writes beside UpdateFile: under MONO_IOMAP, this folder of the install folder
        public const string UpdateFolder = "C:/Program Files (x86)/QUAVOVEX/QUAVOVEX.Sign";

        public readonly string Dir = Path.Combine(Path.GetTempPath(), "quavovex-sign-" + Guid.NewGuid().ToString("N"));
        public readonly string UpdateDir;
        public readonly EmrServer Emr;
        public readonly string EFormUrl;
        Process updateServer, eFormServer;
        readonly string[] mainArgs = Environment.GetCommandLineArgs();
        readonly string currentDirectory = Environment.CurrentDirectory;

        // Each start's AutoUpdate worker (MainViewer.WindowEvents.cs) sleeps some six minutes on a pool thread: the starts of
        // one test run park dozens of them, and a pool that grows slowly past its minimum keeps the next start's
        // service waiting for a thread.
        static SignApp() => ThreadPool.SetMinThreads(200, 200);

        public SignApp(bool emr = true, bool eForm = false)
        {
            UpdateDir = Dir + "-update";
            Directory.CreateDirectory(Path.Combine(UpdateDir, "config"));
            Directory.CreateDirectory(Path.Combine(Dir, UpdateFolder));
            foreach (string file in new[] { "QUAVOVEX.Sign.exe", "QUAVOVEX.Sign.exe.config", "libwin32.so", "libkernel32.so", "config_quavovex_sign.ini", "update_quavovex_sign.txt", "signcodes.xml" }
                .Concat(Directory.GetFiles(BinDir, "*.dll").Select(Path.GetFileName)))
                File.Copy(Path.Combine(BinDir, file), Path.Combine(Dir, file));

            // the test run shadow-copies 006 without the native library its dllmap names
            string shadow = Path.GetDirectoryName(typeof(Global).Assembly.Location);
            if (!File.Exists(Path.Combine(shadow, "libwin32.so")))
                File.Copy(Path.Combine(BinDir, "libwin32.so"), Path.Combine(shadow, "libwin32.so"));

            Emr = emr ? new EmrServer() : null;
            int eFormPort = FreePort();
            if (eForm)
                eFormServer = Serve(eFormPort, "mono \"" + Path.Combine(BinDir, "eFormServer.exe") + "\" " + eFormPort);
            EFormUrl = "http://127.0.0.1:" + eFormPort + "/";
            WriteSiteConfig(new Dictionary<string, string>());
            int updatePort = FreePort();
            updateServer = Serve(updatePort, "python3 -m http.server --bind 127.0.0.1 " + updatePort + " --directory \"" + UpdateDir + "\"");
            // FileInfo.Exists finds UpdateFile under its very name (Mono maps only what it opens): written by sh, not mapped
            Sh("printf 'http://127.0.0.1:" + updatePort + "/' > '" + UpdateFile + "'").WaitForExit();

            mono_runtime_set_main_args(1, new[] { Path.Combine(Dir, "QUAVOVEX.Sign.exe") });
            Environment.CurrentDirectory = Dir;
        }

        /// <summary>
        /// config/server_url.txt and config/1 (ini USER=1): the site config of stubs/UpdateServer with
        /// this install's EMR port, e-form server and EMR folder, then the changes given.
        /// </summary>
        public void WriteSiteConfig(IDictionary<string, string> changes)
        {
            var root = new DirectoryInfo(BinDir);
            while (root.Name != "tests")
                root = root.Parent;
            var config = File.ReadAllLines(Path.Combine(root.Parent.FullName, "stubs", "UpdateServer", "site_config.txt"))
                .Select(line => line.TrimEnd(',').Split(new[] { "\":\"" }, StringSplitOptions.None))
                .ToDictionary(pair => pair[0].Trim('"'), pair => pair[1].Trim('"'));
            config["TEST_EMR_SERVER_PORT"] = (Emr?.Port ?? FreePort()).ToString();
            config["SERVER_IP_1"] = EFormUrl;
            config["TEST_EMR_SERVER_PATH"] = Path.Combine(Dir, "EMR") + "/";
            foreach (var change in changes)
                config[change.Key] = change.Value;

            Type crypt = typeof(Global).Assembly.GetType("QUAVOVEX.Sign.Class.Crypttxt");
            string text = string.Concat(config.Select(pair => "\"" + pair.Key + "\":\"" + pair.Value + "\",\n"));
            File.WriteAllText(Path.Combine(UpdateDir, "config", "1"), (string)crypt.GetMethod("DESCrypt").Invoke(Activator.CreateInstance(crypt), new object[] { text }));
            File.WriteAllText(Path.Combine(UpdateDir, "config", "server_url.txt"), "SERVER_IP_1=" + EFormUrl + ",SERVER_IP_2=");
        }

        /// <summary>
        /// Program's start in this process, from fresh statics: settings, launch arguments, EMR
        /// connection, Dao, then the main window (not run: tests call its handlers).
        /// </summary>
        public MainViewer Start(params string[] args)
        {
            Close();
            Global.configData = new ConfigData();
            Global.dic_zoom.Clear();
            foreach (var codes in new[] { MainViewer.dic_서식, MainViewer.deptcode, MainViewer.wardcode, MainViewer.drcode })
                codes.Clear();
            MainViewer.treeData.Clear();
            MainViewer.bottomlist.Clear();
            MainViewer.androidBottomlist.Clear();
            // paths 006 keeps from the first start folder of the process
            Config.configPath = Application.StartupPath + @"\" + Config.configFileName;
            typeof(SignCodeService).GetField("_signDataPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Application.StartupPath + @"\signcodes.xml");
            typeof(Logger).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // the window of an earlier start left WinForms' context on this thread, whose loop does not
            // run while Config.IinitConfig waits for the site config download to go on
            SynchronizationContext.SetSynchronizationContext(null);

            var start = typeof(MainViewer).Assembly.GetType("QUAVOVEX.Sign.Program").GetMethod("Start", BindingFlags.NonPublic | BindingFlags.Static);
            return (MainViewer)start.Invoke(null, new object[] { args });
        }

        /// <summary>
        /// The exe in its own process (under MONO_IOMAP, from the install folder) through a copy of the runtime named
        /// QUAVOVEX.Sign, as start.sh starts it: for paths that end in a message box or exit, and for 001's forward.
        /// The test ends it and waits for its exit: Mono's service listener of a start in this process made while
        /// another program holds port 80 answers 400 to every request from then on.
        /// </summary>
        public Process StartExe(params string[] args)
        {
            Sh("cp \"$(readlink -f \"$(command -v mono)\")\" QUAVOVEX.Sign").WaitForExit();
            var start = new ProcessStartInfo(Path.Combine(Dir, "QUAVOVEX.Sign"), "QUAVOVEX.Sign.exe " + string.Join(" ", args.Select(a => "\"" + a + "\""))) { WorkingDirectory = Dir, UseShellExecute = false };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(start);
        }

        public void StopUpdateServer()
        {
            updateServer.Kill();
            updateServer.WaitForExit();
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        Process Sh(string script) =>
            Process.Start(new ProcessStartInfo("sh", "-c '" + script.Replace("'", "'\\''") + "'") { WorkingDirectory = Dir, UseShellExecute = false });

        Process Serve(int port, string command)
        {
            var process = Sh("exec " + command + " >/dev/null 2>&1");
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return process;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException("not listening on " + port + ": " + command);
        }

        // the main window of an earlier start and the tablet service it opened
        static void Close()
        {
            try { MainViewer.webservice?.WcfWebService_Stop(); } catch (Exception) { }
            // the connections this process keeps to that service are closed with it: a request on one would fail
            ServicePointManager.FindServicePoint(new Uri("http://127.0.0.1/")).CloseConnectionGroup("");
            Global.mainform?.Dispose();
        }

        public void Dispose()
        {
            Close();
            foreach (var server in new[] { updateServer, eFormServer }.Where(s => s != null && !s.HasExited))
                server.Kill();
            Emr?.Dispose();
            Environment.CurrentDirectory = currentDirectory;
            mono_runtime_set_main_args(mainArgs.Length, mainArgs);
            Sh("rm -rf \"" + Dir + "\" \"" + UpdateDir + "\"").WaitForExit();
        }
    }

    /// <summary>
    /// The 006 tests run one after another and apart from all others: 006 keeps process-wide statics,
    /// among them 002's RemoteMethodUtility (server URL and session), which each start points at its
    /// own e-form server while EFormClientTests use it too.
    /// </summary>
    [CollectionDefinition("QUAVOVEX.Sign", DisableParallelization = true)]
    public class SignCollection
    {
    }
}
