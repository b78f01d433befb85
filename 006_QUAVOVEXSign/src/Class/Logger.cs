/*
 * Writes timestamped, level-tagged lines to one log file per day in a Logs folder beside the
 * executable, laid out as Logs/yyyy/MM/log_yyyyMMdd.txt. The single instance is created on the
 * first GetInstance call inside a lock, so concurrent first callers share it. Log and
 * CleanupOldLogs take no lock themselves. Errors inside their try blocks are swallowed.
 */
using System;

using System.IO;
using System.Windows.Forms;

namespace QUAVOVEX.Sign.Class
{
    public class Logger
    {
        private static Logger instance;
        private static readonly object lockObj = new object();
        private readonly string baseLogDirectory;
        private readonly int retentionDays;

        private Logger(string baseLogDirectory, int retentionDays)
        {
            this.baseLogDirectory = baseLogDirectory;
            this.retentionDays = retentionDays;
        }

        public static Logger GetInstance()
        {
            lock (lockObj)
            {
                if (instance == null)
                {
                    string baseDirectory = Path.Combine(Application.StartupPath, "Logs");
                    int retentionDays = 365; // 로그 보관 기간을 365일로 설정

                    instance = new Logger(baseDirectory, retentionDays);
                }

                return instance;
            }
        }

        public void Log(LoggerLevel level, string message)
        {
            // The path is computed on every call, so lines roll into a new daily file after
            // midnight. Folder creation happens here, outside the try, so a failure there reaches
            // the caller.
            var logFilePath = GetLogFilePath();

            try
            {
                // The file is opened in append mode and closed after each line, so no handle stays
                // open between calls.
                using (var writer = new StreamWriter(logFilePath, true))
                {
                    string logMessage = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}][{level}] - {message}";
                    writer.WriteLine(logMessage);
                }
            }
            catch
            {
            }
        }

        private string GetLogFilePath()
        {
            string year = DateTime.Now.ToString("yyyy");
            string month = DateTime.Now.ToString("MM");
            string day = DateTime.Now.ToString("dd");

            string logDirectory = Path.Combine(baseLogDirectory, year, month);

            if (!Directory.Exists(logDirectory))
            {
                Directory.CreateDirectory(logDirectory);
            }

            return Path.Combine(logDirectory, "log_" + year + month + day + ".txt");
        }

        public void CleanupOldLogs()
        {
            try
            {
                string[] logFiles = Directory.GetFiles(baseLogDirectory, "*.txt", SearchOption.AllDirectories);

                foreach (string logFile in logFiles)
                {
                    DateTime logCreationTime = File.GetCreationTime(logFile);

                    // Age is measured from creation time, not write time. With 365 days, a file
                    // created 365.5 days ago is deleted and one created exactly 365 days ago is
                    // kept. Any .txt file under Logs counts, whatever its name.
                    if ((DateTime.Now - logCreationTime).TotalDays > retentionDays)
                    {
                        File.Delete(logFile);
                    }
                }
            }
            catch
            {
            }
        }

    }
}
