/*
 * Builds SQL SELECT statements as plain strings, using Oracle functions such as DECODE, LISTAGG
 * and TO_CHAR, and returns them for the caller to run; no method here executes anything. Values
 * passed in go through EscapeSql before being placed between single quotes. The three list
 * builders share the private ptsearch helper, which returns an extra column block and a join block
 * that each caller places after its own column list and joins. Optional filters follow one
 * pattern: an empty string adds nothing, and any other value becomes an AND clause appended to the
 * WHERE text.
 */
using System;
using System.Linq;
using QUAVOVEX.Sign.Class;

namespace QUAVOVEX.Sign.Sql
{
    public class SqlLoad
    {
        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal, e.g. a'b
        /// becomes a''b; null comes back as null, which C# string concatenation then treats as
        /// empty.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Uppercases id before escaping and compares it with UPPER(idnumber), so the match ignores
        /// case; id must not be null, because ToUpper is called on it directly.
        /// </summary>
        public string Idsearch(string id)
        {
            return "select idnumber ,officecode, deptcode ,drcode, wardcode, name, retire  from DREAMER.BTC_EMPLOYEE t where UPPER(idnumber) = '" + EscapeSql(id.ToUpper()) + "'";
        }

        /// <summary>
        /// Both id and password are uppercased and compared with uppercased columns, so the
        /// password check ignores case too; a row comes back only when both match.
        /// </summary>
        public string Login(string id, string pw)
        {
            string sqlquery = "";
            sqlquery = "select idnumber ,officecode, deptcode ,drcode, wardcode, name, retire  from DREAMER.BTC_EMPLOYEE t where UPPER(idnumber) = '" + EscapeSql(id.ToUpper()) + "' and UPPER(password) = '" + EscapeSql(pw.ToUpper()) + "'";
            return sqlquery;
        }
        /// <summary>
        /// Unlike Login, the password is escaped but not uppercased and is compared as given with
        /// EN_CIT_PASSWORD, so that comparison depends on the exact case the caller passes.
        /// </summary>
        public string Login_en(string id, string pw)
        {
            return "select idnumber ,officecode, deptcode ,drcode, wardcode, name, retire  from DREAMER.BTC_EMPLOYEE t where UPPER(idnumber) = '" + EscapeSql(id.ToUpper()) + "' and EN_CIT_PASSWORD = '" + EscapeSql(pw) + "'";
        }
        /// <summary>
        /// Matches IDNUMBER exactly, without the uppercasing used by Idsearch and Login, so the
        /// value must be in its stored case.
        /// </summary>
        public string 로그인유저이름(string 로그인유저)
        {
            string str = "SELECT NAME FROM DREAMER.BTC_EMPLOYEE WHERE IDNUMBER = '" + EscapeSql(로그인유저) + "'";
            return str;
        }

        /// <summary>
        /// Returns the same two-column shape (코드, 명) as 병동종류 and 의사목록, so callers can bind all
        /// three the same way; rows with a NULL clinicflag are dropped as well, since != never
        /// holds for NULL in SQL.
        /// </summary>
        public string 접수진료과목종류()
        {
            string str = "select DEPTCODE as 코드,DEPTNAMEK as 명 from DREAMER.BTC_DEPT where clinicflag !='0' order by DEPTNAMEK";
            return str;
        }

        public string 병동종류()
        {
            // Only wards whose useflag is not '0' are listed; there is no ORDER BY, so row order
            // is left to the database.
            string str = "select WARDCODE as 코드,WARDNAME as 명 from DREAMER.BTC_WARD where useflag !='0'";
            return str;
        }


        public string 의사목록()
        {
            // Lists employees that have a DRCODE and RETIRE = '0', the same RETIRE condition the
            // list queries use when joining BTC_EMPLOYEE.
            string str = "select DRCODE as 코드,name as 명 from DREAMER.BTC_EMPLOYEE where drcode is not null and RETIRE = '0'";
            return str;
        }

