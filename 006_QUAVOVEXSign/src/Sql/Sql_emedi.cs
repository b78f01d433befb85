// 이메디 (MSSQL): 실제 스키마는 알 수 없어 테이블/뷰 이름은 옆 벤더 클래스(Sql_sim의 V_SIGN_* 뷰, Sql_bit의 서식목록·sftp 방식)를 따름.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using QUAVOVEX.Sign.Class;
using Renci.SshNet;

namespace QUAVOVEX.Sign.Sql
{
    /// <summary>
    /// Builds MSSQL strings for this database's V_SIGN_* views and TB_SIGN_* tables. Some methods
    /// also run their own statements through Global.emr_db_com, and one uploads files over SFTP
    /// with SSH.NET.
    /// </summary>
    public class Sql_emedi
    {
        /// <summary>
        /// Doubles single quotes for use inside '...' literals; null stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region 인증
        public string Idsearch(string id)
        {
            // retire is 0 for FLAG 'Y' and 1 otherwise; the ID is matched without regard to case.
            return "SELECT ID as idnumber, NAME as name, '' as officecode, DEPTCODE as deptcode, '' as wardcode, '' as drcode, case when FLAG = 'Y' then 0 else 1 end as retire FROM emedi.dbo.V_SIGN_IDSEARCH where upper(ID) = upper('" + SqlText(id) + "')";
        }

        /// <summary>
        /// pw는 Dao.Login에서 SHA256 16진수 문자열로 바뀌어 옴
        /// </summary>
        public string Login(string id, string pw)
        {
            // Only the stored PW is lowercased, so a hex hash matches however the view stores its
            // letter case, provided the passed hash is lowercase.
            return "SELECT ID as idnumber, NAME as name, '' as officecode, DEPTCODE as deptcode, '' as wardcode, '' as drcode, case when FLAG = 'Y' then 0 else 1 end as retire FROM emedi.dbo.V_SIGN_LOGIN where upper(ID) = upper('" + SqlText(id) + "') and lower(PW) = '" + SqlText(pw) + "'";
        }
        #endregion

        #region 조회된 환자 목록
        public string 접수진료과목종류()
        {
            return "select DEPTCODE as 코드, DEPTNAME as 명 FROM emedi.dbo.V_SIGN_DEPT ";
        }

        public string 병동종류()
        {
            return "select WARDCODE as 코드, WARDNAME as 명 FROM emedi.dbo.V_SIGN_WARD ";
        }

        public string 의사목록()
        {
            return "select DRCODE as 코드, DRNAME as 명 FROM emedi.dbo.V_SIGN_DR ";
        }

        public string 외래리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string wardcode = "")
        {
            // An empty end date means today and an empty start means the end date. Dashes are
            // removed so yyyy-MM-dd and yyyyMMdd compare alike.
            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyyMMdd") : datepicker.Replace("-", "");
            from_datepicker = from_datepicker == "" ? datepicker : from_datepicker.Replace("-", "");

            // VISITCNT is returned as text. 데이터저장 writes rowdata["VISITCNT"] into the image rows
            // when that key is present.
            return @"select 'false' AS Sel, PT_NO as 환자번호, PT_NAME as 성명, PT_BIRTH as 생년월일, DEPTCODE as 진료과, PT_SEX as 성별, PT_AGE as 나이, DRNAME as 의사, ORDERDATE as 진료일, BI as 보험구분, DXNAME as 진단명, CAST(VISITCNT AS VARCHAR) as VISITCNT
                        " + ptsearch("O") + @"
                        FROM emedi.dbo.V_SIGN_PDO
                        where REPLACE(ORDERDATE,'-','') BETWEEN '" + SqlText(from_datepicker) + "' AND '" + SqlText(datepicker) + "' " + 조건식(cb_out_clinic_name, txt_out_patid, txt_out_name, txt_out_age, "") + " order by 진료일 desc, 환자번호 asc";
        }

