/*
 * Builds SQL text for an electronic signing workflow: staff login lookups, the outpatient
 * reception list, consent-record inserts and listings, deletes, and form-code registration, plus
 * an SFTP upload of the signed image. Most methods only return a query string or an array of query
 * strings for the caller to execute. 서식목록_확인 is the exception: it runs the batches from 서식목록_삽입
 * itself through Global.emr_db_com.MultiExcuteQuery. Shared state is the 테이블스키마 field, which is
 * recomputed on every 테이블스키마적용 call, and Global.configData.dic_configData, which supplies the
 * branch code, EMR path and SFTP settings. Most user-supplied text passes through Esc before it is
 * concatenated.
 */
using QUAVOVEX.Sign.Class;
using QUAVOVEX.Sign.Dao;
using QUAVOVEX.Sign.Dto;
using Oracle.ManagedDataAccess.Client;
using Renci.SshNet;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;

namespace QUAVOVEX.Sign.Sql
{
    /// <summary>
    /// 쿼리반한하는 함수들을 모아놓음
    /// </summary>
    class Sql_test
    {
        /// <summary>
        /// Starting value only; every call to 테이블스키마적용 overwrites it, so it always holds the result
        /// of the last call.
        /// </summary>
        private string 테이블스키마 = "rvo";

        /// <summary>
        /// 디버거 연결시 dbo, 그 외에는 rvo 스키마 사용
        /// </summary>
        public string 테이블스키마적용()
        {
            // The check runs on every call, so attaching or detaching a debugger while the program
            // runs changes the schema used by later queries. Callers put the result in place with
            // string.Replace("rvo", ...) on query fragments.
            if(System.Diagnostics.Debugger.IsAttached)
                테이블스키마 = "dbo";
            else
                테이블스키마 = "rvo";
            return 테이블스키마;
        }

