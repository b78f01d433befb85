/*
 * Builds SQL Server command text as plain strings and executes nothing itself. It covers user
 * lookups, department, ward and doctor pick lists, three patient lists (visits and reservations,
 * admissions, surgery reservations), batches that store and update signed page images in
 * SenseImage tables and yearly archive databases, and list queries that read those images back.
 * Each list builder turns an empty filter argument into an empty string and a non-empty one into
 * an AND or WHERE fragment whose value goes through Escape, then splices the fragments into fixed
 * SQL. The three patient lists share a tail of patient columns built by ptsearch. Image bytes
 * never appear in the text: statements name @value parameters that the caller must bind before
 * running them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace QUAVOVEX.Sign.Sql
{
    /// <summary>
    /// Holds no fields, so calls are independent. Most methods only reassign their own string
    /// parameters, but 데이터저장 writes into rowdata and file_set, and the ReportDTO overload of 사인리스트
    /// overwrites the DTO's fields.
    /// </summary>
    public class Sql_neo
    {
        /// <summary>
        /// Doubles every single quote so the value stays one string inside a '...' literal, for
        /// example a'b becomes a''b. Null comes back as null, which C# concatenation in the callers
        /// renders as empty text. The characters % and _ are left alone, so inside the LIKE
        /// patterns below they still act as wildcards.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Selects one user row by 사용자id and renames the columns to fixed aliases, with
        /// empty-string placeholders for officecode, wardcode and drcode so the reader always gets
        /// the same column names.
        /// </summary>
        public string Idsearch(string id)
        {
            return
                "SELECT 이름 as name, ''as officecode, 지원코드 as deptcode , '' as wardcode , '' as drcode,상태 as retire FROM  medichart.dbo.TB_사용자정보 where 사용자id = '" +
                Escape(id) + "'";
        }

        /// <summary>
        /// Same column shape as Idsearch plus idnumber. Only id is placed in the WHERE clause.
        /// </summary>
        public string Login(string id, string pw)
        {
            return
                "select 사용자ID as idnumber ,이름 as name, ''as officecode, 진료지원코드 as deptcode , '' as wardcode , '' as drcode,상태 as retire from  medichart.dbo.tb_사용자정보 a where 사용자id = '" +
                Escape(id) + "'";
        }

        /// <summary>
        /// Returns code/name pairs (코드, 명) from TB_진료지원 for active rows (사용구분 = 0) whose 진료지원구분 is
        /// '0'.
        /// </summary>
        public string 접수진료과목종류()
        {
            return
                "select 진료지원코드 as 코드, 진료지원실 as 명 from  medichart.dbo.TB_진료지원 where 사용구분 = 0 and 진료지원구분= '0'";
        }

        /// <summary>
        /// Complement of 접수진료과목종류 over the same active rows: 진료지원구분 other than '0'. It uses the
        /// same 코드/명 aliases so both lists bind the same way.
        /// </summary>
        public string 병동종류()
        {
            return
                "select 진료지원코드 as 코드, 진료지원실 as 명 from  medichart.dbo.TB_진료지원 where 사용구분 = 0 and 진료지원구분 != '0'";
        }

        /// <summary>
        /// Reads a different schema (DREAMER.BTC_EMPLOYEE) and keeps rows with a non-null drcode
        /// and RETIRE = '0'.
        /// </summary>
        public string 의사목록()
        {
            var sql = "select DRCODE as 코드,name as 명 from DREAMER.BTC_EMPLOYEE where drcode is not null and RETIRE = '0'";
            return sql;
        }

        /// <summary>
        /// Builds a UNION of two branches: visits from TB_진료기본 and reservations from TB_예약정보 within
        /// the date range. Both branches must expose identical column lists, which is why they
        /// share one ptsearch tail. UNION rather than UNION ALL drops rows that are identical
        /// across the branches.
        /// </summary>
        public string 외래리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "",
            string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string txt_wardcode = "")
        {
            // The raw clinic code is copied before the next statement rewrites cb_out_clinic_name.
            // The visit branch filters on t1.진료실코드, while the reservation branch filters the same
            // value against t5.진료지원코드.
            var wardcode = cb_out_clinic_name;

            cb_out_clinic_name = cb_out_clinic_name == ""
                ? ""
                : " AND t1.진료실코드 = '" + Escape(cb_out_clinic_name) + "' ";
            wardcode = wardcode == ""
                ? ""
                : " AND t5.진료지원코드 = '" + Escape(wardcode) + "' ";
            // Patient-number and name filters are substring matches (LIKE '%x%'). Both branches
            // alias the chart as t1 and personal data as tt1, so one fragment serves both.
            txt_out_patid = txt_out_patid == ""
                ? ""
                : " AND t1.챠트번호 LIKE '%" + Escape(txt_out_patid) + "%' ";
            txt_out_name = txt_out_name == ""
                ? ""
                : " AND tt1.수진자명 LIKE '%" + Escape(txt_out_name) + "%' ";
            // Repeats the age expression from the SELECT and matches it as text. Input 3 therefore
            // also matches ages 13, 30 to 39, 43 and so on.
            txt_out_age = txt_out_age == ""
                ? ""
                : " AND FLOOR(CAST(DATEDIFF(DAY, CASE WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('1', '2') THEN '19' + SUBSTRING(tt1.정보번호, 1, 6) WHEN SUBSTRING(tt1.정보번호, 7, 1) IN('3', '4') THEN '20' + SUBSTRING(tt1.정보번호, 1, 6) WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('5', '6') THEN '19' + SUBSTRING(tt1.정보번호, 1, 6) WHEN SUBSTRING(tt1.정보번호, 7, 1) IN('7', '8') THEN '20' + SUBSTRING(tt1.정보번호, 1, 6) END, GETDATE()) AS INTEGER) / 365.2422) LIKE '%" +
                  Escape(txt_out_age) + "%' ";

            // With no end date the range ends today, and with no start date it begins on the end
            // date. Both empty gives a single-day range of today.
            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyy-MM-dd") : datepicker;
            from_datepicker = from_datepicker == "" ? datepicker : from_datepicker;

            // The fragment deliberately stops before the closing quote of the upper bound. The SQL
            // text below supplies that quote right after each splice, so this fragment fits only
            // those positions.
            datepicker = " BETWEEN '" + Escape(from_datepicker) + "' AND '" + Escape(datepicker);
            var ptsearch_col = "";
            var ptsearch_join = "";
            // Type "O" yields blank WARD and ROOM, a blank 수술명 and DEPT from t1.진료실코드.
            // ptsearch_join always comes back empty.
            ptsearch(out ptsearch_col, out ptsearch_join, "O", cb_out_clinic_name, datepicker);
            // In each branch the birth date comes from the first six characters of 정보번호 read as
            // YYMMDD, prefixed with 19 or 20 according to the seventh character. An odd seventh
            // character gives M and an even one F. Age is whole days from that date to GETDATE
            // divided by 365.2422 and floored, so 10000 days gives 27. In the visit branch, RankNo
            // = 1 keeps only the highest 진료번호 per chart, insurance and room. The reservation
            // subquery aliases t5.진료지원코드 as 진료실코드, so the shared DEPT column t1.진료실코드 resolves in
            // both branches.
            return @"select Sel, 환자번호, 성명, 생년월일 , 진료과 , 성별, 나이, 의사,진료일,보험구분 , 진단명,입원정보ID,JUMIN_NO,PT_BIRTHDAY,PT_ADDRESS,PT_PHONE,PT_HOME_PHONE,PT_EMAIL,DEPT,WARD,ROOM,수술명,DR_NAME from 
                        (select 'false' AS Sel, t1.챠트번호 as 환자번호,tt1.수진자명  as 성명,
                                 CASE WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('1', '2') THEN
                                    CONCAT('19', SUBSTRING(tt1.정보번호, 1, 2), '-', SUBSTRING(tt1.정보번호, 3, 2), '-', SUBSTRING(tt1.정보번호, 5, 2))
                                 WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('3', '4') THEN
                                    CONCAT('20', SUBSTRING(tt1.정보번호, 1, 2), '-', SUBSTRING(tt1.정보번호, 3, 2), '-', SUBSTRING(tt1.정보번호, 5, 2))
                                 WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('5', '6') THEN
                                    CONCAT('19', SUBSTRING(tt1.정보번호, 1, 2), '-', SUBSTRING(tt1.정보번호, 3, 2), '-', SUBSTRING(tt1.정보번호, 5, 2))
                                 WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('7', '8') THEN
                                    CONCAT('20', SUBSTRING(tt1.정보번호, 1, 2), '-', SUBSTRING(tt1.정보번호, 3, 2), '-', SUBSTRING(tt1.정보번호, 5, 2))
                                 END as 생년월일 
                                ,t1.진료실코드 as 진료과 , case WHEN substring(tt1.정보번호,7,1) IN ( '1', '3', '5', '7', '9' ) THEN 'M' 
                                 WHEN substring(tt1.정보번호,7,1) IN ( '2', '4', '6', '8', '0' ) THEN 'F' ELSE '' end as 성별
                      ,FLOOR(CAST(DATEDIFF(DAY, CASE WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('1', '2') THEN '19' + SUBSTRING(tt1.정보번호, 1, 6)
                                                     WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('3', '4') THEN '20' + SUBSTRING(tt1.정보번호, 1, 6)
                                                     WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('5', '6') THEN '19' + SUBSTRING(tt1.정보번호, 1, 6)
                                                     WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('7', '8') THEN '20' + SUBSTRING(tt1.정보번호, 1, 6)
                                                END, GETDATE()) AS INTEGER) / 365.2422) AS 나이 ,  t4.이름 as 의사, t1.진료일자 as 진료일,'' as 보험구분 , t3.상병명칭 as 진단명, '0' as 입원정보ID
                        " +ptsearch_col + @" from(select * ,ROW_NUMBER() OVER (PARTITION BY 챠트번호,보험구분,진료실코드 ORDER BY 진료번호 DESC) AS RankNo
	                            from medichart.dbo.TB_진료기본
                                where 외래구분=0
                                and 진료상태!=4
                                and 진료일자 " + datepicker + @"' 
	                            ) t1
                        left outer join medichart.dbo.TB_진료상병 t3	
	                        on t3.챠트번호 = t1.챠트번호
	                        and t3.진료과목 = t1.진료과목
                            and t3.진료년 = t1.진료년
                            and t3.진료월 = t1.진료월
                            and t3.진료일 = t1.진료일
                            and t3.주상병 = 1
                        left outer join medichart.dbo.TB_사용자정보 t4
	                        on t4.사용자ID = t1.담당의사
                        left outer join medichart.dbo.TB_인적사항 tt1
                                    on tt1.챠트번호 = t1.챠트번호 
                        where t1.RankNo = 1 " + cb_out_clinic_name + txt_out_patid + txt_out_name + txt_out_age +
                   @") as a
                        union  
                        select Sel, 환자번호, 성명, 생년월일 , 진료과 , 성별, 나이, 의사,진료일,보험구분 , 진단명,입원정보ID,JUMIN_NO,PT_BIRTHDAY,PT_ADDRESS,PT_PHONE,PT_HOME_PHONE,PT_EMAIL,DEPT,WARD,ROOM,수술명,DR_NAME from (select 'false' AS Sel, t1.챠트번호 as 환자번호,t1.수진자명  as 성명,tt1.생일 as 생년월일 ,t5.진료지원코드 as 진료과, case WHEN substring(tt1.정보번호,7,1) IN ( '1', '3', '5', '7', '9' ) THEN 'M' 
                            WHEN substring(tt1.정보번호,7,1) IN('2', '4', '6', '8', '0') THEN 'F' ELSE '' end as 성별
                      , FLOOR(CAST(DATEDIFF(DAY, CASE WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('1', '2') THEN '19' + SUBSTRING(tt1.정보번호, 1, 6)
                                                      WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('3', '4') THEN '20' + SUBSTRING(tt1.정보번호, 1, 6) 
                                                     WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('5', '6') THEN '19' + SUBSTRING(tt1.정보번호, 1, 6)
                                                     WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('7', '8') THEN '20' + SUBSTRING(tt1.정보번호, 1, 6)
                                                END, GETDATE()) AS INTEGER) / 365.2422) AS 나이,  t4.이름 as 의사, t1.진료일자 as 진료일,'' as 보험구분 , '' as 진단명, '0' as 입원정보ID
                        " + ptsearch_col+ @" from (
                                                    select t1.챠트번호,t1.담당의사,t1.수진자명,t1.진료일자,t5.진료지원코드 as 진료실코드 
                                                    from medichart.dbo.TB_예약정보 t1 
                                                    left outer join medichart.dbo.TB_진료지원 t5
                        			                        on t5.사용구분 = 0 
                        			                        and t5.진료지원구분= '0'
                        			                        and t1.담당의사 = t5.진료지원실
                                                    where t1.진료일자 " + datepicker + @"'  and  t1.예약상태 not in (0,2) and t1.예약구분 = '4' and t1.수진자명  not in ('0', '예약대기','()')) t1
                        left outer join medichart.dbo.TB_사용자정보 t4
	                        on t4.사용자ID = t1.담당의사
                        left outer join medichart.dbo.TB_인적사항 tt1
                                    on tt1.챠트번호 = t1.챠트번호
                        left outer join medichart.dbo.TB_진료지원 t5
                        			on t5.사용구분 = 0 
                        			and t5.진료지원구분= '0'
                        			and t1.담당의사 = t5.진료지원실
                        where 1 = 1 " + wardcode + txt_out_patid + txt_out_name + txt_out_age + @"
                        ) as b 
                        order by 진료일 desc, 환자번호 asc";
        }

        /// <summary>
        /// Admission list from TB_입원정보 with the same filter conventions as 외래리스트. It differs in
        /// three ways: the date range is optional, it applies to 입원일자, and ward filtering works by
        /// ward name.
        /// </summary>
        public string 입원리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "",
            string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string txt_wardcode = "")
        {
            cb_out_clinic_name = cb_out_clinic_name == ""
                ? ""
                : " AND t1.진료실코드 = '" + Escape(cb_out_clinic_name) + "' ";
            txt_out_patid = txt_out_patid == ""
                ? ""
                : " AND t1.챠트번호 LIKE '%" + Escape(txt_out_patid) + "%' ";
            txt_out_name = txt_out_name == ""
                ? ""
                : " AND tt1.수진자명 LIKE '%" + Escape(txt_out_name) + "%' ";
            txt_out_age = txt_out_age == ""
                ? ""
                : " AND FLOOR(CAST(DATEDIFF(DAY, CASE WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('1', '2') THEN '19' + SUBSTRING(tt1.정보번호, 1, 6) WHEN SUBSTRING(tt1.정보번호, 7, 1) IN('3', '4') THEN '20' + SUBSTRING(tt1.정보번호, 1, 6) WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('5', '6') THEN '19' + SUBSTRING(tt1.정보번호, 1, 6) WHEN SUBSTRING(tt1.정보번호, 7, 1) IN('7', '8') THEN '20' + SUBSTRING(tt1.정보번호, 1, 6) END, GETDATE()) AS INTEGER) / 365.2422) LIKE '%" +
                  Escape(txt_out_age) + "%' ";
            // Translates the given key through MainViewer.wardcode by Key and compares t1.병동명 to
            // the matching Value.
            txt_wardcode = txt_wardcode == ""
                ? ""
                : " AND t1.병동명 = '" + Escape(MainViewer.wardcode.FirstOrDefault(x => x.Key == txt_wardcode).Value) + "' ";
            // Unlike the other lists, an empty end date means no date restriction at all. Here the
            // fragment is complete, closing quote included.
            if (datepicker != "")
            {
                from_datepicker = from_datepicker == "" ? datepicker : from_datepicker;

                datepicker = " AND tt2.입원일자 BETWEEN '" + Escape(from_datepicker) + "' AND '" + Escape(datepicker) + "' ";
            }

            var ptsearch_col = "";
            var ptsearch_join = "";
            // Type "I" makes WARD and ROOM come from t1.병동명 and t1.병실명 of the admission subquery.
            ptsearch(out ptsearch_col, out ptsearch_join, "I", cb_out_clinic_name, datepicker);
            // The inner WHERE keeps rows with 입원상태 '0', plus rows with '1' whose 퇴원일자 is today or
            // later. The date fragment is appended to both sides of the OR so it limits each of
            // them. The t3 subquery ranks diagnosis rows per chart and code by 수정일자 descending,
            // and RankNo = 1 joins only the most recently modified name.
            var sql = @"select 'false' AS Sel, t1.병동명 as 병동,t1.병실명 as 호실,t1.챠트번호 as 환자번호, tt1.수진자명 as 성명,t1.진료실코드 as 재원과, t4.이름 as 의사,t1.입원일자 as 입원일,'' as 보험구분
                            , t3.상병명칭 as 진단명
                            , t1.입원정보ID as 입원정보ID
                            ,CASE WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('1', '2') THEN
                                       CONCAT('19', SUBSTRING(tt1.정보번호, 1, 2), '-', SUBSTRING(tt1.정보번호, 3, 2), '-', SUBSTRING(tt1.정보번호, 5, 2))
                                  WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('3', '4') THEN
                                        CONCAT('20', SUBSTRING(tt1.정보번호, 1, 2), '-', SUBSTRING(tt1.정보번호, 3, 2), '-', SUBSTRING(tt1.정보번호, 5, 2))
                                  WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('5', '6') THEN
                                    CONCAT('19', SUBSTRING(tt1.정보번호, 1, 2), '-', SUBSTRING(tt1.정보번호, 3, 2), '-', SUBSTRING(tt1.정보번호, 5, 2))
                                 WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('7', '8') THEN
                                    CONCAT('20', SUBSTRING(tt1.정보번호, 1, 2), '-', SUBSTRING(tt1.정보번호, 3, 2), '-', SUBSTRING(tt1.정보번호, 5, 2))
                            END as 생년월일
                            , case WHEN substring(tt1.정보번호,7,1) IN ( '1', '3', '5', '7', '9' ) THEN 'M' 
WHEN substring(tt1.정보번호,7,1) IN ( '2', '4', '6', '8', '0' ) THEN 'F' ELSE '' end as 성별
                             , FLOOR(CAST(DATEDIFF(DAY, CASE WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('1', '2') THEN '19' + SUBSTRING(tt1.정보번호, 1, 6)
                                                             WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('3', '4') THEN '20' + SUBSTRING(tt1.정보번호, 1, 6) 
                                                             WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('5', '6') THEN '19' + SUBSTRING(tt1.정보번호, 1, 6)
                                                     WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('7', '8') THEN '20' + SUBSTRING(tt1.정보번호, 1, 6)
                                                        END, GETDATE()) AS INTEGER) / 365.2422) AS 나이
                        " + ptsearch_col + @"
                        from(   select tt2.병동명,tt2.병실명,tt2.챠트번호,tt2.입원일자,tt2.진료실코드,입원ID as 입원정보ID
                                       ,tt2.상병코드,tt2.담당의사,tt2.수술코드
	                            from medichart.dbo.TB_입원정보 tt2
                                where tt2.입원상태 = '0' " + datepicker + @"  
                                 or (tt2.입원상태 = '1' and tt2.퇴원일자 >= '" + DateTime.Now.ToString("yyyy-MM-dd") + @"' " + datepicker + @") 
	                            ) t1         
                        left outer join (select distinct tt3.상병코드,tt4.상병명칭,tt3.챠트번호
                                        ,ROW_NUMBER() OVER (PARTITION BY tt4.챠트번호,tt4.상병코드 ORDER BY tt4.수정일자 DESC) AS RankNo
                        				from medichart.dbo.TB_입원정보 tt3
                        				inner join medichart.dbo.TB_진료상병 tt4
                        					on tt3.챠트번호 = tt4.챠트번호
                        					and tt3.상병코드 = tt4.상병코드
                        					and 주상병 = 1
                        				where tt3.입원상태 = '0'
                        				)  t3	
	                        on t3.상병코드 = t1.상병코드
	                        and t3.챠트번호 = t1.챠트번호
                            and t3.RankNo = 1
                        left outer join medichart.dbo.TB_사용자정보 t4
	                        on t4.사용자ID = t1.담당의사
                        left outer join medichart.dbo.TB_인적사항 tt1
                                    on tt1.챠트번호 = t1.챠트번호 
                        where 1 = 1 " + cb_out_clinic_name + txt_out_patid + txt_out_name + txt_out_age + txt_wardcode +
                      " order by 입원일 desc , 환자번호 asc";
            return sql;
        }

        /// <summary>
        /// Surgery list built from TB_예약정보 rows with 예약구분 14 that are not memo rows and have a
        /// non-zero 예약상태. Visit, doctor, admission, personal and diagnosis data are joined onto
        /// each reservation.
        /// </summary>
        public string 수술리스트(bool initflag, string from_datepicker, string datepicker, string cb_out_clinic_name = "",
            string txt_out_patid = "", string txt_out_name = "", string txt_out_age = "", string txt_wardcode = "")
        {
            cb_out_clinic_name = cb_out_clinic_name == ""
                ? ""
                : " AND t2.진료실코드 = '" + Escape(cb_out_clinic_name) + "' ";
            txt_out_patid = txt_out_patid == ""
                ? ""
                : " AND t1.챠트번호 LIKE '%" + Escape(txt_out_patid) + "%' ";
            txt_out_name = txt_out_name == ""
                ? ""
                : " AND tt1.수진자명 LIKE '%" + Escape(txt_out_name) + "%' ";
            txt_out_age = txt_out_age == ""
                ? ""
                : " AND FLOOR(CAST(DATEDIFF(DAY, CASE WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('1', '2') THEN '19' + SUBSTRING(tt1.정보번호, 1, 6) WHEN SUBSTRING(tt1.정보번호, 7, 1) IN('3', '4') THEN '20' + SUBSTRING(tt1.정보번호, 1, 6) WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('5', '6') THEN '19' + SUBSTRING(tt1.정보번호, 1, 6) WHEN SUBSTRING(tt1.정보번호, 7, 1) IN('7', '8') THEN '20' + SUBSTRING(tt1.정보번호, 1, 6) END, GETDATE()) AS INTEGER) / 365.2422) LIKE '%" +
                  Escape(txt_out_age) + "%' ";
            // Same ward lookup as 입원리스트, but it is compared against the admission row t6 joined
            // below.
            txt_wardcode = txt_wardcode == ""
                ? ""
                : " AND t6.병동명 = '" + Escape(MainViewer.wardcode.FirstOrDefault(x => x.Key == txt_wardcode).Value) + "' ";

            // Same defaulting and open-ended BETWEEN fragment as 외래리스트. The fragment is spliced
            // twice below, each time followed by the closing quote.
            datepicker = datepicker == "" ? DateTime.Now.ToString("yyyy-MM-dd") : datepicker;
            from_datepicker = from_datepicker == "" ? datepicker : from_datepicker;

            datepicker = " BETWEEN '" + Escape(from_datepicker) + "' AND '" + Escape(datepicker);


            var ptsearch_col = "";
            var ptsearch_join = "";
            // Type "E" makes DEPT come from t2 (the joined visit) and WARD/ROOM from t6 (the
            // joined admission), matching the aliases in the FROM clause below.
            ptsearch(out ptsearch_col, out ptsearch_join, "E", cb_out_clinic_name, datepicker);

            // The date range limits both the reservation date and which open admissions (입원상태 0)
            // join as t6. A reservation without such an admission still appears, with empty ward
            // and room. SQL Server SUBSTRING counts from 1, so substring(x,0,5) returns the first
            // four characters. For a yyyy-MM-dd value, positions (0,5), (6,2) and (9,2) therefore
            // yield year, month and day, matching 진료년, 진료월 and 진료일.
            var sql = @"select 'false' as Sel, t6.병동명 as 병동, t6.병실명 as 호실, t1.챠트번호 as 환자번호, tt1.수진자명 as 성명, 
                                CASE WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('1', '2') THEN
                                        CONCAT('19', SUBSTRING(tt1.정보번호, 1, 2), '-', SUBSTRING(tt1.정보번호, 3, 2), '-', SUBSTRING(tt1.정보번호, 5, 2))
                                     WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('3', '4') THEN
                                         CONCAT('20', SUBSTRING(tt1.정보번호, 1, 2), '-', SUBSTRING(tt1.정보번호, 3, 2), '-', SUBSTRING(tt1.정보번호, 5, 2))
                                    WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('5', '6') THEN
                                    CONCAT('19', SUBSTRING(tt1.정보번호, 1, 2), '-', SUBSTRING(tt1.정보번호, 3, 2), '-', SUBSTRING(tt1.정보번호, 5, 2))
                                 WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('7', '8') THEN
                                    CONCAT('20', SUBSTRING(tt1.정보번호, 1, 2), '-', SUBSTRING(tt1.정보번호, 3, 2), '-', SUBSTRING(tt1.정보번호, 5, 2))
                                END as 생년월일 ,t1.예약일자 as 예약일자,t1.예약일자 as 수술일자, '' as 확정일자,t2.진료실코드 as 수술과
                        ,case WHEN substring(tt1.정보번호,7,1) IN ( '1', '3', '5', '7', '9' ) THEN 'M' 
                              WHEN substring(tt1.정보번호,7,1) IN ( '2', '4', '6', '8', '0' ) THEN 'F' ELSE '' end as 성별
                        , FLOOR(CAST(DATEDIFF(DAY, CASE WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('1', '2') THEN '19' + SUBSTRING(tt1.정보번호, 1, 6)
                                                        WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('3', '4') THEN '20' + SUBSTRING(tt1.정보번호, 1, 6) 
                                                        WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('5', '6') THEN '19' + SUBSTRING(tt1.정보번호, 1, 6)
                                                     WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('7', '8') THEN '20' + SUBSTRING(tt1.정보번호, 1, 6)
                                                    END, GETDATE()) AS INTEGER) / 365.2422) AS 나이
                        , t4.이름 as 의사, '' as 보험구분
                        , t3.상병명칭 as 진단명, t1.예약내용 as 수술명, t1.예약내용 as 예약내용 , t6.입원ID as 입원정보ID
                        " + ptsearch_col + @"
                        from medichart.dbo.TB_예약정보 t1
                        left outer join medichart.dbo.TB_진료기본 t2
	                        on t1.챠트번호 = t2.챠트번호
                           and t1.진료일자 = t2.진료일자
                        left outer join medichart.dbo.TB_사용자정보 t4
	                        on t4.사용자ID = t1.담당의사
                        left outer join medichart.dbo.TB_입원정보 t6
	                        on t1.챠트번호 = t6.챠트번호
	                        and t6.입원상태 in (0)
                            and t6.입원일자 " + datepicker + @"' 
                       left outer join medichart.dbo.TB_인적사항 tt1
                                    on tt1.챠트번호 = t1.챠트번호 
                       left outer join medichart.dbo.TB_진료상병 t3	
	                        on t3.챠트번호 = t1.챠트번호
                            and t3.진료년 = substring(t1.진료일자,0,5)
                            and t3.진료월 = substring(t1.진료일자,6,2)
                            and t3.진료일 = substring(t1.진료일자,9,2)
                            and t3.주상병 = 1
                        where t1.예약구분 in (14) and t1.수진자명!= '메모'
                        and 예약상태 != 0 and t1.진료일자 " + datepicker + @"' " +cb_out_clinic_name + txt_out_patid + txt_out_name + txt_out_age + txt_wardcode +
                   " order by 예약일자 desc, 환자번호 asc";
            return sql;
        }

        /// <summary>
        /// Builds the extra column list shared by the three patient lists. The list starts with a
        /// comma so it can follow the last fixed column. Its contents depend on type: "O", "I" or
        /// "E". The clinic_code and datepicker arguments do not affect the output.
        /// </summary>
        private void ptsearch(out string ptsearch_col, out string ptsearch_join, string type, string clinic_code,
            string datepicker)
        {
            // JUMIN_NO shows the first six characters of 정보번호, a hyphen, its last character, then
            // six literal x characters. PT_BIRTHDAY uses the same YYMMDD-plus-century rule as the
            // lists.
            ptsearch_col = @",
                              left(tt1.정보번호,6) + '-' + right(tt1.정보번호,1) + 'xxxxxx'  AS JUMIN_NO,
                              CASE WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('1', '2') THEN
                                        CONCAT('19', SUBSTRING(tt1.정보번호, 1, 2), '-', SUBSTRING(tt1.정보번호, 3, 2), '-', SUBSTRING(tt1.정보번호, 5, 2))
                                   WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('3', '4') THEN
                                        CONCAT('20', SUBSTRING(tt1.정보번호, 1, 2), '-', SUBSTRING(tt1.정보번호, 3, 2), '-', SUBSTRING(tt1.정보번호, 5, 2))
                                    WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('5', '6') THEN
                                    CONCAT('19', SUBSTRING(tt1.정보번호, 1, 2), '-', SUBSTRING(tt1.정보번호, 3, 2), '-', SUBSTRING(tt1.정보번호, 5, 2))
                                 WHEN SUBSTRING(tt1.정보번호, 7, 1) IN ('7', '8') THEN
                                    CONCAT('20', SUBSTRING(tt1.정보번호, 1, 2), '-', SUBSTRING(tt1.정보번호, 3, 2), '-', SUBSTRING(tt1.정보번호, 5, 2))
                              END AS PT_BIRTHDAY,
                              tt1.주소1 + ' ' + tt1.주소2 AS PT_ADDRESS,
                              tt1.이동전화 AS PT_PHONE,
                              tt1.전화번호 AS PT_HOME_PHONE,
                              tt1.이메일 AS PT_EMAIL,
                              ";
            // Only type "E" reads DEPT from t2, because the surgery query has no t1.진료실코드.
            if (type == "E")
                ptsearch_col += @"t2.진료실코드 AS DEPT";
            else
                ptsearch_col += @"t1.진료실코드 AS DEPT";

            // Types "O" and "I" add WARD and ROOM here. Type "E" adds them in the next block,
            // after DR_NAME.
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

            // Non-E types end with a blank 수술명 and DR_NAME, so 외래리스트's outer SELECT can name 수술명
            // and DR_NAME in both UNION branches. Type E omits 수술명 because the surgery query
            // already selects it.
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

            // Always empty; none of the list builders splice it into their SQL.
            ptsearch_join = "";
        }

        //문서저장
        public string 데이터저장(string type_temp, DateTime tn, string sign_code, string patid, string date,
            int page_count, string[] file_set, Dictionary<string, string> rowdata, List<byte[]> piclist)
        {
            // Maps the row's 타입 to a label: tp_out gives 외래, tp_in gives 입원, and any other value
            // gives 수술. The label goes into the file name and the 판독소견 column.
            var subflag = rowdata["타입"] == "tp_out" ? "외래" : rowdata["타입"] == "tp_in" ? "입원" : "수술";
            // For a temporary save that carries 작성타입, the label is taken from 작성타입 directly and 타입
            // is rewritten: 외래 becomes tp_out, 입원 becomes tp_in, anything else becomes
            // tp_emergency.
            if (rowdata.ContainsKey("작성타입") && rowdata["타입"] == "tp_doc_temp_save")
            {
                subflag = rowdata["작성타입"];
                rowdata["타입"] = rowdata["작성타입"] == "외래"
                    ? "tp_out"
                    : rowdata["작성타입"] == "입원"
                        ? "tp_in"
                        : "tp_emergency";
            }

            var sign_codetemp = "";
            var sign_nametemp = "";

            // A sign_code that parses as an integer is treated as a form code, and its name is
            // looked up by Key in MainViewer.dic_서식. Otherwise sign_code is treated as the name
            // and the code is looked up by Value. Both ends are written back into rowdata.
            var result = int.TryParse(sign_code, out var n);
            if (result)
            {
                sign_codetemp = sign_code;
                sign_nametemp = MainViewer.dic_서식.FirstOrDefault(x => x.Key == sign_code).Value;
            }
            else
            {
                sign_codetemp = MainViewer.dic_서식.FirstOrDefault(x => x.Value == sign_code).Key;
                sign_nametemp = sign_code;
            }

            rowdata["sign_code"] = sign_codetemp;
            rowdata["sign_name"] = sign_nametemp;

            // Writes the output file name into the caller's array as
            // patid_성명_label_dept_code_writer_yyyyMMddHHmmss. file_set needs at least one slot,
            // and rowdata needs the keys patid, 성명, dept and writer_id, or the Dictionary indexer
            // throws.
            if (result)
                file_set[0] = rowdata["patid"] + "_" + rowdata["성명"] + "_" + subflag + "_" + rowdata["dept"] +
                              "_" + sign_code + "_" + rowdata["writer_id"] + "_" + tn.ToString("yyyyMMddHHmmss");
            else
                file_set[0] = rowdata["patid"] + "_" + rowdata["성명"] + "_" + subflag + "_" + rowdata["dept"] +
                              "_" + MainViewer.dic_서식.FirstOrDefault(x => x.Value == sign_code).Key + "_" +
                              rowdata["writer_id"] + "_" + tn.ToString("yyyyMMddHHmmss");

            // Guarantees the key exists, so later readers of rowdata can index it without a
            // missing-key exception.
            if (!rowdata.ContainsKey("진료실코드")) rowdata["진료실코드"] = "";
            var sql_neo = "";
            var 진료이미지_sql = "";
            var 진료이미지_보관_sql = "";

            var path_neoT =
                tn + @"\" + rowdata["patid"] + @"\"
                   + rowdata["dept"] + @"\"
                   + rowdata["sign_name"] + @"\";

            // One pair of INSERTs per page, pages numbered from 1. piclist must hold at least
            // page_count arrays, and the caller must bind @value1 to @valueN to those arrays in
            // order.
            for (var i = 1; i <= page_count; i++)
            {
                // Builds the main-table row. PicName becomes the table's current largest 이미지ID, a
                // hyphen, and the page number, so page 2 ends in "-2". The list and detail queries
                // read that suffix back. 판독소견 receives "label,dept", which the list queries split
                // at the comma. 등록일자 is written with seconds set to 00.
                진료이미지_sql = " ('" + Escape(patid) + "','" + tn.ToString("yyyy-MM-dd") + "','" + Escape(sign_code) + "',@value"
                                  + i + "," + piclist[i - 1].Length +
                                  ",(select CONCAT(max(이미지ID),'-" + i +
                                  "') from SenseImage.dbo.TB_진료이미지),'" + Escape(subflag) + "," + Escape(rowdata["dept"]) + "',79,'"
                                  + Escape(rowdata["writer_id"]) + "','" + tn.ToString("yyyy-MM-dd HH:mm:00.000") +
                                  "','SCAN',NULL,NULL) ";

                // Builds the archive row. Its PicName and 이미지ID_S are the largest values among
                // main-table rows with the same chart, date and form. This is why each page's main
                // INSERT must come earlier in the batch than its archive INSERT.
                진료이미지_보관_sql = " ('" + Escape(patid) + "','" + tn.ToString("yyyy-MM-dd") + "',@value" + i + "," +
                                       piclist[i - 1].Length
                                       + ",  (select max(picname) from SenseImage.dbo.TB_진료이미지 where 챠트번호 = '" +
                                       Escape(patid) + "' and 그림일자 = '"
                                       + tn.ToString("yyyy-MM-dd") + "' and 그림구분 = '" + Escape(sign_code) +
                                       "' )" +
                                       ",(select max(이미지ID) from SenseImage.dbo.TB_진료이미지 where 챠트번호 = '" +
                                       Escape(patid) + "' and 그림일자 = '"
                                       + tn.ToString("yyyy-MM-dd") + "' and 그림구분 = '" + Escape(sign_code) + "' ))";

                // The archive database name is SenseImage followed by the four-digit year of tn.
                // All pages go into one batch string, separated by semicolons.
                sql_neo +=
                    " insert into SenseImage.dbo.TB_진료이미지\r\n                  (챠트번호\r\n                  ,그림일자\r\n                  ,그림구분\r\n                  ,Picture\r\n                  ,PicLength\r\n                  ,PicName\r\n                  ,판독소견\r\n                  ,진료지원코드\r\n                  ,등록자ID\r\n                  ,등록일자\r\n                  ,비고\r\n                  ,영상경로\r\n                  ,재생시간)\r\n                    VALUES " +
                    진료이미지_sql +
                    "; " +
                    " insert into SenseImage" + tn.ToString("yyyy") + ".dbo.TB_진료이미지\r\n                  (챠트번호\r\n                  ,그림일자\r\n                  ,Picture\r\n                  ,PicLength\r\n                  ,PicName\r\n                  ,이미지ID_S)\r\n                    VALUES " +
                    진료이미지_보관_sql +
                    "; ";
            }

            return sql_neo;
        }

        //리스트보기
        public string 사인리스트(string dtp_from_date, string dtp_to_date, string txt_patid = "", string cb_dept = "",
            string cb_ward = "", string txt_patname = "", string txt_wardcode = "")
        {
            // Chart filter is a substring match. The department filter becomes a WHERE on the
            // outer query, because 진료과 exists only as an alias computed inside the subquery.
            txt_patid = txt_patid == "" ? "" : " AND t1.챠트번호 like '%" + Escape(txt_patid) + "%' ";
            cb_dept = cb_dept == "" ? "" : " where t1.진료과 = '" + Escape(cb_dept) + "' ";

            // Either date bound may be empty, which leaves that side of the range open. Both empty
            // means no date limit.
            dtp_from_date = dtp_from_date == "" ? "" : " and t1.그림일자 >= '" + Escape(dtp_from_date) + "' ";
            dtp_to_date = dtp_to_date == "" ? "" : " and t1.그림일자 <= '" + Escape(dtp_to_date) + "' ";

            txt_patname = txt_patname == "" ? "" : " AND t2.수진자명 like '%" + Escape(txt_patname) + "%' ";

            // SUBSTRING(판독소견, 0, CHARINDEX(',')) returns the text before the first comma, and the
            // second SUBSTRING returns the rest. For "외래,ABC", CHARINDEX is 3, giving 외래 and ABC.
            // The picname test takes the text after the last hyphen, so "105-2" gives 2. Keeping
            // suffix '1' (or a picname of exactly '1') lists each saved document once, by its
            // first page.
            return @"select * from (select 'false' as Sel, t1.챠트번호 as 환자번호, t2.수진자명 as 환자명
                           , SUBSTRING(t1.판독소견, 0, CHARINDEX(',', t1.판독소견) ) as '입원/외래', SUBSTRING(t1.판독소견, CHARINDEX(',', t1.판독소견) + 1, LEN(t1.판독소견)) as 진료과
                         , 그림구분 as 서식명, t4.이름 as 작성자, t1.등록일자 as 작성일시 
                        ,'' as 입원정보ID,t1.그림일자 as 수정일자 , '' as 경로 , '' as 서식지순번 , t1.등록자ID as 작성자코드
                        from SenseImage.dbo.TB_진료이미지 t1
                        left outer join medichart.dbo.TB_인적사항 t2
	                        on t2.챠트번호 = t1.챠트번호
                        left outer join medichart.dbo.TB_사용자정보 t4
	                        on t1.등록자ID = t4.사용자ID
                        where t1.진료지원코드 = '79' 
                          and (SUBSTRING(picname, CHARINDEX('-', picname, LEN(picname) - CHARINDEX('-', REVERSE(picname))) + 1, LEN(picname)) = '1' or picname = '1')" +
                   txt_patid + dtp_from_date + dtp_to_date + txt_patname +
                   " ) t1" + cb_dept + " order by t1.작성일시 DESC  ";
        }

        //리스트보기
        public string 사인리스트(QUAVOVEX.Sign.Dto.ReportDTO reportDTO)
        {
            // Each DTO field is overwritten with its SQL fragment, so after the call the object no
            // longer holds the raw filter values. docname adds a substring match on 그림구분, which
            // this overload has and the string overload lacks.
            reportDTO.patid = reportDTO.patid == "" ? "" : " AND t1.챠트번호 like '%" + Escape(reportDTO.patid) + "%' ";
            reportDTO.dept = reportDTO.dept == "" ? "" : " where t1.진료과 = '" + Escape(reportDTO.dept) + "' ";
            reportDTO.from_date = reportDTO.from_date == "" ? "" : " and t1.그림일자 >= '" + Escape(reportDTO.from_date) + "' ";
            reportDTO.to_date = reportDTO.to_date == "" ? "" : " and t1.그림일자 <= '" + Escape(reportDTO.to_date) + "' ";
            reportDTO.patname = reportDTO.patname == "" ? "" : " AND t2.수진자명 like '%" + Escape(reportDTO.patname) + "%' ";
            reportDTO.docname = reportDTO.docname == "" ? "" : " AND t1.그림구분 like '%" + Escape(reportDTO.docname) + "%' ";

            return @"select * from (select 'false' as Sel, t1.챠트번호 as 환자번호, t2.수진자명 as 환자명
                           , SUBSTRING(t1.판독소견, 0, CHARINDEX(',', t1.판독소견) ) as '입원/외래', SUBSTRING(t1.판독소견, CHARINDEX(',', t1.판독소견) + 1, LEN(t1.판독소견)) as 진료과
                         , 그림구분 as 서식명, t4.이름 as 작성자, t1.등록일자 as 작성일시 
                        ,'' as 입원정보ID,t1.그림일자 as 수정일자 , '' as 경로 , '' as 서식지순번 , t1.등록자ID as 작성자코드
                        from SenseImage.dbo.TB_진료이미지 t1
                        left outer join medichart.dbo.TB_인적사항 t2
	                        on t2.챠트번호 = t1.챠트번호
                        left outer join medichart.dbo.TB_사용자정보 t4
	                        on t1.등록자ID = t4.사용자ID
                        where t1.진료지원코드 = '79' 
                          and (SUBSTRING(picname, CHARINDEX('-', picname, LEN(picname) - CHARINDEX('-', REVERSE(picname))) + 1, LEN(picname)) = '1' or picname = '1')" +
                   reportDTO.patid + reportDTO.from_date + reportDTO.to_date + reportDTO.patname + reportDTO.docname +
                   " ) t1" + reportDTO.dept + " order by t1.작성일시 DESC  ";
        }

        /// <summary>
        /// Returns every page image of one saved document, matched on form name, chart number and
        /// registration time. dic_rowvalue must contain 서식명, 챠트번호 and 등록일시.
        /// </summary>
        public string 사인리스트_세부(Dictionary<string, string> dic_rowvalue)
        {
            // 등록일시 must match "yyyy-MM-dd tt h:mm:ss" with the current culture's AM/PM designator,
            // or ParseExact throws FormatException. It is rewritten in 24-hour form, so 3:04:05
            // with the afternoon designator becomes 15:04:05. pageno is the picname suffix after
            // the last hyphen.
            return
                @"select Picture, SUBSTRING(picname, CHARINDEX('-', picname, LEN(picname) - CHARINDEX('-', REVERSE(picname))) + 1, LEN(picname)) as pageno
                        from SenseImage.dbo.tb_진료이미지 t1
                        where 그림구분 = '" + Escape(dic_rowvalue["서식명"]) + @"' 
                        and 챠트번호 = '" + Escape(dic_rowvalue["챠트번호"]) +
                @"'
                        and 등록일자 = '" + DateTime
                    .ParseExact(dic_rowvalue["등록일시"], "yyyy-MM-dd tt h:mm:ss", null,
                        System.Globalization.DateTimeStyles.AssumeLocal)
                    .ToString("yyyy-MM-dd HH:mm:ss") + @"'    
                        and 진료지원코드 = '79'
            order by picname asc";
        }

        /// <summary>
        /// Same list as 사인리스트, except that each empty date bound becomes equality with today, so
        /// the default is today's documents. 작성일시 is rendered with FORMAT.
        /// </summary>
        public string 사인리스트2(string dtp_from_date, string dtp_to_date, string cb_dept = "", string txt_patid = "",
            string name = "", string txt_wardcode = "")
        {
            txt_patid = txt_patid == "" ? "" : " AND t1.챠트번호 like '%" + Escape(txt_patid) + "%' ";
            cb_dept = cb_dept == "" ? "" : " where t1.진료과 = '" + Escape(cb_dept) + "' ";

            // If only one bound is given, the other still pins 그림일자 to today, so a past start date
            // combined with an empty end date returns rows only when today lies in the range.
            dtp_from_date = dtp_from_date == ""
                ? " and t1.그림일자 = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' "
                : " and t1.그림일자 >= '" + Escape(dtp_from_date) + "' ";
            dtp_to_date = dtp_to_date == ""
                ? " and t1.그림일자 = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' "
                : " and t1.그림일자 <= '" + Escape(dtp_to_date) + "' ";

            name = name == "" ? "" : " AND t2.수진자명 like '%" + Escape(name) + "%' ";

            // 작성일시 is a yyyy-MM-dd HH:mm:ss string here, and that format sorts as text in the same
            // order as by time, so the DESC ordering stays chronological.
            return @"select * from (select 'false' as Sel, t1.챠트번호 as 환자번호, t2.수진자명 as 환자명
                           , SUBSTRING(t1.판독소견, 0, CHARINDEX(',', t1.판독소견) ) as '입원/외래', SUBSTRING(t1.판독소견, CHARINDEX(',', t1.판독소견) + 1, LEN(t1.판독소견)) as 진료과
                         , 그림구분 as 서식명, t4.이름 as 작성자, FORMAT(cast(t1.등록일자 as datetime), 'yyyy-MM-dd HH:mm:ss') as 작성일시 
                        ,'' as 입원정보ID,t1.그림일자 as 수정일자 , '' as 경로 , '' as 서식지순번 , t1.등록자ID as 작성자코드
                        from SenseImage.dbo.TB_진료이미지 t1
                        left outer join medichart.dbo.TB_인적사항 t2
	                        on t2.챠트번호 = t1.챠트번호
                        left outer join medichart.dbo.TB_사용자정보 t4
	                        on t1.등록자ID = t4.사용자ID
                        where t1.진료지원코드 = '79' 
                          and (SUBSTRING(picname, CHARINDEX('-', picname, LEN(picname) - CHARINDEX('-', REVERSE(picname))) + 1, LEN(picname)) = '1' or picname = '1')" +
                   txt_patid + dtp_from_date + dtp_to_date + name +
                   " ) t1" + cb_dept + " order by t1.작성일시 DESC  ";
        }

        /// <summary>
        /// Returns one command string per page, each replacing Picture in the main table and then
        /// in the yearly archive row linked through 이미지ID_S. ds must contain at least two tables,
        /// and the row count of the second one sets the page count.
        /// </summary>
        public string[] 데이터수정(Dictionary<string, string> rowdata, Dictionary<string, string> forminfo, string fullfilename,
            DataSet ds)
        {
            // Each page string names @value with a zero-based index, unlike 데이터저장, which starts at
            // 1. The caller must bind the arrays accordingly.
            var pagecount = ds.Tables[1].Rows.Count;
            var sql = new string[pagecount];

            // forminfo["저장일시"] must be at least ten characters. Its first ten give 그림일자, its first
            // four pick the archive database, and the full string must equal 등록일자. Loop index i
            // targets the page whose picname suffix is i + 1.
            for (var i = 0; i < pagecount; i++)
                sql[i] = "update SenseImage.dbo.TB_진료이미지 set Picture = @value" + i + " where 챠트번호 = '" + Escape(forminfo["patid"]) + "' and 그림일자 = '" + Escape(((string) forminfo["저장일시"]).Substring(0, 10)) + "' and 그림구분 = '" + Escape(forminfo["서식명"]) +
                         "' and 등록일자 = '" + Escape(forminfo["저장일시"]) + "' and SUBSTRING(picname, CHARINDEX('-', picname, LEN(picname) - CHARINDEX('-', REVERSE(picname))) + 1, LEN(picname)) = '" + (i + 1) +
                         "'; " +
                         "update SenseImage" + ((string) forminfo["저장일시"]).Substring(0, 4) + ".dbo.TB_진료이미지 set Picture = @value" + i + " where 이미지ID_S = (select 이미지ID from SenseImage.dbo.TB_진료이미지 " +
                         " where 챠트번호 = '" + Escape(forminfo["patid"]) + "' and 그림일자 = '" + Escape(((string)forminfo["저장일시"]).Substring(0, 10)) + "' and 그림구분 = '" + Escape(forminfo["서식명"]) + "' and 등록일자 = '" + Escape(forminfo["저장일시"]) + "' and " +
                         "SUBSTRING(picname, CHARINDEX('-', picname, LEN(picname) - CHARINDEX('-', REVERSE(picname))) + 1, LEN(picname)) = '" + (i + 1) + "' );";
            
            // The array has length zero when the second table has no rows.
            return sql;
        }
    }
}
