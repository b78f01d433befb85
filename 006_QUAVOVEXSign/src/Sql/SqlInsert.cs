// 중외 쓰기 (Oracle, DREAMER): 실제 스키마는 알 수 없어 테이블 이름은 옆 SqlLoad가 읽는 차트 테이블(EMR_M_CHARTMASTER, _IMG, EMR_M_CHARTKIND)을 따름.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using QUAVOVEX.Sign.Class;

namespace QUAVOVEX.Sign.Sql
{
    /// <summary>
    /// Builds Oracle SQL strings only and executes nothing. Each method returns statements in an
    /// array whose slots its summary describes.
    /// </summary>
    public class SqlInsert
    {
        /// <summary>
        /// Doubles single quotes so a value fits inside a '...' literal. Null passes through, and
        /// concatenating null adds nothing.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 서식목록 등록: [0] 서식그룹코드, [1] 그룹 편철, [2] 없는 서식 추가, [3] 서식목록 (CHARTCD, CHARTNAMEK)
        /// </summary>
        public string[] 서식_insert2(Dictionary<string, string> dic_서식)
        {
            string[] query = new string[4];
            // Both group queries take MAX over a filter that already fixes GROUPCD to 'JA'. They
            // yield 'JA' when such a row exists and NULL otherwise, which makes them existence
            // checks.
            query[0] = "SELECT MAX(GROUPCD) FROM DREAMER.EMR_M_CHARTGROUP WHERE GROUPCD = 'JA' AND USEFLAG = 'Y'";
            query[1] = "SELECT MAX(GROUPCD) FROM DREAMER.EMR_M_CHARTBIND WHERE GROUPCD = 'JA'";
            if (dic_서식.Count > 0)
            {
                // Builds an inline row source with one SELECT ... FROM DUAL per name, joined by
                // UNION ALL. Quotes are stripped rather than doubled, so a stored name differs
                // from its dictionary value when the value contains one.
                string names = string.Join(" UNION ALL ", dic_서식.Select(x => "SELECT '" + x.Value.Replace("'", "") + "' AS CHARTNAMEK FROM DUAL"));
                // New codes continue after the highest numeric JA code, with ROWNUM counting only
                // rows that pass the NOT EXISTS filter. For example, with JA007 the largest, two
                // new names get JA008 and JA009. Names already present under a JA code are
                // skipped.
                query[2] = @"INSERT INTO DREAMER.EMR_M_CHARTKIND (CHARTCD, CHARTNAMEK, GROUPCD, USEFLAG)
                             SELECT 'JA' || LPAD((SELECT NVL(MAX(TO_NUMBER(SUBSTR(CHARTCD,3))),0) FROM DREAMER.EMR_M_CHARTKIND WHERE REGEXP_LIKE(CHARTCD,'^JA[0-9]+$')) + ROWNUM, 3, '0'), t1.CHARTNAMEK, 'JA', 'Y'
                             FROM (" + names + @") t1
                             WHERE NOT EXISTS (SELECT 1 FROM DREAMER.EMR_M_CHARTKIND t2 WHERE t2.CHARTNAMEK = t1.CHARTNAMEK AND t2.CHARTCD LIKE 'JA%')";
            }
            else
                query[2] = "SELECT 1 FROM DUAL";
            // Only in-use JA codes are read back, including those inserted by query[2], so
            // query[2] has to run first.
            query[3] = "SELECT CHARTCD, CHARTNAMEK FROM DREAMER.EMR_M_CHARTKIND WHERE CHARTCD LIKE 'JA%' AND USEFLAG = 'Y'";
            return query;
        }

        /// <summary>
        /// The four wrappers differ only in the type code passed ('O' or 'I') and in the split flag
        /// (_NEW).
        /// </summary>
        public string[] PDO경우_데이터저장(DateTime tn, string sign_code, string patid, string date, int page_count, string[] file_set, Dictionary<string, string> rowdata)
        {
            return 데이터저장("O", date, false, tn, sign_code, patid, page_count, file_set, rowdata);
        }

