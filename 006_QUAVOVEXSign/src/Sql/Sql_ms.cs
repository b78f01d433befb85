/*
 * Builds Oracle SQL text for looking up users, listing departments, wards, doctors and outpatient,
 * inpatient and surgery patients, recording saved form page images, and listing, deleting and
 * registering form codes. Each public method returns SQL strings for the caller to run; nothing
 * here opens a connection. Filter inputs arrive as UI strings. Each becomes an " AND ..."
 * fragment, or nothing when empty, and is spliced into a fixed query, with most inlined values
 * passed through Esc. The three patient lists share extra columns from ptsearch, and several
 * methods branch on the static config value SERVER_SET|USER and the static form map
 * MainViewer.dic_서식.
 */
using System;
using System.Collections.Generic;
using QUAVOVEX.Sign.Class;
using System.Linq;
using System.Windows;
using System.Diagnostics;
using QUAVOVEX.Sign.Dto;

namespace QUAVOVEX.Sign.Sql
{
    /// <summary>
    /// Holds no instance state, so one instance can build any number of queries; results depend
    /// only on arguments, the current clock and the two static lookups above.
    /// </summary>
    class Sql_ms
    {
        /// <summary>
        /// Doubles each single quote so a value can sit inside a SQL string literal, e.g. a'b
        /// becomes a''b; null stays null, which concatenates as nothing in C#.
        /// </summary>
        private static string Esc(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Both the stored ID and the argument pass through upper(), so the match ignores case;
        /// retire is 0 when FLAG is 'Y' and 1 otherwise, and officecode, wardcode and drcode always
        /// come back empty.
        /// </summary>
        public string Idsearch(string id)
        {
            return "SELECT trim(id) as idnumber, trim(NAME)  as name, ''as officecode, trim(DEPTCODE)  as deptcode , ''  as wardcode , ''  as drcode,  decode(FLAG,'Y', 0, 1)  as retire  " +
            " FROM e_agreement.V_SIGN_IDSEARCH where upper(ID) = upper('" + Esc(id) + "')";
        }

        /// <summary>
        /// Same result columns as Idsearch, read from the login view; ID and PW are both compared
        /// after upper(), so case differences in either are ignored.
        /// </summary>
        public string Login(string id, string pw)
        {
            return "SELECT trim(id) as idnumber, trim(NAME)  as name, ''as officecode, trim(DEPTCODE)  as deptcode , ''  as wardcode , ''  as drcode,  decode(FLAG,'Y', 0, 1)  as retire  " +
            " FROM e_agreement.V_SIGN_LOGIN where upper(ID) = upper('" + Esc(id) + "') and upper(PW) = upper('" + Esc(pw) + "')";
        }

        /// <summary>
        /// The ORDER BY first sorts on the name with every non-digit character turned into '0', so
        /// "A1" sorts as "01" and "B" as "0", then on the name itself to break ties.
        /// </summary>
        public string 접수진료과목종류()
        {
            return "select trim(DEPTCODE)  as 코드, trim(DEPTNAME)  as 명 " +
            " FROM e_agreement.V_SIGN_DEPT order by regexp_replace(DEPTNAME,'[^0-9]','0'),DEPTNAME asc ";
        }

        /// <summary>
        /// Uses the same two-key ordering as the department list, applied to ward names.
        /// </summary>
        public string 병동종류()
        {
            return "select trim(WARDCODE)  as 코드, trim(WARDNAME)  as 명 " +
            " FROM e_agreement.V_SIGN_WARD order by regexp_replace(WARDNAME,'[^0-9]','0'),WARDNAME asc ";
        }

        /// <summary>
        /// Returns doctors in whatever order the view yields, since there is no ORDER BY.
        /// </summary>
        public string 의사목록()
        {
            return "select trim(DRCODE) as 코드, trim(DRNAME) as 명 " +
            " FROM e_agreement.V_SIGN_DR ";
        }

        /// <summary>
        /// Each optional filter is rewritten in place into its AND clause, so after these lines the
        /// parameters hold SQL text rather than raw input.
        /// </summary>
        public string 외래리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "")
        {
            cb_out_clinic_name = cb_out_clinic_name == "" ? "" : " AND DEPTCODE  = '" + Esc(cb_out_clinic_name) + "' ";

            txt_out_patid = txt_out_patid == "" ? "" : " AND PT_NO  LIKE '%" + Esc(txt_out_patid) + "%' ";

            txt_out_name = txt_out_name == "" ? "" : " AND PT_NAME  LIKE '%" + Esc(txt_out_name) + "%' ";

            txt_out_age = txt_out_age == "" ? "" : " AND PT_AGE  LIKE '%" + Esc(txt_out_age) + "%' ";

            // An empty end date becomes today as yyyyMMdd, and an empty start date then copies the
            // end date, so with no dates the list covers only today; dashes are stripped so
            // yyyy-MM-dd input matches the yyyyMMdd ORDERDATE.
            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyyMMdd") : Esc(datepicker).Replace("-", "");
            from_datepicker = from_datepicker == "" ? datepicker : Esc(from_datepicker).Replace("-", "");

            // The closing quote after the end date is left off here and appended in the WHERE
            // clause below, so this fragment only works where it is followed by "' ".
            datepicker = " BETWEEN '" + from_datepicker + "' AND '" + datepicker;


            string ptsearch_col, ptsearch_join;
            // Only the column list is used from ptsearch; type "O" makes ward and room blank.
            ptsearch("O", cb_out_clinic_name, datepicker, out ptsearch_col, out ptsearch_join);

            return "select 'false' AS Sel," +
                        "trim(PT_NO) as 환자번호," +
                        "trim(PT_NAME)  as 성명," +
                        "trim(PT_BIRTH) as 생년월일 ," +
                        "trim(DEPTCODE)  as 진료과 , " +
                        "trim(PT_SEX)  as 성별, " +
                        "trim(PT_AGE)  as 나이, " +
                        "trim(DRNAME)  as 의사, " +
                        " TO_CHAR(TO_DATE( ORDERDATE, 'YYYYMMDD'), 'YYYY-MM-DD') as 진료일," +
                        "trim(BI)  as  보험구분, " +
                        "trim(DXNAME)  as 진단명" +
                        ptsearch_col + "\r\n " +
                        "FROM e_agreement.V_SIGN_PDO \r\n" +
                        "where ORDERDATE " + datepicker +"' " + cb_out_clinic_name + txt_out_patid  + txt_out_name  + txt_out_age +" order by 진료일 desc, 환자번호 asc";
        }

