/*
 * Saves a signed tablet document into the EMR database that the TEST_EMR_SERVER setting selects,
 * and lists the page image paths that go with it. AndSaveChartMaster picks a SQL builder for that
 * setting, runs it through Global.emr_db_com and, when the call returns "성공", fills ds.Tables[1]
 * with one (CHARTSEQ, IMGNO, CHARTDATA) row per page. AndDocSendimg builds the same table for a
 * document that is already stored, without inserting anything. ImageToByte turns the tablet's page
 * images into JPEG bytes, which the k_insert calls and k_image_update pass along with their
 * statements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Imaging;
using System.Windows;
using QUAVOVEX.Sign.Class;
using QUAVOVEX.Sign.Sql;
using System.Data;
using System.IO;

namespace QUAVOVEX.Sign.Dao
{
    public partial class Dao
    {
        /// <summary>
        /// Returns "성공" on success or an error text otherwise. A null or empty sign_code returns a
        /// message at once, with no query run. file_set is changed in place and the caller sees the
        /// change: every branch after the first copies file_set[1] into file_set[2], and two
        /// branches also overwrite file_set[0] with a name read back from the database. If
        /// TEST_EMR_SERVER matches no branch, nothing runs and the empty string is returned.
        /// </summary>
        public string AndSaveChartMaster(string tab, DateTime tn, string sign_code, string patid, string date, int page_count, string[] file_set, Dictionary<string, string> rowdata, DataSet ds, Dictionary<string, object> imgstr = null, Dictionary<string, string> forminfo = null)
        {
            string return_val = "";
            if (sign_code == "" || sign_code == null)
            {
                return_val = "서식code가 없습니다.";
                return return_val;
            }
            if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "중외")
            {
                // In this branch the tab picks the insert builder, and SERVER_SET|USER equal to
                // "cst30" picks its _NEW variant. An unknown tab runs no query and leaves
                // return_val as "". This branch adds no tables to ds.
                if (tab == "tp_out")
                {
                    if (Global.configData.dic_configData["SERVER_SET|USER"] == "cst30")
                    {
                        Global.emr_db_com.MultiExcuteQuery(SqlInsert.PDO경우_데이터저장_NEW(tn, sign_code, patid, date, page_count, file_set, rowdata), out return_val, ds);
                    }
                    else
                    {
                        Global.emr_db_com.MultiExcuteQuery(SqlInsert.PDO경우_데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out return_val, ds);
                    }
                }
                else if (tab == "tp_in")
                {
                    if (Global.configData.dic_configData["SERVER_SET|USER"] == "cst30")
                    {
                        Global.emr_db_com.MultiExcuteQuery(SqlInsert.PDI경우_데이터저장_NEW(tn, sign_code, patid, date, page_count, file_set, rowdata), out return_val, ds);
                    }
                    else
                    {
                        Global.emr_db_com.MultiExcuteQuery(SqlInsert.PDI경우_데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out return_val, ds);
                    }
                }
                else if (tab == "tp_emergency")
                {
                    if (Global.configData.dic_configData["SERVER_SET|USER"] == "cst30")
                    {
                        Global.emr_db_com.MultiExcuteQuery(SqlInsert.수술경우_데이터저장_NEW(tn, sign_code, patid, date, page_count, file_set, rowdata), out return_val, ds);
                    }
                    else
                    {
                        Global.emr_db_com.MultiExcuteQuery(SqlInsert.수술경우_데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out return_val, ds);
                    }
                }
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "k")
            {
                #region k's E-hospital
                string g = "";
                if (tab == "tp_out")
                    g = "O";
                else if (tab == "tp_in")
                    g = "I";
                else if (tab == "tp_emergency")
                    g = "E";
                // Tables[1] is only one of these new tables if ds arrived empty; otherwise index 1
                // points at a table that was already there. Columns added by name are
                // string-typed, so the int page numbers passed to Rows.Add below are stored as
                // text.
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                // file_set needs at least three entries, or this line throws
                // IndexOutOfRangeException. The copy is made before the builder reads the array.
                file_set[2] = file_set[1];

                // For users listed in MainViewer.printmodelist, rowdata["writer_id"] is
                // overwritten with a value from 1 to 9998, because Random.Next excludes its upper
                // bound. That value is what the query stores.
                if (MainViewer.printmodelist.Contains(Global.configData.dic_configData["SERVER_SET|USER"]))
                {
                    //서식별차트 작성자가 들어가지 않아서 임의로 수치를 넣어줌.
                    var random = new Random();
                    int randomNumber = random.Next(1, 9999);
                    rowdata["writer_id"] = randomNumber.ToString();
                }

                // imgstr is converted to JPEG bytes and sent with the statement, so this branch
                // needs imgstr to hold the page images under the keys "0", "1" and so on.
                Global.emr_db_com.k_insert_ExcuteQuery(sql_k.데이터저장(g, tn, sign_code, patid, date, page_count, file_set, rowdata), out return_val, ds, ImageToByte(imgstr));

                // Page rows are written only when the call reports "성공". On any other text the
                // table stays empty and that text is returned to the caller.
                if (return_val == "성공")
                {
                    // CHARTSEQ and IMGNO both get the page index. CHARTDATA is file_set[1] +
                    // file_set[0] + "_" + the index padded to two digits + ".jpg". For example,
                    // "dir\" and "doc" give "dir\doc_00.jpg", then "dir\doc_01.jpg". PadLeft only
                    // widens, so index 100 gives "_100".
                    for (int i = 0; i < page_count; i++)
                        ds.Tables[1].Rows.Add(i, i, file_set[1] + file_set[0] + "_" + i.ToString().PadLeft(2, '0') + ".jpg");
                }
                #endregion
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이원")
            {
                #region 이원 E-hospital
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");

                file_set[2] = file_set[1];

                // Uses the same page-path scheme as above, but the statements run through
                // MultiExcuteQuery with no image bytes.
                Global.emr_db_com.MultiExcuteQuery(sql_lanlera.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out return_val, ds);

                if (return_val == "성공")
                {
                    for (int i = 0; i < page_count; i++)
                        ds.Tables[1].Rows.Add(i, i, file_set[1] + file_set[0] + "_" + i.ToString().PadLeft(2, '0') + ".jpg");
                }
                #endregion
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "지누스")
            {
                #region 지누스 E-hospital
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");

                file_set[2] = file_set[1];

                Global.emr_db_com.MultiExcuteQuery(sql_ginus.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out return_val, ds);

                if (return_val == "성공")
                {
                    for (int i = 0; i < page_count; i++)
                        ds.Tables[1].Rows.Add(i, i, file_set[1] + file_set[0] + "_" + i.ToString().PadLeft(2, '0') + ".jpg");
                }
                #endregion
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "아미스")
            {
                #region 아미스 E-hospital
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");

                file_set[2] = file_set[1];

                Global.emr_db_com.MultiExcuteQuery(sql_amis.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out return_val, ds);

                if (return_val == "성공")
                {
                    for (int i = 0; i < page_count; i++)
                        ds.Tables[1].Rows.Add(i, i, file_set[1] + file_set[0] + "_" + i.ToString().PadLeft(2, '0') + ".jpg");
                }
                #endregion
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스")
            {
                #region 엠에스전자
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];

                Global.emr_db_com.MultiExcuteQuery(sql_ms.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out return_val, ds);

                if (return_val == "성공")
                {
                    // Here the path starts with TEST_EMR_SERVER_PATH, and pages are numbered from
                    // 1 with no padding or separator. Index 0 gives "...doc1_sidx.jpg" and index 9
                    // gives "...doc10_sidx.jpg". AndDocSendimg expects this form when it cuts
                    // "1_sidx.jpg" off a path.
                    for (int i = 0; i < page_count; i++)
                        ds.Tables[1].Rows.Add(i, i, Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + file_set[1] + file_set[0] + (i + 1).ToString() + "_sidx.jpg");
                }
                else
                {
                    // A failure text that contains "무결성 제약" is replaced by a message saying that
                    // the patient/form/date record already exists. The patient number comes from
                    // rowdata["patid"], not from the patid parameter, so rowdata must hold that
                    // key. Other failure texts are returned unchanged.
                    if (return_val.Contains("무결성 제약"))
                    {
                        return_val = " 환자번호:" + rowdata["patid"] + ")\r\n(이미 저장된 환자번호/서식지/등록일자가 존재합니다.\r\n기존 데이터를 삭제하고 새로 작성해야합니다\r\n";
                    }
                }
                #endregion
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
            {
                #region 비트
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];

                Global.emr_db_com.MultiExcuteQuery(sql_bit.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out return_val, ds);

                if (return_val == "성공")
                {
                    // The query fills Tables[0], and the first cell of its first row becomes
                    // file_set[0]. Because the caller holds the same array, the caller sees the
                    // new name.
                    file_set[0] = ds.Tables[0].Rows[0][0].ToString();

                    // Every page row gets the same path. Replace removes each "_0.jpg" and then
                    // each "_0", so "doc_0.jpg" becomes "doc", and CHARTDATA is
                    // TEST_EMR_SERVER_PATH + file_set[1] + "doc" on every row.
                    for (int i = 0; i < page_count; i++)
                        ds.Tables[1].Rows.Add(i, i, Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + file_set[1] + file_set[0].Replace("_0.jpg", "").Replace("_0", ""));
                }
                else
                {
                    if (return_val.Contains("무결성 제약"))
                    {
                        return_val = " 환자번호:" + rowdata["patid"] + ")\r\n(이미 저장된 환자번호/서식지/등록일자가 존재합니다.\r\n기존 데이터를 삭제하고 새로 작성해야합니다\r\n";
                    }
                }
                #endregion
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "sim")
            {
                #region sim
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];

                Global.emr_db_com.MultiExcuteQuery(sql_sim.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out return_val, ds);

                if (return_val == "성공")
                {
                    // The query leaves its rows in Tables[1]. The SIDX of the first row is kept as
                    // the first page's name, and the rows are cleared so the same table can hold
                    // the page rows.
                    file_set[0] = ds.Tables[1].Rows[0]["SIDX"].ToString();
                    ds.Tables[1].Rows.Clear();
                    // The last six characters of the name must be two digits followed by ".jpg",
                    // or Convert.ToInt32 throws. Those digits plus the page index are padded back
                    // to two places, and a leading backslash is added. For example,
                    // "dir\doc_05.jpg" with two pages gives "\dir\doc_05.jpg" and
                    // "\dir\doc_06.jpg".
                    for (int i = 0; i < page_count; i++)
                        ds.Tables[1].Rows.Add(i, i, @"\" + file_set[0].Substring(0, (file_set[0].Length - 6)) + ((Convert.ToInt32(file_set[0].Substring(file_set[0].Length - 6, 6).Replace(".jpg", "")) + i)).ToString().PadLeft(2, '0') + ".jpg");
                }
                else
                {
                    if (return_val.Contains("무결성 제약"))
                    {
                        return_val = " 환자번호:" + rowdata["patid"] + ")\r\n(이미 저장된 환자번호/서식지/등록일자가 존재합니다.\r\n기존 데이터를 삭제하고 새로 작성해야합니다\r\n";
                    }
                }
                #endregion
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "test")
            {
                #region test
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];

                Global.emr_db_com.MultiExcuteQuery(sql_test.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out return_val, ds);

                if (return_val == "성공")
                {
                    // Same idea as the branch that reads Tables[0] above, except that only
                    // "_0.jpg" is removed. So "doc_0.jpg" becomes "doc", and every page row shares
                    // that path.
                    file_set[0] = ds.Tables[0].Rows[0][0].ToString();
                    for (int i = 0; i < page_count; i++)
                        ds.Tables[1].Rows.Add(i, i, Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + file_set[1] + file_set[0].Replace("_0.jpg", ""));
                }
                else
                {
                    if (return_val.Contains("무결성 제약"))
                    {
                        return_val = " 환자번호:" + rowdata["patid"] + ")\r\n(이미 저장된 환자번호/서식지/등록일자가 존재합니다.\r\n기존 데이터를 삭제하고 새로 작성해야합니다\r\n";
                    }
                }
                #endregion
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "네오")
            {
                #region 네오
                // Same tab-to-letter mapping as above. An unknown tab leaves g empty.
                string g = "";
                if (tab == "tp_out")
                    g = "O";
                else if (tab == "tp_in")
                    g = "I";
                else if (tab == "tp_emergency")
                    g = "E";
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                ds.Tables[1].Columns.Add("CHARTSEQ");
                ds.Tables[1].Columns.Add("IMGNO");
                ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];

                if (MainViewer.printmodelist.Contains(Global.configData.dic_configData["SERVER_SET|USER"]))
                {
                    //서식별차트 작성자가 들어가지 않아서 임의로 수치를 넣어줌.
                    var random = new Random();
                    int randomNumber = random.Next(1, 9999);
                    rowdata["writer_id"] = randomNumber.ToString();
                }

                // The images are converted once, and the same list goes both to the builder and to
                // the execution call.
                List<byte[]> img = ImageToByte(imgstr);

                Global.emr_db_com.k_insert_ExcuteQuery(sql_neo.데이터저장(g, tn, sign_code, patid, date, page_count, file_set, rowdata, img), out return_val, ds, img);

                if (return_val == "성공")
                {
                    for (int i = 0; i < page_count; i++)
                        ds.Tables[1].Rows.Add(i, i, file_set[1] + file_set[0] + "_" + i.ToString().PadLeft(2, '0') + ".jpg");
                }
                #endregion
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이온엠")
            {
                #region 이온엠
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                // The columns are added only if they are missing. On freshly added tables they are
                // always missing, so the result is the same three columns as in the other
                // branches.
                if (!ds.Tables[1].Columns.Contains("CHARTSEQ"))
                    ds.Tables[1].Columns.Add("CHARTSEQ");
                if (!ds.Tables[1].Columns.Contains("IMGNO"))
                    ds.Tables[1].Columns.Add("IMGNO");
                if (!ds.Tables[1].Columns.Contains("CHARTDATA"))
                    ds.Tables[1].Columns.Add("CHARTDATA");
                file_set[2] = file_set[1];

                Global.emr_db_com.MultiExcuteQuery(sql_eonm.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out return_val, ds);

                if (return_val == "성공")
                {
                    // Each page's file name comes from sql_eonm.tempfilename with a page number
                    // starting at 1 and with rowdata["sign_code"] rather than the sign_code
                    // parameter.
                    for (int i = 0; i < page_count; i++)
                        ds.Tables[1].Rows.Add(i, i, Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + file_set[1] + sql_eonm.tempfilename(rowdata["sign_code"], rowdata, tn, i + 1));
                }
                else
                {
                    if (return_val.Contains("무결성 제약"))
                    {
                        return_val = " 환자번호:" + rowdata["patid"] + ")\r\n(이미 저장된 환자번호/서식지/등록일자가 존재합니다.\r\n기존 데이터를 삭제하고 새로 작성해야합니다\r\n";
                    }
                }
                #endregion
            }
            else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디")
            {
                #region 이메디
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                if (!ds.Tables[1].Columns.Contains("CHARTSEQ"))
                    ds.Tables[1].Columns.Add("CHARTSEQ");
                if (!ds.Tables[1].Columns.Contains("IMGNO"))
                    ds.Tables[1].Columns.Add("IMGNO");
                if (!ds.Tables[1].Columns.Contains("CHARTDATA"))
                    ds.Tables[1].Columns.Add("CHARTDATA");
                // The query writes into its own two-table DataSet, so its results never mix with
                // ds.Tables[1], which holds only the page rows built below.
                DataSet dsemedi = new DataSet();
                dsemedi.Tables.Add(new DataTable());
                dsemedi.Tables.Add(new DataTable());
                file_set[2] = file_set[1];

                Global.emr_db_com.MultiExcuteQuery(sql_emedi.데이터저장(tn, sign_code, patid, date, page_count, file_set, rowdata), out return_val, dsemedi);

                DataTable emedidatatable1 = null;

                if (return_val == "성공")
                {
                    // The first table of dsemedi that has at least one row is taken as the result.
                    // That table needs at least page_count rows for the loop below.
                    for (int i = 0; i < dsemedi.Tables.Count; i++)
                    {
                        if (dsemedi.Tables[i].Rows.Count >= 1)
                        {
                            emedidatatable1 = dsemedi.Tables[i];
                            break;
                        }
                    }

                    for (int i = 0; i < page_count; i++)
                    {
                        // Row i's filepath becomes page i, with forward slashes turned into
                        // backslashes; for example, "a/b/c.jpg" becomes "a\b\c.jpg".
                        ds.Tables[1].Rows.Add(i, i, emedidatatable1.Rows[i]["filepath"].ToString().Replace("/", "\\"));
                    }
                }
                #endregion
            }
            // Holds "성공", an error text from the query layer, the rewritten duplicate-record
            // message, or "" when no branch ran.
            return return_val;
        }

        /// <summary>
        /// Image-only save of a document already in the EMR (tablet re-send, deletion mark). No
        /// database row is written: ds.Tables[1] gets one row per page of the saved document,
        /// (CHARTSEQ, IMGNO, CHARTDATA = page image path, NEWCHARTDATA = the path a re-save moves
        /// it to, filled in by the caller). "중외" reads the page paths of the chart (서식지순번);
        /// the others derive them from the first page's path (경로). A page count of 0 counts the
        /// pages found beside it.
        /// </summary>
        public string AndDocSendimg(DateTime tn, int page_count, string[] file_set, Dictionary<string, string> rowdata, DataSet ds, Dictionary<string, object> imgstr, Dictionary<string, string> forminfo)
        {
            // Starts as "성공", so the branch that runs no query reports success. Only the
            // ExcuteQuery call below can change it.
            string return_val = "성공";
            ds.Tables.Add(new DataTable());
            ds.Tables.Add(new DataTable());
            ds.Tables[1].Columns.Add("CHARTSEQ");
            ds.Tables[1].Columns.Add("IMGNO");
            ds.Tables[1].Columns.Add("CHARTDATA");
            // NEWCHARTDATA is set to "" on every row here. Its position after CHARTDATA matters
            // because Rows.Add fills columns by position.
            ds.Tables[1].Columns.Add("NEWCHARTDATA");
            if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "중외")
            {
                // forminfo must hold "서식지순번". The rows are sorted by 순번 through Select("", "순번"),
                // so IMGNO follows that order. CHARTSEQ here is the chart's 서식지순번 on every row,
                // not the page index as in the other branch.
                DataTableCollection tables = Global.emr_db_com.ExcuteQuery(SqlLoader.이미지경로리스트(forminfo["서식지순번"]), out return_val);
                if (return_val == "성공")
                {
                    int i = 0;
                    foreach (DataRow dr in tables[0].Select("", "순번"))
                        ds.Tables[1].Rows.Add(forminfo["서식지순번"], i++, dr["경로"], "");
                }
            }
            else
            {
                // forminfo["경로"] is the path of the first page, and every other page path is built
                // from it.
                string path = forminfo["경로"];
                // Whatever GetExistingPageCount returns for that path bounds the loop below. A
                // result of 0 leaves the table empty.
                if (page_count == 0)
                    page_count = GetExistingPageCount(path);
                // Examples: "dir\doc1_sidx.jpg" gives "dir\doc2_sidx.jpg" for the second page, and
                // "dir\doc_00.jpg" gives "dir\doc_01.jpg". In the second form, a path with no "_"
                // makes LastIndexOf return -1, and Substring then throws.
                for (int i = 0; i < page_count; i++)
                {
                    // 엠에스 names pages "…1_sidx.jpg", "…2_sidx.jpg"; the others "…_00.jpg", "…_01.jpg"
                    if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스")
                        ds.Tables[1].Rows.Add(i, i, path.Substring(0, path.Length - "1_sidx.jpg".Length) + (i + 1) + "_sidx.jpg", "");
                    else
                        ds.Tables[1].Rows.Add(i, i, path.Substring(0, path.LastIndexOf("_")) + "_" + i.ToString().PadLeft(2, '0') + ".jpg", "");
                }
            }
            return return_val;
        }

        /// <summary>
        /// The tablet's page images ("0", "1", … in imgstr) as JPEG bytes in page order.
        /// </summary>
        public List<byte[]> ImageToByte(Dictionary<string, object> imgstr)
        {
            // Keys are looked up as "0" up to Count-1, so imgstr must hold consecutive page keys.
            // A missing key throws KeyNotFoundException. A value that is not a
            // System.Drawing.Image becomes null through the as-cast, and Save then throws.
            List<byte[]> images = new List<byte[]>();
            for (int i = 0; i < imgstr.Count; i++)
            {
                // Each page gets its own MemoryStream. ToArray copies the bytes out before the
                // using block disposes the stream.
                using (MemoryStream ms = new MemoryStream())
                {
                    (imgstr[i.ToString()] as System.Drawing.Image).Save(ms, ImageFormat.Jpeg);
                    images.Add(ms.ToArray());
                }
            }
            // The list index matches the page key, so element 0 is page "0".
            return images;
        }

        /// <summary>
        /// "k" / "네오": replaces the page images of a re-saved document in the EMR (데이터수정,
        /// @value0… bound to the pages in order).
        /// </summary>
        public string k_image_update(Dictionary<string, string> rowdata, Dictionary<string, string> forminfo, string fullfilename, DataSet ds, Dictionary<string, object> imgstr)
        {
            string return_val = "";
            // The value "k" uses sql_k's builder, and any other TEST_EMR_SERVER value uses
            // sql_neo's.
            string[] query = Global.configData.dic_configData["TEST_EMR_SERVER"] == "k" ? sql_k.데이터수정(rowdata, forminfo, fullfilename, ds) : sql_neo.데이터수정(rowdata, forminfo, fullfilename, ds);
            // Results go into a new DataSet that is then dropped, so only return_val reports how
            // the update went. The images are sent in the same order as their page keys.
            Global.emr_db_com.k_insert_MultiExcuteQuery(query, out return_val, new DataSet(), ImageToByte(imgstr));
            return return_val;
        }
    }
}
