/*
 * Keeps a local file in the application folder in step with a copy on an update server, whose base
 * URL comes from the updatelink config entry. The constructor picks a path by type. For AutoUpdate
 * it reads the local file version and write time and starts httpdownload without awaiting it,
 * while for config it only records the local size and write time. httpdownload probes the server
 * and compares the response's Last-Modified with the local write time. It downloads only when they
 * differ, then stamps the file with the server time so the next run sees a match.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using System.IO;
using System.Net;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;

namespace QUAVOVEX.Sign.Class
{
    public class HttpWebClient : IDisposable
    {
        private bool disposedValue;

        public string type = "";
        public string value = "";
        /// <summary>
        /// This default base URL is replaced in the constructor by the updatelink entry. The remote
        /// file URL is this base plus type.
        /// </summary>
        public string ori_url = "http://203.0.113.10/jaitsign/";
        public string localversion = "0.1";
        public string curfiletime = "";
        public string filestr = "";

        public HttpWebClient(string mtype, string mvalue)
        {
            type = mtype;
            value = mvalue;
            // type serves as both the local file name and the remote path suffix, so one value
            // names both ends of the sync.
            filestr = Application.StartupPath + "\\"+type;
            // The indexer throws KeyNotFoundException unless updatelink was loaded into the config
            // dictionary beforehand.
            ori_url = Global.configData.dic_configData["updatelink"];
            if (type.Contains("AutoUpdate"))
                UpdateVersionFileCheck();
            if(type.Contains("config"))
            {
                ConfigFileCheck();
            }

        }


        public async Task ServerUrlCheck()
        {


        }

        private void UpdateVersionFileCheck()
        {
            if (File.Exists(filestr))
            {
                FileVersionInfo myFI = FileVersionInfo.GetVersionInfo(filestr);

                localversion = myFI.FileVersion;
            }

            FileLastWriteCompare(filestr);
        }

        private void ConfigFileCheck()
        {
            if (File.Exists(filestr))
            {
                FileVersionInfo myFI = FileVersionInfo.GetVersionInfo(filestr);

                localversion = myFI.FileVersion;
            }

            FileLastWriteCompare2(filestr);
        }

        /// <summary>
        /// Downloads url to filestr with no Last-Modified check. Download errors are caught and end
        /// the method.
        /// </summary>
        private async void UpdateVersion_httpdownload(string url, string filestr)
        {
            using (HttpClientDownloadWithProgress client = new HttpClientDownloadWithProgress(url, filestr))
            {
                client.ProgressChanged += (totalFileSize, totalBytesDownloaded, progressPercentage) =>
                {
                };

                try
                {
                    await client.StartDownload();
                }
                catch (Exception require)
                {
                    Dispose();
                    return;
                }

            }
            Dispose();
        }

        //로컬의 파일의 마지막 쓰기가 원본서버보다 이후 시간인지 비교
        private void FileLastWriteCompare(string filestr)
        {
            // When the file is missing, size stays 0 and curfiletime keeps its previous value
            // (empty on a new instance), so any server time counts as different.
            long size = 0;

            FileInfo mFI = null;

            if (File.Exists(filestr))
            {
                mFI = new FileInfo(filestr);

                size = mFI.Length;
                // The write time is kept as a 14-digit yyyyMMddHHmmss string so it can be compared
                // as text with the server's Last-Modified. Sub-second parts are dropped on both
                // sides.
                curfiletime = mFI.LastWriteTime.ToString("yyyyMMddHHmmss");

                mFI = null;
            }

            // The returned Task is not awaited, so the constructor returns while the server check
            // and download continue.
            httpdownload(size, ori_url + type, filestr, curfiletime);
        }


        /// <summary>
        /// Captures the local size and time the same way as FileLastWriteCompare but starts no
        /// download, so the config path started by the constructor ends here.
        /// </summary>
        public void FileLastWriteCompare2(string filestr)
        {
            long size = 0;



            FileInfo mFI = null;

            if (File.Exists(filestr))
            {
                mFI = new FileInfo(filestr);

                size = mFI.Length;
                curfiletime = mFI.LastWriteTime.ToString("yyyyMMddHHmmss");

                mFI = null;
            }
        }

        public async Task httpdownload(long fileSize, string url, string filestr, string curfiletime)
        {
            DateTime i_Time;
            // MyWebClient gives each request a 5-second timeout, so an unreachable server fails
            // fast into the catch below.
            using (var webClient = new MyWebClient())
            {
                webClient.Encoding = Encoding.UTF8;
                try
                {
                    if (type.Contains("config"))
                    {
                        // server_url.txt is read as comma-separated name=value items. For example,
                        // A=x,B=y sets SERVER_IP_1 to x and SERVER_IP_2 to y. Fewer than two
                        // items, or an item without '=', throws IndexOutOfRangeException and falls
                        // into the catch.
                        Stream host = webClient.OpenRead(ori_url + "config/server_url.txt");
                        StreamReader sr2 = new StreamReader(host);
                        string[] data = sr2.ReadToEnd().Split(',');

                        Global.configData.dic_configData["SERVER_SET|SERVER_IP_1"] = data[0].Split('=')[1];
                        Global.configData.dic_configData["SERVER_SET|SERVER_IP_2"] = data[1].Split('=')[1];
                    }

                    // This probe only fills webClient.ResponseHeaders. The Last-Modified read
                    // after the try comes from the last successful OpenRead.
                    webClient.OpenRead(url).Close();
                }
                catch(Exception e)
                {
                    if (type.Contains("config"))
                    {
                        try
                        {
                            Stream host = webClient.OpenRead(ori_url + "config/server_url.txt");
                            StreamReader sr2 = new StreamReader(host);
                            string[] data = sr2.ReadToEnd().Split(',');

                            Global.configData.dic_configData["SERVER_SET|SERVER_IP_1"] = data[0].Split('=')[1];
                            Global.configData.dic_configData["SERVER_SET|SERVER_IP_2"] = data[1].Split('=')[1];

                            // For config, the fallback target is the same URL with .txt appended,
                            // and its headers then supply Last-Modified.
                            webClient.OpenRead(url + ".txt");
                        }
                        catch (Exception ex)
                        {
                            // Overwrites a single log file in the install folder with the
                            // server-list URL, the requested URL and the error text, then stops
                            // without downloading.
                            File.WriteAllText("C:\\Program Files (x86)\\QUAVOVEX\\QUAVOVEX.Sign\\httpdownload_config_log.txt", "2011\r\n" + ori_url + "config/server_url.txt" + "\r\n" + url + "\r\n" + ex.Message);
                            Dispose();
                            return;
                        }
                    }
                    else
                    {
                        File.WriteAllText("C:\\Program Files (x86)\\QUAVOVEX\\QUAVOVEX.Sign\\httpdownload_config_log.txt", "201\r\n" + ori_url + "config/server_url.txt" + "\r\n" + url + "\r\n" + e.Message);
                        Dispose();
                        return;
                    }
                }

                // A response without a Last-Modified header passes null to DateTime.Parse, which
                // throws.
                i_Time = DateTime.Parse(webClient.ResponseHeaders["Last-Modified"]);
                // Equal strings mean the local file already carries the server time set by an
                // earlier download, so nothing is fetched.
                if (curfiletime == i_Time.ToString("yyyyMMddHHmmss"))
                {
                    Dispose();
                    return;
                }
            }

            using (HttpClientDownloadWithProgress client = new HttpClientDownloadWithProgress(url, filestr))
            {
                client.ProgressChanged += (totalFileSize, totalBytesDownloaded, progressPercentage) =>
                {
                };

                try
                {
                    await client.StartDownload();
                    // Stamping the file with the server's Last-Modified is what makes the next
                    // comparison match. Without it every run would download again.
                    File.SetLastWriteTime(filestr, i_Time);

                    if (type.Contains("AutoUpdate"))
                        File.Copy(filestr, Application.StartupPath + "\\OcrReturnUpdate.exe", true);

                    // For two specific TEST_EMR_SERVER values, the update is also copied as
                    // AutoUpdate.exe and OcrReturnUpdate.exe into a fixed folder on C:, which is
                    // created first. If TEST_EMR_SERVER is absent, the indexer throws and the
                    // catch below retries the download.
                    if (type.Contains("AutoUpdate") && File.Exists(filestr) && Global.configData.dic_configData["TEST_EMR_SERVER"] == "중외")
                    {
                        DirectoryInfo tempdi = new DirectoryInfo("C:\\\\"+"Dreamsoft"+"\\\\"+"Private"+"\\\\");
                        if (!tempdi.Exists)
                        {
                            tempdi.Create();
                        }
                        File.Copy(filestr, "C:\\\\" + "Dreamsoft" + "\\\\" + "Private" + "\\\\AutoUpdate.exe", true);
                        File.Copy(filestr, "C:\\\\" + "Dreamsoft" + "\\\\" + "Private" + "\\\\OcrReturnUpdate.exe", true);
                    }

                    if (type.Contains("AutoUpdate") && File.Exists(filestr) && Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
                    {

                        DirectoryInfo tempdi = new DirectoryInfo("C:\\\\"+"hib70"+"\\\\");
                        if (!tempdi.Exists)
                        {
                            tempdi.Create();
                        }
                        File.Copy(filestr, "C:\\\\" + "hib70" + "\\\\AutoUpdate.exe", true);
                        File.Copy(filestr, "C:\\\\" + "hib70" + "\\\\OcrReturnUpdate.exe", true);

                    }
                }
                catch (Exception require)
                {
                    // The retry repeats the download and copy steps. It appends .txt only when the
                    // URL contains config; otherwise it tries the same URL once more.
                    string tempurl = url.Contains("config") ? url + ".txt" : url;
                    string url2 = tempurl;
                    url = url2;
                    using (HttpClientDownloadWithProgress client2 = new HttpClientDownloadWithProgress(url2, filestr))
                    {

                        client2.ProgressChanged += (totalFileSize, totalBytesDownloaded, progressPercentage) =>
                        {
                        };
                        try
                        {
                            await client2.StartDownload();
                            File.SetLastWriteTime(filestr, i_Time);

                            if (type.Contains("AutoUpdate"))
                                File.Copy(filestr, Application.StartupPath + "\\OcrReturnUpdate.exe", true);

                            if (type.Contains("AutoUpdate") && File.Exists(filestr) && Global.configData.dic_configData["TEST_EMR_SERVER"] == "중외")
                            {

                                DirectoryInfo tempdi = new DirectoryInfo("C:\\\\"+"Dreamsoft"+"\\\\"+"Private"+"\\\\");
                                if (!tempdi.Exists)
                                {
                                    tempdi.Create();
                                }
                                File.Copy(filestr, "C:\\\\" + "Dreamsoft" + "\\\\" + "Private" + "\\\\AutoUpdate.exe", true);
                                File.Copy(filestr, "C:\\\\" + "Dreamsoft" + "\\\\" + "Private" + "\\\\OcrReturnUpdate.exe", true);
                            }

                            if (type.Contains("AutoUpdate") && File.Exists(filestr) && Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
                            {
                                DirectoryInfo tempdi = new DirectoryInfo("C:\\\\"+"hib70"+"\\\\");
                                if (!tempdi.Exists)
                                {
                                    tempdi.Create();
                                }
                                File.Copy(filestr, "C:\\\\" + "hib70"+ "\\\\AutoUpdate.exe", true);
                                File.Copy(filestr, "C:\\\\" + "hib70"+ "\\\\OcrReturnUpdate.exe", true);
                            }

                        }
                        catch (Exception e)
                        {
                            // Overwrites a separate log file with the URLs and the error text. No
                            // further attempt is made.
                            File.WriteAllText("C:\\Program Files (x86)\\QUAVOVEX\\QUAVOVEX.Sign\\httpdownload_AutoUpdate_log.txt", "201\r\n" + ori_url + "config/server_url.txt" + "\r\n" + url + "\r\n" + e.Message);
                            Dispose();
                            return;
                        }
                    }
                }
            }
            Dispose();

        }

        private void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            
        }

        private void DownloadCompleted(object sender, AsyncCompletedEventArgs e)
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private class MyWebClient : WebClient
        {
            protected override WebRequest GetWebRequest(Uri address)
            {
                var result = base.GetWebRequest(address);
                // WebRequest.Timeout is in milliseconds, so 5 * 1000 means each request gives up
                // after 5 seconds.
                result.Timeout = 5 * 1000;
                return result;
            }
        }
    }
}
