/*
 * Builds and runs login, ID, form and lookup queries against the EMR database, picking one
 * SQL-builder object by the exact TEST_EMR_SERVER configuration value and executing its SQL
 * through Global.emr_db_com. init must run before any query method, because it creates only the
 * builder that matches the configured value, and the later methods branch on that same value to
 * reach it. Each public query method first checks Global.DBconfirm, and treats any resultString
 * other than "성공" as a failure: it logs it at Debug level and shows it in a MessageBox. The
 * combo-box initialisers also fill the shared MainViewer.deptcode, wardcode and drcode
 * dictionaries, and some Login branches read MainViewer.deptcode to convert a department name into
 * a code.
 */
using QUAVOVEX.Sign.Class;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace QUAVOVEX.Sign.Dao
{
    public partial class Dao
    {
        /// <summary>
        /// Builder references are static, so every Dao instance shares them. init assigns only the
        /// one that matches TEST_EMR_SERVER, and the others keep whatever value they already had
        /// (null until assigned).
        /// </summary>
        static QUAVOVEX.Sign.Sql.SqlLoad SqlLoader;
        /// <summary>
        /// Created together with SqlLoader under the first server value only. Sign_format_insert
        /// calls it whatever the configured server is.
        /// </summary>
        static QUAVOVEX.Sign.Sql.SqlInsert SqlInsert;
        static QUAVOVEX.Sign.Sql.Sql_k sql_k;
        static QUAVOVEX.Sign.Sql.Sql_lanlera sql_lanlera;
        static QUAVOVEX.Sign.Sql.Sql_ginus sql_ginus;
        static QUAVOVEX.Sign.Sql.Sql_amis sql_amis;
        static QUAVOVEX.Sign.Sql.Sql_ms sql_ms;
        static QUAVOVEX.Sign.Sql.Sql_bit sql_bit;
        static QUAVOVEX.Sign.Sql.Sql_sim sql_sim;
        static QUAVOVEX.Sign.Sql.Sql_test sql_test;
        static QUAVOVEX.Sign.Sql.Sql_neo sql_neo;
        static QUAVOVEX.Sign.Sql.Sql_eonm sql_eonm;
        static QUAVOVEX.Sign.Sql.Sql_emedi sql_emedi;
        /// <summary>
        /// Builders are not created here; call init once the configuration has been loaded.
        /// </summary>
        public Dao()
        {
        }

        // 초기화
        public void init()
        {
            // Comparisons are exact and case-sensitive. A value that matches no branch creates no
            // builder, and the query methods then also fall through all of their branches.
            if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "중외") //중외
            {
                // This branch is the only one that creates two builders: SqlLoader for reads and
                // SqlInsert for the form insert.
                SqlLoader = new QUAVOVEX.Sign.Sql.SqlLoad();
                SqlInsert = new QUAVOVEX.Sign.Sql.SqlInsert();
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "k")
            {
                sql_k = new QUAVOVEX.Sign.Sql.Sql_k();
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "이원")
            {
                sql_lanlera = new QUAVOVEX.Sign.Sql.Sql_lanlera();
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "지누스")
            {
                sql_ginus = new QUAVOVEX.Sign.Sql.Sql_ginus();
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "아미스")
            {
                sql_amis = new QUAVOVEX.Sign.Sql.Sql_amis();
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스")
            {
                sql_ms = new QUAVOVEX.Sign.Sql.Sql_ms();
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
            {
                sql_bit = new QUAVOVEX.Sign.Sql.Sql_bit();
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "sim")
            {
                sql_sim = new QUAVOVEX.Sign.Sql.Sql_sim();
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "test")
            {
                sql_test = new QUAVOVEX.Sign.Sql.Sql_test();
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "네오")
            {
                sql_neo = new QUAVOVEX.Sign.Sql.Sql_neo();
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "이온엠")
            {
                sql_eonm = new QUAVOVEX.Sign.Sql.Sql_eonm();
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디")
            {
                sql_emedi = new QUAVOVEX.Sign.Sql.Sql_emedi();
            }
        }

        // 아이디확인
        public System.Data.DataTable Idsearch(string id)
        {
            // Receives the executor's status text. "성공" is the only value treated as success.
            string resultString = "";
            System.Data.DataTable dt = new System.Data.DataTable();
            // When not connected, returns an empty table with no columns, and nothing is logged or
            // shown.
            if (!QUAVOVEX.Sign.Class.Global.DBconfirm)
            {
                resultString = "EMR SERVER 접속불가";
                return dt;
            }

            // Same branch order as init, so the builder used here is the one init created for this
            // value.
            if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "중외") //중외
            {
                // ExcuteQuery returns a collection of result tables; only the first is used.
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(SqlLoader.Idsearch(id), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "k")
            {
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_k.Idsearch(id), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "이원")
            {
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_lanlera.Idsearch(id), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "지누스")
            {
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_ginus.Idsearch(id), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "아미스")
            {
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_amis.Idsearch(id), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스")
            {
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_ms.Idsearch(id), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
            {
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_bit.Idsearch(id), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "sim")
            {
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_sim.Idsearch(id), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "test")
            {
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_test.Idsearch(id), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "네오")
            {
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_neo.Idsearch(id), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "이온엠")
            {
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_eonm.Idsearch(id), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디")
            {
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_emedi.Idsearch(id), out resultString)[0];
            }

            // With an unmatched server value, resultString is still empty, so this failure path
            // runs and shows an empty message alongside the empty table.
            if (resultString != "성공")
            {
                QUAVOVEX.Sign.Class.Logger.GetInstance().Log(QUAVOVEX.Sign.Class.LoggerLevel.Debug, "Idsearch() - " + resultString);

                MessageBox.Show(resultString);
                return dt;
            }
            else
                return dt;
        }

        // 로그인
        public System.Data.DataTable Login(string id, string pw)
        {
            // Later overwritten by each query in turn, so only the last query's status decides
            // success.
            string resultString = "";
            System.Data.DataTable dt = new System.Data.DataTable();
            if (!QUAVOVEX.Sign.Class.Global.DBconfirm)
            {
                resultString = "EMR SERVER 접속불가";
                return dt;
            }

            // Normalising null to "" keeps the ToUpper and GetBytes calls below from throwing on a
            // missing password.
            if (pw == null)
                pw = "";
            if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "중외") //중외
            {
                /*
                 * 패스워드 암호 구분값에 따라
                 * 3 : SHA512 해시 후 Base64
                 * 2 : SHA256 해시 후 16진수 문자열
                 * 그 외 : 대문자 변환만
                 */

                pw = pw.ToUpper();
                // hashValue and passb are used only by the SHA256 mode below.
                byte[] hashValue;
                System.Text.StringBuilder passb = new System.Text.StringBuilder();

                // Reads the password-encryption mode setting. The comment above lists its values:
                // 3, 2, or anything else. The password has already been uppercased, so every mode
                // compares case-insensitively.
                DataTableCollection dtc = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(@"SELECT SETVALUE FROM DREAMER.BTC_SETMGR WHERE SETCODE = '패스워드암호구분'", out resultString);

                // If this query fails or returns no tables, the mode falls back to "0". The
                // failure status is not reported, because the login query below overwrites
                // resultString.
                if (dtc.Count > 0 && resultString == "성공")
                {
                    dt = dtc[0];
                    // An empty result also becomes a synthetic single-row table holding "0", so
                    // Rows[0][0] below always exists.
                    if (dt.Rows.Count == 0)
                    {
                        dt = new System.Data.DataTable();
                        dt.Columns.Add("SETVALUE");
                        dt.Rows.Add("0");
                    }
                }
                else
                {
                    dt.Columns.Add("SETVALUE");
                    dt.Rows.Add("0");
                }

                // Mode 3: the UTF-8 bytes of the uppercased password are hashed with SHA512. The
                // 64-byte digest is Base64-encoded, giving an 88-character string that ends in
                // "==".
                if (dt.Rows[0][0].ToString() == "3")
                {
                    SHA512Managed s = new SHA512Managed();
                    pw = Convert.ToBase64String(s.ComputeHash(Encoding.UTF8.GetBytes(pw)));
                }
                else if (dt.Rows[0][0].ToString() == "2")
                {
                    // Mode 2: ASCII encoding turns any non-ASCII character into '?' before
                    // hashing. The 32-byte SHA256 digest becomes 64 lowercase hex characters.
                    SHA256 hashMd5 = SHA256.Create(); // SHA256 해시서비스 제공자 선언
                    hashValue = hashMd5.ComputeHash(Encoding.ASCII.GetBytes(pw)); // ASCII 인코딩 str을 SHA256 해시계산 수행
                    foreach (byte x in hashValue)
                    {
                        // "x2" writes each byte as two lowercase hex digits, zero-padded: byte 10
                        // becomes "0a" and byte 255 becomes "ff".
                        passb.AppendFormat("{0:x2}", x); // 해시 값 string 형식으로 변환
                    }
                    pw = passb.ToString();
                }


                // Hashed modes use the Login_en query. Any other mode passes the uppercased plain
                // password to Login.
                if (dt.Rows[0][0].ToString() == "2" || dt.Rows[0][0].ToString() == "3")
                    dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(SqlLoader.Login_en(id, pw), out resultString)[0];
                else
                    dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(SqlLoader.Login(id, pw), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "k")
            {
                // This branch sends the password exactly as given: no uppercasing or hashing.
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_k.Login(id, pw), out resultString)[0];
                // The returned department name is replaced in place by the result of Cb_NameToCode
                // against MainViewer.deptcode, which cb_clinic_init fills. The guard skips this
                // when no user matched.
                if (dt.Rows.Count != 0)
                    dt.Rows[0]["deptcode"] = QUAVOVEX.Sign.Class.Common.Cb_NameToCode(dt.Rows[0]["deptcode"].ToString(), MainViewer.deptcode);
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "이원")
            {
                // This branch calls a stored procedure rather than a query. Its row uses the
                // procedure's own column names, which are remapped below.
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteProcedure(sql_lanlera.Login(id, pw), out resultString)[0];
                // "Y" marks a found user. The procedure's fields are copied into the lowercase
                // columns that other branches return, so callers can read idnumber, name, deptcode
                // and so on whichever server is configured.
                if (dt.Rows.Count != 0)
                    if (dt.Rows[0]["RETURN_ERROR"].ToString() == "Y")
                    {
                        // officecode is added but never filled, so it stays DBNull for this
                        // server.
                        dt.Columns.Add("idnumber");
                        dt.Columns.Add("name");
                        dt.Columns.Add("officecode");
                        dt.Columns.Add("deptcode");
                        dt.Columns.Add("wardcode");
                        dt.Columns.Add("drcode");
                        dt.Columns.Add("retire");
                        dt.Rows[0]["idnumber"] = dt.Rows[0]["EMPL_NO"];
                        dt.Rows[0]["name"] = dt.Rows[0]["EMPL_NM"];
                        dt.Rows[0]["deptcode"] = dt.Rows[0]["DEPT_CD"];
                        dt.Rows[0]["wardcode"] = dt.Rows[0]["LOCATION_CD"];
                        // drcode reuses the employee number, the same value as idnumber.
                        dt.Rows[0]["drcode"] = dt.Rows[0]["EMPL_NO"];
                        // A blank or whitespace-only RETIRE_YMD gives "0"; any other text, such as
                        // a date string, gives "1".
                        dt.Rows[0]["retire"] = dt.Rows[0]["RETIRE_YMD"].ToString().Trim() == "" ? "0" : "1";
                        // deptcode is first copied from DEPT_CD and then passed through
                        // Cb_NameToCode with MainViewer.deptcode, the same conversion as the other
                        // branches.
                        dt.Rows[0]["deptcode"] = QUAVOVEX.Sign.Class.Common.Cb_NameToCode(dt.Rows[0]["deptcode"].ToString(), MainViewer.deptcode);
                    }
                // "N" clears all rows, so the caller sees the same empty table it would get for an
                // unknown user.
                if (dt.Rows.Count != 0)
                    if (dt.Rows[0]["RETURN_ERROR"].ToString() == "N")
                        dt.Clear();
                // A first column of "0" also clears the result. This check runs after the
                // remapping above, on whatever column is first in the procedure's output.
                if (dt.Rows.Count != 0)
                    if (dt.Rows[0][0].ToString() == "0")
                        dt.Clear();
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "지누스")
            {
                // The password is passed as given to this server's Login SQL, as in the remaining
                // unhashed branches.
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_ginus.Login(id, pw), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "아미스")
            {
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_amis.Login(id, pw), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스")
            {
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_ms.Login(id, pw), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
            {
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_bit.Login(id, pw), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "sim")
            {
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_sim.Login(id, pw), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "test")
            {
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_test.Login(id, pw), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "네오")
            {
                // Like the second branch, the department name is converted to a code after a
                // successful match.
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_neo.Login(id, pw), out resultString)[0];
                if (dt.Rows.Count != 0)
                    dt.Rows[0]["deptcode"] = QUAVOVEX.Sign.Class.Common.Cb_NameToCode(dt.Rows[0]["deptcode"].ToString(), MainViewer.deptcode);
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "이온엠")
            {
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_eonm.Login(id, pw), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디")
            {
                // This server always uses the SHA256 lowercase-hex form. Unlike the first branch,
                // the password is not uppercased first, so case is preserved.
                byte[] hashValue;
                System.Text.StringBuilder passb = new System.Text.StringBuilder();
                SHA256 hashMd5 = SHA256.Create(); // SHA256 해시서비스 제공자 선언
                hashValue = hashMd5.ComputeHash(Encoding.ASCII.GetBytes(pw)); // ASCII 인코딩 str을 SHA256 해시계산 수행
                foreach (byte x in hashValue)
                {
                    passb.AppendFormat("{0:x2}", x); // 해시 값 string 형식으로 변환
                }
                pw = passb.ToString();
                // Only the hashed value reaches the query; the plain password is never sent.
                dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_emedi.Login(id, pw), out resultString)[0];
            }

            // A failed login with status "성공" is not an error here: the caller gets an empty table
            // and must check Rows.Count itself.
            if (resultString != "성공")
            {
                QUAVOVEX.Sign.Class.Logger.GetInstance().Log(QUAVOVEX.Sign.Class.LoggerLevel.Debug, "Login() - " + resultString);

                MessageBox.Show(resultString);
                return dt;
            }
            else
                return dt;
        }

        // 서식지 순서 변경
        public bool Sign_format_insert(Dictionary<string, string> dic_서식, System.Data.DataSet ds)
        {
            // Starts as "성공" but is replaced by MultiExcuteQuery's status before it is read.
            string resultString = "성공";

            bool result = true;

            if (!QUAVOVEX.Sign.Class.Global.DBconfirm)
            {
                resultString = "EMR SERVER 접속불가";
                // Returns false without logging or a message box.
                return false;
            }

            // 서식_insert2 builds an array of SQL statements from the dictionary. MultiExcuteQuery
            // runs them and fills the caller's DataSet, whose tables are checked by index below.
            string[] strsql = SqlInsert.서식_insert2(dic_서식);
            QUAVOVEX.Sign.Class.Global.emr_db_com.MultiExcuteQuery(strsql, out resultString, ds);

            // On success the status text is cleared, so the message holds only the reasons
            // appended below. On failure the executor's text is kept and the reasons are added
            // after it.
            if (resultString != "성공")
                result = false;
            else
                resultString = "";

            // Table 0 must have a first row whose first column is non-empty; an empty value counts
            // as a failed group-code insert.
            if (ds.Tables[0].Rows.Count == 0)
            {
                resultString += " - 서식그룹코드 테이블 접근유무";
                result = false;
            }
            else if (ds.Tables[0].Rows[0][0].ToString() == "")   //결정키 확인하기
            {
                resultString += " - 서식그룹코드 추가유무";
                result = false;
            }

            // Table 1 gets the same check for the filing step. All of the checks run, so several
            // reasons can accumulate in one message.
            if (ds.Tables[1].Rows.Count == 0)
            {
                resultString += " - 서식그룹코드 편철처리 테이블 접근유무";
                result = false;
            }
            else if (ds.Tables[1].Rows[0][0].ToString() == "")
            {
                resultString += " - 서식그룹코드 편철처리 유무";
                result = false;
            }

            // Reading Tables[3] throws when the statements produced fewer than four tables. The
            // catch reports that case as an SQL problem rather than letting it escape.
            try
            {
                if (ds.Tables[3].Rows.Count == 0)
                {
                    resultString += " - 서식지목록이 없습니다. (서식지관리 확인필요)";
                    result = false;
                }
            }
            catch
            {
                resultString += " - sql문제발생";
                result = false;
            }

            if (!result)
            {
                // Adds the "작동오류" prefix unless the text already contains "실패". Example: execution
                // succeeds but table 3 is empty, so "" becomes " - 서식지목록이 없습니다. (서식지관리 확인필요)" and
                // is shown as "작동오류 - 서식지목록이 없습니다. (서식지관리 확인필요)".
                if (!resultString.Contains("실패"))
                    resultString = resultString.Insert(0, "작동오류");

                QUAVOVEX.Sign.Class.Logger.GetInstance().Log(QUAVOVEX.Sign.Class.LoggerLevel.Debug, "Sign_format_insert() - " + resultString);

                MessageBox.Show(resultString);
            }
            // true only when execution succeeded and every table check passed.
            return result;
        }

        // 진료과 콤보박스 초기화
        /// <summary>
        /// 진료과 목록을 조회하여 콤보박스에 추가 하는 함수.
        /// </summary>
        /// <param name="cb"></param>
        /// <param name="cb2"></param>
        /// <param name="cb3"></param>
        public void cb_clinic_init(ComboBox cb, ComboBox cb2, ComboBox cb3)
        {
            string resultString = "";
            System.Data.DataTable dt = null;
            if (!QUAVOVEX.Sign.Class.Global.DBconfirm)
            {
                // Offline, seeds a single "PH" entry so department lookups have something to
                // match; the combo boxes stay empty.
                if (!MainViewer.deptcode.ContainsKey("PH"))
                    MainViewer.deptcode.Add("PH", "일반검진");

                resultString = "EMR SERVER 접속불가";
            }
            else
            {
                // Returns a null table with an empty status for an unmatched server value. The
                // status check below runs first, so the null table is never read.
                dt = GetClinicData(out resultString);

                if (resultString != "성공")
                {
                    QUAVOVEX.Sign.Class.Logger.GetInstance().Log(QUAVOVEX.Sign.Class.LoggerLevel.Debug, "cb_clinic_init() - " + resultString);

                    MessageBox.Show(resultString);
                }
                else
                {
                    // CopyToDataTable throws on an empty row sequence, so sorting is skipped when
                    // there are no rows.
                    if (dt.Rows.Count != 0)
                    {
                        // Select with an empty filter returns every row, sorted by the 명 column
                        // ascending. Copying keeps the sorted order as the new table's row order.
                        dt = dt.Select("", "명 ASC").DefaultIfEmpty().CopyToDataTable();
                        // Marks the copied rows as unchanged.
                        dt.AcceptChanges();
                    }

                    foreach (System.Data.DataRow row in dt.Rows)
                    {
                        // For duplicate codes the first name wins in the dictionary, but every
                        // row's name is still added to the combo box.
                        if (!MainViewer.deptcode.ContainsKey(row["코드"].ToString()))
                            MainViewer.deptcode.Add(row["코드"].ToString(), row["명"].ToString());
                        // Items are appended, so calling this again without clearing the combo
                        // boxes adds the names a second time.
                        cb.Items.Add(row["명"]);
                    }
                    // cb2 and cb3 receive a snapshot of all of cb's items, including any it held
                    // before this call; null skips that box.
                    if (cb2 != null)
                        cb2.Items.AddRange(cb.Items.Cast<object>().ToArray());
                    if (cb3 != null)
                        cb3.Items.AddRange(cb.Items.Cast<object>().ToArray());
                }
            }
        }

        /// <summary>
        /// Chooses the department-list query for the configured server. It sets resultString on
        /// every path because it is an out parameter.
        /// </summary>
        private DataTable GetClinicData(out string resultString)
        {
            DataTable dataTable = null;
            if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "중외") //중외
            {
                dataTable = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(SqlLoader.접수진료과목종류(), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "k")
            {
                dataTable = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_k.접수진료과목종류(), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "이원")
            {
                dataTable = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_lanlera.접수진료과목종류(), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "지누스")
            {
                dataTable = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_ginus.접수진료과목종류(), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "아미스")
            {
                dataTable = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_amis.접수진료과목종류(), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스")
            {
                dataTable = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_ms.접수진료과목종류(), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
            {
                dataTable = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_bit.접수진료과목종류(), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "sim")
            {
                dataTable = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_sim.접수진료과목종류(), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "test")
            {
                dataTable = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_test.접수진료과목종류(), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "네오")
            {
                dataTable = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_neo.접수진료과목종류(), out resultString)[0];
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "이온엠")
            {
                // For this server, the SERVER_SET|USER value "site01" selects a separate
                // department query; any other value uses the standard one.
                if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["SERVER_SET|USER"] == "site01")
                {
                    dataTable = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_eonm.접수진료과목종류_엘리야병원(), out resultString)[0];
                }
                else
                {
                    dataTable = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_eonm.접수진료과목종류(), out resultString)[0];
                }
            }
            else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디")
            {
                dataTable = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_emedi.접수진료과목종류(), out resultString)[0];
            }
            else
            {
                // No query runs; the empty status makes the caller report a failure.
                resultString = "";
            }

            return dataTable;
        }

        // 병동 콤보박스 초기화
        /// <summary>
        /// 병동 목록을 조회하여 콤보박스에 추가 하는 함수.
        /// </summary>
        /// <param name="cb"></param>
        public void cb_ward_init(ComboBox cb)
        {
            string resultString = "";
            System.Data.DataTable dt = null;
            // Offline, nothing is added to the wardcode dictionary or the combo box, and no
            // message is shown.
            if (!QUAVOVEX.Sign.Class.Global.DBconfirm)
            {
                resultString = "EMR SERVER 접속불가";
            }
            else
            {
                // Dispatches the ward query to the builder that matches the configured server.
                if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "중외") //중외
                {
                    if (!QUAVOVEX.Sign.Class.Global.DBconfirm)
                    {
                        if (!MainViewer.wardcode.ContainsKey("OR"))
                            MainViewer.wardcode.Add("OR", "수술실");

                        resultString = "EMR SERVER 접속불가";
                        return;
                    }

                    dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(SqlLoader.병동종류(), out resultString)[0];
                }
                else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "k")
                {
                    if (!QUAVOVEX.Sign.Class.Global.DBconfirm)
                    {
                        if (!MainViewer.wardcode.ContainsKey("60"))
                            MainViewer.wardcode.Add("60", "수술실");

                        resultString = "EMR SERVER 접속불가";
                        return;
                    }
                    // This branch and the one further down seed ward code "60" instead of "OR".
                    dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_k.병동종류(), out resultString)[0];

                }
                else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "이원")
                {
                    if (!QUAVOVEX.Sign.Class.Global.DBconfirm)
                    {
                        if (!MainViewer.wardcode.ContainsKey("OR"))
                            MainViewer.wardcode.Add("OR", "수술실");

                        resultString = "EMR SERVER 접속불가";
                        return;
                    }

                    dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_lanlera.병동종류(), out resultString)[0];
                }
                else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "지누스")
                {
                    if (!QUAVOVEX.Sign.Class.Global.DBconfirm)
                    {
                        if (!MainViewer.wardcode.ContainsKey("OR"))
                            MainViewer.wardcode.Add("OR", "수술실");

                        resultString = "EMR SERVER 접속불가";
                        return;
                    }

                    dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_ginus.병동종류(), out resultString)[0];
                }
                else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "아미스")
                {
                    if (!QUAVOVEX.Sign.Class.Global.DBconfirm)
                    {
                        if (!MainViewer.wardcode.ContainsKey("OR"))
                            MainViewer.wardcode.Add("OR", "수술실");

                        resultString = "EMR SERVER 접속불가";
                        return;
                    }

                    dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_amis.병동종류(), out resultString)[0];
                }
                else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스")
                {
                    if (!QUAVOVEX.Sign.Class.Global.DBconfirm)
                    {
                        if (!MainViewer.wardcode.ContainsKey("OR"))
                            MainViewer.wardcode.Add("OR", "수술실");

                        resultString = "EMR SERVER 접속불가";
                        return;
                    }

                    dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_ms.병동종류(), out resultString)[0];
                }
                else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
                {
                    if (!QUAVOVEX.Sign.Class.Global.DBconfirm)
                    {
                        if (!MainViewer.wardcode.ContainsKey("OR"))
                            MainViewer.wardcode.Add("OR", "수술실");

                        resultString = "EMR SERVER 접속불가";
                        return;
                    }

                    dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_bit.병동종류(), out resultString)[0];
                }
                else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "sim")
                {
                    if (!QUAVOVEX.Sign.Class.Global.DBconfirm)
                    {
                        if (!MainViewer.wardcode.ContainsKey("OR"))
                            MainViewer.wardcode.Add("OR", "수술실");

                        resultString = "EMR SERVER 접속불가";
                        return;
                    }

                    dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_sim.병동종류(), out resultString)[0];
                }
                else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "test")
                {
                    if (!QUAVOVEX.Sign.Class.Global.DBconfirm)
                    {
                        if (!MainViewer.wardcode.ContainsKey("OR"))
                            MainViewer.wardcode.Add("OR", "수술실");

                        resultString = "EMR SERVER 접속불가";
                        return;
                    }

                    dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_test.병동종류(), out resultString)[0];
                }
                else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "네오")
                {
                    if (!QUAVOVEX.Sign.Class.Global.DBconfirm)
                    {
                        if (!MainViewer.wardcode.ContainsKey("60"))
                            MainViewer.wardcode.Add("60", "수술실");

                        resultString = "EMR SERVER 접속불가";
                        return;
                    }

                    dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_neo.병동종류(), out resultString)[0];
                }
                else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "이온엠")
                {
                    if (!QUAVOVEX.Sign.Class.Global.DBconfirm)
                    {
                        if (!MainViewer.wardcode.ContainsKey("OR"))
                            MainViewer.wardcode.Add("OR", "수술실");

                        resultString = "EMR SERVER 접속불가";
                        return;
                    }

                    dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_eonm.병동종류(), out resultString)[0];
                }
                else if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디")
                {
                    if (!QUAVOVEX.Sign.Class.Global.DBconfirm)
                    {
                        if (!MainViewer.wardcode.ContainsKey("OR"))
                            MainViewer.wardcode.Add("OR", "수술실");

                        resultString = "EMR SERVER 접속불가";
                        return;
                    }

                    dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(sql_emedi.병동종류(), out resultString)[0];
                }

                // With an unmatched server value, dt stays null and resultString stays empty, so
                // this branch shows an empty message and the table is never read.
                if (resultString != "성공")
                {
                    QUAVOVEX.Sign.Class.Logger.GetInstance().Log(QUAVOVEX.Sign.Class.LoggerLevel.Debug, "cb_ward_init() - " + resultString);

                    MessageBox.Show(resultString);
                }
                else
                {
                    if (dt.Rows.Count != 0)
                    {
                        // Same sort as the department list, guarded because CopyToDataTable throws
                        // when there are no rows.
                        dt = dt.Select("", "명 ASC").CopyToDataTable();
                        dt.AcceptChanges();
                    }
                    foreach (System.Data.DataRow row in dt.Rows)
                    {
                        // Duplicate ward codes keep the first name in the dictionary, while the
                        // combo box still receives every row's name.
                        if (!MainViewer.wardcode.ContainsKey(row["코드"].ToString()))
                            MainViewer.wardcode.Add(row["코드"].ToString(), row["명"].ToString());
                        cb.Items.Add(row["명"]);
                    }
                }
            }
        }

        // 의사목록 콤보박스 초기화
        /// <summary>
        /// 의사목록을 조회하여 콤보박스에 추가 하는 함수.
        /// </summary>
        /// <param name="cb"></param>
        /// <param name="cb2"></param>
        /// <param name="cb3"></param>
        public void cb_drcode_init(ComboBox cb, ComboBox cb2, ComboBox cb3)
        {
            string resultString = "";
            if (!QUAVOVEX.Sign.Class.Global.DBconfirm)
            {
                // Offline, seeds one test doctor entry under code "1001" and leaves the combo
                // boxes empty.
                if (!MainViewer.drcode.ContainsKey("1001"))
                    MainViewer.drcode.Add("1001", "test닥터");
                resultString = "EMR SERVER 접속불가";
            }
            else
            {
                // The doctor query always comes from SqlLoader, whichever TEST_EMR_SERVER value is
                // set; init creates that builder only under the first server value.
                System.Data.DataTable dt = QUAVOVEX.Sign.Class.Global.emr_db_com.ExcuteQuery(SqlLoader.의사목록(), out resultString)[0];

                if (resultString != "성공")
                {
                    QUAVOVEX.Sign.Class.Logger.GetInstance().Log(QUAVOVEX.Sign.Class.LoggerLevel.Debug, "cb_drcode_init() - " + resultString);

                    MessageBox.Show(resultString);
                }
                else
                {
                    // No sorting is applied here: names appear in the order the query returns
                    // them.
                    foreach (System.Data.DataRow row in dt.Rows)
                    {
                        // A repeated code keeps its first name in the dictionary, but the combo
                        // box still gets every row.
                        if (!MainViewer.drcode.ContainsKey(row["코드"].ToString()))
                            MainViewer.drcode.Add(row["코드"].ToString(), row["명"].ToString());
                        cb.Items.Add(row["명"]);
                    }
                    // cb2 and cb3 get copies of cb's full item list; passing null skips a box.
                    if (cb2 != null)
                        cb2.Items.AddRange(cb.Items.Cast<object>().ToArray());
                    if (cb3 != null)
                        cb3.Items.AddRange(cb.Items.Cast<object>().ToArray());
                }
            }
        }
    }
}