        public string 입원리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string wardcode = "")
        {
            // With a date, admissions in the range are listed. Without one, the list shows
            // patients admitted by today whose discharge date is today or later, with an empty or
            // null discharge date read as 29991231.
            if (datepicker != "")
            {
                from_datepicker = from_datepicker == "" ? datepicker : from_datepicker;
                datepicker = " AND REPLACE(ADMISSIONDATE,'-','') BETWEEN '" + SqlText(from_datepicker.Replace("-", "")) + "' AND '" + SqlText(datepicker.Replace("-", "")) + "' ";
            }
            else
                datepicker = " AND (REPLACE(ADMISSIONDATE,'-','') <= '" + DateTime.Now.ToString("yyyyMMdd") + "' and REPLACE(ISNULL(NULLIF(DISCHARGEDATE,''),'29991231'),'-','') >= '" + DateTime.Now.ToString("yyyyMMdd") + "') ";

            return @"select 'false' AS Sel, WARDCODE as 병동, ROOMCODE as 호실, PT_NO as 환자번호, PT_NAME as 성명, PT_BIRTH as 생년월일, DEPTCODE as 재원과, PT_SEX as 성별, PT_AGE as 나이, DRNAME as 의사, ADMISSIONDATE as 입원일, BI as 보험구분, DXNAME as 진단명, CAST(VISITCNT AS VARCHAR) as VISITCNT
                        " + ptsearch("I") + @"
                        FROM emedi.dbo.V_SIGN_PDI where 1=1 " + datepicker + 조건식(cb_out_clinic_name, txt_out_patid, txt_out_name, txt_out_age, wardcode) + " order by 입원일 desc, 환자번호 asc";
        }

        public string 수술리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string wardcode = "")
        {
            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyyMMdd") : datepicker.Replace("-", "");
            from_datepicker = from_datepicker == "" ? datepicker : from_datepicker.Replace("-", "");

            // Cancelled surgeries are excluded, and the range applies to OPDATE with its dashes
            // removed.
            return @"select 'false' as Sel, WARDCODE as 병동, ROOMCODE as 호실, PT_NO as 환자번호, PT_NAME as 성명, PT_BIRTH as 생년월일, OPDATE as 수술일자, CONFIRMDATE as 확정일자, DEPTCODE as 수술과, PT_SEX as 성별, PT_AGE as 나이, DRNAME as 의사, BI as 보험구분, DXNAME as 진단명, OPNAME as 수술명, IPDOPD as IPDOPD, CAST(VISITCNT AS VARCHAR) as VISITCNT
                        " + ptsearch("E") + @"
                        FROM emedi.dbo.V_SIGN_OPS
                        WHERE CANCEL_YN = 'N' and REPLACE(OPDATE,'-','') BETWEEN '" + SqlText(from_datepicker) + "' AND '" + SqlText(datepicker) + "' " + 조건식(cb_out_clinic_name, txt_out_patid, txt_out_name, txt_out_age, wardcode) + " order by 수술일자 desc, 환자번호 asc";
        }

        // 목록 공통 조건 (빈 값은 조건 없음)
        private string 조건식(string dept, string patid, string name, string age, string ward)
        {
            // A filter left empty adds nothing. Department and ward must match exactly, while
            // patient number, name and age are substring matches.
            return (dept == "" ? "" : " AND DEPTCODE = '" + SqlText(dept) + "' ")
                + (patid == "" ? "" : " AND PT_NO LIKE '%" + SqlText(patid) + "%' ")
                + (name == "" ? "" : " AND PT_NAME LIKE '%" + SqlText(name) + "%' ")
                + (age == "" ? "" : " AND PT_AGE LIKE '%" + SqlText(age) + "%' ")
                + (ward == "" ? "" : " AND WARDCODE = '" + SqlText(ward) + "' ");
        }

        private string ptsearch(string type)
        {
            // Only the first six characters of the resident number are returned, followed by a
            // masked suffix. EmediJumin fetches the full value separately.
            return @",
                              LEFT(PT_JUMIN_NO, 6) + '-*******' AS JUMIN_NO,
                              PT_BIRTH AS PT_BIRTHDAY,
                              PT_ADDRESS AS PT_ADDRESS,
                              PT_PHONE AS PT_PHONE,
                              PT_HOME_PHONE AS PT_HOME_PHONE,
                              PT_EMAIL AS PT_EMAIL,
                              DEPTCODE AS DEPT,
                              " + (type == "O" ? "'' AS WARD, '' AS ROOM," : "WARDCODE AS WARD, ROOMCODE AS ROOM,")
                + (type == "E" ? " DRNAME AS DR_NAME" : " '' AS 수술명, DRNAME AS DR_NAME");
        }
        #endregion

        #region 사인진행시에 관리되는 함수
        /// <summary>
        /// 저장: 페이지마다 번호(IMG_SEQ)를 새로 받아 PSA/환자번호폴더/번호.tif 로 기록하고, 그 경로들을 filepath 열로 돌려줌
        /// </summary>
        public string[] 데이터저장(DateTime tn, string sign_code, string patid, string date, int page_count, string[] file_set, Dictionary<string, string> rowdata)
        {
            string[] inssql = new string[1];
            string sign_code_str, sign_name_str;
            // Here a code is recognized by being a key of dic_서식, not by its shape. Otherwise the
            // text is taken as a name and mapped back to its code, null when the name is unknown.
            if (MainViewer.dic_서식.ContainsKey(sign_code))
            {
                sign_code_str = sign_code;
                sign_name_str = MainViewer.dic_서식[sign_code];
            }
            else
            {
                sign_code_str = MainViewer.dic_서식.FirstOrDefault(x => x.Value == sign_code).Key;
                sign_name_str = sign_code;
            }
            rowdata["sign_code"] = sign_code_str;
            rowdata["sign_name"] = sign_name_str;

            // 원격 폴더 규칙은 기록수정(MainViewer.DocSendimg)의 sftp 경로와 같음
            string folder = "PSA/" + patid.Substring(5, 3) + "/" + patid.Substring(3, 2) + "/" + patid.Substring(0, 3) + "/";

            // @vSeq is the current highest IMG_SEQ. Each page gets @vSeq plus its 1-based page
            // number as IMG_SEQ and as its file name, and all pages share DOC_SEQ @vSeq + 1. For
            // example, a maximum of 40 and 3 pages give IMG_SEQ 41, 42 and 43, DOC_SEQ 41, and
            // files 41.tif to 43.tif.
            inssql[0] = @"DECLARE @vSeq INT
                          SELECT @vSeq = ISNULL(MAX(IMG_SEQ), 0) FROM emedi.dbo.TB_SIGN_IMG
                          ";
            for (int i = 0; i < page_count; i++)
            {
                inssql[0] += @"INSERT INTO emedi.dbo.TB_SIGN_IMG (IMG_SEQ, DOC_SEQ, PAGE_NO, PAGE_CNT, PT_NO, PT_NAME, VISITCNT, IO_GB, CLINIC_YMD, DEPT_CD, FORM_CD, FORM_NM, FILEPATH, WRITE_ID, WRITE_YMD, WRITE_TIME)
                          VALUES (@vSeq + " + (i + 1) + ", @vSeq + 1, " + i + ", " + page_count + ", '" + SqlText(patid) + "', '" + SqlText(rowdata["성명"]) + "', '"
                    + (rowdata.ContainsKey("VISITCNT") ? SqlText(rowdata["VISITCNT"]) : "") + "', '" + SqlText(rowdata["IPDOPD"]) + "', '" + SqlText(rowdata["date"]) + "', '" + SqlText(rowdata["dept"]) + "', '"
                    + SqlText(sign_code_str) + "', '" + SqlText(sign_name_str) + "', '" + SqlText(folder) + "' + CAST(@vSeq + " + (i + 1) + " AS VARCHAR) + '.tif', '"
                    + SqlText(rowdata["writer_id"]) + "', '" + tn.ToString("yyyy-MM-dd") + "', '" + tn.ToString("HH:mm:ss") + @"')
                          ";
            }
            // The same batch ends by selecting the new pages' paths in page order, giving one
            // result set of page_count rows.
            inssql[0] += "SELECT FILEPATH AS filepath FROM emedi.dbo.TB_SIGN_IMG WHERE DOC_SEQ = @vSeq + 1 ORDER BY PAGE_NO";
            return inssql;
        }
        #endregion

        #region 사인리스트
        /// <summary>
        /// 서식 한 건에 한 줄 (마지막 페이지): 경로는 저장 때 만든 로컬 사본, 서식지순번은 첫 페이지 번호
        /// </summary>
        public string 사인리스트2(string dtp_from_date, string dtp_to_date, string cb_dept = "", string txt_patid = "", string name = "", string wardcode = "")
        {
            txt_patid = txt_patid == "" ? "" : " AND PT_NO like '%" + SqlText(txt_patid) + "%' ";
            cb_dept = cb_dept == "" ? "" : " AND DEPT_CD = '" + SqlText(cb_dept) + "' ";
            // name also treats null as empty and is trimmed. The ward filter keeps patients who
            // appear in the inpatient view under that ward.
            name = (name == "" || name == null) ? "" : " AND PT_NAME like '%" + SqlText(name.Trim()) + "%' ";
            wardcode = wardcode == "" ? "" : " AND PT_NO in (select PT_NO from emedi.dbo.V_SIGN_PDI where WARDCODE = '" + SqlText(wardcode) + "') ";
            dtp_from_date = dtp_from_date == "" ? DateTime.Now.ToString("yyyyMMdd") : dtp_from_date.Replace("-", "");
            dtp_to_date = dtp_to_date == "" ? DateTime.Now.ToString("yyyyMMdd") : dtp_to_date.Replace("-", "");

            // PAGE_NO = PAGE_CNT - 1 picks the last page, giving one row per document. 경로 joins
            // the TEST_EMR_SERVER_PATH setting with quavovex_chart\yyyy\yyyyMM\yyyyMMdd\ and that
            // last page's IMG_SEQ.tif. 서식지순번 is DOC_SEQ, the first page's number.
            return @"select 'false' as Sel, PT_NO as 환자번호, PT_NAME as 환자명, IO_GB as ""입원/외래"", CLINIC_YMD as ""입원/진료일"", DEPT_CD as 진료과, FORM_NM as 서식명, WRITE_ID as 작성자, WRITE_YMD + ' ' + WRITE_TIME as 작성일시
                        , '" + SqlText(Global.configData.dic_configData["TEST_EMR_SERVER_PATH"]) + @"quavovex_chart\' + LEFT(REPLACE(WRITE_YMD,'-',''),4) + '\' + LEFT(REPLACE(WRITE_YMD,'-',''),6) + '\' + REPLACE(WRITE_YMD,'-','') + '\' + CAST(IMG_SEQ AS VARCHAR) + '.tif' as 경로
                        , CAST(DOC_SEQ AS VARCHAR) as 서식지순번
                        from emedi.dbo.TB_SIGN_IMG
                        where PAGE_NO = PAGE_CNT - 1 and REPLACE(WRITE_YMD,'-','') BETWEEN '" + SqlText(dtp_from_date) + "' AND '" + SqlText(dtp_to_date) + "' " + txt_patid + cb_dept + name + wardcode + " order by 작성일시 DESC";
        }

        /// <summary>
        /// 없는 서식을 EMR 서식목록에 넣은 뒤, 전체 목록을 ds.Tables[0]에 채움 (열 0 코드, 열 4 서식명)
        /// </summary>
        public string 서식목록_확인(Dictionary<string, string> dic_서식, out string resultString, DataSet ds)
        {
            // A null ds is replaced only locally, so a caller that passes null gets no table back.
            if (ds == null)
                ds = new DataSet();
            // One conditional INSERT per dictionary name; names that already exist are skipped. A
            // new form gets JA plus the next number padded to three digits and the next SORT_SEQ,
            // so a highest JA009 and SORT_SEQ 12 give JA010 and 13. The CAST needs every FORM_CD
            // to be JA followed by digits.
            string[] inssql = dic_서식.Select(x => @"IF NOT EXISTS (SELECT 1 FROM emedi.dbo.TB_SIGN_FORM WHERE FORM_NM = '" + SqlText(x.Value) + @"')
                INSERT INTO emedi.dbo.TB_SIGN_FORM (FORM_CD, FORM_GB, USE_YN, SORT_SEQ, FORM_NM)
                SELECT 'JA' + RIGHT('000' + CAST(ISNULL(MAX(CAST(REPLACE(FORM_CD,'JA','') AS INT)),0) + 1 AS VARCHAR),3), 'S', 'Y', ISNULL(MAX(SORT_SEQ),0) + 1, '" + SqlText(x.Value) + "' FROM emedi.dbo.TB_SIGN_FORM").ToArray();
            // The inserts run first. Any result other than 성공 stops the method and is returned, so
            // the list is read only after successful inserts.
            Global.emr_db_com.MultiExcuteQuery(inssql, out resultString, new DataSet());
            if (resultString != "성공")
                return resultString;

            // Only in-use forms, ordered by SORT_SEQ, are filled into ds.
            Global.emr_db_com.MultiExcuteQuery(new string[] { "select FORM_CD, FORM_GB, USE_YN, SORT_SEQ, FORM_NM from emedi.dbo.TB_SIGN_FORM where USE_YN = 'Y' order by SORT_SEQ" }, out resultString, ds);
            return resultString;
        }

        /// <summary>
        /// folderpath(예: PSA\123\45\678\)의 폴더를 차례로 만들며 올림. 이메디 경로에는 날짜 폴더가 없어 기록수정기존일자는 쓰지 않음
        /// </summary>
        public string sftpupload(string filefullpath, string folderpath, string 기록수정기존일자 = "")
        {
            // The port is parsed outside the try, so a non-numeric port setting throws to the
            // caller instead of returning a 실패 message.
            int port = Convert.ToInt32(Global.configData.dic_configData["EMR_SERVER_SFTP_PORT"].ToString());
            try
            {
                using (var client = new SftpClient(Global.configData.dic_configData["EMR_SERVER_SFTP_IP"], port, Global.configData.dic_configData["EMR_SERVER_SFTP_ID"], Global.configData.dic_configData["EMR_SERVER_SFTP_PW"]))
                {
                    client.KeepAliveInterval = TimeSpan.FromSeconds(60);
                    // Connecting and each later operation may each take up to 180 minutes before
                    // they fail.
                    client.ConnectionInfo.Timeout = TimeSpan.FromMinutes(180);
                    client.OperationTimeout = TimeSpan.FromMinutes(180);
                    client.Connect();
                    // Work starts in the configured base directory, and folderpath is taken
                    // relative to it.
                    client.ChangeDirectory(Global.configData.dic_configData["EMR_SERVER_SFTP_PATH"]);
                    if (!client.IsConnected)
                        return "실패 - sftp연결실패";

                    // Splitting on both separators accepts either slash style. Each level is
                    // created if missing and then entered, so the file lands in the deepest
                    // folder.
                    foreach (string folder in folderpath.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (!client.Exists(folder))
                            client.CreateDirectory(folder);
                        client.ChangeDirectory(folder);
                    }
                    using (var fileStream = new FileStream(filefullpath, FileMode.Open))
                    {
                        client.BufferSize = 4 * 1024;
                        // true lets the upload overwrite a remote file of the same name. The
                        // remote name is the local file name without its folder.
                        client.UploadFile(fileStream, Path.GetFileName(filefullpath), true, null);
                    }
                }
            }
            catch (Exception exc)
            {
                return "실패 - " + exc.Message;
            }
            // Callers compare against the literal 성공. Every failure returns text starting with "실패
            // - ".
            return "성공";
        }

        /// <summary>
        /// data = "R|환자번호|주민번호앞자리|s" (Service.EmediJumin2). 환자의 전체 주민번호를 돌려주고, 못 찾으면 ""
        /// </summary>
        public string EmediJumin(string data)
        {
            // Only field 1, the patient number, feeds the query; fewer than two fields return an
            // empty string.
            string[] arr = data.Split('|');
            if (arr.Length < 2)
                return "";
            string resultString;
            // MAX collapses several matching rows to one value. With no matching patient it yields
            // one NULL row, whose ToString is an empty string.
            DataTableCollection dtc = Global.emr_db_com.ExcuteQuery("SELECT MAX(PT_JUMIN_NO) FROM emedi.dbo.V_SIGN_PATIENT WHERE PT_NO = '" + SqlText(arr[1]) + "'", out resultString);
            // A failed query or an empty result also returns an empty string.
            if (resultString != "성공" || dtc.Count == 0 || dtc[0].Rows.Count == 0)
                return "";
            return dtc[0].Rows[0][0].ToString();
        }
        #endregion
    }
}
