/*
 * Tests drive the sign application's startup through a SignApp fixture, either in-process with
 * Start or as a separate process with StartExe. They then check the shared Global configuration
 * dictionary, the DBconfirm flag and the files left in the fixture's directory. Every test passes
 * the same pipe-separated launch string. Tests that launch the executable poll for the files it
 * writes and kill the process in a finally block.
 */
using System;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading;
using QUAVOVEX.Sign;
using QUAVOVEX.Sign.Class;
using Xunit;

namespace EnterpriseApplications.Tests
{
    /// <summary>006's start: settings, site config, launch arguments, EMR connection, main window.</summary>
    [Collection("QUAVOVEX.Sign")]
    public class SignStartTests
    {
        /// <summary>
        /// Eight pipe-separated fields. The third is empty, so the seven asserted values map field
        /// 1 to login_user_id, field 2 to dept_code, field 4 to doctor, and so on up to chart_code.
        /// </summary>
        const string Launch = "doctor1|IM||D001|00000001|2024-05-02|O|F101";

        /// <summary>
        /// Polls until the file exists and contains the text, then returns its contents. If that
        /// never happens, it throws TimeoutException.
        /// </summary>
        static string WaitForFile(string path, string text)
        {
            // The sleep sits in the loop increment, so it runs after each failed check. That gives
            // 300 checks 200 ms apart, about 60 seconds before the timeout.
            for (int i = 0; i < 300; i++, Thread.Sleep(200))
                if (File.Exists(path) && File.ReadAllText(path).Contains(text))
                    return File.ReadAllText(path);
            throw new TimeoutException(path + " without " + text);
        }

        [Fact]
        public void StartReadsTheIniDownloadsTheSiteConfigParsesTheArgumentsAndConnectsToTheEmr()
        {
            using (var app = new SignApp())
            {
                Assert.NotNull(app.Start(Launch, "AutoUpdate"));
                var config = Global.configData.dic_configData;
                Assert.Equal(("cst1", "12345678"), (config["SERVER_SET|USER"], config["HOSPITAL_NO"]));
                // The EMR port from the site config must match the fixture's EMR port, and the
                // first server IP must equal the fixture's form URL.
                Assert.Equal(("지누스", app.Emr.Port.ToString(), app.EFormUrl), (config["TEST_EMR_SERVER"], config["TEST_EMR_SERVER_PORT"], config["SERVER_SET|SERVER_IP_1"]));
                // The same URL must also be saved in the executable's appSettings as
                // repositoryServerURL.
                Assert.Equal(app.EFormUrl, ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["repositoryServerURL"].Value);
                Assert.Equal(("doctor1", "IM", "D001", "00000001", "2024-05-02", "O", "F101"),
                    (config["login_user_id"], config["dept_code"], config["doctor"], config["pat_id"], config["pat_type_date"], config["pat_type"], config["chart_code"]));
                Assert.True(Global.DBconfirm);
                // the site config is downloaded to config\1, and to nowhere else
                Assert.True(File.Exists(Path.Combine(app.Dir, "config", "1")));
                Assert.False(File.Exists(Path.Combine(app.Dir, "OcrReturnUpdate.exe")));
            }
        }

        [Fact]
        public void ExeOpensTheMainWindowAndKeepsItsWindowsApiMapWhenItSavesTheFormServerUrl()
        {
            using (var app = new SignApp())
            // a single |-separated argument, as the EMR hands it
            using (Process exe = app.StartExe(Launch))
            {
                try
                {
                    // the main window makes its auto-set file
                    WaitForFile(Path.Combine(app.Dir, "autoset", "autoset.txt"), "");
                    // The config is read only after autoset.txt exists, so it is checked once the
                    // main window is up.
                    string config = File.ReadAllText(Path.Combine(app.Dir, "QUAVOVEX.Sign.exe.config"));
                    Assert.Contains(app.EFormUrl, config);
                    // The saved config must still hold the dllmap entry for kernel32 after the URL
                    // is written.
                    Assert.Contains("<dllmap dll=\"i:kernel32\"", config);
                }
                finally
                {
                    // Kill runs even when an assertion fails. WaitForExit ensures the process has
                    // ended before the fixture is disposed.
                    exe.Kill();
                    exe.WaitForExit();
                }
            }
        }

        [Fact]
        public void MissingIniIsWrittenWithItsDefaultsAndTheStartStops()
        {
            using (var app = new SignApp())
            {
                // Removing the INI before launch makes the executable write a new one with its
                // defaults.
                File.Delete(Path.Combine(app.Dir, "config_quavovex_sign.ini"));
                using (Process exe = app.StartExe(Launch, "AutoUpdate"))
                {
                    try
                    {
                        string ini = WaitForFile(Path.Combine(app.Dir, "config_quavovex_sign.ini"), "TEMP_SAVE_REFRESH_DATE=false");
                        // The defaults include an empty USER under SERVER_SET, written with CRLF
                        // line endings.
                        Assert.Contains("[SERVER_SET]\r\nUSER=\r\n", ini);
                        Assert.Contains("WIDTH=1500", ini);
                        // "설정이 필요합니다" is shown before the site config is asked for
                        Thread.Sleep(1000);
                        // The process is still running after a second, yet no config directory
                        // exists, so it halted before downloading the site config.
                        Assert.False(exe.HasExited);
                        Assert.False(Directory.Exists(Path.Combine(app.Dir, "config")));
                    }
                    finally
                    {
                        exe.Kill();
                        exe.WaitForExit();
                    }
                }
            }
        }

        [Fact]
        public void WithoutTheUpdateServerTheLastDownloadedSiteConfigIsUsed()
        {
            using (var app = new SignApp())
            {
                // This first start downloads the site config, so the later start has a copy to
                // fall back on.
                app.Start(Launch, "AutoUpdate");
                app.StopUpdateServer();
                Assert.NotNull(app.Start(Launch, "AutoUpdate"));
                Assert.Equal("지누스", Global.configData.dic_configData["TEST_EMR_SERVER"]);
                Assert.True(Global.DBconfirm);
                // The failed download leaves a log file in the update folder.
                Assert.True(File.Exists(Path.Combine(app.Dir, SignApp.UpdateFolder, "httpdownload_config_log.txt")));
            }
        }

        [Fact]
        public void WithoutTheDatabaseTheWindowShowsTheDemoPatients()
        {
            // With emr: false, startup must leave DBconfirm false while MainViewer's static grid
            // still receives a DataTable with rows.
            using (var app = new SignApp(emr: false))
            {
                Assert.NotNull(app.Start(Launch, "AutoUpdate"));
                Assert.False(Global.DBconfirm);
                Assert.NotEmpty(((DataTable)MainViewer.m_dgv_out.DataSource).Rows);
            }
        }
    }
}
