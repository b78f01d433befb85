using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using DORLERIO.eForm.Viewer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QUAVOVEX.Sign;
using QUAVOVEX.Sign.Class;
using Xunit;

namespace EnterpriseApplications.Tests
{
    /// <summary>
    /// 006's REST service (tablets, 001's ExeDataSend) as the program's start opens it, on this machine's
    /// address (the shipped ini's IP_PRIVATE=127.0.0.1), port 80, called over HTTP with the bodies a tablet sends.
    /// </summary>
    [Collection("QUAVOVEX.Sign")]
    public class SignServiceTests
    {
        const string Url = "http://127.0.0.1/jaitsign/";
        static readonly string Today = DateTime.Now.ToString("yyyy-MM-dd");

        // the program with its form tree from the e-form server (101 수술 동의서, 102 마취 동의서, 103 내시경 검사 동의서),
        // once the service it opens in the background answers (its settings name this start's e-form server)
        internal static MainViewer Start(SignApp app, string patient = "00000001")
        {
            // the service of an earlier start closes in the background; the tablet list of forms is kept in a static
            for (int i = 0; i < 100 && Listening(); i++)
                Thread.Sleep(100);
            MainViewer.androidBottomlist.Clear();
            MainViewer main = app.Start("doctor1|IM||D001|" + patient + "|" + Today + "|O|101", "AutoUpdate");
            for (int i = 0; ; i++)
            {
                try
                {
                    JObject settings = JObject.Parse(Post("initSet", Json(new { id = "doctor1" })));
                    Assert.True(app.EFormUrl == (string)settings["initdata"][0]["name"], "port 80 answered by another program");
                    return main;
                }
                catch (Exception) when (i < 300)
                {
                    Thread.Sleep(100);
                }
            }
        }