        public string[] PDO경우_데이터저장_NEW(DateTime tn, string sign_code, string patid, string date, int page_count, string[] file_set, Dictionary<string, string> rowdata)
        {
            return 데이터저장("O", date, true, tn, sign_code, patid, page_count, file_set, rowdata);
        }

        public string[] PDI경우_데이터저장(DateTime tn, string sign_code, string patid, string date, int page_count, string[] file_set, Dictionary<string, string> rowdata)
        {
            return 데이터저장("I", date, false, tn, sign_code, patid, page_count, file_set, rowdata);
        }

        public string[] PDI경우_데이터저장_NEW(DateTime tn, string sign_code, string patid, string date, int page_count, string[] file_set, Dictionary<string, string> rowdata)
        {
            return 데이터저장("I", date, true, tn, sign_code, patid, page_count, file_set, rowdata);
        }

        /// <summary>
        /// 수술: 입원/외래 구분은 수술목록의 IPDOPD. PC 저장은 선택된 수술목록 줄의 수술일자를 진료일로 씀 (rowdata["date"]는 확정일자)
        /// </summary>
        public string[] 수술경우_데이터저장(DateTime tn, string sign_code, string patid, string date, int page_count, string[] file_set, Dictionary<string, string> rowdata, DataGridView dgv = null)
        {
            // Only when a grid with a current cell and a 수술일자 column is passed does the selected
            // row's surgery date replace date. The _NEW variant takes no grid and keeps the passed
            // date.
            if (dgv != null && dgv.CurrentCell != null && dgv.Columns.Contains("수술일자"))
                date = dgv.CurrentCell.OwningRow.Cells["수술일자"].Value.ToString();
            // The type comes from the row's IPDOPD and defaults to 'O' when the list lacks that
            // column.
            return 데이터저장(rowdata.ContainsKey("IPDOPD") ? rowdata["IPDOPD"] : "O", date, false, tn, sign_code, patid, page_count, file_set, rowdata);
        }

        public string[] 수술경우_데이터저장_NEW(DateTime tn, string sign_code, string patid, string date, int page_count, string[] file_set, Dictionary<string, string> rowdata)
        {
            return 데이터저장(rowdata.ContainsKey("IPDOPD") ? rowdata["IPDOPD"] : "O", date, true, tn, sign_code, patid, page_count, file_set, rowdata);
        }

