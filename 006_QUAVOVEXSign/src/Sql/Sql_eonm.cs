// 이온엠 (Oracle): 실제 스키마는 알 수 없어 테이블/뷰 이름은 옆 벤더 클래스(Sql_ms의 V_SIGN_* 뷰와 서식목록 방식)를 따르고, 서식 테이블 F001은 호출부가 읽는 F001_* 열에서 옴.
using System;
using System.Collections.Generic;
using System.Linq;
using QUAVOVEX.Sign.Class;

namespace QUAVOVEX.Sign.Sql
{
    public class Sql_eonm
    {
        /// <summary>
        /// Doubles each single quote for use inside an Oracle string literal. Null stays null.
        /// </summary>
        private static string Esc(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public string Idsearch(string id)
        {
            // trim strips surrounding spaces from each value. decode gives 0 only for FLAG 'Y';
            // anything else, NULL included, is 1.
            return "SELECT trim(ID) as idnumber, trim(NAME) as name, '' as officecode, trim(DEPTCODE) as deptcode, '' as wardcode, '' as drcode, decode(FLAG,'Y', 0, 1) as retire " +
            " FROM EONM.V_SIGN_IDSEARCH where upper(ID) = upper('" + Esc(id) + "')";
        }

        public string Login(string id, string pw)
        {
            // PW is compared as stored, with no case folding.
            return "SELECT trim(ID) as idnumber, trim(NAME) as name, '' as officecode, trim(DEPTCODE) as deptcode, '' as wardcode, '' as drcode, decode(FLAG,'Y', 0, 1) as retire " +
            " FROM EONM.V_SIGN_LOGIN where upper(ID) = upper('" + Esc(id) + "') and PW = '" + Esc(pw) + "'";
        }

        public string 접수진료과목종류()
        {
            return "select trim(DEPTCODE) as 코드, trim(DEPTNAME) as 명 FROM EONM.V_SIGN_DEPT ";
        }

        /// <summary>
        /// site01 (엘리야병원): 접수하는 진료과만
        /// </summary>
        public string 접수진료과목종류_엘리야병원()
        {
            // Same columns as 접수진료과목종류, restricted to CLINIC_YN = 'Y'.
            return "select trim(DEPTCODE) as 코드, trim(DEPTNAME) as 명 FROM EONM.V_SIGN_DEPT where CLINIC_YN = 'Y' ";
        }

        public string 병동종류()
        {
            return "select trim(WARDCODE) as 코드, trim(WARDNAME) as 명 FROM EONM.V_SIGN_WARD ";
        }

        public string 의사목록()
        {
            return "select trim(DRCODE) as 코드, trim(DRNAME) as 명 FROM EONM.V_SIGN_DR ";
        }

        public string 외래리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string txt_ward = "")
        {
            // ORDERDATE is compared raw as yyyyMMdd, and TO_DATE needs it to be a valid yyyyMMdd,
            // or the query fails.
            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyyMMdd") : datepicker.Replace("-", "");
            from_datepicker = from_datepicker == "" ? datepicker : from_datepicker.Replace("-", "");

            return "select 'false' AS Sel, trim(PT_NO) as 환자번호, trim(PT_NAME) as 성명, trim(PT_BIRTH) as 생년월일, trim(DEPTCODE) as 진료과, trim(PT_SEX) as 성별, trim(PT_AGE) as 나이, trim(DRNAME) as 의사, " +
                   "TO_CHAR(TO_DATE(ORDERDATE, 'YYYYMMDD'), 'YYYY-MM-DD') as 진료일, trim(BI) as 보험구분, trim(DXNAME) as 진단명" + ptsearch("O") + "\r\n" +
                   "FROM EONM.V_SIGN_PDO \r\n" +
                   "where ORDERDATE BETWEEN '" + Esc(from_datepicker) + "' AND '" + Esc(datepicker) + "' " + 조건식(cb_out_clinic_name, txt_out_patid, txt_out_name, txt_out_age, "") + " order by 진료일 desc, 환자번호 asc";
        }

