/*
 * Builds SQL text for the hib70 EMR database: sign-in lookups, outpatient, inpatient and surgery
 * patient lists, saved scan-record lists, and the batch that records a new signed form. Most
 * methods only return query strings for callers to run. 서식목록_확인 runs its batches through
 * Global.emr_db_com, and sftpupload sends a file over SFTP with SSH.NET. Optional filters become "
 * AND ..." fragments appended after "where 1 = 1", so an empty filter adds nothing, and user text
 * passes through SqlText first. The three patient lists share their extra columns through
 * ptsearch, and settings come from Global.configData.dic_configData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAVOVEX.Sign.Dto;
using QUAVOVEX.Sign.Class;
using System.IO;
using System.Data;
using Renci.SshNet;
using System.Diagnostics;

namespace QUAVOVEX.Sign.Sql
{
   
    /// <summary>
    /// Has no fields, so every method works only from its arguments, the global configuration and
    /// MainViewer.dic_서식.
    /// </summary>
    class Sql_bit
    {
        #region 인증
        /// <summary>
        /// 로그인 
        /// </summary>
        /// <param name="id"></param>
        /// <returns>"" - 로그인실패, 이름 - 로그인성공</returns>
        public string Idsearch(string id)
        {
            // Returns the query text, not a name. It matches the id without regard to case, trims
            // every value, and fills officecode, wardcode and drcode with empty strings so the row
            // has the same columns as Login. retire is 0 when useflg is 'Y' and 1 for any other
            // value.
            return @"SELECT RTRIM(LTRIM(userid)) as idnumber, RTRIM(LTRIM(usernm))  as name, ''as officecode, RTRIM(LTRIM(userdept))  as deptcode , ''  as wardcode , ''  as drcode, case when useflg = 'Y' then 0 else 1 end as retire  FROM hib70.dbo.V_USRMST where upper(userid) = upper('" + SqlText(id) + "')";

        }
        /// <summary>
        /// 로그인 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="pw"></param>
        /// <returns>"" - 로그인실패, 이름 - 로그인성공</returns>
        public string Login(string id, string pw)
        {
            // Same columns as Idsearch, plus a password match. Both sides are passed through
            // upper, so the password comparison ignores case as well.
            return @"SELECT RTRIM(LTRIM(userid)) as idnumber, RTRIM(LTRIM(usernm))  as name, ''as officecode, RTRIM(LTRIM(userdept))  as deptcode , ''  as wardcode , ''  as drcode, case when useflg = 'Y' then 0 else 1 end as retire  FROM hib70.dbo.V_USRMST where upper(userid) = upper('" + SqlText(id) + "') and upper(userpw) = upper('" + SqlText(pw) + "')";
        }
        #endregion

        #region 조회된 환자 목록

        public string 접수진료과목종류()
        {
            // Lists department codes and names as the two columns 코드 and 명, trimmed.
            return @"select RTRIM(LTRIM(clincode))  as 코드, RTRIM(LTRIM(clinname))  as 명 FROM hib70.dbo.V_DEPTMST ";
        }

        public string 병동종류()
        {
            // Returns the same V_DEPTMST text as 접수진료과목종류, so ward choices are drawn from the
            // department master.
            return @"select RTRIM(LTRIM(clincode))  as 코드, RTRIM(LTRIM(clinname))  as 명 FROM hib70.dbo.V_DEPTMST ";
        }
        
        public string 의사목록()
        {
            // Doctor codes and names in the same 코드/명 shape as the department lookups.
            return @"select RTRIM(LTRIM(DRCODE)) as 코드, RTRIM(LTRIM(DRNAME)) as 명 FROM hib70.dbo.V_SIGN_DR ";
        }
        /// <summary>
        /// 외래 환자 목록 조회
        /// </summary>
        /// <param name="from_datepicker"></param>
        /// <param name="datepicker"></param>
        /// <param name="cb_out_clinic_name"></param>
        /// <param name="txt_out_patid"></param>
        /// <param name="txt_out_name"></param>
        /// <param name="txt_out_age"></param>
        /// <returns></returns>
        public string 외래리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "")
        {

            // Each optional filter is replaced by either "" or a complete " AND ..." fragment, so
            // the original value is gone after this point. For example, txt_out_patid "123"
            // becomes " AND 환자번호  LIKE '%123%' ".
            cb_out_clinic_name = cb_out_clinic_name == "" ? @"" : @" AND 진료과  = '" + SqlText(cb_out_clinic_name) + @"' ";
            txt_out_patid = txt_out_patid == "" ? @"" : @" AND 환자번호  LIKE '%" + SqlText(txt_out_patid) + @"%' ";
            txt_out_name = txt_out_name == "" ? @"" : @" AND (t2.patname)   LIKE '%" + SqlText(txt_out_name) + @"%' ";
            txt_out_age = txt_out_age == "" ? @"" : @" AND  (t2.age)  LIKE '%" + SqlText(txt_out_age) + @"%' ";
            // An empty end date means today. Dashes are removed so a yyyy-MM-dd value compares as
            // yyyyMMdd against indate.
            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyyMMdd") : datepicker.Replace("-", "");
            // An empty start date takes the end date, which gives a single-day range.
            from_datepicker = from_datepicker == "" ? datepicker : from_datepicker.Replace("-", "");
            // The fragment ends without a closing quote on purpose. The query text below adds it
            // after "indate  ", producing "indate BETWEEN 'from' AND 'to' )".
            datepicker = " BETWEEN '" + from_datepicker + "' AND '" + datepicker;
            string ptsearch_col;
            string ptsearch_join;
            // Type "O" gives empty WARD and ROOM columns plus the 수술명 and DR_NAME pair.
            ptsearch(out ptsearch_col, out ptsearch_join, "O", cb_out_clinic_name, datepicker);

            // t1 selects outpatient visits in the range and turns indate through varchar(8), date
            // and varchar(10) into yyyy-MM-dd. t2 supplies name, birth date, sex and age, and GMO
            // supplies the doctor name for active entries with a non-empty DTRDOCUID. Sex '남' maps
            // to M; any other value, including a missing patient row, maps to F. DISTINCT drops
            // rows repeated when one doctor id matches several GMO rows with the same name. The
            // appended filters refer to t1's aliases such as 환자번호 and 진료과.
            return @"select DISTINCT
                         Sel,환자번호,(t2.patname)  as 성명,CAST(t2.birthdt AS VARCHAR) as 생년월일 ,진료과 , case when (t2.sex) = '남' then 'M' else 'F' end as 성별, (t2.age)  as 나이, (dtrdocnam)  as 의사,진료일,'999'  as  보험구분, 진단명 , emr_key
                         " + ptsearch_col + @"
                     from(
                        select 'false' AS Sel,RTRIM(LTRIM(patid)) as 환자번호,'' as 성명,'' as 생년월일 ,RTRIM(LTRIM(clincode))  as 진료과 ,''  as 성별,''  as 나이, doccode as 의사코드,  convert(varchar(10), CONVERT(date, CONVERT(varchar(8),indate))) as 진료일,'' as  보험구분, RTRIM(LTRIM(diagnmhan))  as 진단명 , RTRIM(LTRIM(emr_key)) as  emr_key
                        FROM hib70.dbo.V_ACPTMST_O 
                        where indate  " + datepicker + "' )  t1" +
                        @"
                    left outer join hib70.dbo.V_PATMST t2
                        on t1.환자번호 = t2.patid
                    LEFT OUTER JOIN (
						SELECT DISTINCT 
							   DTRDOCUID
							
							 , GMODOCNUM
							
							 , GMODEPCOD

                             , dtrdocnam
						  FROM hib70.dbo.PB_GAMOKVIEW
						 WHERE GMOCANCEL = 0
						   AND (
									(DTRDOCUID IS NOT NULL)
								AND (DTRDOCUID <> '')
							   )
                           AND GMOUSELMT = ''
					) GMO
	                ON GMO.DTRDOCUID = t1.의사코드
                    where 1 = 1 " + cb_out_clinic_name + txt_out_patid + txt_out_name + txt_out_age + " order by t1.진료일 desc, t1.환자번호 asc";
        }

        /// <summary>
        /// 입원 환자 목록 조회
        /// </summary>
        /// <param name="from_datepicker"></param>
        /// <param name="datepicker"></param>
        /// <param name="cb_out_clinic_name"></param>
        /// <param name="txt_out_patid"></param>
        /// <param name="txt_out_name"></param>
        /// <param name="txt_out_age"></param>
        /// <param name="wardcode"></param>
        /// <returns></returns>
        public string 입원리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string wardcode = "")
        {
            // The filters are built the same way as in 외래리스트, plus an exact ward code match.
            cb_out_clinic_name = cb_out_clinic_name == "" ? @"" : @" AND 진료과  = '" + SqlText(cb_out_clinic_name) + @"' ";
            txt_out_patid = txt_out_patid == "" ? @"" : @" AND 환자번호  LIKE '%" + SqlText(txt_out_patid) + @"%' ";
            txt_out_name = txt_out_name == "" ? @"" : @" AND (t2.patname)   LIKE '%" + SqlText(txt_out_name) + @"%' ";
            txt_out_age = txt_out_age == "" ? @"" : @" AND  (t2.age)   LIKE '%" + SqlText(txt_out_age) + @"%' ";
            wardcode = wardcode == "" ? @"" : @" AND wardcd  = '" + SqlText(wardcode) + @"' ";
            // With an end date, the fragment is complete here, including the leading AND and the
            // closing quote, because the query text below adds nothing after it.
            if (datepicker != "")
            {
                // An empty start date takes the end date. Dashes are stripped from both values on
                // the next line.
                from_datepicker = from_datepicker == "" ? datepicker : from_datepicker;
                datepicker = " AND indate BETWEEN '" + from_datepicker.Replace("-", "") + "' AND '" + datepicker.Replace("-", "") + "' ";
            }
            else
            {
                // Without an end date, the list shows patients on the ward today: admitted on or
                // before today, with an outdate (dashes removed) on or after today. An empty
                // outdate counts as '29991230', so patients not yet discharged are always
                // included. Any start date is ignored in this branch.
                datepicker = @" AND (indate <= '" + DateTime.Now.ToString("yyyyMMdd") + @"' and replace((case when outdate = '' then '29991230' else outdate end),'-','') >= '" + DateTime.Now.ToString("yyyyMMdd") + @"')";
            }

            string ptsearch_col;
            string ptsearch_join;
            // Type "I" adds wardcd and roomcd as WARD and ROOM, followed by the 수술명 and DR_NAME
            // pair.
            ptsearch(out ptsearch_col, out ptsearch_join, "I", cb_out_clinic_name, datepicker);
            // The shape follows 외래리스트 plus ward and room columns. The date fragment starts with
            // AND, so it follows "where 1=1" inside t1, and the ward filter is applied in the
            // outer WHERE.
            return @"select distinct Sel, wardcd  as 병동,roomcd  as 호실,환자번호,(t2.patname) as 성명, CAST(t2.birthdt AS VARCHAR) as 생년월일,진료과  as 재원과, case when (t2.sex) = '남' then 'M' else 'F' end  as 성별, (t2.age)  as 나이
                                ,(dtrdocnam)  as 의사,  진료일 as 입원일,'999'  as 보험구분,진단명  as 진단명 , emr_key as emr_key
                         " + ptsearch_col + @"
                     from(
                        select 'false' AS Sel,RTRIM(LTRIM(patid)) as 환자번호,'' as 성명,'' as 생년월일 ,RTRIM(LTRIM(clincode))  as 진료과 ,''  as 성별,''  as 나이, doccode as 의사코드,  convert(varchar(10), CONVERT(date, CONVERT(varchar(8),indate))) as 진료일,'' as  보험구분, RTRIM(LTRIM(diagnmhan))  as 진단명
                                ,wardcd,roomcd, RTRIM(LTRIM(emr_key)) as emr_key
                        FROM hib70.dbo.V_ACPTMST_I
                        where 1=1 " + datepicker + " )  t1" +
                        @"
                    left outer join hib70.dbo.V_PATMST t2
                        on t1.환자번호 = t2.patid
                    LEFT OUTER JOIN (
						SELECT DISTINCT 
							   DTRDOCUID
							
							 , GMODOCNUM
							
							 , GMODEPCOD

                             , dtrdocnam
						  FROM hib70.dbo.PB_GAMOKVIEW
						 WHERE GMOCANCEL = 0
						   AND (
									(DTRDOCUID IS NOT NULL)
								AND (DTRDOCUID <> '')
							   )
                           AND GMOUSELMT = ''
					) GMO
	                ON GMO.DTRDOCUID = t1.의사코드
                    where 1 = 1 " + cb_out_clinic_name + txt_out_patid + txt_out_name + txt_out_age + wardcode + " order by t1.진료일 desc, t1.환자번호 asc";
        }

        /// <summary>
        /// 수술 환자 목록 조회
        /// </summary>
        /// <param name="from_datepicker"></param>
        /// <param name="datepicker"></param>
        /// <param name="cb_out_clinic_name"></param>
        /// <param name="txt_out_patid"></param>
        /// <param name="txt_out_name"></param>
        /// <param name="txt_out_age"></param>
        /// <param name="wardcode"></param>
        /// <returns></returns>
        public string 수술리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "", string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string wardcode = "")
        {
            // The filters follow the other lists, but patid and patname are trimmed in the
            // comparison itself.
            cb_out_clinic_name = cb_out_clinic_name == "" ? @"" : @" AND 진료과  = '" + SqlText(cb_out_clinic_name) + @"' ";
            txt_out_patid = txt_out_patid == "" ? @"" : @" AND RTRIM(LTRIM(patid))   LIKE '%" + SqlText(txt_out_patid) + @"%' ";
            txt_out_name = txt_out_name == "" ? @"" : @" AND RTRIM(LTRIM(t2.patname))  LIKE '%" + SqlText(txt_out_name) + @"%' ";
            txt_out_age = txt_out_age == "" ? @"" : @" AND (t2.age)  LIKE '%" + SqlText(txt_out_age) + @"%' ";
            wardcode = wardcode == "" ? @"" : @" AND wardcd  = '" + SqlText(wardcode) + @"' ";
            // Date defaults follow 외래리스트. The range is compared against REPLACE(opdate, '-', ''),
            // so opdate values stored with or without dashes both match a yyyyMMdd range.
            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyyMMdd") : datepicker.Replace("-", "");
            from_datepicker = from_datepicker == "" ? datepicker : from_datepicker.Replace("-", "");
            // Again left without a closing quote; the query text adds it after the range.
            datepicker = " BETWEEN '" + from_datepicker + "' AND '" + datepicker;

            string ptsearch_col;
            string ptsearch_join;
            // Type "E" gets DR_NAME, WARD and ROOM only, without the 수술명 column that the other
            // types add.
            ptsearch(out ptsearch_col, out ptsearch_join, "E", cb_out_clinic_name, datepicker);


            // Surgeries come from V_OPINFO. ME_BYUNG rows joined on emr_key = BYUATTEND, with
            // BYUMAJYON 'Y' and BYUCANCEL 0, supply the diagnosis name. opdate fills both 수술일자 and
            // 확정일자, and IPDOPD carries ioflag. There is no DISTINCT, so an operation matching
            // several such diagnosis rows appears once per match.
            return @"select 'false' as Sel, RTRIM(LTRIM(wardcd))  as 병동,RTRIM(LTRIM(roomcd))  as 호실,RTRIM(LTRIM(patid))  as 환자번호, RTRIM(LTRIM(t2.patname))  as 성명, CAST(t2.birthdt AS VARCHAR)    as 생년월일 ,  opdate  as 수술일자,opdate as 확정일자,진료과  as 수술과,case when(t2.sex) = '남' then 'M' else 'F' end  as 성별, (t2.age)   as 나이, RTRIM(LTRIM(dtrdocnam))  as 의사, '999' as 보험구분, RTRIM(LTRIM(t3.BYUDISNAM)) as 진단명, RTRIM(LTRIM(opdiagnmhan))  as 수술명 , RTRIM(LTRIM(ioflag))  as IPDOPD , emr_key as emr_key
                        " + ptsearch_col + @"
                       from(
                        select 'false' AS Sel,RTRIM(LTRIM(patid)) as 환자번호,'' as 성명,'' as 생년월일 ,RTRIM(LTRIM(opclincd))  as 진료과 ,''  as 성별,''  as 나이, doccode as 의사코드,  opdate as opdate,'' as  보험구분, '' as 진단명 , opdiagnmhan as opdiagnmhan , ioflag as ioflag
                                ,wardcd,roomcd, RTRIM(LTRIM(emr_key)) as emr_key
                        FROM hib70.dbo.V_OPINFO 
                        where REPlACE(opdate, '-', '') " + datepicker + @"' )  t1
                        left outer join hib70.dbo.V_PATMST t2
                        on t1.환자번호 = t2.patid" +
                        @"
                        LEFT OUTER JOIN hib70.dbo.ME_BYUNG t3
                        ON emr_key = BYUATTEND
                        AND BYUMAJYON = 'Y'
                        AND BYUCANCEL = 0
                     LEFT OUTER JOIN (
						SELECT DISTINCT 
							   DTRDOCUID
							
							 , GMODOCNUM
							
							 , GMODEPCOD

                             , dtrdocnam
						  FROM hib70.dbo.PB_GAMOKVIEW
						 WHERE GMOCANCEL = 0
						   AND (
									(DTRDOCUID IS NOT NULL)
								AND (DTRDOCUID <> '')
							   )
                           AND GMOUSELMT = ''
					) GMO
	                ON GMO.DTRDOCUID = t1.의사코드
                        WHERE 1 = 1 " + cb_out_clinic_name + txt_out_patid + txt_out_name + txt_out_age + wardcode + " order by 수술일자 desc, 환자번호 asc ";
        }
        #endregion
        #region 사인진행시에 관리되는 함수

        /// <summary>
        /// 데이터 저장
        /// </summary>
        /// <param name="tn"></param>
        /// <param name="sign_code"></param>
        /// <param name="patid"></param>
        /// <param name="date"></param>
        /// <param name="page_count"></param>
        /// <param name="file_set"></param>
        /// <param name="rowdata"></param>
        public string[] 데이터저장(DateTime tn, string sign_code, string patid, string date, int page_count, string[] file_set, Dictionary<String, String> rowdata)
        {
            // Stored page paths end in ".jpg" only when an SFTP host is configured; otherwise they
            // get no extension.
            string 파일확장자 = ".jpg";
            if (Global.configData.dic_configData.ContainsKey("EMR_SERVER_SFTP_IP"))
            { }
            else
            {
                파일확장자 = "";
            }
            // Everything is sent as one batch in a single element, so the DECLAREd @vSignCode
            // stays in scope for every INSERT and for the final SELECT.
            string[] inssql = new string[1];


            // rowdata must contain "타입"; tp_out and tp_in map to their labels, and any other value
            // maps to 수술.
            string 환자구분 = rowdata["타입"] == "tp_out" ? "외래" : rowdata["타입"] == "tp_in" ? "입원" : "수술";
            string sign_code_str = "";
            string sign_name_str = "";
            int tmpint;
            bool istmpintbool = true;
            // sign_code may be either a form code or a form name. The code prefix letter ('E' for
            // the cst20 setting, 'J' otherwise) is replaced with '0' and the result is parsed as a
            // number. For example, "J012" becomes "0012", parses, and is treated as a code. A form
            // name fails to parse and goes to the else branch.
            if (Global.configData.dic_configData["SERVER_SET|USER"]== "cst20")
            {
                istmpintbool = Int32.TryParse(sign_code.Replace('E', '0'), out tmpint);
            }
            else
            {
                istmpintbool = Int32.TryParse(sign_code.Replace('J', '0'), out tmpint);
            }

            if (istmpintbool)
            {
                sign_code_str = sign_code;
                // FirstOrDefault yields a pair with a null Key and Value when nothing matches. The
                // name or code then becomes null, and the concatenation below writes it as an
                // empty string.
                sign_name_str = MainViewer.dic_서식.FirstOrDefault(x => x.Key == sign_code).Value;
            }
            else
            {
                sign_code_str = MainViewer.dic_서식.FirstOrDefault(x => x.Value == sign_code).Key;
                sign_name_str = sign_code;
            }
            // The resolved code and name are written back into rowdata, so the caller's dictionary
            // carries them after the call.
            rowdata["sign_code"] = sign_code_str;
            rowdata["sign_name"] = sign_name_str;
            // file_set needs at least three elements. Element 0 is reset to empty, and elements 1
            // and 2 get the placeholder 환자번호교체str replaced by patid. The caller's array holds
            // these changed values.
            file_set[0] = "";
            file_set[0] = file_set[0].Replace("환자번호교체str", patid);
            file_set[1] = file_set[1].Replace("환자번호교체str", patid);
            file_set[2] = file_set[2].Replace("환자번호교체str", patid);
            // @vSignCode is the JA code whose PB_CODEMAP value equals the form name. The report
            // code is @vSignCode + patid + tn as yyyyMMddHHmmss, and the same expression is used
            // in the master row, every detail row and the final SELECT, which links them.
            // EMRADMFOR is 'A' when IPDOPD is "I" and 'F' otherwise. The registration date and
            // time come from tn, while the insert date and time use the server clock (CONVERT
            // styles 23 and 24).
            inssql[0] = @"DECLARE @vSignCode VARCHAR(30)

                             SELECT @vSignCode = PCMCGUBUN FROM PB_CODEMAP            
                                WHERE (PCMLGROUP = 'EMRREPORTCODE')  --고정값    
                                AND (PCMCGUBUN like 'JA%')
                                AND (pcmcvalue = '" + SqlText(sign_name_str) + @"')

                            INSERT INTO ME_EMRMASTER(EMRATTEND, EMRCHTNUM, EMRADMFOR, EMRBUNCOD, EMRRPTCOD,
                             EMRRPTTYP, EMRREGDTE, EMRREGTIM, EMRDEPCOD, EMRETCMEM,
                             EMRINSDTE, EMRINSTIM, EMRINSUID, EMRINSCOM, EMRCNLDTE,
                             EMRCNLTIM, EMRCNLUID, EMRCNLCOM, EMRCANCEL
                             )
                            Values
                            ('" + SqlText(rowdata["emr_key"]) + "','" + SqlText(patid) + "', '" + (rowdata["IPDOPD"] == "I" ? "A" : "F") + "',@vSignCode, @vSignCode + '" + SqlText(patid) + tn.ToString("yyyyMMddHHmmss") + "', 'S', '" + tn.ToString("yyyy-MM-dd") + "','" + tn.ToString("HH:mm:ss") + "', '" + SqlText(rowdata["dept"]) + "', '', CONVERT(VARCHAR, GETDATE(), 23), CONVERT(VARCHAR, GETDATE(), 24), '" + SqlText(rowdata["writer_id"]) + "','" + SqlText(Class.Common.Client_IP) + @"', '', '', '', '', 0)

                            ";

            // Adds one detail row per page, with EMRITMSEQ equal to the page index. The value is
            // '\' + file_set[1] + report code + '_' + suffix + extension. Page 0 gets the suffix
            // "0" and later pages are padded to five digits, so page 3 becomes "_00003". With
            // page_count 0, only the master row is inserted.
            for (int i = 0; i < page_count; i++)
            {
                inssql[0] += " INSERT INTO ME_EMRDETAIL (EMRRPTCOD, EMRITMSEQ, EMRITMCOD, EMRITMNAM, EMRITMGUB, EMRITMVAL, EMRITMRTF, EMRINSDTE, EMRINSTIM, EMRINSUID,  EMRINSCOM, EMRCNLDTE, EMRCNLTIM, EMRCNLUID, EMRCNLCOM, EMRCANCEL)  Values " +
                    "(@vSignCode + '" + SqlText(patid) + tn.ToString("yyyyMMddHHmmss") + "'," + i.ToString() + @", 'Path', 'Path', '', '\' + '" + SqlText(file_set[1]) + "' + @vSignCode + '" + SqlText(patid) + tn.ToString("yyyyMMddHHmmss") + "' + '_" + (i.ToString() != "0" ? i.ToString().PadLeft(5, '0').ToString() : "0") + 파일확장자 + @"', '', CONVERT(VARCHAR, GETDATE(), 23), CONVERT(VARCHAR, GETDATE(), 24), '" + SqlText(rowdata["writer_id"]) + @"','" + SqlText(Class.Common.Client_IP) + @"', '', '', '', '', '0' ) 
                   ";
            }
            // The batch ends by selecting the page-0 file name (report code + "_0" + extension),
            // which gives the caller the generated name as the query result.
            inssql[0] += " select @vSignCode + '" + SqlText(patid) + tn.ToString("yyyyMMddHHmmss") + @"' + '_0" + 파일확장자 + @"'";


            return inssql;
        }
        /// <summary>
        /// Produces the extra column list that the patient lists insert after their fixed columns;
        /// ptsearch_join is always set to empty.
        /// </summary>
        private void ptsearch(out string ptsearch_col, out string ptsearch_join, string type, string clinic_code, string datepicker)
        {
            // Begins with a comma so it can follow the caller's last fixed column directly.
            ptsearch_col = @",
                             (t2.juminno)  AS JUMIN_NO,
                              CAST(t2.birthdt AS VARCHAR) AS PT_BIRTHDAY,
                              (t2.addr)  AS PT_ADDRESS,
                              (t2.cellphone)  AS PT_PHONE,
                             (t2.homephone)  AS PT_HOME_PHONE,
                             (t2.email)  AS PT_EMAIL,
                             진료과  AS DEPT";
            // This chain and the next one are independent. "O" and "I" add WARD and ROOM here and
            // then get the else branch below ('' 수술명 and DR_NAME). "E" skips this chain and gets
            // DR_NAME, WARD and ROOM below. Any other type gets only the else branch.
            if (type == "O")
                ptsearch_col += @",
                                '' AS WARD,
                                '' AS ROOM
                                ";
            else if (type == "I")
                ptsearch_col += @",
                                wardcd  AS WARD,
                                roomcd  AS ROOM
                                ";

            if (type == "E")
                ptsearch_col += @",
                               (dtrdocnam)  AS DR_NAME,
                                wardcd  AS WARD,
                                roomcd  AS ROOM
                               ";
            else
                ptsearch_col += @",
                                '' AS 수술명,
                               (dtrdocnam)  AS DR_NAME
                               ";


            ptsearch_join = "";
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal: O'Neil becomes
        /// O''Neil. null is returned as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
        #region 사인리스트
        /// <summary>
        /// 사인리스트 조회
        /// </summary>
        /// <param name="dtp_from_date"></param>
        /// <param name="dtp_to_date"></param>
        /// <param name="txt_patid"></param>
        /// <param name="cb_dept"></param>
        /// <param name="txt_patname"></param>
        /// <returns></returns>
        public string 사인리스트(string dtp_from_date, string dtp_to_date, string txt_patid = "", string cb_dept = "", string cb_ward = "", string txt_patname = "")
        {
            // Each filter becomes a fragment or "". Here an empty date adds no bound at all, and
            // the patient name must match exactly.
            txt_patid = txt_patid == "" ? @"" : @" AND RTRIM(LTRIM(EMRCHTNUM)) like '%" + SqlText(txt_patid) + @"%' ";
            cb_dept = cb_dept == "" ? @"" : @" AND RTRIM(LTRIM(EMRDEPCOD)) = '" + SqlText(cb_dept) + @"' ";
            dtp_from_date = dtp_from_date == "" ? @"" : @" and RTRIM(LTRIM(REPLACE(EMRREGDTE,'-',''))) >= '" + dtp_from_date.Replace("-", "") + @"' ";
            dtp_to_date = dtp_to_date == "" ? @"" : @" and RTRIM(LTRIM(REPLACE(EMRREGDTE,'-',''))) <= '" + dtp_to_date.Replace("-", "") + @"' ";
            txt_patname = txt_patname == "" ? @"" : @" AND t2.patname  = '" + SqlText(txt_patname) + @"' ";
            // path_plus_str ends up empty, so 경로 is the configured path plus EMRITMVAL, with no
            // date folder added.
            string path_plus_str = "+'\\'+EMRREGDTE";
            path_plus_str = "";
            // Lists master rows with a JA form code, joined to the patient, the page-0 detail row
            // (EMRITMSEQ = 0) for the path, the code map for the form name, and the writer's user
            // row. EMRADMFOR 'A' maps to 'I' and anything else to 'O', mirroring what 데이터저장
            // writes. TEST_EMR_SERVER_PATH loses its last character because the stored EMRITMVAL
            // already starts with '\'. That setting must exist and be non-empty, or the lookup or
            // Substring throws.
            return @"select 'false' as Sel,RTRIM(LTRIM(t1.EMRCHTNUM)) as 환자번호,t2.patname as 환자명
                    ,case when EMRADMFOR = 'A' then 'I' else 'O' end as ""입원/외래"" ,'' AS ""입원/진료일""
                        ,RTRIM(LTRIM(EMRDEPCOD)) as 진료과 , RTRIM(LTRIM(PCMCVALUE)) as 서식명, RTRIM(LTRIM(t5.usernm)) as 작성자, EMRREGDTE + ' ' + EMRREGTIM as 작성일시 ,'" + @Global.configData.dic_configData["TEST_EMR_SERVER_PATH"].Substring(0, Global.configData.dic_configData["TEST_EMR_SERVER_PATH"].Length - 1) + "'" + path_plus_str + @" + t3.EMRITMVAL as 경로 , '' as 서식지순번 , EMRATTEND as emr_key
                        from hib70.dbo.ME_EMRMASTER t1
                        left outer join hib70.dbo.V_PATMST t2
                            on t1.EMRCHTNUM = t2.patid
                        left outer join hib70.dbo.ME_EMRDETAIL  t3
                            on t1.EMRRPTCOD = t3.EMRRPTCOD
                            and t3.EMRITMSEQ = 0
                        left outer join  hib70.dbo.PB_CODEMAP  t4
                            on PCMLGROUP = 'EMRREPORTCODE'
                            and PCMETCCMT = 'S'
                            and PCMLAGCMT = '독립서식'
                            and PCMCGUBUN = t1.EMRBUNCOD
                        left outer join hib70.dbo.V_USRMST   t5
                            on t5.userid = t1.EMRINSUID
                        where 1 = 1  and EMRBUNCOD like 'JA%' " + dtp_from_date + dtp_to_date + txt_patid + cb_dept + txt_patname + @" order by 작성일시 DESC";
        }
        /// <summary>
        /// 사인리스트 조회
        /// </summary>        
        /// <returns></returns>
        public string 사인리스트(ReportDTO reportDTO)
        {
            // The DTO fields are overwritten with their SQL fragments. This overload also matches
            // the patient name by LIKE and adds a form-name filter on t4.PCMCVALUE.
            reportDTO.patid = reportDTO.patid == "" ? @"" : @" AND RTRIM(LTRIM(EMRCHTNUM)) like '%" + SqlText(reportDTO.patid) + @"%' ";
            reportDTO.dept = reportDTO.dept == "" ? @"" : @" AND RTRIM(LTRIM(EMRDEPCOD)) = '" + SqlText(reportDTO.dept) + @"' ";
            reportDTO.from_date = reportDTO.from_date == "" ? @"" : @" and RTRIM(LTRIM(REPLACE(EMRREGDTE,'-',''))) >= '" + reportDTO.from_date.Replace("-", "") + @"' ";
            reportDTO.to_date = reportDTO.to_date == "" ? @"" : @" and RTRIM(LTRIM(REPLACE(EMRREGDTE,'-',''))) <= '" + reportDTO.to_date.Replace("-", "") + @"' ";
            reportDTO.patname = reportDTO.patname == "" ? @"" : @" AND t2.patname  like '%" + SqlText(reportDTO.patname) + @"%' ";
            reportDTO.docname = reportDTO.docname == "" ? @"" : @" AND t4.PCMCVALUE  like '%" + SqlText(reportDTO.docname) + @"%' ";
            string path_plus_str = "+'\\'+EMRREGDTE";
            path_plus_str = "";
            // The query body is the same as the other 사인리스트 overload, with the docname fragment
            // appended last.
            return @"select 'false' as Sel,RTRIM(LTRIM(t1.EMRCHTNUM)) as 환자번호,t2.patname as 환자명
                    ,case when EMRADMFOR = 'A' then 'I' else 'O' end as ""입원/외래"" ,'' AS ""입원/진료일""
                        ,RTRIM(LTRIM(EMRDEPCOD)) as 진료과 , RTRIM(LTRIM(PCMCVALUE)) as 서식명, RTRIM(LTRIM(t5.usernm)) as 작성자, EMRREGDTE + ' ' + EMRREGTIM as 작성일시 ,'" + @Global.configData.dic_configData["TEST_EMR_SERVER_PATH"].Substring(0, Global.configData.dic_configData["TEST_EMR_SERVER_PATH"].Length - 1) + "'" + path_plus_str + @" + t3.EMRITMVAL as 경로 , '' as 서식지순번 , EMRATTEND as emr_key
                        from hib70.dbo.ME_EMRMASTER t1
                        left outer join hib70.dbo.V_PATMST t2
                            on t1.EMRCHTNUM = t2.patid
                        left outer join hib70.dbo.ME_EMRDETAIL  t3
                            on t1.EMRRPTCOD = t3.EMRRPTCOD
                            and t3.EMRITMSEQ = 0
                        left outer join  hib70.dbo.PB_CODEMAP  t4
                            on PCMLGROUP = 'EMRREPORTCODE'
                            and PCMETCCMT = 'S'
                            and PCMLAGCMT = '독립서식'
                            and PCMCGUBUN = t1.EMRBUNCOD
                        left outer join hib70.dbo.V_USRMST   t5
                            on t5.userid = t1.EMRINSUID
                        where 1 = 1  and EMRBUNCOD like 'JA%' " + reportDTO.from_date + reportDTO.to_date + reportDTO.patid + reportDTO.dept + reportDTO.patname + reportDTO.docname + @" order by 작성일시 DESC";
        }
        /// <summary>
        /// Note the parameter order: cb_dept comes before txt_patid, unlike 사인리스트.
        /// </summary>
        public string 사인리스트2(string dtp_from_date, string dtp_to_date, string cb_dept = "", string txt_patid = "", string name = "")
        {
            txt_patid = txt_patid == "" ? @"" : @" AND RTRIM(LTRIM(EMRCHTNUM)) like '%" + SqlText(txt_patid) + @"%' ";
            cb_dept = cb_dept == "" ? @"" : @" AND RTRIM(LTRIM(EMRDEPCOD)) = '" + SqlText(cb_dept) + @"' ";
            // Unlike 사인리스트, an empty start or end date falls back to today. With both left empty,
            // only records registered today are listed.
            dtp_from_date = dtp_from_date == "" ? @" AND RTRIM(LTRIM(REPLACE(EMRREGDTE,'-',''))) >= '" + DateTime.Now.ToString("yyyyMMdd") + @"' " : @" and RTRIM(LTRIM(REPLACE(EMRREGDTE,'-',''))) >= '" + dtp_from_date.Replace("-", "") + @"' ";
            dtp_to_date = dtp_to_date == "" ? @" AND RTRIM(LTRIM(REPLACE(EMRREGDTE,'-',''))) <= '" + DateTime.Now.ToString("yyyyMMdd") + @"' " : @" and RTRIM(LTRIM(REPLACE(EMRREGDTE,'-',''))) <= '" + dtp_to_date.Replace("-", "") + @"' ";
            name = name == "" ? @"" : @" AND t2.patname  = '" + SqlText(name) + @"' ";
            string path_plus_str = "+'\\'+EMRREGDTE";
            path_plus_str = "";

            // The query is the same as in 사인리스트; only the WHERE fragments differ.
            return @"select 'false' as Sel,RTRIM(LTRIM(t1.EMRCHTNUM)) as 환자번호,t2.patname as 환자명
                    ,case when EMRADMFOR = 'A' then 'I' else 'O' end as ""입원/외래"" ,'' AS ""입원/진료일""
                        ,RTRIM(LTRIM(EMRDEPCOD)) as 진료과 , RTRIM(LTRIM(PCMCVALUE)) as 서식명, RTRIM(LTRIM(t5.usernm)) as 작성자, EMRREGDTE + ' ' + EMRREGTIM as 작성일시 ,'" + @Global.configData.dic_configData["TEST_EMR_SERVER_PATH"].Substring(0, Global.configData.dic_configData["TEST_EMR_SERVER_PATH"].Length - 1) + "'" + path_plus_str + @" + t3.EMRITMVAL as 경로 , '' as 서식지순번 , EMRATTEND as emr_key
                        from hib70.dbo.ME_EMRMASTER t1
                        left outer join hib70.dbo.V_PATMST t2
                            on t1.EMRCHTNUM = t2.patid
                        left outer join hib70.dbo.ME_EMRDETAIL  t3
                            on t1.EMRRPTCOD = t3.EMRRPTCOD
                            and t3.EMRITMSEQ = 0
                        left outer join  hib70.dbo.PB_CODEMAP  t4
                            on PCMLGROUP = 'EMRREPORTCODE'
                            and PCMETCCMT = 'S'
                            and PCMLAGCMT = '독립서식'
                            and PCMCGUBUN = t1.EMRBUNCOD
                        left outer join hib70.dbo.V_USRMST   t5
                            on t5.userid = t1.EMRINSUID
                        where 1 = 1  and EMRBUNCOD like 'JA%' " + dtp_from_date + dtp_to_date + txt_patid + cb_dept + name + @" order by 작성일시 DESC";
        }

        


        public string 사인리스트_ocrreturn(string dtp_from_date, string dtp_to_date, string txt_patid = "", string cb_dept = "", string cb_ward = "")
        {
            // Always returns an empty query string.
            return "";
        }


        public string[] 사인리스트_삭제(Dictionary<String, String> rowdata)
        {

            // One statement in a one-element array, in the same shape that 데이터저장 returns.
            string[] sql_list = new string[1];
            // The delete matches the patient, a form code found by name in dic_서식, the first 10
            // characters of 작성일시 without dashes, and the department. SIDX is matched as a prefix:
            // 경로 minus its last 1 + "_sidx.jpg".Length = 10 characters. A 30-character path
            // therefore keeps 20 characters and matches "those 20%". A 작성일시 shorter than 10
            // characters or a 경로 shorter than 10 throws before any SQL is built.
            sql_list[0] = "delete from hib70.dbo.TB_APATEMR where paid = '" + SqlText(rowdata["환자번호"]) + "' and OIFL = ' ' and NWNO = '0' and EMCD ='"
                + SqlText(MainViewer.dic_서식.FirstOrDefault(x => x.Value == rowdata["서식명"]).Key) + "' and ORDT ='" +
                    SqlText(rowdata["작성일시"].Substring(0, 10).Replace("-", "")) + "' and DPCD = '" + SqlText(rowdata["진료과"]) +
                    @"' and DLFL = 'A' and EMFL = 'J' and SIDX like '" + SqlText(rowdata["경로"].Substring(0, rowdata["경로"].Length - 1 - "_sidx.jpg".Length))
                    + @"%' and ETDT = TO_DATE('" + SqlText(rowdata["작성일시"].Replace("-", "").Replace(":", "").Replace(" ", "")) + @"', 'YYYY-MM-DD HH24:MI:SS')";

            return sql_list;
        }

        /// <summary>
        /// Ensures each form name in dic_서식 has a PB_CODEMAP row by running 서식목록_삽입 for each entry
        /// in turn.
        /// </summary>
        public string 서식목록_확인(Dictionary<String, String> dic_서식, out String resultString, DataSet ds)
        {
            string returnstring = "실패";
            // A null DataSet is replaced by a new one that is used only for these calls.
            if (ds == null)
                ds = new DataSet();
            string logstr = "";
            foreach (KeyValuePair<string, string> tmptmp in dic_서식)
            {
                logstr += tmptmp.Value + Environment.NewLine;
                // Execution stops at the first result other than "성공", and that message is
                // returned. Entries already processed have been run by then.
                Global.emr_db_com.MultiExcuteQuery(서식목록_삽입(dic_서식, tmptmp), out resultString, ds);
                if (resultString != "성공")
                    return resultString;
                returnstring = resultString;

            }
            // When every entry succeeds, the result is "성공". An empty dictionary leaves both the
            // out value and the return value at "실패".
            resultString = returnstring;
            returnstring = resultString;

            return returnstring;
        }
        public string[] 서식목록_EMR조회()
        {
            string[] sql_list = new string[1];
            // Selects form-code rows by the same prefix letter that 데이터저장 uses: 'E' followed by a
            // digit for the cst20 setting, 'J' followed by a digit otherwise.
            if (Global.configData.dic_configData["SERVER_SET|USER"]== "cst20")
                sql_list[0]  = @"select * from hib70.dbo.TB_MSTEMCD where REGEXP_LIKE(emcd, 'E[0-9]')";
            else
                sql_list[0] = @"select * from hib70.dbo.TB_MSTEMCD where REGEXP_LIKE(emcd, 'J[0-9]')";

            return sql_list;

        }

        public string[] 서식목록_삽입(Dictionary<String, String> dic_서식, KeyValuePair<string, string> tmptmp)
        {
            string[] sql_list = new string[1];

            // Inserts the form name only when no JA code already maps to it, so running it twice
            // for one name adds one row. The new code strips 'JA' from the highest existing code,
            // adds 1 and left-pads to three digits. For example, JA007 gives 7 + 1 = 8, which
            // becomes JA008. With no JA rows, '000' + 1 gives JA001. After 999, RIGHT keeps only
            // '000', so the code becomes JA000.
            sql_list[0] = @"DECLARE @vUpData VARCHAR(50)                                   
                                                        
 SELECT @vUpData = PCMCGUBUN FROM PB_CODEMAP            
 WHERE (PCMLGROUP = 'EMRREPORTCODE')  --고정값             
   --AND (PCMMGROUP = 'Z001')  --그룹 코드(동의서)
   and PCMCGUBUN like 'JA%'
   AND (pcmcvalue = '" + SqlText(tmptmp.Value) + @"')  -- 사용할 서식명 
  
  --print @vUpData

  IF (@vUpData IS NULL) OR (@vUpData = '')  --기존에 동일 코드가 없을 경우 INSERT             
 begin                                                  
     INSERT INTO PB_CODEMAP                             
     (PCMMGROUP,PCMLGROUP,PCMCGUBUN,PCMCVALUE,PCMETCCMT,PCMLAGCMT, PCMTMP1)
     VALUES (                                           
     'Z001',  --그룹 코드(동의서)                          
     'EMRREPORTCODE',  --고정값                          
     (select 'JA' + RIGHT('000' + CAST((isnull(MAX(REPlACE(PCMCGUBUN,'JA','')),'000') + 1) AS VARCHAR),3) from PB_CODEMAP WHERE PCMLGROUP = 'EMRREPORTCODE' 
--AND PCMMGROUP = 'Z001'
and PCMCGUBUN like 'JA%' ),  --사용할 서식코드                        
     '" + SqlText(tmptmp.Value) + @"',  --서식명칭                        
     'S',  --서식Type(S: 스캔기록지)                          
     '독립서식',  --고정값                          
     '0')  --고정값                          
 end                            

";


            // Only tmptmp is used to build the batch.
            return sql_list;
        }

        


        /// <summary>
        /// Returns "성공" or a message starting with "실패". Settings are read before the try block, so
        /// a missing key or a non-numeric port throws to the caller instead of returning a failure
        /// message.
        /// </summary>
        public String sftpupload(String filefullpath, String folderpath, string 기록수정기존일자 = "")
        {

            string returnStr = "실패";
            string tmpholder = Global.configData.dic_configData["EMR_SERVER_SFTP_IP"];
            string tmpholder_path = Global.configData.dic_configData["EMR_SERVER_SFTP_PATH"];
            string tmpholder_id = Global.configData.dic_configData["EMR_SERVER_SFTP_ID"];
            string tmpholder_pw = Global.configData.dic_configData["EMR_SERVER_SFTP_PW"];
            string tmpholder_filefullpath = filefullpath;
            int port = Convert.ToInt32(Global.configData.dic_configData["EMR_SERVER_SFTP_PORT"].ToString());
            // With a debugger attached, the upload goes to a local SFTP endpoint and folder
            // instead of the configured server.
            if (Debugger.IsAttached)
            {
                tmpholder = "localhost";
                tmpholder_path = "\\Exefiles\\Data\\Scan_Image";
                tmpholder_id = "sftp";
                tmpholder_pw = "sftp";
                tmpholder_filefullpath = filefullpath;
                port = 22;
            }

            try
            {
                using (var client = new SftpClient(tmpholder, port, tmpholder_id, tmpholder_pw))
                {
                    // Keep-alive packets every 60 seconds and 180-minute timeouts let long uploads
                    // over slow links finish without being dropped.
                    client.KeepAliveInterval = TimeSpan.FromSeconds(60);
                    client.ConnectionInfo.Timeout = TimeSpan.FromMinutes(180);
                    client.OperationTimeout = TimeSpan.FromMinutes(180);
                    client.Connect();
                    // Every later path is relative to the configured base path, so this change of
                    // directory must come first.
                    client.ChangeDirectory(tmpholder_path);
                    if (client.IsConnected)
                    {
                        // Target layout is base/folderpath/date-folder. Each level is created only
                        // if missing, so repeated uploads reuse existing folders.
                        if (!client.Exists(folderpath))
                        {
                            client.CreateDirectory(folderpath);
                        }
                        client.ChangeDirectory(folderpath);
                        // A 10-character date string, such as a yyyy-MM-dd value, selects that
                        // existing date folder when a record is being changed. Any other value,
                        // including empty, uses today's date as yyyy-MM-dd.
                        if (기록수정기존일자 != "" && 기록수정기존일자.Length == 10)
                        {
                            if (!client.Exists(기록수정기존일자))
                            {
                                client.CreateDirectory(기록수정기존일자);
                            }
                            client.ChangeDirectory(기록수정기존일자);
                        }
                        else
                        {
                            if (!client.Exists(DateTime.Now.ToString("yyyy-MM-dd")))
                            {
                                client.CreateDirectory(DateTime.Now.ToString("yyyy-MM-dd"));
                            }
                            client.ChangeDirectory(DateTime.Now.ToString("yyyy-MM-dd"));
                        }

                        // The local file must exist; FileMode.Open throws otherwise, and the catch
                        // below turns that into a "실패 - " message.
                        using (var fileStream = new FileStream(tmpholder_filefullpath, FileMode.Open))
                        {
                            client.BufferSize = 4 * 1024;
                            // The remote name is the local file name, and passing true overwrites
                            // an existing file of that name.
                            client.UploadFile(fileStream, Path.GetFileName(tmpholder_filefullpath), true, null);
                        }
                    }
                    else
                    {
                        return returnStr = "실패 - sftp연결실패";
                    }
                }
            }
            catch (Exception exc)
            {
                // Any failure during connecting, changing folders or uploading is caught and
                // returned as "실패 - " plus the exception message.
                return returnStr = "실패 - " + exc.Message;
            }
            return returnStr = "성공";

        }

        #endregion

    }
}