        internal static bool Listening()
        {
            try
            {
                using (new TcpClient("127.0.0.1", 80))
                    return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        static string Get(string operation)
        {
            using (var web = new WebClient { Encoding = Encoding.UTF8 })
                return web.DownloadString(Url + operation);
        }

        internal static string Post(string operation, string body, string type = "application/json")
        {
            using (var web = new WebClient { Encoding = Encoding.UTF8 })
            {
                web.Headers[HttpRequestHeader.ContentType] = type;
                return web.UploadString(Url + operation, body);
            }
        }

        internal static string Json(object value) => JsonConvert.SerializeObject(value);

        // {"contents": "<the request as JSON text>"}, as the methods read (string)contents
        static string Send(string operation, object request) => Post(operation, Json(new { contents = Json(request) }));

        // the answer {"result" : "…"} of RturnStrJson
        static string Result(string answer) => answer.Substring("{\"result\" : \"".Length, answer.Length - "{\"result\" : \"\"}".Length);

        internal static string Decrypt(string text)
        {
            Type crypt = typeof(Global).Assembly.GetType("QUAVOVEX.Sign.Class.Crypttxt");
            return (string)crypt.GetMethod("DESDeCrypt").Invoke(Activator.CreateInstance(crypt), new object[] { text });
        }

        static string Page(Color color)
        {
            using (var page = new Bitmap(40, 60))
            using (Graphics g = Graphics.FromImage(page))
            using (var jpeg = new MemoryStream())
            {
                g.Clear(color);
                page.Save(jpeg, ImageFormat.Jpeg);
                return Convert.ToBase64String(jpeg.ToArray());
            }
        }

        // the signed form's data as the viewer on the tablet gives it
        static readonly string FormXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<document description=\"\" id=\"101\" name=\"수술 동의서\" version=\"3\" designer-version=\"2.5\">"
            + string.Concat(Enumerable.Range(0, 10).Select(i => "<control id=\"sign" + i + "\" value=\"서명 " + i + "\" />")) + "</document>";

        static Dictionary<string, string> FormInfo() => new Dictionary<string, string>
        {
            ["tab"] = "tp_out", ["ptno"] = "00000001", ["ptname"] = "홍길동", ["dept"] = "IM", ["date"] = Today, ["HOSPITAL_NO"] = "12345678",
            ["보험구분"] = "건강보험", ["writer"] = "김의사", ["writer_id"] = "doctor1", ["doc_name"] = "수술 동의서",
            ["생년월일"] = "19800101", ["성별"] = "M", ["나이"] = "44",
        };

        static object Signed(Dictionary<string, string> formInfo, params string[] pages) => Signed(FormXml, formInfo, pages);

        static object Signed(string formXml, Dictionary<string, string> formInfo, string[] pages) => new
        {
            formInfo = Json(formInfo),
            imgstr = Json(pages.Select((page, i) => new { i, page }).ToDictionary(p => p.i.ToString(), p => p.page)),
            record_json = Json(new Dictionary<string, string> { ["recording_01.mp4"] = Convert.ToBase64String(Encoding.UTF8.GetBytes("mp4 bytes")) }),
            doc_complete_json = Json(new { doc_complete_json = Convert.ToBase64String(Encoding.UTF8.GetBytes(formXml)) }),
        };

        // the page images (CONT) the EMR has for 홍길동's 수술 동의서
        static string[] SavedPages() => EmrSite.Query("SELECT CONT FROM PNX.SIGN_DETAIL WHERE PT_NO = '00000001' AND FORM_KND = '101' ORDER BY CONT")
            .Rows.Cast<DataRow>().Select(r => (string)r[0]).ToArray();

        [Fact]
        public void TabletLogsInAndGetsItsSettings()
        {
            using (var app = new SignApp(eForm: true))
            {
                Start(app);
                Assert.InRange(DateTime.Parse(Get("GetDatetime").Trim('"')).ToUniversalTime(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));

                JObject user = JObject.Parse(Post("login2", Json(new { id = "doctor1", pw = "doctor1" })));
                Assert.Equal(("doctor1", "김의사", "IM", "테스트병원", "cst1"), ((string)user["idnumber"], (string)user["name"], (string)user["deptcode"], (string)user["hospital"], (string)user["cst"]));
                Assert.Equal("", (string)JObject.Parse(Post("login2", Json(new { id = "doctor1", pw = "nurse1" })))["idnumber"]);

                JObject settings = JObject.Parse(Post("initSet", Json(new { id = "doctor1", doc_save_files_yn = "" })));
                Assert.Equal(new[] { " 전체", "IM 내과", "GS 일반외과" }, settings["deptcode"].Select(c => c["code"] + " " + c["name"]));
                Assert.Contains("TEMP_SHARE_SERVER_IP 127.0.0.1", settings["initdata"].Select(c => c["code"] + " " + c["name"]));
                Assert.StartsWith("환자번호-성명-생년월일", (string)settings["middlelist_o"]["colstr"]);
                Assert.Equal(new[] { "내시경 검사 동의서", "마취 동의서", "수술 동의서" }, settings["androidBottomlist"].Where(c => (string)c["itemType"] == "form").Select(c => (string)c["name"]));

                JObject settings2 = (JObject)JObject.Parse(Send("initSet2", new { user = "doctor1", doc_save_files_yn = "" }))["initSet"];
                Assert.True(JToken.DeepEquals(settings["deptcode"], settings2["deptcode"]) && JToken.DeepEquals(settings["middlelist_i"], settings2["middlelist_i"]));
            }
        }

        [Fact]
        public void TabletListsPatientsDoctorsAndCodes()
        {
            using (var app = new SignApp(eForm: true))
            {
                Start(app);
                JArray List(object filter) => JArray.Parse(Post("selMiddleList4", Json(filter)));
                Assert.Equal(new[] { "00000001 홍길동", "00000002 김영희" }, List(new { tab = "1" }).Select(p => p["환자번호"] + " " + p["성명"]));
                Assert.Equal(new[] { "김영희" }, List(new { tab = "o", ptno = "", name = "영희", startDate = "", endDate = "", deptcode = "GS", wardcode = "", drcode = "", docname = "" }).Select(p => (string)p["성명"]));
                Assert.Equal(new[] { "최민수" }, List(new { tab = "2", wardcode = "51" }).Select(p => (string)p["성명"]));
                Assert.Equal(new[] { "홍길동 수술 동의서" }, List(new { tab = "5", ptno = "00000001" }).Select(p => p["환자명"] + " " + p["서식명"]));

                // the forms' drop-down of doctors, posted form-encoded
                Assert.Equal(new[] { "김의사 D001", "최외과 D002" }, JObject.Parse(Post("GetDoctorList", "dummy=1", "application/x-www-form-urlencoded"))["DropDownItems"].Select(i => i["Item"]["Caption"] + " " + i["Item"]["ItemValue"]));
                // the 달려라병원 code list is 중외's alone
                Assert.Equal("[]", Post("selList_cd", Json(new { ptno = "00000001" })));
            }
        }

        [Fact]
        public void SignedFormFromTheTabletIsSavedToTheEmrAndReadBack()
        {
            using (var app = new SignApp(eForm: true))
            {
                Start(app);
                string first = Page(Color.White), second = Page(Color.Gray);
                string answer = Result(Send("DocSend2", Signed(FormInfo(), first, second)));
                Assert.StartsWith("성공 " + DateTime.Now.ToString("yyyy-MM-dd"), answer);

                // two page rows, the pages on the EMR share, the component file and the recording beside them
                string[] pages = SavedPages();
                Assert.Equal(2, pages.Length);
                Assert.StartsWith(Path.Combine(app.Dir, "EMR") + "/quavovex_chart\\" + DateTime.Now.ToString("yyyy"), pages[0]);
                Assert.EndsWith("\\00000001\\IM\\101\\12345678_00000001_홍길동_외래_IM_" + Today.Replace("-", "") + "_101_doctor1_" + answer.Substring(3).Replace("-", "").Replace("_", "") + "_00.jpg", pages[0]);
                Assert.All(pages, page => Assert.True(File.Exists(page)));
                string component = Decrypt(File.ReadAllText(pages[0].Replace("_00.jpg", "_00.jaitcomp")));
                Assert.Contains("서식명:\"수술 동의서\"", component);
                Assert.EndsWith("/rowdata" + FormXml, component);
                Assert.Equal("mp4 bytes", File.ReadAllText(pages[0].Replace("_00.jpg", "_00_01.mp4")));

                // the tablet's preview of the saved pages and its reopening of the form
                var saved = new { formInfo = Json(new { map = new Dictionary<string, string> { ["경로"] = pages[0], ["서식지순번"] = "7" } }) };
                JObject preview = JObject.Parse(Send("DocPreView", saved));
                Assert.Equal("성공", (string)preview["resultString"]);
                Assert.Equal(pages.Select(p => Convert.ToBase64String(File.ReadAllBytes(p))), ((JObject)preview["imgstr"]).Properties().Select(p => (string)p.Value));
                JObject reopen = JObject.Parse(Send("DocComple_Update", saved));
                Assert.Equal(("성공", "7"), ((string)reopen["resultString"], (string)reopen["서식지순번"]));
                Assert.Equal(component, Decrypt((string)reopen["docstr"]));

                // a patient whose name holds an apostrophe is saved as well
                Dictionary<string, string> named = FormInfo();
                named["ptname"] = "O'Neil";
                Assert.StartsWith("성공 ", Result(Send("DocSend2", Signed(named, first))));
                Assert.Equal(3, SavedPages().Length);
            }
        }

        [Fact]
        public void SavedFormIsSentAgainFromTheTabletThenDeleted()
        {
            using (var app = new SignApp(eForm: true))
            {
                Start(app);
                Assert.StartsWith("성공 ", Result(Send("DocSend2", Signed(FormInfo(), Page(Color.White)))));
                JObject signed = (JObject)JArray.Parse(Post("selMiddleList4", Json(new { tab = "5", ptno = "00000001", name = "", startDate = Today, endDate = Today, deptcode = "", wardcode = "", drcode = "", docname = "" })))
                    .Single(r => (string)r["서식명"] == "수술 동의서" && ((string)r["경로"]).Contains("_101_"));
                string page = (string)signed["경로"];
                Assert.Equal(SavedPages()[0], page);

                // the form edited on the tablet: the page kept under its old name, the new one in its place, the component file written again
                Dictionary<string, string> edited = FormInfo();
                edited["경로"] = page;
                string answer = Result(Send("DocSendimg", Signed(edited, Page(Color.Black))));
                Assert.StartsWith("성공 ", answer);
                Assert.True(File.Exists(page + answer.Substring(3)));
                using (var image = new Bitmap(page.Replace('\\', '/')))
                    Assert.True(image.GetPixel(20, 30).GetBrightness() < 0.1f);
                Assert.Contains("경로:\"" + page + "\"", Decrypt(File.ReadAllText(page.Replace(".jpg", ".jaitcomp"))));

                // deleted from the tablet by an administrator of DeletePermmsion.xml, within the dates given (a second later:
                // the pages renamed by both carry the time to the second)
                Thread.Sleep(1000);
                string permissions = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeletePermmsion.xml");
                string docInfo = Json(signed.Properties().ToDictionary(p => p.Name, p => (string)p.Value));
                try
                {
                    File.WriteAllText(permissions, "<Permissions><Permission><adminId>admin1</adminId><startDate>2000-01-01</startDate><endDate>2999-12-31</endDate></Permission></Permissions>");
                    Assert.Equal("삭제 권한이 없습니다.", Result(Send("DeleteDoc", new { userId = "doctor1", docInfo })));
                    Assert.Equal("삭제가 완료 되었습니다.", Result(Send("DeleteDoc", new { userId = "admin1", docInfo })));
                }
                finally
                {
                    File.Delete(permissions);
                    string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");   // its deletion log
                    if (Directory.Exists(log))
                        Directory.Delete(log, true);
                }
                Assert.Empty(SavedPages());
                Assert.False(File.Exists(page));
            }
        }

        // a questionnaire as the tablet's viewer gives it: option nn of question QQ a radio control colQQnn, selected="True"
        // on the answers given, each control followed by its long style (the viewer's geometry and font)
        static string Questionnaire(string name, int firstQuestion, int lastQuestion, int options, params (int, int)[] answers)
        {
            string style = " style=\"" + string.Concat(Enumerable.Repeat("position:absolute;left:0px;top:0px;width:20px;height:20px;font-family:굴림;", 15)) + "\"";
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<document description=\"\" id=\"104\" name=\"" + name + "\" version=\"1\" designer-version=\"2.5\">"
                + "<control id=\"title\" type=\"label\"" + style + " />"
                + string.Concat(from q in Enumerable.Range(firstQuestion, lastQuestion - firstQuestion + 1)
                                from o in Enumerable.Range(0, options)
                                select "<control id=\"col" + q.ToString("00") + o.ToString("00") + "\" type=\"radio\" selected=\"" + answers.Contains((q, o)) + "\"" + style + " />")
                + "</document>";
        }

        [Fact]
        public void QuestionnaireAnswersSignedOnTheTabletAreWrittenToTheVasOdiTableForCst43()
        {
            using (var app = new SignApp(eForm: true))
            {
                Start(app);
                // a site of user code cst43 on the 아미스 EMR (the Dao takes the vendor's SQL as the start does) and its questionnaires
                Global.configData.dic_configData["SERVER_SET|USER"] = "cst43";
                Global.configData.dic_configData["TEST_EMR_SERVER"] = "아미스";
                Global.Dao.init();
                MainViewer.dic_서식["104"] = "ODI 설문지";
                MainViewer.dic_서식["105"] = "H_초진설문지";
                Global.emr_db_com.ExcuteQuery("ATTACH ':memory:' AS AMIS", out _);
                Global.emr_db_com.ExcuteQuery("CREATE TABLE AMIS.TB_SIGN_FORM (PT_NO, FILE_NM, PAGE_NO, FORM_CD, FORM_NM, IO_GB, CLINIC_YMD, DEPT_CD, WRITE_ID, WRITE_YMD, WRITE_TIME, DEL_YN)", out _);
                Dictionary<string, string> odi = FormInfo(), firstVisit = FormInfo();
                odi["doc_name"] = "ODI 설문지";
                firstVisit["doc_name"] = "H_초진설문지";
                string odiXml = Questionnaire("ODI 설문지", 3, 15, 6, (3, 2), (9, 0), (15, 5));

                // without the answers' table the form is saved and the answers reported lost
                Assert.Equal("성공 에러발생", Result(Send("DocSend2", Signed(odiXml, odi, new[] { Page(Color.White) }))));
                string columns = string.Join(", ", Enumerable.Range(1, 15).Select(i => "COL" + i.ToString("00")));
                Global.emr_db_com.ExcuteQuery("CREATE TABLE AMIS.TB_VAS_ODI (PT_NO, WRTUSRID, WRTDT, " + columns + ")", out _);

                // ODI: questions 3 to 15, options 0 to 5; 초진 설문지: the VAS of questions 1 and 2, options 0 to 10 (a second
                // later: the pages of both ODI saves carry the time to the second)
                Thread.Sleep(1000);
                Assert.Equal("성공 성공", Result(Send("DocSend2", Signed(odiXml, odi, new[] { Page(Color.White) }))));
                Assert.Equal("성공 성공", Result(Send("DocSend2", Signed(Questionnaire("H_초진설문지", 1, 2, 11, (1, 7), (2, 10)), firstVisit, new[] { Page(Color.White) }))));
                Assert.Equal(new[] { "00000001,doctor1," + Today + ",,,2,,,,,,0,,,,,,5", "00000001,doctor1," + Today + ",7,10,,,,,,,,,,,,," },
                    EmrSite.Query("SELECT PT_NO, WRTUSRID, SUBSTR(WRTDT, 1, 10), " + columns + " FROM AMIS.TB_VAS_ODI ORDER BY COL01").Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray)));
            }
        }