        public string 입원리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string txt_ward = "")
        {
            if (datepicker != "")
            {
                from_datepicker = from_datepicker == "" ? datepicker : from_datepicker;
                // The start date falls back to the end day, and dashes are removed after escaping.
                datepicker = " AND ADMISSIONDATE BETWEEN '" + Esc(from_datepicker).Replace("-", "") + "' AND '" + Esc(datepicker).Replace("-", "") + "' ";
            }
            else
                datepicker = " AND (ADMISSIONDATE <= '" + DateTime.Now.ToString("yyyyMMdd") + "' and NVL(DISCHARGEDATE,'29991212') >= '" + DateTime.Now.ToString("yyyyMMdd") + "')";

            return "select 'false' AS Sel, trim(WARDCODE) as 병동, trim(ROOMCODE) as 호실, trim(PT_NO) as 환자번호, trim(PT_NAME) as 성명, trim(PT_BIRTH) as 생년월일, trim(DEPTCODE) as 재원과, trim(PT_SEX) as 성별, trim(PT_AGE) as 나이, trim(DRNAME) as 의사, " +
                   "TO_CHAR(TO_DATE(ADMISSIONDATE, 'YYYYMMDD'), 'YYYY-MM-DD') as 입원일, trim(BI) as 보험구분, trim(DXNAME) as 진단명" + ptsearch("I") + "\r\n" +
                   "FROM EONM.V_SIGN_PDI " +
                   "where 1=1 " + datepicker + 조건식(cb_out_clinic_name, txt_out_patid, txt_out_name, txt_out_age, txt_ward) + " order by 입원일 desc, 환자번호 asc ";
        }

