/*
 * Saves a signed chart form's record to the EMR database chosen by the TEST_EMR_SERVER setting,
 * picking a query builder per server value. For most server values it also fills table 1 of the
 * caller's DataSet with one row per page (CHARTSEQ, IMGNO, CHARTDATA) that holds the stored image
 * path. InSaveChartMaster and EMSaveChartMaster run the same chain of branches and differ only in
 * the SqlInsert builders and in the mode letter ("I" or "E") given to the sql_k and sql_neo
 * inserts. OutSaveChartMaster handles three server values itself and hands every other value to
 * InSaveChartMaster. ImageToByte renders the viewer's pages to JPEG bytes for the inserts that
 * store the images themselves, and every save returns true only when the query layer reports "성공".
 */
using QUAVOVEX.Sign.Class;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using DORLERIO.eForm.Viewer;
using QUAVOVEX.Sign.Sql;

namespace QUAVOVEX.Sign.Dao
{
    public partial class Dao
    {
        /// <summary>
        /// Inpatient save. The caller's file_set array is changed in place: index 2 always receives
        /// index 1, and some branches overwrite index 0 with a value read back from the query. So
        /// file_set needs at least three elements, and the caller sees these changes after the
        /// call. rowdata must hold "patid" for the branches that rewrite constraint errors, and
        /// "sign_code" for the sql_eonm branch.
        /// </summary>
        public bool InSaveChartMaster(DateTime tn, string sign_code, string patid, string date, int page_count, string[] file_set, DataSet ds, Dictionary<string, string> rowdata, AxViewerCtrl avc)
        {
            // Stays empty when no branch matches the configured server value. The final check then
            // treats the save as failed and shows an empty message.
            string result = "";

            // A missing form code stops the save before any query runs. This early return shows a
            // message but writes no log entry.
            if (sign_code == "" || sign_code == null)
            {
                System.Windows.Forms.MessageBox.Show("서식코드/명이 없습니다.");
                return false;     // 2019-01-28 추가, 연속작성시 오류 수정
            }

            if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "중외")
            {
                // The SERVER_SET|USER setting picks between the two SqlInsert builders. This
                // branch adds nothing to ds.Tables[1], so the caller gets only what the query
                // itself returns.
                if (Global.configData.dic_configData["SERVER_SET|USER"] == "cst30")
                {
                    Global.emr_db_com.MultiExcuteQuery(SqlInsert.PDI경우_데이터저장_NEW(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
                }
                else
                {
                    Global.emr_db_com.MultiExcuteQuery(SqlInsert.PDI경우_데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "k")
            {
                // The page images are rendered by ImageToByte before the insert runs and go to the
                // executor together with the "I" query. Unlike most branches, this one adds its
                // two tables to ds after the query has run.
                Global.emr_db_com.k_insert_ExcuteQuery(sql_k.데이터저장("I", tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds, ImageToByte(avc, sign_code, patid, date)); // 2018-10-23, 수정
                // Two empty tables are added, and only the one at index 1 gets the three string
                // columns. Rows.Add fills the columns in this order: CHARTSEQ, IMGNO, CHARTDATA.
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                // Copies index 1 into index 2 of the caller's array. Because arrays are passed by
                // reference, this change is visible to the caller.
                file_set[2] = file_set[1];
                if (result == "성공")
                {
                    // CHARTSEQ and IMGNO both hold the zero-based page index. The path is
                    // file_set[1] + file_set[0] + "_" + the index padded to two digits + ".jpg".
                    // For example, with "D\" and "F" and three pages the paths are D\F_00.jpg,
                    // D\F_01.jpg and D\F_02.jpg. A page_count of zero adds no rows but can still
                    // succeed.
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", file_set[1] + file_set[0] + "_" + i.ToString().PadLeft(2, '0') + ".jpg");
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이원")
            {
                // From here on the two tables are added before the query runs, so the executor
                // gets ds with table 1 already shaped.
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];
                // Same page-row layout as the sql_k branch. Only the query builder differs.
                Global.emr_db_com.MultiExcuteQuery(sql_lanlera.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
                if (result == "성공")
                {
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", file_set[1] + file_set[0] + "_" + i.ToString().PadLeft(2, '0') + ".jpg");
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "지누스")
            {
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];
                // Same table setup and path pattern as the sql_lanlera branch.
                Global.emr_db_com.MultiExcuteQuery(sql_ginus.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
                if (result == "성공")
                {
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", file_set[1] + file_set[0] + "_" + i.ToString().PadLeft(2, '0') + ".jpg");
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "아미스")
            {
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];
                // Same table setup and path pattern as the sql_lanlera branch.
                Global.emr_db_com.MultiExcuteQuery(sql_amis.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
                if (result == "성공")
                {
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", file_set[1] + file_set[0] + "_" + i.ToString().PadLeft(2, '0') + ".jpg");
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스")
            {
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];
                Global.emr_db_com.MultiExcuteQuery(sql_ms.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
                if (result == "성공")
                {
                    // The paths here start with the TEST_EMR_SERVER_PATH setting, and the page
                    // number is one-based and not padded. For example, with prefix "P", "D\", "F"
                    // and two pages the paths are PD\F1_sidx.jpg and PD\F2_sidx.jpg.
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + file_set[1] + file_set[0] + $"{i + 1}" + "_sidx.jpg");
                }
                else
                {
                    // A failure whose text contains "무결성 제약" (integrity constraint) is replaced
                    // with a message that gives the patient number. It says a record with the same
                    // patient, form and date already exists and must be deleted first. The generic
                    // failure exit below then logs and shows this message.
                    if (result.Contains("무결성 제약")) result = "환자번호:" + rowdata["patid"] + "\r\n\r\n이미 저장된 환자번호/서식지/등록일자가 존재합니다.\r\n기존 데이터를 삭제하고 새로 작성해야합니다\r\n";
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
            {
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];
                Global.emr_db_com.MultiExcuteQuery(sql_bit.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
                if (result == "성공")
                {
                    // The first column of the first row of table 0, as returned by the query,
                    // becomes the file name base in file_set[0].
                    file_set[0] = ds.Tables[0].Rows[0][0].ToString();
                    // Every page row gets the same path. Replace removes each "_0.jpg", then each
                    // "_0", anywhere in the name. For example, "X_0.jpg" becomes "X", and
                    // "X_01_0.jpg" becomes "X_01" and then "X1".
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + file_set[1] + file_set[0].Replace("_0.jpg", "").Replace("_0", ""));
                }
                else
                {
                    if (result.Contains("무결성 제약")) result = "환자번호:" + rowdata["patid"] + "\r\n\r\n이미 저장된 환자번호/서식지/등록일자가 존재합니다.\r\n기존 데이터를 삭제하고 새로 작성해야합니다\r\n";
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "sim")
            {
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];
                Global.emr_db_com.MultiExcuteQuery(sql_sim.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
                if (result == "성공")
                {
                    // The query fills table 1 itself. Its first row's SIDX value is kept, and its
                    // rows are cleared so that only the page rows built next remain.
                    file_set[0] = ds.Tables[1].Rows[0]["SIDX"].ToString();
                    ds.Tables[1].Rows.Clear();
                    // The last six characters of SIDX are taken as a two-digit start number plus
                    // ".jpg", so SIDX needs at least six characters. For example, SIDX
                    // "d\img_03.jpg" gives start 3 and prefix "d\img_", so pages 0 and 1 become
                    // \d\img_03.jpg and \d\img_04.jpg. Sums of 100 or more print three digits.
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", @"\" + file_set[0].Substring(0, file_set[0].Length - 6) + (i + Convert.ToInt32(file_set[0].Substring(file_set[0].Length - 6, 6).Replace(".jpg", ""))).ToString().PadLeft(2, '0') + ".jpg");
                }
                else
                {
                    if (result.Contains("무결성 제약")) result = "환자번호:" + rowdata["patid"] + "\r\n\r\n이미 저장된 환자번호/서식지/등록일자가 존재합니다.\r\n기존 데이터를 삭제하고 새로 작성해야합니다\r\n";
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "test")
            {
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];
                Global.emr_db_com.MultiExcuteQuery(sql_test.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
                if (result == "성공")
                {
                    // Like the sql_bit branch, every page gets the same path, but only "_0.jpg" is
                    // removed from the returned name.
                    file_set[0] = ds.Tables[0].Rows[0][0].ToString();
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + file_set[1] + file_set[0].Replace("_0.jpg", ""));
                }
                else
                {
                    if (result.Contains("무결성 제약")) result = "환자번호:" + rowdata["patid"] + "\r\n\r\n이미 저장된 환자번호/서식지/등록일자가 존재합니다.\r\n기존 데이터를 삭제하고 새로 작성해야합니다\r\n";
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "네오")
            {
                // The images are rendered once, and the same list goes both to the sql_neo builder
                // and to the executor.
                List<byte[]> sf = ImageToByte(avc, sign_code, patid, date); // 2019-05-20, 수정
                Global.emr_db_com.k_insert_ExcuteQuery(sql_neo.데이터저장("I", tn, sign_code, patid, date, page_count, file_set, rowdata, sf), out result, ds, sf); // 2019-05-20, 수정
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];
                if (result == "성공")
                {
                    // Same zero-padded path pattern as the sql_k branch.
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", file_set[1] + file_set[0] + "_" + i.ToString().PadLeft(2, '0') + ".jpg");
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이온엠")
            {
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];
                Global.emr_db_com.MultiExcuteQuery(sql_eonm.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
                if (result == "성공")
                {
                    // Each file name comes from sql_eonm.tempfilename, which gets the form code
                    // from rowdata, the timestamp and the one-based page number.
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + file_set[1] + sql_eonm.tempfilename(rowdata["sign_code"], rowdata, tn, i + 1));
                }
                else
                {
                    if (result.Contains("무결성 제약")) result = "환자번호:" + rowdata["patid"] + "\r\n\r\n이미 저장된 환자번호/서식지/등록일자가 존재합니다.\r\n기존 데이터를 삭제하고 새로 작성해야합니다\r\n";
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디")
            {
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                // This query runs into a separate DataSet that already holds two empty tables, so
                // its results never reach the caller's ds. Only the path rows built below do.
                DataSet ds1 = new DataSet();
                ds1.Tables.Add(new DataTable());
                ds1.Tables.Add(new DataTable());
                file_set[2] = file_set[1];
                Global.emr_db_com.MultiExcuteQuery(sql_emedi.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds1);
                DataTable dt = null;
                if (result == "성공")
                {
                    // Picks the first result table that has at least one row. Empty tables
                    // returned before it are skipped.
                    for (int i = 0; i < ds1.Tables.Count; i++)
                    {
                        if (ds1.Tables[i].Rows.Count < 1) continue;
                        dt = ds1.Tables[i];
                        break;
                    }
                    // Page rows index dt by position, so the chosen table needs at least
                    // page_count rows, each with a filepath column. Forward slashes become
                    // backslashes, for example "a/b/c.jpg" becomes "a\b\c.jpg".
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", dt.Rows[i]["filepath"].ToString().Replace("/", @"\"));
                }
            }
            // The shared exit for every branch. Any result other than "성공", including the empty
            // one left when no branch matched, is logged at Debug level with the method name,
            // shown in a message box, and returns false.
            if (result != "성공")
            {
                Logger.GetInstance().Log(LoggerLevel.Debug, "InSaveChartMaster() - " + result);
                System.Windows.Forms.MessageBox.Show(result);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Save for the surgery-type form. It follows the same chain as InSaveChartMaster, except
        /// that the first branch uses the SqlInsert surgery builders and the sql_k and sql_neo
        /// inserts get "E". The DataGridView is used only by the non-cst30 SqlInsert builder. The
        /// preconditions on file_set and rowdata match those of InSaveChartMaster.
        /// </summary>
        public bool EMSaveChartMaster(DateTime tn, string sign_code, string patid, string date, int page_count, string[] file_set, DataGridView dgv, DataSet ds, Dictionary<string, string> rowdata, AxViewerCtrl avc)
        {
            string result = "";

            if (sign_code == "" || sign_code == null)
            {
                System.Windows.Forms.MessageBox.Show("서식코드/명이 없습니다.");
                return false;     // 2019-01-28 추가, 연속작성시 오류 수정
            }

            // Like the inpatient save, this branch leaves ds.Tables[1] to whatever the query
            // returns.
            if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "중외")
            {
                if (Global.configData.dic_configData["SERVER_SET|USER"] == "cst30")
                {
                    Global.emr_db_com.MultiExcuteQuery(SqlInsert.수술경우_데이터저장_NEW(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
                }
                else
                {
                    // Only this builder receives the grid, so the grid's contents affect the saved
                    // data only for this server and user setting.
                    Global.emr_db_com.MultiExcuteQuery(SqlInsert.수술경우_데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata, dgv), out result, ds);
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "k")
            {
                // The images are rendered inline for the "E" insert, and the page tables are added
                // after the query, as in the inpatient sql_k branch.
                Global.emr_db_com.k_insert_ExcuteQuery(sql_k.데이터저장("E", tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds, ImageToByte(avc, sign_code, patid, date));
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];
                if (result == "성공")
                {
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", file_set[1] + file_set[0] + "_" + i.ToString().PadLeft(2, '0') + ".jpg");
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이원")
            {
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];
                // From here down the branches match the inpatient save line for line, so a change
                // to one path pattern usually has to be made in both methods.
                Global.emr_db_com.MultiExcuteQuery(sql_lanlera.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
                if (result == "성공")
                {
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", file_set[1] + file_set[0] + "_" + i.ToString().PadLeft(2, '0') + ".jpg");
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "지누스")
            {
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];
                Global.emr_db_com.MultiExcuteQuery(sql_ginus.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
                if (result == "성공")
                {
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", file_set[1] + file_set[0] + "_" + i.ToString().PadLeft(2, '0') + ".jpg");
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "아미스")
            {
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];
                Global.emr_db_com.MultiExcuteQuery(sql_amis.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
                if (result == "성공")
                {
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", file_set[1] + file_set[0] + "_" + i.ToString().PadLeft(2, '0') + ".jpg");
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스")
            {
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];
                // The paths use the TEST_EMR_SERVER_PATH prefix with one-based, unpadded page
                // numbers ending in "_sidx.jpg".
                Global.emr_db_com.MultiExcuteQuery(sql_ms.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
                if (result == "성공")
                {
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + file_set[1] + file_set[0] + $"{i + 1}" + "_sidx.jpg");
                }
                else
                {
                    // Replaces the constraint error with the duplicate-record message, which needs
                    // rowdata["patid"].
                    if (result.Contains("무결성 제약")) result = "환자번호:" + rowdata["patid"] + "\r\n\r\n이미 저장된 환자번호/서식지/등록일자가 존재합니다.\r\n기존 데이터를 삭제하고 새로 작성해야합니다\r\n";
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
            {
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];
                Global.emr_db_com.MultiExcuteQuery(sql_bit.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
                if (result == "성공")
                {
                    // Takes the name base from the first cell of table 0. All pages then share one
                    // path with "_0.jpg" and "_0" removed.
                    file_set[0] = ds.Tables[0].Rows[0][0].ToString();
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + file_set[1] + file_set[0].Replace("_0.jpg", "").Replace("_0", ""));
                }
                else
                {
                    if (result.Contains("무결성 제약")) result = "환자번호:" + rowdata["patid"] + "\r\n\r\n이미 저장된 환자번호/서식지/등록일자가 존재합니다.\r\n기존 데이터를 삭제하고 새로 작성해야합니다\r\n";
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "sim")
            {
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];
                Global.emr_db_com.MultiExcuteQuery(sql_sim.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
                if (result == "성공")
                {
                    // Takes the start number from the last six characters of SIDX, then replaces
                    // the query's rows with one row per page that counts up from that number.
                    file_set[0] = ds.Tables[1].Rows[0]["SIDX"].ToString();
                    ds.Tables[1].Rows.Clear();
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", @"\" + file_set[0].Substring(0, file_set[0].Length - 6) + (i + Convert.ToInt32(file_set[0].Substring(file_set[0].Length - 6, 6).Replace(".jpg", ""))).ToString().PadLeft(2, '0') + ".jpg");
                }
                else
                {
                    if (result.Contains("무결성 제약")) result = "환자번호:" + rowdata["patid"] + "\r\n\r\n이미 저장된 환자번호/서식지/등록일자가 존재합니다.\r\n기존 데이터를 삭제하고 새로 작성해야합니다\r\n";
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "test")
            {
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];
                Global.emr_db_com.MultiExcuteQuery(sql_test.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
                if (result == "성공")
                {
                    file_set[0] = ds.Tables[0].Rows[0][0].ToString();
                    // Every page shares one path, with only "_0.jpg" removed.
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + file_set[1] + file_set[0].Replace("_0.jpg", ""));
                }
                else
                {
                    if (result.Contains("무결성 제약")) result = "환자번호:" + rowdata["patid"] + "\r\n\r\n이미 저장된 환자번호/서식지/등록일자가 존재합니다.\r\n기존 데이터를 삭제하고 새로 작성해야합니다\r\n";
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "네오")
            {
                // A single rendering serves both the builder and the executor for the "E" insert.
                List<byte[]> sf = ImageToByte(avc, sign_code, patid, date); // 2019-05-20, 수정
                Global.emr_db_com.k_insert_ExcuteQuery(sql_neo.데이터저장("E", tn, sign_code, patid, date, page_count, file_set, rowdata, sf), out result, ds, sf); // 2019-05-20, 수정
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];
                if (result == "성공")
                {
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", file_set[1] + file_set[0] + "_" + i.ToString().PadLeft(2, '0') + ".jpg");
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이온엠")
            {
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];
                Global.emr_db_com.MultiExcuteQuery(sql_eonm.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
                if (result == "성공")
                {
                    // The per-page names come from sql_eonm.tempfilename with one-based page
                    // numbers.
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + file_set[1] + sql_eonm.tempfilename(rowdata["sign_code"], rowdata, tn, i + 1));
                }
                else
                {
                    if (result.Contains("무결성 제약")) result = "환자번호:" + rowdata["patid"] + "\r\n\r\n이미 저장된 환자번호/서식지/등록일자가 존재합니다.\r\n기존 데이터를 삭제하고 새로 작성해야합니다\r\n";
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디")
            {
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                DataSet ds1 = new DataSet();
                ds1.Tables.Add(new DataTable());
                ds1.Tables.Add(new DataTable());
                file_set[2] = file_set[1];
                // The results land in the local ds1. Only the file paths of the first table that
                // has rows are copied into ds.Tables[1].
                Global.emr_db_com.MultiExcuteQuery(sql_emedi.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds1);
                DataTable dt = null;
                if (result == "성공")
                {
                    for (int i = 0; i < ds1.Tables.Count; i++)
                    {
                        if (ds1.Tables[i].Rows.Count < 1) continue;
                        dt = ds1.Tables[i];
                        break;
                    }
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", dt.Rows[i]["filepath"].ToString().Replace("/", @"\"));
                }
            }
            if (result != "성공")
            {
                // The log entry carries this method's name, so failures from the two save paths
                // can be told apart in the log.
                Logger.GetInstance().Log(LoggerLevel.Debug, "EMSaveChartMaster() - " + result);
                System.Windows.Forms.MessageBox.Show(result);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Outpatient save. Only the vendors whose queries tell the visit type apart differ from
        /// InSaveChartMaster: "중외" uses the PDO queries, and "k" and "네오" pass "O".
        /// </summary>
        public bool OutSaveChartMaster(DateTime tn, string sign_code, string patid, string date, int page_count, string[] file_set, DataSet ds, Dictionary<string, string> rowdata, AxViewerCtrl avc)
        {
            // Read once, so the delegation test and the later branch choice use the same value.
            string server = Global.configData.dic_configData["TEST_EMR_SERVER"];
            // Every other server value is handed entirely to InSaveChartMaster. Its checks,
            // queries, path rows and log text (tagged InSaveChartMaster()) apply unchanged to
            // outpatient saves there.
            if (server != "중외" && server != "k" && server != "네오")
                return InSaveChartMaster(tn, sign_code, patid, date, page_count, file_set, ds, rowdata, avc);

            string result = "";

            // Checked only after the delegation, since the delegated path runs the same check
            // inside InSaveChartMaster.
            if (sign_code == "" || sign_code == null)
            {
                System.Windows.Forms.MessageBox.Show("서식코드/명이 없습니다.");
                return false;
            }

            // This branch picks between the SqlInsert outpatient builders by the SERVER_SET|USER
            // setting. Like its inpatient counterpart, it adds no page rows.
            if (server == "중외")
            {
                if (Global.configData.dic_configData["SERVER_SET|USER"] == "cst30")
                    Global.emr_db_com.MultiExcuteQuery(SqlInsert.PDO경우_데이터저장_NEW(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
                else
                    Global.emr_db_com.MultiExcuteQuery(SqlInsert.PDO경우_데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds);
            }
            else
            {
                // Rendered once for both inserts. The sql_k builder takes only the mode and the
                // form data, while the sql_neo builder also gets the image list.
                List<byte[]> sf = ImageToByte(avc, sign_code, patid, date);
                if (server == "k")
                    Global.emr_db_com.k_insert_ExcuteQuery(sql_k.데이터저장("O", tn, sign_code, patid, date, page_count, file_set, rowdata), out result, ds, sf);
                else
                    Global.emr_db_com.k_insert_ExcuteQuery(sql_neo.데이터저장("O", tn, sign_code, patid, date, page_count, file_set, rowdata, sf), out result, ds, sf);
                // The tables are added after the insert, as in the sql_k and sql_neo branches of
                // the other save methods.
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];
                if (result == "성공")
                {
                    // Builds one zero-padded path per page, for example D\F_00.jpg and D\F_01.jpg
                    // for two pages.
                    for (int i = 0; i < page_count; i++) ds.Tables[1].Rows.Add($"{i}", $"{i}", file_set[1] + file_set[0] + "_" + i.ToString().PadLeft(2, '0') + ".jpg");
                }
            }
            if (result != "성공")
            {
                // The log entry names this method only for the three server values handled here.
                Logger.GetInstance().Log(LoggerLevel.Debug, "OutSaveChartMaster() - " + result);
                System.Windows.Forms.MessageBox.Show(result);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The viewer's pages as JPEG bytes in page order, for the inserts that carry the images
        /// themselves. The pages are written to the temp folder, read and deleted again.
        /// </summary>
        public List<byte[]> ImageToByte(AxViewerCtrl avc, string sign_code, string patid, string date)
        {
            // One entry per page, in page order. The list is empty when the viewer reports zero
            // pages.
            List<byte[]> images = new List<byte[]>();
            // A temp folder under the application's startup path. CreateDirectory does nothing if
            // the folder already exists.
            string dir = Path.Combine(Application.StartupPath, "temp");
            Directory.CreateDirectory(dir);
            // Splitting on the characters that are not allowed in file names and joining the
            // pieces removes those characters. For example, patid "A:1" gives img_F1_A1_ rather
            // than img_F1_A:1_.
            string name = string.Concat(("img_" + sign_code + "_" + patid + "_" + date).Split(Path.GetInvalidFileNameChars()));
            // The loop below expects this call to write one file per page in dir, named with the
            // base name, an underscore, the zero-based page index and ".jpg".
            avc.SaveImageFile(name, dir, 96f, 100L, false);
            // The page count is read from the viewer on every pass. A missing page file makes
            // ReadAllBytes throw FileNotFoundException, and this method does not catch it.
            for (int i = 0; i < avc.GetTotalPageCount(); i++)
            {
                // For example, with base name img_F1_A1_X the first page is read from
                // img_F1_A1_X_0.jpg in the temp folder.
                string file = Path.Combine(dir, name + "_" + i + ".jpg");
                images.Add(File.ReadAllBytes(file));
                // Each page file is deleted right after it is read, so only the bytes in the list
                // remain.
                File.Delete(file);
            }
            return images;
        }
    }
}