        /// <summary>
        /// Queries PDO_MASTER over an ORDERDATE range, with the optional filters and the extra
        /// columns and joins from ptsearch.
        /// </summary>
        public string 외래리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "",string wardcode ="")
        {
            // The parameter variables are reused to hold finished SQL fragments, so from here on
            // they contain clause text rather than raw values; patient id and name match with LIKE
            // and wildcards on both sides, while department, age and ward need an exact match.
            cb_out_clinic_name = cb_out_clinic_name == "" ? "" : "AND O.DEPTCODE = '" + EscapeSql(cb_out_clinic_name) + "' ";
            txt_out_patid = txt_out_patid == "" ? "" : "AND O.PTNO LIKE '%" + EscapeSql(txt_out_patid) + "%' ";
            txt_out_name = txt_out_name == "" ? "" : "AND O.SNAME LIKE '%" + EscapeSql(txt_out_name) + "%' ";
            txt_out_age = txt_out_age == "" ? "" : "AND O.AGE = '" + EscapeSql(txt_out_age) + "' ";
            wardcode = wardcode == "" ? "" : " AND O.WARDCODE  = '" + EscapeSql(wardcode)  + "' ";
            string ptsearch_type = "";
            string ptsearch_table = "";
            // Order matters: the end date defaults to today first, then the start date defaults to
            // the end date, so two empty pickers give a one-day range from today to today.
            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyy-MM-dd") : datepicker;
            from_datepicker = from_datepicker == "" ? datepicker : from_datepicker;
            // The "O" type makes ptsearch add empty WARD and ROOM columns and a diagnosis join
            // tied to ORDERDATE.
            ptsearch(out ptsearch_type, out ptsearch_table, "O", cb_out_clinic_name, from_datepicker, datepicker);


            // The P and D aliases used in the column list come from the joins ptsearch returns, so
            // ptsearch_table has to sit between the BTC_EMPLOYEE join and WHERE; DISTINCT
            // collapses identical rows that the joins can produce.
            string query = "SELECT DISTINCT '' AS Sel,\r\n                   O.PTNO AS 환자번호,\r\n                   O.SNAME AS 성명,\r\n                    P.JUMIN1 AS 생년월일,\r\n                   '' AS 진,   \r\n                   '' AS 임,\r\n                   '' AS 처,\r\n                   O.DEPTCODE AS 진료과,\r\n                   O.SEX AS 성별,\r\n                   O.AGE AS 나이,\r\n                   E.NAME  AS 의사,\r\n                   O.ORDERDATE AS 진료일,\r\n                   O.BI AS 보험구분,\r\n                   O.ACCOUNTDATE AS ACCOUNTDATE\r\n                    " + ptsearch_type + @"
            FROM DREAMER.PDO_MASTER O
            LEFT OUTER JOIN DREAMER.BTC_EMPLOYEE E
                       ON O.DRCODE = E.DRCODE  AND E.RETIRE = '0'
            " + ptsearch_table + @"
            WHERE O.ORDERDATE BETWEEN '"+EscapeSql(from_datepicker)+"' AND '"+EscapeSql(datepicker)+"'"+cb_out_clinic_name+txt_out_patid+txt_out_name+txt_out_age+wardcode+" ORDER BY 진료일 DESC  , 환자번호 ASC";
            return query;
        }

