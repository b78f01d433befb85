/*
 * Tests the program's EMR data access (Dao, MssqlCommon, OracleCommon and the tablet's REST
 * Service) against a database process loaded from a schema and seed script. EmrSite is the class
 * fixture that every test in EmrTests shares: it points the program's start path and working
 * directory at a temp folder, adds two names to the static form dictionary, and undoes all of it
 * in Dispose. Each test calls Open for a fresh server and a fresh set of Global connection
 * objects, then disposes that server at its end. The expected rows come from the seed script and
 * from dates counted from Now.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using QUAVOVEX.Sign;
using QUAVOVEX.Sign.Class;
using QUAVOVEX.Sign.DBCommon;
using Xunit;

namespace EnterpriseApplications.Tests
{
    /// <summary>
    /// The site of the EMR tests: a temp folder as the program's start folder (Logs) and as the EMR's
    /// image share (TEST_EMR_SERVER_PATH), the 지누스 site config, and the EMR connection as the
    /// program's start joins it.
    /// </summary>
    public sealed class EmrSite : IDisposable
    {
        /// <summary>
        /// This is a Mono runtime export, resolved from the running process through "__Internal".
        /// It replaces the arguments the runtime reports for the program, so the program's
        /// executable path, and with it its start folder, can be moved into Dir and later moved
        /// back.
        /// </summary>
        [DllImport("__Internal")]
        static extern int mono_runtime_set_main_args(int argc, string[] argv);

        /// <summary>
        /// A GUID in "N" format gives each fixture its own folder. The trailing separator lets
        /// callers write Dir + relative path, and the program does the same with
        /// TEST_EMR_SERVER_PATH, as the test that reads back a save's path shows.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "emr-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        /// <summary>
        /// These values are read in field initialisers, before the constructor changes either one,
        /// so Dispose can restore them for the other classes of the same collection.
        /// </summary>
        readonly string exe = Application.ExecutablePath, current = Environment.CurrentDirectory;

        public EmrSite()
        {
            Directory.CreateDirectory(Dir);
            // The one argument names an executable inside Dir. Only its path matters here.
            mono_runtime_set_main_args(1, new[] { Path.Combine(Dir, "QUAVOVEX.Sign.exe") });
            Environment.CurrentDirectory = Dir;
            // MainViewer.dic_서식 is static and shared with other test classes. That is why Dispose
            // removes exactly these two codes.
            MainViewer.dic_서식["1001"] = "수술 동의서";
            MainViewer.dic_서식["1002"] = "개인정보 수집 이용 동의서";
        }

        /// <summary>A stand-in of its own for a test, the program connected to it.</summary>
        public EmrServer Open()
        {
            // Each test gets its own process loaded with the default schema and seed, so one
            // test's saves and deletes never reach another. The caller disposes the server, which
            // also clears the SqlClient pools.
            var emr = new EmrServer();
            Connect(emr.Port);
            return emr;
        }

        /// <summary>
        /// Writes the keys the program reads for its EMR connection, then rebuilds the globals in
        /// order: connection object, connection check, Dao. Dao.init comes last because the SQL it
        /// picks depends on the TEST_EMR_SERVER vendor value. Calling Connect again replaces all
        /// three globals.
        /// </summary>
        public void Connect(int port, string vendor = "지누스")
        {
            var config = Global.configData.dic_configData;
            config["TEST_EMR_SERVER"] = vendor;
            config["TEST_EMR_SERVER_IP"] = "127.0.0.1";
            config["TEST_EMR_SERVER_PORT"] = port.ToString();
            config["TEST_EMR_SERVER_SID"] = "EMR";
            config["TEST_EMR_SERVER_ID"] = "sign";
            config["TEST_EMR_SERVER_PW"] = "sign";
            config["TEST_EMR_SERVER_PATH"] = Dir;
            // HOSPITAL_NO matches the value Row puts in each save, and it starts the file names
            // the saves build.
            config["HOSPITAL_NO"] = "12345678";
            config["SERVER_SET|USER"] = "cst1";
            Global.emr_db_com = new MssqlCommon();
            // The check's message is discarded. Only the boolean is kept in DBconfirm.
            Global.DBconfirm = Global.emr_db_com.ConfirmConnection(out _);
            Global.Dao = new QUAVOVEX.Sign.Dao.Dao();
            Global.Dao.init();
        }

        /// <summary>A list of the tablet's REST service (Service.selMiddleList4) in an operation context.</summary>
        public JArray List(string tab, string ptno = "", string name = "", string from = "", string to = "", string dept = "", string ward = "")
        {
            // Nothing is sent to this address. The channel exists only so OperationContextScope
            // can give Service the operation context that selMiddleList4 runs in. The returned
            // stream is read to its end and parsed as a JSON array of row objects.
            using (var factory = new ChannelFactory<IService>(new WebHttpBinding(), new EndpointAddress("http://127.0.0.1/jaitsign/")))
            using (new OperationContextScope((IContextChannel)factory.CreateChannel()))
            using (var answer = new StreamReader(new Service().selMiddleList4(tab, ptno, name, from, to, dept, ward, "", "")))
                return JArray.Parse(answer.ReadToEnd());
        }

        /// <summary>
        /// Static because it uses only Global.emr_db_com. It asserts the success text before
        /// indexing, so a failed query stops the test here instead of at tables[0] on an empty
        /// collection.
        /// </summary>
        public static DataTable Query(string sql)
        {
            DataTableCollection tables = Global.emr_db_com.ExcuteQuery(sql, out string result);
            Assert.Equal("성공", result);
            return tables[0];
        }

        /// <summary>
        /// Reverses the constructor. The working directory is restored before Dir is deleted, and
        /// the recursive delete also removes the page images and logs the tests wrote.
        /// </summary>
        public void Dispose()
        {
            MainViewer.dic_서식.Remove("1001");
            MainViewer.dic_서식.Remove("1002");
            mono_runtime_set_main_args(1, new[] { exe });
            Environment.CurrentDirectory = current;
            Directory.Delete(Dir, true);
        }
    }

    /// <summary>
    /// xUnit runs the tests of one collection one at a time. That is needed because these tests and
    /// FormTreeTests share static Global state, MainViewer dictionaries and the process's current
    /// directory.
    /// </summary>
    [Collection("QUAVOVEX.Sign")]
    public class EmrTests : IClassFixture<EmrSite>
    {
        readonly EmrSite site;
        /// <summary>
        /// Read once for the class, so the dates in the saves and in the expected values agree
        /// within a run.
        /// </summary>
        static readonly DateTime Now = DateTime.Now;
        static readonly string Today = Now.ToString("yyyy-MM-dd"), Yesterday = Now.AddDays(-1).ToString("yyyy-MM-dd");

        public EmrTests(EmrSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// Keeps the service's row order, so each assert on these arrays checks the order as well
        /// as the values.
        /// </summary>
        static string[] Column(JArray rows, string column) => rows.Select(r => (string)r[column]).ToArray();

        [Fact]
        public void LoginAndIdCheck()
        {
            using (site.Open())
            {
                // Rows[0] throws when no row matches, so a failed login fails here. The second
                // password returns zero rows rather than an error.
                DataRow user = Global.Dao.Login("doctor1", "doctor1").Rows[0];
                Assert.Equal(("doctor1", "김의사", "IM", "0"), ((string)user["idnumber"], (string)user["name"], (string)user["deptcode"], user["retire"].ToString()));
                Assert.Equal(0, Global.Dao.Login("doctor1", "nurse1").Rows.Count);
                Assert.Equal("1", Global.Dao.Login("retired1", "1234").Rows[0]["retire"].ToString());
                // The upper-case id still finds the user, so the id search does not depend on
                // case.
                Assert.Equal("이간호", Global.Dao.Idsearch("NURSE1").Rows[0]["name"]);
                Assert.Equal(0, Global.Dao.Idsearch("nobody").Rows.Count);
            }
        }

        [Fact]
        public void DepartmentWardAndDoctorLists()
        {
            using (site.Open())
            {
                // cb_clinic_init fills all three boxes, but only the surgery one is checked. As a
                // side effect it also fills MainViewer.deptcode, mapping each department code to
                // its name.
                ComboBox outpatient = new ComboBox(), inpatient = new ComboBox(), surgery = new ComboBox(), ward = new ComboBox();
                Global.Dao.cb_clinic_init(outpatient, inpatient, surgery);
                Assert.Equal(new object[] { "내과", "일반외과" }, surgery.Items.Cast<object>());   // by name; 정형외과 closed in 2010
                Assert.Equal("일반외과", MainViewer.deptcode["GS"]);
                Global.Dao.cb_ward_init(ward);
                Assert.Equal(new object[] { "5병동", "6병동" }, ward.Items.Cast<object>());
                Assert.Equal("6병동", MainViewer.wardcode["61"]);

                // the doctors as the forms ask the REST service for them
                using (var answer = new StreamReader(new Service().GetDoctorList(new MemoryStream(Encoding.UTF8.GetBytes("dummy=1")))))
                    Assert.Equal(new[] { "김의사 D001", "최외과 D002" }, JObject.Parse(answer.ReadToEnd())["DropDownItems"].Select(i => i["Item"]["Caption"] + " " + i["Item"]["ItemValue"]));
            }
        }

        [Fact]
        public void PatientListsWithTheirFilters()
        {
            using (site.Open())
            {
                // With no dates, tab "1" shows today's patients. Widening the range to
                // Yesterday..Today adds 00000003, the dept filter IM drops 00000002, and ptno "3"
                // finds 00000003, so the patient number is matched partially.
                Assert.Equal(new[] { "00000001", "00000002" }, Column(site.List("1"), "환자번호"));   // today's
                Assert.Equal(new[] { "00000001", "00000002", "00000003" }, Column(site.List("o", from: Yesterday, to: Today), "환자번호"));
                Assert.Equal(new[] { "00000001", "00000003" }, Column(site.List("1", from: Yesterday, to: Today, dept: "IM"), "환자번호"));
                Assert.Equal(new[] { "박철수" }, Column(site.List("1", ptno: "3", from: Yesterday, to: Today), "성명"));
                // The name filter matches part of a name. The resident number comes back masked
                // after its first six digits.
                JToken 영희 = Assert.Single(site.List("1", name: "영희"));
                Assert.Equal(("GS", "920315-*******", "최외과"), ((string)영희["진료과"], (string)영희["JUMIN_NO"], (string)영희["DR_NAME"]));

                Assert.Equal(new[] { "최민수" }, Column(site.List("2"), "성명"));                     // in the ward today
                // An admission between 31 and 29 days ago is found when the range covers only that
                // stretch, not the present day.
                Assert.Equal(new[] { "정수진" }, Column(site.List("i", from: Now.AddDays(-31).ToString("yyyy-MM-dd"), to: Now.AddDays(-29).ToString("yyyy-MM-dd")), "성명"));
                Assert.Equal(new[] { "51" }, Column(site.List("2", ward: "51"), "병동"));
                Assert.Empty(site.List("2", ward: "61"));

                JArray surgery = site.List("3");                                                       // 홍길동's is cancelled
                Assert.Equal(new[] { "00000002", "00000004" }, Column(surgery, "환자번호"));
                Assert.Equal(new[] { "O", "I" }, Column(surgery, "IPDOPD"));
                Assert.Equal(new[] { "충수절제술" }, Column(site.List("e", name: "민수", dept: "GS"), "수술명"));
            }
        }

        [Fact]
        public void SignListAndItsDelete()
        {
            using (site.Open())
            {
                // Tab "5" lists signed forms. All five filters given together still return the
                // seeded form.
                JToken signed = Assert.Single(site.List("5"));                                          // one row a form, its first page
                Assert.Equal(("홍길동", "외래", "수술 동의서", "김의사", Today + " 09:00:00"), ((string)signed["환자명"], (string)signed["입원/외래"], (string)signed["서식명"], (string)signed["작성자"], (string)signed["작성일시"]));
                Assert.Single(site.List("5", ptno: "0001", name: "길동", dept: "IM", from: Today, to: Today));
                Assert.Empty(site.List("5", name: "영희"));
                Assert.Empty(site.List("5", from: Yesterday, to: Yesterday));
                Assert.Empty(site.List("5", ward: "51"));                                                // the save records no ward

                // a form signed for the tablet: its page images on the share, its rows in the EMR
                var rowdata = Row("tp_out", "00000002", "김영희", "GS", Today);
                // The save returns the success text for two pages. It writes rows only, so the
                // test creates the two page files it would hold.
                Assert.Equal("성공", Global.Dao.AndSaveChartMaster("tp_out", Now, "1002", "00000002", Today, 2, Files(), rowdata, new DataSet()));
                // 경로 is the first page's full path. The second page's path differs only in its _01
                // suffix.
                var row = ((JObject)Assert.Single(site.List("5", ptno: "00000002"))).Properties().ToDictionary(p => p.Name, p => (string)p.Value);
                string[] pages = { row["경로"], row["경로"].Replace("_00.jpg", "_01.jpg") };
                foreach (string page in pages)
                {
                    // The directory is made from the '/' form of the path, which is the folder
                    // whose files are counted after the delete.
                    Directory.CreateDirectory(Path.GetDirectoryName(page.Replace('\\', '/')));
                    File.WriteAllText(page, "page");
                }
                // Saving form 1002 marks the patient's privacy consent as given.
                Assert.Equal("Y", EmrSite.Query("SELECT CRM_YN FROM PNX.PMCPTBSM WHERE PT_NO = '00000002'").Rows[0][0]);

                // the delete renames the pages through the main window, of which it needs no control here
                Global.mainform = (MainViewer)FormatterServices.GetUninitializedObject(typeof(MainViewer));
                GC.SuppressFinalize(Global.mainform);
                try
                {
                    Global.Dao.ReportDataDelete(row);
                }
                finally
                {
                    // Reset in finally so no later test sees the bare window.
                    Global.mainform = null;
                }
                // After the delete, the list, the detail rows and the consent flag are all back as
                // before the save. The two files stay in their folder under new names, and the
                // seeded form is untouched.
                Assert.Empty(site.List("5", ptno: "00000002"));
                Assert.Equal(0, EmrSite.Query("SELECT COUNT(*) FROM PNX.SIGN_DETAIL WHERE PT_NO = '00000002'").Rows[0][0]);
                Assert.Equal("N", EmrSite.Query("SELECT CRM_YN FROM PNX.PMCPTBSM WHERE PT_NO = '00000002'").Rows[0][0]);   // the privacy consent withdrawn
                Assert.All(pages, page => Assert.False(File.Exists(page)));                                           // renamed with the deletion date
                Assert.Equal(2, Directory.GetFiles(Path.GetDirectoryName(pages[0].Replace('\\', '/'))).Length);
                Assert.Single(site.List("5"));
            }
        }

        // file name, upload folder and EMR path of a save, as MainViewer's save lays them out for 지누스
        static string[] Files() => new[] { "", @"quavovex_chart\" + Now.ToString(@"yyyy\\yyyyMMdd") + @"\환자번호교체str\dept교체str\서식코드교체str\", "" };

        /// <summary>
        /// These are the fields the saves read. writer_id nurse1 is the WRK_ID that the detail
        /// query filters on.
        /// </summary>
        static Dictionary<string, string> Row(string tab, string patid, string name, string dept, string date, string ipdopd = "") => new Dictionary<string, string>
        {
            ["타입"] = tab, ["HOSPITAL_NO"] = "12345678", ["patid"] = patid, ["성명"] = name, ["dept"] = dept, ["date"] = date,
            ["IPDOPD"] = ipdopd, ["writer_id"] = "nurse1", ["writer"] = "이간호",
        };

        [Fact]
        public void SaveOfAChartMasterIsReadBack()
        {
            using (site.Open())
            {
                string admitted = Now.AddDays(-3).ToString("yyyy-MM-dd");

                var inpatient = new DataSet();
                // The inpatient save fills the passed DataSet. Tables[1] has one CHARTDATA row per
                // page, each a path relative to the share.
                Assert.True(Global.Dao.InSaveChartMaster(Now, "1001", "00000004", admitted, 2, Files(), inpatient, Row("tp_in", "00000004", "최민수", "GS", admitted), null));
                // The name joins hospital number, patient number, name, 입원, dept, the admission
                // date without hyphens, form code, writer id and the save time. The folder comes
                // from Files(), with the patient number, dept and form code in place of its three
                // placeholders.
                string name = "12345678_00000004_최민수_입원_GS_" + admitted.Replace("-", "") + "_1001_nurse1_" + Now.ToString("yyyyMMddHHmmss");
                string folder = @"quavovex_chart\" + Now.ToString(@"yyyy\\yyyyMMdd") + @"\00000004\GS\1001\";
                Assert.Equal(new[] { folder + name + "_00.jpg", folder + name + "_01.jpg" }, inpatient.Tables[1].Rows.Cast<DataRow>().Select(r => (string)r["CHARTDATA"]));

                // This save takes the form's name instead of its code, and IPDOPD "O" is listed as
                // 외래.
                Assert.True(Global.Dao.EMSaveChartMaster(Now, "수술 동의서", "00000002", Today, 1, Files(), null, new DataSet(), Row("tp_emergency", "00000002", "김영희", "GS", Today, "O"), null));
                Assert.Equal("성공", Global.Dao.AndSaveChartMaster("tp_out", Now, "1002", "00000001", Today, 1, Files(), Row("tp_out", "00000001", "홍길동", "IM", Today), new DataSet()));

                // The list order is not asserted, so the rows are sorted before comparing.
                JArray signed = site.List("5");                                                        // the seeded form and the three
                Assert.Equal(new[] { "김영희 외래 수술 동의서", "최민수 입원 수술 동의서", "홍길동 외래 개인정보 수집 이용 동의서", "홍길동 외래 수술 동의서" },
                    signed.Select(r => r["환자명"] + " " + r["입원/외래"] + " " + r["서식명"]).OrderBy(r => r));
                // The listed path is the share folder (TEST_EMR_SERVER_PATH, here Dir) followed by
                // the relative path the save stored.
                Assert.Equal(site.Dir + folder + name + "_00.jpg", (string)signed.First(r => (string)r["환자명"] == "최민수")["경로"]);
                Assert.Equal("이간호", (string)signed.First(r => (string)r["환자명"] == "최민수")["작성자"]);

                DataTable pages = EmrSite.Query("SELECT PT_NO, SEQ, FR_YMD, TO_YMD, WRK_ID FROM PNX.SIGN_DETAIL WHERE WRK_ID = 'nurse1' ORDER BY PT_NO, CONT");
                // The two-page inpatient save wrote two detail rows. Every save here gets SEQ 1
                // for its patient.
                Assert.Equal(new[] { "00000001 1", "00000002 1", "00000004 1", "00000004 1" }, pages.Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1]));
                // Rows[2] is the inpatient form's first page. FR_YMD is the admission date and
                // TO_YMD is seven days after the save.
                Assert.Equal((admitted.Replace("-", ""), Now.AddDays(7).ToString("yyyyMMdd")), ((string)pages.Rows[2]["FR_YMD"], (string)pages.Rows[2]["TO_YMD"]));   // the stay
                Assert.Equal("Y", EmrSite.Query("SELECT CRM_YN FROM PNX.PMCPTBSM WHERE PT_NO = '00000001'").Rows[0][0]);             // privacy consent given
            }
        }

        [Fact]
        public void FormListSyncAddsTheFormsTheEmrLacks()
        {
            using (site.Open())
            {
                // The second form's name contains an apostrophe. It is stored without it, as the
                // final query shows.
                var forms = new Dictionary<string, string> { ["1001"] = "수술 동의서", ["2001"] = "보호자's 동의서" };
                Assert.Equal("성공", Global.Dao.Sign_list_insert(forms));
                // Inserting the same forms again adds no duplicate rows. Code 1002 comes from the
                // seed, since each server starts fresh.
                Assert.Equal("성공", Global.Dao.Sign_list_insert(forms));
                Assert.Equal("성공", Global.Dao.Sign_list_select(new DataSet()));   // 지누스 reads no list back
                Assert.Equal(new[] { "1001 수술 동의서", "1002 개인정보 수집 이용 동의서", "2001 보호자s 동의서" },
                    EmrSite.Query("SELECT FORM_KND, FORM_NAME FROM PNX.SIGN_LIST ORDER BY FORM_KND").Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1]));
            }
        }

        [Fact]
        public void DaoInitPicksTheVendorsSql()
        {
            using (EmrServer emr = site.Open())
            {
                try
                {
                    // The same server with the other vendor value makes Dao.init pick that
                    // vendor's SQL. Its form list query names a table this schema lacks, and "[0]"
                    // is the index of the failing query.
                    site.Connect(emr.Port, "엠에스");
                    string result = Global.Dao.Sign_list_select(new DataSet());                 // 엠에스's form list, which this EMR lacks
                    Assert.StartsWith("실패 - [0] ", result);
                    Assert.Contains("e_agreement.TB_MSTEMCD", result);
                }
                finally
                {
                    // Reconnects with the default vendor even if an assert failed, so the insert
                    // below and later tests use the default SQL again.
                    site.Connect(emr.Port);
                }
                Assert.Equal("성공", Global.Dao.Sign_list_insert(new Dictionary<string, string> { ["1001"] = "수술 동의서" }));
            }
        }

        [Fact]
        public void NetworkErrorsAreRetriedOnceAndOthersNot()
        {
            using (site.Open())
            {
                // a query whose first try fails: with a network error's text, then with another error's
                foreach (string error in new[] { "transport-level error", "disk I/O error" })
                {
                    // TRIES counts the attempts. The trigger aborts the PROBE insert only when the
                    // count is 1, that is, on the first try, and it raises the given error text.
                    // DROP ... IF EXISTS lets the second pass of the loop set the tables up again.
                    Global.emr_db_com.ExcuteQuery("DROP TABLE IF EXISTS TRIES; DROP TABLE IF EXISTS PROBE; CREATE TABLE TRIES (N INTEGER); INSERT INTO TRIES VALUES (0);" +
                        "CREATE TABLE PROBE (N INTEGER); CREATE TRIGGER FIRST_TRY_FAILS BEFORE INSERT ON PROBE WHEN NEW.N = 1 BEGIN SELECT RAISE(ABORT, '" + error + "'); END", out _);
                    // With the network text the batch is run again: the count reaches 2, the
                    // insert passes and the success text comes back. With the other text there is
                    // no retry, the result has no tables and the count stays 1. The UPDATE of the
                    // failed try is kept in both cases.
                    DataTableCollection tables = Global.emr_db_com.ExcuteQuery("UPDATE TRIES SET N = N + 1; INSERT INTO PROBE SELECT N FROM TRIES; SELECT N FROM TRIES", out string result);
                    if (error == "transport-level error")
                        Assert.Equal(("성공", 2), (result, tables[0].Rows[0][0]));
                    else
                        Assert.Equal((0, "실패 - SQLite Error 19: 'disk I/O error'.", 1), (tables.Count, result.Split('\n')[0], EmrSite.Query("SELECT N FROM TRIES").Rows[0][0]));
                }
            }
        }

        [Fact]
        public void FailuresComeBackAsText()
        {
            using (site.Open())
            {
                // A failed query returns an empty collection, and its result text begins with the
                // failure prefix followed by the database's own message.
                DataTableCollection tables = Global.emr_db_com.ExcuteQuery("SELECT * FROM PNX.NO_SUCH", out string result);
                Assert.Empty(tables);
                Assert.StartsWith("실패 - ", result);
                Assert.Contains("no such table: PNX.NO_SUCH", result);

                // query i fills ds.Tables[i], also into the tables a save adds beforehand; a failure names its query
                var ds = new DataSet();
                ds.Tables.Add(new DataTable());
                ds.Tables.Add(new DataTable());
                // The tables are filled in place, query 0 into Tables[0] and query 1 into
                // Tables[1].
                Global.emr_db_com.MultiExcuteQuery(new[] { "SELECT 'a' AS A", "SELECT 'b' AS B" }, out result, ds);
                Assert.Equal(("성공", "a", "b"), (result, ds.Tables[0].Rows[0]["A"], ds.Tables[1].Rows[0]["B"]));
                Global.emr_db_com.MultiExcuteQuery(new[] { "SELECT 1", "SELECT * FROM NO_SUCH" }, out result, new DataSet());
                // "[1]" is the zero-based index of the query that failed.
                Assert.StartsWith("실패 - [1] ", result);

                // A new MssqlCommon takes the port from the config, so this port change affects
                // only this check. The next test's Connect writes the port again.
                Global.configData.dic_configData["TEST_EMR_SERVER_PORT"] = "1";                // nothing listens there
                Assert.False(new MssqlCommon().ConfirmConnection(out result));
                Assert.StartsWith("연결실패 - ", result);
            }
        }

        [Fact]
        public void OracleCommonReachesTheSameServer()
        {
            using (site.Open())
            {
                // OracleCommon reads the same config keys. NVL and the view's rows work through it
                // too, and a failure again comes back as text.
                var oracle = new OracleCommon();
                Assert.True(oracle.ConfirmConnection(out string result), result);
                DataTableCollection tables = oracle.ExcuteQuery("SELECT DEPTCODE, NVL(WARDCODE, '-') FROM PNX.V_SIGN_PDI ORDER BY PT_NO", out result);
                Assert.Equal("성공", result);
                Assert.Equal(new[] { "GS 51", "IM 61" }, tables[0].Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1]));
                oracle.ExcuteQuery("SELECT * FROM PNX.NO_SUCH", out result);
                Assert.StartsWith("실패 - ", result);
            }
        }
    }
}