        /// <summary>
        /// 차트 저장: [0] 차트마스터와 페이지 이미지 INSERT, [1] 저장된 페이지 (CHARTSEQ, IMGNO, CHARTDATA).
        /// 분리(_NEW, cst30)면 병합서식을 signcodes.xml의 단일서식마다 차트 하나로 나누고, 단일서식마다 IMGNO가 0부터 다시 시작함.
        /// 페이지 파일 = file_set[1] + 환자번호_저장일시_서식코드_페이지.jpg
        /// </summary>
        private string[] 데이터저장(string ipdopd, string date, bool 분리, DateTime tn, string sign_code, string patid, int page_count, string[] file_set, Dictionary<string, string> rowdata)
        {
            string chartcd, chartnm;
            // A code such as JA012 becomes 0012 and parses, so it is taken as a code and its name
            // is looked up. Text that is non-numeric after the replacement is taken as a name and
            // mapped back to its code. An unmatched lookup leaves null.
            if (int.TryParse(sign_code.Replace("JA", "0"), out int n))
            {
                chartcd = sign_code;
                chartnm = MainViewer.dic_서식.FirstOrDefault(x => x.Key == sign_code).Value;
            }
            else
            {
                chartcd = MainViewer.dic_서식.FirstOrDefault(x => x.Value == sign_code).Key;
                chartnm = sign_code;
            }
            rowdata["sign_code"] = chartcd;
            rowdata["sign_name"] = chartnm;

            // (서식코드, 페이지수): 병합서식이면 단일서식마다, 아니면 서식 하나
            List<KeyValuePair<string, int>> 서식들 = new List<KeyValuePair<string, int>>();
            // Without splitting, the loop runs over an empty list. With splitting, each
            // single-form code becomes one entry with its own page count taken from the form name.
            foreach (string code in 분리 ? SignCodeService.GetSignListBySignCode(chartcd) : new List<string>())
            {
                string formcode, formnm;
                Common.GetFormCodeAndName(code, null, out formcode, out formnm);
                서식들.Add(new KeyValuePair<string, int>(formcode, Common.GetPageCountByFormName(formnm)));
            }
            // Falls back to one entry for the whole chart when not splitting or when the code
            // lists no single forms. page_count is used only in this case.
            if (서식들.Count == 0)
                서식들.Add(new KeyValuePair<string, int>(chartcd, page_count));

            // For type 'O', a non-empty ACCOUNTDATE from the row wins. Otherwise the passed date
            // is used.
            string accountdate = ipdopd == "O" && rowdata.ContainsKey("ACCOUNTDATE") && rowdata["ACCOUNTDATE"] != "" ? rowdata["ACCOUNTDATE"] : date;
            string drcode = rowdata.ContainsKey("DR_CODE") ? rowdata["DR_CODE"] : "";
            string writeymd = tn.ToString("yyyy-MM-dd"), writetime = tn.ToString("HH:mm:ss");
            // file_set[0] gets the base name without folder or page suffix, using the first
            // entry's code. For a split chart, that is the first single form's code.
            file_set[0] = patid + "_" + tn.ToString("yyyyMMddHHmmss") + "_" + 서식들[0].Key;

            string[] query = new string[2];
            // Everything is one anonymous PL/SQL block, so all charts and pages go as a single
            // statement. vSeq is reassigned for each chart, and that chart's images reuse it.
            query[0] = "DECLARE vSeq NUMBER; BEGIN ";
            foreach (var 서식 in 서식들)
            {
                string name = file_set[1] + patid + "_" + tn.ToString("yyyyMMddHHmmss") + "_" + 서식.Key;
                // Each chart takes MAX(CHARTSEQ)+1 at that point in the block. The second chart of
                // a split therefore sees the first chart's row and gets the next number.
                query[0] += @"
                    SELECT NVL(MAX(CHARTSEQ),0) + 1 INTO vSeq FROM DREAMER.EMR_M_CHARTMASTER;
                    INSERT INTO DREAMER.EMR_M_CHARTMASTER (CHARTSEQ, PTNO, IPDOPD, ACCOUNTDATE, DEPTCODE, DRCODE, CHARTCD, WRITEID, WRITEYMD, WRITETIME, DELFLAG)
                    VALUES (vSeq, '" + EscapeSql(patid) + "', '" + EscapeSql(ipdopd) + "', '" + EscapeSql(accountdate) + "', '" + EscapeSql(rowdata["dept"]) + "', '" + EscapeSql(drcode) + "', '"
                    + EscapeSql(서식.Key) + "', '" + EscapeSql(rowdata["writer_id"]) + "', '" + writeymd + "', '" + writetime + "', '0');";
                for (int i = 0; i < 서식.Value; i++)
                {
                    // Page files are named name_NN.jpg with a two-digit page number starting at 0,
                    // for example _03.jpg for the fourth page. IMGNO restarts at 0 for each chart.
                    query[0] += @"
                    INSERT INTO DREAMER.EMR_M_CHARTMASTER_IMG (CHARTSEQ, IMGNO, CHARTDATA, WRITEID, WRITEDATE, WRITETIME, DELFLAG)
                    VALUES (vSeq, " + i + ", '" + EscapeSql(name + "_" + i.ToString().PadLeft(2, '0') + ".jpg") + "', '" + EscapeSql(rowdata["writer_id"]) + "', '" + writeymd + "', '" + writetime + "', '0');";
                }
            }
            query[0] += " END;";
            // Saved pages are found again by patient, writer and the exact write date and second
            // just inserted. Rows saved in that same second for that patient and writer come back
            // together, ordered by chart and page.
            query[1] = @"SELECT to_char(i.CHARTSEQ) AS CHARTSEQ, to_char(i.IMGNO) AS IMGNO, i.CHARTDATA
                         FROM DREAMER.EMR_M_CHARTMASTER_IMG i
                         INNER JOIN DREAMER.EMR_M_CHARTMASTER m ON m.CHARTSEQ = i.CHARTSEQ
                         WHERE m.PTNO = '" + EscapeSql(patid) + "' AND m.WRITEID = '" + EscapeSql(rowdata["writer_id"]) + "' AND m.WRITEYMD = '" + writeymd + "' AND m.WRITETIME = '" + writetime + @"' AND i.DELFLAG = '0'
                         ORDER BY i.CHARTSEQ, i.IMGNO";
            return query;
        }

        /// <summary>
        /// 병합 차트 분리: ds.Tables[0]은 SqlLoad.SelectChartInfoByChartSeq 결과 (병합 차트 하나, IMGNO 순).
        /// signcodes.xml의 단일서식마다 차트마스터를 새로 만들어 그 페이지 수만큼 이미지를 옮기고(IMGNO 0부터), 병합 차트는 지움(DELFLAG = '1')
        /// </summary>
        public string[] UpdateMergedFormDataIntoSeparateData(DataSet ds)
        {
            DataTable dt = ds.Tables[0];
            // An empty table, or a code with no single forms, yields an empty array, meaning there
            // is nothing to run.
            List<string> codes = dt.Rows.Count == 0 ? new List<string>() : SignCodeService.GetSignListBySignCode(dt.Rows[0]["CHARTCD"].ToString());
            if (codes.Count == 0)
                return new string[0];
            // The first row's CHARTSEQ identifies the merged chart. All rows are taken to belong
            // to that chart.
            string chartseq = EscapeSql(dt.Rows[0]["CHARTSEQ"].ToString());
            string query = "DECLARE vSeq NUMBER; BEGIN ";
            int page = 0;
            foreach (string code in codes)
            {
                string formcode, formnm;
                Common.GetFormCodeAndName(code, null, out formcode, out formnm);
                // Each new chart copies patient, type, dates, department, doctor and writer from
                // the merged chart; only the form code changes.
                query += @"
                    SELECT NVL(MAX(CHARTSEQ),0) + 1 INTO vSeq FROM DREAMER.EMR_M_CHARTMASTER;
                    INSERT INTO DREAMER.EMR_M_CHARTMASTER (CHARTSEQ, PTNO, IPDOPD, ACCOUNTDATE, DEPTCODE, DRCODE, CHARTCD, WRITEID, WRITEYMD, WRITETIME, DELFLAG)
                    SELECT vSeq, PTNO, IPDOPD, ACCOUNTDATE, DEPTCODE, DRCODE, '" + EscapeSql(formcode) + "', WRITEID, WRITEYMD, WRITETIME, '0' FROM DREAMER.EMR_M_CHARTMASTER WHERE CHARTSEQ = '" + chartseq + "';";
                // page walks the merged chart's rows across all forms, while i restarts for each
                // form. For example, forms of 2 and 3 pages over IMGNO 0 to 4 move 0 and 1 to the
                // first chart as 0 and 1, and 2, 3 and 4 to the second chart as 0, 1 and 2. The
                // loop stops early when rows run out.
                for (int i = 0, count = Common.GetPageCountByFormName(formnm); i < count && page < dt.Rows.Count; i++, page++)
                {
                    query += @"
                    UPDATE DREAMER.EMR_M_CHARTMASTER_IMG SET CHARTSEQ = vSeq, IMGNO = " + i + " WHERE CHARTSEQ = '" + chartseq + "' AND IMGNO = " + Convert.ToInt32(dt.Rows[page]["IMGNO"]) + ";";
                }
            }
            // Last, the merged chart is flagged deleted. Any page rows beyond the forms' total
            // page count keep its CHARTSEQ.
            query += @"
                    UPDATE DREAMER.EMR_M_CHARTMASTER SET DELFLAG = '1' WHERE CHARTSEQ = '" + chartseq + "'; END;";
            return new string[] { query };
        }
    }
}