        [Fact]
        public void TempShareFromTheTabletIsListedReopenedAndMoved()
        {
            using (var app = new SignApp(eForm: true))
            {
                Start(app);
                Dictionary<string, string> shared = FormInfo();
                shared["저장형태"] = "임시공유";
                shared["최초임시저장"] = Today + " 09:30:00";
                Assert.Equal("성공 성공", Result(Send("Doc_temshare_save", Signed(shared, Page(Color.White)))));

                // the list of this PC, the temp share server (TEMP_SHARE_SERVER_IP = IP_PRIVATE)
                JObject listed = (JObject)Assert.Single(JArray.Parse(Post("selMiddleList4", Json(new { tab = "6", ptno = "00000001" }))));
                string file = (string)listed["파일위치"];
                Assert.Equal(("홍길동", "수술 동의서", "외래"), ((string)listed["성명"], (string)listed["서식명"], (string)listed["작성타입"]));
                Assert.StartsWith(Path.Combine(app.Dir, "doc_temshare_save", DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("yyyyMM"), DateTime.Now.ToString("yyyyMMdd"), Today + "-09-30-00_00000001_홍길동_"), file);

                JObject reopened = JObject.Parse(Send("Doctemshare_Update", new { formInfo = Json(new { map = new { 파일위치 = file } }) }));
                Assert.Equal("성공", (string)reopened["resultString"]);
                Assert.EndsWith("/rowdata" + FormXml, Decrypt((string)reopened["docstr"]));

                // signed at last elsewhere: the share moved to doc_temshare_save_complete
                Assert.Equal("성공", Result(Send("Doc_temshare_save_move", new { formInfo = Json(new { temppath = file }) })));
                Assert.False(File.Exists(file));
                Assert.Single(Directory.GetFiles(Path.GetDirectoryName(file.Replace("doc_temshare_save", "doc_temshare_save_complete"))));
                Assert.Empty(JArray.Parse(Post("selMiddleList4", Json(new { tab = "6", ptno = "00000001" }))));

                // a share that was never temp-saved before is named by the time of the share
                shared.Remove("최초임시저장");
                Assert.Equal("성공 성공", Result(Send("Doc_temshare_save", Signed(shared, Page(Color.White)))));
                Assert.Equal("홍길동", (string)Assert.Single(JArray.Parse(Post("selMiddleList4", Json(new { tab = "6", ptno = "00000001" }))))["성명"]);
            }
        }