        public string 수술리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string txt_ward = "")
        {
            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyyMMdd") : datepicker.Replace("-", "");
            from_datepicker = from_datepicker == "" ? datepicker : from_datepicker.Replace("-", "");

            // CONFIRMDATE is trimmed before TO_DATE, because surrounding spaces would fail the
            // YYYYMMDD format.
            return "select 'false' as Sel, trim(WARDCODE) as 병동, trim(ROOMCODE) as 호실, trim(PT_NO) as 환자번호, trim(PT_NAME) as 성명, trim(PT_BIRTH) as 생년월일, " +
                   "TO_CHAR(TO_DATE(OPDATE, 'YYYYMMDD'), 'YYYY-MM-DD') as 수술일자, TO_CHAR(TO_DATE(trim(CONFIRMDATE), 'YYYYMMDD'), 'YYYY-MM-DD') as 확정일자, trim(DEPTCODE) as 수술과, " +
                   "trim(PT_SEX) as 성별, trim(PT_AGE) as 나이, trim(DRNAME) as 의사, trim(BI) as 보험구분, trim(DXNAME) as 진단명, trim(OPNAME) as 수술명, trim(IPDOPD) as IPDOPD" + ptsearch("E") + "\r\n" +
                   "FROM EONM.V_SIGN_OPS " +
                   "WHERE CANCEL_YN = 'N' and OPDATE BETWEEN '" + Esc(from_datepicker) + "' AND '" + Esc(datepicker) + "' " + 조건식(cb_out_clinic_name, txt_out_patid, txt_out_name, txt_out_age, txt_ward) + " order by 수술일자 desc, 환자번호 asc ";
        }

        // 목록 공통 조건 (빈 값은 조건 없음)
        private string 조건식(string dept, string patid, string name, string age, string ward)
        {
            return (dept == "" ? "" : " AND DEPTCODE = '" + Esc(dept) + "' ")
                + (patid == "" ? "" : " AND PT_NO LIKE '%" + Esc(patid) + "%' ")
                + (name == "" ? "" : " AND PT_NAME LIKE '%" + Esc(name) + "%' ")
                + (age == "" ? "" : " AND PT_AGE LIKE '%" + Esc(age) + "%' ")
                + (ward == "" ? "" : " AND WARDCODE = '" + Esc(ward) + "' ");
        }

        private string ptsearch(string type)
        {
            // || is Oracle concatenation. Only the first six characters of the resident number are
            // shown, followed by a mask.
            return ",substr(PT_JUMIN_NO,1,6) || '-*******' AS JUMIN_NO\r\n" +
                   ",trim(PT_BIRTH) AS PT_BIRTHDAY\r\n" +
                   ",trim(PT_ADDRESS) AS PT_ADDRESS\r\n" +
                   ",trim(PT_PHONE) AS PT_PHONE\r\n" +
                   ",trim(PT_HOME_PHONE) AS PT_HOME_PHONE\r\n" +
                   ",trim(PT_EMAIL) AS PT_EMAIL\r\n" +
                   ",trim(DEPTCODE) AS DEPT\r\n" +
                   (type == "O" ? ",'' AS WARD, '' AS ROOM" : ",WARDCODE AS WARD, ROOMCODE AS ROOM") +
                   (type == "E" ? ",trim(DRNAME) AS DR_NAME" : ",'' AS 수술명, trim(DRNAME) AS DR_NAME");
        }

        /// <summary>
        /// 페이지 파일명: 저장시각에서 페이지마다 1초씩 더한 HHmmss.jpg (기록수정이 마지막 페이지 이름에서 거꾸로 계산함)
        /// </summary>
        public string tempfilename(string sign_code, Dictionary<string, string> rowdata, DateTime tn, int page)
        {
            // page is 1-based. A save at 10:15:58 names three pages 101558.jpg, 101559.jpg and
            // 101600.jpg.
            return tn.AddSeconds(page - 1).ToString("HHmmss") + ".jpg";
        }

        /// <summary>
        /// 저장: 페이지마다 F002 한 줄. F002_REMARK = "과,구분,진료일" (Service.selMiddleList4가 ','로 나눠 읽음)
        /// </summary>
        public string[] 데이터저장(DateTime tn, string sign_code, string patid, string date, int page_count, string[] file_set, Dictionary<string, string> rowdata)
        {
            string[] sql = new string[page_count];
            // Any 타입 other than tp_out or tp_in is recorded as 수술.
            string type = rowdata["타입"] == "tp_out" ? "외래" : rowdata["타입"] == "tp_in" ? "입원" : "수술";
            string sign_code_num, sign_code_name;
            // sign_code may be a code or a name. An unknown name gives a null code, written as ''.
            if (MainViewer.dic_서식.ContainsKey(sign_code))
            {
                sign_code_num = sign_code;
                sign_code_name = MainViewer.dic_서식[sign_code];
            }
            else
            {
                sign_code_num = MainViewer.dic_서식.FirstOrDefault(x => x.Value == sign_code).Key;
                sign_code_name = sign_code;
            }
            rowdata["sign_code"] = sign_code_num;
            rowdata["sign_name"] = sign_code_name;

            for (int i = 0; i < page_count; i++)
            {
                // F002_PAGE runs from 1, so the last page has F002_PAGE = F002_PAGECNT. All pages
                // share the same F002_EDTDT. A comma inside dept would shift the fields read back
                // from F002_REMARK.
                sql[i] = "INSERT INTO EONM.F002 (F002_PTNO,F002_PTNAME,F002_DIVCODE,F002_PAGE,F002_PAGECNT,F002_FILEPATH,F002_REMARK,F002_EDTID,F002_EDTDT) VALUES " +
                "('" + Esc(patid) + "','" + Esc(rowdata["성명"]) + "','" + Esc(sign_code_num) + "'," + (i + 1) + "," + page_count + "," +
                "'" + Esc(file_set[1] + tempfilename(sign_code_num, rowdata, tn, i + 1)) + "'," +
                "'" + Esc(rowdata["dept"] + "," + type + "," + rowdata["date"]) + "'," +
                "'" + Esc(rowdata["writer_id"]) + "',TO_DATE('" + tn.ToString("yyyyMMddHHmmss") + "','YYYYMMDDHH24MISS'))";
            }
            return sql;
        }

        /// <summary>
        /// 서식 한 건에 한 줄 (마지막 페이지): 경로는 마지막 페이지 파일 전체경로
        /// </summary>
        public string 사인리스트2(string dtp_from_date, string dtp_to_date, string cb_dept = "", string txt_patid = "", string name = "")
        {
            txt_patid = txt_patid == "" ? "" : " AND trim(t1.F002_PTNO) like '%" + Esc(txt_patid) + "%' ";
            // The department is matched as the first comma-separated field of F002_REMARK.
            cb_dept = cb_dept == "" ? "" : " AND t1.F002_REMARK like '" + Esc(cb_dept) + ",%' ";
            dtp_from_date = dtp_from_date == "" ? DateTime.Now.ToString("yyyyMMdd") : dtp_from_date.Replace("-", "");
            dtp_to_date = dtp_to_date == "" ? DateTime.Now.ToString("yyyyMMdd") : dtp_to_date.Replace("-", "");
            name = (name == "" || name == null) ? "" : " AND t1.F002_PTNAME like '%" + Esc(name.Trim()) + "%' ";

            // REMARK is returned whole in three columns. 서식명 holds the form code, and 작성자 is NULL
            // when no login row matches.
            return "select 'false' as Sel, trim(t1.F002_PTNO) as 환자번호, t1.F002_PTNAME as 환자명, t1.F002_REMARK as \"입원/외래\", t1.F002_REMARK as \"입원/진료일\", t1.F002_REMARK as 진료과, t1.F002_DIVCODE as 서식명, " +
                   "(select trim(max(t4.NAME)) from EONM.V_SIGN_LOGIN t4 where trim(t4.ID) = trim(t1.F002_EDTID)) as 작성자, TO_CHAR(t1.F002_EDTDT, 'YYYY-MM-DD HH24:MI:SS') as 작성일시, " +
                   "'" + Esc(Global.configData.dic_configData["TEST_EMR_SERVER_PATH"]) + "' || t1.F002_FILEPATH as 경로, '' as 서식지순번 " +
                   "from EONM.F002 t1\r\n" +
                   "where t1.F002_PAGE = t1.F002_PAGECNT and TO_CHAR(t1.F002_EDTDT, 'YYYYMMDD') BETWEEN '" + Esc(dtp_from_date) + "' AND '" + Esc(dtp_to_date) + "' " + txt_patid + cb_dept + name + " order by 작성일시 DESC";
        }

        public string[] 서식목록_EMR조회()
        {
            return new string[] { "select F001_DIVCODE, F001_CODEKNM, F001_EDTID from EONM.F001 where F001_USEYN = 'Y'" };
        }

        /// <summary>
        /// 서식마다 INSERT 한 줄, 마지막 줄은 전체 서식목록 조회 (호출부가 ds.Tables[서식수]를 읽음)
        /// </summary>
        public string[] 서식목록_삽입(Dictionary<string, string> dic_서식)
        {
            string[] sql = new string[dic_서식.Count + 1];
            int i = 0;
            foreach (var sd in dic_서식)
            {
                // The new code is 'S' plus the next number, padded to four digits: S0012 is
                // followed by S0013, and an empty table gives S0001. Only codes matching ^S[0-9]+$
                // count. Quotes are removed from the name rather than doubled.
                sql[i++] = "INSERT INTO EONM.F001 (F001_DIVCODE, F001_CODEKNM, F001_USEYN) " +
                    "SELECT (SELECT 'S' || LPAD(NVL(MAX(TO_NUMBER(SUBSTR(F001_DIVCODE,2))),0) + 1,4,'0') FROM EONM.F001 WHERE REGEXP_LIKE(F001_DIVCODE,'^S[0-9]+$')), '" +
                    sd.Value.Replace("'", "") + "', 'Y' FROM DUAL";
            }
            // The list query is the last statement, so its rows land at index dic_서식.Count.
            sql[dic_서식.Count] = 서식목록_EMR조회()[0];
            return sql;
        }
    }
}
