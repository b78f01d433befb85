/*
 * Builds SQL text for employee, department, ward and doctor lookups, for outpatient, inpatient and
 * surgery patient lists, and for saving, listing and soft-deleting saved form records. None of the
 * public methods runs a query: each returns text, or for Login a name plus arguments, for a caller
 * to execute. Caller values go into quoted literals through EscapeSql. Each optional filter
 * becomes an " AND ..." fragment, or an empty string when its input is "". The three patient-list
 * builders share ptsearch for a common block of extra columns. Rows written by 데이터저장 are the ones
 * read by the 사인리스트 methods and flagged by 사인리스트_삭제.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace QUAVOVEX.Sign.Sql
{
    /// <summary>
    /// Holds no state, so any instance gives the same text for the same inputs; only 데이터저장 and the
    /// ReportDTO overload of 사인리스트 change objects passed in.
    /// </summary>
    class Sql_lanlera
    {
        /// <summary>
        /// Doubles each single quote so the value stays inside the surrounding '...' literal, for
        /// example O'Neil becomes O''Neil. A null input returns null, and C# string concatenation
        /// then adds nothing, so the literal ends up as ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// The retire column is 0 when RETIRE_YMD is the empty string and 1 for any other value.
        /// </summary>
        public string Idsearch(string id)
        {
            return "SELECT EMPL_NM  as name, ''as officecode, DEPT_CD  as deptcode , LOCATION_CD  as wardcode , EMPL_NO  as drcode,  iif(RETIRE_YMD = '', 0, 1)  as retire  FROM JIT_S1_EMPL_VIEW where EMPL_NO = '" + EscapeSql(id) + "'";
        }



        /// <summary>
        /// Returns an array, not SQL: element 0 is a name and elements 1 and 2 are the id and
        /// password unchanged. The caller must know how to run that form.
        /// </summary>
        public string[] Login(string id, string pw)
        {
            return new string[] { "JIT_S1_LOGIN_R$001", id, pw };
        }

        public string 접수진료과목종류()
        {
            return "select DEPT_CD  as 코드, DEPT_NM  as 명 FROM JIT_S1_DEPT_VIEW ";
        }
        public string 병동종류()
        {
            return "select WARD_CD  as 코드, WARD_NM  as 명 FROM JIT_S1_WARD_VIEW ";
        }
        /// <summary>
        /// Only doctors whose RETIRE_YMD is the empty string are listed.
        /// </summary>
        public string 의사목록()
        {
            string sql = "select DOCT_EMPL_NO as 코드, DOCT_EMPL_NM as 명 FROM JIT_S1_DOCT_VIEW " +
                " where RETIRE_YMD = '' ";
            return sql;
        }
        /// <summary>
        /// Every filter argument that equals "" adds nothing, so a call with only dates lists every
        /// outpatient row in the range. The date range is built from yyyyMMdd strings, with dashes
        /// removed from the inputs.
        /// </summary>
        public string 외래리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "")
        {

            cb_out_clinic_name = cb_out_clinic_name == "" ? "" : " AND DEPT_CD  = '" + EscapeSql(cb_out_clinic_name) + "' ";
            txt_out_patid = txt_out_patid == "" ? "" : " AND PTNT_NO  LIKE '%" + EscapeSql(txt_out_patid) + "%' ";
            txt_out_name = txt_out_name == "" ? "" : " AND PTNT_NM  LIKE '%" + EscapeSql(txt_out_name) + "%' ";
            txt_out_age = txt_out_age == "" ? "" : " AND AGE  LIKE '%" + EscapeSql(txt_out_age) + "%' ";
            // An empty end date falls back to today, and an empty start date then copies the end
            // date. With both empty the range is today to today.
            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyyMMdd") : datepicker.Replace("-", "");
            from_datepicker = from_datepicker == "" ? datepicker : from_datepicker.Replace("-", "");
            // The fragment leaves the second literal open, ending in "AND 'date". The query below
            // closes it with the "' " that follows datepicker, so the two pieces must be changed
            // together.
            datepicker = " BETWEEN '" + EscapeSql(from_datepicker) + "' AND '" + EscapeSql(datepicker);

            string ptsearch_col;
            string ptsearch_join;
            // Only ptsearch_col is used here; the join output and the last two arguments have no
            // effect on the text.
            ptsearch(out ptsearch_col, out ptsearch_join, "O", cb_out_clinic_name, datepicker);

            // The select is placed between two EXEC calls of UP_OPEN_KEY in one batch, so a caller
            // running this text runs all three statements together.
            return @"EXEC [dbo].[UP_OPEN_KEY]
                    select 'false' AS Sel,CAST(RECEPT_NO AS VARCHAR) as 접수번호 , CAST(PTNT_NO AS VARCHAR)   as 환자번호,PTNT_NM  as 성명,format(cast(BIRTH_YMD as date),'yyMMdd')  as 생년월일 ,DEPT_CD  as 진료과 , SEX  as 성별, AGE  as 나이, DOCT_NM  as 의사, format(cast(CLINIC_YMD as date),'yyyy-MM-dd')  as 진료일,PTNT_GB  as  보험구분, DIAG_NM  as 진단명
                        "+ ptsearch_col +@"
                        FROM JIT_S1_OPD_VIEW 
                        where  CLINIC_YMD  " + datepicker + "' " + cb_out_clinic_name + txt_out_patid + txt_out_name+ txt_out_age+
                        " order by 진료일 desc, 환자번호 asc EXEC [dbo].[UP_OPEN_KEY]";


            
        }

        /// <summary>
        /// Unlike the outpatient and surgery lists, an empty end date does not default to today. It
        /// switches to a filter on dchg_gb = '입원' and ignores the start date entirely.
        /// </summary>
        public string 입원리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "")
        {
            cb_out_clinic_name = cb_out_clinic_name == "" ? "" : " AND DEPT_CD  = '" + EscapeSql(cb_out_clinic_name) + "' ";
            txt_out_patid = txt_out_patid == "" ? "" : " AND PTNT_NO  LIKE '%" + EscapeSql(txt_out_patid) + "%' ";
            txt_out_name = txt_out_name == "" ? "" : " AND PTNT_NM  LIKE '%" + EscapeSql(txt_out_name) + "%' ";
            txt_out_age = txt_out_age == "" ? "" : " AND AGE  LIKE '%" + EscapeSql(txt_out_age) + "%' ";
            // With an end date given, an empty start date copies it. Dashes are stripped from both
            // sides, including ADM_YMD through REPLACE, so "yyyy-MM-dd" input matches either
            // stored form.
            if (datepicker != "")
            {
                from_datepicker = from_datepicker == "" ? datepicker : from_datepicker;
                datepicker = " AND REPLACE(ADM_YMD,'-','') BETWEEN '" + EscapeSql(from_datepicker.Replace("-", "")) + "' AND '" + EscapeSql(datepicker.Replace("-","")) + "' ";
            } 
            else
                datepicker = " AND dchg_gb = '입원'";

            string ptsearch_col;
            string ptsearch_join;
            ptsearch(out ptsearch_col, out ptsearch_join, "I", cb_out_clinic_name, datepicker);

            string sql = @"EXEC [dbo].[UP_OPEN_KEY]
                        select 'false' AS Sel, CAST(RECEPT_NO AS VARCHAR) as 접수번호 , WARD_CD  as 병동,ROOM_CD  as 호실,CAST(PTNT_NO AS VARCHAR)  as 환자번호, PTNT_NM  as 성명, format(cast(BIRTH_YMD as date),'yyMMdd')  as 생년월일,DEPT_CD  as 재원과,SEX  as 성별,AGE  as 나이, DOCT_NM as 의사, format(cast(ADM_YMD as date),'yyyy-MM-dd') as 입원일,PTNT_GB  as 보험구분,DIAG_NM  as 진단명
                        "+ ptsearch_col + @"
                        FROM JIT_S1_ADM_VIEW  where 1=1 " + datepicker +
                        cb_out_clinic_name + txt_out_patid + txt_out_name+ txt_out_age+
                        " order by 입원일 desc , 환자번호 asc EXEC [dbo].[UP_OPEN_KEY]";

            return sql;
        }

        /// <summary>
        /// Same date defaulting and open-quote BETWEEN fragment as 외래리스트, applied to OP_YMD. Only
        /// rows with CANCEL_YN = 'N' are kept.
        /// </summary>
        public string 수술리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "")
        {
            cb_out_clinic_name = cb_out_clinic_name == "" ? "" : " AND DEPT_CD  = '" + EscapeSql(cb_out_clinic_name) + "' ";
            txt_out_patid = txt_out_patid == "" ? "" : " AND PTNT_NO  LIKE '%" + EscapeSql(txt_out_patid) + "%' ";
            txt_out_name = txt_out_name == "" ? "" : " AND PTNT_NM  LIKE '%" + EscapeSql(txt_out_name) + "%' ";
            txt_out_age = txt_out_age == "" ? "" : " AND AGE  LIKE '%" + EscapeSql(txt_out_age) + "%' ";
            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyyMMdd") : datepicker.Replace("-", "");
            from_datepicker = from_datepicker == "" ? datepicker : from_datepicker.Replace("-", "");
            datepicker = " BETWEEN '" + EscapeSql(from_datepicker) + "' AND '" + EscapeSql(datepicker);

            string ptsearch_col;
            string ptsearch_join;
            ptsearch(out ptsearch_col, out ptsearch_join, "E", cb_out_clinic_name, datepicker);

            return @"EXEC [dbo].[UP_OPEN_KEY]
                        select 'false' as Sel,CAST(RECEPT_NO AS VARCHAR) as 접수번호 ,WARD_CD  as 병동,ROOM_CD  as 호실,CAST(PTNT_NO AS VARCHAR)  as 환자번호, PTNT_NM  as 성명,format(cast(BIRTH_YMD as date),'yyMMdd')   as 생년월일 ,'' as 예약일자,  format(cast(OP_YMD as date),'yyyy-MM-dd') as 수술일자, '' as 확정일자,DEPT_CD  as 수술과,SEX  as 성별, AGE  as 나이, DOCT_NM  as 의사, PTNT_GB  as 보험구분, DIAG_NM as 진단명, OP_NM  as 수술명 , IO_GB  as IPDOPD
                        "+ ptsearch_col + @"
                        FROM JIT_S1_OP_VIEW 
                        WHERE CANCEL_YN  = 'N' 
                        and OP_YMD  " + datepicker + "' " + cb_out_clinic_name + txt_out_patid + txt_out_name + txt_out_age+
                        " order by 수술일자 desc, 환자번호 asc EXEC [dbo].[UP_OPEN_KEY]";

        }


        /// <summary>
        /// Requires rowdata to contain the keys 타입, 접수번호, patid, 성명, dept, writer_id, date, 요일, 과명,
        /// 의사 and writer; a missing key throws from the Dictionary indexer. file_set needs at least
        /// three elements, because element 0 is overwritten and element 2 is read.
        /// </summary>
        public string[] 데이터저장(DateTime tn, string sign_code, string patid, string date, int page_count, string[] file_set, Dictionary<string,string>rowdata)
        {
            string[] retValue = new string[1];
            // "tp_out" maps to 외래 and "tp_in" to 입원. Any other value, including an unexpected one,
            // maps to 수술.
            string kindtype = rowdata["타입"] == "tp_out" ? "외래" : rowdata["타입"] == "tp_in" ? "입원" : "수술";
            
            string form_cd = "";
            string form_nm = "";

            // A sign_code that parses as an int is taken as the form code, and its name is looked
            // up by key. Otherwise it is taken as the form name, and the code is found by
            // searching values.
            var res  = int.TryParse(sign_code, out int result);
            if(res)
            {
                form_cd = sign_code;
                // FirstOrDefault on a dictionary returns a default pair when nothing matches, so
                // an unknown code or name leaves the other field null. Concatenation then writes
                // it as empty text.
                form_nm = MainViewer.dic_서식.FirstOrDefault(x => x.Key == sign_code).Value;
            }
            else
            {
                form_cd = MainViewer.dic_서식.FirstOrDefault(x => x.Value == sign_code).Key;
                form_nm = sign_code;
            }

            // These writes change the caller's dictionary, so after the call rowdata also carries
            // the resolved sign_code and sign_name.
            rowdata["sign_code"] = form_cd;
            rowdata["sign_name"] = form_nm;

            // The file name is built from receipt, patient id, name, kind, dept, form code and
            // writer id, joined by underscores, then tn as yyyyMMddHHmmss. In both branches the
            // form code is placed there; only the way it is found differs.
            if (res)
                file_set[0] = rowdata["접수번호"] + "_" + rowdata["patid"] + "_" + rowdata["성명"] + "_" + kindtype + "_" + rowdata["dept"] + "_" + sign_code + "_" + rowdata["writer_id"] + "_" + tn.ToString("yyyyMMddHHmmss");
            else
                file_set[0] = rowdata["접수번호"] + "_" + rowdata["patid"] + "_" + rowdata["성명"] + "_" + kindtype + "_" + rowdata["dept"] + "_" + MainViewer.dic_서식.FirstOrDefault(x => x.Value == sign_code).Key + "_" + rowdata["writer_id"] + "_" + tn.ToString("yyyyMMddHHmmss");

            // The VALUES list has no column list, so its 15 values are matched to the table's
            // columns by position. Adding, removing or reordering a value shifts every later one.
            // page_count is written unquoted as a number.
            retValue[0] = " INSERT INTO JIT_S1FORM_PTNT_INFO VALUES (" +
                        "'" + EscapeSql(rowdata["접수번호"]) + "'," + 
                        "'" + EscapeSql(rowdata["patid"]) + "'," +
                        "'" + EscapeSql(file_set[0]) + "'," +
                        "'" + EscapeSql(form_nm) + tn.ToString(" [yyyy.MM.dd] - [HH:mm]") + "'," +
                        "'[" + kindtype + "]" + EscapeSql(rowdata["date"]) + " (" + EscapeSql(rowdata["요일"]) + ") [ " + EscapeSql(rowdata["dept"]) + " - " + EscapeSql(rowdata["과명"]) + " / " + EscapeSql(rowdata["의사"]) + " ]'," +
                        page_count.ToString() + "," +
                        "'.jpg'," +
                        "'" + EscapeSql(rowdata["date"].Replace("-", "")) + "'," +
                        "'" + EscapeSql(rowdata["writer"]) + "'," +
                        "'" + EscapeSql(file_set[2].Replace("\\", "/")) + "'," +
                        "'N'," +
                        "'" + EscapeSql(form_cd) + "'," +
                        "'" + EscapeSql(rowdata["dept"]) + "'," +
                        "'" + tn.ToString("yyyy-MM-dd") + "'," +
                        "'" + tn.ToString("HH:mm:ss") + "')";

            return retValue;
        }  
        
        /// <summary>
        /// Adds the same patient detail columns to all three list queries, then per-type extras.
        /// "O" gets empty WARD and ROOM, "I" gets WARD_CD and ROOM_CD, and both also fall into the
        /// else branch, which adds an empty 수술명 and DR_NAME. "E" gets DR_NAME, WARD and ROOM and no
        /// 수술명 column.
        /// </summary>
        private void ptsearch(out string ptsearch_col , out string ptsearch_join, string type,string clinic_code,string datepicker)
        {
            // Begins with a comma because it is spliced in directly after the last column of each
            // caller's select list.
            ptsearch_col = @",
                             PTNT_PRSN_NO  AS JUMIN_NO,
                              format(cast(BIRTH_YMD as date),'yyMMdd')  AS PT_BIRTHDAY,
                              ADDR  AS PT_ADDRESS,
                              PHONE_NO  AS PT_PHONE,
                              HOME_TEL_NO  AS PT_HOME_PHONE,
                             EMAIL  AS PT_EMAIL,
                             DEPT_CD  AS DEPT";

            if (type == "O")
                ptsearch_col = ptsearch_col + @",
                                '' AS WARD,
                                '' AS ROOM
                                ";
            else if (type == "I")
                ptsearch_col = ptsearch_col + @",
                                WARD_CD  AS WARD,
                                ROOM_CD  AS ROOM
                                ";

            if (type == "E")
                ptsearch_col = ptsearch_col + @",
                              DOCT_NM  AS DR_NAME,
                                WARD_CD  AS WARD,
                                ROOM_CD  AS ROOM
                               ";
            else
                ptsearch_col = ptsearch_col + @",
                                '' AS 수술명,
                               DOCT_NM  AS DR_NAME
                               ";            

            // Always returned empty.
            ptsearch_join = "";
        }

        /// <summary>
        /// The date bounds go inside the subquery, both sides with dashes removed. Patient and
        /// department filters go in the outer WHERE on t1. An empty bound adds no limit, so with
        /// all inputs empty every row with DEL_YN = 'N' is listed.
        /// </summary>
        public string 사인리스트(string dtp_from_date, string dtp_to_date, string txt_patid = "", string cb_dept = "", string cb_ward = "",string txt_patname = "")
        {
            txt_patid = txt_patid == "" ? "" : " AND t1.PTNT_NO like '%" + EscapeSql(txt_patid) + "%' ";
            cb_dept = cb_dept == "" ? "" : " AND t1.dept_cd = '" + EscapeSql(cb_dept) + "' ";
            dtp_from_date = dtp_from_date == "" ? "" : " and REPLACE(write_ymd,'-','') >= '" + EscapeSql(dtp_from_date.Replace("-", "")) + "' ";
			dtp_to_date = dtp_to_date == "" ? "" : " and REPLACE(write_ymd,'-','') <= '" + EscapeSql(dtp_to_date.Replace("-", "")) + "' ";

            // The column aliases 접수번호, 환자번호, FILE_NM and FORM_CD are the keys 사인리스트_삭제 reads from
            // its rowdata, so renaming them here breaks deletion from this list.
            return @"select 'false' as Sel,CAST(t1.RECEPT_NO AS VARCHAR) as 접수번호 ,t1.PTNT_NO as 환자번호, t1.FILE_NM as 환자명,t1.DISPLAY_FIELD as '입원/외래'
                        ,CLINIC_YMD AS ""입원/진료일""
                        ,t1.dept_cd as 진료과 , t1.FORM_NM as 서식명, t1.ENT_EMPL_NM as 작성자,  t1.작성일시 as 작성일시 , t1.FILE_PATH + t1.FILE_NM as 경로 , t1.MAX_SEQ as 서식지순번
                        ,t1.FILE_NM as FILE_NM , t1.FORM_CD as FORM_CD
                        from
                            (select RECEPT_NO
                                ,PTNT_NO
                                ,FILE_NM
                                ,FORM_NM
                                ,DISPLAY_FIELD
                                ,MAX_SEQ
                                ,FILE_TYPE
                                ,CLINIC_YMD
                                ,ENT_EMPL_NM
                                ,FILE_PATH
                                ,DEL_YN
                                ,FORM_CD
                                ,dept_cd
                                ,write_ymd + ' ' + write_time as 작성일시
                             from JIT_S1FORM_PTNT_INFO
                             where DEL_YN = 'N' " + dtp_from_date + dtp_to_date + @" ) t1
                        where 1 = 1 " + txt_patid + cb_dept + " order by t1.작성일시 DESC";
        }
		
		/// <summary>
		/// Overwrites the DTO's patid, docname, dept, from_date and to_date with SQL fragments, so
		/// after the call those fields hold clause text, not the original values. A null from_date
		/// or to_date throws at its Replace call, because null is not equal to "".
		/// </summary>
		public string 사인리스트(Dto.ReportDTO reportDTO)
        {
			reportDTO.patid = reportDTO.patid == "" ? "" : " AND t1.PTNT_NO like '%" + EscapeSql(reportDTO.patid) + "%' ";
			// docname filters by partial match on the form name, which the string overload cannot
			// do.
			reportDTO.docname = reportDTO.docname == "" ? "" : " AND t1.FORM_NM like '%" + EscapeSql(reportDTO.docname) + "%' ";
			reportDTO.dept = reportDTO.dept == "" ? "" : " AND t1.dept_cd = '" + EscapeSql(reportDTO.dept) + "' ";
            reportDTO.from_date = reportDTO.from_date == "" ? "" : " and REPLACE(write_ymd,'-','') >= '" + EscapeSql(reportDTO.from_date.Replace("-", "")) + "' ";
            reportDTO.to_date = reportDTO.to_date == "" ? "" : " and REPLACE(write_ymd,'-','') <= '" + EscapeSql(reportDTO.to_date.Replace("-", "")) + "' ";
			
            return @"select 'false' as Sel,CAST(t1.RECEPT_NO AS VARCHAR) as 접수번호 ,t1.PTNT_NO as 환자번호, t1.FILE_NM as 환자명,t1.DISPLAY_FIELD as '입원/외래'
                        ,CLINIC_YMD AS ""입원/진료일""
                        ,t1.dept_cd as 진료과 , t1.FORM_NM as 서식명, t1.ENT_EMPL_NM as 작성자,  t1.작성일시 as 작성일시 , t1.FILE_PATH + t1.FILE_NM as 경로 , t1.MAX_SEQ as 서식지순번
                        ,t1.FILE_NM as FILE_NM , t1.FORM_CD as FORM_CD
                        from
                            (select RECEPT_NO
                                ,PTNT_NO
                                ,FILE_NM
                                ,FORM_NM
                                ,DISPLAY_FIELD
                                ,MAX_SEQ
                                ,FILE_TYPE
                                ,CLINIC_YMD
                                ,ENT_EMPL_NM
                                ,FILE_PATH
                                ,DEL_YN
                                ,FORM_CD
                                ,dept_cd
                                ,write_ymd + ' ' + write_time as 작성일시
                             from JIT_S1FORM_PTNT_INFO
                             where DEL_YN = 'N' " + reportDTO.from_date + reportDTO.to_date + @" ) t1
                        where 1 = 1 " + reportDTO.patid + reportDTO.dept + reportDTO.docname + " order by t1.작성일시 DESC";
        }
        /// <summary>
        /// Differs from 사인리스트 in its empty-date handling: each empty bound defaults to today,
        /// compared against write_ymd in yyyy-MM-dd form without REPLACE, so with no dates only
        /// today's rows are returned. All filters sit inside the subquery, and the department uses
        /// LIKE with no wildcards.
        /// </summary>
        public string 사인리스트2(string dtp_from_date, string dtp_to_date, string cb_dept="", string txt_patid = "",string name = "")
        {
            txt_patid = txt_patid == "" ? "" : " AND PTNT_NO like '%" + EscapeSql(txt_patid) + "%' ";
            cb_dept = cb_dept == "" ? "" : " AND DEPT_CD like '" + EscapeSql(cb_dept) + "' ";
            dtp_from_date = dtp_from_date == "" ? " AND write_ymd >= '" + DateTime.Now.ToString("yyyy-MM-dd") + "' " : " and REPLACE(write_ymd,'-','') >= '" + EscapeSql(dtp_from_date.Replace("-", "")) + "' ";
			dtp_to_date = dtp_to_date == "" ? " AND write_ymd <= '" + DateTime.Now.ToString("yyyy-MM-dd") + "' " : " and REPLACE(write_ymd,'-','') <= '" + EscapeSql(dtp_to_date.Replace("-", "")) + "' ";

            return @"select 'false' as Sel,CAST(t1.RECEPT_NO AS VARCHAR) as 접수번호 ,CAST(t1.PTNT_NO AS VARCHAR) as 환자번호, t1.FILE_NM as 환자명,t1.DISPLAY_FIELD as '입원/외래'
                        ,CLINIC_YMD AS ""입원/진료일""
                        ,t1.dept_cd as 진료과 , t1.FORM_NM as 서식명, t1.ENT_EMPL_NM as 작성자,  t1.작성일시 as 작성일시 , t1.FILE_PATH + t1.FILE_NM as 경로 , t1.MAX_SEQ as 서식지순번
                        ,t1.FILE_NM as FILE_NM , t1.FORM_CD as FORM_CD
                        from
                            (select RECEPT_NO
                                ,PTNT_NO
                                ,FILE_NM
                                ,FORM_NM
                                ,DISPLAY_FIELD
                                ,MAX_SEQ
                                ,FILE_TYPE
                                ,CLINIC_YMD
                                ,ENT_EMPL_NM
                                ,FILE_PATH
                                ,DEL_YN
                                ,FORM_CD
                                ,dept_cd
                                ,write_ymd + ' ' + write_time as 작성일시
                             from JIT_S1FORM_PTNT_INFO
                             where DEL_YN = 'N' "+ dtp_from_date + dtp_to_date + txt_patid + cb_dept+ @" ) t1
                        where 1 = 1  order by t1.작성일시 DESC";
        }



        /// <summary>
        /// Marks rows as deleted instead of removing them, which hides them from every 사인리스트 query
        /// because those queries filter on DEL_YN = 'N'. It matches all rows sharing the four
        /// values, using the same keys as the list's column aliases.
        /// </summary>
        public string 사인리스트_삭제(Dictionary<string,string>rowdata)
        {
            return @"UPDATE JIT_S1FORM_PTNT_INFO
              SET DEL_YN = 'Y'
            WHERE RECEPT_NO = '" + EscapeSql(rowdata["접수번호"]) + @"'
              AND PTNT_NO = '" + EscapeSql(rowdata["환자번호"]) + @"'
              AND FILE_NM = '" + EscapeSql(rowdata["FILE_NM"]) + @"'
              AND FORM_CD = '" + EscapeSql(rowdata["FORM_CD"]) + "'";
        }
    }
}