        /// <summary>
        /// 쿼리 문자열 값의 작은따옴표 이스케이프
        /// </summary>
        private static string Esc(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal, e.g.
            // O'Neil becomes O''Neil. Null stays null, and C# string concatenation treats null as
            // empty, so the literal becomes ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Matches the login ID without regard to case, because upper() is applied to both sides.
        /// Every column except ID and name is a constant placeholder, and retire is always 0.
        /// </summary>
        public string Idsearch(string id)
        {
            return "SELECT trim(로그인ID) as idnumber, trim(성명)  as name, ''as officecode, ''  as deptcode " +
                             ", ''  as wardcode " +
                             ", ''  as drcode " +
                             ", 0 as retire  " +
                             "FROM elbemex_treat.rvo.진료_View직원 where upper(로그인ID) = upper('" + Esc(id) + "')".Replace("rvo", 테이블스키마적용());
        }

        /// <summary>
        /// Same row shape as Idsearch, with the password also compared under upper(), so the
        /// password match ignores case too. An empty result set means the ID/password pair did not
        /// match.
        /// </summary>
        public string Login(string id, string pw)
        {
            return "SELECT trim(로그인ID) as idnumber, trim(성명)  as name, ''as officecode, ''  as deptcode " +
                              ", ''  as wardcode " +
                              ", ''  as drcode " +
                              ",0 as retire  " +
                             "FROM elbemex_treat.rvo.진료_View직원 where upper(로그인ID) = upper('" + Esc(id) + "') and upper(로그인PW) = upper('" + Esc(pw) + "')".Replace("rvo", 테이블스키마적용());
        }

        /// <summary>
        /// 외래리스트(진료과)
        /// </summary>
        public string 접수진료과목종류()
        {
            //테스트
            //로컬서버
            return "select '과'  as 코드, '과'  as 명 ";
        }

        /// <summary>
        /// 병동 목록
        /// </summary>
        public string 병동종류()
        {
            //테스트
            //로컬서버
            return "select '병동' as 코드, '병동' as 명 ";
        }

        /// <summary>
        /// 의사 목록
        /// </summary>
        public string 의사목록()
        {
            //테스트
            //로컬서버
            return "select '의사' as 코드, '의사' as 명  ";
        }

        /// <summary>
        /// 접수일 기간 내 접수된 환자 (날자 미지정시 오늘)
        /// </summary>
        public string 외래리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "")
        {
            //조건식
            cb_out_clinic_name = (cb_out_clinic_name == "") ? "" : " AND 진료과  = '" + Esc(cb_out_clinic_name) + "' ";
            // Each optional filter becomes an " AND ..." fragment, or "" when its input is empty.
            // Chart number and name use LIKE '%value%', so any substring matches.
            txt_out_patid = (txt_out_patid == "") ? "" : " AND 차트번호  LIKE '%" + Esc(txt_out_patid) + "%' ";
            txt_out_name = (txt_out_name == "") ? "" : " AND 성명   LIKE '%" + Esc(txt_out_name) + "%' ";

            string ss = " ";
            // The AutoUpdate수진자ID config key gives three cases. If it is absent, ss stays a single
            // space and adds no filter. If it is present and non-empty, the list is restricted to
            // that 수진자ID. If it is present but empty, ss becomes "".
            if(Global.configData.dic_configData.ContainsKey("AutoUpdate수진자ID"))
            {
                ss = " and 수진자ID = '" + Global.configData.dic_configData["AutoUpdate수진자ID"] + "' ";
                if (Global.configData.dic_configData["AutoUpdate수진자ID"] == "")
                    ss = "";
            }

            //날자처리
            datepicker = (datepicker == "") ? DateTime.Now.ToString("yyyy-MM-dd") : datepicker;
            // Either empty date defaults to today in yyyy-MM-dd. If both are empty, the range is
            // today to today.
            from_datepicker = (from_datepicker == "") ? DateTime.Now.ToString("yyyy-MM-dd") : from_datepicker;
            // datepicker is reused to hold the whole clause. BETWEEN includes both ends of the
            // range.
            datepicker = " and 접수일 BETWEEN '" + Esc(from_datepicker) + "' AND '" + Esc(datepicker) + "' ";

            string ptsearch_col = "";
            string ptsearch_join = "";
            // Type "O" makes ptsearch append the outpatient column set. ptsearch_join always comes
            // back empty.
            ptsearch(out ptsearch_col, out ptsearch_join, "O", cb_out_clinic_name, datepicker);

            // The constant placeholder columns keep this result in the same grid shape as the
            // other list queries. The consent flags are converted to VARCHAR so they return as
            // text. The ptsearch columns follow 지회코드. The branch filter reads the zenvador_지회코드
            // config key, and a missing key throws KeyNotFoundException. Rows sort by newest
            // reception date first, then by chart number.
            string 결과materix = "select distinct 'false' as Sel,"
                        +"차트번호 as 환자번호"
                        +",성명"
                        +",접수일"
                        +",주민번호"
                        +", '' as 생년월일 "         // birth
                        +",'' as 진료과 "            // dept
                        +",성별 as 성별"             // sex
                        +", ''  as 나이"             // age
                        +", ''  as 의사"             // dr
                        +",'' as 진료일"         // time
                        + ",'999'  as  보험구분"     //eibyung_code
                        +",'' as 진단명 "         // pt_info
                        + ", CONVERT(VARCHAR(15), 수진자ID) as 수진자ID\r\n"
                         +"                         ,정보활용동의일자,CONVERT(VARCHAR(1), 정보활용동의) as 정보활용동의"
                        +",광고활용동의일자,CONVERT(VARCHAR(1), 광고활용동의) as 광고활용동의"
                        +",본인확인일자,CONVERT(VARCHAR(1), 본인확인여부) as 본인확인여부"
                        +",CONVERT(VARCHAR(2), 지회코드 ) as 지회코드 " + ptsearch_col + ("\r\n" +

                         "                     from elbemex_treat.rvo.진료_View전자서명\r\n" +
                         "                    where 1 = 1 ").Replace("rvo", 테이블스키마적용()) + " and 지회코드 = '" + Global.configData.dic_configData["zenvador_지회코드"] + "' "
                         + datepicker + txt_out_patid + txt_out_name
                         + ss
                         + " order by 접수일 desc,차트번호 asc ";
            // The returned string is a complete statement ready to execute.
            return 결과materix;
        }

        /// <summary>
        /// 입원 환자 목록 (조건만 구성, 빈 조회 반환)
        /// </summary>
        public string 입원리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string wardcode = "")
        {
            //조건식
            cb_out_clinic_name = (cb_out_clinic_name == "") ? "" : " AND 진료과  = '" + cb_out_clinic_name + "' ";
            txt_out_patid = (txt_out_patid == "") ? "" : " AND 환자번호  LIKE '%" + txt_out_patid + "%' ";
            txt_out_name = (txt_out_name == "") ? "" : " AND (t2.patname)   LIKE '%" + txt_out_name + "%' ";
            txt_out_age = (txt_out_age == "") ? "" : " AND  (t2.age)   LIKE '%" + txt_out_age + "%' ";
            wardcode = (wardcode == "") ? "" : " AND WARDCODE  = '" + wardcode + "' ";

            //날자처리
            if (datepicker != "")
                datepicker = " AND indate BETWEEN '" + from_datepicker.Replace("-", "") + "' AND '" + datepicker.Replace("-", "") + "' ";
            else
                datepicker = " AND (indate <= '" + DateTime.Now.ToString("yyyyMMdd") + "' and replace((case when outdate = '' then '29991230' else outdate end),'-','') >= '" + DateTime.Now.ToString("yyyyMMdd") + "')";
            // When datepicker was empty, the clause above selects patients admitted on or before
            // today and not yet discharged. An empty outdate is treated as 29991230, so such a
            // patient counts as still admitted.
            string ptsearch_col     = "";
            string ptsearch_query   = "";
            // Type "I" selects the inpatient column set in ptsearch.
            ptsearch(out ptsearch_col,out ptsearch_query, "I", cb_out_clinic_name, datepicker);

            // Returns a fixed query with one row and one empty column, whatever the arguments are.
            return "select '' ";

        }

