/*
 * Handles the main viewer's temp-saved and temp-shared consent documents, plus a one-off import of
 * chart image files into the EMR database. A temp-save file holds DES-encrypted text; once
 * decrypted, it splits at the first "\"/rowdata" marker into a metadata part and a form XML part.
 * Opening a document writes the form part to a scratch file, passes it to _avc.OpenFos, deletes
 * the file and may then open the dual viewer. Temp sharing sends nested JSON to the server named
 * by TEMP_SHARE_SERVER_IP and treats a reply containing 성공 as success; when sharing fails, it
 * falls back to btn_temp_save_Click.
 */
using DORLERIO.eForm.Viewer;
using QUAVOVEX.Sign.Class;
using QUAVOVEX.Sign.Utility;
using Renci.SshNet;
using Renci.SshNet.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using System.ServiceModel;
using System.Net.Http;
using Oracle.ManagedDataAccess.Client;
using System.Net.Sockets;
using System.Web.Script.Serialization;
using fastJSON;

namespace QUAVOVEX.Sign
{
    public partial class MainViewer : Form
    {
        /// <summary>
        /// Deletes the file behind the selected temp-save row once the user confirms with OK, then
        /// calls btn_reset_Click with a new Button as sender.
        /// </summary>
        private void btn_doc_temp_save_del_Click(object sender, EventArgs e)
        {
            if (dgv_doc_temp_save.SelectedCells.Count == 0)
                return;
            // RowIndex -1 is the header row, so a selection there has no file to act on.
            if (dgv_doc_temp_save.SelectedCells[0].RowIndex == -1)
                return;

            DialogResult p = MessageBox.Show("선택된 임시저장데이터를 삭제하시겠습니까?", "", MessageBoxButtons.OKCancel);
            if (p == DialogResult.Cancel)
                return;

            // The path comes from the 파일위치 cell of the row that owns the first selected cell, so
            // only that one file is deleted even when several rows are selected.
            File.Delete(dgv_doc_temp_save.SelectedCells[0].OwningRow.Cells["파일위치"].Value.ToString());
            btn_reset_Click(new System.Windows.Forms.Button(), null);
        }
        private void btn_temp_save_open_Click(object sender, EventArgs e)
        {
            if (dgv_doc_temp_save.SelectedCells.Count == 0)
                return;
            if (dgv_doc_temp_save.SelectedCells[0].RowIndex == -1)
                return;

            tempsave_fileopen(dgv_doc_temp_save.SelectedCells[0].OwningRow.Cells["파일위치"].Value.ToString());
        }

        /// <summary>
        /// Double-click handler shared by the grids; the selected tab decides what to open. On the
        /// temp-share tab the clicked row is ignored: the empty path makes tempshare_fileopen use
        /// the checked row of dgv_signlist_temshare and open its form in the viewer.
        /// </summary>
        private void dgv_CelldoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            if (e.RowIndex == -1 || dgv == null)
                return;

