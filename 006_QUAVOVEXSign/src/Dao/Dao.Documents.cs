/*
 * Fills a form-data object from the selected grid row and from configuration, sends form-list and
 * sign-list work to the SQL helper picked by the TEST_EMR_SERVER setting, and reads temporarily
 * shared form files from date-named folders under the startup directory. Settings come from
 * Global.configData.dic_configData, and database calls go through Global.emr_db_com, whose out
 * text is "성공" on success. Most methods compare against that text to choose their result. The
 * temp-share readers decrypt each file, cut it at the "/rowdata" marker and turn the front part
 * into DataTable columns. The preview, update and delete methods each take a dictionary that
 * describes one saved document.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using QUAVOVEX.Sign.Class;
using QUAVOVEX.Sign.Dto;
using QUAVOVEX.Sign.Sql;
using QUAVOVEX.Sign.Utility;

namespace QUAVOVEX.Sign.Dao {
    public partial class Dao {

        /// <summary>
        /// Copies cells of the grid's current row into fd, reading a cell only when the grid has
        /// that column, so an absent column leaves the property unchanged. Always returns true:
        /// failures in the extra resident-number steps below are logged and blank Jumin_no_all
        /// rather than being reported to the caller.
        /// </summary>
        public bool ptsearch(FosData fd, DataGridView dgv, Dictionary<string, string> deptcode) {
            string server_set = Global.configData.dic_configData["SERVER_SET|USER"];
            fd.Hos_logo = Global.configData.dic_configData["HOSPITAL_LOGO"];
            if (dgv.Columns.Contains("의사")) {
                // Per-doctor signature and text keys are a prefix plus the 의사 cell value, e.g. a
                // cell "D01" looks up "HOS_SIGN_D01". A missing key stores "" so later code sees
                // an empty string instead of a stale value.
                if (Global.configData.dic_configData.ContainsKey("HOS_SIGN_" + dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString()))
                    fd.Hos_sign_1 = Global.configData.dic_configData["HOS_SIGN_" + dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString()];
                else
                    fd.Hos_sign_1 = "";
                if (Global.configData.dic_configData.ContainsKey("HOS_SIGN_2_" + dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString()))
                    fd.Hos_sign_2 = Global.configData.dic_configData["HOS_SIGN_2_" + dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString()];
                else
                    fd.Hos_sign_2 = "";
                if (Global.configData.dic_configData.ContainsKey("HOS_TXT_1_" + dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString()))
                    fd.Hos_txt_1 = Global.configData.dic_configData["HOS_TXT_1_" + dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString()];
                else
                    fd.Hos_txt_1 = "";
            }
            // The signature for the logged-in user uses the same "HOS_SIGN_" prefix, keyed by the
            // login_user_name setting, which is read with the indexer and so must exist.
            if (Global.configData.dic_configData.ContainsKey("HOS_SIGN_" + Global.configData.dic_configData["login_user_name"]))
                fd.Hos_sign_login = Global.configData.dic_configData["HOS_SIGN_" + Global.configData.dic_configData["login_user_name"]];
            else
                fd.Hos_sign_login = "";
            if (dgv.Columns.Contains("의사면허")) fd.Licensecode = dgv.CurrentCell.OwningRow.Cells["의사면허"].Value.ToString();
            fd.Today = DateTime.Now.ToString("yyyy-MM-dd");
            if (dgv.Columns.Contains("성명")) fd.Ptname = dgv.CurrentCell.OwningRow.Cells["성명"].Value.ToString();
            if (dgv.Columns.Contains("나이")) fd.Age = dgv.CurrentCell.OwningRow.Cells["나이"].Value.ToString();
            // Only "M" maps to "남"; any other value, including blank, becomes "여".
            if (dgv.Columns.Contains("성별")) fd.Sex = (dgv.CurrentCell.OwningRow.Cells["성별"].Value.ToString() == "M") ? "남" : "여";
            // For the 이메디 server the raw 성별 cell replaces the mapped value, and this line reads
            // the cell without checking that the column exists.
            if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디") fd.Sex = dgv.CurrentCell.OwningRow.Cells["성별"].Value.ToString();
            // Built after Sex is final, e.g. Age "34" and Sex "남" give "34 / 남"; sex_age further
            // down uses the reverse order.
            fd.Age_sex = fd.Age + " / " + fd.Sex;
            if (dgv.Columns.Contains("JUMIN_NO")) fd.Jumin_no = dgv.CurrentCell.OwningRow.Cells["JUMIN_NO"].Value.ToString();
            if (dgv.Columns.Contains("JUMIN_NO_ALL")) fd.Jumin_no_all = dgv.CurrentCell.OwningRow.Cells["JUMIN_NO_ALL"].Value.ToString();
            if (dgv.Columns.Contains("PT_BIRTHDAY")) fd.Pt_birthday = dgv.CurrentCell.OwningRow.Cells["PT_BIRTHDAY"].Value.ToString();
            if (dgv.Columns.Contains("PT_ADDRESS")) fd.Pt_address = dgv.CurrentCell.OwningRow.Cells["PT_ADDRESS"].Value.ToString();
            if (dgv.Columns.Contains("PT_PHONE")) fd.Pt_phone = dgv.CurrentCell.OwningRow.Cells["PT_PHONE"].Value.ToString();
            if (dgv.Columns.Contains("PT_HOME_PHONE")) fd.Pt_home_phone = dgv.CurrentCell.OwningRow.Cells["PT_HOME_PHONE"].Value.ToString();
            if (dgv.Columns.Contains("환자번호")) fd.Ptno = dgv.CurrentCell.OwningRow.Cells["환자번호"].Value.ToString();
            // For server sets cst96 and cst123 the DEPT cell is taken as is and must be present;
            // every other set turns the code into a name through Common.CodeToName with the
            // caller's deptcode map.
            if (server_set == "cst96" || server_set == "cst123") {
                fd.Dept = dgv.CurrentCell.OwningRow.Cells["DEPT"].Value.ToString();
            } else {
                if (dgv.Columns.Contains("DEPT")) fd.Dept = Common.CodeToName(dgv.CurrentCell.OwningRow.Cells["DEPT"].Value.ToString(), deptcode);
            }
            if (dgv.Columns.Contains("WARD")) fd.Ward = dgv.CurrentCell.OwningRow.Cells["WARD"].Value.ToString();
            if (dgv.Columns.Contains("DR_NAME")) fd.Dr_name = dgv.CurrentCell.OwningRow.Cells["DR_NAME"].Value.ToString();
            if (dgv.Columns.Contains("ROOM")) fd.Room = dgv.CurrentCell.OwningRow.Cells["ROOM"].Value.ToString();
            if (dgv.Columns.Contains("PT_EMAIL")) fd.Pt_email = dgv.CurrentCell.OwningRow.Cells["PT_EMAIL"].Value.ToString();
            // Joins the department with DR_NAME, e.g. "내과 / D01"; the DR_NAME value comes from the
            // line above or from whatever fd already held.
            fd.Dept_drcode = fd.Dept + " / " + fd.Dr_name;
            if (dgv.Columns.Contains("진단명")) fd.Disease_name = dgv.CurrentCell.OwningRow.Cells["진단명"].Value.ToString();
            if (dgv.Columns.Contains("수술명")) fd.Surgery_name = dgv.CurrentCell.OwningRow.Cells["수술명"].Value.ToString();
            // The grid column only decides whether the hospital name is set; the value itself
            // comes from the HOSPITAL setting, not from the cell.
            if (dgv.Columns.Contains("HOSPITAL")) fd.Hos_name = Global.configData.dic_configData["HOSPITAL"];
            // Surgery date and both blood fields are cleared before the optional column reads, so
            // they never keep an earlier value.
            fd.Surgery_date = "";
            if (dgv.Columns.Contains("수술일자")) fd.Surgery_date = dgv.CurrentCell.OwningRow.Cells["수술일자"].Value.ToString();
            fd.Blood_1 = "";
            fd.Blood_2 = "";
            if (dgv.Columns.Contains("입원일")) fd.admission_date = dgv.CurrentCell.OwningRow.Cells["입원일"].Value.ToString();
            else fd.admission_date = "";
            // writer comes from the login_user_name setting whenever that key exists, whether or
            // not the grid has such a column.
            if (dgv.Columns.Contains("login_user_name")) fd.writer = Global.configData.dic_configData["login_user_name"];
            else if (Global.configData.dic_configData.ContainsKey("login_user_name")) fd.writer = Global.configData.dic_configData["login_user_name"];
            fd.sex_age = fd.Sex + " / " + fd.Age;
            if (server_set == "cst96" || server_set == "cst123") {
                fd.Dept = dgv.CurrentCell.OwningRow.Cells["DEPT"].Value.ToString();
            } else {
                if (dgv.Columns.Contains("DEPT")) fd.Dept = Common.CodeToName(dgv.CurrentCell.OwningRow.Cells["DEPT"].Value.ToString(), deptcode);
            }
            // The time and date-time strings come from separate DateTime.Now calls.
            fd.time = DateTime.Now.ToString("HH:mm:ss");
            fd.today_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // The doctor-list address is built from Common.IPCheck on port 80.
            fd.Doctor_list = "http://" + Common.IPCheck + ":80/jaitsign/GetDoctorList";

            // For 이메디 the full resident number is fetched from a REST service. It runs only when
            // the grid has a JUMIN_NO column.
            if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디") {
                if (dgv.Columns.Contains("JUMIN_NO")) {

                    string REST_URL = "";
                    try {
                        string jsonfd = "";
                        Dictionary<string, object> 서식정보 = new Dictionary<string, object>();
                        JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
                        jsSerializer.MaxJsonLength = Int32.MaxValue; //내부적으로 사용하는 X.Serialize(Y) 함수에서 Y의 크기가 초기값(2,097,152)이상일 때 예외가 발생하므로 이를 해결하기 위해 MaxJsonLength 사용
                        jsSerializer.RecursionLimit = 100;
                        // fd is wrapped twice, and each layer holds the inner JSON as a string:
                        // first {"fosData": "<fd json>"}, then {"contents": "<that json>"}.
                        jsonfd = jsSerializer.Serialize(fd);
                        서식정보.Add("fosData", jsonfd);
                        jsonfd = jsSerializer.Serialize(서식정보);
                        서식정보.Clear();
                        서식정보.Add("contents", jsonfd);
                        jsonfd = jsSerializer.Serialize(서식정보);
                        // With a debugger attached the request goes to the local IPCheck host.
                        // Otherwise the path comes from TEST_EMR_SERVER_PATH: "\\" is removed and
                        // "\" becomes "/", so @"\\srv\emr\" becomes "srv/emr/", and "EmediJumin2"
                        // is appended.
                        if (Debugger.IsAttached)
                            REST_URL = "http://" + Common.IPCheck + ":80/jaitsign/EmediJumin2";
                        else
                            REST_URL = "http://" + Global.configData.dic_configData["TEST_EMR_SERVER_PATH"].ToString().Replace(@"\\", "").Replace(@"\", "/") + "EmediJumin2";
                        // Quote characters are stripped from the reply. The value is also written
                        // back into the grid row so later reads of that row see it.
                        fd.Jumin_no_all = HttpService.SendPostRequest(REST_URL, jsonfd).Replace("\"", "");
                        if (dgv.Columns.Contains("JUMIN_NO_ALL")) dgv.CurrentCell.OwningRow.Cells["JUMIN_NO_ALL"].Value = fd.Jumin_no_all;

                    } catch (Exception e) {
                        // Any failure in building, sending or writing back blanks the number and
                        // logs the URL with the exception.
                        fd.Jumin_no_all = "";
                        Logger.GetInstance().Log(LoggerLevel.Error, REST_URL + " - " + e);
                    }
                }
            }
            // The MS server on set cst60 decrypts Jumin_no_all, which arrives from the row
            // encrypted.
            if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스" && Global.configData.dic_configData["SERVER_SET|USER"] == "cst60") {
                //따로 MIS에서 전달받는 JUMIN_NO_ALL가 복호화가 필요걸 위함
                if (dgv.Columns.Contains("JUMIN_NO")) {
                    try {
                        fd.Jumin_no_all = MsInfotecEmrService.Decrypt(fd.Jumin_no_all);
                        // A 13-character value without a dash gets one after the sixth character,
                        // e.g. "1234561234567" becomes "123456-1234567"; other lengths are left
                        // unchanged.
                        if (!string.IsNullOrEmpty(fd.Jumin_no_all) && fd.Jumin_no_all.Length == 13 && !fd.Jumin_no_all.Contains("-")) {
                            fd.Jumin_no_all = fd.Jumin_no_all.Insert(6, "-");
                        }
                    } catch ( Exception ex ) {
                        fd.Jumin_no_all = "";
                        Logger.GetInstance().Log(LoggerLevel.Error, $"JUMIN_NO_ALL Decrypt Error: {ex}");
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns "EMR SERVER 접속불가" without touching the database when Global.DBconfirm is not
        /// true. Some servers run the insert query and take the out text. Others call the helper's
        /// 서식목록_확인, whose return value is assigned after the call and so replaces the out value. An
        /// unknown server value returns "성공" with no work done.
        /// </summary>
        public string Sign_list_insert(Dictionary<string, string> dic_서식, DataSet ds = null) {
            string resultString = "성공";

            if (Global.DBconfirm != true) {
                resultString = "EMR SERVER 접속불가";
                return resultString;
            }

            if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "지누스") Global.emr_db_com.ExcuteQuery(sql_ginus.서식목록_삽입(dic_서식), out resultString);
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스") Global.emr_db_com.MultiExcuteQuery(sql_ms.서식목록_삽입(dic_서식), out resultString, ds);
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트") resultString = sql_bit.서식목록_확인(dic_서식, out resultString, ds);
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "sim") resultString = sql_sim.서식목록_확인(dic_서식, out resultString, ds);
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "test") resultString = sql_test.서식목록_확인(dic_서식, out resultString, ds);
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이온엠") Global.emr_db_com.MultiExcuteQuery(sql_eonm.서식목록_삽입(dic_서식), out resultString, ds);
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디") resultString = sql_emedi.서식목록_확인(dic_서식, out resultString, ds);
            return resultString;
        }

        /// <summary>
        /// Only the MS and 이온엠 servers run a query; every other server returns "성공" and leaves ds
        /// untouched.
        /// </summary>
        public string Sign_list_select(DataSet ds = null) {
            string resultString = "성공";
            if (Global.DBconfirm != true) {
                resultString = "EMR SERVER 접속불가";
                return resultString;
            }
            if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스") Global.emr_db_com.MultiExcuteQuery(sql_ms.서식목록_EMR조회(), out resultString, ds);
            if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이온엠") Global.emr_db_com.MultiExcuteQuery(sql_eonm.서식목록_EMR조회(), out resultString, ds);
            return resultString;
        }

        /// <summary>
        /// Returns null when the TEMP_SHARE_SERVER_IP key is missing; only its presence is checked.
        /// Empty dates default to a range from 30 days ago to today. Unlike
        /// doc_temshare_save_select, rows are filtered on fixed positions in the file name.
        /// </summary>
        public DataTable doc_temshare_save_select_walkrehab(string dtp_from_date, string dtp_to_date, string cb_dept = "", string txt_patid = "", string name = "", string docname = "") {
            DataTable dt = null;
            if (!Global.configData.dic_configData.ContainsKey("TEMP_SHARE_SERVER_IP")) {
                return dt;
            }

            DirectoryInfo di;
            if (dtp_to_date == "") dtp_to_date = DateTime.Now.ToString("yyyy-MM-dd");
            if (dtp_from_date == "") dtp_from_date = DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd");

            // Today's folder is created ahead of use, and any error while creating it is ignored.
            di = new DirectoryInfo(Application.StartupPath + "\\doc_temshare_save\\" + DateTime.Now.ToString("yyyy") + "\\" + DateTime.Now.ToString("yyyyMM") + "\\" + DateTime.Now.ToString("yyyyMMdd"));
            try {
                if (!di.Exists) di.Create();
            } catch {
            }

            // DateTime.Parse throws for text that is not a date, and that exception leaves the
            // method.
            DateTime fromDt = DateTime.Parse(dtp_from_date), toDt = DateTime.Parse(dtp_to_date);

            // The result starts as a copy of MainViewer.m_temp, so columns added below change only
            // the copy.
            dt = MainViewer.m_temp.Copy();

            // Each day from fromDt through toDt is visited inclusively. Its folder path is
            // StartupPath\doc_temshare_save\yyyy\yyyyMM\yyyyMMdd, and days without a folder are
            // skipped.
            for (DateTime dateValue = fromDt; dateValue <= toDt; dateValue = dateValue.AddDays(1)) {
                string today = dateValue.ToString("yyyy-MM-dd");

                di = new DirectoryInfo(Application.StartupPath + "\\doc_temshare_save\\" + today.Replace("-", "").Substring(0, 4) + "\\" + today.Replace("-", "").Substring(0, 6) + "\\" + today.Replace("-", "").Substring(0, 8));
                if (!di.Exists) continue;

                foreach (var fi in di.GetFiles()) {
                    string[] splitArr = fi.Name.Split('_');

                    if (splitArr.Length < 10) { //구H+MIS서식의 경우 서식설계서를 통해 저장하기에 EMR저장과 동일한 파일명 형식이 아님
                        continue;
                    }
                    // Parts 1, 2, 6 and 9 of the underscore-split name are taken as patient id,
                    // patient name, form code and department.
                    string patid = splitArr[1];
                    string ptname = splitArr[2];
                    string docCode = splitArr[6];
                    string doc_dept = splitArr[9];

                    // An empty value or "전체" turns a filter off. Otherwise the filter is a
                    // substring test, so a patient filter "12" keeps a file whose patient id is
                    // "1234".
                    if (cb_dept != "" && cb_dept != "전체" && doc_dept.Contains(cb_dept) == false)
                        continue;
                    if (txt_patid != "" && txt_patid != "전체" && patid.Contains(txt_patid) == false)
                        continue;
                    if (name != "" && name != "전체" && ptname.Contains(name) == false)
                        continue;
                    if (docname != "" && docname != "전체" && docCode.Contains(docname) == false)
                        continue;

                    DataRow r = dt.NewRow();

                    using (Crypttxt txt = new Crypttxt()) {
                        // The DES-decrypted text is cut at "\"/rowdata" and split on "\"," into
                        // fields, and each field is split on ":\"". For example,
                        // "ptno":"123","ptname":"A gives the key "ptno" (with quotes) and the
                        // value 123. Keys are not trimmed here.
                        string tempString = txt.DESDeCrypt(File.ReadAllText(fi.FullName)).Split(new string[] { "\"/rowdata" }, StringSplitOptions.None)[0];
                        foreach (string field in tempString.Split(new string[] { "\"," }, StringSplitOptions.None)) {
                            string[] s = field.Split(new string[] { ":\"" }, StringSplitOptions.None);
                            // A field without ":\"" has no s[1]. For an existing column the catch
                            // stores false. For a new column the exception leaves the method.
                            if (dt.Columns.Contains(s[0].ToString())) {
                                try {
                                    // "null" text is stored as "false". If the column rejects the
                                    // value, false is stored instead.
                                    r[s[0].ToString()] = s[1].ToString().Replace("null", "false");
                                } catch {
                                    r[s[0].ToString()] = false;
                                }
                            } else {
                                dt.Columns.Add(s[0]);
                                r[s[0].ToString()] = s[1].ToString().Replace("null", "false");
                            }
                            // Keys are matched by substring and copied into the display columns. A
                            // later matching key overwrites an earlier one.
                            if (s[0].Contains("dept")) r["진료과"] = s[1].ToString();
                            if (s[0].Contains("ptno")) r["환자번호"] = s[1].ToString();
                            if (s[0].Contains("ptname")) r["성명"] = s[1].ToString();
                            if (s[0].Contains("sex")) r["성별"] = s[1].ToString();
                            if (s[0].Contains("age")) r["나이"] = s[1].ToString();
                            if (s[0].Contains("doc_name")) r["서식명"] = s[1].ToString();
                            // "tp_out" maps to 외래, "tp_in" maps to 입원, and any other value maps to
                            // 수술.
                            if (s[0].Contains("tab")) r["작성타입"] = (s[1].ToString() == "tp_out") ? "외래" : (s[1].ToString() == "tp_in") ? "입원" : "수술";
                        }
                        // The full path stored here is what Doctemshare_Update later reads from
                        // forminfo["파일위치"].
                        r["파일위치"] = fi.FullName;
                        // If the file's own data left 최초임시저장 empty, the file's creation time is
                        // used.
                        if (r.Table.Columns.Contains("최초임시저장") && r["최초임시저장"].ToString() == "")
                            r["최초임시저장"] = fi.CreationTime.ToString("yyyy-MM-dd HH:mm:ss");

                        dt.Rows.Add(r);
                    }
                }
            }

            //구현서 화면에 보여줄 때 최신순으로 sort함
            var tempDataView = dt.DefaultView;
            // The yyyy-MM-dd HH:mm:ss text orders the same way as time, so newest rows come first.
            // ToTable returns a new table in that order.
            tempDataView.Sort = "최초임시저장 DESC";
            return tempDataView.ToTable();
        }

        //설정에서 경로 보고 확인여부 만들고
        //최근 30일까지만 서식 확인
        public DataTable doc_temshare_save_select(string dtp_from_date, string dtp_to_date, string cb_dept = "", string txt_patid = "", string name = "", string docname = "") {
            // Set cst96 uses the range-based reader. This method ignores dtp_from_date and always
            // scans the 30 days that end at the to date.
            if (Global.configData.dic_configData["SERVER_SET|USER"] == "cst96") {
                return doc_temshare_save_select_walkrehab(dtp_from_date, dtp_to_date, cb_dept, txt_patid, name, docname);
            }

            DataTable dt = null;
            if (!Global.configData.dic_configData.ContainsKey("TEMP_SHARE_SERVER_IP")) {
                return dt;
            }

            DirectoryInfo di;
            if (dtp_to_date == "") dtp_to_date = DateTime.Now.ToString("yyyy-MM-dd");

            di = new DirectoryInfo(Application.StartupPath + "\\doc_temshare_save\\" + DateTime.Now.ToString("yyyy") + "\\" + DateTime.Now.ToString("yyyyMM") + "\\" + DateTime.Now.ToString("yyyyMMdd"));
            try {
                if (!di.Exists) di.Create();
            } catch {
            }

            // This folder is created without a try, so a failure here leaves the method.
            if (dtp_to_date != "") {
                di = new DirectoryInfo(Application.StartupPath + "\\doc_temshare_save\\" + dtp_to_date.Replace("-", "").Substring(0, 4) + "\\" + dtp_to_date.Replace("-", "").Substring(0, 6) + "\\" + dtp_to_date.Replace("-", "").Substring(0, 8));
                if (!di.Exists) di.Create();
            }

            dt = MainViewer.m_temp.Copy();

            // i runs from 0 to 29, covering the to date and the 29 days before it.
            for (int i = 0; i < 30; i++) {
                string today = Convert.ToDateTime(dtp_to_date).AddDays(-i).ToString("yyyy-MM-dd");

                di = new DirectoryInfo(Application.StartupPath + "\\doc_temshare_save\\" + today.Replace("-", "").Substring(0, 4) + "\\" + today.Replace("-", "").Substring(0, 6) + "\\" + today.Replace("-", "").Substring(0, 8));
                if (!di.Exists) continue;

                foreach (var fi in di.GetFiles()) {
                    // The filters test the whole file name, so a value can match any part of it,
                    // e.g. a department code that also appears inside a patient id.
                    if ((cb_dept != "" && cb_dept != "전체") && fi.Name.Contains(cb_dept) == false)
                        continue;
                    if ((txt_patid != "" && txt_patid != "전체") && fi.Name.Contains(txt_patid) == false)
                        continue;
                    if ((name != "" && name != "전체") && fi.Name.Contains(name) == false)
                        continue;
                    if ((docname != "" && docname != "전체") && fi.Name.Contains(docname) == false)
                        continue;

                    DataRow r = dt.NewRow();

                    using (Crypttxt txt = new Crypttxt()) {
                        string tempString = txt.DESDeCrypt(File.ReadAllText(fi.FullName)).Split(new string[] { "\"/rowdata" }, StringSplitOptions.None)[0];
                        foreach (string field in tempString.Split(new string[] { "\"," }, StringSplitOptions.None)) {
                            string[] s = field.Split(new string[] { ":\"" }, StringSplitOptions.None);
                            // Strips the surrounding quotes, e.g. "\"ptno\"" becomes "ptno", so
                            // keys line up with the template's column names.
                            s[0] = s[0].ToString().Trim('"');

                            if (dt.Columns.Contains(s[0].ToString())) {
                                try {
                                    r[s[0].ToString()] = s[1].ToString().Replace("null", "false");
                                } catch {
                                    r[s[0].ToString()] = false;
                                }
                            } else {
                                dt.Columns.Add(s[0]);
                                r[s[0].ToString()] = s[1].ToString().Replace("null", "false");
                            }
                            if (s[0].Contains("dept")) {
                                // For server "k" the department code is turned into a name with
                                // MainViewer.deptcode; other servers keep the stored text.
                                if(Global.configData.dic_configData["TEST_EMR_SERVER"] == "k") {
                                    r["진료과"] = Common.CodeToName(s[1].ToString(), MainViewer.deptcode);
                                } else {
                                    r["진료과"] = s[1].ToString();
                                }
                            }
                            if (s[0].Contains("ptno")) r["환자번호"] = s[1].ToString();
                            if (s[0].Contains("ptname")) r["성명"] = s[1].ToString();
                            if (s[0].Contains("sex")) r["성별"] = s[1].ToString();
                            if (s[0].Contains("age")) r["나이"] = s[1].ToString();
                            if (s[0].Contains("doc_name")) r["서식명"] = s[1].ToString();
                            if (s[0].Contains("tab")) r["작성타입"] = (s[1].ToString() == "tp_out") ? "외래" : (s[1].ToString() == "tp_in") ? "입원" : "수술";
                        }
                        r["파일위치"] = fi.FullName;
                        if (r.Table.Columns.Contains("최초임시저장") && r["최초임시저장"].ToString() == "")
                            r["최초임시저장"] = fi.CreationTime.ToString("yyyy-MM-dd HH:mm:ss");

                        dt.Rows.Add(r);
                    }
                }
            }

            //구현서 화면에 보여줄 때 최신순으로 sort함
            var tempDataView = dt.DefaultView;
            tempDataView.Sort = "최초임시저장 DESC";
            return tempDataView.ToTable();
        }
        /// <summary>
        /// Puts the shared file's text, as stored and without the decryption the readers apply,
        /// into docstr["docstr"]. A missing 파일위치 key throws. Any exception inside the try,
        /// including a duplicate "docstr" key, is reported as the in-use failure text.
        /// </summary>
        public string Doctemshare_Update(Dictionary<string, object> forminfo, Dictionary<string, object> docstr) {
            DataSet ds = new DataSet();
            string resultString = "성공";

            string dFile = forminfo["파일위치"].ToString();

            FileInfo fi = new FileInfo(dFile);

            if (fi.Exists) {
                try {
                    docstr.Add("docstr", File.ReadAllText(fi.FullName));
                    resultString = "성공";
                } catch (Exception e) {
                    resultString = "실패 - 공유파일을 이미 이용중\r\n" + e.Message;
                }
            } else resultString = "실패 - 서식공유파일 확인 불가 - 3";

            return resultString;
        }

        /// <summary>
        /// 작성완료 서식 미리보기: the saved pages (from 경로, or the chart's image list for 중외) as
        /// Base64 JPEG under docstr["imgstr"] ("0", "1", …) and the result under
        /// docstr["resultString"].
        /// </summary>
        public string DocPreView(Dictionary<string, object> forminfo, Dictionary<string, object> docstr) {
            // AndDocSendimg receives forminfo as a string map with nulls turned into "". The page
            // paths come from ds.Tables[1].CHARTDATA. A path that lacks TEST_EMR_SERVER_PATH gets
            // it prefixed. A success with no pages is turned into a failure.
            string resultString = "성공";
            Dictionary<string, string> imgstr = new Dictionary<string, string>();
            try {
                DataSet ds = new DataSet();
                resultString = AndDocSendimg(DateTime.Now, 0, null, null, ds, null, forminfo.ToDictionary(x => x.Key, x => x.Value == null ? "" : x.Value.ToString()));
                foreach (DataRow dr in ds.Tables[1].Rows) {
                    string path = dr["CHARTDATA"].ToString();
                    if (!path.Contains(Global.configData.dic_configData["TEST_EMR_SERVER_PATH"]))
                        path = Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + path;
                    imgstr.Add(imgstr.Count.ToString(), Convert.ToBase64String(File.ReadAllBytes(path)));
                }
                if (resultString == "성공" && imgstr.Count == 0) resultString = "실패 - 서식 이미지 확인 불가";
            } catch (Exception e) {
                resultString = "실패 - 서식 이미지 확인 불가\r\n" + e.Message;
            }
            // Both entries are added even after an exception, so the caller may get a partial
            // image set together with the failure text.
            docstr.Add("imgstr", imgstr);
            docstr.Add("resultString", resultString);
            return resultString;
        }

        /// <summary>
        /// 작성완료 서식 수정: the saved document's component file (경로 → .jaitcomp, as written at
        /// save) under docstr["docstr"], for the tablet to open it again.
        /// </summary>
        public string DocComple_Update(Dictionary<string, object> forminfo, Dictionary<string, object> docstr) {
            string resultString = "성공";

            // Maps a page path to its component file. The replacements run in order, so
            // "X.jpg.enc" becomes "X.jaitcomp.enc" and then "X.jaitcomp", and "X.tif" becomes
            // "X.jaitcomp".
            string dFile = forminfo["경로"].ToString().Replace(".jpg", ".jaitcomp").Replace(".tif", ".jaitcomp").Replace(".enc", "");

            FileInfo fi = new FileInfo(dFile);

            if (fi.Exists) {
                try {
                    docstr.Add("docstr", File.ReadAllText(fi.FullName));
                    resultString = "성공";
                } catch (Exception e) {
                    resultString = "실패 - 서식파일을 이미 이용중\r\n" + e.Message;
                }
            } else resultString = "실패 - 서식파일 확인 불가";

            return resultString;
        }

        /// <summary>
        /// 작성완료 서식 삭제 (tablet): the page images and component file get the deletion date
        /// appended (MainViewer.AppendDeletionDateToFileName), then the vendor's rows are deleted.
        /// A failure is thrown with its message.
        /// </summary>
        public void ReportDataDelete(Dictionary<string, string> docInfo) {
            string resultString = "";
            // Files are renamed before rows are deleted, so a database failure after that step
            // leaves the files already renamed.
            if (!Global.DBconfirm) throw new Exception("EMR SERVER 접속불가");

            Global.mainform.AppendDeletionDateToFileName(ref resultString, docInfo);
            if (resultString != "성공") throw new Exception(resultString);

            string[] query = null;
            string server = Global.configData.dic_configData["TEST_EMR_SERVER"];
            // "이원" returns one statement, which is wrapped in an array. A server with no branch
            // leaves query null, and the database step is skipped.
            if (server == "이원") query = new string[] { sql_lanlera.사인리스트_삭제(docInfo) };
            else if (server == "지누스") query = sql_ginus.사인리스트_삭제(docInfo);
            else if (server == "엠에스") query = sql_ms.사인리스트_삭제(docInfo);
            else if (server == "비트") query = sql_bit.사인리스트_삭제(docInfo);
            else if (server == "sim") query = sql_sim.사인리스트_삭제(docInfo);
            else if (server == "test") query = sql_test.사인리스트_삭제(docInfo);
            if (query != null) {
                Global.emr_db_com.MultiExcuteQuery(query, out resultString, new DataSet());
                if (resultString != "성공") throw new Exception(resultString);
            }
        }

        /// <summary>
        /// Returns "실패" for any server other than the two handled here.
        /// </summary>
        public string sftpupload(string filefullpath, string folderpath, string 기록수정기존일자 = "") {
            string strResult = "실패";

            if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트") {
                strResult = sql_bit.sftpupload(filefullpath, folderpath, 기록수정기존일자);
            } else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디") {
                // Keeps folderpath up to and including its last backslash, so @"D:\a\b\f" becomes
                // @"D:\a\b\"; a path with no backslash becomes "".
                folderpath = folderpath.Substring(0, folderpath.LastIndexOf(@"\")+1);
                strResult = sql_emedi.sftpupload(filefullpath, folderpath, 기록수정기존일자);
            }

            return strResult;
        }

        public string c43vasodi(Dictionary<string, string> vasodidata) {
            string strResult = "실패";

            // Runs the query with no DBconfirm check and returns the out text from ExcuteQuery.
            Global.emr_db_com.ExcuteQuery(sql_amis.c43vasodi(vasodidata), out strResult);
            return strResult;
        }

        public DataSet SelectMergedChartInfo( string formDate, string toDate ) {
            DataSet mergedFormDS = new DataSet();
            string resultString;

            try {
                // Exceptions from the query still propagate. A non-success result is logged at
                // Debug level, shown in a message box, and returns null, so callers must handle
                // null.
                Global.emr_db_com.MultiExcuteQuery(SqlLoader.SelectMergedChartInfo(formDate, toDate), out resultString, mergedFormDS);
            } catch {
                throw;
            }

            if (resultString != "성공") {
                Logger.GetInstance().Log( LoggerLevel.Debug, "SelectMergedChartInfo() - " + resultString );
                System.Windows.Forms.MessageBox.Show( resultString );
                return null;
            }
            else {
                return mergedFormDS;
            }
        }

        public DataSet SelectChartInfoByChartSeq( string chartSeq ) {
            DataSet readSeparateChartDS = new DataSet();
            string resultString;

            try {
                // Same pattern as SelectMergedChartInfo: exceptions propagate, and a failure text
                // returns null after logging and a message box.
                Global.emr_db_com.MultiExcuteQuery(SqlLoader.SelectChartInfoByChartSeq(chartSeq), out resultString, readSeparateChartDS);
            } catch {
                throw;
            }

            if (resultString != "성공") {
                Logger.GetInstance().Log(LoggerLevel.Debug, "SelectChartInfoByChartSeq() - " + resultString);
                System.Windows.Forms.MessageBox.Show(resultString);
                return null;
            } else {
                return readSeparateChartDS;
            }
        }

        public bool UpdateMergedFormDataIntoSeparateData( DataSet ds ) {
            string resultString = "";

            // ds is both the source for the generated statements and the output DataSet of the
            // call.
            Global.emr_db_com.MultiExcuteQuery(SqlInsert.UpdateMergedFormDataIntoSeparateData(ds), out resultString, ds);

            if (resultString != "성공") {
                Logger.GetInstance().Log(LoggerLevel.Debug, "UpdateMergedFormDataIntoSeparateData() - " + resultString);
                System.Windows.Forms.MessageBox.Show(resultString);
                return false;
            }
            else {
                return true;
            }
        }

        public DataSet SelectChartMasterImageByWriteInfo(string WRITEID, string WRITEYMD, string WRITETIME) {
            DataSet readChartMasterImageDS = new DataSet();
            string resultString;
            try {
                // Same failure handling as the other select methods: null after a Debug log and a
                // message box.
                Global.emr_db_com.MultiExcuteQuery(SqlLoader.SelectChartMasterImageByWriteInfo(WRITEID, WRITEYMD, WRITETIME), out resultString, readChartMasterImageDS);
            } catch {
                throw;
            }

            if (resultString != "성공") {
                Logger.GetInstance().Log(LoggerLevel.Debug, "SelectChartMasterImageByWriteInfo() - " + resultString);
                System.Windows.Forms.MessageBox.Show(resultString);
                return null;
            } else {
                return readChartMasterImageDS;
            }
        }

        #region 체크박스서식 저장 시 같이 db 업데이트처리
        /// <summary>
        /// 체크박스서식 저장 시 같이 db 업데이트처리
        /// </summary>
        /// <param name="tn"></param>
        /// <param name="file_set"></param>
        /// <param name="rowdata"></param>
        /// <returns></returns>
        public string 인구보건협회체크업데이트(DateTime tn, string[] file_set, Dictionary<string, string> rowdata) {
            // Reads the component file found at TEST_EMR_SERVER_PATH plus the first file_set entry
            // with ".jpg" changed to ".jaitcomp". That text is decrypted and split at
            // "\"/rowdata"; the part after the marker must exist, or indexing array[1] throws.
            string strResult = "성공", resultString; //DB 처리 순서가 항목 별로 있어서, 전부 다 성공으로 해야 함
            string strDocData = null, rowdata1 = null;
            DataSet ds = new DataSet();
            DataRow r;

            using (Crypttxt txt = new Crypttxt()) {
                string[] array = txt.DESDeCrypt(File.ReadAllText(Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + file_set[0].Replace(".jpg", ".jaitcomp"))).Split(new string[] { "\"/rowdata" }, StringSplitOptions.None);
                strDocData = array[0];
                rowdata1 = array[1];
            }

            // A one-row table carries the flag values. Only the first two of its three columns are
            // filled here.
            ds.Tables.Add();
            ds.Tables[0].Columns.Add("정보활용동의");
            ds.Tables[0].Columns.Add("광고활용동의");
            ds.Tables[0].Columns.Add("본인확인여부");
            ds.Tables[0].Rows.Add();
            r = ds.Tables[0].Rows[0];

            // Both updates run only when the form text contains one of the two consent titles; any
            // other form returns "성공" without touching the database.
            if (rowdata1.Contains("■ 개인정보 수집 · 활용 동의서") || rowdata1.Contains("개인정보활용동의서")) {
                // A "True" selected state on RadioButton1 stores "1", anything else stores "0".
                // The value is sent with item kind "1".
                if (Common.xml검색(rowdata1, "RadioButton1", "selected", "<control") == "True") r["정보활용동의"] = "1";
                else r["정보활용동의"] = "0";
                Global.emr_db_com.MultiExcuteQuery(sql_test.인구보건협회체크업데이트(tn, file_set, rowdata, ds, "1", r["정보활용동의"].ToString()), out resultString, ds);
                if (resultString != "성공") strResult = "정보활용동의 실패";

                if (Common.xml검색(rowdata1, "RadioButton3", "selected", "<control") == "True") r["광고활용동의"] = "1";
                else r["광고활용동의"] = "0";
                Global.emr_db_com.MultiExcuteQuery(sql_test.인구보건협회체크업데이트(tn, file_set, rowdata, ds, "2", r["광고활용동의"].ToString()), out resultString, ds);
                // Failures add up: if only this update fails the result is "성공 광고활용동의 실패", and if
                // both fail it is "정보활용동의 실패 광고활용동의 실패".
                if (resultString != "성공") strResult += " 광고활용동의 실패";
            }

            return strResult;
        }
        #endregion

        #region k
        /// <summary>
        /// k: 차트동의서호출
        /// </summary>
        /// <param name="patid"></param>
        /// <param name="resultString"></param>
        public void k차트동의서호출io(string patid, out string resultString) {
            // Takes the first table of the result. A successful query with at least one row gives
            // "I" and sets the shared chart_code setting to "입원접수버튼". An empty result or a failed
            // query gives "O".
            DataTable dt = Global.emr_db_com.ExcuteQuery(sql_k.k차트동의서호출io(patid), out resultString)[0];

            if (resultString == "성공") {
                if (dt.Rows.Count >= 1) {
                    resultString = "I";
                    Global.configData.dic_configData["chart_code"] = "입원접수버튼";
                } else {
                    resultString = "O";
                }
            } else {
                resultString = "O";
            }
        }
        #endregion

        /// <summary>
        /// Cuts basePath at its last underscore and counts consecutive pages prefix_00.jpg,
        /// prefix_01.jpg and so on, stopping at the first gap. For example, "X_03.jpg" with
        /// X_00.jpg and X_01.jpg present gives 2. A path with no underscore makes Substring throw,
        /// which is caught and gives 0.
        /// </summary>
        private int GetExistingPageCount(string basePath) {
            int pageCount = 0;
            try {
                string prefix = basePath.Substring(0, basePath.LastIndexOf("_"));
                while (File.Exists(prefix + "_" + pageCount.ToString().PadLeft(2, '0') + ".jpg")) {
                    pageCount++;
                }
            } catch {
            }
            return pageCount;
        }
    }
}
