/*
 * Saves the form being filled out in the viewer as an encrypted draft file. The code takes the
 * form's plain text from _avc and builds a header of comma-separated key:"value" pairs ending in
 * "/rowdata". When an existing draft is re-saved, the header comes from the row marked Sel in the
 * temp-save grid. For a new draft, it comes from rowdata_save and the current patient fields. A
 * fixed series of rename blocks then rewrites legacy or numeric form codes, in both the header and
 * the file path, to current form names. Header plus form text is written to doc_template_save and
 * to a verification copy in temp, and the two byte lengths are compared before the copy and any
 * pre-rename file are removed. Finally the code either opens the next form of a single auto-set
 * chain or resets the viewer, the patient and the lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using QUAVOVEX.Sign.Class;

using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Drawing.Printing;

using fastJSON;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Data.Common;
using System.IO.Compression;
using Renci.SshNet;
using System.Net.Http;
using System.Net.Http.Headers;

using System.ServiceModel;

namespace QUAVOVEX.Sign
{
    public partial class MainViewer : Form
    {

        /// <summary>
        /// Runs when the temporary-save button is clicked. Three checks run in order: the
        /// shared-document tab is not open, pat_id is not empty, and the form text contains
        /// "version". Each failed check shows a message and returns before any folder or file is
        /// touched. The method reads and changes the class members pat_id, sign_name and
        /// autoset_currentdatalist, and the _avc viewer.
        /// </summary>
        private void btn_temp_save_Click(object sender, EventArgs e)
        {
            // The tab named tb_temshare_doc is refused outright with a "not a possible way to
            // process" message, so no draft can be saved from that tab.
            if (tc_patlist.SelectedTab.Name == "tb_temshare_doc")
            {
                MessageBox.Show("처리가 불가능한 방법입니다");
                return;
            }

            // An empty or null pat_id is treated as a record that is already finished ("completed
            // records cannot be temp-saved"). The reset path at the end of this method sets pat_id
            // back to "", so a second click after a full save stops here until pat_id is set
            // again.
            if (pat_id == "" || pat_id == null)
            {
                MessageBox.Show("작성완료된 기록은 임시저장 할 수 없습니다.");
                return;
            }

            //평문
            string xml = _avc.GetTempSaveForm();

            // The form text must contain "version" at least once. If it does not, the code takes
            // it that no consent form is being written and stops with a failure message.
            int n = xml.IndexOf("version", 0);
            if (n == -1)
            {
                MessageBox.Show("임시저장실패 - 동의서작성중이지 않습니다.");
                return;
            }
            // n moves to the second occurrence of "version", searching from one character past the
            // first. Only the new-draft branch reads n, using it to cut the version value into the
            // file name.
            n = xml.IndexOf("version", n + 1);

            // filepath stays "" until one of the two branches below sets it. When re-saving, it
            // comes from the grid's 파일위치 (file location) column; for a new draft, it is built from
            // the form name and the version value.
            string filepath = "";


            //temp폴더
            DirectoryInfo di = new DirectoryInfo(Application.StartupPath + @"\temp");
            // Both folders sit under the application start-up path and are created when missing.
            // temp receives the verification copy written after the save.
            if (!di.Exists)
            {
                di.Create();
            }
            //doc_temp_save폴더
            di = new DirectoryInfo(Application.StartupPath + @"\doc_temp_save");
            // From here on, di points at doc_temp_save, which the new-draft branch uses as the
            // directory part of the file path.
            if (!di.Exists)
            {
                di.Create();
            }

            // With exactly one auto-set entry, its value is a chain of form names joined by "-->",
            // and the index of the form currently open picks the name. For example, "A-->B-->C"
            // with GetOpenSequence() returning 1 gives sign_name "B". With zero or several
            // entries, sign_name keeps its previous value.
            if (autoset_currentdatalist.Count == 1)
            {
                string[] split_Sequence = autoset_currentdatalist.FirstOrDefault().Value.Split(new string[] { "-->" }, StringSplitOptions.None);
                sign_name = split_Sequence[_avc.GetOpenSequence()];
            }

            // otherdata collects values that end up in the header or in the messages: writer_id is
            // always added first. The success and failure messages read otherdata["성명"], so that
            // key must be present on both branches or the indexer throws.
            Dictionary<string, string> otherdata = new Dictionary<string, string>();
            otherdata.Add("writer_id", QUAVOVEX.Sign.Class.Global.configData.dic_configData["login_user_id"]);

            // sb builds the header text that is written in front of the form text. templateChanged
            // records whether any rename block below matched. The 최종 variables hold fallback
            // patient values for header fields that are empty.
            StringBuilder sb = new StringBuilder();
            bool templateChanged = false;
            string sign_code = "", temp_sign_code = "", doc_name = "", 출력서식명 = "";
            string 최종환자번호 = "", 최종성명 = "", 최종성별 = "", 최종나이 = "", 최종작성타입 = "";
            // The re-save branch runs only when the temp-save tab is showing and a real grid row
            // is selected, that is, a RowIndex other than -1. In every other case a new draft is
            // built, even when the temp-save tab is open but nothing is selected.
            if (tc_patlist.SelectedTab.Name == "tp_doc_temp_save" && dgv_doc_temp_save.SelectedCells.Count != 0 && dgv_doc_temp_save.SelectedCells[0].RowIndex != -1)
            {
                DataTable dataT = dgv_doc_temp_save.DataSource as DataTable;
                // The row used is the first one whose Sel column is true, which is not necessarily
                // the row of the selected cell. The grid's DataSource has to be a DataTable for
                // Select to be callable.
                var dataR = dataT.Select("Sel = True").FirstOrDefault();
                for (int i = 0; i < dataR.ItemArray.Length; i++)
                {
                    //로컬저장폼인데 저장이완료되면 넘어가기
                    if (!Debugger.IsAttached && dataT.Columns[i].ColumnName == "저장여부" && dataR.ItemArray[i].ToString() == "완료")
                    {
                        MessageBox.Show("이미 완료된 임시저장데이터 입니다.");
                        return;
                    }

                    // Column 0 is left out of the header. Column 1 opens the header without a
                    // comma, and each later column is preceded by one. For example, columns X,
                    // 저장여부, 환자번호 produce 저장여부:"미완료",환자번호:"123".
                    if (i == 0) continue;
                    if (i != 1) sb.Append(",");

                    // The stored path of the existing draft becomes the target, so the re-save
                    // overwrites that same file unless a rename block below changes the path.
                    if (dataT.Columns[i].ColumnName == "파일위치") filepath = dataR.ItemArray[i].ToString();
                    // 성명 and 환자번호 are copied into otherdata so that the final messages can show
                    // the patient name. If the grid has no 성명 column, that key never appears on
                    // this branch.
                    if (dataT.Columns[i].ColumnName == "성명" || dataT.Columns[i].ColumnName == "환자번호") otherdata[dataT.Columns[i].ColumnName] = dataR.ItemArray[i].ToString();

                    // The temp-save time is refreshed to the current time in yyyy-MM-dd HH:mm:ss
                    // format. All other columns are copied as they are, with each value placed
                    // between double quotes without escaping.
                    if (dataT.Columns[i].ColumnName == "임시저장일시")
                        sb.Append(dataT.Columns[i].ColumnName + ":\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\"");
                    else
                        sb.Append(dataT.Columns[i].ColumnName + ":\"" + dataR.ItemArray[i].ToString() + "\"");
                }


                // These are fallbacks: when a header field (환자번호, 성명, 성별, 나이 or 작성타입) is empty and
                // the table has the matching ptno, ptname, sex, age or tab column, that column's
                // value is kept in a 최종 variable. These values reach the header only if a rename
                // block later sets templateChanged.
                if (sb.ToString().Contains("환자번호:\"\"") && dataR.Table.Columns.Contains("ptno"))
                {
                    최종환자번호 = dataR["ptno"].ToString();
                }

                if (sb.ToString().Contains("성명:\"\"") && dataR.Table.Columns.Contains("ptname"))
                {
                    최종성명 = dataR["ptname"].ToString();
                }
                if (sb.ToString().Contains("성별:\"\"") && dataR.Table.Columns.Contains("sex"))
                {
                    최종성별 = dataR["sex"].ToString();
                }
                if (sb.ToString().Contains("나이:\"\"") && dataR.Table.Columns.Contains("age"))
                {
                    최종나이 = dataR["age"].ToString();
                }
                if (sb.ToString().Contains("작성타입:\"\"") && dataR.Table.Columns.Contains("tab"))
                {
                    // The tab value tp_out maps to 외래 (outpatient) and tp_in maps to 입원
                    // (inpatient). Anything else, including an empty value, maps to 수술.
                    최종작성타입 = dataR["tab"].ToString() == "tp_out" ? "외래" : dataR["tab"].ToString() == "tp_in" ? "입원" : "수술";
                }
                // "/rowdata" closes the header; the form text is appended directly after it when
                // the file is written.
                sb.Append("/rowdata");
            }
            else
            {
                // The new-draft file name is the form name, an underscore, and the version value.
                // A 17-character window starting at the second "version" is split on double quotes
                // and the piece after the first quote is kept. For example, version="1.0.3" x
                // gives "1.0.3". A value of eight or more characters is cut to its first eight.
                // The window must contain a quote, and a second "version" must exist.
                filepath = di.FullName + @"\" + _avc.GetFormName() + "_" + xml.Substring(n, "version".Length + 10).Split('"')[1];

                // rowdata_save receives otherdata and the current time. The lines below read its
                // patid, 타입 and 성명 keys, so each of these must be present afterwards or the
                // dictionary indexer throws KeyNotFoundException.
                rowdata_save(otherdata, DateTime.Now);

                // A new draft starts as 미완료 (not complete) with an empty save time. The temp-save
                // time and the first-temp-save time are both set to the same current time.
                sb.Append("저장여부:\"미완료\",저장일시:\"\",임시저장일시:\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\"");
                sb.Append(",최초임시저장:\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\"");
                sb.Append(",환자번호:\"" + otherdata["patid"] + "\"");
                sb.Append(",서식명:\"" + sign_name + "\"");
                // 작성타입 uses the same tp_out/tp_in mapping as the re-save branch. Every otherdata
                // entry is then appended as well, so writer_id and patid appear as their own keys
                // alongside 환자번호.
                sb.Append(",작성타입:\"" + (otherdata["타입"] == "tp_out" ? "외래" : otherdata["타입"] == "tp_in" ? "입원" : "수술") + "\"");
                foreach (var item in otherdata)
                {
                    sb.Append(",");
                    sb.Append(item.Key + ":\"" + item.Value + "\"");
                }
                sb.Append("/rowdata");
            }

            // The finally block disposes c4. It also runs on the early return after a failed size
            // check and when a file write throws an exception.
            Crypttxt c4 = new Crypttxt();
            try
            {
                // From here on the header is edited as plain text. Rename blocks match only exact
                // key:"value" pairs with ordinal, case-sensitive Contains and Replace, so a value
                // with extra spaces is not touched.
                string connect_xml_tx = sb.ToString();
                string FilePath_Old = "";
                //서식 정보 목록 변경 200117

                sign_code = "U 냉동배아이식동의서";
                // Each form family below is handled by a group of blocks. In this first block, a
                // header whose sign_code holds the legacy name gets the current name written into
                // sign_code. doc_name and 출력서식명 remember the legacy name only if those header
                // fields still hold it, so the final pass can replace them. Here the U name maps
                // to the T-1 name.
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "T-1 냉동배아이식시술 동의서";
                    if (connect_xml_tx.Contains("doc_name:\"" + sign_code + "\"")) doc_name = "U 냉동배아이식동의서";
                    if (connect_xml_tx.Contains("서식명:\"" + sign_code + "\"")) 출력서식명 = "U 냉동배아이식동의서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                // In the second block, a numeric sign_code is rewritten to the current name, and
                // doc_name and 출력서식명 are set to the legacy name without checking the header.
                sign_code = "2053";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "T-1 냉동배아이식시술 동의서";
                    doc_name = "U 냉동배아이식동의서";
                    출력서식명 = "U 냉동배아이식동의서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }


                // In the third block, when the file path or the 서식명 field carries the legacy name,
                // the 서식명, doc_name and sign_code fields holding it are rewritten and the path
                // itself is renamed. This block does not set templateChanged.
                출력서식명 = "U 냉동배아이식동의서";
                if (filepath.Contains(출력서식명) || connect_xml_tx.Contains("서식명:\"" + 출력서식명 + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "T-1 냉동배아이식시술 동의서";
                    connect_xml_tx = connect_xml_tx.Replace("서식명:\"" + 출력서식명 + "\"", "서식명:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("doc_name:\"" + 출력서식명 + "\"", "doc_name:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + 출력서식명 + "\"", "sign_code:\"" + temp_sign_code + "\"");

                    // FilePath_Old keeps the path from before the rename, so that the draft stored
                    // under the old name can be deleted after a good write.
                    FilePath_Old = filepath;
                    filepath = filepath.Replace(출력서식명, temp_sign_code);
                }


                // Worked trace for a header whose sign_code and 서식명 are both the U name. The first
                // U block sets sign_code to the T-1 name, and the third U block rewrites 서식명 and
                // the path. This T-1 block then finds the T-1 sign_code, sets 출력서식명 to the T-1
                // name because 서식명 now holds it, and sets templateChanged. Legacy blocks have to
                // stay ahead of current-name blocks for this chain to work.
                sign_code = "T-1 냉동배아이식시술 동의서";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "T-1 냉동배아이식시술 동의서";
                    if (connect_xml_tx.Contains("doc_name:\"" + sign_code + "\"")) doc_name = "T-1 냉동배아이식시술 동의서";
                    if (connect_xml_tx.Contains("서식명:\"" + sign_code + "\"")) 출력서식명 = "T-1 냉동배아이식시술 동의서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                sign_code = "2053";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "T-1 냉동배아이식시술 동의서";
                    doc_name = "T-1 냉동배아이식시술 동의서";
                    출력서식명 = "T-1 냉동배아이식시술 동의서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }


                출력서식명 = "T-1 냉동배아이식시술 동의서";
                // The current name in the path also counts as a match. The replacements here turn
                // the name into itself, so the header stays the same, but FilePath_Old is set to
                // the path as it stands.
                if (filepath.Contains(출력서식명) || connect_xml_tx.Contains("서식명:\"" + 출력서식명 + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "T-1 냉동배아이식시술 동의서";
                    connect_xml_tx = connect_xml_tx.Replace("서식명:\"" + 출력서식명 + "\"", "서식명:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("doc_name:\"" + 출력서식명 + "\"", "doc_name:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + 출력서식명 + "\"", "sign_code:\"" + temp_sign_code + "\"");

                    FilePath_Old = filepath;
                    filepath = filepath.Replace(출력서식명, temp_sign_code);
                }


                // This family maps the T name to the S-1 embryo-freezing name, with numeric code
                // 2054. It follows the same three-block pattern and is followed by blocks for the
                // S-1 name itself.
                sign_code = "T 배아동결보존동의서";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "S-1 배아 동결 보존 동의서";
                    if (connect_xml_tx.Contains("doc_name:\"" + sign_code + "\"")) doc_name = "T 배아동결보존동의서";
                    if (connect_xml_tx.Contains("서식명:\"" + sign_code + "\"")) 출력서식명 = "T 배아동결보존동의서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                sign_code = "2054";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "S-1 배아 동결 보존 동의서";
                    doc_name = "T 배아동결보존동의서";
                    출력서식명 = "T 배아동결보존동의서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }


                출력서식명 = "T 배아동결보존동의서";
                if (filepath.Contains(출력서식명) || connect_xml_tx.Contains("서식명:\"" + 출력서식명 + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "S-1 배아 동결 보존 동의서";
                    connect_xml_tx = connect_xml_tx.Replace("서식명:\"" + 출력서식명 + "\"", "서식명:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("doc_name:\"" + 출력서식명 + "\"", "doc_name:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + 출력서식명 + "\"", "sign_code:\"" + temp_sign_code + "\"");

                    FilePath_Old = filepath;
                    filepath = filepath.Replace(출력서식명, temp_sign_code);
                }


                // The S-1 name here is compared as a whole quoted value, so it does not collide
                // with the later "S-1 인공수정 시술 설명문", which maps to a different form.
                sign_code = "S-1 배아 동결 보존 동의서";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "S-1 배아 동결 보존 동의서";
                    if (connect_xml_tx.Contains("doc_name:\"" + sign_code + "\"")) doc_name = "S-1 배아 동결 보존 동의서";
                    if (connect_xml_tx.Contains("서식명:\"" + sign_code + "\"")) 출력서식명 = "S-1 배아 동결 보존 동의서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                sign_code = "2054";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "S-1 배아 동결 보존 동의서";
                    doc_name = "S-1 배아 동결 보존 동의서";
                    출력서식명 = "S-1 배아 동결 보존 동의서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }


                출력서식명 = "S-1 배아 동결 보존 동의서";
                if (filepath.Contains(출력서식명) || connect_xml_tx.Contains("서식명:\"" + 출력서식명 + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "S-1 배아 동결 보존 동의서";
                    connect_xml_tx = connect_xml_tx.Replace("서식명:\"" + 출력서식명 + "\"", "서식명:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("doc_name:\"" + 출력서식명 + "\"", "doc_name:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + 출력서식명 + "\"", "sign_code:\"" + temp_sign_code + "\"");

                    FilePath_Old = filepath;
                    filepath = filepath.Replace(출력서식명, temp_sign_code);
                }


                // This family maps the S-2 name to the R-1 name, with numeric code 2121. It is
                // followed by blocks for the R-1 name itself.
                sign_code = "S-2 인공수정 시술 동의서";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "R-1 인공수정시술 동의서";
                    if (connect_xml_tx.Contains("doc_name:\"" + sign_code + "\"")) doc_name = "S-2 인공수정 시술 동의서";
                    if (connect_xml_tx.Contains("서식명:\"" + sign_code + "\"")) 출력서식명 = "S-2 인공수정 시술 동의서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                sign_code = "2121";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "R-1 인공수정시술 동의서";
                    doc_name = "S-2 인공수정 시술 동의서";
                    출력서식명 = "S-2 인공수정 시술 동의서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }


                출력서식명 = "S-2 인공수정 시술 동의서";
                if (filepath.Contains(출력서식명) || connect_xml_tx.Contains("서식명:\"" + 출력서식명 + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "R-1 인공수정시술 동의서";
                    connect_xml_tx = connect_xml_tx.Replace("서식명:\"" + 출력서식명 + "\"", "서식명:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("doc_name:\"" + 출력서식명 + "\"", "doc_name:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + 출력서식명 + "\"", "sign_code:\"" + temp_sign_code + "\"");

                    FilePath_Old = filepath;
                    filepath = filepath.Replace(출력서식명, temp_sign_code);
                }


                sign_code = "R-1 인공수정시술 동의서";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "R-1 인공수정시술 동의서";
                    if (connect_xml_tx.Contains("doc_name:\"" + sign_code + "\"")) doc_name = "R-1 인공수정시술 동의서";
                    if (connect_xml_tx.Contains("서식명:\"" + sign_code + "\"")) 출력서식명 = "R-1 인공수정시술 동의서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                sign_code = "2121";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "R-1 인공수정시술 동의서";
                    doc_name = "R-1 인공수정시술 동의서";
                    출력서식명 = "R-1 인공수정시술 동의서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }


                출력서식명 = "R-1 인공수정시술 동의서";
                if (filepath.Contains(출력서식명) || connect_xml_tx.Contains("서식명:\"" + 출력서식명 + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "R-1 인공수정시술 동의서";
                    connect_xml_tx = connect_xml_tx.Replace("서식명:\"" + 출력서식명 + "\"", "서식명:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("doc_name:\"" + 출력서식명 + "\"", "doc_name:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + 출력서식명 + "\"", "sign_code:\"" + temp_sign_code + "\"");

                    FilePath_Old = filepath;
                    filepath = filepath.Replace(출력서식명, temp_sign_code);
                }


                // This family maps the S-1 설명문 name to the R-2 name, with numeric code 2126. It is
                // followed by blocks for the R-2 name.
                sign_code = "S-1 인공수정 시술 설명문";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "R-2 인공수정 시술 설명문";
                    if (connect_xml_tx.Contains("doc_name:\"" + sign_code + "\"")) doc_name = "S-1 인공수정 시술 설명문";
                    if (connect_xml_tx.Contains("서식명:\"" + sign_code + "\"")) 출력서식명 = "S-1 인공수정 시술 설명문";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                sign_code = "2126";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "R-2 인공수정 시술 설명문";
                    doc_name = "S-1 인공수정 시술 설명문";
                    출력서식명 = "S-1 인공수정 시술 설명문";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }


                출력서식명 = "S-1 인공수정 시술 설명문";
                if (filepath.Contains(출력서식명) || connect_xml_tx.Contains("서식명:\"" + 출력서식명 + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "R-2 인공수정 시술 설명문";
                    connect_xml_tx = connect_xml_tx.Replace("서식명:\"" + 출력서식명 + "\"", "서식명:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("doc_name:\"" + 출력서식명 + "\"", "doc_name:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + 출력서식명 + "\"", "sign_code:\"" + temp_sign_code + "\"");

                    FilePath_Old = filepath;
                    filepath = filepath.Replace(출력서식명, temp_sign_code);
                }


                sign_code = "R-2 인공수정 시술 설명문";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "R-2 인공수정 시술 설명문";
                    if (connect_xml_tx.Contains("doc_name:\"" + sign_code + "\"")) doc_name = "R-2 인공수정 시술 설명문";
                    if (connect_xml_tx.Contains("서식명:\"" + sign_code + "\"")) 출력서식명 = "R-2 인공수정 시술 설명문";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                sign_code = "2126";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "R-2 인공수정 시술 설명문";
                    doc_name = "R-2 인공수정 시술 설명문";
                    출력서식명 = "R-2 인공수정 시술 설명문";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }


                출력서식명 = "R-2 인공수정 시술 설명문";
                if (filepath.Contains(출력서식명) || connect_xml_tx.Contains("서식명:\"" + 출력서식명 + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "R-2 인공수정 시술 설명문";
                    connect_xml_tx = connect_xml_tx.Replace("서식명:\"" + 출력서식명 + "\"", "서식명:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("doc_name:\"" + 출력서식명 + "\"", "doc_name:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + 출력서식명 + "\"", "sign_code:\"" + temp_sign_code + "\"");

                    FilePath_Old = filepath;
                    filepath = filepath.Replace(출력서식명, temp_sign_code);
                }


                // This family maps the Y-2 비급여 name to the X-2 name, with numeric code 2136. No
                // blocks for the X-2 name follow.
                sign_code = "Y-2 비급여 동의서";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "X-2 비급여 동의서";
                    if (connect_xml_tx.Contains("doc_name:\"" + sign_code + "\"")) doc_name = "Y-2 비급여 동의서";
                    if (connect_xml_tx.Contains("서식명:\"" + sign_code + "\"")) 출력서식명 = "Y-2 비급여 동의서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                sign_code = "2136";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "X-2 비급여 동의서";
                    doc_name = "Y-2 비급여 동의서";
                    출력서식명 = "Y-2 비급여 동의서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }


                출력서식명 = "Y-2 비급여 동의서";
                if (filepath.Contains(출력서식명) || connect_xml_tx.Contains("서식명:\"" + 출력서식명 + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "X-2 비급여 동의서";
                    connect_xml_tx = connect_xml_tx.Replace("서식명:\"" + 출력서식명 + "\"", "서식명:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("doc_name:\"" + 출력서식명 + "\"", "doc_name:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + 출력서식명 + "\"", "sign_code:\"" + temp_sign_code + "\"");

                    FilePath_Old = filepath;
                    filepath = filepath.Replace(출력서식명, temp_sign_code);
                }


                // This family maps the R 과배란유도 name to the Q-1 name, with numeric code 2057. "R
                // 과배란유도동의서" and "R-1 인공수정시술 동의서" are different quoted values, so the two families
                // do not match each other.
                sign_code = "R 과배란유도동의서";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "Q-1 과배란유도 동의서";
                    if (connect_xml_tx.Contains("doc_name:\"" + sign_code + "\"")) doc_name = "R 과배란유도동의서";
                    if (connect_xml_tx.Contains("서식명:\"" + sign_code + "\"")) 출력서식명 = "R 과배란유도동의서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                sign_code = "2057";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "Q-1 과배란유도 동의서";
                    doc_name = "R 과배란유도동의서";
                    출력서식명 = "R 과배란유도동의서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }


                출력서식명 = "R 과배란유도동의서";
                if (filepath.Contains(출력서식명) || connect_xml_tx.Contains("서식명:\"" + 출력서식명 + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "Q-1 과배란유도 동의서";
                    connect_xml_tx = connect_xml_tx.Replace("서식명:\"" + 출력서식명 + "\"", "서식명:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("doc_name:\"" + 출력서식명 + "\"", "doc_name:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + 출력서식명 + "\"", "sign_code:\"" + temp_sign_code + "\"");

                    FilePath_Old = filepath;
                    filepath = filepath.Replace(출력서식명, temp_sign_code);
                }


                // This family maps the V-3 name to the U-3 name, with numeric code 2128.
                sign_code = "V-3 자궁 내 소파수술 동의서";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "U-3 자궁 내 소파수술 동의서";
                    if (connect_xml_tx.Contains("doc_name:\"" + sign_code + "\"")) doc_name = "V-3 자궁 내 소파수술 동의서";
                    if (connect_xml_tx.Contains("서식명:\"" + sign_code + "\"")) 출력서식명 = "V-3 자궁 내 소파수술 동의서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                sign_code = "2128";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "U-3 자궁 내 소파수술 동의서";
                    doc_name = "V-3 자궁 내 소파수술 동의서";
                    출력서식명 = "V-3 자궁 내 소파수술 동의서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }


                출력서식명 = "V-3 자궁 내 소파수술 동의서";
                if (filepath.Contains(출력서식명) || connect_xml_tx.Contains("서식명:\"" + 출력서식명 + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "U-3 자궁 내 소파수술 동의서";
                    connect_xml_tx = connect_xml_tx.Replace("서식명:\"" + 출력서식명 + "\"", "서식명:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("doc_name:\"" + 출력서식명 + "\"", "doc_name:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + 출력서식명 + "\"", "sign_code:\"" + temp_sign_code + "\"");

                    FilePath_Old = filepath;
                    filepath = filepath.Replace(출력서식명, temp_sign_code);
                }


                // This family maps the V-5 name to the U-6 (수술용) name, with numeric code 2130.
                sign_code = "V-5 유착 방지제 사용에 관한 동의서";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "U-6 유착 방지제 사용 동의서(수술용)";
                    if (connect_xml_tx.Contains("doc_name:\"" + sign_code + "\"")) doc_name = "V-5 유착 방지제 사용에 관한 동의서";
                    if (connect_xml_tx.Contains("서식명:\"" + sign_code + "\"")) 출력서식명 = "V-5 유착 방지제 사용에 관한 동의서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                sign_code = "2130";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "U-6 유착 방지제 사용 동의서(수술용)";
                    doc_name = "V-5 유착 방지제 사용에 관한 동의서";
                    출력서식명 = "V-5 유착 방지제 사용에 관한 동의서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }


                출력서식명 = "V-5 유착 방지제 사용에 관한 동의서";
                if (filepath.Contains(출력서식명) || connect_xml_tx.Contains("서식명:\"" + 출력서식명 + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "U-6 유착 방지제 사용 동의서(수술용)";
                    connect_xml_tx = connect_xml_tx.Replace("서식명:\"" + 출력서식명 + "\"", "서식명:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("doc_name:\"" + 출력서식명 + "\"", "doc_name:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + 출력서식명 + "\"", "sign_code:\"" + temp_sign_code + "\"");

                    FilePath_Old = filepath;
                    filepath = filepath.Replace(출력서식명, temp_sign_code);
                }


                // From here on, families map to themselves. The first block only sets
                // templateChanged and remembers doc_name/출력서식명. The numeric block (2042 here)
                // turns the code into the name. The third block's replacements leave the text
                // unchanged.
                sign_code = "Y-1진료신청서";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "Y-1진료신청서";
                    if (connect_xml_tx.Contains("doc_name:\"" + sign_code + "\"")) doc_name = "Y-1진료신청서";
                    if (connect_xml_tx.Contains("서식명:\"" + sign_code + "\"")) 출력서식명 = "Y-1진료신청서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                sign_code = "2042";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "Y-1진료신청서";
                    doc_name = "Y-1진료신청서";
                    출력서식명 = "Y-1진료신청서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                출력서식명 = "Y-1진료신청서";
                if (filepath.Contains(출력서식명) || connect_xml_tx.Contains("서식명:\"" + 출력서식명 + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "Y-1진료신청서";
                    connect_xml_tx = connect_xml_tx.Replace("서식명:\"" + 출력서식명 + "\"", "서식명:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("doc_name:\"" + 출력서식명 + "\"", "doc_name:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + 출력서식명 + "\"", "sign_code:\"" + temp_sign_code + "\"");

                    FilePath_Old = filepath;
                    filepath = filepath.Replace(출력서식명, temp_sign_code);
                }


                // Self-mapping for the Y-3 name, with numeric code 2040.
                sign_code = "Y-3의무기록발급신청서";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "Y-3의무기록발급신청서";
                    if (connect_xml_tx.Contains("doc_name:\"" + sign_code + "\"")) doc_name = "Y-3의무기록발급신청서";
                    if (connect_xml_tx.Contains("서식명:\"" + sign_code + "\"")) 출력서식명 = "Y-3의무기록발급신청서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                sign_code = "2040";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "Y-3의무기록발급신청서";
                    doc_name = "Y-3의무기록발급신청서";
                    출력서식명 = "Y-3의무기록발급신청서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                출력서식명 = "Y-3의무기록발급신청서";
                if (filepath.Contains(출력서식명) || connect_xml_tx.Contains("서식명:\"" + 출력서식명 + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "Y-3의무기록발급신청서";
                    connect_xml_tx = connect_xml_tx.Replace("서식명:\"" + 출력서식명 + "\"", "서식명:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("doc_name:\"" + 출력서식명 + "\"", "doc_name:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + 출력서식명 + "\"", "sign_code:\"" + temp_sign_code + "\"");

                    FilePath_Old = filepath;
                    filepath = filepath.Replace(출력서식명, temp_sign_code);
                }


                // Self-mapping for the C-1_6 name, with numeric code 2085.
                sign_code = "C-1_6 난자공여자(난자를 주는분)";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "C-1_6 난자공여자(난자를 주는분)";
                    if (connect_xml_tx.Contains("doc_name:\"" + sign_code + "\"")) doc_name = "C-1_6 난자공여자(난자를 주는분)";
                    if (connect_xml_tx.Contains("서식명:\"" + sign_code + "\"")) 출력서식명 = "C-1_6 난자공여자(난자를 주는분)";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                sign_code = "2085";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "C-1_6 난자공여자(난자를 주는분)";
                    doc_name = "C-1_6 난자공여자(난자를 주는분)";
                    출력서식명 = "C-1_6 난자공여자(난자를 주는분)";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                출력서식명 = "C-1_6 난자공여자(난자를 주는분)";
                if (filepath.Contains(출력서식명) || connect_xml_tx.Contains("서식명:\"" + 출력서식명 + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "C-1_6 난자공여자(난자를 주는분)";
                    connect_xml_tx = connect_xml_tx.Replace("서식명:\"" + 출력서식명 + "\"", "서식명:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("doc_name:\"" + 출력서식명 + "\"", "doc_name:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + 출력서식명 + "\"", "sign_code:\"" + temp_sign_code + "\"");

                    FilePath_Old = filepath;
                    filepath = filepath.Replace(출력서식명, temp_sign_code);
                }


                // Self-mapping for the Y-2 입원약정서 name, with numeric code 2041. This is a different
                // quoted value from the Y-2 비급여 name above.
                sign_code = "Y-2입원약정서";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "Y-2입원약정서";
                    if (connect_xml_tx.Contains("doc_name:\"" + sign_code + "\"")) doc_name = "Y-2입원약정서";
                    if (connect_xml_tx.Contains("서식명:\"" + sign_code + "\"")) 출력서식명 = "Y-2입원약정서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                sign_code = "2041";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "Y-2입원약정서";
                    doc_name = "Y-2입원약정서";
                    출력서식명 = "Y-2입원약정서";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                출력서식명 = "Y-2입원약정서";
                if (filepath.Contains(출력서식명) || connect_xml_tx.Contains("서식명:\"" + 출력서식명 + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "Y-2입원약정서";
                    connect_xml_tx = connect_xml_tx.Replace("서식명:\"" + 출력서식명 + "\"", "서식명:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("doc_name:\"" + 출력서식명 + "\"", "doc_name:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + 출력서식명 + "\"", "sign_code:\"" + temp_sign_code + "\"");

                    FilePath_Old = filepath;
                    filepath = filepath.Replace(출력서식명, temp_sign_code);
                }


                // Self-mapping for the A-1_4 name, with numeric code 2080.
                sign_code = "A-1_4 체외수정(IVF-ET)";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "A-1_4 체외수정(IVF-ET)";
                    if (connect_xml_tx.Contains("doc_name:\"" + sign_code + "\"")) doc_name = "A-1_4 체외수정(IVF-ET)";
                    if (connect_xml_tx.Contains("서식명:\"" + sign_code + "\"")) 출력서식명 = "A-1_4 체외수정(IVF-ET)";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                sign_code = "2080";
                if (connect_xml_tx.Contains("sign_code:\"" + sign_code + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    temp_sign_code = "A-1_4 체외수정(IVF-ET)";
                    doc_name = "A-1_4 체외수정(IVF-ET)";
                    출력서식명 = "A-1_4 체외수정(IVF-ET)";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }

                출력서식명 = "A-1_4 체외수정(IVF-ET)";
                if (filepath.Contains(출력서식명) || connect_xml_tx.Contains("서식명:\"" + 출력서식명 + "\"") || connect_xml_tx.Contains("sign_code:\"" + sign_code + "\""))
                {
                    // Unlike the other third blocks, this one sets templateChanged. A draft whose
                    // path or 서식명 carries the A-1_4 name therefore goes through the final
                    // placeholder and patient-field pass even without a sign_code match.
                    templateChanged = true;
                    temp_sign_code = "A-1_4 체외수정(IVF-ET)";
                    connect_xml_tx = connect_xml_tx.Replace("서식명:\"" + 출력서식명 + "\"", "서식명:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("doc_name:\"" + 출력서식명 + "\"", "doc_name:\"" + temp_sign_code + "\"");
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + 출력서식명 + "\"", "sign_code:\"" + temp_sign_code + "\"");

                    FilePath_Old = filepath;
                    filepath = filepath.Replace(출력서식명, temp_sign_code);
                }


                // A header whose 서식명 is JA143 is treated as the A-1_4 form. Because sign_code is
                // "", the replacement fills an empty sign_code:"" with the A-1_4 name. Setting
                // doc_name and 출력서식명 to JA143 lets the pass below replace those fields.
                sign_code = "";
                if (connect_xml_tx.Contains("서식명:\"JA143\""))
                {
                    temp_sign_code = "A-1_4 체외수정(IVF-ET)";
                    doc_name = "JA143";
                    출력서식명 = "JA143";
                    templateChanged = true;
                    connect_xml_tx = connect_xml_tx.Replace("sign_code:\"" + sign_code + "\"", "sign_code:\"" + temp_sign_code + "\"");
                }


                // The final pass runs only when some block set templateChanged. temp_sign_code,
                // doc_name and 출력서식명 hold whatever the last block that assigned them left. For
                // example, 서식명:"",sign_code:"2054", with no other family in the path, ends as
                // 서식명:"S-1 배아 동결 보존 동의서",sign_code:"S-1 배아 동결 보존 동의서".
                if (templateChanged)
                {
                    // doc_name fields that hold "false", that are empty, or that still equal the
                    // remembered doc_name are all set to temp_sign_code.
                    if (connect_xml_tx.Contains("doc_name:\"false\"")) connect_xml_tx = connect_xml_tx.Replace("doc_name:\"false\"", "doc_name:\"" + temp_sign_code + "\"");
                    if (connect_xml_tx.Contains("doc_name:\"\"")) connect_xml_tx = connect_xml_tx.Replace("doc_name:\"\"", "doc_name:\"" + temp_sign_code + "\"");
                    if (doc_name != "" && connect_xml_tx.Contains("doc_name:\"" + doc_name + "\"")) connect_xml_tx = connect_xml_tx.Replace("doc_name:\"" + doc_name + "\"", "doc_name:\"" + temp_sign_code + "\"");
                    if (connect_xml_tx.Contains("doc_name:\"" + doc_name + "\"")) connect_xml_tx = connect_xml_tx.Replace("doc_name:\"" + doc_name + "\"", "doc_name:\"" + temp_sign_code + "\"");

                    // The 서식명 field gets the same treatment: "false" or empty becomes
                    // temp_sign_code.
                    if (connect_xml_tx.Contains("서식명:\"false\"")) connect_xml_tx = connect_xml_tx.Replace("서식명:\"false\"", "서식명:\"" + temp_sign_code + "\"");
                    if (connect_xml_tx.Contains("서식명:\"\"")) connect_xml_tx = connect_xml_tx.Replace("서식명:\"\"", "서식명:\"" + temp_sign_code + "\"");
                    if (출력서식명 != "" && connect_xml_tx.Contains("서식명:\"" + 출력서식명 + "\"")) connect_xml_tx = connect_xml_tx.Replace("서식명:\"" + 출력서식명 + "\"", "서식명:\"" + temp_sign_code + "\"");
                    if (connect_xml_tx.Contains("서식명:\"" + 출력서식명 + "\"")) connect_xml_tx = connect_xml_tx.Replace("서식명:\"" + 출력서식명 + "\"", "서식명:\"" + temp_sign_code + "\"");

                    //임시저장정보 환자정보
                    if (connect_xml_tx.Contains("환자번호:\"\"")) connect_xml_tx = connect_xml_tx.Replace("환자번호:\"\"", "환자번호:\"" + 최종환자번호 + "\"");
                    // Patient fields left empty are filled from the 최종 fallbacks. On the new-draft
                    // branch those fallbacks are all "", so the fields stay empty.
                    if (connect_xml_tx.Contains("성명:\"\"")) connect_xml_tx = connect_xml_tx.Replace("성명:\"\"", "성명:\"" + 최종성명 + "\"");
                    if (connect_xml_tx.Contains("성별:\"\"")) connect_xml_tx = connect_xml_tx.Replace("성별:\"\"", "성별:\"" + 최종성별 + "\"");
                    if (connect_xml_tx.Contains("나이:\"\"")) connect_xml_tx = connect_xml_tx.Replace("나이:\"\"", "나이:\"" + 최종나이 + "\"");
                    if (connect_xml_tx.Contains("작성타입:\"\"")) connect_xml_tx = connect_xml_tx.Replace("작성타입:\"\"", "작성타입:\"" + 최종작성타입 + "\"");
                }

                // Line breaks carried in from a grid cell or the form name are stripped from the
                // path before it is used.
                filepath = filepath.Replace("\n", "").Replace("\r\n", "");
                // The draft file holds the DESCrypt output of the header followed by the form
                // text. WriteAllText replaces any existing file at the path, so a re-save
                // overwrites the draft in place.
                File.WriteAllText(filepath, c4.DESCrypt(connect_xml_tx + xml));
                // A second copy of the same content is written to the temp folder, named by the
                // current time down to milliseconds in the format yyyyMMddhhmmssfff.
                string file_tmpPath = Application.StartupPath + @"\temp\" + DateTime.Now.ToString("yyyyMMddhhmmssfff");
                File.WriteAllText(file_tmpPath, c4.DESCrypt(connect_xml_tx + xml));

                // Both files are read back and their byte lengths compared; only the length is
                // compared, not the content. A mismatch is taken as a failed write: both files are
                // deleted, the user is asked to retry with the patient name shown, and
                // FilePath_Old is left in place.
                if (File.ReadAllBytes(filepath).Length != File.ReadAllBytes(file_tmpPath).Length)
                {
                    File.Delete(filepath);
                    File.Delete(file_tmpPath);
                    MessageBox.Show("임시저장도중에 파일 문제가 발생하였습니다. \r\n다시 시도하여주십시오." + "\r\n\r\n" + otherdata["성명"]);
                    return;
                }

                // Once the sizes match, the verification copy is deleted; the draft itself stays.
                File.Delete(file_tmpPath);

                // After a rename, the draft stored under the old path is removed. The FilePath_Old
                // != filepath test keeps the file just written from being deleted when the last
                // matching third block recorded a path that its replacement left unchanged, as the
                // self-mapping blocks do.
                if (FilePath_Old != "" && File.Exists(FilePath_Old) && FilePath_Old != filepath) File.Delete(FilePath_Old);

            }
            finally
            {
                // Crypttxt is disposed through an explicit IDisposable cast.
                if (c4 != null)
                    ((IDisposable)c4).Dispose();
            }


            // This message is reached only after the write and the size check have both succeeded.
            // The name shown comes from otherdata["성명"].
            MessageBox.Show("임시저장되었습니다. \r\n\r\n" + otherdata["성명"]);

            // With a single auto-set chain whose open index is not the last (index <
            // GetTotalForms() - 1), the next form opens and the patient and selections are kept.
            // For example, with three forms, index 0 or 1 moves on, while at index 2 the code
            // falls through to the reset below.
            if (autoset_currentdatalist.Count == 1 && _avc.GetOpenSequence() != _avc.GetTotalForms() - 1)
            {
                _avc.OpenNextForm();
                return;
            }


            // This is the reset path: it clears the form name, the tree selection and the viewer.
            // pat_id is then cleared, so a further temp-save click stops at the empty-pat_id
            // check.
            sign_name = "";
            treeView1.SelectedNode = null;
            _avc.ReInitializeViewer();

            pat_id = "";



            // The three patient grids lose their selection.
            dgv_out.ClearSelection();
            dgv_in.ClearSelection();
            dgv_emergency.ClearSelection();

            // The auto-set chain is emptied, so the next save no longer takes sign_name from it.
            autoset_currentdatalist.Clear();
            // The search and reset handlers are called directly, with a new Button as sender and
            // null event args. They run in this order: search, then SubFormClose("팝업뷰"), then
            // reset.
            btn_search_Click(new Button(), null);
            SubFormClose("팝업뷰");

            btn_reset_Click(new Button(), null);


        }

    }
}