        /// <summary>
        /// 수술 환자 목록 (조건만 구성, 빈 조회 반환)
        /// </summary>
        public string 수술리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string wardcode = "")
        {
            //조건식
            cb_out_clinic_name = (cb_out_clinic_name == "") ? "" : " AND 진료과  = '" + cb_out_clinic_name + "' ";
            txt_out_patid = (txt_out_patid == "") ? "" : " AND trim(patid)   LIKE '%" + txt_out_patid + "%' ";
            txt_out_name = (txt_out_name == "") ? "" : " AND trim(t2.patname)  LIKE '%" + txt_out_name + "%' ";
            txt_out_age = (txt_out_age == "") ? "" : " AND (t2.age)  LIKE '%" + txt_out_age + "%' ";
            wardcode = (wardcode == "") ? "" : " AND WARDCODE  = '" + wardcode + "' ";

            // Dates are compacted to yyyyMMdd by removing hyphens, and an empty value becomes
            // today in that format.
            datepicker  = (datepicker == "") ? DateTime.Now.ToString("yyyyMMdd") : datepicker.Replace("-", "");
            from_datepicker = (from_datepicker == "") ? DateTime.Now.ToString("yyyyMMdd") : from_datepicker.Replace("-", "");
            datepicker  = " BETWEEN '" + from_datepicker + "' AND '" + datepicker;
            
            string ptsearch_col = "";
            string ptsearch_query = "";
            // Type "E" makes ptsearch add the DR_NAME, WARD and ROOM columns.
            ptsearch(out ptsearch_col, out ptsearch_query, "E", cb_out_clinic_name, datepicker);


            // Like 입원리스트, the result is always the constant one-row query.
            return "select '' ";

        }
        
        /// <summary>
        /// 저장
        /// </summary>
        /// <param name="date">저장일자</param>
        /// <param name="patid">환자번호</param>
        public string[] 데이터저장(DateTime tn, string sign_code ,string patid, string date, int page_count , string[] file_set,Dictionary<string, string> rowdata)
        {
            // Returns two queries. query[0] only selects the file path the signed image will have.
            // query[1] inserts the matching consent record.
            string[] query = new string[2];
            // "tp_out" maps to 외래 and "tp_in" to 입원; any other 타입 value, including a missing form
            // type, maps to 수술. A missing "타입" key throws.
            string tptype = (rowdata["타입"] == "tp_out") ? "외래" :
                            (rowdata["타입"] == "tp_in") ?  "입원" : "수술";
            string tpsign_code;
            string tpsign_name;
            bool isitnumber = true;
            int nu;
            // Replacing J with 0 lets a code such as "J012" parse as 0012, so it is treated as a
            // form code and its name is looked up by key in MainViewer.dic_서식. Text that does not
            // parse is treated as a form name, and the code is looked up by value. With no match,
            // FirstOrDefault returns a default pair, so the code or name is null.
            isitnumber = int.TryParse(sign_code.Replace('J', '0'), out nu);
            if (isitnumber)
            {
                tpsign_code = sign_code;
                tpsign_name = MainViewer.dic_서식.FirstOrDefault(x => x.Key == sign_code).Value;
            }
            else
            {
                tpsign_code = MainViewer.dic_서식.FirstOrDefault(x => x.Value == sign_code).Key;
                tpsign_name = sign_code;
            }
            // Writes back into the caller's dictionary, so the caller sees the resolved sign_code
            // and sign_name after the call. sign_name feeds FORM_NM below.
            rowdata["sign_code"] = tpsign_code;
            rowdata["sign_name"] = tpsign_name;


            // The caller's file_set array is changed in place and needs at least three entries.
            // Entry 0 is cleared, and the 환자번호교체str placeholder in entries 1 and 2 is replaced
            // with patid.
            file_set[0] = "";
            file_set[0] = file_set[0].Replace("환자번호교체str", patid);
            file_set[1] = file_set[1].Replace("환자번호교체str", patid);
            file_set[2] = file_set[2].Replace("환자번호교체str", patid);

            // The file name is file_set[1] + patid + "_" + yyyyMMddHHmmss + "_00.jpg". For
            // example, patid 123 gives <file_set[1]>123_<timestamp>_00.jpg. The insert below
            // builds FILE_PATH the same way from the same tn, so both must change together.
            query[0] = "select '" + file_set[1] + Esc(patid) + "_" + tn.ToString("yyyyMMddHHmmss") + "_00.jpg'";

            // RECEPT_NO is computed inside the statement as max + 1, which gives 1 on an empty
            // table. WRITE_YM gets the yyyy-MM-dd date and WRITE_YMD the HH:mm:ss time; 사인리스트
            // joins them back into 작성일시. CLINIC_YMD and DEPT_NM are empty, MAX_SEQ holds the page
            // count, USE_YM is 'Y', and DEPT_NO gets the branch code. rowdata must contain 성명,
            // IPDOPD, writer and 수진자ID.
            query[1] = "INSERT INTO elbemex_treat.rvo.진료_View정보동의내역 (RECEPT_NO,PTNT_NO,PTNT_NM,IO_GB,CLINIC_YMD,DEPT_NM,FORM_NM,MAX_SEQ,FILE_PATH,WRITE_YM,WRITE_YMD,WRITER_NM,USE_YM,PTNT_ID,DEPT_NO) "  .Replace("rvo", 테이블스키마적용())+

                 " values " +
                 " ((select isnull ( max ( RECEPT_NO ) , 0 ) + 1 from elbemex_treat.rvo.진료_View정보동의내역) , '".Replace("rvo", 테이블스키마적용())+ Esc(patid) + "' " +
                 ", '" + Esc(rowdata["성명"]) + "'" +
                 " , '" + Esc(rowdata["IPDOPD"]) + "'" +
                 " ,'" + "" + "'" +
                 ",''" +
                  ", '" + Esc(rowdata["sign_name"]) +
                 "' , '" + page_count.ToString() +
                 "','" + file_set[1] + Esc(patid) + "_" + tn.ToString("yyyyMMddHHmmss") + "_00.jpg" +
                  "' , '" + tn.ToString("yyyy-MM-dd") +
                  "','" + tn.ToString("HH:mm:ss") +
                  "','" + Esc(rowdata["writer"]) + "','Y'" +
                  ",'" + Esc(rowdata["수진자ID"]) +
                  "','" + Global.configData.dic_configData["zenvador_지회코드"] +
                  "')";

            // The caller executes both entries, typically query[1] as the write.
            return query;
        }

        /// <summary>
        /// 환자 조회용 추가 컬럼
        /// </summary>
        private void ptsearch(out string ptsearch_col, out string ptsearch_join, string type, string clinic_code, string datepicker)
        {
            // The fragment starts with a comma so it can be appended straight after an existing
            // select list. Every column except the resident number, address and mobile phone is an
            // empty placeholder.
            ptsearch_col = ",\r\n" +
            "                             주민번호  AS JUMIN_NO,\r\n" +
            "                             주민번호  AS JUMIN_NO_ALL,\r\n" +
            "                              '' AS PT_BIRTHDAY,\r\n" +
            "                              주소 + ' ' + 상세주소  AS PT_ADDRESS,\r\n" +
            "                             휴대전화  AS PT_PHONE,\r\n" +
            "                             ''  AS PT_HOME_PHONE,\r\n" +
            "                             ''  AS PT_EMAIL,\r\n" +
            "                             ''  AS DEPT";

            // Types "O" and "I" add WARD and ROOM placeholders.
            if (type == "O") ptsearch_col +=
            ",\r\n" +
            "                                '' AS WARD,\r\n" +
            "                                '' AS ROOM\r\n" +
            "                                ";
            else if (type == "I") ptsearch_col +=
            ",\r\n" +
            "                                ''  AS WARD,\r\n" +
            "                                ''  AS ROOM\r\n" +
            "                                ";

            // This if is separate from the one above. "E" adds DR_NAME, WARD and ROOM, and any
            // other type adds 수술명 and DR_NAME. So "O" ends with WARD, ROOM, 수술명 and DR_NAME.
            if (type == "E") ptsearch_col +=
            ",\r\n" +
            "                               ''  AS DR_NAME,\r\n" +
            "                                ''  AS WARD,\r\n" +
            "                                ''  AS ROOM\r\n" +
            "                               ";
            else ptsearch_col +=
            ",\r\n" +
            "                                '' AS 수술명,\r\n" + 
            "                               ''  AS DR_NAME\r\n" +
            "                               ";

            //환자정보 가져오기//
            ptsearch_join = "";
        }

        // EMR 서식 작성 내역을 불러와서 리스트에 표시
        public string 사인리스트(string dtp_from_date, string dtp_to_date, string txt_patid = "", string cb_dept = "", string cb_ward = "", string txt_patname="")
        {
            // Date bounds remove hyphens on both the column and the input, so stored yyyy-MM-dd
            // and yyyyMMdd values both compare as yyyyMMdd strings. Each bound is inclusive and
            // may be given alone.
            txt_patid = (txt_patid == "") ? "" : " AND trim(EMRCHTNUM) like '%" + Esc(txt_patid) + "%' ";
            cb_dept = (cb_dept == "") ? "" : " AND trim(EMRDEPCOD) = '" + Esc(cb_dept) + "' ";
            dtp_from_date = (dtp_from_date == "") ? "" : " and trim(REPLACE(EMRREGDTE,'-','')) >= '" + Esc(dtp_from_date.Replace("-", "")) + "' ";
            dtp_to_date = (dtp_to_date == "") ? "" : " and trim(REPLACE(EMRREGDTE,'-','')) <= '" + Esc(dtp_to_date.Replace("-", "")) + "' ";
            txt_patname = (txt_patname == "") ? "" : " AND t2.patname  = '" + Esc(txt_patname) + "' ";

            // Empty here; the text is inserted between the configured path prefix and each row's
            // stored file value.
            string 경로추가코드 = "";

            // EMRADMFOR 'A' is shown as I, and everything else as O. 경로 is TEST_EMR_SERVER_PATH
            // without its last character, followed by the detail value at EMRITMSEQ 0. For
            // example, a prefix ending in a separator loses that separator. An empty config value
            // makes Substring throw. The filter keeps only EMRBUNCOD codes starting with JA, the
            // same prefix that 서식목록_삽입 allocates. The t4 join matches the 'S' and '독립서식' values it
            // inserts.
            return "select 'false' as Sel," +
                                 "trim(t1.EMRCHTNUM) as 환자번호," +
                                 "t2.patname as 환자명" +
                                 "\r\n" +
                        "                    ,case when EMRADMFOR = 'A' then 'I' else 'O' end as \"입원/외래\" " +
                        ",'' AS \"입원/진료일\"" +
                                    "\r\n" +
                        "                        ,trim(EMRDEPCOD) as 진료과 " +
                        ", trim(PCMCVALUE) as 서식명" +
                        ", trim(t5.usernm) as 작성자" +
                        ", EMRREGDTE + ' ' + EMRREGTIM as 작성일시 " +
                        // TEST_EMR_SERVER_PATH 의 마지막 문자를 잘라냄
                        ",'" + Global.configData.dic_configData["TEST_EMR_SERVER_PATH"].Substring(0, Global.configData.dic_configData["TEST_EMR_SERVER_PATH"].Length - 1) + 경로추가코드+"' + t3.EMRITMVAL as 경로 , '' as 서식지순번 , EMRATTEND as emr_key\r\n" +
                        "                        from EMR.ME_EMRMASTER t1\r\n" +
                        "                        left outer join EMR.V_PATMST t2\r\n" +
                        "                            on t1.EMRCHTNUM = t2.patid\r\n" +
                        "                        left outer join EMR.ME_EMRDETAIL  t3\r\n" +
                        "                            on t1.EMRRPTCOD = t3.EMRRPTCOD\r\n" +
                        "                            and t3.EMRITMSEQ = 0\r\n" +
                        "                        left outer join  EMR.PB_CODEMAP  t4\r\n" +
                        "                            on PCMLGROUP = 'EMRREPORTCODE'\r\n" +
                        "                            and PCMETCCMT = 'S'\r\n" +
                        "                            and PCMLAGCMT = '독립서식'\r\n" +
                        "                            and PCMCGUBUN = t1.EMRBUNCOD\r\n" +
                        "                        left outer join EMR.V_USRMST   t5\r\n" +
                        "                            on t5.userid = t1.EMRINSUID\r\n" +
                        "                        where 1 = 1 " +
                        " and EMRBUNCOD like 'JA%' " + 
                        dtp_from_date +
                        dtp_to_date +
                        txt_patid +
                        cb_dept +
                        txt_patname +
                        " order by 작성일시 DESC" +
                        "";
        }

        // 정보동의내역을 불러와서 리스트에 표시
        public string 사인리스트(ReportDTO reportDTO)
        {
            // Overwrites the DTO's fields with SQL fragments, so after the call the caller's
            // reportDTO holds clause text, not the original search values. Patient number and name
            // use substring LIKE, and the date bounds on WRITE_YM are inclusive.
            reportDTO.patid = (reportDTO.patid == "") ? "" : " AND trim(PTNT_NO) like '%" + Esc(reportDTO.patid) + "%' ";
            reportDTO.from_date = (reportDTO.from_date == "") ? "" : " and trim(REPLACE(WRITE_YM,'-','')) >= '" + Esc(reportDTO.from_date.Replace("-", "")) + "' ";
            reportDTO.to_date = (reportDTO.to_date == "") ? "" : " and trim(REPLACE(WRITE_YM,'-','')) <= '" + Esc(reportDTO.to_date.Replace("-", "")) + "' ";
            reportDTO.patname = (reportDTO.patname == "") ? "" : " AND PTNT_NM  like '%" + Esc(reportDTO.patname) + "%' ";

            // Both the columns and the branch condition match what 데이터저장 inserts, so rows saved
            // there appear here sorted newest first.
            return ("select 'false' as Sel,RECEPT_NO\r\n" +
                        ",PTNT_NO as 환자번호\r\n" +
                        ",PTNT_NM as 환자명\r\n" +
                        ",IO_GB as \"입원/외래\"\r\n" +
                        ",CLINIC_YMD \"입원/진료일\"\r\n" +
                        ",DEPT_NM as 진료과\r\n" +
                        ",'' AS 병동\r\n" +
                        ",FORM_NM as 서식명\r\n" +
                        ",MAX_SEQ as 페이지수\r\n" +
                        ",FILE_PATH as 경로\r\n" +
                        ",WRITE_YM + ' ' + WRITE_YMD as 작성일시\r\n" +
                        ",WRITER_NM as 작성자\r\n" +
                        ",USE_YM\r\n" +
                        ",PTNT_ID as 수진자ID\r\nfrom elbemex_treat.rvo.진료_View정보동의내역\r\n" +
                        "                        where 1 = 1 ").Replace("rvo", 테이블스키마적용())+ 
                        사인리스트지회코드조건조회() + reportDTO.from_date +        
                        reportDTO.to_date +
                        reportDTO.patid +
                        reportDTO.patname +
                        " order by 작성일시 DESC" +
                        "";
        }

        /// <summary>
        /// Parentheses keep the OR from escaping the AND filters that follow. For example, code
        /// "01" gives " and (DEPT_NO = '01'  or DEPT_NO is null) ", which also shows rows without a
        /// branch. Code "02" gives " and (DEPT_NO = '02' ) ".
        /// </summary>
        public string 사인리스트지회코드조건조회() {
            string resultstring = " and (DEPT_NO = '" + Global.configData.dic_configData["zenvador_지회코드"] + "' ";
            if (Global.configData.dic_configData["zenvador_지회코드"] == "01") resultstring += " or DEPT_NO is null) ";
            else resultstring += ") ";
            return resultstring;
        }

        /// <summary>
        /// 데이터검색(개인정보포함, 통합로직)
        /// </summary>
        public string 사인리스트2(string dtp_from_date, string dtp_to_date, string cb_dept = "", string txt_patid = "" ,string name = "")
        {
            // Same query and branch condition as the ReportDTO overload, but built from plain
            // string arguments, so no caller object is changed.
            txt_patid = (txt_patid == "") ? "" : " AND trim(PTNT_NO) like '%" + Esc(txt_patid) + "%' ";
            dtp_from_date = (dtp_from_date == "") ? "" : " and trim(REPLACE(WRITE_YM,'-','')) >= '" + Esc(dtp_from_date.Replace("-", "")) + "' ";
            dtp_to_date = (dtp_to_date == "") ? "" : " and trim(REPLACE(WRITE_YM,'-','')) <= '" + Esc(dtp_to_date.Replace("-", "")) + "' ";
            name = (name == "") ? "" : " AND PTNT_NM  like '%" + Esc(name) + "%' ";

            return ("select 'false' as Sel,RECEPT_NO\r\n" +
                        ",PTNT_NO as 환자번호\r\n" +
                        ",PTNT_NM as 환자명\r\n" +
                        ",IO_GB as \"입원/외래\"\r\n" +
                        ",CLINIC_YMD \"입원/진료일\"\r\n" +
                        ",DEPT_NM as 진료과\r\n" +
                        ",'' AS 병동\r\n" +
                        ",FORM_NM as 서식명\r\n" +
                        ",MAX_SEQ as 페이지수\r\n" +
                        ",FILE_PATH as 경로\r\n" +
                        ",WRITE_YM + ' ' + WRITE_YMD as 작성일시\r\n" +
                        ",WRITER_NM as 작성자\r\n" +
                        ",USE_YM\r\n" +
                        ",PTNT_ID as 수진자ID\r\nfrom elbemex_treat.rvo.진료_View정보동의내역\r\n" +
                        "                        where 1 = 1 ").Replace("rvo", 테이블스키마적용())+ 
                        사인리스트지회코드조건조회() +
                        dtp_from_date +
                        dtp_to_date +
                        txt_patid +
                        name +
                        " order by 작성일시 DESC" +
                        "";
        }


        public string 사인리스트_ocrreturn(string dtp_from_date, string dtp_to_date, string txt_patid = "", string cb_dept = "", string cb_ward = "")
        {
            // Always returns an empty query string.
            return "";
        }


        /// <summary>
        /// 사인리스트 삭제
        /// </summary>
        public string[] 사인리스트_삭제(Dictionary<string, string> rowdata)
        {
            // Matches one stored EMR row by patient, form code, date, department and path prefix.
            // The form code is found by reverse lookup of 서식명 in MainViewer.dic_서식. ORDT is the
            // first ten characters of 작성일시 without hyphens. SIDX keeps 경로 minus its last ten
            // characters (1 + "_sidx.jpg".Length): "ABC_1_sidx.jpg" (14 chars) keeps "ABC_" and
            // matches LIKE 'ABC_%'. 작성일시 or 경로 shorter than ten characters makes Substring throw.
            // TO_DATE is an Oracle function.
            string[] query = new string[1];
            query[0] = "delete from EMR.TB_APATEMR" +
                  " where paid = '" + Esc(rowdata["환자번호"]) + "'" +
                  " and OIFL = ' '" +
                  " and NWNO = '0'" +
                  " and EMCD ='" + Esc(MainViewer.dic_서식.FirstOrDefault(x => x.Value == rowdata["서식명"]).Key) + "'" +
                  " and ORDT ='" + Esc(rowdata["작성일시"].Substring(0, 10).Replace("-", "")) + "'" +
                  " and DPCD = '" + Esc(rowdata["진료과"]) + "'" +
                  " and DLFL = 'A'" +
                  " and EMFL = 'J'" +
                  " and SIDX like '" + Esc(rowdata["경로"].Substring(0, rowdata["경로"].Length - 1 - "_sidx.jpg".Length)) + "%'" +
                  " and ETDT = TO_DATE('" + Esc(rowdata["작성일시"].Replace("-", "").Replace(":", "").Replace(" ", "")) + "', 'YYYY-MM-DD HH24:MI:SS')";


            // A single-element array, matching the array-returning shape of the other write
            // methods.
            return query;

        }

        /// <summary>
        /// 서식목록을 EMR서버에 추가, 결과 문자열 반환
        /// </summary>
        public string 서식목록_확인(Dictionary<string, string> dic_서식, out string resultString, DataSet ds)
        {
            // Runs one insert-if-missing batch for each dictionary entry and stops at the first
            // status that is not "성공", returning that message. A null ds is replaced so the
            // executor always receives a DataSet. An empty dictionary runs nothing and returns
            // "실패".
            string resultstring = "실패";
            if (ds == null)
                ds = new DataSet();
            foreach (var tmptmp in dic_서식)
            {
                Global.emr_db_com.MultiExcuteQuery(서식목록_삽입(dic_서식, tmptmp), out resultString, ds);
                if (resultString != "성공")
                    return resultString;
                else resultstring = resultString;
            }
            // The out parameter reports the last status seen, which is "성공" after a full pass.
            resultString = resultstring;
            resultstring = resultString;
            return resultstring;

        }

        /// <summary>
        /// EMR서버에서 조회
        /// </summary>
        public string[] 서식목록_EMR조회()
        {
            string[] query = new string[1];
            // When the SERVER_SET|USER config value is "cst20", codes matching E plus a digit are
            // selected; otherwise J plus a digit. REGEXP_LIKE is not anchored here, so the pattern
            // can match anywhere in emcd. A missing key throws.
            if(Global.configData.dic_configData["SERVER_SET|USER"] == "cst20")
            query[0] = "select * from EMR.TB_MSTEMCD" +
                    " where REGEXP_LIKE(emcd, 'E[0-9]')";
            else

            query[0] = "select * from EMR.TB_MSTEMCD" +
              " where REGEXP_LIKE(emcd, 'J[0-9]')";
            return query;
        }

        /// <summary>
        /// 서식 코드가 없으면 추가
        /// </summary>
        public string[] 서식목록_삽입(Dictionary<string, string> dic_서식, KeyValuePair<string, string> tmptmp)
        {
            string[] query = new string[1];
            // T-SQL batch that looks for a JA-prefixed EMRREPORTCODE row with this form name. If
            // none exists, it inserts one with the next code: the numeric part of the highest JA
            // code plus one, formatted as three digits. For example, a highest code of JA007 gives
            // 7 + 1, so the new code is JA008, and an empty set gives JA001. Type 'S' and '독립서식'
            // are the values the t4 join in 사인리스트 requires.
            query[0] = "DECLARE @vUpData VARCHAR(50)                                   \r\n" +
"                                                        \r\n" +
" SELECT @vUpData = PCMCGUBUN FROM PB_CODEMAP            \r\n" +
" WHERE (PCMLGROUP = 'EMRREPORTCODE')  --고정값             \r\n" +
"   --AND (PCMMGROUP = 'Z001')  --그룹 코드(동의서)\r\n" +
"   and PCMCGUBUN like 'JA%'\r\n" +
                "   AND (pcmcvalue = '" + Esc(tmptmp.Value) + "')  -- 사용할 서식명 \r\n" +

"  \r\n" + "  --print @vUpData\r\n\r\n" +
"  IF (@vUpData IS NULL) OR (@vUpData = '')  --기존에 동일 코드가 없을 경우 INSERT             \r\n" +
" begin                                                  \r\n" +
"     INSERT INTO PB_CODEMAP                             \r\n" +
"     (PCMMGROUP,PCMLGROUP,PCMCGUBUN,PCMCVALUE,PCMETCCMT,PCMLAGCMT, PCMTMP1)\r\n" +
"     VALUES (                                           \r\n" +
"     'Z001',  --그룹 코드(동의서)                          \r\n" +
"     'EMRREPORTCODE',  --고정값                          \r\n" +
"     (select 'JA' + FORMAT((isnull(MAX(REPlACE(PCMCGUBUN,'JA','')),'000') + 1), '000') from PB_CODEMAP WHERE PCMLGROUP = 'EMRREPORTCODE' \r\n" +
              "--AND PCMMGROUP = 'Z001'\r\nand PCMCGUBUN like 'JA%' ),  --사용할 서식코드                        \r\n" +
"     '" + Esc(tmptmp.Value) + "',  --서식명칭                        \r\n" +
"     'S',  --서식Type(S: 스캔기록지)                          \r\n" +
"     '독립서식',  --고정값                          \r\n" +
"     '0')  --고정값                          \r\n" +
" end                            \r\n" +
"\r\n";

            return query;

        }

        /// <summary>
        /// sftp 업로드, 폴더 없으면 생성
        /// </summary>
        /// <param name="filefullpath">업로드할 파일 경로</param>
        /// <param name="folderpath">업로드 대상 폴더</param>
        public string sftpupload(string filefullpath,string folderpath)
        {
            // Connection settings all come from config. The port is converted before the try, so a
            // non-numeric port throws FormatException to the caller instead of returning a "실패"
            // message.
            string resultstring = "실패";
            string host = Global.configData.dic_configData["EMR_SERVER_SFTP_IP"];
            string destinationPath = Global.configData.dic_configData["EMR_SERVER_SFTP_PATH"];
            string username = Global.configData.dic_configData["EMR_SERVER_SFTP_ID"];
            string password = Global.configData.dic_configData["EMR_SERVER_SFTP_PW"];
            string sourcePath = filefullpath;
            int port = Convert.ToInt32(Global.configData.dic_configData["EMR_SERVER_SFTP_PORT"].ToString());
            

            try
            {
                using (SftpClient client = new SftpClient(host, port, username, password))
                {
                    // A 60-second keep-alive and 180-minute connection and operation timeouts give
                    // long uploads room to finish.
                    client.KeepAliveInterval = TimeSpan.FromSeconds(60);
                    client.ConnectionInfo.Timeout = TimeSpan.FromMinutes(180);
                    client.OperationTimeout = TimeSpan.FromMinutes(180);

                    client.Connect();

                    // The base path is entered before IsConnected is checked, so a failure here
                    // goes to the catch block.
                    client.ChangeDirectory(destinationPath);

                    if (client.IsConnected)
                    {
                        // The remote layout is base/folderpath/yyyy-MM-dd/filename. Each missing
                        // level is created, then entered.
                        if (!client.Exists(folderpath))
                        {
                            client.CreateDirectory(folderpath);
                        }
                        client.ChangeDirectory(folderpath);

                        if (!client.Exists(DateTime.Now.ToString("yyyy-MM-dd")))
                        {
                            client.CreateDirectory(DateTime.Now.ToString("yyyy-MM-dd"));
                        }
                        client.ChangeDirectory(DateTime.Now.ToString("yyyy-MM-dd"));

                        // Only the local file name is kept for the remote name. A missing local
                        // file throws and is reported by the catch block.
                        using (var fileStream = new FileStream(sourcePath, FileMode.Open))
                        {
                            client.BufferSize = (uint)4 * 1024; // bypass Payload error large files
                            client.UploadFile(fileStream, Path.GetFileName(sourcePath),null);
                        }
                    }
                    else
                    {
                        return resultstring = "실패 - sftp연결실패";
                    }

                }
            }
            catch (Exception er)
            {
                // Any exception becomes "실패 - " + message. Success returns "성공", the status string
                // that callers such as 서식목록_확인 compare against.
                return resultstring = "실패 - " + er.Message;
            }


            return resultstring = "성공";
        }

        

        
        public string[] 인구보건협회체크업데이트(DateTime tn, string[] file_set, Dictionary<string, string> rowdata, DataSet ds,string 정보타입, string 동의사항)
        {
            // One insert per call, recording the consent type and answer for a 수진자ID. WRITE_TM
            // receives the yyyy-MM-dd date and WRITE_YMD the HH:mm:ss time. rowdata must contain
            // 수진자ID and patid.
            string[] query = new string[1];

            query[0] = "INSERT INTO elbemex_treat.rvo.진료_View정보활용동의 (수진자ID,정보활용동의일자,정보타입,동의여부,WRITE_TM,WRITE_YMD,PTNT_NO) ".Replace("rvo", 테이블스키마적용())+
                 " values (".Replace("rvo", 테이블스키마적용())+
                    "'" + Esc(rowdata["수진자ID"]) + "'"
                    + ",'" + tn.ToString("yyyy-MM-dd") + "'"
                    + ",'" + Esc(정보타입) + "'"
                    + ",'" + Esc(동의사항) + "'"

                    + ",'" + tn.ToString("yyyy-MM-dd") + "'"
                    + ",'" + tn.ToString("HH:mm:ss") + "'"
                    + ",'" + Esc(rowdata["patid"]) + "'"
                    + ")";

            // The single statement is returned for the caller to execute.
            return query;
        }
    }
}
