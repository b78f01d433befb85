// 아미스 (MSSQL): 실제 스키마는 알 수 없어 테이블/뷰 이름은 옆 벤더 클래스(Sql_sim의 V_SIGN_* 뷰, Sql_lanlera의 파일명 기록 테이블)를 따름.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace QUAVOVEX.Sign.Sql
{
    /// <summary>
    /// Builds MSSQL query strings for the V_SIGN_* views and the TB_SIGN_FORM table and executes
    /// nothing itself.
    /// </summary>
    public class Sql_amis
    {
        /// <summary>
        /// Doubles single quotes for use inside '...' literals; null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public string Idsearch(string id)
        {
            // Columns are aliased to the names the login step reads. retire is 0 when FLAG is 'Y'
            // and 1 otherwise, and the ID match ignores case on both sides.
            return "SELECT ID as idnumber, NAME as name, '' as officecode, DEPTCODE as deptcode, '' as wardcode, '' as drcode, case when FLAG = 'Y' then 0 else 1 end as retire FROM amis.dbo.V_SIGN_IDSEARCH where upper(ID) = upper('" + EscapeSql(id) + "')";
        }

        public string Login(string id, string pw)
        {
            // Same shape as Idsearch, plus a PW comparison that applies no case folding in the
            // query.
            return "SELECT ID as idnumber, NAME as name, '' as officecode, DEPTCODE as deptcode, '' as wardcode, '' as drcode, case when FLAG = 'Y' then 0 else 1 end as retire FROM amis.dbo.V_SIGN_LOGIN where upper(ID) = upper('" + EscapeSql(id) + "') and PW = '" + EscapeSql(pw) + "'";
        }

        public string 접수진료과목종류()
        {
            // Each code list comes back with its columns named 코드 and 명, so all three lists share
            // one shape.
            return "select DEPTCODE as 코드, DEPTNAME as 명 FROM amis.dbo.V_SIGN_DEPT ";
        }

        public string 병동종류()
        {
            return "select WARDCODE as 코드, WARDNAME as 명 FROM amis.dbo.V_SIGN_WARD ";
        }

        public string 의사목록()
        {
            return "select DRCODE as 코드, DRNAME as 명 FROM amis.dbo.V_SIGN_DR ";
        }

        public string 외래리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string wardcode = "")
        {
            // An empty ward is passed, so outpatient rows are never filtered by ward.
            string 조건 = 조건식(cb_out_clinic_name, txt_out_patid, txt_out_name, txt_out_age, "");
            // Dates are normalized to yyyyMMdd by stripping dashes. An empty end means today and
            // an empty start means the end date, so with both empty only today's visits are
            // listed.
            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyyMMdd") : datepicker.Replace("-", "");
            from_datepicker = from_datepicker == "" ? datepicker : from_datepicker.Replace("-", "");

            // Each row starts with a 'false' Sel value, and ptsearch adds the patient detail
            // columns before FROM.
            return @"select 'false' AS Sel, PT_NO as 환자번호, PT_NAME as 성명, PT_BIRTH as 생년월일, DEPTCODE as 진료과, PT_SEX as 성별, PT_AGE as 나이, DRNAME as 의사, ORDERDATE as 진료일, BI as 보험구분, DXNAME as 진단명
                        " + ptsearch("O") + @"
                        FROM amis.dbo.V_SIGN_PDO
                        where REPLACE(ORDERDATE,'-','') BETWEEN '" + EscapeSql(from_datepicker) + "' AND '" + EscapeSql(datepicker) + "' " + 조건 + " order by 진료일 desc, 환자번호 asc";
        }

        public string 입원리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string wardcode = "")
        {
            string 조건 = 조건식(cb_out_clinic_name, txt_out_patid, txt_out_name, txt_out_age, wardcode);
            // With a date, admissions in the range are listed. Without one, the list shows
            // patients admitted on or before today whose discharge date is today or later. A null
            // or empty discharge date becomes 29991231 and so counts as still admitted.
            if (datepicker != "")
            {
                from_datepicker = from_datepicker == "" ? datepicker : from_datepicker;
                datepicker = " AND REPLACE(ADMISSIONDATE,'-','') BETWEEN '" + EscapeSql(from_datepicker.Replace("-", "")) + "' AND '" + EscapeSql(datepicker.Replace("-", "")) + "' ";
            }
            else
                datepicker = " AND (REPLACE(ADMISSIONDATE,'-','') <= '" + DateTime.Now.ToString("yyyyMMdd") + "' and REPLACE(ISNULL(NULLIF(DISCHARGEDATE,''),'29991231'),'-','') >= '" + DateTime.Now.ToString("yyyyMMdd") + "') ";

            return @"select 'false' AS Sel, WARDCODE as 병동, ROOMCODE as 호실, PT_NO as 환자번호, PT_NAME as 성명, PT_BIRTH as 생년월일, DEPTCODE as 재원과, PT_SEX as 성별, PT_AGE as 나이, DRNAME as 의사, ADMISSIONDATE as 입원일, BI as 보험구분, DXNAME as 진단명
                        " + ptsearch("I") + @"
                        FROM amis.dbo.V_SIGN_PDI where 1=1 " + datepicker + 조건 + " order by 입원일 desc, 환자번호 asc";
        }

        public string 수술리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string wardcode = "")
        {
            string 조건 = 조건식(cb_out_clinic_name, txt_out_patid, txt_out_name, txt_out_age, wardcode);
            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyyMMdd") : datepicker.Replace("-", "");
            from_datepicker = from_datepicker == "" ? datepicker : from_datepicker.Replace("-", "");

            // Only non-cancelled surgeries dated in the range are listed. IPDOPD is selected so
            // the save step can read the type from the row.
            return @"select 'false' as Sel, WARDCODE as 병동, ROOMCODE as 호실, PT_NO as 환자번호, PT_NAME as 성명, PT_BIRTH as 생년월일, OPDATE as 수술일자, CONFIRMDATE as 확정일자, DEPTCODE as 수술과, PT_SEX as 성별, PT_AGE as 나이, DRNAME as 의사, BI as 보험구분, DXNAME as 진단명, OPNAME as 수술명, IPDOPD as IPDOPD
                        " + ptsearch("E") + @"
                        FROM amis.dbo.V_SIGN_OPS
                        WHERE CANCEL_YN = 'N' and REPLACE(OPDATE,'-','') BETWEEN '" + EscapeSql(from_datepicker) + "' AND '" + EscapeSql(datepicker) + "' " + 조건 + " order by 수술일자 desc, 환자번호 asc";
        }

        // 목록 공통 조건 (빈 값은 조건 없음)
        private string 조건식(string dept, string patid, string name, string age, string ward)
        {
            // Each non-empty filter adds one AND clause. Department and ward match exactly, while
            // patient number, name and age match anywhere as substrings. With all filters empty
            // the result is an empty string.
            return (dept == "" ? "" : " AND DEPTCODE = '" + EscapeSql(dept) + "' ")
                + (patid == "" ? "" : " AND PT_NO LIKE '%" + EscapeSql(patid) + "%' ")
                + (name == "" ? "" : " AND PT_NAME LIKE '%" + EscapeSql(name) + "%' ")
                + (age == "" ? "" : " AND PT_AGE LIKE '%" + EscapeSql(age) + "%' ")
                + (ward == "" ? "" : " AND WARDCODE = '" + EscapeSql(ward) + "' ");
        }

        private string ptsearch(string type)
        {
            // The string starts with a comma so it follows the last selected column. Type 'O'
            // blanks ward and room. Any type other than 'E' adds an empty 수술명 column, since only
            // the surgery list selects OPNAME itself.
            return @",
                              PT_JUMIN_NO AS JUMIN_NO,
                              PT_BIRTH AS PT_BIRTHDAY,
                              PT_ADDRESS AS PT_ADDRESS,
                              PT_PHONE AS PT_PHONE,
                              PT_HOME_PHONE AS PT_HOME_PHONE,
                              PT_EMAIL AS PT_EMAIL,
                              DEPTCODE AS DEPT,
                              " + (type == "O" ? "'' AS WARD, '' AS ROOM," : "WARDCODE AS WARD, ROOMCODE AS ROOM,")
                + (type == "E" ? " DRNAME AS DR_NAME" : " '' AS 수술명, DRNAME AS DR_NAME");
        }

        /// <summary>
        /// 저장: 페이지마다 파일명 한 줄. 파일명 = 환자번호_성명_구분_과_진료일_서식코드_작성자_저장일시 (Service.selMiddleList4가 '_'로 나눠 읽음)
        /// </summary>
        public string[] 데이터저장(DateTime tn, string sign_code, string patid, string date, int page_count, string[] file_set, Dictionary<string, string> rowdata)
        {
            string[] query = new string[page_count];
            // tp_out maps to 외래 and tp_in to 입원; any other type becomes 수술.
            string kindtype = rowdata["타입"] == "tp_out" ? "외래" : rowdata["타입"] == "tp_in" ? "입원" : "수술";
            string form_cd, form_nm;
            // Here a code must be purely numeric to count as a code. Any other text is treated as
            // a form name and mapped back to its code, which is null when the name is unknown.
            if (int.TryParse(sign_code, out int n))
            {
                form_cd = sign_code;
                form_nm = MainViewer.dic_서식.FirstOrDefault(x => x.Key == sign_code).Value;
            }
            else
            {
                form_cd = MainViewer.dic_서식.FirstOrDefault(x => x.Value == sign_code).Key;
                form_nm = sign_code;
            }
            rowdata["sign_code"] = form_cd;
            rowdata["sign_name"] = form_nm;

            // The base file name has eight '_'-separated parts: patient, name, type word,
            // department, clinic date without dashes, form code, writer and save time to the
            // second. A part containing '_' shifts the fields for anything that splits the name on
            // '_'.
            file_set[0] = rowdata["patid"] + "_" + rowdata["성명"] + "_" + kindtype + "_" + rowdata["dept"] + "_" + rowdata["date"].Replace("-", "") + "_" + form_cd + "_" + rowdata["writer_id"] + "_" + tn.ToString("yyyyMMddHHmmss");

            // One INSERT per page, with file name base_NN.jpg and PAGE_NO i. A page_count of 0
            // yields an empty array.
            for (int i = 0; i < page_count; i++)
            {
                query[i] = "INSERT INTO amis.dbo.TB_SIGN_FORM (PT_NO, FILE_NM, PAGE_NO, FORM_CD, FORM_NM, IO_GB, CLINIC_YMD, DEPT_CD, WRITE_ID, WRITE_YMD, WRITE_TIME, DEL_YN) VALUES ('"
                    + EscapeSql(patid) + "','"
                    + EscapeSql(file_set[0]) + "_" + i.ToString().PadLeft(2, '0') + ".jpg'," + i + ",'"
                    + EscapeSql(form_cd) + "','"
                    + EscapeSql(form_nm) + "','"
                    + (rowdata.ContainsKey("IPDOPD") ? EscapeSql(rowdata["IPDOPD"]) : "") + "','"
                    + EscapeSql(rowdata["date"]) + "','"
                    + EscapeSql(rowdata["dept"]) + "','"
                    + EscapeSql(rowdata["writer_id"]) + "','"
                    + tn.ToString("yyyy-MM-dd") + "','"
                    + tn.ToString("HH:mm:ss") + "','N')";
            }
            return query;
        }

        /// <summary>
        /// 서식 한 건에 한 줄 (첫 페이지). 열 9(경로)가 파일명이고, Service가 그 파일명으로 환자명·구분·진료일·과·서식명·경로를 채움
        /// </summary>
        public string 사인리스트2(string dtp_from_date, string dtp_to_date, string cb_dept = "", string txt_patid = "", string name = "")
        {
            // Filters are turned into ready-made AND clauses. An empty date means today, and
            // dashes are stripped so both date forms compare alike.
            txt_patid = txt_patid == "" ? "" : " AND PT_NO like '%" + EscapeSql(txt_patid) + "%' ";
            cb_dept = cb_dept == "" ? "" : " AND DEPT_CD = '" + EscapeSql(cb_dept) + "' ";
            dtp_from_date = dtp_from_date == "" ? DateTime.Now.ToString("yyyyMMdd") : dtp_from_date.Replace("-", "");
            dtp_to_date = dtp_to_date == "" ? DateTime.Now.ToString("yyyyMMdd") : dtp_to_date.Replace("-", "");

            // PAGE_NO = 0 keeps one row per saved form. 환자명 and 서식지순번 are left empty, and date and
            // time are joined with a space. That "yyyy-MM-dd HH:mm:ss" text sorts in time order.
            return @"select 'false' as Sel, PT_NO as 환자번호, '' as 환자명, IO_GB as ""입원/외래"", CLINIC_YMD as ""입원/진료일"", DEPT_CD as 진료과, FORM_NM as 서식명, WRITE_ID as 작성자, WRITE_YMD + ' ' + WRITE_TIME as 작성일시, FILE_NM as 경로, '' as 서식지순번
                        from amis.dbo.TB_SIGN_FORM
                        where DEL_YN = 'N' and PAGE_NO = 0 and REPLACE(WRITE_YMD,'-','') BETWEEN '" + EscapeSql(dtp_from_date) + "' AND '" + EscapeSql(dtp_to_date) + "' " + txt_patid + cb_dept + " order by 작성일시 DESC";
        }

        /// <summary>
        /// 기록 수정: ds.Tables[1]의 페이지 줄마다 이전 경로(열 2)의 파일명을 새 경로(열 3)의 파일명으로 바꿈
        /// </summary>
        public string[] 기록수정(DataSet ds)
        {
            List<string> query = new List<string>();
            foreach (DataRow dr in ds.Tables[1].Rows)
            {
                // Column 2 holds the old path and column 3 the new one. Rows with no new path are
                // skipped.
                if (dr[3].ToString() == "")
                    continue;
                // Only file names, not folders, are compared and written, and only non-deleted
                // rows with the old name are renamed, one page at a time.
                query.Add("UPDATE amis.dbo.TB_SIGN_FORM SET FILE_NM = '" + EscapeSql(System.IO.Path.GetFileName(dr[3].ToString())) + "' WHERE DEL_YN = 'N' and FILE_NM = '" + EscapeSql(System.IO.Path.GetFileName(dr[2].ToString())) + "'");
            }
            return query.ToArray();
        }

        /// <summary>
        /// VAS/ODI 설문 답 (col01~col15) 저장
        /// </summary>
        public string c43vasodi(Dictionary<string, string> vasodidata)
        {
            string cols = "", vals = "";
            // Builds the column list and the value list together for col01 to col15. A missing key
            // throws KeyNotFoundException, and WRTDT is set by the server with GETDATE().
            for (int i = 1; i <= 15; i++)
            {
                cols += ", COL" + i.ToString().PadLeft(2, '0');
                vals += ", '" + EscapeSql(vasodidata["col" + i.ToString().PadLeft(2, '0')]) + "'";
            }
            return "INSERT INTO amis.dbo.TB_VAS_ODI (PT_NO, WRTUSRID, WRTDT" + cols + ") VALUES ('" + EscapeSql(vasodidata["patid"]) + "', '" + EscapeSql(vasodidata["wrtusrid"]) + "', GETDATE()" + vals + ")";
        }
    }
}