            if (tc_patlist.SelectedTab.Name == "tp_doc_temp_save")
                tempsave_fileopen(dgv.Rows[e.RowIndex].Cells["파일위치"].Value.ToString());
            else if (tc_patlist.SelectedTab.Name == "tb_temshare_doc")
                tempshare_fileopen("");
        }
        /// <summary>
        /// Opens a local temp-save file in the viewer. The file must decrypt to text that contains
        /// the "\"/rowdata" marker. Index [1] of the split throws IndexOutOfRangeException when the
        /// marker is absent.
        /// </summary>
        internal void tempsave_fileopen(string filepath)
        {
            // The scratch copy sits next to the source with "_temp" appended, so "a.dat" becomes
            // "a.dat_temp". It exists only until OpenFos returns.
            string path_str = filepath + "_temp";
            using (Crypttxt crypt = new Crypttxt())
            {
                // Only the text after the first marker, the form XML, is kept; the metadata before
                // the marker is not needed to open the form.
                string rowdataQ = crypt.DESDeCrypt(File.ReadAllText(filepath)).Split(new string[] { "\"/rowdata" }, StringSplitOptions.None)[1];
                string form_id = "";
                string form_version = "";

                // The document element's id and version are read with Common.XmlSearch. Empty
                // results are replaced by the fixed fallbacks "9999" and "99" so that the
                // attributes are never left empty.
                form_id = Common.XmlSearch(rowdataQ, "id", "document");
                form_version = Common.XmlSearch(rowdataQ, "version", "document");
                if (form_id == "")
                    form_id = "9999";
                if (form_version == "")
                    form_version = "99";
                File.WriteAllText(path_str, rowdataQ.Replace("<document description=\"\" id=\"\" ", "<document description=\"\" id=\"" + form_id+ "\" ").Replace("version=\"\" designer-version=\"2.5\" ", "version=\"" + form_version + "\" designer-version=\"2.5\" "));
            }
            _avc.OpenFos(ConsentManager.CreateFosStringForLocal(path_str));
            // Deletion follows OpenFos, so the scratch file exists for the whole of the OpenFos
            // call.
            File.Delete(path_str);            
            // The dual viewer opens when there is more than one screen and
            // CLIENT_SET|DUAL_MONITOR_INDEX is non-empty, or whenever a debugger is attached. A
            // failure there is logged and shown, but the form already opened stays open.
            if ((Screen.AllScreens.Length !=1 && Global.configData.dic_configData["CLIENT_SET|DUAL_MONITOR_INDEX"] != "") || Debugger.IsAttached)
            {
                try
                {
                    axViewerCtrl1.OpenDualViewer();
                }
                catch (System.Exception ex)
                {
                    Logger.GetInstance().Log(LoggerLevel.Error, string.Format("{0}", ex));
                    MessageBox.Show(ex.Message);
                }
            }
        }
        /// <summary>
        /// Asks the temp-share server for the document of the first checked row in
        /// dgv_signlist_temshare and returns null after showing a message on any failure. With an
        /// empty filepath, the returned form is opened in the viewer and an empty dictionary is
        /// returned. With any other value, the metadata part is parsed into key/value pairs and
        /// returned instead, and the viewer is not touched.
        /// </summary>
        internal Dictionary<string, string> tempshare_fileopen(string filepath)
        {            
            string result = "";
            Dictionary<string, object> resultformdata = new Dictionary<string, object>();
            Dictionary<string, object> map = new Dictionary<string, object>();
            Dictionary<string, object> formInfo = new Dictionary<string, object>();
            Dictionary<string, string> result_serializer = new Dictionary<string, string>();
            Dictionary<string, string> rowdata = new Dictionary<string, string>();
            System.Data.DataTable dt = dgv_signlist_temshare.DataSource as System.Data.DataTable;
            // Column 0 is the check column; its value is compared as text to "True" or "true". If
            // no row is checked, formInfo stays empty and the request carries an empty map.
            foreach (DataRow item in dt.Rows)
            {
                if(item[0].ToString() == "True" || item[0].ToString() == "true")
                {
                    formInfo["파일위치"] = item["파일위치"].ToString();
                    break;
                }
            }
            string errorstr = string.Empty;
            // Under a debugger, the server address is overwritten in the shared config dictionary
            // with Common.IPCheck, so later calls that read TEMP_SHARE_SERVER_IP also use it.
            if (Debugger.IsAttached)
                Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"] = Common.IPCheck;
            try
            {
                string param = "";
                // The payload is nested as strings three times. {"map":{"파일위치":"x"}} is
                // serialized, that string becomes the value of "formInfo", and the result in turn
                // becomes the string value of "contents". UseExtensions = false keeps fastJSON's
                // type metadata out of each level.
                map.Add("map", formInfo);
                param = fastJSON.JSON.ToJSON(map, new fastJSON.JSONParameters { UseExtensions = false });
                resultformdata.Add("formInfo", param);
                param = fastJSON.JSON.ToJSON(resultformdata, new fastJSON.JSONParameters { UseExtensions = false });
                resultformdata.Clear();
                resultformdata.Add("contents", param);
                param = fastJSON.JSON.ToJSON(resultformdata, new fastJSON.JSONParameters { UseExtensions = false });
                string apiurl = "http://" + Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"].ToString() + ":80/jaitsign/Doctemshare_Update";
                string responseJson = HttpService.SendPostRequest(apiurl, param);
                result_serializer = fastJSON.JSON.ToObject<Dictionary<string, string>>(responseJson);
                // A reply without resultString throws KeyNotFoundException, which lands in the
                // catch below and returns null.
                result = result_serializer["resultString"];
            }
            catch (System.Exception ex)
            {
                Logger.GetInstance().Log(LoggerLevel.Error, string.Format("{0}", ex));
                MessageBox.Show("임시공유 조회실패 - " + ex.Message);
                return null;
            }
            // Success is detected only by the substring 성공 in resultString; any other text is
            // shown to the user as the failure reason.
            if (!result.Contains("성공"))
            {
                MessageBox.Show("임시공유 조회실패 - \r\n" + result);
                return null;
            }
            Directory.CreateDirectory(Application.StartupPath + "\\temp");   // as the temp save and the save make it before they write there
            // Scratch file name is the start-up folder's temp directory plus a timestamp and the
            // suffix _tempshare.
            string path_str = Application.StartupPath + "\\temp\\" + DateTime.Now.ToString("yyyyMMddhhmmss") + "_tempshare";
            string[] rowdataQ = null;
            using (Crypttxt crypt = new Crypttxt())
            {
                // Both halves are kept here: [0] is the metadata used by the parsing branch and
                // [1] is the form XML used by the opening branch.
                rowdataQ = crypt.DESDeCrypt(result_serializer["docstr"]).Split(new string[] { "\"/rowdata" }, StringSplitOptions.None);
            }
            if (filepath == "")
            {
                // The opening branch returns the rowdata dictionary still empty, since nothing
                // fills it on this path.
                File.WriteAllText(path_str, rowdataQ[1]);
                _avc.OpenFos(ConsentManager.CreateFosStringForLocal(path_str));
                File.Delete(path_str);
                if ((Screen.AllScreens.Length !=1 && Global.configData.dic_configData["CLIENT_SET|DUAL_MONITOR_INDEX"] != "") || Debugger.IsAttached)
                {
                    try
                    {
                        axViewerCtrl1.OpenDualViewer();
                    }
                    catch (System.Exception ex)
                    {
                        Logger.GetInstance().Log(LoggerLevel.Error, string.Format("{0}", ex));
                        MessageBox.Show(ex.Message);
                    }
                }
            }
            else
            {
                // Metadata is split into pairs on `",` and each pair on `:"`. The last value has
                // no closing quote because the marker split removed it. For example,
                // `dept:"IM",flag:"null` gives dept=IM and flag=false. A pair without `:"` throws,
                // and a repeated key keeps its last value.
                string[] arryaraw = rowdataQ[0].Split(new string[] { "\"," }, StringSplitOptions.None);
                foreach (string g in arryaraw)
                {
                    string[] ggg = g.Split(new string[] { ":\"" }, StringSplitOptions.None);
                    // Every occurrence of "null" inside a value becomes "false", not only a value
                    // that is exactly "null".
                    rowdata[ggg[0].ToString()] = ggg[1].ToString().Replace("null", "false");
                }
            }
            return rowdata;
        }
        private void picbox_searchRefresh_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Returns null for a null value through the ?. operator. Otherwise each single quote is
        /// doubled so the text stays inside a T-SQL quoted literal, e.g. O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(object value)
        {
            return value?.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Runs only when TEST_EMR_SERVER is 이원. It first scans the quavovex_chart folder tree into
        /// dtResult, then inserts one database row per collected file. A scan error stops the
        /// method before any insert runs.
        /// </summary>
        private void btn_initSetting_Click(object sender, EventArgs e)
        {
            if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이원")
            {
                System.Data.DataTable dtResult = new System.Data.DataTable();

                dtResult.Columns.Add("patid");
                dtResult.Columns.Add("타입");
                dtResult.Columns.Add("date");
                dtResult.Columns.Add("요일");

                dtResult.Columns.Add("파일명");
                dtResult.Columns.Add("파일확장자");
                dtResult.Columns.Add("서버경로");

                dtResult.Columns.Add("서식코드");
                dtResult.Columns.Add("서식명");
                dtResult.Columns.Add("dept");
                dtResult.Columns.Add("과명");

                dtResult.Columns.Add("writer_id");
                dtResult.Columns.Add("작성일자");
                dtResult.Columns.Add("작성시간");
                // maxseq is typed int because it holds a count: the number of files in the same
                // folder that share this file's base name.
                dtResult.Columns.Add("maxseq", typeof(int));
                dtResult.Columns.Add("del_yn");
                string readdir = "";
                try
                {
                    // The config path is joined by plain concatenation, so TEST_EMR_SERVER_PATH
                    // has to end with a directory separator.
                    var dir = new System.IO.DirectoryInfo(Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + "quavovex_chart");
                    // Directories are walked in the reverse of the order GetDirectories returns;
                    // this order also decides the order of rows in dtResult and of the inserts.
                    foreach (var a in dir.GetDirectories().Reverse())
                    {
                        int parsint;
                        if (int.TryParse(a.Name, out parsint)) //환자번호
                        {
                            foreach (var b in a.GetDirectories().Reverse())
                            {
                                if (int.TryParse(a.Name, out parsint)) //날짜
                                {
                                    foreach (var c in b.GetDirectories().Reverse())
                                    {
                                        if (int.TryParse(a.Name, out parsint) && c.Name != "20221022") //날짜
                                        {
                                            foreach (var d in c.GetFiles())
                                            {
                                                // readdir keeps the current file name so that the
                                                // catch block can show which file was being read
                                                // when the scan failed.
                                                readdir = d.Name;

                                                // File names are underscore-separated fields. [0] is
                                                // the patient id, [2] the type, [3] a yyyyMMdd date
                                                // and [4] the department. The third-from-last field
                                                // is the writer id and the second-from-last starts
                                                // with a yyyyMMddHHmmss stamp. Names with six fields
                                                // or fewer, a "delete" extension, or a last field
                                                // without "00" are skipped.
                                                string[] filesplitdata = d.Name.Split('_');
                                                if (filesplitdata.Length <= 6)
                                                    continue;
                                                if (d.Extension.Contains("delete"))
                                                    continue;
                                                if (!filesplitdata[filesplitdata.Length - 1].Contains("00"))
                                                    continue;

                                                // With exactly nine fields the form name is field 5.
                                                // With more, fields 5 through length-4 are joined
                                                // with "_", restoring underscores inside the name:
                                                // for eleven fields the loop takes 5, 6 and 7 and
                                                // breaks at 8. With seven or eight fields the name
                                                // stays empty.
                                                string 서식명 = "";
                                                if (filesplitdata.Length == 9)
                                                    서식명 = filesplitdata[5];
                                                else if (filesplitdata.Length >= 9)
                                                {
                                                    for (int i = 5; i < filesplitdata.Length; i++)
                                                    {
                                                        if (i == (filesplitdata.Length - 3))
                                                            break;
                                                        if (i != 5)
                                                            서식명 += "_";
                                                        서식명 += filesplitdata[i];
                                                    }
                                                }

                                                string formcode = "";
                                                string formname = "";
                                                // A numeric name is treated as a code and looked up
                                                // in dic_서식 for its name; any other name is
                                                // reverse-looked-up for its code. FirstOrDefault
                                                // over a dictionary yields a default pair, so a
                                                // missing entry leaves null.
                                                bool 숫자유무 = int.TryParse(서식명, out parsint);
                                                if (숫자유무)
                                                {
                                                    formcode = 서식명.ToString();
                                                    formname = dic_서식.FirstOrDefault(x => x.Key == 서식명.ToString()).Value;
                                                }
                                                else
                                                {
                                                    formcode = dic_서식.FirstOrDefault(x => x.Value == 서식명.ToString()).Key;
                                                    formname = 서식명.ToString();
                                                }
                                                // Each name loses its last seven characters, such as
                                                // "_00.jpg", before comparing, so A_00.jpg, A_01.jpg
                                                // and A_02.jpg in one folder give 3 for A_00.jpg.
                                                // Only the _00 file passes the filter above, so it
                                                // carries the count, and the count includes the file
                                                // itself.
                                                int po_preview = 0;
                                                var 일치갯수 = d.Directory.GetFiles().
                                                    Select(o => o.Name).ToArray();
                                                foreach (string index in 일치갯수)
                                                {
                                                    if (index.Substring(0, index.Length - 7) == d.Name.Substring(0, d.Name.Length - 7))
                                                    po_preview += 1;
                                                }
                                                // The stored file name drops the same
                                                // seven-character suffix and the extension is fixed
                                                // as ".jpg". The server path is the folder path
                                                // minus the config prefix, plus a trailing
                                                // backslash. The yyyyMMddHHmmss stamp becomes
                                                // yyyy-MM-dd for 작성일자 and HH:mm:ss for 작성시간. The [3]
                                                // date gets dashes inserted so Convert.ToDateTime
                                                // can parse it for 요일구하기.
                                                dtResult.Rows.Add(filesplitdata[0], filesplitdata[2], filesplitdata[3], Common.요일구하기(Convert.ToDateTime(filesplitdata[3].Insert(4, "-").Insert(7, "-"))),
                                                    d.Name.Substring(0, d.Name.Length - 7),
                                                    ".jpg", c.FullName.Replace(Global.configData.dic_configData["TEST_EMR_SERVER_PATH"], "") + @"\",
                                                    formcode, formname,
                                                    filesplitdata[4], Common.CodeToName(filesplitdata[4], deptcode), filesplitdata[filesplitdata.Length - 3],
                                                    filesplitdata[filesplitdata.Length - 2].Substring(0, 8).Insert(4, "-").Insert(7, "-").ToString(),
                                                    filesplitdata[filesplitdata.Length - 2].Substring(8, 6).Insert(2, ":").Insert(5, ":").ToString(),
                                                    po_preview,
                                                    "N");
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only the file name is shown to the user; the exception itself goes to the
                    // log.
                    Logger.GetInstance().Log(LoggerLevel.Error, string.Format("{0}", ex));
                    MessageBox.Show(readdir);
                    return;
                }
                foreach (System.Data.DataRow row in dtResult.Rows)
                {
                    if (row["del_yn"] == "Y")
                        continue;
                    string err_msg = "";
                    DataSet ds = new DataSet();

                    // One T-SQL batch per row. It takes RECEPT_NO and the doctor name from the
                    // outpatient view for 외래 or the inpatient table for 입원, takes the writer's
                    // name from the employee view, then inserts into JIT_S1FORM_PTNT_INFO. The
                    // title is built as "서식명 [yyyy.MM.dd] - [HH:mm]". The doctor name is joined
                    // inside SQL through ' + @dr + ', and the server path is stored with forward
                    // slashes.
                    Global.emr_db_com.MultiExcuteQuery( new string[] {"DECLARE @type VARCHAR(10);\r\n" +
                        "                        DECLARE @RECEPT_NO int;\r\n" +
                        "                        DECLARE @dr VARCHAR(10);\r\n" +
                        "                        DECLARE @writer VARCHAR(20);\r\n\r\n" +
                        "                        set @type = '" + SqlText(row["타입"]) + "';\r\n\r\n" +
                        "                        IF(@type = '외래')\r\n" +
                        "                        BEGIN\r\n" +
                        "\t" +
                        "                        SELECT @RECEPT_NO = RECEPT_NO, @dr = DOCT_NM FROM JIT_S1_OPD_VIEW where PTNT_NO = '" + SqlText(row["patid"]) + "' and DEPT_CD = '" + SqlText(row["dept"]) + "' and CLINIC_YMD = '" + SqlText(row["date"]) + "' ;\r\n" +
                        "                        END\r\n" +
                        "                        ELSE IF(@type = '입원')\r\n" +
                        "                        BEGIN\r\n" +
                        "\t" +
                        "                        SELECT @RECEPT_NO = RECEPT_NO, @dr = DOCT_NM FROM [JIT_S1_ADM_T] where PTNT_NO = '" + SqlText(row["patid"]) + "' and DEPT_CD = '" + SqlText(row["dept"]) + "' and ADM_YMD = '" + SqlText(row["date"]) + "' ;"+ "\t" +
                        "-------------" + "\r\n\t" + "                        " + "\r\n" +
                        "                        END" + " " + "\r\n\r\n" +
                        "                        SELECT @writer = EMPL_NM FROM JIT_S1_EMPL_VIEW where EMPL_NO = '" + SqlText(row["writer_id"]) + "';\r\n" +
                        "                         " +
                        "INSERT INTO JIT_S1FORM_PTNT_INFO VALUES (@RECEPT_NO,'" + SqlText(row["patid"]) + "','" + SqlText(row["파일명"]) + "','" +
                        SqlText(row["서식명"]) + " [" + SqlText(row["작성일자"].ToString().Replace("-", ".")) + "] - [" + SqlText(row["작성시간"].ToString().Substring(0, 5)) + "]','"
                        + "[" + SqlText(row["타입"]) + "] " + SqlText(row["date"].ToString().Insert(4, "-").Insert(7, "-")) + " (" + SqlText(row["요일"]) + ") [ " + SqlText(row["dept"]) + " - " + SqlText(row["과명"]) + " / ' + @dr + ' ]',"
                        + row["maxseq"] + ",'.jpg','" + SqlText(row["date"]) + "',@writer,'" + SqlText(row["서버경로"].ToString().Replace("\\", "/"))
                        + "','N','" + SqlText(row["서식코드"]) + "','" + SqlText(row["dept"]) + "','" + SqlText(row["작성일자"]) + "','" + SqlText(row["작성시간"]) + "')" }, out err_msg, ds);
                }


            }

        }

        private void tableLayoutPanel9_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Changes the 보험구분 value stored inside the selected temp-save file. The user is prompted
        /// with the current grid value, and only input that parses as an int after trimming is
        /// accepted. The file is decrypted, edited and re-encrypted in place, and btn_reset_Click
        /// runs afterwards.
        /// </summary>
        private void roundedButton1_Click_1(object sender, EventArgs e)
        {
            if (dgv_doc_temp_save.SelectedCells.Count == 0)
                return;
            if (dgv_doc_temp_save.SelectedCells[0].RowIndex == -1)
                return;

            string p = dgv_doc_temp_save.SelectedCells[0].OwningRow.Cells["보험구분"].Value.ToString();
            string b = Prompt.ShowDialog(p, "보험구분변경");
            b = b.Trim();
            int Num;
            bool isNum = int.TryParse(b, out Num);
            if (!isNum)
            {
                MessageBox.Show("보험구분변경은 숫자만 가능합니다");
                return;
            }
            if (b == "")
            {
                return;
            }
            using (Crypttxt crypt = new Crypttxt())
            {
                // Index [1] needs the marker to be present; [0] is the metadata and [1] the form
                // XML, kept unchanged.
                string[] rowdataQ = crypt.DESDeCrypt(File.ReadAllText(dgv_doc_temp_save.SelectedCells[0].OwningRow.Cells["파일위치"].Value.ToString())).Split(new string[] { "\"/rowdata" }, StringSplitOptions.None);
                string rowdata = rowdataQ[0] + "\"";   // the split on "/rowdata takes the last value's closing quote
                string form_data = rowdataQ[1];


                // Replaces every exact `보험구분:"old"` with `보험구분:"new"`; with old 1 and new 2,
                // `보험구분:"1"` becomes `보험구분:"2"`. If the file's stored value differs from the grid
                // value, nothing matches, but the file is still rewritten.
                string bbb = rowdata.ToString().Replace("보험구분:\"" + p + "\"", "보험구분:\"" + b + "\"");
                // The ternary adds a closing quote only when bbb does not already end with one, so
                // the rebuilt text has the same metadata, marker and form layout that the split
                // above expects.
                File.WriteAllText(dgv_doc_temp_save.SelectedCells[0].OwningRow.Cells["파일위치"].Value.ToString(), crypt.DESCrypt(bbb + (bbb.LastOrDefault().ToString() == "\"" ? "" : "\"") + "/rowdata" + form_data));
            }

            btn_reset_Click(new System.Windows.Forms.Button(), null);
        }

        /// <summary>
        /// Sends the form open in the viewer to the temp-share server. Without a patient id nothing
        /// is sent. Without the TEMP_SHARE_SERVER_IP key, and on any server failure, the document
        /// is saved locally through btn_temp_save_Click instead. After a successful share, the
        /// viewer moves to the next queued form or is reset.
        /// </summary>
        private void btn_temshare_doc_Click(object sender, EventArgs e)
        {
            if (pat_id == "" || pat_id == null)
            {
                MessageBox.Show("작성완료된 기록은 임시공유 할 수 없습니다.");
                return;
            }
            else if(!Global.configData.dic_configData.ContainsKey("TEMP_SHARE_SERVER_IP"))
            {
                btn_temp_save_Click(null, null);
                MessageBox.Show("임시공유실패 - 임시공유config(설정)값이 없습니다.\r\n임시저장합니다.");
                return;
            }
            string result = "";
            Dictionary<string, string> rowdata = new Dictionary<string, string>();
            Dictionary<string, object> resultformdata = new Dictionary<string, object>();
            Dictionary<string, string> formInfo = new Dictionary<string, string>();
            Dictionary<string, object> map = new Dictionary<string, object>();
            Dictionary<string, string> imgstr_serializer = new Dictionary<string, string>();
            Dictionary<string, string> record_json_serializer = new Dictionary<string, string>();
            Dictionary<string, string> doc_complete_json_serializer = new Dictionary<string, string>();
            // The form XML from GetTempSaveForm is taken as "no form being written" when it
            // contains no "version" text.
            string xml = _avc.GetTempSaveForm();
            int index = xml.IndexOf("version", 0);
            if (index == -1)
            {
                MessageBox.Show("임시저장실패 - 동의서작성중이지 않습니다.");
                return;
            }
            if (tc_patlist.SelectedTab.Name == "tb_temshare_doc")
            {
                if (tc_patlist.SelectedTab.Name == "tp_doc_temp_save")
                {

                }
                if (tc_patlist.SelectedTab.Name == "tb_temshare_doc")
                {
                    string path = "";
                    System.Data.DataTable dt = dgv_signlist_temshare.DataSource as System.Data.DataTable;
                    foreach (DataRow item in dt.Rows)
                    {
                        if (item[0].ToString() == "True" || item[0].ToString() == "true")
                        {
                            path = item["파일위치"].ToString();
                            break;
                        }
                    }
                    // A non-empty path makes tempshare_fileopen return the parsed metadata without
                    // reopening the form. With no checked row the path is empty, so the form is
                    // opened again and an empty dictionary comes back. A null result means the
                    // failure was already reported.
                    formInfo = tempshare_fileopen(path);
                    if (formInfo == null)
                        return;
                    foreach (var item in formInfo)
                    {
                        if (!(rowdata.ContainsKey(item.Key)))
                            rowdata[item.Key] = item.Value;
                    }
                    // Adds a lower-case dept key copied from DEPT when only the upper-case key
                    // exists.
                    if (!rowdata.ContainsKey("dept") && rowdata.ContainsKey("DEPT"))
                        rowdata.Add("dept", rowdata["DEPT"]);
                }

            }
            else if (tc_patlist.Tag.ToString() == "tp_emergency" || tc_patlist.Tag.ToString() == "tp_out" || tc_patlist.Tag.ToString() == "tp_in")
            {
                // With exactly one auto-set entry, sign_name is taken from its "-->"-separated
                // list at the index of the form currently open.
                if (autoset_currentdatalist.Count == 1)
                {
                    var current_data = autoset_currentdatalist.FirstOrDefault().Value.Split(new string[] { "-->" }, StringSplitOptions.None);
                    sign_name = current_data[_avc.GetOpenSequence()];
                }
                // rowdata_save receives the still-empty rowdata and the current time; the lines
                // below read patid, 타입, 서식명 and 성명 from rowdata.
                rowdata_save(rowdata, DateTime.Now);
                // The form name is the value of the first ` name="` attribute in the XML. From
                // `version="1" name="Consent">`, the substring is `" name="Consent`, and the
                // Replace leaves Consent.
                int formdatafirstIndex = xml.IndexOf("\" name=\"");
                int formdatalastindex = xml.IndexOf("\"", formdatafirstIndex + 9);
                string str서식명 = xml.Substring(formdatafirstIndex, formdatalastindex - formdatafirstIndex).Replace("\" name=\"", "");
                formInfo["저장여부"] = "미완료";
                formInfo["임시저장일시"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                formInfo["최초임시저장"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                formInfo["환자번호"] = rowdata["patid"];
                formInfo["서식명"] = str서식명;
                formInfo["doc_name"] = str서식명;
                string formcode = "";
                string formname = str서식명;
                // Code and name are resolved in turn. A numeric form name is a code, looked up for
                // its name and otherwise resolved from rowdata's 서식명. Any other form name is
                // looked up by name, then tried as a code, then resolved through rowdata's
                // sign_code. Each step runs only while code or name is still null or empty.
                bool 숫자유무 = int.TryParse(str서식명, out int parsint);
                if (숫자유무)
                {
                    formcode = str서식명;
                    formname = dic_서식.FirstOrDefault(x => x.Key == str서식명).Value;
                    if (formcode == "" || formcode == null || formname == "" || formname == null)
                    {
                        formcode = dic_서식.FirstOrDefault(x => x.Value == rowdata["서식명"]).Key;
                        formname = rowdata["서식명"];
                    }
                }
                else
                {
                    formcode = dic_서식.FirstOrDefault(x => x.Value == str서식명).Key;
                    formname = str서식명;
                    if (formcode == "" || formcode == null || formname == "" || formname == null)
                    {
                        formcode = str서식명;
                        formname = dic_서식.FirstOrDefault(x => x.Key == str서식명).Value;
                    }
                    if (formcode == "" || formcode == null || formname == "" || formname == null)
                    {
                        if (rowdata.ContainsKey("sign_code"))
                        {
                            string tmpformcode = dic_서식.FirstOrDefault(x => x.Key == rowdata["sign_code"]).Key;
                            string searchformname = dic_서식.FirstOrDefault(x => x.Key == tmpformcode).Value;
                            if (tmpformcode != null && searchformname != null)
                            {
                                formcode = tmpformcode;
                                formname = searchformname;
                                formInfo["서식명"] = formname;
                                formInfo["doc_name"] = formname;
                            }
                        }
                    }
                }
                formInfo["sign_code"] = formcode;
                // tp_out maps to 외래, tp_in to 입원, and any other 타입 to 수술.
                formInfo["작성타입"] = rowdata["타입"] == "tp_out" ? "외래" : rowdata["타입"] == "tp_in" ? "입원" : "수술";
                // rowdata is copied last, so any key it shares with formInfo, such as 서식명,
                // overwrites the value set above.
                foreach (var item in rowdata)
                {
                    formInfo[item.Key] = item.Value;
                }
            }
            else
            {
                MessageBox.Show("처리가 불가능한 방법입니다");
                return;
            }
            formInfo["저장형태"] = "임시공유";
            // doc_name falls back to 서식명 first and only then to the dic_서식 name for sign_code.
            if (formInfo.ContainsKey("서식명") && !formInfo.ContainsKey("doc_name"))
                formInfo["doc_name"] = formInfo["서식명"].ToString();
            if (formInfo.ContainsKey("sign_code") && !formInfo.ContainsKey("doc_name"))
                formInfo["doc_name"] = dic_서식.FirstOrDefault(x => x.Key == formInfo["sign_code"].ToString()).Value;
            // The form XML is sent as Base64 of its UTF-8 bytes.
            doc_complete_json_serializer.Add("doc_complete_json", Convert.ToBase64String(Encoding.UTF8.GetBytes(xml)));

            string errorstr = string.Empty;
            if (Debugger.IsAttached)
                Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"] = Common.IPCheck;
            try
            {
                string param = "";
                // MaxJsonLength is raised to int.MaxValue so that large Base64 form payloads do
                // not exceed JavaScriptSerializer's default length limit.
                JavaScriptSerializer serializer = new JavaScriptSerializer
                {
                    MaxJsonLength = int.MaxValue,
                    RecursionLimit = 100
                };
                // Each part is serialized to a string and stored under its key, then the whole map
                // is serialized again and wrapped under "contents". imgstr and record_json are
                // sent as empty objects.
                param = serializer.Serialize(formInfo);
                map.Add("formInfo", param);
                param = serializer.Serialize(imgstr_serializer);
                map.Add("imgstr", param);
                param = serializer.Serialize(record_json_serializer);
                map.Add("record_json", param);
                param = serializer.Serialize(doc_complete_json_serializer);
                map.Add("doc_complete_json", param);
                param = serializer.Serialize(map);
                map.Clear();
                map.Add("contents", param);
                param = serializer.Serialize(map);
                string apiurl = "http://" + Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"].ToString() + ":80/jaitsign/Doc_temshare_save";
                string responseJson = HttpService.SendPostRequest(apiurl, param);
                result = responseJson;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("임시공유실패 - 임시공유서버와의 처리가 실패하였습니다.\r\n임시저장합니다.\r\n" + ex.Message);
                btn_temp_save_Click(null, null);
                return;
            }
            // Success is judged by the substring 성공 in the raw reply; any other reply falls back
            // to a local temp save.
            if (!result.Contains("성공"))
            {
                MessageBox.Show("임시공유실패 - 임시공유서버와의 처리가 실패하였습니다.\r\n임시저장합니다.\r\n" + result);
                btn_temp_save_Click(null, null);
            }
            else
            {
                MessageBox.Show("임시공유되었습니다. \r\n\r\n" + rowdata["성명"]);
                // With a single auto-set entry and forms still left in the sequence, the next form
                // is opened. Otherwise the viewer, selections, pat_id and the auto-set list are
                // cleared before btn_search_Click, the popup named 팝업뷰 is closed, and
                // btn_reset_Click runs.
                if (autoset_currentdatalist.Count == 1 && _avc.GetOpenSequence() != _avc.GetTotalForms() - 1)
                {
                    _avc.OpenNextForm();
                }
                else
                {
                    sign_name = "";
                    treeView1.SelectedNode = null;
                     
                    _avc.ReInitializeViewer();

                    pat_id = "";
                    dgv_out.ClearSelection();
                    dgv_in.ClearSelection();
                    dgv_emergency.ClearSelection();
                    dgv_doc_temp_save.ClearSelection();
                    dgv_signlist_temshare.ClearSelection();
                    autoset_currentdatalist.Clear();
                    btn_search_Click(new System.Windows.Forms.Button(), null);
                    SubFormClose("팝업뷰");
                    btn_reset_Click(new System.Windows.Forms.Button(), null);
                }
            }
        }
    }
}
