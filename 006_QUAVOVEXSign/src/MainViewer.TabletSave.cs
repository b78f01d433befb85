/*
 * Saves a signed form's page images and a companion component file to the EMR server. In test mode
 * (Global.DBconfirm false) pages are only dumped into C:\test. Otherwise a save time is fixed and
 * a date-based folder is built from the TEST_EMR_SERVER setting. Global.Dao.AndDocSendimg then
 * fills ds with one row per page. Any file already at each row's path is renamed aside, and every
 * page is written under a naming scheme that depends on the setting, then encrypted or renamed and
 * checked. Last, a DESCrypt-encoded text made of the formInfo fields and the doc_complete JSON is
 * written beside the pages, and some settings also update the database.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO;
using DORLERIO.eForm.Viewer;
using System.Xml.Serialization;
using QUAVOVEX.Sign.Class;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.AccessControl;

namespace QUAVOVEX.Sign
{
    public partial class MainViewer : Form
    {
        /// <summary>
        /// Pages come from the viewer control when avc is non-null (emr mode) or else from imgstr,
        /// keyed "0", "1", … and cast to Image. formInfo is changed in place: save_date and 최종작성자
        /// may be added, and the 이메디 branch rewrites 경로. Outcome text goes to resultString. Most
        /// paths return the save time as "yyyy-MM-dd_HH-mm-ss". Test mode returns an empty string,
        /// and so does a failure to build the server folder. An IOException in the file phase
        /// returns the message text itself.
        /// </summary>
        public String DocSendimg(ref String resultString, AxViewerCtrl avc = null, Dictionary<string, string> formInfo = null,Dictionary<string, object> imgstr=null, Dictionary<string, object> doc_complete=null)
        {
            string directory = string.Empty;
            // Carries extra parameters for the Dao calls (writer_id and setting-specific keys). In
            // test mode it is reused to pass each checked row's 파일위치 instead.
            Dictionary<string, string> dic1 = new Dictionary<string, string>();

            // Filled by AndDocSendimg. Each row of Tables[1] is read as column 1 = page index,
            // column 2 = file path, and column 3 = final path, which only the 아미스 branch writes.
            DataSet ds = new DataSet();
            // Overwritten in the 아미스 branch with the last free timestamp found, and reused later
            // to name that setting's component file.
            DateTime now = DateTime.Now;

            bool emr = false;

            if (avc != null)
                emr = true;

            // Selects the folder layout, page naming, verification and database follow-up used in
            // every branch below.
            string 서버프로그램 = Global.configData.dic_configData["TEST_EMR_SERVER"];
            // The value "cst96" lets the dtsavedate and dtsavedate2 pickers override the save
            // time.
            string serverUser = Global.configData.dic_configData["SERVER_SET|USER"];

                // Test/demo mode: nothing goes to the Dao or the server path.
                if (!Global.DBconfirm)
                {
                    // 기존 이미지 삭제 
                    DirectoryInfo _di = new DirectoryInfo(@"C:\test");
                    // Clears earlier demo output, meaning only files whose name contains "test_".
                    // A file that cannot be deleted is silently kept.
                    if (_di.Exists)
                    {
                        foreach (System.IO.FileInfo fi in _di.GetFiles())
                        {
                            if (fi.Name.Contains("test_"))
                            {
                                try
                                {
                                    fi.Delete();
                                }
                                catch { }
                            }
                        }
                    }
                    else
                        _di.Create();

                    if (emr)
                    {
                        // In emr mode the viewer writes its pages into C:\test with the prefix
                        // "test".
                        avc.SaveImageFile("test", @"C:\test", 100, 100, false);
                        MessageBox.Show("TEST/DEMO 실행중 - C:\\test  경로에 저장되었습니다. (이전의 이미지삭제)");
                    
                        // When the temp-save tab is active, each checked row (first column
                        // "True"/"true") is handed to tempsavefile_savecomplete_after. dic1 is
                        // reused, so its 파일위치 value is overwritten on every row.
                        if (tc_patlist.SelectedTab.Name == "tp_doc_temp_save")
                        {
                            DataTable dt = dgv_doc_temp_save.DataSource as DataTable;
                            foreach (DataRow row in dt.Rows)
                            {
                                if (row[0].ToString() == "True" || row[0].ToString() == "true")
                                {
                                    dic1["파일위치"] = row["파일위치"].ToString();
                                    tempsavefile_savecomplete_after(dic1);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Each file name uses the current file count, so names keep advancing. If
                        // two files remain after cleanup, pages become test_2.jpg, test_3.jpg, and
                        // so on.
                        for(int i = 0; i < imgstr.Count; i++)
                        {
                            (imgstr[i.ToString()] as Image).Save(@"C:\test\test_" + _di.GetFiles().Length.ToString() + ".jpg");
                        }
                        resultString = "성공";
                    }
                    // Test mode returns an empty string rather than a timestamp.
                    return "";
                }

                DateTime gettime = default(DateTime);
                DirectoryInfo dinfo=null;
                

                // A save_date already in formInfo wins. Its value must parse with
                // Convert.ToDateTime, or the exception leaves the method.
                if (formInfo != null && formInfo.ContainsKey("save_date"))
                {
                    gettime = Convert.ToDateTime(formInfo["save_date"]);
                    if (serverUser == "cst96")
                    {
                        if (dtsavedate.Enabled)
                        {
                            // Date part from dtsavedate and time part from dtsavedate2 are joined
                            // into one "yyyy-MM-dd HH:mm:ss" string. In this branch the override
                            // is not written back to formInfo.
                            string tmptime = dtsavedate.Value.ToString("yyyy-MM-dd");
                            string dt = tmptime + dtsavedate2.Value.ToString(" HH:mm:ss");
                            gettime = Convert.ToDateTime(dt);
                        }
                    }
                }
                else
                {
                    // No save_date yet, so the current time is used and recorded in formInfo for
                    // later steps and the component text.
                    gettime = DateTime.Now;
                    if (formInfo != null)
                        formInfo.Add("save_date", gettime.ToString("yyyy-MM-dd HH:mm:ss"));
                    if(serverUser == "cst96")
                    {
                        if (dtsavedate.Enabled)
                        {
                            string tmptime = dtsavedate.Value.ToString("yyyy-MM-dd");
                            string dt = tmptime + dtsavedate2.Value.ToString(" HH:mm:ss");
                            gettime = Convert.ToDateTime(dt);
                            // Keeps formInfo in step with the picker override, so the component
                            // file shows the same time that names the folder.
                            if (formInfo != null)
                                formInfo["save_date"] = dt;
                        }
                    }
                }               
                // Same format as the value returned on most paths and as the suffix given to
                // backed-up files.
                directory = gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                string 이원 = "\\ALLCHART\\DATA";
                string quavovex_folder = "";
                // Default relative folder: \ALLCHART\DATA\yyyy\yyyyMM\yyyyMMdd\ with a trailing
                // separator.
                string folderPath = 이원 + "\\" + gettime.ToString("yyyy") + "\\" + gettime.ToString("yyyyMM") + "\\" + gettime.ToString("yyyyMMdd") + "\\";
                string copyTargetPath = "";
                string[] pw = null;

                    // Only the listed settings rewrite folderPath and build pw. For any other
                    // setting pw stays null and no folder check runs.
                    if (서버프로그램 == "중외" || 서버프로그램 == "이원"|| 서버프로그램 == "지누스" || 서버프로그램 == "아미스" || 서버프로그램 == "엠에스" || 서버프로그램 == "k" || 서버프로그램 == "비트" || 서버프로그램 == "sim" || 서버프로그램 == "test" || 서버프로그램 == "네오"||서버프로그램=="이온엠")
                    {
                        // Swaps the leading \ALLCHART\DATA for quavovex_chart, with no leading
                        // separator, so the result is quavovex_chart\yyyy\yyyyMM\yyyyMMdd\.
                        if (서버프로그램 == "이원" || 서버프로그램 == "지누스" || 서버프로그램 == "k" || 서버프로그램 == "sim" || 서버프로그램 == "test" || 서버프로그램 == "네오")
                            folderPath = folderPath.Replace(이원, "quavovex_chart");
                        else if (서버프로그램 == "아미스")
                            folderPath = folderPath.Replace(이원, "quavovex_chart");
                        else if (서버프로그램 == "엠에스")
                            folderPath = folderPath.Replace(이원, "quavovex_chart");
                        else if (서버프로그램 == "비트")
                        {
                            // 비트 replaces the whole date chain with 환자번호교체str\yyyy-MM-dd and keeps
                            // the trailing separator.
                            folderPath = folderPath.Replace(이원 + "\\" + gettime.ToString("yyyy") + "\\" + gettime.ToString("yyyyMM") + "\\" + gettime.ToString("yyyyMMdd"), "환자번호교체str\\" + gettime.ToString("yyyy-MM-dd"));
                        }
                        else if (서버프로그램 == "이온엠")
                        {
                            // 이온엠 uses a shorter yyyy\MM\ layout.
                            folderPath = gettime.ToString("yyyy") + "\\" + gettime.ToString("MM") + "\\";
                        }
                        else if (서버프로그램 == "이메디")
                        {
                            folderPath = gettime.ToString("yyyy") + "\\" + gettime.ToString("MM") + "\\";
                        }
                        // pw passes to the Dao, in order, the folder name (still empty), the
                        // relative folder and the copy target (still empty).
                        pw = new string[] { quavovex_folder, folderPath, copyTargetPath };
                        
                        try
                        {
                            // The DirectoryInfo constructor only checks that the path is well
                            // formed, not that it exists. A path it rejects is reported as code
                            // 2002: shown in a message box in emr mode, otherwise placed in
                            // resultString.
                            dinfo = new DirectoryInfo(Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + folderPath);
                        }
                        catch (Exception e)
                        {
                            Logger.GetInstance().Log(LoggerLevel.Error, string.Format("{0}", e));
                            if (emr)
                            {
                                MessageBox.Show("프로그램이 EMR서버PC 접근 불가능합니다. 2002 - " + e.Message);
                            }
                            else
                            {
                                resultString = "서버 프로그램이 EMR서버PC 접근 불가능합니다. 2002 -" + e.Message;
                            }
                            return "";
                        }
                    }
                    
                    dic1.Add("writer_id", Global.configData.dic_configData["login_user_id"]);
                    // k and 네오 add 입원정보ID "0", and 이원 adds an empty 접수번호. This changes what the
                    // Dao receives.
                    if (서버프로그램 == "k" || 서버프로그램 == "네오")
                    {
                        dic1.Add("입원정보ID", "0");
                    }

                    if (서버프로그램 == "이원")
                    {
                        dic1.Add("접수번호", "");
                    }

                string rtdata = "";
                    if(emr)
                    {

                    }
                    else
                    {
                        // The Dao receives the save time, page count, pw, dic1, the empty ds, the
                        // images and formInfo. Any result other than "성공" stays in resultString
                        // and the timestamp is returned at once.
                        resultString = Global.Dao.AndDocSendimg(gettime, imgstr.Count, pw, dic1, ds, imgstr, formInfo);

                        if (resultString != "성공")
                        {
                            return gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                        }
                    }
                // With no page rows there is nothing to write, so a generic failure message is
                // returned.
                if (ds.Tables[1].Rows.Count == 0)
                {
                    resultString = "저장처리 중에 오류발생 - 매개값없거나 연결불안정";
                    return gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                }
                else
                {
                    try
                    {
                        // First pass over all rows: any existing file at a row's path is renamed
                        // with a timestamp suffix so the new page can take its place. Column 2 may
                        // be absolute (it contains the server root) or relative, which is why
                        // there are two branches.
                        foreach (DataRow dr3 in ds.Tables[1].Rows)
                        {
                            if (dr3[2].ToString().Contains(Global.configData.dic_configData["TEST_EMR_SERVER_PATH"]))
                            {
                                if (File.Exists(dr3[2].ToString()))
                                    File.Move(dr3[2].ToString(), dr3[2] + gettime.ToString("yyyy-MM-dd_HH-mm-ss"));
                            }
                            else
                            {
                                if (File.Exists(Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + dr3[2]))
                                    File.Move(Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + dr3[2], Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + dr3[2] + gettime.ToString("yyyy-MM-dd_HH-mm-ss"));
                            }
                            
                        }

                        // Local staging folder. Every page is written here first and then copied
                        // to the server.
                        DirectoryInfo tempdi = new DirectoryInfo(Application.StartupPath + "\\temp");
                        if (!tempdi.Exists)
                            tempdi.Create();
                        foreach (DataRow dr in ds.Tables[1].Rows)
                        {
                            // The base name is the file name after the last backslash, with the
                            // three characters before the extension cut. For example, "ABC_01.jpg"
                            // gives IndexOf(".jpg") = 6, then 6 − 3 = 3, so "ABC". Likewise
                            // "ABC_01.jpg.enc" and, for 엠에스, "ABC_1_sidx.jpg" both become "ABC".
                            quavovex_folder = dr[2].ToString().Substring(dr[2].ToString().LastIndexOf("\\") + 1);
                            if (StaticClss.ENC.Equals("2") && StaticClss.ENCKEY.Trim().Length.Equals(32))
                            {
                                quavovex_folder = quavovex_folder.Substring(0, quavovex_folder.IndexOf(".jpg.enc") - 3);
                                
                            }
                            else
                            {
                                if (서버프로그램 == "엠에스")
                                    quavovex_folder = quavovex_folder.Substring(0, quavovex_folder.IndexOf("sidx.jpg") - 3);
                                else if (서버프로그램 == "비트")
                                {
                                    // 비트, 이온엠, 이메디 and test keep the whole file name, including
                                    // its extension, as the base name.
                                    quavovex_folder = dr[2].ToString().Substring(dr[2].ToString().LastIndexOf('\\'), dr[2].ToString().Length - dr[2].ToString().LastIndexOf('\\')).Replace("\\", "");
                                }
                                else if (서버프로그램 == "이온엠")
                                {
                                    quavovex_folder = dr[2].ToString().Substring(dr[2].ToString().LastIndexOf('\\'), dr[2].ToString().Length - dr[2].ToString().LastIndexOf('\\')).Replace("\\", "");
                                }
                                else if (서버프로그램 == "이메디")
                                {
                                    quavovex_folder = dr[2].ToString().Substring(dr[2].ToString().LastIndexOf('\\'), dr[2].ToString().Length - dr[2].ToString().LastIndexOf('\\')).Replace("\\", "");
                                }
                                else if (서버프로그램 == "test")
                                {
                                    quavovex_folder = dr[2].ToString().Substring(dr[2].ToString().LastIndexOf('\\'), dr[2].ToString().Length - dr[2].ToString().LastIndexOf('\\')).Replace("\\", "");
                                }
                                else quavovex_folder = quavovex_folder.Substring(0, quavovex_folder.IndexOf(".jpg") - 3);
                            }
                            // The directory is everything in column 2 before the first occurrence
                            // of the base name. rtdata makes sure it starts with the server root.
                            copyTargetPath = dr[2].ToString().Substring(0, dr[2].ToString().IndexOf(quavovex_folder));
                            if (copyTargetPath.Contains(Global.configData.dic_configData["TEST_EMR_SERVER_PATH"]))
                                rtdata = copyTargetPath;
                            else
                                rtdata = Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + copyTargetPath;


                            // Only the row with index "0" writes images, and it writes all pages
                            // in one loop. Every other row only goes through the encryption or
                            // verification step below.
                            if (dr[1].ToString() == "0")
                            {
                                if (emr)
                                {
                                    // The viewer saves its pages to the staging folder. Each
                                    // staged file whose name contains the base name is copied to
                                    // the server directory and then removed. File.Copy without
                                    // overwrite throws if the target already exists.
                                    avc.SaveImageFile(quavovex_folder, Application.StartupPath + "\\temp\\", 96, 100, false);
                                    DirectoryInfo di = new DirectoryInfo(Application.StartupPath + "\\temp\\");
                                    FileInfo[] images = di.GetFiles();
                                    foreach (FileInfo fi in images)
                                    {
                                        if (fi.Name.Contains(quavovex_folder))
                                        {
                                            File.Copy(fi.FullName, rtdata + fi.Name);
                                            File.Delete(fi.FullName);
                                        }
                                    }
                                }
                                else
                                {
                                    for (int i2 = 0; i2 < imgstr.Count; i2++)
                                    {
                                        try
                                        {
                                            // 엠에스 numbers server files from 1. Page i2 becomes
                                            // base_{i2+1}_sidx.jpg, and a file already there is
                                            // renamed with a yyyyMMddHHmmss suffix before the
                                            // non-overwriting copy.
                                            if (서버프로그램 == "엠에스")
                                            {
                                                (imgstr[i2.ToString()] as Image).Save(Application.StartupPath + "\\temp\\" + quavovex_folder + "_" + i2.ToString() + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                                                if (new FileInfo(rtdata + quavovex_folder + "_" + (i2 + 1).ToString() + "_sidx.jpg").Exists)
                                                    File.Move(rtdata + quavovex_folder + "_" + (i2 + 1).ToString() + "_sidx.jpg", rtdata + quavovex_folder + "_" + (i2 + 1).ToString() + "_sidx.jpg" + gettime.ToString("yyyyMMddHHmmss"));
                                                File.Copy(Application.StartupPath + "\\temp\\" + quavovex_folder + "_" + i2.ToString() + ".jpg", rtdata + quavovex_folder + "_" + (i2 + 1).ToString() + "_sidx.jpg", false);
                                            }
                                            else if (서버프로그램 == "비트")
                                            {
                                                (imgstr[i2.ToString()] as Image).Save(Application.StartupPath + "\\temp\\" + quavovex_folder + "_" + i2.ToString() + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                                                
                                                // 비트: page 0 goes to the row's own file name. Later
                                                // pages drop "_0.jpg" and add the index padded to
                                                // five digits, so page 3 of "X_0.jpg" becomes
                                                // "X_00003.jpg".
                                                string pathCombine = rtdata + quavovex_folder;
                                                if (i2 != 0)
                                                {
                                                    string integersta = "_" + i2.ToString() + ".jpg";

                                                    string integerCom = "_" + (i2.ToString() != "0" ? ((i2).ToString().PadLeft(5, '0')).ToString() : (0).ToString()) + ".jpg";
                                                    pathCombine = rtdata + quavovex_folder.Replace("_0.jpg", "") + integerCom;
                                                }

                                                File.Copy(Application.StartupPath + "\\temp\\" + quavovex_folder + "_" + i2.ToString() + ".jpg", pathCombine);
                                                // Uploads over SFTP only when an SFTP host is
                                                // configured. The folder argument is the part of 경로
                                                // after "\patid\" up to the next backslash. With
                                                // patid 123 and 경로 "…\123\ABC\f.jpg", that is "ABC".
                                                if (Global.configData.dic_configData.ContainsKey("EMR_SERVER_SFTP_IP"))
                                                {
                                                    Global.Dao.sftpupload(pathCombine, formInfo["patid"], formInfo["경로"].ToString().Split(new string[] { "\\" + formInfo["patid"].ToString() + "\\"}, 
                                                        StringSplitOptions.None)[1].Split('\\')[0]);
                                                }

                                                // Optional mirror. The relative part of
                                                // copyTargetPath is placed under
                                                // TEST_EMR_SERVER_PATH2, the folder is created if
                                                // missing, and the copy drops ".jpg" from the name
                                                // and overwrites.
                                                if (Global.configData.dic_configData.ContainsKey("TEST_EMR_SERVER_PATH2"))
                                                {
                                                    string pt2 = Global.configData.dic_configData["TEST_EMR_SERVER_PATH2"]+ copyTargetPath.Replace(Global.configData.dic_configData["TEST_EMR_SERVER_PATH"],"");
                                                        pt2 = pt2.Replace("test\\\\", "test\\");
                                                    DirectoryInfo di2 = new DirectoryInfo(pt2);
                                                    if (!di2.Exists)
                                                        di2.Create();
                                                    File.Copy(Application.StartupPath + "\\temp\\" + quavovex_folder + "_" + i2.ToString() + ".jpg", pathCombine.Replace(rtdata, pt2).Replace(".jpg",""), true);
                                                }
                                                File.Delete(Application.StartupPath + "\\temp\\" + quavovex_folder + "_" + i2.ToString() + ".jpg");
                                            }
                                            else if (서버프로그램 == "sim")
                                            {
                                                (imgstr[i2.ToString()] as Image).Save(Application.StartupPath + "\\temp\\" + quavovex_folder + "_" + i2.ToString() + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                                               
                                                string pathCombine = formInfo["경로"];
                                                // sim: the last six characters of 경로 are a two-digit
                                                // number plus ".jpg", and page i2 is written at that
                                                // number minus i2. For "…\doc05.jpg", page 0 is
                                                // doc05.jpg and page 1 is doc04.jpg.
                                                pathCombine = pathCombine.Substring(0, pathCombine.Length - 6) + (Convert.ToInt32(pathCombine.Substring(pathCombine.Length - 6, 6).Replace(".jpg", "")) - i2).ToString().PadLeft(2, '0') + ".jpg";

                                                // A file already at the target is renamed aside
                                                // first, because the following File.Copy does not
                                                // overwrite.
                                                if (File.Exists(pathCombine))
                                                    File.Move(pathCombine, pathCombine + gettime.ToString("yyyy-MM-dd_HH-mm-ss"));

                                                File.Copy(Application.StartupPath + "\\temp\\" + quavovex_folder + "_" + i2.ToString() + ".jpg", pathCombine);
                                                File.Delete(Application.StartupPath + "\\temp\\" + quavovex_folder + "_" + i2.ToString() + ".jpg");
                                            }
                                            else if(서버프로그램 == "이온엠")
                                            {
                                                (imgstr[i2.ToString()] as Image).Save(Application.StartupPath + "\\temp\\" + quavovex_folder + "_" + i2.ToString() + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                                                string pathCombine = formInfo["경로"];
                                                
                                                if (File.Exists(pathCombine))
                                                    File.Move(pathCombine, pathCombine + gettime.ToString("yyyy-MM-dd_HH-mm-ss"));
                                                string folderCombine = pathCombine.Substring(0, pathCombine.LastIndexOf("\\"));
                                                string extractTime = folderCombine;
                                                string timeCombine = "\\";
                                                // 이온엠: the file name of 경로 must be exactly six
                                                // digits in HHmmss form. Page i2 is shifted by i2 −
                                                // count + 1 seconds, so the last page keeps the
                                                // name. With 3 pages and 101500.jpg the pages are
                                                // 101458, 101459 and 101500. Only the time of day is
                                                // kept, so 000000 minus one second gives 235959.
                                                DateTime dateTimeWho = DateTime.ParseExact(formInfo["경로"].Substring(formInfo["경로"].LastIndexOf("\\") + 1).Replace(".jpg", ""), "HHmmss", CultureInfo.InvariantCulture);
                                                dateTimeWho = dateTimeWho.AddSeconds(i2-imgstr.Count+1);
                                                pathCombine = extractTime + timeCombine + dateTimeWho.ToString("HHmmss") + ".jpg";
                                                File.Copy(Application.StartupPath + "\\temp\\" + quavovex_folder + "_" + i2.ToString() + ".jpg", pathCombine);
                                                File.Delete(Application.StartupPath + "\\temp\\" + quavovex_folder + "_" + i2.ToString() + ".jpg");
                                            }
                                            else if (서버프로그램 == "이메디")
                                            {
                                                (imgstr[i2.ToString()] as Image).Save(Application.StartupPath + "\\temp\\" + quavovex_folder + "_" + i2.ToString() + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                                                // 이메디: the staged JPEG is reopened inside a using
                                                // block and saved as TIFF. 경로 in formInfo is changed
                                                // to the .tif extension, so the check and component
                                                // steps below use the .tif path.
                                                string filename = formInfo["경로"].ToString().Substring(formInfo["경로"].ToString().LastIndexOf("\\")).Replace("\\","");
                                                formInfo["경로"] = formInfo["경로"].Replace(".jpg",".tif");
                                                using (Image img = Image.FromFile(Application.StartupPath + "\\temp\\" + quavovex_folder + "_" + i2.ToString() + ".jpg"))
                                                {
                                                    img.Save(formInfo["경로"].Replace(".jpg",".tif").Replace(filename, (Convert.ToInt32(formInfo["서식지순번"].ToString())+i2).ToString() + ".tif"), System.Drawing.Imaging.ImageFormat.Tiff);
                                                }
                                                string 공내소신청서 = formInfo["경로"];
                                                if (Global.configData.dic_configData.ContainsKey("EMR_SERVER_SFTP_IP"))
                                                {
                                                    // The remote folder is built from slices of 환자번호,
                                                    // which needs at least 8 characters: "ABCDEFGH"
                                                    // gives PSA\FGH\DE\ABC\.
                                                    Global.Dao.sftpupload(공내소신청서, 
                                                        "PSA\\" + formInfo["환자번호"].ToString().Substring(5, 3) 
                                                        + "\\" + formInfo["환자번호"].ToString().Substring(3, 2) + "\\" 
                                                        + formInfo["환자번호"].ToString().Substring(0, 3) + "\\","");
                                                }
                                            }
                                            else if (서버프로그램 == "test")
                                            {

                                                (imgstr[i2.ToString()] as Image).Save(Application.StartupPath + "\\temp\\" + quavovex_folder + "_" + i2.ToString() + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                                                string pathCombine = formInfo["경로"];

                                                // test renames any file at 경로 aside, but writes the
                                                // page as base_i2.jpg in the server directory.
                                                if (File.Exists(pathCombine))
                                                    File.Move(pathCombine, pathCombine + gettime.ToString("yyyy-MM-dd_HH-mm-ss"));
                                                
                                                File.Copy(Application.StartupPath + "\\temp\\" + quavovex_folder + "_" + i2.ToString() + ".jpg", rtdata + quavovex_folder + "_" + i2.ToString() + ".jpg");
                                                File.Delete(Application.StartupPath + "\\temp\\" + quavovex_folder + "_" + i2.ToString() + ".jpg");
                                            }
                                            else
                                            {
                                                // GDI+ 는 경로의 \ 를 MONO_IOMAP 대로 바꾸지 않음: 운영체제의 구분자로
                                                (imgstr[i2.ToString()] as Image).Save(Path.Combine(Application.StartupPath, "temp", quavovex_folder + "_" + i2.ToString() + ".jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);
                                                // Any other setting writes base_i2.jpg with an
                                                // unpadded index. The verification step below
                                                // renames it to a two-digit index.
                                                File.Copy(Application.StartupPath + "\\temp\\" + quavovex_folder + "_" + i2.ToString() + ".jpg", rtdata + quavovex_folder + "_" + i2.ToString() + ".jpg");
                                                File.Delete(Application.StartupPath + "\\temp\\" + quavovex_folder + "_" + i2.ToString() + ".jpg");
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            // A failure on any page logs the error, names the
                                            // row's index in resultString and returns. Pages
                                            // already copied stay on the server.
                                            Logger.GetInstance().Log(LoggerLevel.Error, string.Format("{0}", e));
                                            resultString = "저장처리 중에 오류발생 - " + quavovex_folder + "_" + dr[1].ToString() + ".jpg - " + e.Message;
                                            return gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                                        }
                                    }
                                }
                            }
                            // Encrypted storage is used only when ENC is "2" and the trimmed key
                            // is exactly 32 characters long.
                            if (StaticClss.ENC.Equals("2") && StaticClss.ENCKEY.Trim().Length.Equals(32))
                            {
                                clsCrypoVertify clsc = new clsCrypoVertify();

                                Image jpgimg=null;
                                try
                                {
                                    // The image is copied into a new Bitmap so that the file
                                    // handle is released when the using block ends. Without this
                                    // the Delete below would fail on a locked file.
                                    using (Bitmap bmp = new Bitmap(rtdata + quavovex_folder + "_" + dr[1].ToString() + ".jpg"))
                                    {
                                        jpgimg = new Bitmap(bmp);
                                    }
                                }
                                catch (Exception e)
                                {
                                    Logger.GetInstance().Log(LoggerLevel.Error, string.Format("{0}", e));
                                    // In emr mode a read failure is only shown, and processing
                                    // goes on to the delete and encrypt steps.
                                    if (emr)
                                    {
                                        MessageBox.Show(quavovex_folder + "_" + dr[1].ToString() + ".jpg");
                                    }
                                    else
                                    {
                                        resultString = "저장처리 중에 오류발생 - " + quavovex_folder + "_" + dr[1].ToString() + ".jpg - " + e.Message;
                                        return gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                                    }
                                }

                                // The plain JPEG is removed and the encrypted copy is written as
                                // base_NN.jpg.enc, where NN is the index padded to two digits, so
                                // "1" gives "_01". The write is tried once more if no file
                                // appears.
                                File.Delete(rtdata + quavovex_folder + "_" + dr[1].ToString() + ".jpg");
                                clsc.EncFunc(rtdata + quavovex_folder + "_" + dr[1].ToString().PadLeft(2, '0') + ".jpg.enc", clsc.imageToByteArray(jpgimg));
                                if (!new FileInfo(rtdata + quavovex_folder + "_" + dr[1].ToString().PadLeft(2, '0') + ".jpg.enc").Exists)
                                    clsc.EncFunc(rtdata + quavovex_folder + "_" + dr[1].ToString().PadLeft(2, '0') + ".jpg.enc", clsc.imageToByteArray(jpgimg));
                                // Code 103: the encrypted file is still missing after two
                                // attempts.
                                if (!new FileInfo(rtdata + quavovex_folder + "_" + dr[1].ToString().PadLeft(2, '0') + ".jpg.enc").Exists)
                                {
                                    if (emr)
                                    {
                                        MessageBox.Show("프로그램 오류로 해당 이미지파일이 저장되지 않았습니다. 103 관리자에게 확인이 필요합니다. - " + rtdata + quavovex_folder + "_" + dr[1].ToString().PadLeft(2, '0') + ".jpg.enc");
                                        return gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                                    }
                                    resultString = "프로그램 오류로 해당 이미지파일이 저장되지 않았습니다. 103 관리자에게 확인이 필요합니다. - " + rtdata + quavovex_folder + "_" + dr[1].ToString().PadLeft(2, '0') + ".jpg.enc";
                                    return gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                                }
                                jpgimg.Dispose();
                            }
                            else
                            {
                                // Unencrypted storage: each setting checks the file it actually
                                // wrote.
                                if (서버프로그램 == "엠에스")
                                {
                                    // 엠에스 checks only the first page, _1_sidx.jpg, with code 104.
                                    if (!new FileInfo(rtdata + quavovex_folder + "_1_sidx.jpg").Exists)
                                    {
                                        if (emr)
                                        {
                                            MessageBox.Show("프로그램 오류로 해당 이미지파일이 저장되지 않았습니다. 104 관리자에게 확인이 필요합니다. - " + rtdata + quavovex_folder + "_1_sidx.jpg");
                                            return gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                                        }
                                        resultString = "프로그램 오류로 해당 이미지파일이 저장되지 않았습니다. 104 관리자에게 확인이 필요합니다. - " + rtdata + quavovex_folder + "_1_sidx.jpg";
                                        return gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                                    }
                                }
                                else if (서버프로그램 == "비트")
                                {
                                    // 비트 checks the full file name kept as the base name.
                                    if (!new FileInfo(rtdata + quavovex_folder).Exists)
                                    {
                                        if (emr)
                                        {
                                            MessageBox.Show("프로그램 오류로 해당 이미지파일이 저장되지 않았습니다. 104 관리자에게 확인이 필요합니다. - " + rtdata + pw[0]);
                                            return gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                                        }
                                        resultString = "프로그램 오류로 해당 이미지파일이 저장되지 않았습니다. 104 관리자에게 확인이 필요합니다. - " + rtdata + pw[0];
                                        return gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                                    }
                                }
                                else if (서버프로그램 == "sim")
                                {
                                    // sim, 이온엠 and 이메디 check 경로 itself.
                                    if (!new FileInfo(formInfo["경로"]).Exists)
                                    {
                                        if (emr)
                                        {
                                            MessageBox.Show("프로그램 오류로 해당 이미지파일이 저장되지 않았습니다. 관리자에게 확인이 필요합니다. - " + rtdata + pw[0] + "1_sidx.jpg");
                                            return gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                                        }
                                        resultString = "프로그램 오류로 해당 이미지파일이 저장되지 않았습니다. 관리자에게 확인이 필요합니다. - " + rtdata + pw[0] + "1_sidx.jpg";
                                        return gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                                    }
                                }
                                else if (서버프로그램 == "이온엠")
                                {
                                    if (!new FileInfo(formInfo["경로"]).Exists)
                                    {
                                        if (emr)
                                        {
                                            MessageBox.Show("프로그램 오류로 해당 이미지파일이 저장되지 않았습니다. 관리자에게 확인이 필요합니다. - " + rtdata + pw[0] + "1_sidx.jpg");
                                            return gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                                        }
                                        resultString = "프로그램 오류로 해당 이미지파일이 저장되지 않았습니다. 관리자에게 확인이 필요합니다. - " + rtdata + pw[0] + "1_sidx.jpg";
                                        return gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                                    }
                                }
                                else if (서버프로그램 == "이메디")
                                {
                                    if (!new FileInfo(formInfo["경로"]).Exists)
                                    {
                                        if (emr)
                                        {
                                            MessageBox.Show("프로그램 오류로 해당 이미지파일이 저장되지 않았습니다. 관리자에게 확인이 필요합니다. - " + rtdata + pw[0] + "1_sidx.jpg");
                                            return gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                                        }
                                        resultString = "프로그램 오류로 해당 이미지파일이 저장되지 않았습니다. 관리자에게 확인이 필요합니다. - " + rtdata + pw[0] + "1_sidx.jpg";
                                        return gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                                    }
                                }
                                else
                                {
                                    // Default path: the unpadded base_index.jpg written above is
                                    // renamed to a two-digit index, so "ABC_1.jpg" becomes
                                    // "ABC_01.jpg".
                                    string pathCombine = rtdata + quavovex_folder + "_" + dr[1].ToString() + ".jpg";
                                    string time = "";
                                    // 아미스: the eighth underscore-separated part of the base name
                                    // must be yyyyMMddHHmmss. The time is moved forward one second
                                    // at a time until CreateUpdatedFileName and
                                    // CreateUpdatedFilePath give a path with no existing file.
                                    // Their folder is created on the way.
                                    if(서버프로그램=="아미스")                                
                                    {
                                        string[] tmp = quavovex_folder.Split('_');
                                        now = DateTime.ParseExact(tmp[7], "yyyyMMddHHmmss", null);

                                        do
                                        {
                                            now = now.AddSeconds(1);
                                            string upd_flnm = CreateUpdatedFileName(quavovex_folder, now), upd_filed = CreateUpdatedFilePath(rtdata, now);
                                            if (!Directory.Exists(upd_filed))
                                            {
                                                Directory.CreateDirectory(upd_filed);
                                            }
                                            time = System.IO.Path.Combine(upd_filed, upd_flnm + "_" + dr[1].ToString().PadLeft(2, '0') + ".jpg");
                                        } while (File.Exists(time));
                                        // The chosen path is stored in column 3. This later
                                        // supplies 경로 in the component text and the rows passed to
                                        // UpdateDocEdit.
                                        dr[3] = time;
                                    }
                                    else
                                        time = rtdata + quavovex_folder + "_" + dr[1].ToString().PadLeft(2, '0') + ".jpg";

                                    // When the unpadded file is absent, the row is passed over
                                    // without an error.
                                    if (new FileInfo(pathCombine).Exists)
                                    {
                                        // The move is tried a second time if the target does not
                                        // appear. A path still missing after that is reported.
                                        System.IO.File.Move(pathCombine, time);
                                        if (!new FileInfo(time).Exists)
                                            System.IO.File.Move(pathCombine, time);
                                        if (!new FileInfo(time).Exists)
                                        {
                                            if (emr)
                                            {
                                                MessageBox.Show("프로그램 오류로 해당 이미지파일이 저장되지 않았습니다. 관리자에게 확인이 필요합니다. - " + rtdata + quavovex_folder + "_" + dr[1].ToString().PadLeft(2, '0') + ".jpg.enc");
                                                return gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                                            }
                                            resultString = "프로그램 오류로 해당 이미지파일이 저장되지 않았습니다. 관리자에게 확인이 필요합니다. - " + rtdata + quavovex_folder + "_" + dr[1].ToString().PadLeft(2, '0') + ".jpg.enc";
                                            return gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                                        }
                                    }
                                    
                                }

                            }

                        }
                    }
                    catch (IOException ex)
                    {
                        Logger.GetInstance().Log(LoggerLevel.Error, string.Format("{0}", ex));
                        resultString = "해당 이미지는 EMR이나 다른 프로그램이 사용중입니다.\n" + ex.Message;
                        return resultString;
                    }
                    catch (Exception ex)
                    {
                        Logger.GetInstance().Log(LoggerLevel.Error, string.Format("{0}", ex));
                        resultString = "저장처리 중에 오류발생 - " + ex.Message;
                        return gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                    }
                    /******* 컴포넌트 저장 ********/
                    string quavovexCompPath = "";
                    string tempdata = "";
                    DateTime dataWho = DateTime.Now;
                    // doc_complete must contain doc_complete_json as Base64 of UTF-8 text. It is
                    // decoded and appended after the field list.
                    tempdata = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(doc_complete["doc_complete_json"].ToString()));

                    StringBuilder sb = new StringBuilder();
                    // Without a recorded last writer, the login user is set before the fields are
                    // written out.
                    if (!formInfo.ContainsKey("최종작성자"))
                        formInfo["최종작성자"] = Global.configData.dic_configData["login_user_id"];
                    int _cnt2 = 0;
                    // Fields are written as key:"value" joined by commas, so {a=1, b=2} becomes
                    // a:"1",b:"2". 최종저장일시 always gets the current time, and 아미스 takes 경로 from
                    // column 3 of the last page row.
                    foreach (KeyValuePair<string, string> kvp in formInfo)
                    {
                        if (_cnt2 != 0)
                            sb.Append(",");
                        if (kvp.Key.ToString() == "최종저장일시")
                        {
                            sb.Append(kvp.Key + ":\"" + dataWho.ToString("yyyy-MM-dd HH:mm:ss") + "\"");
                        }
                        else if (kvp.Key.ToString() == "경로")
                        {
                            if (서버프로그램 == "아미스")
                            {
                                DataRow result = ds.Tables[1].Rows[ds.Tables[1].Rows.Count - 1];
                                sb.Append(kvp.Key + ":\"" + result[3] + "\"");
                            }
                            else
                            {
                                sb.Append(kvp.Key + ":\"" + kvp.Value + "\"");
                            }
                        }
                        else
                        {
                            sb.Append(kvp.Key + ":\"" + kvp.Value + "\"");
                        }
                        _cnt2++;
                    }
                    // "/rowdata" separates the field list from the appended JSON.
                    sb.Append("/rowdata");
                    quavovexCompPath = formInfo["경로"].ToString();
                    // The component sits beside the page: "X_01.jpg.enc" turns into
                    // "X_01.jaitcomp.enc" and then "X_01.jaitcomp", and a .tif name maps the same
                    // way.
                    quavovexCompPath = quavovexCompPath.Replace(".jpg", ".jaitcomp").Replace(".tif", ".jaitcomp").Replace(".enc", ""); ;
                    // An existing component is renamed with a yyyyMMddHHmmss suffix instead of
                    // being overwritten.
                    if (File.Exists(quavovexCompPath))
                        File.Move(quavovexCompPath, quavovexCompPath + dataWho.ToString("yyyyMMddHHmmss"));
                    using (Crypttxt _crypttxt = new Crypttxt())
                    {
                        // 아미스 renames the component with the same last free timestamp found for
                        // the pages, in a folder created if missing.
                        if (서버프로그램 == "아미스")
                        {
                            string quavovexCompName = System.IO.Path.GetFileName(quavovexCompPath); ;
                            string upd_flnm = CreateUpdatedFileName(quavovexCompName, now), upd_filed = CreateUpdatedFilePath(quavovexCompPath, now);

                            // 폴더가 없으면 생성
                            if (!Directory.Exists(upd_filed))
                                Directory.CreateDirectory(upd_filed);
                            quavovexCompPath = System.IO.Path.Combine(upd_filed, upd_flnm);
                        }

                        // The file holds the DESCrypt output of the field list plus the JSON.
                        // WriteAllText replaces any file at that path.
                        File.WriteAllText(quavovexCompPath, _crypttxt.DESCrypt(sb.ToString() + tempdata));
                    }
                    // k and 네오 report the saved images and component path to the database. 아미스
                    // sends ds with its updated paths through UpdateDocEdit. A result other than
                    // "성공" is returned in place of the timestamp.
                    if (서버프로그램 == "k" || 서버프로그램 == "네오")
                    {
                        resultString = Global.Dao.k_image_update(dic1, formInfo, quavovexCompPath, ds, imgstr);
                        if (resultString != "성공")
                        {
                            return resultString;
                        }
                    }
                    else if(서버프로그램== "아미스")
                    {
                        resultString = Global.Dao.UpdateDocEdit(ds);
                        if (resultString != "성공")
                        {
                            return resultString;
                        }
                    }
                    // Success: the timestamp that named the backups and folders is returned.
                    return gettime.ToString("yyyy-MM-dd_HH-mm-ss");
                    }
        }
    }
}
