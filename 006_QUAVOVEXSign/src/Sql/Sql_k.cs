/*
 * Builds SQL Server statements as strings and never runs them; the caller executes each one and,
 * for the image statements, binds the Picture bytes as @valueN parameters. User input is put into
 * quoted literals by EscapeSql, and numeric values pass through SqlNumber. The three patient-list
 * queries (over TB_진료일반, TB_입원정보 and TB_예약정보) all get a shared extra column block from ptsearch.
 * Ward and form lookups read the static MainViewer.wardcode and MainViewer.dic_서식 pairs. Saved
 * form pages go into KPicture.dbo.TB_진료영상 with page numbers 901, 902 and so on. The list, detail
 * and update statements find those rows by the same page numbers and timestamps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace QUAVOVEX.Sign.Sql
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls and the methods do not depend
    /// on call order.
    /// </summary>
    public class Sql_k
    {

        /// <summary>
        /// Doubles each single quote so the value stays inside a '...' literal; for example O'Neil
        /// becomes O''Neil. A null input returns null, and concatenating null adds nothing to the
        /// string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts only an optional sign, a decimal point and surrounding spaces, so "1,000" or
        /// "1e3" throw FormatException. Valid input is rewritten in invariant culture: " -12.50 "
        /// becomes "-12.50".
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            if (!decimal.TryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
                throw new FormatException("Not a numeric value: " + value);
            return number.ToString(CultureInfo.InvariantCulture);
        }

        public string Idsearch(string id)
        {
            string QueryText = "";
            QueryText = "SELECT 이름 as name, ''as officecode, 지원코드 as deptcode , '' as wardcode , '' as drcode,근무상태 as retire FROM TB_사용자정보 where 사용자id = '" + EscapeSql(id) + "'";
            return QueryText;
        }

        /// <summary>
        /// The password is cast to nvarchar before HashBytes, so SQL Server hashes its UTF-16
        /// bytes. A CAST to nvarchar with no length keeps at most 30 characters. The stored 비밀번호암호1
        /// must have been made the same way for the comparison to match.
        /// </summary>
        public string Login(string id, string pw)
        {
            string QueryText = "";
            QueryText = "select 사용자ID as idnumber ,이름 as name, ''as officecode, 지원코드 as deptcode , '' as wardcode , '' as drcode,근무상태 as retire from tb_사용자정보 a where 사용자id = '" + EscapeSql(id) + "' and a.비밀번호암호1 = CAST(HashBytes('SHA1', cast('" + EscapeSql(pw) + "' as nvarchar)) AS varbinary(100))";
            return QueryText;
        }
        
        public string 접수진료과목종류()
        {
            string QueryText = "";
            QueryText = "select 지원코드 as 코드, 지원명칭 as 명 from TB_지원정보 where 사용구분 = 0 and 지원구분= '0'";

            return QueryText;
        }

        public string 병동종류()
        {
            string QueryText = "";
            QueryText = "select 지원코드 as 코드, 지원명칭 as 명 from TB_지원정보 where 사용구분 = 0 and 지원구분 != '0'";
            return QueryText;
        }



        public string 의사목록()
        {
            string QueryText = "select DRCODE as 코드,name as 명 from DREAMER.BTC_EMPLOYEE where drcode is not null and RETIRE = '0'";
            return QueryText;
        }
        /// <summary>
        /// Each optional filter becomes either empty or a leading " AND ..." fragment that is
        /// appended after RankNo = 1. For example, a patient id of 123 adds " AND t1.챠트번호 LIKE
        /// '%123%' ".
        /// </summary>
        public string 외래리스트(bool initflag, string from_datepicker, string datepicker
            , string cb_out_clinic_name = ""
            , string txt_out_patid = ""
            , string txt_out_name = ""
            , string txt_out_age = ""
            , string txt_wardcode = ""
        )
        {
            cb_out_clinic_name = cb_out_clinic_name == "" ? "" : " AND t1.진료실코드 = '" + EscapeSql(cb_out_clinic_name) + "' ";
            txt_out_patid = txt_out_patid == "" ? "" : " AND t1.챠트번호 LIKE '%" + EscapeSql(txt_out_patid) + "%' ";
            txt_out_name = txt_out_name == "" ? "" : " AND t1.환자이름 LIKE '%" + EscapeSql(txt_out_name) + "%' ";
            txt_out_age = txt_out_age == "" ? "" : " AND t1.환자나이 LIKE '%" + EscapeSql(txt_out_age) + "%' ";
            // An empty date falls back to today, so the outpatient list always covers exactly one
            // 진료일자.
            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyy-MM-dd") : EscapeSql(datepicker);

            string ptsearch_col; string ptsearch_join;
            ptsearch(out ptsearch_col, out ptsearch_join, "O", cb_out_clinic_name, datepicker);

            string QueryText = "";
            // ROW_NUMBER partitioned by 챠트번호 and 보험구분, ordered by 진료번호 descending, keeps one row
            // per patient and insurance type. The row kept is the one with the highest 진료번호 on
            // that date.
            QueryText = @"select 'false' AS Sel, t1.챠트번호 as 환자번호,t1.환자이름 as 성명,t2.생년월일 as 생년월일 ,t1.진료실코드 as 진료과 , t1.환자성별 as 성별, substring(환자나이,3,10) as 나이,  t4.이름 as 의사, t1.진료일자 as 진료일,CAST(보험구분 AS VARCHAR) as 보험구분, t3.한글명칭 as 진단명  , '0' as 입원정보ID
                        " + ptsearch_col + @"
                        from(select * ,ROW_NUMBER() OVER (PARTITION BY 챠트번호,보험구분 ORDER BY 진료번호 DESC) AS RankNo
	                            from KCHART.dbo.TB_진료일반
                                where 진료상태>0
                                and 진료형태=0
                                and 진료일자 = '" + datepicker + @"' 
	                            ) t1
                        left outer join KCHART.dbo.TB_환자정보 t2
                            on t1.챠트번호 = t2.챠트번호
                        left outer join KCHART.dbo.TB_진료상병 t3	
	                        on t3.챠트번호 = t1.챠트번호
	                        and t3.진료일자 = t1.진료일자
	                        and t3.진료번호 = t1.진료번호
                            and t3.주상병 = 1
                        left outer join KCHART.dbo.TB_사용자정보 t4
	                        on t4.사용자ID = t1.담당의사
                        left outer join KCHART.dbo.TB_지원정보 t5
	                        on t5.지원코드 = t1.진료실코드
	                        and t5.지원구분 = '0'
                        where t1.RankNo = 1 " + cb_out_clinic_name + txt_out_patid + txt_out_name + txt_out_age + " order by 진료일 desc, 환자번호 asc";
            return QueryText;
        }

        public string 입원리스트(bool initflag, string from_datepicker, string datepicker

            , string cb_out_clinic_name = ""
            , string txt_out_patid = ""
            , string txt_out_name = ""
            , string txt_out_age = ""
            , string txt_wardcode = ""
        )
        {

            cb_out_clinic_name = cb_out_clinic_name == "" ? "" : " AND t1.진료실코드 = '" + EscapeSql(cb_out_clinic_name) + "' ";
            txt_out_patid = txt_out_patid == "" ? "" : " AND t1.챠트번호 LIKE '%" + EscapeSql(txt_out_patid) + "%' ";
            txt_out_name = txt_out_name == "" ? "" : " AND t1.환자이름 LIKE '%" + EscapeSql(txt_out_name) + "%' ";
            txt_out_age = txt_out_age == "" ? "" : " AND t1.환자나이 LIKE '%" + EscapeSql(txt_out_age) + "%' ";
            // The ward key is looked up in MainViewer.wardcode, and the matching Value is compared
            // with 병동명.
            txt_wardcode = txt_wardcode == "" ? "" : " AND t1.병동명 = '" + EscapeSql(MainViewer.wardcode.FirstOrDefault(x => x.Key == txt_wardcode).Value) + "' ";
            // Unlike the outpatient list, an empty date adds no date filter here, so every row
            // with 입원상태 '1' is listed.
            if (datepicker != "")
                datepicker = " AND t1.입원일자 = '" + EscapeSql(datepicker) + "' ";

            string ptsearch_col; string ptsearch_join;
            ptsearch(out ptsearch_col, out ptsearch_join, "I", cb_out_clinic_name, datepicker);
            String QueryText = "";
            
			QueryText = @"select 'false' AS Sel, t1.병동명 as 병동,t1.병실명 as 호실,t1.챠트번호 as 환자번호, t1.환자이름 as 성명, t2.생년월일 as 생년월일,t1.진료실코드 as 재원과, t1.환자성별 as 성별,substring(환자나이,3,10) as 나이, t4.이름 as 의사,t1.입원일자 as 입원일,CAST(보험구분 AS VARCHAR) as 보험구분, t3.한글명칭 as 진단명 , t1.입원정보ID as 입원정보ID
                        " + ptsearch_col + @"
                        from(select * ,ROW_NUMBER() OVER (PARTITION BY 챠트번호,보험구분 ORDER BY 진료번호 DESC) AS RankNo
	                            from KCHART.dbo.TB_입원정보 t1
                                where 입원상태 = '1' " + datepicker + @"
	                            ) t1
                        left outer join KCHART.dbo.TB_환자정보 t2
	                        on t1.챠트번호 = t2.챠트번호
                        left outer join KCHART.dbo.TB_진료상병 t3	
	                        on t3.챠트번호 = t1.챠트번호
	                        and t3.진료일자 = t1.진료일자
	                        and t3.진료번호 = t1.진료번호
                            and t3.주상병 = 1
                        left outer join KCHART.dbo.TB_사용자정보 t4
	                        on t4.사용자ID = t1.담당의사
                        left outer join KCHART.dbo.TB_지원정보 t5
	                        on t5.지원코드 = t1.진료실코드
	                        and t5.지원구분 = '0'
                        where RankNo = 1 " + cb_out_clinic_name + txt_out_patid + txt_out_name + txt_out_age + txt_wardcode + " order by 입원일 desc , 환자번호 asc";
            return QueryText;
        }
        public string 수술리스트(bool initflag, string from_datepicker, string datepicker   
            , string cb_out_clinic_name = ""
            , string txt_out_patid = ""
            , string txt_out_name = ""
            , string txt_out_age = ""
            , string txt_wardcode = ""
        )
        {
            cb_out_clinic_name = cb_out_clinic_name == "" ? "" : " AND t1.진료실코드 = '" + EscapeSql(cb_out_clinic_name) + "' ";
            txt_out_patid = txt_out_patid == "" ? "" : " AND t1.챠트번호 LIKE '%" + EscapeSql(txt_out_patid) + "%' ";
            txt_out_name = txt_out_name == "" ? "" : " AND t1.환자이름 LIKE '%" + EscapeSql(txt_out_name) + "%' ";
            // Age is whole years from days since birth divided by 365.2422. For example, 10000
            // days gives 27.38, so the filter tests against "27y".
            txt_out_age = txt_out_age == "" ? "" : " AND CONCAT(FLOOR(CAST(DATEDIFF(DAY, t2.생년월일, GETDATE()) AS INTEGER) / 365.2422), 'y') LIKE '%" + EscapeSql(txt_out_age) + "%' ";
            txt_wardcode = txt_wardcode == "" ? "" : " AND t6.병동명 = '" + EscapeSql(MainViewer.wardcode.FirstOrDefault(x => x.Key == txt_wardcode).Value) + "' ";
            // An empty date defaults to today. That date is used both as 예약일자 and to choose t6
            // rows whose 입원일자 to 퇴원일자 range covers it.
            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyy-MM-dd") : EscapeSql(datepicker);

            string ptsearch_col; string ptsearch_join;
            ptsearch(out ptsearch_col, out ptsearch_join, "E", cb_out_clinic_name, datepicker);
            string QueryText = "";
            // The join to t6 is optional, so a reservation with no covering admission still
            // appears, with 입원정보ID shown as '0'.
            QueryText = @"select 'false' as Sel, t6.병동명 as 병동, t6.병실명 as 호실, t1.챠트번호 as 환자번호, t1.환자이름 as 성명, t2.생년월일 as 생년월일 ,t1.예약일자 as 예약일자,'' as 수술일자, '' as 확정일자,t1.진료실코드 as 수술과,t2.환자성별 as 성별, CONCAT(FLOOR(CAST(DATEDIFF(DAY, t2.생년월일, GETDATE()) AS INTEGER) / 365.2422), 'y') as 나이, t4.이름 as 의사, '' as 보험구분, '' as 진단명, '' as 수술명, t1.예약내용 as 예약내용 , case when t6.입원정보ID is null then '0' else t6.입원정보ID end as 입원정보ID
                        " + ptsearch_col + @"
                        from KCHART.dbo.TB_예약정보 t1
                        left outer join KCHART.dbo.TB_환자정보 t2
	                        on t1.챠트번호 = t2.챠트번호
                        left outer join KCHART.dbo.TB_사용자정보 t4
	                        on t4.사용자ID = t1.담당의사
                        left outer join KCHART.dbo.TB_지원정보 t5
	                        on t5.지원코드 = t1.진료실코드
	                        and t5.지원구분 = '0'
                        left outer join KCHART.dbo.TB_입원정보 t6
	                        on t1.챠트번호 = t6.챠트번호
	                        and t6.입원상태 in (1,5)
	                        and t6.입원일자 <= '" + datepicker + @"' 
	                        and t6.퇴원일자 >= '" + datepicker + @"' 
                        where t1.지원구분 in (10,13)
                        and t1.예약상태 != 0
                        and 예약일자 = '" + datepicker + "' " + cb_out_clinic_name + txt_out_patid + txt_out_name + txt_out_age + txt_wardcode + " order by 예약일자 desc, 환자번호 asc";
            return QueryText;
        }

        /// <summary>
        /// The shared block is built from a fixed part plus two branches keyed on type. "O" adds
        /// empty WARD and ROOM, "I" takes them from t1, and "E" takes them from t6. "O" and "I"
        /// also get an empty 수술명 and DR_NAME, while "E" gets DR_NAME first.
        /// </summary>
        private void ptsearch(out string ptsearch_col, out string ptsearch_join, string type, string clinic_code, string datepicker)
        {
            ptsearch_col = @",
                              replace(SUBSTRING(t2.생년월일,3,LEN(t2.생년월일)),'-','') + '-xxxxxxx' AS JUMIN_NO,
                              t2.생년월일 AS PT_BIRTHDAY,
                              t2.주소기본 + ' ' + t2.주소상세 AS PT_ADDRESS,
                              t2.핸드폰번호 AS PT_PHONE,
                              t2.집전화번호 AS PT_HOME_PHONE,
                              t2.이메일주소 AS PT_EMAIL,
                              t1.진료실코드 AS DEPT";

            if (type == "O")
                ptsearch_col += @",
                                '' AS WARD,
                                '' AS ROOM
                                ";
            else if (type == "I")
                ptsearch_col += @",
                                t1.병동명 AS WARD,
                                t1.병실명 AS ROOM
                                ";

            if (type == "E")
                ptsearch_col += @",
                              t4.이름 AS DR_NAME,
                                t6.병동명 AS WARD,
                                t6.병실명 AS ROOM
                               ";
            else
                ptsearch_col += @",
                                '' AS 수술명,
                               t4.이름 AS DR_NAME
                               ";

            ptsearch_join = "";
        }

        /// <summary>
        /// A numeric sign_code is treated as the form code, and its name comes from the matching
        /// key in MainViewer.dic_서식. Any other sign_code is treated as the name, and the code comes
        /// from the matching value. Both results are written back into rowdata.
        /// </summary>
        public string 데이터저장(string type_temp, DateTime tn, string sign_code, string patid, string date, int page_count, string[] file_set, Dictionary<string, string> rowdata)
        {
            string query = "";
            string type = "temp";
            string 서식코드 = "";
            string 서식지명 = "";
            bool strint = int.TryParse(sign_code, out int n);
            if (strint)
            {
                서식코드 = sign_code;
                서식지명 = MainViewer.dic_서식.FirstOrDefault(x => x.Key == sign_code).Value;
            }
            else
            {
                서식코드 = MainViewer.dic_서식.FirstOrDefault(x => x.Value == sign_code).Key;
                서식지명 = sign_code;
            }
            rowdata["sign_code"] = 서식코드;
            rowdata["sign_name"] = 서식지명;


            // file_set[0] receives patid_성명_temp_dept_code_writer_yyyyMMddHHmmss. rowdata must
            // contain patid, 성명, dept, writer_id, 입원정보ID and 진료실코드.
            if (strint)
                file_set[0] = rowdata["patid"] + "_" + rowdata["성명"] + "_" + type + "_" + rowdata["dept"] + "_" + sign_code + "_" + rowdata["writer_id"] + "_" + tn.ToString("yyyyMMddHHmmss");
            else
                file_set[0] = rowdata["patid"] + "_" + rowdata["성명"] + "_" + type + "_" + rowdata["dept"] + "_" + MainViewer.dic_서식.FirstOrDefault(x => x.Value == sign_code).Key + "_" + rowdata["writer_id"] + "_" + tn.ToString("yyyyMMddHHmmss");

            string cols = "";

            // One VALUES tuple is built per page, and each tuple takes its image from parameter
            // @value1 through @value{page_count}. Page i is stored as number 900 + i, so
            // page_count 3 gives 901, 902 and 903. A page_count below 1 leaves cols empty.
            for (int i = 1; i <= page_count; i++)
            {
                if (i != 1)
                    cols += " , ";

                // The positional column order must match TB_진료영상. An empty 입원정보ID is stored as 0,
                // and 사인리스트 reads 0 as the 외래-수술 case.
                cols += " ('"
                    + EscapeSql(patid) + "', "
                    + (rowdata["입원정보ID"] == "" ? "0" : SqlNumber(rowdata["입원정보ID"])) + ",'"
                    + tn.ToString("yyyy-MM-dd") + "','"
                    + EscapeSql(sign_code) + "',@value" + i + ",'"
                    + EscapeSql(rowdata["writer_id"]) + "','"
                    + tn.ToString("yyyy-MM-dd HH:mm:ss.fff") + "','"
                    + EscapeSql(rowdata["진료실코드"]) + "',"
                    + (900 + i) + ",NULL) ";
            }

            query = "insert into KPicture.dbo.TB_진료영상 VALUES " + cols;

            return query;
        }
        /// <summary>
        /// Both dates are optional bounds, and both are inclusive when given.
        /// </summary>
        public string 사인리스트(string dtp_from_date, string dtp_to_date, string txt_patid = "", string cb_dept = "", string cb_ward = "", string txt_patname = "")
        {
            txt_patid = txt_patid == "" ? "" : " AND t1.챠트번호 like '%" + EscapeSql(txt_patid) + "%' ";
            cb_dept = cb_dept == "" ? "" : " AND t1.진료실코드 = '" + EscapeSql(cb_dept) + "' ";
            dtp_from_date = dtp_from_date == "" ? "" : " and t1.등록일자 >= '" + EscapeSql(dtp_from_date) + "' ";
            dtp_to_date = dtp_to_date == "" ? "" : " and t1.등록일자 <= '" + EscapeSql(dtp_to_date) + "' ";
            txt_patname = txt_patname == "" ? "" : " AND t2.환자이름 like '%" + EscapeSql(txt_patname) + "%' ";
            string QueryText = "";
            // Filtering on page '901' keeps only the first page, so each saved form appears once.
            // Its 수정일자 is returned as style-21 text with milliseconds so it can be passed back to
            // 사인리스트_세부.
            QueryText = @"select 'false' as Sel, t1.챠트번호 as 환자번호, t2.환자이름 as 환자명,case when t1.입원정보ID = 0 then '외래-수술' else '입원' end as '입원/외래',t1.진료실코드 as 진료과
                         , t1.영상정보 as 서식명, t4.이름 as 작성자, t1.수정일자 as 작성일시 
                        ,t1.입원정보ID,t1.진료실코드,convert(char(24),t1.수정일자,21) as 수정일자 , '' as 경로 , '' as 서식지순번 , t1.수정자 as 작성자코드
                        from KPicture.dbo.TB_진료영상 t1
                        left outer join KCHART.dbo.TB_환자정보 t2
	                        on t2.챠트번호 = t1.챠트번호
                        left outer join KCHART.dbo.TB_사용자정보 t4
	                        on t4.사용자ID = t1.수정자
                        left outer join  KCHART.dbo.TB_지원정보 t5
	                        on t5.지원코드 = t1.진료실코드
	                        and t5.지원구분 = '0'
                        where t1.페이지번호 = '901'" + txt_patid + cb_dept + dtp_from_date + dtp_to_date + txt_patname + " order by t1.수정일자 DESC";
            return QueryText;
        }
        /// <summary>
        /// Returns every page of one saved form in page order. The rowvalue keys must all be
        /// present, or the lookup throws, and 입원정보ID must be numeric for SqlNumber.
        /// </summary>
        public string 사인리스트_세부(Dictionary<string, string> dic_rowvalue)
        {

            string QueryText = "";

            QueryText = @"select Picture , 페이지번호
                        from KPicture.dbo.TB_진료영상 t1
                        where 영상정보 = '" + EscapeSql(dic_rowvalue["영상정보"]) + @"' 
                        and 챠트번호 = '" + EscapeSql(dic_rowvalue["챠트번호"]) + @"'
                        and 입원정보ID = " + SqlNumber(Convert.ToString(dic_rowvalue["입원정보ID"])) + @"
                        and 수정일자 = '" + EscapeSql(dic_rowvalue["수정일자"]) + @"'
                        and 진료실코드 = '" + EscapeSql(dic_rowvalue["진료실코드"]) + @"'
                        order by 페이지번호 asc";
            return QueryText;

        }
        /// <summary>
        /// This list uses a single 등록일자, which defaults to today. The ward filter keeps forms whose
        /// 입원정보ID belongs to an admission in that ward.
        /// </summary>
        public string 사인리스트2(string dtp_from_date, string dtp_to_date, string cb_dept = "", string txt_patid = "", string name = "", string txt_wardcode = "")
        {
            txt_patid = txt_patid == "" ? "" : " AND t1.챠트번호 like '%" + EscapeSql(txt_patid) + "%' ";
            cb_dept = cb_dept == "" ? "" : " AND t1.진료실코드 = '" + EscapeSql(cb_dept) + "' ";
            dtp_to_date = dtp_to_date == "" ? " and t1.등록일자 = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' " : " and t1.등록일자 = '" + EscapeSql(dtp_to_date) + "' ";
            if (name != "" && name != null)
                name = " and t2.환자이름 like '%" + EscapeSql(name.Trim()) + "%' ";
            txt_wardcode = txt_wardcode == "" ? "" : " AND t1.입원정보ID in (select 입원정보ID from KCHART.dbo.TB_입원정보 where 병동명 = '" + EscapeSql(MainViewer.wardcode.FirstOrDefault(x => x.Key == txt_wardcode).Value) + "') ";
            string QueryText = "";
            QueryText = @"select 'false' as Sel, t1.챠트번호 as 환자번호, t2.환자이름 as 환자명,case when t1.입원정보ID = 0 then '외래-수술' else '입원' end as '입원/외래',t1.진료실코드 as 진료과
                        , t1.영상정보 as 서식명, t4.이름 as 작성자, FORMAT(cast(t1.수정일자 as datetime), 'yyyy-MM-dd HH:mm:ss') as 작성일시
                        ,t1.입원정보ID,t1.진료실코드,convert(char(24),t1.수정일자,21) as 수정일자 
                        , '' as 경로 , '' as 서식지순번 , t1.수정자 as 작성자코드, FORMAT(cast(t1.수정일자 as datetime), 'yyyyMMddHHmmss') as yyyymmddhhmmss , replace(t1.등록일자,'-','') as 등록일자
                        from KPicture.dbo.TB_진료영상 t1
                        left outer join KCHART.dbo.TB_환자정보 t2
	                        on t2.챠트번호 = t1.챠트번호
                        left outer join KCHART.dbo.TB_사용자정보 t4
	                        on t4.사용자ID = t1.수정자
                        left outer join  KCHART.dbo.TB_지원정보 t5
	                        on t5.지원코드 = t1.진료실코드
	                        and t5.지원구분 = '0'
                        where t1.페이지번호 = '901'" + txt_patid + cb_dept + dtp_to_date + name + txt_wardcode + " order by t1.수정일자 DESC";
            return QueryText;
        }

        public string k차트동의서호출io(string patid)
        {
            string QueryText = "";
            // Returns the 입원정보ID of each admission with 입원상태 '1' for the chart.
            QueryText = "select 입원정보ID from KCHART.dbo.TB_입원정보 where 입원상태 = '1' and 챠트번호 = '" + EscapeSql(patid) + "'";
            return QueryText;
        }

        public string[] 데이터수정(Dictionary<string, string> rowdata, Dictionary<string, string> forminfo, string fullfilename, System.Data.DataSet ds)
        {
            int cnt = ds.Tables[1].Rows.Count;
            string[] strings = new string[cnt];
            for (int i = 0; i < cnt; i++)
            {
                // Removing ".0" turns a value read back as "1234.0" into "1234". 저장일시 is compared
                // as a prefix of the seconds-precision time, so a value that stops at minutes
                // matches any second within that minute.
                strings[i] = "update KPicture.dbo.TB_진료영상 set Picture = @value" + i + " where 챠트번호 = '" + EscapeSql(forminfo["patid"]) + "' and 입원정보ID = '" + EscapeSql(forminfo["입원정보ID"].Replace(".0", "")) + "' and 영상정보 = '" + EscapeSql(forminfo["doc_name"]) + "' and FORMAT(cast(수정일자 as datetime), 'yyyy-MM-dd HH:mm:ss') like '" + EscapeSql(forminfo["저장일시"]) + "%' and 페이지번호 = '9" + (i + 1).ToString().PadLeft(2, '0') + "'";
            }
            return strings;
        }

    }
}