        [Fact]
        public void PenDrawingsAreKeptPerUserAndDocument()
        {
            using (var app = new SignApp())
            {
                Start(app);
                string drawing = "<drawings><document id=\"D7\"><line x1=\"1\" y1=\"2\" x2=\"3\" y2=\"4\" /></document></drawings>";
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Drawing");
                try
                {
                    Assert.Equal("성공", Result(Post("SavePenDrawing", Json(new { userId = "nurse1", drawingXml = drawing }))));
                    XElement loaded = XElement.Parse(Post("LoadPenDrawing", Json(new { userId = "nurse1", doc_id = "D7" })));
                    Assert.Equal(("0", drawing), ((string)loaded.Element("message").Element("code"), loaded.Element("data").Elements().Single().ToString(SaveOptions.DisableFormatting)));
                    Assert.Equal("1", (string)XElement.Parse(Post("LoadPenDrawing", Json(new { userId = "doctor1", doc_id = "D7" }))).Element("message").Element("code"));

                    // a document id that leaves the user's folder is refused
                    Assert.Equal("실패: 잘못된 저장 경로입니다.", Result(Post("SavePenDrawing", Json(new { userId = "nurse1", drawingXml = drawing.Replace("D7", "../../D7") }))));
                    Assert.Equal("2", (string)XElement.Parse(Post("LoadPenDrawing", Json(new { userId = "..", doc_id = "../x" }))).Element("message").Element("code"));
                }
                finally
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void StandalonePatientsAreAddedEditedAndRemoved()
        {
            using (var app = new SignApp(eForm: true))
            {
                // the patients' folder as a Windows path, as the site config names it and the code joins it
                string root = app.Dir.Replace('/', '\\') + "\\standalone\\";
                app.WriteSiteConfig(new Dictionary<string, string> { ["STANDALONE_PATH"] = root });
                Start(app);
                string date = DateTime.Now.ToString("yyyyMMdd"), day = DateTime.Now.ToString("yyyy\\\\MM\\\\dd\\\\");
                var patient = new Dictionary<string, string>
                {
                    ["ptno"] = "S0001", ["ptname"] = "오지환", ["jumin1"] = "19850312", ["jumin2"] = "1234567", ["dept"] = "IM", ["date"] = date, ["doctor"] = "김의사",
                    ["diagnosis"] = "감기", ["operation"] = "", ["ward"] = "", ["room"] = "", ["phone"] = "010-0000-1111", ["address"] = "서울", ["tab"] = "1",
                };
                string Record(string name) => root + "quavovex_chart_pt\\" + day + "1_S0001_" + name + "_19850312_IM_" + date + "_김의사.txt";
                string Archived() => string.Concat(Directory.GetFiles((root + "quavovex_chart_pt\\9998\\" + day).Replace('\\', '/')).Select(File.ReadAllText));

                Assert.Equal("성공", Result(Send("SAPtAdd", new { pt = Json(patient) })));
                Assert.Contains("ptname:오지환\r\n", File.ReadAllText(Record("오지환")));
                Assert.EndsWith("\r\nsex:M\r\naddress:서울", File.ReadAllText(Record("오지환")));   // from the resident number

                // the list of a range across a month's end holds the records of its last days (into
                // a table of the columns a record fills; no EMR's outpatient list has 경로)
                var december = new Dictionary<string, string>(patient) { ["ptno"] = "S0002", ["date"] = "20251230" };
                Assert.Equal("성공", Result(Send("SAPtAdd", new { pt = Json(december) })));
                var list = new DataTable();
                foreach (string column in "Sel 경로 환자번호 성명 생년월일 PT_BIRTHDAY 성별 나이 의사 DR_NAME 진료과 DEPT 진료일 진단명 수술명 WARD ROOM PT_PHONE PT_ADDRESS JUMIN_NO".Split(' '))
                    list.Columns.Add(column);
                new QUAVOVEX.Sign.Sql.Sql_st().SAPtselect(list, "1", false, "2025-12-25", "2026-01-05", "", "", "", "", "");
                Assert.Equal(new[] { "S0002" }, list.Rows.Cast<DataRow>().Select(r => (string)r["환자번호"]));

                // the record's file as the list gives it (경로): the old one archived under 9998, the new one saved
                var edited = new Dictionary<string, string>(patient) { ["ptname"] = "오지훈", ["경로"] = Record("오지환") };
                var before = new Dictionary<string, string>(patient) { ["경로"] = Record("오지환") };
                Assert.Equal("성공", Result(Send("SAPtEdit", new { pt = Json(edited), ex_pt = Json(before) })));
                Assert.False(File.Exists(Record("오지환")));
                Assert.Contains("ptname:오지환\r\n", Archived());
                Assert.Contains("ptname:오지훈\r\n", File.ReadAllText(Record("오지훈")));

                edited["경로"] = Record("오지훈");
                Assert.Equal("성공", Result(Send("SAPtRemove", new { pt = Json(edited) })));
                Assert.False(File.Exists(Record("오지훈")));
                Assert.Contains("ptname:오지훈\r\n", Archived());
            }
        }

        [Fact]
        public void LaunchRequestForwardedBy001OpensThePatientsForm()
        {
            using (var app = new SignApp(eForm: true))
            {
                MainViewer main = Start(app);
                main.Show();   // as Application.Run shows it; its requests run on the window's thread, pumped below
                // a message box of the window's (a request it refuses): closed, and the test fails
                using (var dialogs = new SignWindowTests.Dialogs())
                {
                    var viewer = SignWindowTests.Get<AxViewerCtrl>(main, "axViewerCtrl1");
                    var outpatients = SignWindowTests.Get<DataGridView>(main, "dgv_out");
                    var config = Global.configData.dic_configData;
                    void Forward(string launch)
                    {
                        // 001's ExeDataSend: GET …/ExeDataSend/<its launch data, escaped>
                        Assert.Equal("\"\"", Get("ExeDataSend/" + Uri.EscapeDataString(launch)));
                        string patient = launch.Split('|')[4];
                        for (int i = 0; i < 100 && config["pat_id"] != patient; i++, Thread.Sleep(50))
                            Application.DoEvents();
                    }

                    // a patient the EMR does not know: nothing selected, no form
                    Forward("nurse1|GS||D002|99999999|" + DateTime.Now.ToString("yyyyMMdd") + "|O|102");
                    Assert.Equal(("nurse1", 0, ""), (config["login_user_id"], outpatients.Rows.Count, viewer.GetFormName()));
                    Assert.Empty(dialogs.Messages);

                    Forward("nurse1|GS||D002|00000002|" + DateTime.Now.ToString("yyyyMMdd") + "|O|102");
                    DataGridViewRow row = Assert.Single(outpatients.Rows.Cast<DataGridViewRow>());
                    Assert.Equal(("00000002", (object)true), (row.Cells["환자번호"].Value, row.Cells[0].Value));
                    Assert.EndsWith("_00000002_김영희_102", viewer.GetFormName());   // the form 102 (마취 동의서) for the patient
                    Assert.Empty(dialogs.Messages);
                }
            }
        }

        [Fact]
        public void WrongRequestsGetTheCodesOwnAnswers()
        {
            using (var app = new SignApp(eForm: true))
            {
                Start(app);
                // no data, or data that is no object: the code's own answer
                Assert.Equal("Error - 동의서 작성 실패 - 데이터null", Result(Send("DocSend2", new { })));
                Assert.Equal("Error - 동의서 작성 실패 - 데이터null", Result(Post("DocSend2", Json(new { contents = "null" }))));
                Assert.Equal("Error - 초기데이터 실패 - 데이터null", Result(Post("initSet2", Json(new { contents = "null" }))));
                // an empty body: the operation's server error, the service still up
                Assert.StartsWith("서버 오류: ", Result(Post("DocSend2", "")));
                // an error the operation does not catch: 400 and its message
                var error = Assert.Throws<WebException>(() => Send("DeleteDoc", new { }));
                Assert.Equal(HttpStatusCode.BadRequest, ((HttpWebResponse)error.Response).StatusCode);
                Assert.Contains("docInfo", new StreamReader(error.Response.GetResponseStream()).ReadToEnd());

                // a patient the EMR does not know: no row, no resident number
                Assert.Equal("[]", Post("selMiddleList4", Json(new { tab = "1", ptno = "99999999" })));
                Assert.Equal("\"\"", Send("EmediJumin2", new { fosData = Json(new { Ptno = "99999999", Jumin_no = "990101-1000000" }) }));
                // 엠에스's full resident number: 13 digits get their dash, none is 실패
                Assert.Equal("\"800101-1000001\"", Post("DecryptJuminAll", Json(new { jumin_no_all = "8001011000001" })));
                Assert.Equal("\"실패\"", Post("DecryptJuminAll", Json(new { jumin_no_all = "" })));
            }
        }

        [Fact]
        public void WithoutTheEmrTheServiceAnswersFromItsDemoData()
        {
            using (var app = new SignApp(emr: false))
            {
                Start(app);
                Assert.Equal("테스트의사 TESTDOC", (string)JObject.Parse(Post("GetDoctorList", "dummy=1", "application/x-www-form-urlencoded"))["DropDownItems"].Select(i => i["Item"]["Caption"] + " " + i["Item"]["ItemValue"]).Single());
                JObject user = JObject.Parse(Post("login2", Json(new { id = "nobody", pw = "" })));
                Assert.Equal(("doctor1", "test"), ((string)user["idnumber"], (string)user["name"]));   // the launch's user
                JArray demo = JArray.Parse(Post("selMiddleList4", Json(new { tab = "1" })));
                Assert.NotEmpty(demo);
                string name = (string)demo[0]["성명"];
                Assert.All(JArray.Parse(Post("selMiddleList4", Json(new { tab = "1", name }))), p => Assert.Contains(name, (string)p["성명"]));
            }
        }
    }
}