        /// <summary>
        /// Parameters are the outpatient list's plus a ward code, which must match WARDCODE
        /// exactly, while patient ID, name and age use substring LIKE matches.
        /// </summary>
        public string 입원리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string txt_ward = "")
        {
            cb_out_clinic_name = cb_out_clinic_name == "" ? "" : " AND DEPTCODE  = '" + Esc(cb_out_clinic_name) + "' ";

            txt_out_patid = txt_out_patid == "" ? "" : " AND PT_NO  LIKE '%" + Esc(txt_out_patid) + "%' ";

            txt_out_name = txt_out_name == "" ? "" : " AND PT_NAME  LIKE '%" + Esc(txt_out_name) + "%' ";

            txt_out_age = txt_out_age == "" ? "" : " AND PT_AGE  LIKE '%" + Esc(txt_out_age) + "%' ";

            txt_ward = txt_ward == "" ? "" : " AND WARDCODE  = '" + Esc(txt_ward) + "' ";


            // With an end date, admissions between start and end are listed, the start defaulting
            // to the end. With no end date, the list shows patients in hospital today: admitted on
            // or before today and not yet discharged.
            if (datepicker != "")
            {
                from_datepicker = from_datepicker == "" ? datepicker : from_datepicker;

                datepicker = " AND ADMISSIONDATE BETWEEN '" + Esc(from_datepicker).Replace("-", "") + "' AND '" + Esc(datepicker).Replace("-", "") + "' ";
            }
            else
                datepicker = " AND (ADMISSIONDATE <= '" + DateTime.Now.ToString("yyyyMMdd") + "' and DECODE(DISCHARGEDATE,'','29991212',DISCHARGEDATE) >= '" + DateTime.Now.ToString("yyyyMMdd") + "')";

            string ptsearch_col, ptsearch_join;
            ptsearch("I", cb_out_clinic_name, datepicker, out ptsearch_col, out ptsearch_join);

            // "where 1=1" lets the date clause and every filter begin with AND whichever of them
            // are present.
            String res = "select \r\n"+
"'false' AS Sel\r\n"+
", trim(WARDCODE)  as 병동\r\n"+
", trim(ROOMCODE)  as 호실\r\n"+
", trim(PT_NO)  as 환자번호\r\n"+
", trim(PT_NAME)  as 성명\r\n"+
", trim(PT_BIRTH)  as 생년월일\r\n"+
", trim(DEPTCODE)  as 재원과\r\n"+
", trim(PT_SEX)  as 성별\r\n "+
", trim(PT_AGE)  as 나이, trim(DRNAME) as 의사\r\n"+
", TO_CHAR(TO_DATE( ADMISSIONDATE, 'YYYYMMDD'), 'YYYY-MM-DD') as 입원일,trim(BI)  as 보험구분\r\n"+
", trim(DXNAME)  as 진단명\r\n" +
ptsearch_col + "\r\n"+
"FROM e_agreement.V_SIGN_PDI "+
"where 1=1 " + datepicker + cb_out_clinic_name + txt_out_patid + txt_out_name + txt_out_age + txt_ward+" order by 입원일 desc , 환자번호 asc ";
            return res;
        }

