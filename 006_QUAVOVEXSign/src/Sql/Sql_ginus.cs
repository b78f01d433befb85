/*
 * Builds Oracle SQL text as plain strings for a signing application: lookups for users,
 * departments, wards and doctors, patient lists for outpatient, inpatient and surgery screens,
 * queries over signed documents in SIGN_DETAIL, and the insert, delete and update statements that
 * store or remove them. Nearly every query reads the hospital number and server user from the
 * shared Global.configData dictionary, and every table name is prefixed by 테이블스키마적용. Values are
 * joined straight into the SQL, with free-text fields passed through 따옴표처리 first. 데이터저장 writes one
 * row per page with a file name whose underscore-separated fields 사인리스트_삭제 later splits, so the
 * two must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using QUAVOVEX.Sign.Class;
using static QUAVOVEX.Sign.Class.Global;

namespace QUAVOVEX.Sign.Sql
{
    /// <summary>
    /// Holds no database connection; each public method only returns SQL text, or an array of it,
    /// for a caller to run.
    /// </summary>
    class Sql_ginus
    {
        String testsql_insert처리스크립트 = "";

        /// <summary>
        /// Defaults to PNX; once 테이블스키마적용 switches it to MED it never switches back, so the change
        /// lasts for the life of this instance.
        /// </summary>
        String 테이블스키마 = "PNX";
        /// <summary>
        /// Reads the configured server user on every call and returns the schema name that each
        /// query puts in front of its table or view.
        /// </summary>
        public String 테이블스키마적용()
        {
            if (configData.dic_configData["SERVER_SET|USER"].ToString() == "cst998") 테이블스키마 = "MED";

            return 테이블스키마;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a SQL string literal, for example
        /// O'Neil becomes O''Neil; null is returned as null.
        /// </summary>
        private static string 따옴표처리(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Matches the ID without regard to case and keeps only rows valid today, meaning FR_YMD is
        /// on or before today and to_ymd is strictly after it; decode turns FLAG 'Y' into retire 0
        /// and any other value into 1.
        /// </summary>
        public String Idsearch(string id)
        {
            return "SELECT id as idnumber," +
                " NAME  as name," +
                " ''as officecode," +
                " DEPTCODE  as deptcode ," +
                " ''  as wardcode ," +
                " ''  as drcode," +
                " decode(FLAG,'Y', 0, 1)  as retire  " +
               " FROM " + 테이블스키마적용() + ".V_SIGN_IDSEARCH where HOSPITAL_NO = '" + configData.dic_configData["HOSPITAL_NO"] + "' and (FR_YMD <= '" + DateTime.Now.ToString("yyyyMMdd") + "' and to_ymd > '" + DateTime.Now.ToString("yyyyMMdd") + "') and upper(ID) = upper('" + 따옴표처리(id) + "')";
        }
        /// <summary>
        /// Uses the same columns and validity window as Idsearch, but reads V_SIGN_LOGIN and also
        /// requires PW to equal the string that Common.MD5return gives for pw; the password itself
        /// never appears in the SQL.
        /// </summary>
        public String Login(string id, string pw)
        {
            return "SELECT id as idnumber," +
                " NAME  as name," +
                " ''as officecode," +
                " DEPTCODE  as deptcode ," +
                " ''  as wardcode ," +
                " ''  as drcode," +
                " decode(FLAG,'Y', 0, 1)  as retire" +
                " FROM " + 테이블스키마적용() + ".V_SIGN_LOGIN where HOSPITAL_NO = '" + configData.dic_configData["HOSPITAL_NO"] + "' and (FR_YMD <= '" + DateTime.Now.ToString("yyyyMMdd") + "' and to_ymd > '" + DateTime.Now.ToString("yyyyMMdd") + "')" +
                " and upper(ID) = upper('" + 따옴표처리(id) + "') and PW = '" + Common.MD5return(pw) + "'";
        }

        /// <summary>
        /// Returns department code and name pairs under the aliases 코드 and 명, limited to this
        /// hospital and to rows valid today.
        /// </summary>
        public String 접수진료과목종류()
        {
            return "select DEPTCODE  as 코드, DEPTNAME  as 명 " +
                " FROM " + 테이블스키마적용() + ".V_SIGN_DEPT where HOSPITAL_NO = '" + configData.dic_configData["HOSPITAL_NO"] + "' and (FR_YMD <= '" + DateTime.Now.ToString("yyyyMMdd") + "' and to_ymd > '" + DateTime.Now.ToString("yyyyMMdd") + "')";
        }


        /// <summary>
        /// Same code/name shape and date window as the department query, read from V_SIGN_WARD.
        /// </summary>
        public String 병동종류()
        {
            return "select WARDCODE  as 코드, WARDNAME  as 명 FROM " + 테이블스키마적용() + ".V_SIGN_WARD where HOSPITAL_NO = '" + configData.dic_configData["HOSPITAL_NO"] + "' and  (FR_YMD <= '" + DateTime.Now.ToString("yyyyMMdd") + "' and to_ymd > '" + DateTime.Now.ToString("yyyyMMdd") + "')";
        }
        /// <summary>
        /// Same code/name shape and date window, read from V_SIGN_DR for doctors.
        /// </summary>
        public String 의사목록()
        {

            return "select DRCODE as 코드, DRNAME as 명 FROM " + 테이블스키마적용() + ".V_SIGN_DR where HOSPITAL_NO = '" + configData.dic_configData["HOSPITAL_NO"] + "' and  (FR_YMD <= '" + DateTime.Now.ToString("yyyyMMdd") + "' and to_ymd > '" + DateTime.Now.ToString("yyyyMMdd") + "')";
        }



        /// <summary>
        /// Shared by the three list builders, and each one overwrites it before use in a different
        /// shape: 외래리스트 ends it with "and ", 입원리스트 gives a complete condition (or 1=1), and 수술리스트
        /// starts it with "and".
        /// </summary>
        private string 병원번호포함 = "";
        /// <summary>
        /// Each optional filter argument is turned into an " AND ..." fragment, or left empty when
        /// blank, so the WHERE clause grows only with the filters the caller actually filled in.
        /// </summary>
        public string 외래리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string wardcode = "")
        {
            // For the cst72 server user the hospital condition is left out, so rows from every
            // hospital in V_SIGN_PDO are returned.
            if (configData.dic_configData["SERVER_SET|USER"].ToString() != "cst72") 병원번호포함 = " HOSPITAL_NO = '" + Global.configData.dic_configData["HOSPITAL_NO"] + "' and ";
            else 병원번호포함 = " ";

            // Department and ward codes are joined as given, without quote doubling, while patient
            // number, name and age are quote-doubled and matched as substrings with LIKE '%...%'.
            cb_out_clinic_name = cb_out_clinic_name == "" ? "" : " AND DEPTCODE  = '" + cb_out_clinic_name + "' ";
            txt_out_patid = txt_out_patid == "" ? "" : " AND PT_NO  LIKE '%" + 따옴표처리(txt_out_patid) + "%' ";
            txt_out_name = txt_out_name == "" ? "" : " AND PT_NAME  LIKE '%" + 따옴표처리(txt_out_name) + "%' ";
            txt_out_age = txt_out_age == "" ? "" : " AND PT_AGE  LIKE '%" + 따옴표처리(txt_out_age) + "%' ";

            wardcode = wardcode == "" ? "" : " AND WARDCODE  = '" + wardcode + "' ";

            // An empty end date means today; dashes are stripped so a yyyy-MM-dd picker value
            // becomes yyyyMMdd, matching ORDERDATE.
            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyyMMdd") : datepicker.Replace("-", "");
            // An empty start date takes the end date, so with no dates at all the range is just
            // today to today.
            from_datepicker = from_datepicker == "" ? datepicker : from_datepicker.Replace("-", "");
            // The closing quote after the end date is left off on purpose; the final query adds it
            // right after the datepicker fragment.
            datepicker = " BETWEEN '" + from_datepicker + "' AND '" + datepicker;

            string ptsearch_col = "";
            string ptsearch_join = "";

            // Type O asks ptsearch for an empty ward and room, an empty 수술명 and DR_NAME after the
            // shared patient columns.
            ptsearch(out ptsearch_col, out ptsearch_join, "O", cb_out_clinic_name, datepicker);


            // Column aliases are the grid's headers; ORDER BY refers to the 진료일 alias, so the
            // newest visit comes first, then patient number.
            return "select 'false' AS Sel, '" + Global.configData.dic_configData["HOSPITAL_NO"] + "' as HOSPITAL_NO,PT_NO as 환자번호,PT_NAME  as 성명,BIRTH_YMD as 생년월일 ,DEPTCODE  as 진료과 , PT_SEX  as 성별, PT_AGE  as 나이, DRNAME  as 의사,  TO_CHAR(TO_DATE( ORDERDATE, 'YYYYMMDD'), 'YYYY-MM-DD') as 진료일,BI  as  보험구분, DXNAME  as 진단명\r\n" +
                ptsearch_col + "\r\n" +
                "                        FROM " + 테이블스키마적용() + ".V_SIGN_PDO " +
                "\r\n" + ptsearch_join + "                        where " + 병원번호포함 + " ORDERDATE  " + datepicker + "'" + cb_out_clinic_name + txt_out_patid + txt_out_name + txt_out_age + wardcode + " order by 진료일 desc, 환자번호 asc";
        }

        /// <summary>
        /// Builds the inpatient list with the same filter fragments as 외래리스트, but reads V_SIGN_PDI
        /// and filters on admission dates.
        /// </summary>
        public string 입원리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string wardcode = "")
        {

            //테스트용
            if (Debugger.IsAttached) Global.configData.dic_configData["HOSPITAL_NO"] = "05535911";

            // Here the hospital condition has no leading or trailing AND, and the cst72 case uses
            // 1=1, because every later fragment starts with AND and needs a condition in front of
            // it.
            if (configData.dic_configData["SERVER_SET|USER"].ToString() != "cst72") 병원번호포함 = " HOSPITAL_NO = '" + Global.configData.dic_configData["HOSPITAL_NO"] + "' ";
            else 병원번호포함 = " 1=1 ";

            cb_out_clinic_name = cb_out_clinic_name == "" ? "" : " AND DEPTCODE  = '" + cb_out_clinic_name + "' ";
            txt_out_patid = txt_out_patid == "" ? "" : " AND PT_NO  LIKE '%" + 따옴표처리(txt_out_patid) + "%' ";
            txt_out_name = txt_out_name == "" ? "" : " AND PT_NAME  LIKE '%" + 따옴표처리(txt_out_name) + "%' ";
            txt_out_age = txt_out_age == "" ? "" : " AND PT_AGE  LIKE '%" + 따옴표처리(txt_out_age) + "%' ";

            wardcode = wardcode == "" ? "" : " AND WARDCODE  = '" + wardcode + "'";

            // With an end date the admission date is matched in a range, with dashes removed from
            // both the column and the inputs; with no end date the list holds patients admitted on
            // or before today and discharged on or after today.
            if (datepicker != "")
            {
                from_datepicker = from_datepicker == "" ? datepicker : from_datepicker; //기간설정없는 쿼리 추가
                datepicker = " AND REPLACE(ADMISSIONDATE,'-','') BETWEEN '" + from_datepicker.Replace("-", "") + "' AND '" + datepicker.Replace("-", "") + "' ";
            }
            else
                datepicker = " AND (ADMISSIONDATE <= '" + DateTime.Now.ToString("yyyyMMdd") + "' and DISCHARGEDATE >= '" + DateTime.Now.ToString("yyyyMMdd") + "')";

            String ptsearch_col = "";
            String ptsearch_join = "";

            ptsearch(out ptsearch_col, out ptsearch_join, "I", cb_out_clinic_name, datepicker);


            String query =  "select 'false' AS Sel, '" + Global.configData.dic_configData["HOSPITAL_NO"] + "' as HOSPITAL_NO, WARDCODE  as 병동,ROOMCODE  as 호실,PT_NO  as 환자번호,PT_NAME  as 성명,BIRTH_YMD  as 생년월일,DEPTCODE  as 재원과,PT_SEX  as 성별,PT_AGE  as 나이, DRNAME as 의사,  TO_CHAR(TO_DATE( ADMISSIONDATE, 'YYYYMMDD'), 'YYYY-MM-DD') as 입원일,BI  as 보험구분,DXNAME  as 진단명\r\n" +
         ptsearch_col + "\r\n" +
         "                        FROM " + 테이블스키마적용() + ".V_SIGN_PDI " + "\r\n" + ptsearch_join +
         " where " + 병원번호포함 + " " + datepicker + cb_out_clinic_name + txt_out_patid + txt_out_name + txt_out_age + wardcode + " order by 입원일 desc , 환자번호 asc ";

            return query;
        }


        /// <summary>
        /// Builds the surgery list from V_SIGN_OPS with the same filters and date handling as
        /// 외래리스트, applied to OPDATE.
        /// </summary>
        public String 수술리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string wardcode = "")
        {
            // This form starts with "and" because it is placed after the OPDATE range, not
            // straight after WHERE.
            if (configData.dic_configData["SERVER_SET|USER"].ToString() != "cst72") 병원번호포함 = " and HOSPITAL_NO = '" + Global.configData.dic_configData["HOSPITAL_NO"] + "' ";
            else 병원번호포함 = " ";

            cb_out_clinic_name = cb_out_clinic_name == "" ? "" : " AND DEPTCODE  = '" + cb_out_clinic_name + "' ";
            txt_out_patid = txt_out_patid == "" ? "" : " AND PT_NO  LIKE '%" + 따옴표처리(txt_out_patid) + "%' ";
            txt_out_name = txt_out_name == "" ? "" : " AND PT_NAME  LIKE '%" + 따옴표처리(txt_out_name) + "%' ";
            txt_out_age = txt_out_age == "" ? "" : " AND PT_AGE  LIKE '%" + 따옴표처리(txt_out_age) + "%' ";

            wardcode = wardcode == "" ? "" : " AND WARDCODE  = '" + wardcode + "'";

            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyyMMdd") : datepicker.Replace("-", "");
            from_datepicker = from_datepicker == "" ? datepicker : from_datepicker.Replace("-", "");
            // As in 외래리스트, the closing quote is added by the query text that follows.
            datepicker = " BETWEEN '" + from_datepicker + "' AND '" + datepicker;


            string ptsearch_col = "";
            string ptsearch_join = "";

            ptsearch(out ptsearch_col, out ptsearch_join, "E", cb_out_clinic_name, datepicker);

            // Rows with FLAG C are always left out; IPDOPD is returned so 데이터저장 can later record
            // inpatient or outpatient for a surgery document.
            String query = "select 'false' as Sel, '" + Global.configData.dic_configData["HOSPITAL_NO"] + "' as HOSPITAL_NO, WARDCODE  as 병동,''  as 호실,PT_NO  as 환자번호, PT_NAME  as 성명,BIRTH_YMD   as 생년월일 ,  TO_CHAR(TO_DATE( OPDATE, 'YYYYMMDD'), 'YYYY-MM-DD')  as 수술일자,TO_CHAR(TO_DATE( CONFIRMDATE, 'YYYYMMDD'), 'YYYY-MM-DD') as 확정일자,DEPTCODE  as 수술과,PT_SEX  as 성별, PT_AGE  as 나이, DRNAME  as 의사, BI  as 보험구분, DXNAME as 진단명, OPNAME  as 수술명 , IPDOPD  as IPDOPD\r\n" +
          ptsearch_col + "\r\n" +
                    "                        FROM " + 테이블스키마적용() + ".V_SIGN_OPS " + "\r\n" + ptsearch_join +
                    "                        WHERE FLAG  != 'C' " +
                    "\r\n" + "                        and OPDATE  " + datepicker + "' " + 병원번호포함 + " " + cb_out_clinic_name + txt_out_patid + txt_out_name + txt_out_age + wardcode + " order by 수술일자 desc, 환자번호 asc ";

            return query;
        }

        /// <summary>
        /// Fills two out strings: extra select columns that come straight after each list's main
        /// columns, and a join fragment, which is always left empty.
        /// </summary>
        private void ptsearch(out string ptsearch_col, out string ptsearch_join, string type, string clinic_code, string datepicker)
        {
            // Only the first six characters of PT_JUMIN_NO are shown, followed by a fixed mask;
            // the column list starts with a comma because it is added after the main select list.
            ptsearch_col = ",\r\n" +
                "                             substr(PT_JUMIN_NO,1,6) || '-*******'  AS JUMIN_NO,\r\n" +
                 "                              BIRTH_YMD  AS PT_BIRTHDAY,\r\n" +
                " PT_ADDRESS  AS PT_ADDRESS,\r\n" +
                " PT_PHONE  AS PT_PHONE,\r\n" +
                " PT_HOME_PHONE  AS PT_HOME_PHONE,\r\n" +
                " PT_EMAIL  AS PT_EMAIL,\r\n" +
                " DEPTCODE  AS DEPT";
            // The two if blocks are separate, so a call adds ward/room columns from the first
            // block (for O or I) and then either the E columns or the 수술명/DR_NAME pair from the
            // second block.
            if (type == "O")
                ptsearch_col = ptsearch_col + ",\r\n" +
                "                                '' AS WARD,\r\n" +
                 "                                '' AS ROOM\r\n" +
                 "                                ";
            else if (type == "I")
                ptsearch_col = ptsearch_col + ",\r\n" +
                "                                WARDCODE  AS WARD,\r\n" +
                "                                ROOMCODE  AS ROOM\r\n" +
                 "                                ";

            if (type == "E") //수술
                ptsearch_col = ptsearch_col + ",\r\n" +
                "                              DRNAME  AS DR_NAME,\r\n" +
                "                                WARDCODE  AS WARD,\r\n" +
                "                                ''  AS ROOM\r\n" +
                 "                               ";
            else ptsearch_col = ptsearch_col + ",\r\n" +
                "                                '' AS 수술명,\r\n" +
                 "                               DRNAME  AS DR_NAME\r\n" +
                 "                               ";

            ptsearch_join = "";
        }

        /// <summary>
        /// Lists signed documents from SIGN_DETAIL for this hospital; each date bound is optional
        /// on its own, and WRK_YMD has its dashes removed before comparing.
        /// </summary>
        public string 사인리스트(string dtp_from_date, string dtp_to_date, string txt_patid = "", string cb_dept = "", string cb_ward = "", string txt_patname = "", string wardcode = "")
        {

            //테스트용
            if (Debugger.IsAttached) Global.configData.dic_configData["HOSPITAL_NO"] = "05535911";

            txt_patid = txt_patid == "" ? "" : " AND t1.PT_NO like '%" + 따옴표처리(txt_patid) + "%' ";
            cb_dept = cb_dept == "" ? "" : " AND t1.DEPTCODE = '" + cb_dept + "' ";

            dtp_from_date = dtp_from_date == "" ? "" : " and REPLACE(WRK_YMD,'-','') >= '" + dtp_from_date.Replace("-", "") + "' ";
            dtp_to_date = dtp_to_date == "" ? "" : " and REPLACE(WRK_YMD,'-','') <= '" + dtp_to_date.Replace("-", "") + "' ";

            cb_ward = cb_ward == "" ? "" : " AND t1.WARDCODE  = '" + cb_ward + "' ";

            txt_patname = txt_patname == "" ? "" : " AND t1.PT_NAME like '%" + 따옴표처리(txt_patname) + "%' ";

            // Matching CONT ending in _00.jpg keeps just the first page image of each document,
            // since 데이터저장 names pages _00, _01 and so on, so each document appears once.
            return "select 'false' as Sel," +
                "HOSPITAL_NO as HOSPITAL_NO ," +
                "t1.PT_NO as 환자번호, " +
                "t1.PT_NAME as 환자명," +
                "t1.CLINIC_TYPE as \"입원/외래\"\r\n" +
                        ",CLINIC_YMD AS \"입원/진료일\"\r\n" +
                        ",DEPTCODE as 진료과 , " +
                        "FORM_NAME as 서식명, " +
                        "\"WRK_USER\" as 작성자, " +
                        " TO_CHAR(TO_DATE( t1.WRK_YMD, 'YYYYMMDD'), 'YYYY-MM-DD')  || ' ' || \"WRK_TMS\" as 작성일시 , t1.CONT as 경로 , '' as 서식지순번 " +
                        "from " + 테이블스키마적용() + ".SIGN_DETAIL t1\r\n" +
                        "where 1 = 1 and cont like '%_00.jpg' and use_yn ='Y' and HOSPITAL_NO = '" + Global.configData.dic_configData["HOSPITAL_NO"] + "' " + dtp_from_date + dtp_to_date + txt_patid + cb_dept + cb_ward + txt_patname + " order by 작성일시 DESC";
        }

        /// <summary>
        /// Takes the same filters as the string overload plus a form-name LIKE on docname, but
        /// writes the SQL fragments back into the passed ReportDTO fields, so the caller's object
        /// holds fragments, not raw values, after the call.
        /// </summary>
        public string 사인리스트(QUAVOVEX.Sign.Dto.ReportDTO reportDTO)
        {

            //테스트용
            if (Debugger.IsAttached) Global.configData.dic_configData["HOSPITAL_NO"] = "05535911";

            reportDTO.patid = reportDTO.patid == "" ? "" : " AND t1.PT_NO like '%" + 따옴표처리(reportDTO.patid) + "%' ";
            reportDTO.dept = reportDTO.dept == "" ? "" : " AND t1.DEPTCODE = '" + reportDTO.dept + "' ";

            reportDTO.from_date = reportDTO.from_date == "" ? "" : " and REPLACE(WRK_YMD,'-','') >= '" + reportDTO.from_date.Replace("-", "") + "' ";
            reportDTO.to_date = reportDTO.to_date == "" ? "" : " and REPLACE(WRK_YMD,'-','') <= '" + reportDTO.to_date.Replace("-", "") + "' ";

            reportDTO.ward = reportDTO.ward == "" ? "" : " AND t1.WARDCODE  = '" + reportDTO.ward + "' ";

            reportDTO.patname = reportDTO.patname == "" ? "" : " AND t1.PT_NAME like '%" + 따옴표처리(reportDTO.patname) + "%' ";
            reportDTO.docname = reportDTO.docname == "" ? "" : " AND t1.FORM_NAME like '%" + 따옴표처리(reportDTO.docname) + "%' ";

            return "select 'false' as Sel," +
                "HOSPITAL_NO as HOSPITAL_NO ," +
                "t1.PT_NO as 환자번호, " +
                "t1.PT_NAME as 환자명," +
                "t1.CLINIC_TYPE as \"입원/외래\"\r\n" +
                        ",CLINIC_YMD AS \"입원/진료일\"\r\n" +
                        ",DEPTCODE as 진료과 , " +
                        "FORM_NAME as 서식명, " +
                        "\"WRK_USER\" as 작성자, " +
                        " TO_CHAR(TO_DATE( t1.WRK_YMD, 'YYYYMMDD'), 'YYYY-MM-DD')  || ' ' || \"WRK_TMS\" as 작성일시 , t1.CONT as 경로 , '' as 서식지순번 " +
                        "from " + 테이블스키마적용() + ".SIGN_DETAIL t1\r\n" +
                        "where 1 = 1 and cont like '%_00.jpg' and use_yn ='Y' and HOSPITAL_NO = '" + Global.configData.dic_configData["HOSPITAL_NO"] + "' " + reportDTO.from_date + reportDTO.to_date + reportDTO.patid + reportDTO.dept + reportDTO.ward + reportDTO.patname + reportDTO.docname + " order by 작성일시 DESC";


        }

        /// <summary>
        /// Unlike 사인리스트, an empty start or end date becomes an equality with today, so with both
        /// empty only documents written today are listed.
        /// </summary>
        public string 사인리스트2(string dtp_from_date, string dtp_to_date, string cb_dept = "", string txt_patid = "", string name = "", string wardcode ="")
        {

            //테스트용
            if (Debugger.IsAttached) Global.configData.dic_configData["HOSPITAL_NO"] = "05535911";

            txt_patid = txt_patid == "" ? "" : " AND t1.PT_NO like '%" + 따옴표처리(txt_patid) + "%' ";
            cb_dept = cb_dept == "" ? "" : " AND t1.DEPTCODE = '" + cb_dept + "' ";

            dtp_from_date = dtp_from_date == "" ? " AND REPLACE(WRK_YMD,'-','') = '" + DateTime.Now.ToString("yyyyMMdd") + "' " : " and REPLACE(WRK_YMD,'-','') >= '" + dtp_from_date.Replace("-", "") + "' ";
            dtp_to_date = dtp_to_date == "" ? " AND REPLACE(WRK_YMD,'-','') = '" + DateTime.Now.ToString("yyyyMMdd") + "' " : " and REPLACE(WRK_YMD,'-','') <= '" + dtp_to_date.Replace("-", "") + "' ";
            wardcode = wardcode == "" ? "" : " AND t1.WARDCODE  = '" + wardcode + "' ";

            // A null or empty name is left unchanged; string concatenation in C# treats null as
            // empty, so no name condition is added.
            if (name != "" && name != null)
                name = " and t1.PT_NAME like '%" + 따옴표처리(name.Trim()) + "%' ";


            return "select 'false' as Sel," +
                "HOSPITAL_NO as HOSPITAL_NO ," +
                "t1.PT_NO as 환자번호, " +
                "t1.PT_NAME as 환자명," +
                "t1.CLINIC_TYPE as \"입원/외래\"\r\n" +
                        ",CLINIC_YMD AS \"입원/진료일\"\r\n" +
                        ",DEPTCODE as 진료과 , " +
                        "FORM_NAME as 서식명," +
                        "\"WRK_USER\" as 작성자," +
                        "\r\n TO_CHAR(TO_DATE( t1.WRK_YMD, 'YYYYMMDD'), 'YYYY-MM-DD') || ' ' || \"WRK_TMS\" as 작성일시  , t1.CONT as 경로 , '' as 서식지순번" +
                        "\r\n from " + 테이블스키마적용() + ".SIGN_DETAIL t1\r\n" +
                        "where 1 = 1 and cont like '%_00.jpg' and use_yn ='Y' and HOSPITAL_NO = '" + Global.configData.dic_configData["HOSPITAL_NO"] + "' " + dtp_from_date + dtp_to_date + txt_patid + cb_dept + name + wardcode + " order by 작성일시 DESC";


        }

        /// <summary>
        /// Ignores the date arguments and takes the work date, form code and seq from the
        /// pat_type_date, chart_code and pat_type_seq entries of the shared configuration, with
        /// extra patient and department filters.
        /// </summary>
        public string 사인리스트_ocrreturn_지누스(string dtp_from_date, string dtp_to_date, string txt_patid = "", string cb_dept = "", string cb_ward = "")
        {
            //테스트용
            if (Debugger.IsAttached) Global.configData.dic_configData["HOSPITAL_NO"] = "05535911";

            txt_patid = txt_patid == "" ? "" : " AND t1.PT_NO like '%" + 따옴표처리(txt_patid) + "%' ";
            cb_dept = cb_dept == "" || cb_dept == null ? "" : " AND t1.DEPTCODE = '" + cb_dept + "' ";

            return "select 'false' as Sel," +
                "HOSPITAL_NO as HOSPITAL_NO ," +
                "t1.PT_NO as 환자번호, " +
                "t1.PT_NAME as 환자명," +
                "t1.CLINIC_TYPE as \"입원/외래\"\r\n" +
                        ",CLINIC_YMD AS \"입원/진료일\"\r\n" +
                        ",DEPTCODE as 진료과 , " +
                        "FORM_NAME as 서식명, " +
                        "\"WRK_USER\" as 작성자, " +
                        " TO_CHAR(TO_DATE( t1.WRK_YMD, 'YYYYMMDD'), 'YYYY-MM-DD')  || ' ' || \"WRK_TMS\" as 작성일시 , t1.CONT as 경로 , '' as 서식지순번 " +
                        "from " + 테이블스키마적용() + ".SIGN_DETAIL t1\r\n" +
                        "where 1 = 1  and cont like '%_00.jpg'  and use_yn ='Y' and HOSPITAL_NO = '" + Global.configData.dic_configData["HOSPITAL_NO"] + "' and REPLACE(WRK_YMD,'-','') = '" + Global.configData.dic_configData["pat_type_date"].Replace("-", "") + "'  and form_knd = '" + Global.configData.dic_configData["chart_code"] + "'  and seq = '" + Global.configData.dic_configData["pat_type_seq"] + "' " + txt_patid + cb_dept + " order by 작성일시 DESC";
        }
        /// <summary>
        /// Returns two statements: ret[0] deletes every page of one document, and ret[1] stays null
        /// unless the document's form is a personal information consent form, in which case it
        /// resets crm_yn to N for the patient.
        /// </summary>
        public string[] 사인리스트_삭제(Dictionary<string, string> rowdata)
        {

            //테스트용
            if (Debugger.IsAttached) Global.configData.dic_configData["HOSPITAL_NO"] = "05535911";

            string[] ret = new string[2];
            // Removing _00.jpg from the stored path and matching the remaining prefix with a
            // trailing % catches every page row (_00, _01, ...) that 데이터저장 wrote for that
            // document.
            ret[0] = "delete from " + 테이블스키마적용() + ".SIGN_DETAIL\r\n" +
                "            WHERE HOSPITAL_NO = '" + rowdata["HOSPITAL_NO"] + "'\r\n" +
                "              AND PT_NO = '" + rowdata["환자번호"] + "'\r\n" +
                "              AND DBMS_LOB.SUBSTR(cont, DBMS_LOB.GETLENGTH(cont)) like '" + rowdata["경로"].Replace("_00.jpg", "") + "%'";

            string formnm = rowdata["경로"];
            // The path is cut from the first occurrence of the hospital number and split on
            // underscores; in 데이터저장's layout
            // hospital_patid_name_type_dept_date_formcode_writer_time, index 6 is the form code,
            // so none of the fields before it may contain an underscore.
            formnm = formnm.Substring(formnm.IndexOf(rowdata["HOSPITAL_NO"])).Split('_')[6];

            // Looks up the form name by code; if the code is not a key, FirstOrDefault gives a
            // default pair whose Value is null, and ret[1] is left null.
            formnm = MainViewer.dic_서식.FirstOrDefault(x => x.Key == formnm).Value;


            // A form counts as a consent form when its name contains all three of 개인, 정보 and 동의;
            // 데이터저장 uses the same test to set crm_yn to Y.
            if (formnm != null && formnm.Contains("개인") && formnm.Contains("정보") && formnm.Contains("동의"))
                ret[1] = "update " + 테이블스키마적용() + ".PMCPTBSM set crm_yn = 'N' where hos_org_no = '" + rowdata["HOSPITAL_NO"] + "' and pt_no = '" + rowdata["환자번호"] + "'";



            return ret;
        }

        /// <summary>
        /// Builds one INSERT ... SELECT that adds every form in dic_서식 not yet in SIGN_LIST for
        /// this hospital, with USE_YN set to Y.
        /// </summary>
        public string 서식목록_삽입(Dictionary<string, string> dic_서식)
        {
            //테스트용
            if (Debugger.IsAttached) Global.configData.dic_configData["HOSPITAL_NO"] = "05535911";

            string return_value = "INSERT INTO " + 테이블스키마적용() + ".SIGN_LIST(HOSPITAL_NO,FORM_KND,FORM_NAME,USE_YN) SELECT t1.HOSPITAL_NO,t1.FORM_KND,t1.FORM_NAME,'Y' FROM(";
            // Each entry becomes a SELECT ... FROM DUAL row joined by UNION ALL; for two forms the
            // inner text is SELECT ... UNION ALL SELECT ... UNION ALL, and the trailing UNION ALL
            // is trimmed below.
            foreach (KeyValuePair<string, string> item in dic_서식)
            {
                // When the form name contains a quote, the quotes are stripped from both key and
                // name, not doubled, so the stored name differs from the dictionary value.
                if (item.Value.Contains("'"))
                {
                    return_value = return_value + " SELECT '" + Global.configData.dic_configData["HOSPITAL_NO"] + "' AS HOSPITAL_NO , '" + item.Key.Replace("'", "") + "' as FORM_KND,'" + item.Value.Replace("'", "") + "' as FORM_NAME  FROM DUAL UNION ALL ";
                }
                else
                {
                    return_value = return_value + " SELECT '" + Global.configData.dic_configData["HOSPITAL_NO"] + "' AS HOSPITAL_NO , '" + item.Key + "' as FORM_KND,'" + item.Value + "' as FORM_NAME  FROM DUAL UNION ALL ";
                }
            }
            // With an empty dictionary there is no UNION ALL to find, LastIndexOf returns -1 and
            // Substring throws ArgumentOutOfRangeException.
            return_value = return_value.Substring(0, return_value.LastIndexOf("UNION ALL "));
            // The left outer join with the IS NULL test keeps only rows whose hospital and form
            // code are not already in SIGN_LIST, so running the statement again adds no
            // duplicates.
            return_value = return_value + ") t1 left OUTER JOIN " + 테이블스키마적용() + ".SIGN_LIST t2 ON t1.HOSPITAL_NO = t2.HOSPITAL_NO AND t1.FORM_KND = t2.FORM_KND WHERE t2.FORM_KND IS null";
            return return_value;
        }


        /// <summary>
        /// Returns one SIGN_DETAIL INSERT per page, plus a final crm_yn update for consent forms,
        /// and also changes file_set and rowdata in place: file_set[0] gets the file name and
        /// rowdata gets sign_code, sign_name and possibly a remapped 타입.
        /// </summary>
        public string[] 데이터저장(DateTime tn, string sign_code,string patid, string date, int page_count, string[] file_set, Dictionary<String, string> rowdata)
        {
            //서식코드 : 서식코드 또는 서식명
            //file_set[0] 파일명
            //file_set[1] 서버 업로드 경로
            //file_set[2] EMR DB 데이터INSERT 경로
            //rowdata["sign_code"] - EMR 서식코드 表기준 숫자str
            string[] 쿼리실행값 = null;
            // tp_out maps to 외래, tp_in to 입원, and any other 타입, tp_emergency included, to 수술.
            string gubun = rowdata["타입"] == "tp_out" ? "외래" : rowdata["타입"] == "tp_in" ? "입원" : "수술";
            //테스트처방화면 기초양식관리
            if (rowdata.ContainsKey("작성타입") && rowdata["타입"] == "tp_doc_temp_save")
            {
                gubun = rowdata["작성타입"];
                // For a saved template the 작성타입 text replaces gubun and 타입 is remapped, with
                // anything other than 외래 or 입원 becoming tp_emergency, so the date columns below
                // follow that branch.
                rowdata["타입"] = rowdata["작성타입"] == "외래" ? "tp_out" : rowdata["작성타입"] == "입원" ? "tp_in" : "tp_emergency";
            }

            string tempcode = "";
            string tempname = "";

            // A numeric sign_code is taken as the form code and its name is looked up, or left
            // empty; otherwise it is taken as the form name and its code is looked up by value,
            // which is null when no form has that name.
            bool result = int.TryParse(sign_code, out int n);
            if (result)
            {
                tempcode = sign_code;
                tempname = MainViewer.dic_서식.FirstOrDefault(x => x.Key == sign_code).Value ?? "";
            }
            else
            {
                tempcode = MainViewer.dic_서식.FirstOrDefault(x => x.Value == sign_code).Key;
                tempname = sign_code;
            }

            rowdata["sign_code"] = tempcode; //임시로 받은 티-프디 숫자 
            rowdata["sign_name"] = tempname; //티-프디 숫자 를 매핑한 명이 있을 경우 추가해주는 값

            // Both branches give
            // hospital_patid_name_gubun_dept_date_formcode_writer_yyyyMMddHHmmss, and an empty
            // writer_id becomes admin; 사인리스트_삭제 relies on this field order.
            if (result)
                file_set[0] = rowdata["HOSPITAL_NO"] + "_" + rowdata["patid"] + "_" + rowdata["성명"] + "_" + gubun + "_" + rowdata["dept"] + "_" + rowdata["date"].Replace("-", "") + "_" + sign_code + "_" + (rowdata["writer_id"] == "" ? "admin" : rowdata["writer_id"]) + "_" + tn.ToString("yyyyMMddHHmmss");
            else
                file_set[0] = rowdata["HOSPITAL_NO"] + "_" + rowdata["patid"] + "_" + rowdata["성명"] + "_" + gubun + "_" + rowdata["dept"] + "_" + rowdata["date"].Replace("-", "") + "_" +
                    MainViewer.dic_서식.FirstOrDefault(x => x.Value == sign_code).Key
                    + "_" + (rowdata["writer_id"] == "" ? "admin" : rowdata["writer_id"]) + "_" + tn.ToString("yyyyMMddHHmmss");

            // The placeholder texts in the upload path and the EMR path are replaced with the
            // patid argument, the department and the resolved form code; the INSERTs themselves
            // use rowdata["patid"].
            file_set[1] = file_set[1].Replace("환자번호교체str", patid);
            file_set[1] = file_set[1].Replace("dept교체str", rowdata["dept"]);
            file_set[1] = file_set[1].Replace("서식코드교체str", rowdata["sign_code"]);
            file_set[2] = file_set[2].Replace("환자번호교체str", patid);
            file_set[2] = file_set[2].Replace("dept교체str", rowdata["dept"]);
            file_set[2] = file_set[2].Replace("서식코드교체str", rowdata["sign_code"]);

            // The array gets one slot per page, plus one extra slot for the crm_yn update when the
            // form name marks a personal information consent form.
            쿼리실행값 = new string[page_count];
            if (rowdata["sign_name"].Contains("개인") && rowdata["sign_name"].Contains("정보") && rowdata["sign_name"].Contains("동의"))
                쿼리실행값 = new string[page_count + 1];

            for (int j = 0; j < page_count; j++)
            {
                // Values are positional, in SIGN_DETAIL's column order; the sequence number is one
                // more than the current MOSSCANM maximum for this hospital, form and patient (0 +
                // 1 = 1 when none exist), and the path ends with the page index padded to two
                // digits, so page 0 gives _00.jpg and page 11 gives _11.jpg.
                쿼리실행값[j] = " INSERT INTO " + 테이블스키마적용() + ".SIGN_DETAIL VALUES ('" + rowdata["HOSPITAL_NO"] + "','" + tempcode + "','" + tn.ToString("yyyyMMdd") + "','" + rowdata["patid"] + "','" + rowdata["dept"] + "','" + tn.ToString("yy") + "',(SELECT nvl(Max(seq_no),0) + 1 FROM " + 테이블스키마적용() + ".MOSSCANM WHERE HOS_org_no = '" + rowdata["HOSPITAL_NO"] + "' AND med_form_typ  = '" + tempcode + "' AND PT_NO = '" + rowdata["patid"] + "'),'" + 따옴표처리(Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + file_set[1] + file_set[0] + "_" + j.ToString().PadLeft(2, '0') + ".jpg") + "','" + tempname + "','" + 따옴표처리(rowdata["성명"]) + "'";
                if (gubun == "수술")
                    쿼리실행값[j] += ",'" + (rowdata["IPDOPD"] == "I" ? "입원" : "외래") + "'";
                else
                    쿼리실행값[j] += ",'" + gubun + "'";

                쿼리실행값[j] += ",'" + rowdata["date"] + "','" + 따옴표처리(rowdata["writer"] == "" ? "admin" : rowdata["writer"]) + "','" + tn.ToString("HH:mm:ss") + "','Y'";

                // For inpatients the admission date is the given date and the discharge date comes
                // from V_SIGN_PDI, with 29991231 standing in when it is null.
                if (rowdata["타입"] == "tp_in")//입원 프리셋 값 넣기
                {
                    쿼리실행값[j] += ",'" + rowdata["date"].Replace("-", "") + "',(select nvl(dischargedate,'29991231') FROM " + 테이블스키마적용() + ".V_SIGN_PDI where HOSPITAL_NO = '" + Global.configData.dic_configData["HOSPITAL_NO"] + "' AND PT_NO = '" + rowdata["patid"] + "' AND DEPTCODE  = '" + rowdata["dept"] + "' and ADMISSIONDATE = '" + rowdata["date"].Replace("-", "") + "') ";
                }
                else if (rowdata["타입"] == "tp_out")//외래 프리셋 값 넣기
                {
                    // An outpatient visit stores the same date as both the start and the end of
                    // the stay.
                    쿼리실행값[j] += ",'" + rowdata["date"].Replace("-", "") + "','" + rowdata["date"].Replace("-", "") + "'";
                }
                else if (rowdata["타입"] == "tp_emergency")  //response_dept 넘어오는 작성 구분값의 데이터가 tp_emergency 일 경우
                {
                    // An emergency inpatient's admission and discharge dates are read from the
                    // V_SIGN_PDI stay that includes the given date, while an emergency outpatient
                    // gets the given date twice; for any other 타입 no date pair is added.
                    if (rowdata["IPDOPD"] == "I")//입원
                    {
                        쿼리실행값[j] += ",(select ADMISSIONDATE FROM " + 테이블스키마적용() + ".V_SIGN_PDI where HOSPITAL_NO = '" + Global.configData.dic_configData["HOSPITAL_NO"] + "' AND PT_NO = '" + rowdata["patid"] + "' AND DEPTCODE  = '" + rowdata["dept"] + "' and ADMISSIONDATE <= '" + rowdata["date"].Replace("-", "") + "' and dischargedate >= '" + rowdata["date"].Replace("-", "") + "'),(select nvl(dischargedate,'29991231') FROM " + 테이블스키마적용() + ".V_SIGN_PDI where HOSPITAL_NO = '" + Global.configData.dic_configData["HOSPITAL_NO"] + "' AND PT_NO = '" + rowdata["patid"] + "' AND DEPTCODE  = '" + rowdata["dept"] + "' and ADMISSIONDATE <= '" + rowdata["date"].Replace("-", "") + "' and dischargedate >= '" + rowdata["date"].Replace("-", "") + "')";
                    }
                    else//외래
                    {
                        쿼리실행값[j] += ",'" + rowdata["date"].Replace("-", "") + "','" + rowdata["date"].Replace("-", "") + "'";
                    }
                }

                // The writer ID, or admin when it is empty, is the last value and closes the
                // VALUES list.
                쿼리실행값[j] += ",'" + (rowdata["writer_id"] == "" ? "admin" : rowdata["writer_id"]) + "')";
            }

            // Fills the extra slot reserved above, marking the patient's consent flag crm_yn as Y.
            if (rowdata["sign_name"].Contains("개인") && rowdata["sign_name"].Contains("정보") && rowdata["sign_name"].Contains("동의"))
                쿼리실행값[page_count] = "update " + 테이블스키마적용() + ".PMCPTBSM set crm_yn = 'Y' where hos_org_no = '" + rowdata["HOSPITAL_NO"] + "' and pt_no = '" + rowdata["patid"] + "'";

            return 쿼리실행값;
        }







    }
}
