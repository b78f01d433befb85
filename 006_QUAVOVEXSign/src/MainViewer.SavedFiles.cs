/*
 * Saves signed documents for the main viewer form and reports the outcome through the ref
 * resultString, which callers compare with the success text "성공". AppendDeletionDateToFileName
 * picks a save time and, for some configured sites, builds a dated server folder. It passes the
 * images and form data to Global.Dao.AndDocSendimg, then renames the files listed in the returned
 * DataSet by appending the save time. Helpers rebuild a file name or a dated folder path, and
 * tempsavefile_savecomplete_after marks a decrypted temporary-save record as complete.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DORLERIO.eForm.Viewer;
using QUAVOVEX.Sign.Class;
using static System.Net.Mime.MediaTypeNames;

namespace QUAVOVEX.Sign
{
    public partial class MainViewer : Form
    {
        /// <summary>
        /// Returns the save time as yyyy-MM-dd_HH-mm-ss on success and on most failures after the
        /// DAO call. It returns "" when the database is not confirmed or the server folder cannot
        /// be built, and the error text itself on an IOException.
        /// </summary>
        public string AppendDeletionDateToFileName(ref string resultString, Dictionary<string, string> formInfo = null, Dictionary<string, object> imgstr = null, int pageCount = 0)
        {
            string reValue = "";

            DataSet ds = new DataSet();

            string term = Global.configData.dic_configData["TEST_EMR_SERVER"];
            string Server_Set_USER = Global.configData.dic_configData["SERVER_SET|USER"];
            // Without a confirmed database, the method only tidies C:\test and reports success
            // without saving.
            if (!Global.DBconfirm)
            {

                DirectoryInfo dir = new DirectoryInfo(@"C:\test");
                if (dir.Exists)
                {
                    //종료화면중에 만들어논 테스트파일은 지우기.(보강)
                    foreach (FileInfo file in dir.GetFiles())
                    {
                        // Only names containing "test_" are removed, and a file that fails to
                        // delete is skipped so the loop continues.
                        if (file.Name.Contains("test_"))
                        {
                            try
                            {
                                file.Delete();
                            }
                            catch { }
                        }
                    }
                }
                else
                {
                    dir.Create();
                }
                resultString = "성공";
                return "";
            }

            DirectoryInfo di = null;
            DateTime sendDate;
            // An existing save_date in formInfo wins. For demo_user with the date picker enabled,
            // the picker date plus the second picker's time replace it.
            if (formInfo != null && formInfo.ContainsKey("save_date") == true)
            {
                sendDate = Convert.ToDateTime(formInfo["save_date"]);

                if(Server_Set_USER == "demo_user")
                {
                    if(dtsavedate.Enabled == true)
                    {
                        String dateString = dtsavedate.Value.ToString("yyyy-MM-dd") + dtsavedate2.Value.ToString(" HH:mm:ss");
                        sendDate = Convert.ToDateTime(dateString);
                    }
                }
            }
            else
            {
                sendDate = DateTime.Now;
                // Add cannot collide here, because this branch runs only when formInfo is null or
                // has no save_date key.
                if (formInfo != null ) formInfo.Add("save_date", sendDate.ToString("yyyy-MM-dd HH:mm:ss"));

                if (Server_Set_USER == "demo_user")
                {
                    if (dtsavedate.Enabled == true)
                    {
                        String dateString = dtsavedate.Value.ToString("yyyy-MM-dd") + dtsavedate2.Value.ToString(" HH:mm:ss");
                        sendDate = Convert.ToDateTime(dateString);
                        if (formInfo != null ) formInfo["save_date"] = dateString;
                    }
                }
            }

            reValue = sendDate.ToString("yyyy-MM-dd_HH-mm-ss");


            string emrfolder = @"\ALLCHART\DATA";
            string emrjfolder = "";
            // Builds \ALLCHART\DATA\yyyy\yyyyMM\yyyyMMdd\ from the save time. The site branches
            // below rewrite it.
            string dirSendPath = emrfolder + "\\" + sendDate.ToString("yyyy") + "\\" + sendDate.ToString("yyyyMM") + "\\" + sendDate.ToString("yyyyMMdd") + "\\";
            string serverName = "";
            string[] sendServer = null;



            // For any other term, sendServer stays null and no server folder is built before the
            // DAO call.
            if (term == "중외" || term == "이원" || term == "지누스" || term == "아미스" || term == "엠에스" || term == "k"
                || term == "비트" || term == "sim" || term == "test" || term == "네오" || term == "이온엠")
            {
                // Swaps the leading \ALLCHART\DATA for quavovex_chart, giving
                // quavovex_chart\yyyy\yyyyMM\yyyyMMdd\.
                if (term == "이원" || term == "지누스" || term == "k" || term == "sim" || term == "test" || term == "네오")
                    dirSendPath = dirSendPath.Replace(emrfolder, "quavovex_chart");
                else if (term == "아미스")
                    dirSendPath = dirSendPath.Replace(emrfolder, "quavovex_chart");
                else if (term == "엠에스")
                    dirSendPath = dirSendPath.Replace(emrfolder, "quavovex_chart");
                else if (term == "비트")
                {
                    // Collapses the three date levels into one folder, giving the placeholder
                    // text, a backslash, then yyyy-MM-dd and a trailing backslash.
                    dirSendPath = dirSendPath.Replace(emrfolder + "\\" + sendDate.ToString("yyyy") + "\\" + sendDate.ToString("yyyyMM") + "\\" + sendDate.ToString("yyyyMMdd"), "환자번호교체str\\" + sendDate.ToString("yyyy-MM-dd"));
                }
                else if (term == "이온엠")
                {
                    dirSendPath = sendDate.ToString("yyyy") + "\\" + sendDate.ToString("MM") + "\\";
                }
                else if (term == "이메디")
                {
                    dirSendPath = sendDate.ToString("yyyy") + "\\" + sendDate.ToString("MM") + "\\";
                }

                // Order is server name, relative folder, sub folder. The first and last entries
                // are empty strings here.
                sendServer = new[] { serverName, dirSendPath, emrjfolder };

                try
                {
                    // A malformed combined path makes DirectoryInfo throw. That is logged and
                    // reported with code 2002.
                    di = new DirectoryInfo(Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + dirSendPath);
                }
                catch (Exception err)
                {
                    Logger.GetInstance().Log(LoggerLevel.Error, $"{err}");
                    resultString = "서버 프로그램이 EMR서버PC 접근 불가능합니다. 2002 -" + err.Message;
                    return "";
                }
            }

            // The DAO fills ds and must return exactly the success text for the renaming step to
            // run.
            resultString = Global.Dao.AndDocSendimg(sendDate, pageCount, sendServer, null, ds, imgstr, formInfo);

            if (resultString != "성공")
            {
                return sendDate.ToString("yyyy-MM-dd_HH-mm-ss");
            }


            

            // Table 1 lists the files to retire, with the path in column 2. An empty table is
            // treated as a failed save.
            if (ds.Tables[1].Rows.Count == 0)
            {
                resultString = "저장처리 중에 오류발생 - 매개값없거나 연결불안정";
                return sendDate.ToString("yyyy-MM-dd_HH-mm-ss");
            }
            try
            {
                foreach (DataRow dataRow in ds.Tables[1].Rows)
                {        
                    // Column 2 may hold a full path containing the server root or a path relative
                    // to it. Relative paths get the root prepended.
                    if (dataRow[2].ToString().Contains(Global.configData.dic_configData["TEST_EMR_SERVER_PATH"]) == true)
                    {
                        if (File.Exists(dataRow[2].ToString()) == true)
                            File.Move(dataRow[2].ToString(), dataRow[2] + sendDate.ToString("yyyy-MM-dd_HH-mm-ss"));
                    }
                    else
                    {
                        if (File.Exists(Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + dataRow[2]) == true)
                            File.Move(Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + dataRow[2], Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + dataRow[2] + sendDate.ToString("yyyy-MM-dd_HH-mm-ss"));
                    }
                }
            }
            catch (IOException e)
            {
                Logger.GetInstance().Log(LoggerLevel.Error, $"{e}");
                resultString = "해당 이미지는 EMR이나 다른 프로그램이 사용중입니다.\n" + e.Message;
                return (resultString);
            }
            catch 
            {
                // For any non-IO failure, resultString holds the timestamp instead of the success
                // text.
                resultString = sendDate.ToString("yyyy-MM-dd_HH-mm-ss");
                return sendDate.ToString("yyyy-MM-dd_HH-mm-ss");
            }

            if (formInfo != null)
            {
                // Requires a 경로 entry. For x.jpg.enc, the .jpg becomes .jaitcomp and .enc is
                // dropped, giving x.jaitcomp, which is then renamed with a yyyyMMddHHmmss suffix.
                string dupPath = formInfo["경로"].ToString();
                DateTime nowTIME = DateTime.Now;
                dupPath = dupPath.Replace(".jpg", ".jaitcomp").Replace(".tif", ".jaitcomp").Replace(".enc", "");
                if (File.Exists(dupPath) == true)
                    File.Move(dupPath, dupPath + nowTIME.ToString("yyyyMMddHHmmss"));
            }

            return reValue;
        }

#region 수정저장
        /// <summary>
        /// Needs at least eight underscore-separated parts, or the index 7 assignment throws. Only
        /// that part is replaced.
        /// </summary>
        private string CreateUpdatedFileName(string oldFileName, DateTime dateTime)
        {
            // 파일 이름의 여덟 번째 항목을 새로운 날짜와 시간으로 바꿉니다.

            string[] splitFileName = oldFileName.Split('_');
            splitFileName[7] = dateTime.ToString("yyyyMMddHHmmss");

            return string.Join("_", splitFileName);
        }

        private string CreateUpdatedFilePath(string oldFilePath, DateTime dateTime)
        {
            // 경로에서 날짜와 관련된 부분을 찾아 교체합니다.
            // 경로의 일부에 날짜 정보가 포함되어 있다고 가정합니다.
            int yearIndex = oldFilePath.IndexOf("\\" + dateTime.Year.ToString() + "\\");
            if (yearIndex < 0)
            {
                // Fallback match is \YYYY\ followed by a folder starting with the same four digits
                // and two more, e.g. \2023\202301\. If neither search succeeds, yearIndex stays -1
                // and Substring throws.
                Match yearMatch = Regex.Match(oldFilePath, @"\\(\d{4})\\\1\d{2}\\");
                if (yearMatch.Success)
                    yearIndex = yearMatch.Index;
            }
            string basePath = oldFilePath.Substring(0, yearIndex);

            // Keeps everything before the year folder and appends yyyy, yyyyMM and yyyyMMdd with
            // no trailing separator.
            return System.IO.Path.Combine(basePath, dateTime.ToString("yyyy"), dateTime.ToString("yyyyMM"), dateTime.ToString("yyyyMMdd"));
        }
        #endregion
        public void test_textbox1_text(string str)
        {
            // Appends the text after a " ; " separator, so repeated calls accumulate.
            txtSearchFavorite.Text = txtSearchFavorite.Text + " ; " + str;
        }
        #region 저장_공통
        /// <summary>
        /// Runs only when _avc is set and the temporary-save tab is selected. Otherwise the record
        /// file is left untouched.
        /// </summary>
        private void tempsavefile_savecomplete_after(Dictionary<string, string> rowdata)
        {
            //저장완료 처리
            if (_avc != null)
                if (tc_patlist.SelectedTab.Name == "tp_doc_temp_save")
                {
                    using (var utils = new Crypttxt())
                    {
                        // The decrypted text must contain the "/rowdata marker at least once, or
                        // data[1] throws. Anything after a second marker is dropped.
                        string[] data = utils.DESDeCrypt(System.IO.File.ReadAllText(rowdata["파일위치"])).Split(new string[] { "\"/rowdata" }, StringSplitOptions.None);

                        string data1 = data[0];
                        string data2 = data[1];

                        // Only an exactly matching "미완료" status and an empty 저장일시 are rewritten.
                        // Other text passes through unchanged.
                        data1 = data1.Replace("저장여부:\"미완료\"", "저장여부:\"완료\"");
                        data1 = data1.Replace(",저장일시:\"\"", ",저장일시:\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\"");

                        // Puts back the marker that Split removed, so the re-encrypted record
                        // keeps its layout.
                        data1 = data1 + "\"/rowdata";

                        string savedata = utils.DESCrypt(data1 + data2);
                        // Writes the _완료 copy before deleting the original, so a failed write
                        // leaves the source record in place.
                        System.IO.File.WriteAllText(rowdata["파일위치"] + "_완료", savedata);
                        System.IO.File.Delete(rowdata["파일위치"]);
                    }

                }
        }
        #endregion
    }
}