        /// <summary>
        /// Date handling matches the outpatient list: end defaults to today, start to end, and the
        /// range applies to OPDATE.
        /// </summary>
        public string 수술리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string txt_ward = "")
        {
            cb_out_clinic_name = cb_out_clinic_name == "" ? "" : " AND DEPTCODE  = '" + Esc(cb_out_clinic_name) + "' ";

            txt_out_patid = txt_out_patid == "" ? "" : " AND PT_NO  LIKE '%" + Esc(txt_out_patid) + "%' ";

            txt_out_name = txt_out_name == "" ? "" : " AND PT_NAME  LIKE '%" + Esc(txt_out_name) + "%' ";

            txt_out_age = txt_out_age == "" ? "" : " AND PT_AGE  LIKE '%" + Esc(txt_out_age) + "%' ";

            txt_ward = txt_ward == "" ? "" : " AND WARDCODE  = '" + Esc(txt_ward) + "' ";


            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyyMMdd") : Esc(datepicker).Replace("-", "");
            from_datepicker = from_datepicker == "" ? datepicker : Esc(from_datepicker).Replace("-", "");

            datepicker = " BETWEEN '" + from_datepicker + "' AND '" + datepicker;


            string ptsearch_col, ptsearch_join;
            ptsearch("E", cb_out_clinic_name, datepicker, out ptsearch_col, out ptsearch_join);

            // Only rows with CANCEL_YN = 'N' are returned, and CONFIRMDATE is trimmed before the
            // date conversion.
            return "select 'false' as Sel, "+
"trim(WARDCODE)  as 병동," +
"trim(roomcode)  as 호실," +
"trim(PT_NO)  as 환자번호, "+
"trim(PT_NAME)  as 성명,"+
"trim(PT_BIRTH)   as 생년월일 , "+
" TO_CHAR(TO_DATE( OPDATE, 'YYYYMMDD'), 'YYYY-MM-DD')  as 수술일자,"+
"TO_CHAR(TO_DATE( trim(CONFIRMDATE), 'YYYYMMDD'), 'YYYY-MM-DD') as 확정일자,"+
"trim(DEPTCODE)  as 수술과,"+
"trim(PT_SEX)  as 성별, "+
"trim(PT_AGE)  as 나이, "+
"trim(DRNAME)  as 의사, "+
"trim(BI)  as 보험구분, "+
"trim(DXNAME) as 진단명, "+
"trim(OPNAME)  as 수술명"+
" , trim(IPDOPD)  as IPDOPD"+
ptsearch_col + "\r\n" +
"FROM e_agreement.V_SIGN_OPS "+
"WHERE CANCEL_YN = 'N' "+
"and OPDATE  " + datepicker + "' " + cb_out_clinic_name + txt_out_patid + txt_out_name + txt_out_age + txt_ward +" order by 수술일자 desc, 환자번호 asc ";
        }

        /// <summary>
        /// Returns one INSERT per page, so page_count 0 yields an empty array. rowdata must contain
        /// 타입, patid, 의사, dept and writer_id, or the dictionary indexer throws. file_set needs at
        /// least two slots, since slot 1 is read as a path prefix and slot 0 is overwritten.
        /// </summary>
        public String[] 데이터저장(DateTime tn, string sign_code, string patid, string date, int page_count, string[] file_set, Dictionary<string, string> rowdata)
        {
            string[] sql = new string[page_count];
            string type = (rowdata["타입"] == "tp_out" ? "외래" : (rowdata["타입"] == "tp_in" ? "입원" : "수술"));

            string sign_code_num = "";
            string sign_code_name = "";
            Boolean isNum = true;
            int tmpint;

            // A code is recognised by swapping its letter for '0' and parsing: with user "cst20"
            // the letter is E, otherwise J, so "J012" becomes "0012" and parses, while a form name
            // does not.
            if (Global.configData.dic_configData["SERVER_SET|USER"] == "cst20")
            {
                isNum = int.TryParse(sign_code.Replace('E', '0'), out tmpint);
            }
            else
            {
                isNum = int.TryParse(sign_code.Replace('J', '0'), out tmpint);
            }
            // A code is mapped to its name by key lookup, and a name to its code by value lookup.
            // If nothing matches, FirstOrDefault gives a default pair and the looked-up half is
            // null.
            if (isNum)
            {
                sign_code_num = sign_code;
                sign_code_name = MainViewer.dic_서식.FirstOrDefault(x => x.Key == sign_code).Value;
            }
            else
            {
                sign_code_num = MainViewer.dic_서식.FirstOrDefault(x => x.Value == sign_code).Key;
                sign_code_name = sign_code;
            }

            // The resolved code and name are written back into the caller's rowdata, so the caller
            // sees them after this returns.
            rowdata["sign_code"] = sign_code_num;
            rowdata["sign_name"] = sign_code_name;

            // The file prefix is code_patid_yyyyMMdd_. Page i then gets file_set[1] + prefix +
            // (i+1) + "_sidx.jpg", so page 2 of code J012 for patient 123 ends in
            // J012_123_<day>_2_sidx.jpg.
            file_set[0] = sign_code_num + "_" + rowdata["patid"].Trim() + "_" + tn.ToString("yyyyMMdd") + "_";

            for (int i = 0; i < page_count; i++)
            {
                // SENO numbers the pages from 1, and DOCD is the highest doctor code whose name
                // equals the row's doctor name. ETDT is built from the same timestamp tn, so every
                // page of one save shares it.
                sql[i] = " INSERT INTO e_agreement.TB_APATEMR (PAID,OIFL,NWNO,EMCD,ORDT,DOCD,DPCD,SENO,COMT,DLFL,EMFL,SIDX,ETDT,ETID) VALUES " +
                "('" + Esc(rowdata["patid"]) + "',' ',0,'" + Esc(sign_code_num) + "','" + tn.ToString("yyyyMMdd") + "',(select trim(Max(drcode)) from e_agreement.V_SIGN_DR where drname = '" + Esc(rowdata["의사"]) + "'),'" + Esc(rowdata["dept"]) + "'," + (i + 1) + "," +
                "' ','A','J','" + Esc(file_set[1] + file_set[0]) + (i + 1) + "_sidx.jpg',TO_DATE('" + tn.ToString("yyyyMMddHHmmss") + "','YYYY-MM-DD HH24:MI:SS'),'" + Esc(rowdata["writer_id"]) + "')";

            }

            return sql;
        }

        /// <summary>
        /// Builds the extra columns appended to each patient list. The registration number shows
        /// only its first six characters followed by '-*******'. ptsearch_join is always returned
        /// empty.
        /// </summary>
        private void ptsearch(string type, string clinic_code, string datepicker, out string ptsearch_col, out string ptsearch_join)
        {
            ptsearch_col = ",substr(PT_JUMIN_NO,1,6) || '-*******'  AS JUMIN_NO\r\n"+
",trim(PT_BIRTH)  AS PT_BIRTHDAY\r\n"+
",trim(PT_ADDRESS)  AS PT_ADDRESS\r\n"+
",trim(PT_PHONE)  AS PT_PHONE\r\n"+
",trim(PT_HOME_PHONE)  AS PT_HOME_PHONE\r\n"+
",trim(PT_EMAIL)  AS PT_EMAIL\r\n"+
",trim(DEPTCODE)  AS DEPT";

            // Only for user "cst60" a full encrypted registration number is added: from TB_APATINF
            // by patient number normally, or from the view's own column while a debugger is
            // attached.
            if (Global.configData.dic_configData["SERVER_SET|USER"] == "cst60")
            {
                if (!System.Diagnostics.Debugger.IsAttached)
                    ptsearch_col += ",(SELECT MAX(ai.JUNO_ENC_ALL) \r\nFROM e_agreement.TB_APATINF ai \r\nWHERE ai.PAID = PT_NO) AS JUMIN_NO_ALL";
                else
                    ptsearch_col += ",JUNO_ENC_ALL AS JUMIN_NO_ALL";
            }
            // This if/else-if and the following if/else both run. "O" gets blank WARD and ROOM,
            // "I" gets real ones, and both then take the else branch below, which adds a blank 수술명
            // and DR_NAME.
            if (type == "O")
                ptsearch_col += ",\r\n"+
                                "'' AS WARD,\r\n"+
                                "'' AS ROOM\r\n"+
                                "";
            else if (type == "I")
                ptsearch_col += ",\r\n"+
                                "WARDCODE  AS WARD,\r\n"+
                                "ROOMCODE  AS ROOM\r\n"+
                                "";
            // "E" skips the first block and adds DR_NAME, WARD and ROOM here, so every type ends
            // with the same WARD, ROOM and DR_NAME aliases.
            if(type == "E")
                ptsearch_col += ",\r\n"+
                              "trim(DRNAME)  AS DR_NAME,\r\n"+
                                "WARDCODE  AS WARD,\r\n"+
                                "ROOMCODE  AS ROOM\r\n"+
                               "";
            else
                ptsearch_col +=",\r\n"+
                                "'' AS 수술명,\r\n"+
                               "trim(DRNAME)  AS DR_NAME\r\n"+
                               "";
           
            ptsearch_join = "";
        }

        /// <summary>
        /// ORDT has dashes removed on the database side and the bounds on this side, so stored
        /// values with or without dashes compare as yyyyMMdd. Either bound may be empty and then
        /// adds no limit.
        /// </summary>
        public string 사인리스트(string dtp_from_date, string dtp_to_date, string txt_patid = "", string cb_dept = "", string cb_ward = "", string txt_patname = "")
        {
            txt_patid = txt_patid == "" ? "" : " AND trim(t1.PAID) like '%" + Esc(txt_patid) + "%' ";

            cb_dept = cb_dept == "" ? "" : " AND trim(t1.DPCD) = '" + Esc(cb_dept) + "' ";

            dtp_from_date = dtp_from_date == "" ? "" : " and trim(REPLACE(t1.ORDT,'-','')) >= '" + Esc(dtp_from_date).Replace("-", "") + "' ";


            dtp_to_date = dtp_to_date == "" ? "" : " and trim(REPLACE(t1.ORDT,'-','')) <= '" + Esc(dtp_to_date).Replace("-", "") + "' ";


            // seno = 1 keeps only the first page row, giving one row per saved form. The patient
            // name is taken from the inpatient view, falling back to the outpatient view through
            // NVL, and the writer name comes from the login view by ETID.
            return "select 'false' as Sel,trim(t1.PAID) as 환자번호, NVL((select trim(max(t2.pt_name)) from e_agreement.V_SIGN_PDI t2 where t2.pt_no = t1.PAID),(select max(t3.pt_name) from e_agreement.V_SIGN_PDO t3 where t3.pt_no = t1.PAID)) as 환자명," +
                        "'' as \"입원/외래\"\r\n" +
                        ",'' AS \"입원/진료일\"\r\n" +
                        ",trim(DPCD) as 진료과 , trim(EMCD) as 서식명, (select trim(max(t4.NAME)) from e_agreement.V_SIGN_LOGIN t4 where trim(t4.ID) = trim(t1.ETID)) as 작성자,  TO_CHAR(ETDT, 'YYYY-MM-DD HH24:MI:SS') as 작성일시 , trim(t1.SIDX) as 경로 , '' as 서식지순번 " +
                        "from e_agreement.TB_APATEMR t1\r\n" +
                        "where 1 = 1  and EMFL = 'J' and  seno = 1 " + dtp_from_date + dtp_to_date + txt_patid + cb_dept + " order by 작성일시 DESC";
        }

        /// <summary>
        /// Builds the same query as the string overload, but first reassigns the DTO's patid, dept,
        /// from_date and to_date to their clause fragments.
        /// </summary>
        public string 사인리스트(ReportDTO reportDTO)
        {
            reportDTO.patid = reportDTO.patid == "" ? "" : " AND trim(t1.PAID) like '%" + Esc(reportDTO.patid) + "%' ";

            reportDTO.dept = reportDTO.dept == "" ? "" : " AND trim(t1.DPCD) = '" + Esc(reportDTO.dept) + "' ";

            reportDTO.from_date = reportDTO.from_date == "" ? "" : " and trim(REPLACE(t1.ORDT,'-','')) >= '" + Esc(reportDTO.from_date).Replace("-", "") + "' ";


            reportDTO.to_date = reportDTO.to_date == "" ? "" : " and trim(REPLACE(t1.ORDT,'-','')) <= '" + Esc(reportDTO.to_date).Replace("-", "") + "' ";


            return "select 'false' as Sel,trim(t1.PAID) as 환자번호, NVL((select trim(max(t2.pt_name)) from e_agreement.V_SIGN_PDI t2 where t2.pt_no = t1.PAID),(select max(t3.pt_name) from e_agreement.V_SIGN_PDO t3 where t3.pt_no = t1.PAID)) as 환자명," +
                        "'' as \"입원/외래\"\r\n" +
                        ",'' AS \"입원/진료일\"\r\n" +
                        ",trim(DPCD) as 진료과 , trim(EMCD) as 서식명, (select trim(max(t4.NAME)) from e_agreement.V_SIGN_LOGIN t4 where trim(t4.ID) = trim(t1.ETID)) as 작성자,  TO_CHAR(ETDT, 'YYYY-MM-DD HH24:MI:SS') as 작성일시 , trim(t1.SIDX) as 경로 , '' as 서식지순번 " +
                        "from e_agreement.TB_APATEMR t1\r\n" +
                        "where 1 = 1  and EMFL = 'J' and  seno = 1 " + reportDTO.from_date + reportDTO.to_date + reportDTO.patid + reportDTO.dept + " order by 작성일시 DESC";
        }

        /// <summary>
        /// Unlike 사인리스트, an empty date bound defaults to today rather than to no bound, so with no
        /// dates only today's saves are listed.
        /// </summary>
        public string 사인리스트2(string dtp_from_date, string dtp_to_date, string cb_dept = "", string txt_patid = "", string name = "")
        {
            txt_patid = txt_patid == "" ? "" : " AND trim(t1.PAID) like '%" + Esc(txt_patid) + "%' ";

            cb_dept = cb_dept == "" ? "" : " AND trim(t1.DPCD) = '" + Esc(cb_dept) + "' ";

            dtp_from_date = dtp_from_date == "" ? " AND trim(REPLACE(t1.ORDT,'-','')) >= '" + DateTime.Now.ToString("yyyyMMdd") + "' " : " and trim(REPLACE(t1.ORDT,'-','')) >= '" + Esc(dtp_from_date).Replace("-", "") + "' ";
            dtp_to_date = dtp_to_date == "" ? " AND trim(REPLACE(t1.ORDT,'-','')) <= '" + DateTime.Now.ToString("yyyyMMdd") + "' " : " and trim(REPLACE(t1.ORDT,'-','')) <= '" + Esc(dtp_to_date).Replace("-", "") + "' ";


            // The name filter goes on an outer query because 환자명 is a column alias, which the
            // inner WHERE cannot reference; a null or empty name adds nothing.
            if (!(name == "" || name == null))
                name = " and 환자명 like '%" + Esc(name.Trim()) + "%' ";

            return "select * from (\r\n "+ "select 'false' as Sel,trim(t1.PAID) as 환자번호, NVL((select trim(max(t2.pt_name)) from e_agreement.V_SIGN_PDI t2 where t2.pt_no = t1.PAID),(select max(t3.pt_name) from e_agreement.V_SIGN_PDO t3 where t3.pt_no = t1.PAID)) as 환자명," +
                        "'' as \"입원/외래\"\r\n" +
                        ",'' AS \"입원/진료일\"\r\n" +
                        ",DPCD as 진료과 , trim(EMCD) as 서식명,  (select trim(max(t4.NAME)) from e_agreement.V_SIGN_LOGIN t4 where trim(t4.ID) =  trim(t1.ETID)) as 작성자,  TO_CHAR(ETDT, 'YYYY-MM-DD HH24:MI:SS') as 작성일시 , t1.SIDX as 경로 , '' as 서식지순번 " +
                        "from e_agreement.TB_APATEMR t1\r\n" +
                        "where 1 = 1  and EMFL = 'J' and seno = 1  " + dtp_from_date + dtp_to_date + txt_patid + cb_dept + " order by 작성일시 DESC ) where 1=1 " + name;
        }

        /// <summary>
        /// Returns an empty string whatever the arguments.
        /// </summary>
        public string 사인리스트_ocrreturn(string dtp_from_date, string dtp_to_date, string txt_patid = "", string cb_dept = "", string cb_ward = "")
        {
            return "";
        }

        /// <summary>
        /// Deletes every page row of one saved form. EMCD is found by reverse lookup of the form
        /// name, ORDT from the first ten characters of 작성일시 with dashes removed, and ETDT from 작성일시
        /// stripped to yyyyMMddHHmmss.
        /// </summary>
        public string[] 사인리스트_삭제(Dictionary<string, string> rowdata)
        {
            string[] sql = new string[1];

            // The SIDX prefix drops the last 10 characters of 경로, the page digit plus "_sidx.jpg".
            // Since the list shows page 1, "..._1_sidx.jpg" becomes "..._" and the LIKE matches
            // every page. A 작성일시 shorter than 10 characters makes Substring throw.
            sql[0] = "delete from e_agreement.TB_APATEMR where paid = '" + Esc(rowdata["환자번호"]) + "' and OIFL = ' ' and NWNO = '0' and EMCD ='" + Esc(MainViewer.dic_서식.FirstOrDefault(x => x.Value == rowdata["서식명"]).Key) + "' and ORDT ='" + Esc(rowdata["작성일시"].Substring(0, 10)).Replace("-", "") + "' and DPCD = '" + Esc(rowdata["진료과"]) + "' and DLFL = 'A' and EMFL = 'J' and SIDX like '" + Esc(rowdata["경로"].Substring(0, rowdata["경로"].Length - 1 - "_sidx.jpg".Length)) + "%' and ETDT = TO_DATE('" + Esc(rowdata["작성일시"]).Replace("-", "").Replace(":", "").Replace(" ", "") + "', 'YYYY-MM-DD HH24:MI:SS')";
            return sql;
        }

        /// <summary>
        /// With user "cst20" only codes containing E followed by a digit are listed; otherwise
        /// codes starting with J.
        /// </summary>
        public string[] 서식목록_EMR조회()
        {

            string[] sql = new string[1];

            if (Global.configData.dic_configData["SERVER_SET|USER"] == "cst20")
                sql[0] = "select * from e_agreement.TB_MSTEMCD where REGEXP_LIKE(emcd, 'E[0-9]')";
            else
                sql[0] = "select * from e_agreement.TB_MSTEMCD where emcd LIKE 'J%'";

            return sql;
        }

        /// <summary>
        /// Returns one INSERT ... SELECT per dictionary entry plus, in the last slot, the form-list
        /// query, so the array has Count + 1 elements. Only each entry's value is written, as EMEM.
        /// </summary>
        public string[] 서식목록_삽입(Dictionary<string, string> dic_서식)
        {
            string[] sql = new string[dic_서식.Count + 1];

            var i = 0;

            foreach (var sd in dic_서식) {
                var str = "";
                // The new code is the current maximum with its letter removed, plus 1, left-padded
                // to three digits and re-prefixed. J041 gives J042, and an empty table uses J000
                // (E000) and gives 001. Each statement reads the maximum when it runs, so they
                // must run one after another.
                if (Global.configData.dic_configData["SERVER_SET|USER"] == "cst20")
                {
                    // Values containing a single quote have the quotes removed instead of doubled
                    // before being inlined.
                    if (sd.Value.Contains("'"))
                    {
                        str += " SELECT (SELECT ('E' || LPAD(REPLACE(NVL(MAX(emcd),'E000'),'E','') + 1,3,'0')) AS EMCD from e_agreement.TB_MSTEMCD where REGEXP_LIKE (emcd,'E[0-9]')) AS EMCD , '" + sd.Value.Replace("'", "") + "' as EMEM,' ' as EMKM ";
                    }
                    else
                    {
                        str += " SELECT (SELECT ('E' || LPAD(REPLACE(NVL(MAX(emcd),'E000'),'E','') + 1,3,'0')) AS EMCD from e_agreement.TB_MSTEMCD where REGEXP_LIKE (emcd,'E[0-9]')) AS EMCD , '" + sd.Value + "' as EMEM,' ' as EMKM ";
                    }
                }
                else
                {
                    if (sd.Value.Contains("'"))
                    {
                        str += " SELECT (SELECT ('J' || LPAD(REPLACE(NVL(MAX(emcd),'J000'),'J','') + 1,3,'0')) AS EMCD from e_agreement.TB_MSTEMCD where REGEXP_LIKE (emcd,'J[0-9]')) AS EMCD , '" + sd.Value.Replace("'", "") + "' as EMEM,' ' as EMKM ";
                    }
                    else
                    {
                        str += " SELECT (SELECT ('J' || LPAD(REPLACE(NVL(MAX(emcd),'J000'),'J','') + 1,3,'0')) AS EMCD from e_agreement.TB_MSTEMCD where emcd LIKE 'J%') AS EMCD , '" + sd.Value + "' as EMEM,' ' as EMKM ";
                    }
                }

                // The trailing columns differ by setting: an attached debugger takes precedence
                // over any user, "cst48" adds a null form column, "cst60" writes only EMFL and
                // SOFL, and others get EMFL, SOFL, GSFL and SIGN.
                if (Debugger.IsAttached)
                {
                    str += ", 'J' as EMFL,700 as SOFL,'S' as GSFL,'N' as SIGN  FROM DUAL ";
                }
                else if (Global.configData.dic_configData["SERVER_SET|USER"] == "cst48")
                {
                    str += ", 'J' as EMFL,700 as SOFL,'S' as GSFL,'N' as SIGN , null as form  FROM DUAL ";
                }
                else if (Global.configData.dic_configData["SERVER_SET|USER"] == "cst60")
                {
                    str += ", 'J' as EMFL,700 as SOFL  FROM DUAL ";
                }
                else
                {
                    str += ", 'J' as EMFL,700 as SOFL,'S' as GSFL,'N' as SIGN  FROM DUAL ";
                }


               
                sql[i] = "INSERT INTO e_agreement.TB_MSTEMCD t1 " + str;
                i++;
            }

            // Appending the list query lets the caller reload the codes right after the inserts.
            sql[dic_서식.Count] = 서식목록_EMR조회()[0];

            return sql;
        }

    }
}
