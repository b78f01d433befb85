/*
 * Builds Oracle SQL text for the signing tool's lookups, patient lists and signature saves, and
 * uploads finished files over SFTP. The list methods turn each non-empty filter argument into an
 * AND clause, pass values through EscapeSql, take extra patient columns from ptsearch, and splice
 * it all into one SELECT over an EMR view. 데이터저장 returns a PL/SQL block that resolves the form
 * code and next sequence number once and then inserts one APATEMR row per page, plus a SELECT that
 * reads those rows back. 서식목록_확인 runs 서식목록_EMR조회 and then runs 서식목록_삽입 through Global.emr_db_com
 * for each dictionary form missing from the result.
 */
using DORLERIO.eForm.Viewer;
using QUAVOVEX.Sign;
using QUAVOVEX.Sign.Class;
using QUAVOVEX.Sign.Dto;
using Renci.SshNet;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace QUAVOVEX.Sign.Sql
{
    /// <summary>
    /// Has no fields. Most methods only return SQL text. 데이터저장 also writes into its rowdata and
    /// file_set arguments, 서식목록_확인 executes queries itself, and sftpupload talks to the file
    /// server.
    /// </summary>
    class Sql_sim
    {
        /// <summary>
        /// Doubles each apostrophe so a value stays inside its quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null passes through as null, and C# string concatenation renders it as
        /// nothing.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Upper-cases both sides, so the id match ignores letter case. retire is 0 when flag is
        /// 'Y' and 1 otherwise. officecode, wardcode and drcode are empty placeholders, giving the
        /// same column set as Login.
        /// </summary>
        public string Idsearch(string id)
        {
            return "SELECT trim(ID) as idnumber, trim(NAME)  as name, ''as officecode, trim(DEPTCODE)  as deptcode , ''  as wardcode , ''  as drcode, case when flag = 'Y' then 0 else 1 end as retire  FROM EMR.V_SIGN_IDSEARCH where upper(id) = upper('" + EscapeSql(id) + "')";
        }

        /// <summary>
        /// Has the same columns as Idsearch, but a row comes back only when both id and pw match.
        /// Both are compared in upper case, so the password check ignores letter case.
        /// </summary>
        public string Login(string id, string pw)
        {
            return "SELECT trim(ID) as idnumber, trim(NAME)  as name, ''as officecode, trim(DEPTCODE)  as deptcode , ''  as wardcode , ''  as drcode, case when flag = 'Y' then 0 else 1 end as retire  FROM EMR.V_SIGN_LOGIN where upper(ID) = upper('" + EscapeSql(id) + "') and upper(PW) = upper('" + EscapeSql(pw) + "')";
        }

        /// <summary>
        /// 접수진료과목종류, 병동종류 and 의사목록 all return code/name pairs under the aliases 코드 and 명, so
        /// callers can bind any of them the same way.
        /// </summary>
        public string 접수진료과목종류()
        {
            return "select trim(DEPTCODE)  as 코드, trim(DEPTNAME)  as 명 FROM EMR.V_SIGN_DEPT ";
        }
        public string 병동종류()
        {
            return "select trim(WARDCODE)  as 코드, trim(WARDNAME)  as 명 FROM EMR.V_SIGN_WARD ";
        }

        public string 의사목록()
        {
            return "select trim(DRCODE) as 코드, trim(DRNAME) as 명 FROM EMR.V_SIGN_DR ";
        }


        /// <summary>
        /// Lists outpatients from V_SIGN_PDO. Each filter argument is replaced by its own AND
        /// clause, or by an empty string so that it adds nothing. Department must match exactly,
        /// while patient number, name and age use LIKE '%value%' substring matches.
        /// </summary>
        public string 외래리스트(bool initflag , string from_datepicker ,string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "")
        {
            cb_out_clinic_name = cb_out_clinic_name == "" ? "" : " AND DEPTCODE  = '" + EscapeSql(cb_out_clinic_name) + "' ";
            txt_out_patid = txt_out_patid == "" ? "" : " AND PT_NO  LIKE '%" + EscapeSql(txt_out_patid) + "%' ";
            txt_out_name = txt_out_name == "" ? "" : " AND PT_NAME  LIKE '%" + EscapeSql(txt_out_name) + "%' ";
            txt_out_age = txt_out_age == "" ? "" : " AND PT_AGE  LIKE '%" + EscapeSql(txt_out_age) + "%' ";
            // Dashes are removed from the dates, so yyyy-MM-dd input becomes yyyyMMdd. An empty
            // end date means today, and an empty start date copies the end date, so with no dates
            // given both ends are today's yyyyMMdd.
            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyyMMdd") : datepicker.Replace("-", "");
            from_datepicker = from_datepicker == "" ? datepicker : from_datepicker.Replace("-", "");
            // The closing quote after the end date is left off here. The final SELECT appends "' "
            // right after this text, so this value is only complete where it is placed below.
            datepicker = " BETWEEN '" + EscapeSql(from_datepicker) + "' AND '" + EscapeSql(datepicker);

            string col = "";
            string join = "";

            // col receives the extra patient columns that are appended to the select list. join
            // always comes back empty.
            ptsearch(out col, out join, "O", cb_out_clinic_name, datepicker);

            // Sel starts every row as the text 'false'. Dashes are stripped from ORDERDATE so it
            // compares against the dash-free bounds. Rows are sorted newest first, then by patient
            // number.
            return @"select 'false' AS Sel,(PT_NO) as 환자번호,PT_NAME  as 성명,(PT_BIRTH) as 생년월일 ,DEPTCODE  as 진료과 , PT_SEX  as 성별, PT_AGE  as 나이, DRNAME  as 의사, ORDERDATE as 진료일,BI  as  보험구분, DXNAME  as 진단명
                        " + col + @"
                        FROM EMR.V_SIGN_PDO 
                        where REPLACE(ORDERDATE,'-','')  " + datepicker + "' " + cb_out_clinic_name + txt_out_patid + txt_out_name + txt_out_age + " order by 진료일 desc, 환자번호 asc";
        }
        /// <summary>
        /// Lists inpatients from V_SIGN_PDI. The text filters work as in 외래리스트, plus an optional
        /// exact ward code.
        /// </summary>
        public string 입원리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string wardcode = "")
        {
            cb_out_clinic_name = cb_out_clinic_name == "" ? "" : " AND DEPTCODE  = '" + EscapeSql(cb_out_clinic_name) + "' ";
            txt_out_patid = txt_out_patid == "" ? "" : " AND PT_NO  LIKE '%" + EscapeSql(txt_out_patid) + "%' ";
            txt_out_name = txt_out_name == "" ? "" : " AND PT_NAME  LIKE '%" + EscapeSql(txt_out_name) + "%' ";
            txt_out_age = txt_out_age == "" ? "" : " AND PT_AGE  LIKE '%" + EscapeSql(txt_out_age) + "%' ";
            wardcode = wardcode == "" ? "" : " AND WARDCODE  = '" + EscapeSql(wardcode) + "' ";
            // With an end date, the admission date must fall in the range, and an empty start date
            // copies the end date. Without an end date, the list shows patients present today:
            // admitted on or before today and discharged on or after today. An empty discharge
            // date is treated as 29991212, so patients not yet discharged still match.
            if (datepicker != "")
            {
                from_datepicker = from_datepicker == "" ? datepicker : from_datepicker.Replace("-", "");
                datepicker = " AND REPLACE(ADMISSIONDATE,'-','') BETWEEN '" + EscapeSql(from_datepicker.Replace("-", "")) + "' AND '" + EscapeSql(datepicker.Replace("-", "")) + "' ";
            }
            else
                datepicker = " AND (REPLACE(ADMISSIONDATE,'-','') <= '" + DateTime.Now.ToString("yyyyMMdd") + "' and DECODE(REPLACE(DISCHARGEDATE,'-',''),'',29991212,REPLACE(DISCHARGEDATE,'-','')) >= '" + DateTime.Now.ToString("yyyyMMdd") + "') ";

            string col = "";
            string join = "";

            ptsearch(out col, out join, "I", cb_out_clinic_name, datepicker);

            // where 1=1 lets every clause, including the date clause, be appended as an AND in any
            // combination.
            string query = @"select 'false' AS Sel, WARDCODE  as 병동,ROOMCODE  as 호실,(PT_NO)  as 환자번호,PT_NAME  as 성명,(PT_BIRTH)  as 생년월일,DEPTCODE  as 재원과,PT_SEX  as 성별,PT_AGE  as 나이, DRNAME as 의사, ADMISSIONDATE as 입원일,BI  as 보험구분,DXNAME  as 진단명
                        " + col + @"
                        FROM EMR.V_SIGN_PDI  where 1=1 " + datepicker + cb_out_clinic_name + txt_out_patid + txt_out_name + txt_out_age + wardcode + " order by 입원일 desc , 환자번호 asc ";

            return query;
        }
        /// <summary>
        /// Lists operations from V_SIGN_OPS. Dates work as in 외래리스트 but on OPDATE, and ptsearch is
        /// called with E, so the extra columns carry the doctor name and ward.
        /// </summary>
        public string 수술리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string wardcode = "")
        {
            cb_out_clinic_name = cb_out_clinic_name == "" ? "" : " AND DEPTCODE  = '" + EscapeSql(cb_out_clinic_name) + "' ";
            txt_out_patid = txt_out_patid == "" ? "" : " AND PT_NO  LIKE '%" + EscapeSql(txt_out_patid) + "%' ";
            txt_out_name = txt_out_name == "" ? "" : " AND PT_NAME  LIKE '%" + EscapeSql(txt_out_name) + "%' ";
            txt_out_age = txt_out_age == "" ? "" : " AND PT_AGE  LIKE '%" + EscapeSql(txt_out_age) + "%' ";
            wardcode = wardcode == "" ? "" : " AND WARDCODE  = '" + EscapeSql(wardcode) + "' ";
            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyyMMdd") : datepicker.Replace("-", "");
            from_datepicker = from_datepicker == "" ? datepicker : from_datepicker.Replace("-", "");
            datepicker = " BETWEEN '" + EscapeSql(from_datepicker) + "' AND '" + EscapeSql(datepicker);

            string col = "";
            string join = "";

            ptsearch(out col, out join, "E", cb_out_clinic_name, datepicker);

            // Only rows with CANCEL_YN = 'N' are listed. 호실 is always empty here, and IPDOPD is
            // passed through under its own name.
            return @"select 'false' as Sel, WARDCODE  as 병동,''  as 호실,(PT_NO)  as 환자번호, PT_NAME  as 성명,(PT_BIRTH)   as 생년월일 , OPDATE  as 수술일자, CONFIRMDATE as 확정일자,DEPTCODE  as 수술과,PT_SEX  as 성별, PT_AGE  as 나이, DRNAME  as 의사, BI  as 보험구분, DXNAME as 진단명, OPNAME  as 수술명 , IPDOPD  as IPDOPD
                        " + col + @"
                        FROM EMR.V_SIGN_OPS 
                        WHERE CANCEL_YN = 'N' 
                        and REPLACE(OPDATE,'-','')  " + datepicker + "' " + cb_out_clinic_name + txt_out_patid + txt_out_name + txt_out_age + wardcode + " order by 수술일자 desc, 환자번호 asc ";
        }
        /// <summary>
        /// Returns two statements for saving a signed form of page_count pages. query[0] is one
        /// PL/SQL block that inserts every page row. query[1] selects the stored file names (sidx)
        /// of those rows by their shared save time tn. rowdata must hold 타입, date, 의사, dept and
        /// writer_id, and file_set needs at least three entries.
        /// </summary>
        public string[] 데이터저장(DateTime tn, string sign_code, string patid, string date, int page_count, string[] file_set, Dictionary<string, string> rowdata)
        {
            string[] query = new string[2];
            // 타입 tp_out maps to 외래, tp_in maps to 입원, and any other value maps to 수술.
            string type = rowdata["타입"] == "tp_out" ? "외래" : rowdata["타입"] == "tp_in"? "입원" : "수술" ;

            string 서식코드_o = "";
            string 서식코드_n = "";
            bool irf = true;
            int jts;

            // sign_code counts as a code when it parses as an integer after JA is replaced with 0,
            // e.g. JA012 becomes 0012 and parses. A form name does not parse.
            irf = int.TryParse(sign_code.Replace("JA", "0"), out jts);

            // For a code, the name comes from the dictionary entry with that key. For a name, the
            // code comes from the first entry holding that value. When nothing matches,
            // FirstOrDefault yields a default pair, so the missing side is null.
            if (irf == true)
            {
                서식코드_o = sign_code;
                서식코드_n = MainViewer.dic_서식.FirstOrDefault(x => x.Key == sign_code).Value;
            }
            else
            {
                서식코드_o = MainViewer.dic_서식.FirstOrDefault(x => x.Value == sign_code).Key;
                서식코드_n = sign_code;
            }

            // Writes the resolved code and name back into the caller's rowdata.
            rowdata["sign_code"] = 서식코드_o;
            rowdata["sign_name"] = 서식코드_n;


            // file_set[0] becomes the suffix _patid_yyyyMMdd_A_, built from the save time tn.
            file_set[0] = "_" + patid + "_" + tn.ToString("yyyyMMdd") + "_A_";

            // Any occurrence of 환자번호교체str in the three entries is replaced with patid.
            file_set[0] = file_set[0].Replace("환자번호교체str", patid);
            file_set[1] = file_set[1].Replace("환자번호교체str", patid);
            file_set[2] = file_set[2].Replace("환자번호교체str", patid);

            // vSignCode is the JA form code whose EMEM equals the resolved name. vseno is one more
            // than the highest SENO for this patient and form, or 1 when none exist. A file name
            // is file_set[1] without its first character, then the form code, the file_set[0]
            // suffix, the sequence padded to two digits (3 becomes 03) and .jpg.
            query[0] = @"DECLARE vSignCode VARCHAR(30);  vseno VARCHAR(30); vfilename VARCHAR(100);
                            begin

                             SELECT EMCD into vSignCode FROM EMR.MSTEMCD            
                                WHERE (EMFL = 'S')  --고정값    
                                AND (EMCD like 'JA%')
                                AND (EMEM = '" + EscapeSql(서식코드_n) + @"');

                            SELECT   NVL(MAX(SENO) + 1,'1') into vseno FROM EMR.APATEMR            
                                WHERE (OIFL = 'A')  --고정값    
                                AND (EMCD = vSignCode)
                                AND (PAID = '" + EscapeSql(patid) + @"');

                            SELECT '" + EscapeSql(file_set[1].Substring(1)) + "' || vSignCode ||'" + EscapeSql(file_set[0]) + @"' || LPAD(vseno,2,'0') || '.jpg' into vfilename from dual; ";



            // Emits one INSERT per page with SENO vseno + i, so the pages of one save get
            // consecutive numbers. For example, vseno 4 with three pages gives 4, 5 and 6, with
            // files ending 04.jpg, 05.jpg and 06.jpg. The doctor code is the largest drcode whose
            // name equals rowdata["의사"].
            for (int i = 0; i < page_count; i++)
            {

                query[0] = query[0] + @" INSERT INTO EMR.APATEMR(
PAID ,
   OIFL, 
   NWNO ,
   EMCD ,
   ORDT ,
   DOCD ,
   DPCD ,
   SENO ,
   COMT ,
   DLFL ,
   EMFL ,
   SIDX ,
   ETDT ,
   ETID ,
   BOLD ,
   IALC ,
   RGBS ,
   SSNO ,
   SGDT ,
   SGID ,
   ORTM 
                             )
                            Values
                            ('" + EscapeSql(patid) + @"', 'A','0',vSignCode,'" + EscapeSql(rowdata["date"]) + @"',(select trim(max(drcode)) from emr.V_sign_dr where drname = '" + EscapeSql(rowdata["의사"]) + "'),'" + EscapeSql(rowdata["dept"]) + @"',(vseno + " + i.ToString() + @"),'','A','S','" + EscapeSql(file_set[1].Substring(1)) + "' || vSignCode ||'" + EscapeSql(file_set[0]) + "' || LPAD((vseno + " + i.ToString() + "),2,'0') || '.jpg',";
                // ETDT and SGDT both receive tn, written as a yyyyMMddHHmmss number and converted
                // by TO_DATE. ETID and SGID both receive writer_id. query[1] depends on this exact
                // ETDT to find the rows again.
                query[0] = query[0] + "TO_DATE(" + tn.ToString("yyyyMMddHHmmss") + ", 'YYYYMMDDHH24MISS'),'" + EscapeSql(rowdata["writer_id"]) + "','','','','',";
                query[0] = query[0] + "TO_DATE(" + tn.ToString("yyyyMMddHHmmss") + ", 'YYYYMMDDHH24MISS'),'" + EscapeSql(rowdata["writer_id"]) + "',''); ";
            }

            // Closes the begin opened at the top, so all the inserts run as a single anonymous
            // block.
            query[0] = query[0] + " END; ";
            query[1] = " select sidx FROM EMR.APATEMR where ETDT = TO_DATE(" + tn.ToString("yyyyMMddHHmmss") + ", 'YYYYMMDDHH24MISS') and PAID = '" + EscapeSql(patid) + "' and EMCD = (SELECT EMCD FROM EMR.MSTEMCD WHERE(EMFL = 'S') AND(EMCD like 'JA%') AND(EMEM = '" + EscapeSql(서식코드_n) + "')) ";


            return query;
        }

        /// <summary>
        /// Builds the extra select-list columns shared by the three patient lists: identity and
        /// contact columns and DEPT, followed by columns that depend on type.
        /// </summary>
        private void ptsearch(out string ptsearch_col, out string ptsearch_join, string type, string clinic_code, string datepicker)
        {
            ptsearch_col = @",
                             PT_JUMIN_NO  AS JUMIN_NO,
                              TO_CHAR(PT_BIRTH)  AS PT_BIRTHDAY,
                              PT_ADDRESS  AS PT_ADDRESS,
                              PT_PHONE  AS PT_PHONE,
                             PT_HOME_PHONE  AS PT_HOME_PHONE,
                             PT_EMAIL  AS PT_EMAIL,
                             trim(DEPTCODE)  AS DEPT";
            if (type == "O")
                ptsearch_col = ptsearch_col + @",
                                '' AS WARD,
                                '' AS ROOM
                                ";
            else if (type == "I")
                ptsearch_col = ptsearch_col + @",
                                WARDCODE  AS WARD,
                                ROOMCODE  AS ROOM
                                ";
            if (type == "E")
                ptsearch_col = ptsearch_col + @",
                              DRNAME  AS DR_NAME,
                                WARDCODE  AS WARD,
                                ''  AS ROOM
                               ";
            else
                ptsearch_col = ptsearch_col + @",
                                '' AS 수술명,
                               DRNAME  AS DR_NAME
                               ";
            ptsearch_join = "";
        }


        /// <summary>
        /// Lists saved signatures from APATEMR whose rows have a JA form code, OIFL A and DLFL
        /// other than D. Date bounds compare ETDT as yyyyMMdd text, and an empty bound adds no
        /// limit.
        /// </summary>
        public string 사인리스트(string dtp_from_date, string dtp_to_date, string txt_patid = "", string cb_dept = "", string cb_ward = "", string txt_patname = "")
        {
            txt_patid = txt_patid == "" ? "" : " AND trim(t1.PAID) like '%" + EscapeSql(txt_patid) + "%' ";
            cb_dept = cb_dept == "" ? "" : " AND trim(t1.DPCD) = '" + EscapeSql(cb_dept) + "' ";
            dtp_from_date = dtp_from_date == "" ? "" : " and trim(REPLACE(TO_CHAR(ETDT, 'YYYYMMDD'),'-','')) >= '" + EscapeSql(dtp_from_date.Replace("-", "")) + "' ";
            dtp_to_date = dtp_to_date == "" ? "" : " and trim(REPLACE(TO_CHAR(ETDT, 'YYYYMMDD'),'-','')) <= '" + EscapeSql(dtp_to_date.Replace("-", "")) + "' ";

            // The patient name comes from the inpatient view, falling back to the outpatient view
            // through NVL. 경로 and 서식지순번 are the largest SIDX and the row count over rows sharing
            // one save time and patient, so DISTINCT folds pages saved together into one row when
            // their other columns match. 작성일시 text sorts the same way as the time itself.
            return @"select distinct *
                     from (select 'false' as Sel,trim(t1.PAID) as 환자번호, NVL((select trim(max(t2.pt_name)) from EMR.V_SIGN_PDI t2 where t2.pt_no = t1.PAID),(select max(t3.pt_name) from EMR.V_SIGN_PDO t3 where t3.pt_no = t1.PAID)) as 환자명,'' as ""입원/외래""
                        ,SUBSTR(t1.ORDT, 1, 4)||'-'||SUBSTR(ORDT, 5,2)||'-'||SUBSTR(ORDT, 7,2) AS ""입원/진료일""
                        ,trim(DPCD) as 진료과 , (select MAX(trim(EMKM)) from EMR.MSTEMCD t7 where trim(t7.EMCD) = trim(t1.EMCD) and EMCD like 'JA%')  as 서식명, (select trim(max(t4.NAME)) from EMR.V_SIGN_LOGIN t4 where trim(t4.ID) = trim(t1.ETID)) as 작성자,  TO_CHAR(ETDT, 'YYYY-MM-DD HH24:MI:SS') as 작성일시 ,  max(trim(t1.SIDX)) over (partition by t1.etdt, t1.paid) as 경로, count(trim(t1.SIDX)) over (partition by t1.etdt, t1.paid) as 서식지순번 
                        from EMR.APATEMR t1
                        where 1 = 1  and EMCD like 'JA%' and  OIFL = 'A' and DLFL != 'D' " + dtp_from_date + dtp_to_date + txt_patid + cb_dept + @" order by 작성일시 DESC) t2 order by 작성일시 DESC";
        }


        /// <summary>
        /// Builds the same query as the string overload. The DTO's patid, dept, from_date and
        /// to_date are overwritten with the generated clauses, so the caller's object no longer
        /// holds the raw values afterwards.
        /// </summary>
        public string 사인리스트(ReportDTO reportDTO)
        {
            reportDTO.patid = reportDTO.patid == "" ? "" : " AND trim(t1.PAID) like '%" + EscapeSql(reportDTO.patid) + "%' ";
            reportDTO.dept = reportDTO.dept == "" ? "" : " AND trim(t1.DPCD) = '" + EscapeSql(reportDTO.dept) + "' ";
            reportDTO.from_date = reportDTO.from_date == "" ? "" : " and trim(REPLACE(TO_CHAR(ETDT, 'YYYYMMDD'),'-','')) >= '" + EscapeSql(reportDTO.from_date.Replace("-", "")) + "' ";
            reportDTO.to_date = reportDTO.to_date == "" ? "" : " and trim(REPLACE(TO_CHAR(ETDT, 'YYYYMMDD'),'-','')) <= '" + EscapeSql(reportDTO.to_date.Replace("-", "")) + "' ";

            return @"select distinct *
                     from (select 'false' as Sel,trim(t1.PAID) as 환자번호, NVL((select trim(max(t2.pt_name)) from EMR.V_SIGN_PDI t2 where t2.pt_no = t1.PAID),(select max(t3.pt_name) from EMR.V_SIGN_PDO t3 where t3.pt_no = t1.PAID)) as 환자명,'' as ""입원/외래""
                        ,SUBSTR(t1.ORDT, 1, 4)||'-'||SUBSTR(ORDT, 5,2)||'-'||SUBSTR(ORDT, 7,2) AS ""입원/진료일""
                        ,trim(DPCD) as 진료과 , (select MAX(trim(EMKM)) from EMR.MSTEMCD t7 where trim(t7.EMCD) = trim(t1.EMCD) and EMCD like 'JA%')  as 서식명, (select trim(max(t4.NAME)) from EMR.V_SIGN_LOGIN t4 where trim(t4.ID) = trim(t1.ETID)) as 작성자,  TO_CHAR(ETDT, 'YYYY-MM-DD HH24:MI:SS') as 작성일시 ,  max(trim(t1.SIDX)) over (partition by t1.etdt, t1.paid) as 경로, count(trim(t1.SIDX)) over (partition by t1.etdt, t1.paid) as 서식지순번 
                        from EMR.APATEMR t1
                        where 1 = 1  and EMCD like 'JA%' and  OIFL = 'A' and DLFL != 'D' " + reportDTO.from_date + reportDTO.to_date + reportDTO.patid + reportDTO.dept + @" order by 작성일시 DESC) t2 order by 작성일시 DESC";
        }

        /// <summary>
        /// Unlike 사인리스트, an empty from or to date defaults to today, so with no dates only today's
        /// saves are listed. cb_dept comes before txt_patid in the parameter order.
        /// </summary>
        public string 사인리스트2(string dtp_from_date, string dtp_to_date, string cb_dept = "", string txt_patid = "", string name = "")
        {
            txt_patid = txt_patid == "" ? "" : " AND trim(t1.PAID) like '%" + EscapeSql(txt_patid) + "%' ";
            cb_dept = cb_dept == "" ? "" : " AND trim(t1.DPCD) = '" + EscapeSql(cb_dept) + "' ";
            dtp_from_date = dtp_from_date == "" ? " and trim(REPLACE(TO_CHAR(ETDT, 'YYYYMMDD'),'-','')) >= '" + DateTime.Now.ToString("yyyyMMdd") + "' " : " and trim(REPLACE(TO_CHAR(ETDT, 'YYYYMMDD'),'-','')) >= '" + EscapeSql(dtp_from_date.Replace("-", "")) + "' ";
            dtp_to_date = dtp_to_date == "" ? " and trim(REPLACE(TO_CHAR(ETDT, 'YYYYMMDD'),'-','')) <= '" + DateTime.Now.ToString("yyyyMMdd") + "' " : " and trim(REPLACE(TO_CHAR(ETDT, 'YYYYMMDD'),'-','')) <= '" + EscapeSql(dtp_to_date.Replace("-", "")) + "' ";

            return @"select distinct *
                     from (select 'false' as Sel,trim(t1.PAID) as 환자번호, NVL((select trim(max(t2.pt_name)) from EMR.V_SIGN_PDI t2 where t2.pt_no = t1.PAID),(select max(t3.pt_name) from EMR.V_SIGN_PDO t3 where t3.pt_no = t1.PAID)) as 환자명,'' as ""입원/외래""
                        ,SUBSTR(t1.ORDT, 1, 4)||'-'||SUBSTR(ORDT, 5,2)||'-'||SUBSTR(ORDT, 7,2) AS ""입원/진료일""
                        ,trim(DPCD) as 진료과 , (select MAX(trim(EMKM)) from EMR.MSTEMCD t7 where trim(t7.EMCD) = trim(t1.EMCD) and EMCD like 'JA%')  as 서식명, (select trim(max(t4.NAME)) from EMR.V_SIGN_LOGIN t4 where trim(t4.ID) = trim(t1.ETID)) as 작성자,  TO_CHAR(ETDT, 'YYYY-MM-DD HH24:MI:SS') as 작성일시 ,  max(trim(t1.SIDX)) over (partition by t1.etdt, t1.paid) as 경로, count(trim(t1.SIDX)) over (partition by t1.etdt, t1.paid) as 서식지순번 
                        from EMR.APATEMR t1
                        where 1 = 1  and EMCD like 'JA%' and  OIFL = 'A' and DLFL != 'D'  " + dtp_from_date + dtp_to_date + txt_patid + cb_dept + @" order by 작성일시 DESC) t2 order by 작성일시 DESC";
        }

        public string 사인리스트_ocrreturn(string dtp_from_date , string dtp_to_date, string txt_patid = "", string cb_dept = "" , string cb_ward = "")
        {
            return "";
        }

        public string[] 사인리스트_삭제(Dictionary<string , string> rowdata)
        {
            string[] query = new string[ 1];
            return query;
        }

        /// <summary>
        /// Makes sure every form name in dic_서식 exists in EMR.MSTEMCD. Returns 성공 when every step
        /// succeeds, or stops at the first status other than 성공 and returns it. resultString ends
        /// up holding the same text as the return value.
        /// </summary>
        public string 서식목록_확인(Dictionary<string, string> dic_서식, out string resultString, DataSet ds)
        {
            string result = "실패";

            // A null ds is replaced only locally; the caller's reference is not updated.
            if (ds == null) ds = new DataSet();

            Global.emr_db_com.MultiExcuteQuery(서식목록_EMR조회(), out resultString, ds);

            if (resultString != "성공") { return resultString; }
            else
            {
                result = resultString;

                List<string> emr_설정된서식목록 = new List<string>();

                // Collects column index 2 of each row in the first table. Dictionary values are
                // checked against this list, which is read once before any insert.
                for(int i = 0; i < ds.Tables[0].Rows.Count; i ++)
                {
                    emr_설정된서식목록.Add(ds.Tables[0].Rows[i].ItemArray[2].ToString());
                }

                foreach (KeyValuePair<string, string> tmptmp in dic_서식)
                {
                    if (!emr_설정된서식목록.Contains(tmptmp.Value))
                    {
                        // Inserts run one at a time, and each computes its new code from the
                        // table's current maximum, so each insert sees the previous one.
                        Global.emr_db_com.MultiExcuteQuery(서식목록_삽입(dic_서식 , tmptmp), out resultString, ds);
                        if (resultString != "성공") { return resultString; }
                        else
                        {
                            result = resultString;
                        }
                    }
                }

                resultString = result;
                result = resultString;

                return result;
            }
           
        }

        public string[] 서식목록_EMR조회()
        {
            string[] query = new string[1];

            // REGEXP_LIKE with JA[0-9] matches any EMCD containing JA followed by a digit.
            query[0] = "select * from EMR.MSTEMCD where REGEXP_LIKE(emcd, 'JA[0-9]')";

            return query;
        }

        /// <summary>
        /// Builds one INSERT ... SELECT FROM DUAL. The new EMCD is JA plus one more than the
        /// highest numeric suffix, padded to three digits: JA007 gives JA008, and an empty table
        /// gives JA001 through the JA000 default. IMG1 and IMRO repeat the same expression, so all
        /// three hold the same code.
        /// </summary>
        public string[] 서식목록_삽입(Dictionary<string, string> dic_서식, KeyValuePair<string, string> tmptmp)
        {
            string[] query = new string[1];


            int where = 0;
            string query2 = "";
            // Apostrophes in the form name are removed rather than doubled, for both EMEM and
            // EMKM.
            if (tmptmp.Value.Contains("'"))
            {
                query2 = query2 + @" SELECT (SELECT ('JA' || LPAD(REPLACE(NVL(MAX(emcd),'JA000'),'JA','') + 1,3,'0')) AS EMCD from EMR.MSTEMCD where REGEXP_LIKE (emcd,'JA[0-9]')) AS EMCD , '" + tmptmp.Value.Replace("'","") + "' as EMEM, '" + tmptmp.Value.Replace("'", "") + "' as EMKM ";
            }
            else
            {
                query2 = query2 + @" SELECT (SELECT ('JA' || LPAD(REPLACE(NVL(MAX(emcd),'JA000'),'JA','') + 1,3,'0')) AS EMCD from EMR.MSTEMCD where REGEXP_LIKE (emcd,'JA[0-9]')) AS EMCD , '" + tmptmp.Value + "' as EMEM,'" + tmptmp.Value + "' as EMKM "; 
            }


            // EMFL 'S' is the value 데이터저장 filters on when it looks up a form code. DPCD is 'ALL'
            // and SYFL is 'Y'.
            query2 = query2 + ", 'S' as EMFL,9 as SOFL,'ALL' as DPCD,11 as EMSS,'N' as AGFL ,'00000000000000000000' as DPFL, (SELECT ('JA' || LPAD(REPLACE(NVL(MAX(emcd),'JA000'),'JA','') + 1,3,'0')) AS EMCD from EMR.MSTEMCD where REGEXP_LIKE (emcd,'JA[0-9]')) as IMG1 ,'Y' as SYFL , '' as DPCD2 ,(SELECT ('JA' || LPAD(REPLACE(NVL(MAX(emcd),'JA000'),'JA','') + 1,3,'0')) AS EMCD from EMR.MSTEMCD where REGEXP_LIKE (emcd,'JA[0-9]')) as IMRO , '' as IMG2, '' as IMG3, '' as IMG4, '' as IMG5  FROM DUAL ";

            // No column list is given, so the select order must follow MSTEMCD's column order.
            query[where] = "insert into EMR.MSTEMCD t1 " + query2;





            return query;
        }


        /// <summary>
        /// Uploads one local file to root/folderpath/yyyy-MM-dd/filename on the configured SFTP
        /// server, creating either folder when missing. Returns 성공, or text beginning with 실패.
        /// Host, port, credentials and root come from Global.configData and are read before the
        /// try, so a missing key or a non-numeric port throws to the caller.
        /// </summary>
        public string sftpupload(string filefullpath , string folderpath)
        {
            string result = "실패";
            string host = Global.configData.dic_configData["EMR_SERVER_SFTP_IP"];
            string path = Global.configData.dic_configData["EMR_SERVER_SFTP_PATH"];
            string userName = Global.configData.dic_configData["EMR_SERVER_SFTP_ID"];
            string password = Global.configData.dic_configData["EMR_SERVER_SFTP_PW"];
            string filename = filefullpath;// 파일 디렉토리와 파일명
            int port = Convert.ToInt32(Global.configData.dic_configData["EMR_SERVER_SFTP_PORT"].ToString());


            try
            {
                using (SftpClient sftpClient = new SftpClient(host, port, userName, password))
                {
                    sftpClient.KeepAliveInterval = TimeSpan.FromSeconds(60);
                    sftpClient.ConnectionInfo.Timeout = TimeSpan.FromMinutes(180); // 타임아웃 180분으로
                    sftpClient.OperationTimeout = TimeSpan.FromMinutes(180); // 타임아웃 180분으로

                    sftpClient.Connect();
                    // folderpath is resolved relative to this configured root.
                    sftpClient.ChangeDirectory(path);
                    if (sftpClient.IsConnected)
                    {
                        //설정값이 등록됐다면 폴더(설정값) 안에 날짜폴더가 없으면 생성한다.
                        if (!sftpClient.Exists(folderpath))
                        {
                            sftpClient.CreateDirectory(folderpath);
                        }

                        sftpClient.ChangeDirectory(folderpath);
                        // The date folder, named with today's yyyy-MM-dd, sits inside folderpath.
                        if (!sftpClient.Exists(DateTime.Now.ToString("yyyy-MM-dd")))
                        {
                            sftpClient.CreateDirectory(DateTime.Now.ToString("yyyy-MM-dd"));
                        }

                        sftpClient.ChangeDirectory(DateTime.Now.ToString("yyyy-MM-dd"));
                        // FileMode.Open needs the local file to exist; otherwise the exception
                        // becomes a 실패 message. Only the file name, without its local directory,
                        // is used remotely.
                        using (var uploadFileStream = new FileStream(filename, FileMode.Open))
                        {
                            sftpClient.BufferSize = 4096; // bypass Payload error large files
                            /// 파일업로드
                            sftpClient.UploadFile(uploadFileStream, Path.GetFileName(filename), null);
                        }
                    }
                    else
                    {
                        return result = "실패 - sftp연결실패";
                    }
                                      
                }
            }
            catch(Exception e)
            {
                // Any exception from connecting, directory work or the upload is returned as 실패
                // followed by its message.
                return result = "실패 - " + e.Message;
            }


            return result = "성공";
        }

    }
}
