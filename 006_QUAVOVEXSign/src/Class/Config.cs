/*
 * Loads, creates and saves the program's INI settings through the Win32 profile API and mirrors
 * them into the shared Global.configData.dic_configData dictionary, which the rest of the program
 * reads. IinitConfig seeds default keys, reads the INI file or creates it with defaults, and opens
 * it in Notepad and ends the process when required settings are missing. It then blocks on
 * SyncDown, which fetches per-user configuration and sets the isSetting flag that IinitConfig
 * waits on. After that it merges server addresses into the INI file, updates the app.config
 * repository URL and the startup registry entry. ArgsConfig maps launch arguments into the same
 * dictionary, and the Save/Set methods write user changes back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace QUAVOVEX.Sign.Class
{
    public static class Config
    {
        public static string configFileName = @"config_quavovex_sign.ini";
        /// <summary>
        /// Built once at type initialization from the executable's folder, so every INI read and
        /// write in this class targets the copy next to the program.
        /// </summary>
        public static string configPath = Application.StartupPath + @"\" + configFileName;
        /// <summary>
        /// Fixed install-location text file holding the update URL; IinitConfig reads it, or
        /// creates it with a built-in default when it is absent.
        /// </summary>
        public static string updateFileNamePath = "C:\\Program Files (x86)\\QUAVOVEX\\QUAVOVEX.Sign\\update_quavovex_sign.txt";
        /// <summary>
        /// Filled by IinitConfig with the update URL, CR/LF removed, and also stored under the
        /// "updatelink" key.
        /// </summary>
        public static string updateFileLink = "";

        /// <summary>
        /// Win32 INI reader: copies the value of sKeyName in section sAppName into sReturnedString,
        /// up to nSize characters, or sDefault when the key is absent.
        /// </summary>
        [DllImport("kernel32")]
        public static extern int GetPrivateProfileString(string sAppName, string sKeyName, string sDefault, StringBuilder sReturnedString, int nSize, string sFileName);

        /// <summary>
        /// Win32 INI writer: creates the section and key in the file if needed and replaces any
        /// existing value.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int WritePrivateProfileString(string sAppName, string sKeyName, string sValue, string sFileName);

        /// <summary>
        /// Used with SetForegroundWindow to bring the Notepad window showing the INI file to the
        /// front before the process exits.
        /// </summary>
        [DllImport("user32.dll")]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Can end the whole process through Environment.Exit when the INI file is new or
        /// incomplete, when the download in SyncDown fails, or when a required hospital number is
        /// missing.
        /// </summary>
        public static void IinitConfig()
        {
            // Takes the physical address of the first adapter GetAllNetworkInterfaces reports,
            // formatted by PhysicalAddress.ToString as hex digits without separators.
            Global.configData.dic_configData.Add("MAC_ADDRESS", System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()[0].GetPhysicalAddress().ToString());
            // Empty placeholders, so later indexer lookups, such as the SERVER_IP_1 check after
            // SyncDown, find a key even when no value was ever read for it.
            Global.configData.dic_configData.Add("IP_PUBLIC", "");
            Global.configData.dic_configData.Add("IP_PRIVATE", "");
            Global.configData.dic_configData.Add("SERVER_SET|SERVER_IP_1", "");
            Global.configData.dic_configData.Add("SERVER_SET|SERVER_IP_2", "");
            Global.configData.dic_configData.Add("SERVER_SET|USER", "");
            Global.configData.dic_configData.Add("CLIENT_SET|WIDTH", "");
            Global.configData.dic_configData.Add("CLIENT_SET|HEIGHT", "");
            Global.configData.dic_configData.Add("PATIENT_LIST_FONT", "");
            Global.configData.dic_configData.Add("PATIENT_LIST_FONT_SIZE", "");
            Global.configData.dic_configData.Add("DOC_LIST_FONT", "");
            Global.configData.dic_configData.Add("DOC_LIST_FONT_SIZE", "");
            Global.configData.dic_configData.Add("SPLITTER_BIG", "");
            Global.configData.dic_configData.Add("SPLITTER_SMALL", "");
            Global.configData.dic_configData.Add("SPLITTER_SMALL_2", "");
            Global.configData.dic_configData.Add("WINDOWSTATE", "");
            Global.configData.dic_configData.Add("ZOOMRATE", "");
            Global.configData.dic_configData.Add("ANDROID_CHK", "");
            Global.configData.dic_configData.Add("SAVE_MINIMIZE", "");
            Global.configData.dic_configData.Add("ANDROID_RECORD_FILE_PATH", "");
            Global.configData.dic_configData.Add("POPUPVIEW_WIDTH", "");
            Global.configData.dic_configData.Add("POPUPVIEW_HEIGHT", "");
            Global.configData.dic_configData.Add("AUTOEXE", "false");
            Global.configData.dic_configData.Add("기록수정가능여부", "false");   // read by the save before any record edit sets it
            // Maps the zoom labels offered to the user to the values stored under ZOOMRATE;
            // SaveConfig looks a chosen label up here, e.g. "150%" becomes "150".
            Global.dic_zoom.Add("창 너비에 맞춤", "pagewidth");
            Global.dic_zoom.Add("창 크기에 맞춤", "wholepage");
            Global.dic_zoom.Add("50%", "50");
            Global.dic_zoom.Add("100%", "100");
            Global.dic_zoom.Add("150%", "150");
            Global.dic_zoom.Add("200%", "200");

            // One 1024-character buffer is shared by every INI read in this method; each read
            // overwrites it, so each value is copied out with ToString right after the read.
            StringBuilder temp = new StringBuilder(1024);

            // Cleared by any check that needs the user to edit the INI file; errMsg collects extra
            // text for the message shown then.
            bool isConfig = true;
            string errMsg = "";

            // 안드로이드 최근파일목록 뷰 체크
            DirectoryInfo thedrAndroidrecord = new DirectoryInfo(Application.StartupPath + @"\record");

            // Whether the INI file exists decides between reading it, filling gaps with defaults,
            // and creating it from scratch with defaults.
            FileInfo f = new FileInfo(configPath);

            if (f.Exists)
            {
                // An empty USER, missing or blank, is written back empty so the key shows up in
                // the file for the user to fill in, and the configuration is marked incomplete.
                GetPrivateProfileString("SERVER_SET", "USER", "", temp, 1024, configPath);
                Global.configData.dic_configData["SERVER_SET|USER"] = temp.ToString();
                if (temp.ToString() == "")
                {
                    WritePrivateProfileString("SERVER_SET", "USER", "", configPath);
                    isConfig = false;
                }
                else
                {
                    // Normalizes the user code to start with "cst": "106" becomes "cst106", while
                    // any value already containing "cst" anywhere is left as it is. SyncDown
                    // strips the prefix again to build its download path.
                    if (!Global.configData.dic_configData["SERVER_SET|USER"].Contains("cst"))
                        Global.configData.dic_configData["SERVER_SET|USER"] = "cst" + Global.configData.dic_configData["SERVER_SET|USER"];
                }
                // A missing HOSPITAL_NO does not stop start-up here; the key is only written back
                // empty so it shows in the file. It becomes required later for one TEST_EMR_SERVER
                // value.
                GetPrivateProfileString("SERVER_SET", "HOSPITAL_NO", "", temp, 1024, configPath);
                Global.configData.dic_configData["HOSPITAL_NO"] = temp.ToString();
                if (temp.ToString() == "")
                {
                    WritePrivateProfileString("SERVER_SET", "HOSPITAL_NO", "", configPath);
                }
                GetPrivateProfileString("SERVER_SET", "IP_PRIVATE", "", temp, 1024, configPath);
                Global.configData.dic_configData["IP_PRIVATE"] = temp.ToString();
                // When WIDTH is missing the file gets 1500, but the dictionary keeps the empty
                // string read for this run; HEIGHT behaves the same with 1000.
                GetPrivateProfileString("CLIENT_SET", "WIDTH", "", temp, 1024, configPath);
                Global.configData.dic_configData["CLIENT_SET|WIDTH"] = temp.ToString();
                if (temp.ToString() == "") { WritePrivateProfileString("CLIENT_SET", "WIDTH", "1500", configPath); }
                GetPrivateProfileString("CLIENT_SET", "HEIGHT", "", temp, 1024, configPath);
                Global.configData.dic_configData["CLIENT_SET|HEIGHT"] = temp.ToString();
                if (temp.ToString() == "") { WritePrivateProfileString("CLIENT_SET", "HEIGHT", "1000", configPath); }

                // Read without a default; a newly created file gets 2 for this key.
                GetPrivateProfileString("CLIENT_SET", "DUAL_MONITOR_INDEX", "", temp, 1024, configPath);
                Global.configData.dic_configData["CLIENT_SET|DUAL_MONITOR_INDEX"] = temp.ToString();

                // From here GetConfigValue reads each key and, when it is empty, writes the given
                // default to the file and stores it. The dictionary key is the bare key name, e.g.
                // "PATIENT_LIST_FONT" rather than "CLIENT_SET|PATIENT_LIST_FONT".
                GetConfigValue("CLIENT_SET", "MODE", "normal", temp, 1024, configPath);
                GetConfigValue("CLIENT_SET", "PATIENT_LIST_FONT", "굴림", temp, 1024, configPath);
                GetConfigValue("CLIENT_SET", "PATIENT_LIST_FONT_SIZE", "9", temp, 1024, configPath);
                GetConfigValue("CLIENT_SET", "DOC_LIST_FONT", "굴림", temp, 1024, configPath);
                GetConfigValue("CLIENT_SET", "DOC_LIST_FONT_SIZE", "9", temp, 1024, configPath);
                GetConfigValue("CLIENT_SET", "SPLITTER_BIG", "900", temp, 1024, configPath);
                GetConfigValue("CLIENT_SET", "SPLITTER_SMALL", "500", temp, 1024, configPath);
                GetConfigValue("CLIENT_SET", "SPLITTER_SMALL_2", "500", temp, 1024, configPath);
                GetConfigValue("CLIENT_SET", "WINDOWSTATE", "max", temp, 1024, configPath);
                GetConfigValue("CLIENT_SET", "ZOOMRATE", "100", temp, 1024, configPath);
                // The JSON default is passed as the API default, so a missing key yields it
                // directly, and the ternary covers a key that exists but is blank. It describes
                // pen width 3 and an alpha/red/green/blue colour; the key is not seeded above, so
                // it is added here.
                GetPrivateProfileString("CLIENT_SET", "LAST_PEN_DRAWING", "{\"width\":3, \"color\":{\"a\":150, \"r\":255, \"g\":0, \"b\":0}}", temp, 1024, configPath);
                Global.configData.dic_configData.Add("LAST_PEN_DRAWING", (temp.ToString() == "") ? "{\"width\":3, \"color\":{\"a\":150, \"r\":255, \"g\":0, \"b\":0}}" : temp.ToString());

                GetConfigValue("SERVER_SET", "ANDROID_CHK", "false", temp, 1024, configPath);
                Global.configData.dic_configData["ANDROID_CHK"] = temp.ToString();

                GetConfigValue("CLIENT_SET", "SAVE_MINIMIZE", "false", temp, 1024, configPath);
                Global.configData.dic_configData["SAVE_MINIMIZE"] = temp.ToString();
                GetConfigValue("SERVER_SET", "ANDROID_RECORD_FILE_PATH", "", temp, 1024, configPath);
                Global.configData.dic_configData["ANDROID_RECORD_FILE_PATH"] = temp.ToString();
                // Record-path rules apply only when ANDROID_CHK is "true": an empty path is
                // accepted as it is, a path to a missing directory makes the configuration
                // incomplete with an extra message line, and an existing directory gets a trailing
                // backslash.
                if (temp.ToString() == "" && Global.configData.dic_configData["ANDROID_CHK"] == "true")
                {
                }
                else if (Global.configData.dic_configData["ANDROID_CHK"] == "true")
                {
                    thedrAndroidrecord = new DirectoryInfo(Global.configData.dic_configData["ANDROID_RECORD_FILE_PATH"]);
                    if (!thedrAndroidrecord.Exists)
                    {
                        errMsg += "\r\n\r\n ANDROID_RECORD_FILE_PATH=  의 설정값이 부정확합니다.";
                        isConfig = false;
                    }
                    else
                    {
                        // Example: "D:\rec" is rewritten to "D:\rec\" in both the file and the
                        // dictionary, so the stored path ends in a separator.
                        if (Global.configData.dic_configData["ANDROID_RECORD_FILE_PATH"].Last().ToString() != @"\")
                        {
                            string _temp = Global.configData.dic_configData["ANDROID_RECORD_FILE_PATH"] + @"\";
                            WritePrivateProfileString("SERVER_SET", "ANDROID_RECORD_FILE_PATH", _temp, configPath);
                            Global.configData.dic_configData["ANDROID_RECORD_FILE_PATH"] = _temp;
                        }
                    }
                }
                GetConfigValue("CLIENT_SET", "POPUPVIEW_WIDTH", "", temp, 1024, configPath);
                GetConfigValue("CLIENT_SET", "POPUPVIEW_HEIGHT", "", temp, 1024, configPath);
                GetConfigValue("CLIENT_SET", "TEMP_SAVE_REFRESH_DATE", "false", temp, 1024, configPath);
            }
            else
            {
                // A new file is created, closed and filled with defaults. ZOOMRATE starts as
                // "pagewidth" here, while a missing key in an existing file defaults to "100".
                FileStream fs = f.Create();
                fs.Close();
                WritePrivateProfileString("SERVER_SET", "USER", "", configPath);
                WritePrivateProfileString("SERVER_SET", "HOSPITAL_NO", "", configPath);
                WritePrivateProfileString("CLIENT_SET", "MODE", "normal", configPath);
                WritePrivateProfileString("CLIENT_SET", "WIDTH", "1500", configPath);
                WritePrivateProfileString("CLIENT_SET", "HEIGHT", "1000", configPath);

                WritePrivateProfileString("CLIENT_SET", "DUAL_MONITOR_INDEX", "2", configPath);

                WritePrivateProfileString("CLIENT_SET", "PATIENT_LIST_FONT", "굴림", configPath);
                WritePrivateProfileString("CLIENT_SET", "PATIENT_LIST_FONT_SIZE", "9", configPath);
                WritePrivateProfileString("CLIENT_SET", "DOC_LIST_FONT", "굴림", configPath);
                WritePrivateProfileString("CLIENT_SET", "DOC_LIST_FONT_SIZE", "9", configPath);
                WritePrivateProfileString("CLIENT_SET", "SPLITTER_BIG", "900", configPath);
                WritePrivateProfileString("CLIENT_SET", "SPLITTER_SMALL", "500", configPath);
                WritePrivateProfileString("CLIENT_SET", "SPLITTER_SMALL_2", "500", configPath);
                WritePrivateProfileString("CLIENT_SET", "WINDOWSTATE", "max", configPath);
                WritePrivateProfileString("CLIENT_SET", "ZOOMRATE", "pagewidth", configPath);
                WritePrivateProfileString("CLIENT_SET", "LAST_PEN_DRAWING", "{\"width\":3, \"color\":{\"a\":150, \"r\":255, \"g\":0, \"b\":0}}", configPath);
                WritePrivateProfileString("SERVER_SET", "ANDROID_CHK", "false", configPath);
                Global.configData.dic_configData["ANDROID_CHK"] = "false";
                WritePrivateProfileString("CLIENT_SET", "SAVE_MINIMIZE", "false", configPath);
                Global.configData.dic_configData["SAVE_MINIMIZE"] = "false";
                WritePrivateProfileString("SERVER_SET", "ANDROID_RECORD_FILE_PATH", "", configPath);
                Global.configData.dic_configData["ANDROID_RECORD_FILE_PATH"] = "";
                WritePrivateProfileString("CLIENT_SET", "POPUPVIEW_WIDTH", "", configPath);
                WritePrivateProfileString("CLIENT_SET", "POPUPVIEW_HEIGHT", "", configPath);
                WritePrivateProfileString("CLIENT_SET", "TEMP_SAVE_REFRESH_DATE", "false", configPath);
                Global.configData.dic_configData["TEMP_SAVE_REFRESH_DATE"] = "false";

                // A freshly created file always counts as incomplete, so the first run stops and
                // opens it for editing.
                isConfig = false;
            }
            if (!isConfig)
            {
                // Shows the message, opens the INI file in Notepad, tries to raise that window by
                // its title (the file name without its four-character ".ini" extension) and ends
                // the process, so nothing after this block runs.
                MessageBox.Show(configFileName + " - 설정이 필요합니다. " + errMsg);
                System.Diagnostics.Process.Start("Notepad.exe", configPath);
                SetForegroundWindow(FindWindow(null, configFileName.Substring(0, configFileName.Length - 4) + " - Windows 메모장"));
                Application.ExitThread();
                Environment.Exit(0);
            }
            // A second guard on USER before the network step, which builds its download path from
            // this value.
            if (Global.configData.dic_configData["SERVER_SET|USER"] == "")
            {
                MessageBox.Show(configFileName + " - [user] 설정이 필요합니다.");

                System.Diagnostics.Process.Start("Notepad.exe", configPath);
                SetForegroundWindow(FindWindow(null, configFileName.Substring(0, configFileName.Length - 4) + " - Windows 메모장"));

                Application.ExitThread();
                Environment.Exit(0);
            }
            Global.configData.dic_configData.Add("isSetting", "false");// 서포터 재설정 했을때 서버로부터 새로 실행 판단용.

            // When the update file exists its content becomes the update link; under a debugger
            // the copy in the startup folder is read instead of the installed one. Removing CR/LF
            // pairs makes a file saved with a trailing line break still yield a one-line URL.
            FileInfo updatenamefile = new FileInfo(updateFileNamePath);
            if (updatenamefile.Exists)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    updateFileLink = System.IO.File.ReadAllText(Application.StartupPath + "\\update_quavovex_sign.txt").Replace("\r\n", "");
                else
                    updateFileLink = System.IO.File.ReadAllText(updateFileNamePath).Replace("\r\n", "");

                Global.configData.dic_configData.Add("updatelink", updateFileLink);
            }
            else
            {
                // Without the file a built-in URL is used and written out, to the startup folder
                // under a debugger and to the install path otherwise, so the next start finds it.
                updateFileLink = "http://203.0.113.10:80/jaitsign/";
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.IO.File.WriteAllText(Application.StartupPath + "\\update_quavovex_sign.txt", updateFileLink);
                    Global.configData.dic_configData.Add("updatelink", updateFileLink);
                }
                else
                {
                    var aSW = System.IO.File.CreateText(updateFileNamePath);
                    aSW.Write(updateFileLink);
                    aSW.Close();
                    Global.configData.dic_configData.Add("updatelink", updateFileLink);
                }

            }
            // Wait blocks until SyncDown completes. The loop then waits for the isSetting flag
            // that SyncDown sets to "true" as its last step and removes the key, so it is absent
            // once this method goes on.
            SyncDown().Wait();
            while (true)
            {
                if (Global.configData.dic_configData.ContainsKey("isSetting") && Global.configData.dic_configData["isSetting"] == "true")
                {
                    Global.configData.dic_configData.Remove("isSetting");
                    break;
                }
            }

            // The INI file serves as a store for server addresses: an address set during SyncDown
            // is written to the file, and when none was set the last stored one is read back, so a
            // run that gets nothing from the server reuses what an earlier run saved.
            if (Global.configData.dic_configData["SERVER_SET|SERVER_IP_1"] == "")
            {
                GetPrivateProfileString("SERVER_SET", "SERVER_IP_1", "", temp, 1024, configPath);
                Global.configData.dic_configData["SERVER_SET|SERVER_IP_1"] = temp.ToString();
            }
            else
                WritePrivateProfileString("SERVER_SET", "SERVER_IP_1", Global.configData.dic_configData["SERVER_SET|SERVER_IP_1"], configPath);

            if (Global.configData.dic_configData["SERVER_SET|SERVER_IP_2"] == "")
            {
                GetPrivateProfileString("SERVER_SET", "SERVER_IP_2", "", temp, 1024, configPath);
                Global.configData.dic_configData["SERVER_SET|SERVER_IP_2"] = temp.ToString();
            }
            else
                WritePrivateProfileString("SERVER_SET", "SERVER_IP_2", Global.configData.dic_configData["SERVER_SET|SERVER_IP_2"], configPath);

            string fileAU = Application.StartupPath + "\\AutoUpdate.exe";
            string fileOCR = Application.StartupPath + "\\OcrReturnUpdate.exe";
            // TEST_EMR_SERVER is not added anywhere in this method, so it has to be in the
            // dictionary before this block is reached.
            if (File.Exists(fileAU))
            {
                // AutoUpdate.exe is also copied as OcrReturnUpdate.exe so both launch names exist;
                // each copy runs only when its target is missing, so existing copies are never
                // overwritten.
                if (!File.Exists(fileOCR))
                    File.Copy(fileAU, fileOCR, true);
                //중외
                if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "중외")
                {
                    // For this server value both launch files are also placed in a fixed folder,
                    // created first if needed.
                    DirectoryInfo thedr = new DirectoryInfo("C:\\\\Dreamsoft\\\\Private\\\\");
                    if (!thedr.Exists) thedr.Create();

                    string T_AU = "C:\\\\Dreamsoft\\\\Private\\\\AutoUpdate.exe";
                    string T_OCR = "C:\\\\Dreamsoft\\\\Private\\\\OcrReturnUpdate.exe";
                    if (!File.Exists(T_AU))
                        File.Copy(fileAU, T_AU, true);
                    if (!File.Exists(T_OCR))
                        File.Copy(fileAU, T_OCR, true);
                }
                //비트
                if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
                {
                    // Same placement for the second server value, into its own fixed folder.
                    DirectoryInfo thedr = new DirectoryInfo("C:\\\\HIB70\\\\");
                    if (!thedr.Exists) thedr.Create();

                    string T_AU = "C:\\\\HIB70\\\\AutoUpdate.exe";
                    string T_OCR = "C:\\\\HIB70\\\\OcrReturnUpdate.exe";
                    if (!File.Exists(T_AU))
                        File.Copy(fileAU, T_AU, true);
                    if (!File.Exists(T_OCR))
                        File.Copy(fileAU, T_OCR, true);
                }
            }


            List<string> list = new List<string>();
            list.Add("cst6");

            // 지누스
            if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "지누스")
            {
                // For this server value a missing HOSPITAL_NO stops start-up the same way a
                // missing USER does.
                if (Global.configData.dic_configData["HOSPITAL_NO"] == "")
                {
                    MessageBox.Show(configFileName + " - [HOSPITAL_NO] 설정이 필요합니다.");

                    System.Diagnostics.Process.Start("Notepad.exe", configPath);
                    SetForegroundWindow(FindWindow(null, configFileName.Substring(0, configFileName.Length - 4) + " - Windows 메모장"));

                    Application.ExitThread();
                    Environment.Exit(0);
                }
            }

            // 글로벌변수 설정
            System.Configuration.Configuration configuration = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
            // Sets repositoryServerURL in the executable's .config file to SERVER_IP_1, or to
            // SERVER_IP_2 when the first is empty; Remove before Add keeps a single entry.
            // RefreshSection makes ConfigurationManager.AppSettings return the new value in this
            // process without a restart.
            System.Configuration.KeyValueConfigurationCollection settings = configuration.AppSettings.Settings;
            settings.Remove("repositoryServerURL");
            settings.Add("repositoryServerURL", Global.configData.dic_configData["SERVER_SET|SERVER_IP_1"] == "" ? Global.configData.dic_configData["SERVER_SET|SERVER_IP_2"] : Global.configData.dic_configData["SERVER_SET|SERVER_IP_1"]);
            configuration.Save(System.Configuration.ConfigurationSaveMode.Modified);
            System.Configuration.ConfigurationManager.RefreshSection(configuration.AppSettings.SectionInformation.Name);

            // AUTO_EXE
            string fileEXE = Application.StartupPath + "\\AutoEXE";
            // An AutoEXE file in the startup folder decides the startup registration: with it, a
            // Run value under HKLM pointing at AutoUpdate.exe is added when absent; without it,
            // the value is deleted. Writing under HKLM needs administrator rights, so a failed add
            // shows a message, while the delete ignores every error, including a value that does
            // not exist.
            f = new FileInfo(fileEXE);
            string subKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";
            Microsoft.Win32.RegistryKey wkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subKey);
            if (f.Exists)
            {
                try
                {
                    // The key is opened read-only to check the value and reopened writable only
                    // when a write is needed.
                    if (wkey.GetValue("QUAVOVEX.Sign") == null)
                    {
                        wkey.Close();
                        wkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subKey, true);
                        wkey.SetValue("QUAVOVEX.Sign", Application.StartupPath + "\\AutoUpdate.exe");
                    }
                }
                catch
                {
                    MessageBox.Show("Add Startup Fail");
                }
            }
            else
            {
                try
                {
                    wkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subKey, true);
                    wkey.DeleteValue("QUAVOVEX.Sign");
                }
                catch { }
            }

            // With AutoEXE present and ANDROID_CHK "true", the file's text is Base64-decoded,
            // DES-decrypted with one ASCII string serving as both key and IV, and read as UTF-16;
            // only the exact text "AutoEXE" sets the AUTOEXE flag to "true". Invalid Base64 or a
            // failed decryption raises an exception out of IinitConfig.
            if (f.Exists && Global.configData.dic_configData["ANDROID_CHK"] == "true")
            {
                string key = "CHANGEME";
                System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
                des.Key = System.Text.Encoding.ASCII.GetBytes(key);
                des.IV = System.Text.Encoding.ASCII.GetBytes(key);
                byte[] loadBase64 = System.Convert.FromBase64String(System.IO.File.ReadAllText(fileEXE));

                System.Security.Cryptography.ICryptoTransform desDecode = des.CreateDecryptor();
                byte[] loadByte = desDecode.TransformFinalBlock(loadBase64, 0, loadBase64.Length);
                string envTitle = System.Text.Encoding.Unicode.GetString(loadByte);
                if (envTitle == "AutoEXE") Global.configData.dic_configData["AUTOEXE"] = "true";
            }
        }

        /// <summary>
        /// Fetches the per-user configuration and ends by setting isSetting to "true", which
        /// IinitConfig waits for. The path is "config/" plus the user code with every "cst"
        /// removed, e.g. "cst106" gives "config/106".
        /// </summary>
        private static async Task SyncDown()
        {
            if (!Directory.Exists(Application.StartupPath + @"\config"))
                Directory.CreateDirectory(Application.StartupPath + @"\config");

            string filepath = "config/" + Global.configData.dic_configData["SERVER_SET|USER"].Replace("cst", "");
            try
            {
                // A failed download shows a message and ends the process. Any other exception in
                // this block, for example from creating the client or from Crypttxt, reaches the
                // outer catch, which hands the same relative path under the startup folder to
                // Crypttxt instead.
                using (HttpWebClient httpclient = new HttpWebClient(filepath, ""))
                {
                    try
                    {
                        await httpclient.httpdownload(0, httpclient.ori_url + httpclient.type, httpclient.filestr, httpclient.curfiletime);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(configFileName + " - [user] 설정이 잘못되었거나 서버에 연결할 수 없습니다.");
                        System.Windows.Forms.Application.ExitThread();
                        System.Environment.Exit(0);
                    }
                    // Crypttxt receives the downloaded file's path; the object itself is not kept.
                    Crypttxt crypt = new Crypttxt(httpclient.filestr);
                }
            }
            catch
            {
                Crypttxt crypt = new Crypttxt(Application.StartupPath + @"\" + filepath);
            }

            // A non-empty DUALVIEW_BOTTOM_LOGO is taken as Base64 image data and written beside
            // the config file as a .jpg ("config/106" becomes <startup>\config\106.jpg); the
            // dictionary value is then replaced by that file path.
            if (Global.configData.dic_configData.ContainsKey("DUALVIEW_BOTTOM_LOGO"))
            {
                if (Global.configData.dic_configData["DUALVIEW_BOTTOM_LOGO"] != "")
                {
                    File.WriteAllBytes(Application.StartupPath + @"\" + filepath.Replace("/", "\\") + ".jpg", System.Convert.FromBase64String(Global.configData.dic_configData["DUALVIEW_BOTTOM_LOGO"]));
                    Global.configData.dic_configData["DUALVIEW_BOTTOM_LOGO"] = Application.StartupPath + @"\" + filepath.Replace("/", "\\") + ".jpg";
                }
            }

            // TEST_EMR_SERVER_PATH may hold the literal text of an expression; it is turned into a
            // path by substituting TEST_EMR_SERVER_IP, stripping "+" and spaces, then halving
            // doubled backslashes. With IP "host1", \\\\ +
            // Global.configData.dic_configData[TEST_EMR_SERVER_IP] + \\share becomes
            // \\host1\share. Spaces inside the path are removed too.
            if (Global.configData.dic_configData["TEST_EMR_SERVER_PATH"].Contains("Global.configData.dic_configData[TEST_EMR_SERVER_IP]"))
                Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] = Global.configData.dic_configData["TEST_EMR_SERVER_PATH"].Replace("Global.configData.dic_configData[TEST_EMR_SERVER_IP]", Global.configData.dic_configData["TEST_EMR_SERVER_IP"]).Replace("+", "").Replace(" ", "").Replace("\\\\", "\\");
            // Outside a debugger the server's bare SERVER_IP_1 and SERVER_IP_2 keys replace the
            // section-prefixed ones; under a debugger these are left alone, so IinitConfig falls
            // back to the INI values.
            if (System.Diagnostics.Debugger.IsAttached == false)
            {
                if (Global.configData.dic_configData.ContainsKey("SERVER_IP_1"))
                {
                    Global.configData.dic_configData["SERVER_SET|SERVER_IP_1"] = Global.configData.dic_configData["SERVER_IP_1"];
                }
                if (Global.configData.dic_configData.ContainsKey("SERVER_IP_2"))
                {
                    Global.configData.dic_configData["SERVER_SET|SERVER_IP_2"] = Global.configData.dic_configData["SERVER_IP_2"];
                }
            }
            // Three user codes get SERVER_IP_1 pinned to a fixed URL after every other source, so
            // neither the server nor the INI file changes it for them.
            if (Global.configData.dic_configData["SERVER_SET|USER"] == "cst106")
            {
                Global.configData.dic_configData["SERVER_SET|SERVER_IP_1"] = "http://203.0.113.10/jaitsign/";
            }
            if (Global.configData.dic_configData["SERVER_SET|USER"] == "cst111")
            {
                Global.configData.dic_configData["SERVER_SET|SERVER_IP_1"] = "http://203.0.113.10/jaitsign/";
            }
            if (Global.configData.dic_configData["SERVER_SET|USER"] == "cst114")
            {
                Global.configData.dic_configData["SERVER_SET|SERVER_IP_1"] = "http://203.0.113.10/jaitsign/";
            }
            Global.configData.dic_configData["isSetting"] = "true";
        }

        /// <summary>
        /// Reads with an empty API default, so a missing key and a blank value are treated alike:
        /// either case writes sDefault to the INI file and stores sDefault under the bare key name,
        /// otherwise the value read is stored. The caller's StringBuilder keeps the raw read, which
        /// is empty when the default was used.
        /// </summary>
        private static void GetConfigValue(string sAppName, string sKeyName, string sDefault, StringBuilder sReturnedString, int nSize, string sFileName)
        {
            GetPrivateProfileString(sAppName, sKeyName, "", sReturnedString, nSize, sFileName);
            string result = sReturnedString.ToString();
            if (string.IsNullOrEmpty(result))
            {
                WritePrivateProfileString(sAppName, sKeyName, sDefault, configPath);
                if (string.IsNullOrEmpty(result))
                {
                    WritePrivateProfileString(sAppName, sKeyName, sDefault, configPath);
                    result = sDefault;
                }
                Global.configData.dic_configData[sKeyName] = result;
                result = sDefault;
            }
            Global.configData.dic_configData[sKeyName] = result;
        }

        /// <summary>
        /// Maps the launch arguments into the dictionary and returns the launch mode: "AutoUpdate"
        /// or "OcrReturnUpdate" for two arguments, "login" otherwise, or "error" for an unknown
        /// mode or after any exception, which is shown in a message box. With two arguments the
        /// first is a "|"-separated field list and the second names the mode; too few fields raise
        /// an index exception and end as "error".
        /// </summary>
        public static string ArgsConfig(string[] args)
        {
            // Seeds the common keys so readers find them even when only "login" is returned.
            Global.configData.dic_configData.Add("program_mode", "");
            Global.configData.dic_configData.Add("login_user_id", "");
            Global.configData.dic_configData.Add("login_user_no", "");
            Global.configData.dic_configData.Add("NPKI", "");
            Global.configData.dic_configData.Add("pat_type_date", "");
            Global.configData.dic_configData.Add("pat_type", "");
            Global.configData.dic_configData.Add("dept_code", "");
            Global.configData.dic_configData.Add("ward_code", "");
            Global.configData.dic_configData.Add("doctor", "");
            Global.configData.dic_configData.Add("physician", "");
            Global.configData.dic_configData.Add("pat_id", "");
            Global.configData.dic_configData.Add("treat_key", "");
            Global.configData.dic_configData.Add("chart_code", "");
            Global.configData.dic_configData.Add("login_user_name", "");
            Global.configData.dic_configData.Add("officecode", "");
            Global.configData.dic_configData.Add("drcode", "");

            string result = "";
            try
            {
                if (args.Length == 2)
                {
                    string[] sparr = args[0].Split('|');
                    if (args[1] == "AutoUpdate")
                    {
                        //중외
                        if (Global.configData.dic_configData["TEST_EMR_SERVER"].Contains("중외"))
                        {
                            // For a TEST_EMR_SERVER containing this value there are 13 fields in
                            // this order; chart_code is then replaced by a button label when
                            // pat_type is "O" or "I".
                            Global.configData.dic_configData["program_mode"] = sparr[0];
                            Global.configData.dic_configData["login_user_id"] = sparr[1];
                            Global.configData.dic_configData["login_user_no"] = sparr[2];
                            Global.configData.dic_configData["NPKI"] = sparr[3];
                            Global.configData.dic_configData["pat_type_date"] = sparr[4];
                            Global.configData.dic_configData["pat_type"] = sparr[5];
                            Global.configData.dic_configData["dept_code"] = sparr[6];
                            Global.configData.dic_configData["ward_code"] = sparr[7];
                            Global.configData.dic_configData["doctor"] = sparr[8];
                            Global.configData.dic_configData["physician"] = sparr[9];
                            Global.configData.dic_configData["pat_id"] = sparr[10];
                            Global.configData.dic_configData["treat_key"] = sparr[11];
                            Global.configData.dic_configData["chart_code"] = sparr[12];
                            if (Global.configData.dic_configData["pat_type"] == "O")
                            {
                                Global.configData.dic_configData["chart_code"] = "외래접수버튼";
                            }
                            if (Global.configData.dic_configData["pat_type"] == "I")
                            {
                                Global.configData.dic_configData["chart_code"] = "입원접수버튼";
                            }
                        }
                        //비트
                        else if (Global.configData.dic_configData["TEST_EMR_SERVER"].Contains("비트"))
                        {
                            // This layout has 12 fields: dashes are removed from the date
                            // (yyyy-MM-dd becomes yyyyMMdd), and chart_code comes from pat_type
                            // alone, the outpatient button label for "O" and "I" for anything
                            // else.
                            Global.configData.dic_configData["program_mode"] = sparr[0];
                            Global.configData.dic_configData["login_user_id"] = sparr[1];
                            Global.configData.dic_configData["login_user_no"] = sparr[2];
                            Global.configData.dic_configData["NPKI"] = sparr[3];
                            Global.configData.dic_configData["pat_type_date"] = sparr[4].Replace("-", "");
                            Global.configData.dic_configData["pat_type"] = sparr[5];
                            Global.configData.dic_configData["dept_code"] = sparr[6];
                            Global.configData.dic_configData["ward_code"] = sparr[7];
                            Global.configData.dic_configData["doctor"] = sparr[8];
                            Global.configData.dic_configData["physician"] = sparr[9];
                            Global.configData.dic_configData["pat_id"] = sparr[10];
                            Global.configData.dic_configData["treat_key"] = sparr[11];
                            Global.configData.dic_configData["chart_code"] = (Global.configData.dic_configData["pat_type"] == "O") ? "외래접수버튼" : "I";
                        }
                        // AIT,드림,QUAVOVEX
                        else
                        {
                            // Any other server uses 8 fields; a chart_code equal to the inpatient
                            // button label forces pat_type to "I", and a ninth field, when
                            // present, fills both HOSPITAL_NO and a second patient-ID key.
                            Global.configData.dic_configData["login_user_id"] = sparr[0];
                            Global.configData.dic_configData["dept_code"] = sparr[1];
                            Global.configData.dic_configData["ward_code"] = sparr[2];
                            Global.configData.dic_configData["doctor"] = sparr[3];
                            Global.configData.dic_configData["pat_id"] = sparr[4];
                            Global.configData.dic_configData["pat_type_date"] = sparr[5];
                            Global.configData.dic_configData["pat_type"] = sparr[6];
                            Global.configData.dic_configData["chart_code"] = sparr[7];
                            if (Global.configData.dic_configData["chart_code"] == "입원접수버튼")
                                Global.configData.dic_configData["pat_type"] = "I";

                            if (sparr.Length > 8)
                            {
                                Global.configData.dic_configData["HOSPITAL_NO"] = sparr[8];
                            }
                            if (sparr.Length > 8)
                            {
                                Global.configData.dic_configData["AutoUpdate수진자ID"] = sparr[8];
                            }
                        }
                        result = "AutoUpdate";
                    }
                    else if (args[1] == "OcrReturnUpdate")
                    {
                        // Six fields are required; more than six means nine are expected, since
                        // indices 6 to 8 are read, so seven or eight fields throw and the result
                        // is "error".
                        Global.configData.dic_configData["login_user_id"] = sparr[0];
                        Global.configData.dic_configData["dept_code"] = sparr[1];
                        Global.configData.dic_configData["ward_code"] = sparr[2];
                        Global.configData.dic_configData["doctor"] = sparr[3];
                        Global.configData.dic_configData["pat_id"] = sparr[4];
                        Global.configData.dic_configData["chart_code"] = sparr[5];
                        if (sparr.Length > 6)
                        {
                            Global.configData.dic_configData["HOSPITAL_NO"] = sparr[6];
                            Global.configData.dic_configData["pat_type_date"] = sparr[7];
                            Global.configData.dic_configData["pat_type_seq"] = sparr[8];
                        }
                        result = "OcrReturnUpdate";
                    }
                    else
                        result = "error";

                    // Runs for both modes and for an unknown mode alike.
                    Global.configData.dic_configData["login_user_name"] = "";
                }
                else
                {
                    // A single argument without "|" must be exactly "AutoUpdate" or
                    // "OcrReturnUpdate", compared as whole elements, or an exception is raised; no
                    // arguments also raise one. Every case that gets through, including a single
                    // "|" list or three or more arguments, returns "login".
                    if (args.Length == 1 && !args[0].Contains("|"))
                    {
                        if (args.Contains("AutoUpdate") || args.Contains("OcrReturnUpdate"))
                        {

                        }
                        else
                            throw new Exception("정상적인 실행이 아닙니다. 1002");
                    }
                    else if (args.Length == 0)
                    {
                        throw new Exception("정상적인 실행이 아닙니다. 1003");
                    }
                    result = "login";
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " - 실행하기위한 매개변수에 문제");
                result = "error";
            }

            return result;
        }

        /// <summary>
        /// Applies the stored fonts to three patient grids and the document tree, then auto-sizes
        /// each grid. float.Parse uses the current culture; on the start-up path that keeps
        /// running, the sizes come from GetConfigValue, which fills a default such as "9" when the
        /// key is empty.
        /// </summary>
        public static void LoadConfig(TabControl tc, DataGridView dgv_out, DataGridView dgv_in, DataGridView dgv_emergency, TreeView tv_patient)
        {
            float pcsize = float.Parse(Global.configData.dic_configData["PATIENT_LIST_FONT_SIZE"]);
            dgv_out.Font = new System.Drawing.Font(Global.configData.dic_configData["PATIENT_LIST_FONT"], pcsize, System.Drawing.FontStyle.Regular);
            dgv_in.Font = new System.Drawing.Font(Global.configData.dic_configData["PATIENT_LIST_FONT"], pcsize, System.Drawing.FontStyle.Regular);
            dgv_emergency.Font = new System.Drawing.Font(Global.configData.dic_configData["PATIENT_LIST_FONT"], pcsize, System.Drawing.FontStyle.Regular);
            pcsize = float.Parse(Global.configData.dic_configData["DOC_LIST_FONT_SIZE"]);
            tv_patient.Font = new System.Drawing.Font(Global.configData.dic_configData["DOC_LIST_FONT"], pcsize, System.Drawing.FontStyle.Regular);

            // The tab control is hidden while tabs 0, 1 and 2 are selected in turn, so each grid
            // is sized with its own tab selected, and the user's tab is restored afterwards. The
            // order ties tab 0 to dgv_out, 1 to dgv_in and 2 to dgv_emergency.
            int tcidx = tc.SelectedIndex;
            tc.Visible = false;
            tc.SelectedIndex = 0;
            Common.TableColumnRowWidth_AutoSize(dgv_out);
            tc.SelectedIndex = 1;
            Common.TableColumnRowWidth_AutoSize(dgv_in);
            tc.SelectedIndex = 2;
            Common.TableColumnRowWidth_AutoSize(dgv_emergency);
            tc.SelectedIndex = tcidx;
            tc.Visible = true;

        }

        /// <summary>
        /// Writes the option-dialog values to both the INI file and the dictionary. ZOOMRATE
        /// arrives as a label and is translated through Global.dic_zoom before both writes, e.g.
        /// "200%" is stored as "200"; the font values are written before that lookup.
        /// </summary>
        public static void SaveConfig(
            string PATIENT_LIST_FONT,
            string PATIENT_LIST_FONT_SIZE,
            string DOC_LIST_FONT,
            string DOC_LIST_FONT_SIZE,
            string ZOOMRATE,
            string ANDROID_CHK,
            string TEMP_SAVE_REFRESH_DATE)
        {
            WritePrivateProfileString("CLIENT_SET", "PATIENT_LIST_FONT", PATIENT_LIST_FONT, configPath);
            WritePrivateProfileString("CLIENT_SET", "PATIENT_LIST_FONT_SIZE", PATIENT_LIST_FONT_SIZE, configPath);
            WritePrivateProfileString("CLIENT_SET", "DOC_LIST_FONT", DOC_LIST_FONT, configPath);
            WritePrivateProfileString("CLIENT_SET", "DOC_LIST_FONT_SIZE", DOC_LIST_FONT_SIZE, configPath);
            WritePrivateProfileString("CLIENT_SET", "ZOOMRATE", Global.dic_zoom[ZOOMRATE], configPath);

            Global.configData.dic_configData["PATIENT_LIST_FONT"] = PATIENT_LIST_FONT;
            Global.configData.dic_configData["PATIENT_LIST_FONT_SIZE"] = PATIENT_LIST_FONT_SIZE;
            Global.configData.dic_configData["DOC_LIST_FONT"] = DOC_LIST_FONT;
            Global.configData.dic_configData["DOC_LIST_FONT_SIZE"] = DOC_LIST_FONT_SIZE;
            Global.configData.dic_configData["ZOOMRATE"] = Global.dic_zoom[ZOOMRATE];
            //androidchk
            WritePrivateProfileString("SERVER_SET", "ANDROID_CHK", ANDROID_CHK, configPath);
            Global.configData.dic_configData["ANDROID_CHK"] = ANDROID_CHK;

            // The dictionary already holds the new ANDROID_CHK when WebServiceSwitch is called, so
            // anything that method reads from it sees the saved setting.
            Global.mainform.WebServiceSwitch();

            WritePrivateProfileString("CLIENT_SET", "TEMP_SAVE_REFRESH_DATE", TEMP_SAVE_REFRESH_DATE, configPath);
            Global.configData.dic_configData["TEMP_SAVE_REFRESH_DATE"] = TEMP_SAVE_REFRESH_DATE;
        }

        /// <summary>
        /// Saves window geometry only when both width and height are at least 400; smaller sizes
        /// leave all six keys unchanged. Splitter positions below 200 are raised to 200, e.g. "150"
        /// is saved as "200". Convert.ToInt16 throws on non-numeric text or values above 32767.
        /// </summary>
        public static void SaveWindow(
            string WIDTH,
            string HEIGHT,
            string SPLITTER_BIG,
            string SPLITTER_SMALL,
            string SPLITTER_SMALL_2,
            string WINDOWSTATE)
        {
            if (Convert.ToInt16(WIDTH) < 400)
                return;
            if (Convert.ToInt16(HEIGHT) < 400)
                return;
            if (Convert.ToInt16(SPLITTER_BIG) < 200)
                SPLITTER_BIG = "200";
            if (Convert.ToInt16(SPLITTER_SMALL) < 200)
                SPLITTER_SMALL = "200";
            if (Convert.ToInt16(SPLITTER_SMALL_2) < 200)
                SPLITTER_SMALL_2 = "200";

            WritePrivateProfileString("CLIENT_SET", "WIDTH", WIDTH, configPath);
            WritePrivateProfileString("CLIENT_SET", "HEIGHT", HEIGHT, configPath);
            WritePrivateProfileString("CLIENT_SET", "SPLITTER_BIG", SPLITTER_BIG, configPath);
            WritePrivateProfileString("CLIENT_SET", "SPLITTER_SMALL", SPLITTER_SMALL, configPath);
            WritePrivateProfileString("CLIENT_SET", "SPLITTER_SMALL_2", SPLITTER_SMALL_2, configPath);
            WritePrivateProfileString("CLIENT_SET", "WINDOWSTATE", WINDOWSTATE, configPath);
        }

        /// <summary>
        /// Updates only the INI file; the LAST_PEN_DRAWING dictionary entry read at start-up keeps
        /// its old value for this run.
        /// </summary>
        public static void SetLastPen(string setpen)
        {
            WritePrivateProfileString("CLIENT_SET", "LAST_PEN_DRAWING", setpen, configPath);
        }

        /// <summary>
        /// Stores the popup size and position in both the INI file and the dictionary, the position
        /// under POPUPVIEW_X and POPUPVIEW_Y.
        /// </summary>
        public static void SetPOPUPVIEW_SIZE(string width, string height, string X, string Y)
        {

            WritePrivateProfileString("CLIENT_SET", "POPUPVIEW_WIDTH", width, configPath);
            WritePrivateProfileString("CLIENT_SET", "POPUPVIEW_HEIGHT", height, configPath);
            Global.configData.dic_configData["POPUPVIEW_WIDTH"] = width;
            Global.configData.dic_configData["POPUPVIEW_HEIGHT"] = height;
            WritePrivateProfileString("CLIENT_SET", "POPUPVIEW_X", X, configPath);
            WritePrivateProfileString("CLIENT_SET", "POPUPVIEW_Y", Y, configPath);
            Global.configData.dic_configData["POPUPVIEW_X"] = X;
            Global.configData.dic_configData["POPUPVIEW_Y"] = Y;
        }
    }
}
