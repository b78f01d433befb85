/*
 * Launcher that either forwards its first argument to an already running main program or runs an
 * update check before starting that program. The mode comes from this executable's own file name.
 * A copy named exactly "AutoUpdate", given an argument while the main process exists, only sends
 * that argument through ExeDataSend and exits. Every other case reads a base URL and a user value,
 * then runs UpdateTransaction behind a splash form. It then starts the target with the argument
 * and the mode appended, unless the outcome forbids launching.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace AutoUpdate
{
    internal static class Program
    {
        const string updateFileNamePath = "C:\\Program Files (x86)\\QUAVOVEX\\QUAVOVEX.Sign\\update_quavovex_sign.txt";

        [DllImport("kernel32")]
        static extern int GetPrivateProfileString(string sAppName, string sKeyName, string sDefault, StringBuilder sReturnedString, int nSize, string sFileName);

        [STAThread]
        static void Main(string[] args)
        {
            string mode = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
            string target = Path.Combine(Application.StartupPath, "QUAVOVEX.Sign.exe");
            WriteAutoUpdateLog("AutoUpdate start mode=" + mode + ", args=" + args.Length);

            // All three conditions must hold, and the name compare is case-sensitive. A renamed
            // copy, or a call with no arguments, falls through to the update path even while the
            // main program runs.
            if (args.Length > 0 && mode == "AutoUpdate" && Process.GetProcessesByName("QUAVOVEX.Sign").Length > 0)
            {
                ExeDataSend send = new ExeDataSend(args[0]);
                if (!send.Succeeded) MessageBox.Show(send.ErrorMessage, mode);
                return;
            }

            // A missing file gives an empty base URL. Removing CRLF pairs turns a file that ends
            // in a newline into the bare URL.
            string baseUrl = File.Exists(updateFileNamePath) ? File.ReadAllText(updateFileNamePath).Replace("\r\n", "") : "";
            StringBuilder user = new StringBuilder(1024);
            GetPrivateProfileString("SERVER_SET", "USER", "", user, 1024, Application.StartupPath + @"\config_quavovex_sign.ini");
            // Adds the "cst" prefix only when it is absent. "" stays "", "mycst1" stays "mycst1",
            // and "abc" becomes "cstabc".
            string cst = user.ToString() == "" || user.ToString().Contains("cst") ? user.ToString() : "cst" + user;

            Splash splash = new Splash();
            UpdateOutcome outcome = null;
            // The update starts from Shown, so the splash is on screen and its message loop is
            // running. The Progress created here captures the UI context, so the progress bar is
            // set on the UI thread; reports with no Percent leave it unchanged.
            splash.Shown += async delegate
            {
                outcome = await new UpdateTransaction(m => WriteAutoUpdateLog(m)).RunAsync(target, baseUrl, cst, null,
                    new Progress<UpdateProgress>(p => { if (p.Percent != null) splash.pgb_progress.Value = p.Percent.Value; }),
                    CancellationToken.None);
                splash.Close();
            };
            // Blocks until the Shown handler closes the splash, so outcome is read only after
            // RunAsync has finished.
            Application.Run(splash);

            WriteAutoUpdateLog("AutoUpdate outcome allowLaunch=" + outcome.AllowLaunch + ", updated=" + outcome.Updated + ", message=" + outcome.Message);
            if (!outcome.AllowLaunch)
            {
                MessageBox.Show(outcome.Message, mode);
                return;
            }
            // With an argument the command line is "\"arg\" mode", otherwise just the mode. The
            // working directory is the target's folder rather than this process's.
            Process.Start(new ProcessStartInfo(target, args.Length > 0 ? "\"" + args[0] + "\" " + mode : mode)
            {
                WorkingDirectory = Path.GetDirectoryName(target)
            });
        }

        /// <summary>
        /// Caller attributes supply the source file, line and member, giving lines such as
        /// "2024-01-01 09:00:00.000 [Program.cs:25 Main] text". Only IOException is swallowed, so a
        /// busy log file drops the entry instead of stopping the update.
        /// </summary>
        internal static void WriteAutoUpdateLog(string message, [CallerLineNumber] int line = 0, [CallerMemberName] string member = "", [CallerFilePath] string file = "")
        {
            try
            {
                File.AppendAllText(Path.Combine(Application.StartupPath, "AutoUpdate_log.txt"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + Path.GetFileName(file) + ":" + line + " " + member + "] " + message + Environment.NewLine);
            }
            catch (IOException) { }
        }
    }
}