        /// <summary>
        /// Queries PDI_MASTER with the same optional filters as 외래리스트, but the date condition
        /// depends on whether datepicker is empty.
        /// </summary>
        public string 입원리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string wardcode = "")
        {
            cb_out_clinic_name = cb_out_clinic_name == "" ? "" : "AND O.DEPTCODE = '" + EscapeSql(cb_out_clinic_name) + "' ";
            txt_out_patid = txt_out_patid == "" ? "" : "AND O.PTNO LIKE '%" + EscapeSql(txt_out_patid) + "%' ";
            txt_out_name = txt_out_name == "" ? "" : "AND O.SNAME LIKE '%" + EscapeSql(txt_out_name) + "%' ";
            txt_out_age = txt_out_age == "" ? "" : "AND O.AGE = '" + EscapeSql(txt_out_age) + "' ";
            wardcode = wardcode == "" ? "" : " AND O.WARDCODE  = '" + EscapeSql(wardcode) + "' ";
            string ptsearch_type = "";
            string ptsearch_table = "";
            string 날자검색구간 = "";

            // With an end date, rows are limited to ADMISSIONDATE between from_datepicker and
            // datepicker, and an empty start falls back to the end date.
            if (datepicker != "")
            {
                datepicker = datepicker == "" ? DateTime.Now.ToString("yyyy-MM-dd") : datepicker;
                from_datepicker = from_datepicker == "" ? datepicker : from_datepicker;

                날자검색구간 = " AND O.ADMISSIONDATE BETWEEN '" + EscapeSql(from_datepicker) + "' AND '" + EscapeSql(datepicker) + "' ";
            }
            else if (datepicker == "")
            {
                // Without an end date, the clause keeps rows admitted on or before today whose
                // DISCHARGEDATE is today or later; a blank discharge date trims to empty, which
                // Oracle treats as NULL, so DECODE turns it into '29991212' and the row passes.
                날자검색구간 = " AND (O.ADMISSIONDATE <= '" + DateTime.Now.ToString("yyyy-MM-dd") + "' and DECODE(trim(DISCHARGEDATE),'','29991212',DISCHARGEDATE) >= '" + DateTime.Now.ToString("yyyy-MM-dd") + "') ";
            }
            // The "I" type makes ptsearch add WARDCODE and ROOMCODE columns and a diagnosis join
            // tied to ADMISSIONDATE.
            ptsearch(out ptsearch_type, out ptsearch_table, "I", cb_out_clinic_name, from_datepicker, datepicker);


            // The AmFlag0, AmFlag2 and AmFlag3 conditions always apply; the date clause is
            // appended last, after the optional filters, and starts with its own AND.
            string query = @"SELECT '' AS Sel,
                   O.WARDCODE AS 병동,
                   O.ROOMCODE AS 호실,
                   O.PTNO AS 환자번호,
                   O.SNAME AS 성명,
                    P.JUMIN1 AS 생년월일,
                   '' AS 진,   
                   '' AS 임,
                   '' AS 처,
                   O.DEPTCODE AS 재원과,
                   O.SEX AS 성별,
                   O.AGE AS 나이,
                   E.NAME  AS 의사,
                   O.ADMISSIONDATE AS 입원일,
                   O.BI AS 보험구분,
                   to_char(O.uniqueno) as uniqueno,
                   trim(O.dischargedate) as dischargedate
                   " + ptsearch_type + @"
            FROM DREAMER.PDI_MASTER O
            LEFT OUTER JOIN DREAMER.BTC_EMPLOYEE E
                       ON O.DRCODE = E.DRCODE  AND E.RETIRE = '0'
            " + ptsearch_table + " WHERE O.AmFlag0 <> '1' AND O.AmFlag2  In ('0', 'M') AND O.AmFlag3   = '0'  " + cb_out_clinic_name + txt_out_patid + txt_out_name + txt_out_age + wardcode + 날자검색구간+" ORDER BY 입원일 DESC , 병동,호실 DESC , 환자번호 ASC";
            return query;
        }
        /// <summary>
        /// Queries OPR_SCHEDULE over an OPDATE range, with the same filters and date defaults as
        /// 외래리스트.
        /// </summary>
        public string 수술리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string wardcode = "")
        {
            cb_out_clinic_name = cb_out_clinic_name == "" ? "" : "AND O.DEPTCODE = '" + EscapeSql(cb_out_clinic_name) + "' ";
            txt_out_patid = txt_out_patid == "" ? "" : "AND O.PTNO LIKE '%" + EscapeSql(txt_out_patid) + "%' ";
            txt_out_name = txt_out_name == "" ? "" : "AND O.SNAME LIKE '%" + EscapeSql(txt_out_name) + "%' ";
            txt_out_age = txt_out_age == "" ? "" : "AND O.AGE = '" + EscapeSql(txt_out_age) + "' ";
            wardcode = wardcode == "" ? "" : " AND O.WARDCODE  = '" + EscapeSql(wardcode) + "' ";

            string ptsearch_type = "";
            string ptsearch_table = "";
            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyy-MM-dd") : datepicker;
            from_datepicker = from_datepicker == "" ? datepicker : from_datepicker;
            // The "E" type makes ptsearch skip the diagnosis join and its 진단명 column, since this
            // query already takes 진단명 and 수술명 from the two OPR_DXOPNAME joins.
            ptsearch(out ptsearch_type, out ptsearch_table, "E", cb_out_clinic_name, from_datepicker, datepicker);

            // T2 takes the row with DXOPFLAG 'D' and PRIMARYDXFLAG '1', T3 the row with DXOPFLAG
            // 'O' and PRIMARYOPFLAG '1'; 수술명 uses T3.acronymname and falls back to T3.ICDNAME when
            // it is null or empty.
            string query = @"
select 
       '' AS Sel,
        O.WARDCODE AS 병동,
       O.ROOMCODE AS 호실,
       O.PTNO AS 환자번호,
       O.SNAME AS 성명, 
      P.JUMIN1 AS 생년월일,
       '' AS 임,
       '' AS 처,
       O.OPDATE AS 수술일자,
       O.CONFIRMDATE AS 확정일자,
       O.SURGEONNAME AS 집도의1,
       T2.ICDNAME AS 진단명,
       decode(T3.acronymname,null,T3.ICDNAME,'',T3.ICDNAME,T3.acronymname) AS 수술명,
       T3.DEPTCODE AS 수술과,
       O.SEX AS 성별,
       O.AGE AS 나이,
       O.SURGEONNAME  AS 의사,
       '' AS ""입원/진료일"",
       '' AS 주치의1과목,
       '' AS 집도의1전문,
       '' AS 집도의1진료,    
       '' AS 집도의2,
       '' AS 주치의2과목,
       '' AS 집도의2전문,
       '' AS 집도의2진료,
       O.IPDOPD,
       O.SURGEONID,
       O.BI AS 보험구분
        " + ptsearch_type + @"
from DREAMER.OPR_SCHEDULE O
LEFT OUTER JOIN DREAMER.OPR_DXOPNAME T2
           ON O.PTNO = T2.PTNO
           AND O.OPID = T2.OPID
           AND T2.DXOPFLAG = 'D' 
           AND T2.PRIMARYDXFLAG = '1'
LEFT OUTER JOIN DREAMER.OPR_DXOPNAME T3
           ON O.PTNO = T3.PTNO
           AND O.OPID = T3.OPID
           AND T3.DXOPFLAG = 'O' 
           AND T3.PRIMARYOPFLAG = '1'
" + ptsearch_table + @"
WHERE CANCELFLAG = '0'AND O.OPDATE BETWEEN '"+EscapeSql(from_datepicker)+"' AND '"+EscapeSql(datepicker)+"'"+cb_out_clinic_name+txt_out_patid+txt_out_name+wardcode+txt_out_age+" ORDER BY 수술일자 DESC  , 병동,호실 DESC  , 환자번호 ASC";
            // When the configuration entry SERVER_SET|USER equals "cst2", the finished query is
            // wrapped so rows sharing the partition columns get all their 수술명 values joined by ' /
            // ', and the outer DISTINCT merges rows that became identical; two rows with 수술명 A and
            // B become one row showing 'A / B' when their other columns match.
            if(Global.configData.dic_configData["SERVER_SET|USER"] == "cst2")
            {
                // The outer column list names the aliases ptsearch produces for type E (JUMIN_NO,
                // PT_BIRTHDAY, DEPT, WARD, DR_NAME and others), so renaming them there breaks this
                // wrapper; JUMIN_NO_ALL and DR_CODE are not listed and are dropped.
                query = "select Distinct Sel,병동, 호실,환자번호,성명, 생년월일,임,처,수술일자,확정일자,집도의1,진단명, LISTAGG(수술명, ' / ') WITHIN GROUP(ORDER BY 수술명) OVER(PARTITION BY 병동,호실,환자번호,성명,생년월일,수술일자,진단명,수술과,의사) AS 수술명\r\n,수술과,성별,나이,의사,\"입원/진료일\",주치의1과목,집도의1전문,집도의1진료,집도의2,주치의2과목,집도의2전문,집도의2진료,IPDOPD,SURGEONID,보험구분,JUMIN_NO,PT_BIRTHDAY,PT_ADDRESS,PT_PHONE,PT_HOME_PHONE,PT_EMAIL,DEPT,WARD,ROOM,DR_NAME from ( "+query+" )";
            }
            return query;
        }

        /// <summary>
        /// Lists EMR_M_CHARTMASTER rows with DELFLAG '0' whose CHARTCD starts with JA and whose
        /// WRITEYMD lies between the two dates, compared as text; the dates have no default here,
        /// and since Oracle treats '' as NULL an empty date matches no rows.
        /// </summary>
        public string 사인리스트(string dtp_from_date,string dtp_to_date , string txt_patid = "", string cb_dept = "", string cb_ward = "" ,string txt_patname ="")
        {
            txt_patid = txt_patid == "" ? "" : "AND T.PTNO like '%"+ EscapeSql(txt_patid) + "%' ";
            cb_dept = cb_dept == "" ? "" : "AND T.DEPTCODE = '"+ EscapeSql(cb_dept) + "' ";
            // The name filter tests the joined BTM_PATIENT name, so once it is set, chart rows
            // without a matching patient row drop out.
            txt_patname = txt_patname == "" ? "" : " AND T2.Sname like '%"+ EscapeSql(txt_patname) + "%' ";
            return @"SELECT '' AS Sel,
       T.PTNO AS 환자번호,
       T2.SNAME AS 환자명,
       T.IPDOPD AS ""입원/외래"",   
       T.ACCOUNTDATE AS ""입원/진료일"",
       T.DEPTCODE AS 진료과,
       '' AS 병동,
       T3.CHARTNAMEK AS 서식명,
       T.WRITEID AS 작성자,
       T.WRITEYMD || ' ' || WRITETIME AS 작성일시,
        T.CHARTSEQ as 서식지순번
FROM DREAMER.EMR_M_CHARTMASTER T
LEFT OUTER JOIN DREAMER.BTM_PATIENT T2
           ON T.PTNO = T2.PTNO
           LEFT OUTER JOIN DREAMER.EMR_M_CHARTKIND T3
           ON T.CHARTCD = T3.CHARTCD
           AND T3.USEFLAG = 'Y'
WHERE T.DELFLAG = '0'AND WRITEYMD >= '" + EscapeSql(dtp_from_date) + @"' 
 AND WRITEYMD <= '" + EscapeSql(dtp_to_date) + "'"+ txt_patid + cb_dept + txt_patname +@" AND T.CHARTCD LIKE 'JA%'  ORDER BY 작성일시 DESC ";
        }


        /// <summary>
        /// Builds the same query as the string overload, with an extra docname filter on
        /// CHARTNAMEK.
        /// </summary>
        public string 사인리스트(Dto.ReportDTO reportDTO)
        {
            // The DTO's patid, dept, patname and docname fields are overwritten with the SQL
            // fragments, so after the call the object no longer holds the raw filter values.
            reportDTO.patid = reportDTO.patid == "" ? "" : "AND T.PTNO like '%" + EscapeSql(reportDTO.patid) + "%' ";
            reportDTO.dept = reportDTO.dept == "" ? "" : "AND T.DEPTCODE = '" + EscapeSql(reportDTO.dept) + "' ";
            reportDTO.patname = reportDTO.patname == "" ? "" : " AND T2.Sname like '%" + EscapeSql(reportDTO.patname) + "%' ";
            reportDTO.docname = reportDTO.docname == "" ? "" : " AND T3.CHARTNAMEK like '%" + EscapeSql(reportDTO.docname) + "%' ";
            // from_date and to_date are turned into text with Convert.ToString and compared as
            // text with WRITEYMD, so their string form has to line up with the stored format.
            return @"SELECT '' AS Sel,
                       T.PTNO AS 환자번호,
                       T2.SNAME AS 환자명,
                       T.IPDOPD AS ""입원/외래"",   
                       T.ACCOUNTDATE AS ""입원/진료일"",
                       T.DEPTCODE AS 진료과,
                       '' AS 병동,
                       T3.CHARTNAMEK AS 서식명,
                       T.WRITEID AS 작성자,
                       T.WRITEYMD || ' ' || WRITETIME AS 작성일시,
                        T.CHARTSEQ as 서식지순번
                FROM DREAMER.EMR_M_CHARTMASTER T
                LEFT OUTER JOIN DREAMER.BTM_PATIENT T2
                           ON T.PTNO = T2.PTNO
                           LEFT OUTER JOIN DREAMER.EMR_M_CHARTKIND T3
                           ON T.CHARTCD = T3.CHARTCD
                           AND T3.USEFLAG = 'Y'
                WHERE T.DELFLAG = '0'AND WRITEYMD >= '" + EscapeSql(Convert.ToString(reportDTO.from_date)) + @"' 
                 AND WRITEYMD <= '" + EscapeSql(Convert.ToString(reportDTO.to_date)) + "'" + reportDTO.patid + reportDTO.dept + reportDTO.patname + reportDTO.docname + @" AND T.CHARTCD LIKE 'JA%'  ORDER BY 작성일시 DESC ";
        }






        /// <summary>
        /// Same chart list, but empty dates default to today and the name filter is applied in an
        /// outer query.
        /// </summary>
        public string 사인리스트2(string dtp_from_date, string dtp_to_date, string cb_dept = "", string txt_patid = "" , string name = "")
        {
            txt_patid = txt_patid == "" ? "" : " AND T.PTNO like '%" + EscapeSql(txt_patid) + "%' ";
            cb_dept = cb_dept == "" ? "" : " AND T.DEPTCODE = '" + EscapeSql(cb_dept) + "' ";
            dtp_from_date = dtp_from_date == "" ? DateTime.Now.ToString("yyyy-MM-dd") : dtp_from_date;
            dtp_to_date = dtp_to_date == "" ? DateTime.Now.ToString("yyyy-MM-dd") : dtp_to_date;
            // A null name adds nothing either, because concatenating a null string in C# yields
            // the other operand; the trimmed name is matched against the 환자명 alias, which exists
            // only in the outer select.
            if (name != "" && name != null)
                name = " and 환자명 like '%"+EscapeSql(name.Trim())+"%' ";
            // CHARTSEQ goes through to_char here, so 서식지순번 comes back as text, and where 1=1 lets
            // the optional name clause begin with and.
            return @"select * from (
        SELECT '' AS Sel,
       T.PTNO AS 환자번호,
       T2.SNAME AS 환자명,
       T.IPDOPD AS ""입원/외래"",   
       T.ACCOUNTDATE AS ""입원/진료일"",
       T.DEPTCODE AS 진료과,
       '' AS 병동,
       T3.CHARTNAMEK AS 서식명,
       T.WRITEID AS 작성자,
       T.WRITEYMD || ' ' || WRITETIME AS 작성일시,
        to_char(T.CHARTSEQ) as 서식지순번
FROM DREAMER.EMR_M_CHARTMASTER T
LEFT OUTER JOIN DREAMER.BTM_PATIENT T2
           ON T.PTNO = T2.PTNO
LEFT OUTER JOIN DREAMER.EMR_M_CHARTKIND T3
           ON T.CHARTCD = T3.CHARTCD
           AND T3.USEFLAG = 'Y'
WHERE T.DELFLAG = '0'AND WRITEYMD >= '" + EscapeSql(dtp_from_date) + @"' 
 AND WRITEYMD <= '" + EscapeSql(dtp_to_date)+ "'" + txt_patid + cb_dept + @" AND T.CHARTCD LIKE 'JA%'  ORDER BY 작성일시 DESC ) where 1=1 "+name;
        }

        /// <summary>
        /// Returns image number and CHARTDATA for one chart sequence, skipping rows whose DELFLAG
        /// is not '0'.
        /// </summary>
        public string 이미지경로리스트(string sel_chartseq)
        {
            string query = @"select imgno as 순번,chartdata as 경로 from dreamer.EMR_M_CHARTMASTER_IMG where DELFLAG = '0' and chartseq = '"+ EscapeSql(sel_chartseq) + "'";
            return query;
        }








        /// <summary>
        /// ptsearch_col starts with a comma and ends without one, so it goes right after the
        /// caller's last select column and before FROM; ptsearch_join goes after the caller's joins
        /// and before WHERE. type is "O", "I" or "E" and is placed into the join text unescaped.
        /// </summary>
        private void ptsearch(out string ptsearch_col, out string ptsearch_join, string type , string clinic_code, string from_datepicker, string datepicker)
        {
            // JUMIN_NO keeps JUMIN1 and puts a fixed mask in place of the second part, while
            // JUMIN_NO_ALL joins JUMIN1 and JUMIN2 in full.
            ptsearch_col = @",
                              P.JUMIN1 || '-'|| '-*******' AS JUMIN_NO,
                              P.JUMIN1 || '-'|| P.JUMIN2 AS JUMIN_NO_ALL,
                              P.BIRTHDAY AS PT_BIRTHDAY,
                              P.JUSO AS PT_ADDRESS,
                              P.HANDPHONE AS PT_PHONE,
                              P.TEL AS PT_HOME_PHONE,
                              P.EMAIL AS PT_EMAIL,
                              O.DEPTCODE AS DEPT, ";

            // Only type O has no ward or room, so it gets empty placeholders that keep the same
            // column names for all three types.
            if (type == "O")
                ptsearch_col += @"
                                '' AS WARD,
                                '' AS ROOM, ";
            else
                ptsearch_col += @"
                                O.WARDCODE AS WARD,
                                O.ROOMCODE AS ROOM, ";

            // Type E takes the doctor from the surgeon columns of OPR_SCHEDULE; the other types
            // read D.DXNAME from the diagnosis join built below and the doctor name from the
            // caller's BTC_EMPLOYEE join aliased E.
            if (type == "E")
                ptsearch_col += @"
                               O.SURGEONNAME AS DR_NAME,
                               trim(O.SURGEONID) AS DR_CODE ";
            else
                ptsearch_col += @"
                               D.DXNAME AS 진단명,
                                '' AS 수술명,
                               E.NAME AS DR_NAME,
                               trim(O.DRCODE) AS DR_CODE ";


            // last limits diagnoses to those starting on or after the row's own date:
            // ADMISSIONDATE for I, ORDERDATE for O; E gets none because it has no diagnosis join.
            string last = "";
            if (type == "I")
                last = " AND D.STARTDATE >= O.ADMISSIONDATE ";
            else if (type == "O")
                last = " AND D.STARTDATE >= O.ORDERDATE ";

            if (type == "E")
                ptsearch_join = "LEFT OUTER JOIN DREAMER.BTM_PATIENT P ON O.PTNO = P.PTNO ";
            else
            {
                ptsearch_join = "LEFT OUTER JOIN DREAMER.BTM_PATIENT P ON O.PTNO = P.PTNO "
              + "LEFT OUTER JOIN DREAMER.ORD_DIAGNOSIS  D " +
              " ON O.PTNO = D.PTNO  AND D.DEPTCODE = O.DEPTCODE  AND D.IPDOPD = '" + type + "'" + last +
              " AND D.PRESENTSYMPTOM = '1' " +
              " AND D.DISPSEQ = '1' " +
              " AND D.DEPTCODE = O.DEPTCODE ";
            }
            
        }

        /// <summary>
        /// Returns a one-element array holding a query for CHARTSEQ values written between the two
        /// dates whose kind name contains the literal text -1_; '#' is declared as the escape so
        /// the underscore is not a one-character wildcard.
        /// </summary>
        public string[] SelectMergedChartInfo(string formDate, string toDate)
        {
            string[] query = new string[1];

            // The subquery's WHERE uses the outer alias ck, so it returns every CHARTCD when the
            // joined kind name matches and none otherwise, which filters each outer row by its
            // name; GROUP BY leaves one row per chart, newest first.
            query[0] = @"SELECT cm.CHARTSEQ
                               FROM DREAMER.EMR_M_CHARTMASTER cm
                               INNER JOIN DREAMER.EMR_M_CHARTKIND ck ON ck.CHARTCD  = cm.CHARTCD
                               WHERE cm.CHARTCD IN (SELECT CHARTCD FROM DREAMER.EMR_M_CHARTKIND 
                               WHERE ck.CHARTNAMEK LIKE '%-1#_%' ESCAPE '#'
                               )
                               AND cm.WRITEYMD BETWEEN '" + EscapeSql(formDate) + @"' AND '" + EscapeSql(toDate) + @"'
                               GROUP BY cm.CHARTSEQ, cm.CHARTCD, cm.PTNO, ck.CHARTNAMEK, cm.WRITEYMD, cm.WRITETIME
                               ORDER BY cm.WRITEYMD DESC, cm.WRITETIME DESC, cm.CHARTSEQ DESC";

            return query;
        }



        /// <summary>
        /// Returns one row per image of the given chart with its kind name; the subquery again
        /// tests an outer alias, here cm.CHARTSEQ, so only that chart is kept, the inner join drops
        /// charts with no image rows, and images come in ascending IMGNO order.
        /// </summary>
        public string[] SelectChartInfoByChartSeq(string chartSeq)
        {
            string[] query = new string[1];

            query[0] = @"SELECT cm.CHARTSEQ, cm.CHARTCD, cm.PTNO, cm.WRITEID, cm.WRITEYMD, cm.WRITETIME
                               , ck.CHARTNAMEK
                               , cmi.IMGNO, cmi.CHARTDATA
                               FROM DREAMER.EMR_M_CHARTMASTER cm
                               INNER JOIN DREAMER.EMR_M_CHARTKIND ck ON ck.CHARTCD = cm.CHARTCD
                               INNER JOIN DREAMER.EMR_M_CHARTMASTER_IMG cmi ON cmi.CHARTSEQ = cm.CHARTSEQ
                               WHERE cm.CHARTCD IN(SELECT CHARTCD FROM DREAMER.EMR_M_CHARTKIND
                               WHERE cm.CHARTSEQ = '" + EscapeSql(chartSeq) + @"'
                               )
                               ORDER BY cm.WRITEYMD DESC, cm.WRITETIME DESC, IMGNO ASC, cm.CHARTSEQ DESC";

            return query;
        }

        /// <summary>
        /// Finds image rows by writer, date and time; the WRITEYMD argument is compared with the
        /// WRITEDATE column.
        /// </summary>
        public string[] SelectChartMasterImageByWriteInfo(string WRITEID, string WRITEYMD, string WRITETIME)
        {
            string[] query = new string[1];

            query[0] = @"SELECT CHARTSEQ, IMGNO, CHARTDATA, WRITEID, WRITEDATE, WRITETIME
                              FROM DREAMER.EMR_M_CHARTMASTER_IMG
                              WHERE WRITEID = '" + EscapeSql(WRITEID) + @"'
                                AND WRITEDATE = '" + EscapeSql(WRITEYMD) + @"'
                                AND WRITETIME = '" + EscapeSql(WRITETIME) + @"'";

            return query;
        }

        /// <summary>
        /// Searches PDO_MASTER, PDI_MASTER and OPR_SCHEDULE for PTNO values containing
        /// txt_out_patid, returning number, name, birthday without hyphens and sex; an empty value
        /// matches every row with a PTNO. UNION ALL stacks the three sources and the outer DISTINCT
        /// removes patients found in more than one; the column names come from the first branch, so
        /// the name column is 이름 though later branches alias it 성명.
        /// </summary>
        public string 달려라병원cd연동(string txt_out_patid = "")
        {
            return  @" select distinct * from (
                   SELECT DISTINCT
                   O.PTNO AS 환자ID,
                   O.SNAME AS 이름,
                   replace(P.birthday,'-','') AS 생년월일,
                   O.SEX AS 성별
                   FROM DREAMER.PDO_MASTER O 
                  LEFT OUTER JOIN DREAMER.BTM_PATIENT P 
                  ON O.PTNO = P.PTNO  WHERE O.PTNO LIKE '%" + EscapeSql(txt_out_patid) + @"%' UNION ALL
            SELECT DISTINCT O.PTNO AS 환자ID,
                O.SNAME AS 성명,
                replace(P.birthday,'-','') AS 생년월일,
                O.SEX AS 성별
            FROM DREAMER.PDI_MASTER O
		    LEFT OUTER JOIN DREAMER.BTM_PATIENT P 
                  ON O.PTNO = P.PTNO  WHERE O.PTNO LIKE '%"+EscapeSql(txt_out_patid)+@"%' UNION ALL
            SELECT DISTINCT O.PTNO AS 환자ID,
                O.SNAME AS 성명,
                replace(P.birthday,'-','') AS 생년월일,
                O.SEX AS 성별
            from DREAMER.OPR_SCHEDULE O
		    LEFT OUTER JOIN DREAMER.BTM_PATIENT P 
                  ON O.PTNO = P.PTNO  WHERE O.PTNO LIKE '%" + EscapeSql(txt_out_patid) + @"%') ";
        }




    }
}
