using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using DORLERIO.eForm.Viewer;
using QUAVOVEX.Sign;
using QUAVOVEX.Sign.Class;
using Xunit;
using static EnterpriseApplications.Tests.FormTreeTests;
using static EnterpriseApplications.Tests.SignWindowTests;

namespace EnterpriseApplications.Tests
{
    /// <summary>
    /// 006's sign and save from the PC (작성완료 → btnSave_Click → saveImage) for the 지누스 EMR stand-in:
    /// chart rows, the viewer's page images under TEST_EMR_SERVER_PATH, the component file; its rules
    /// and the branches its user code (SERVER_SET|USER) takes.
    /// </summary>
    [Collection("QUAVOVEX.Sign")]
    public class SignSaveTests
    {
        static readonly DateTime Now = DateTime.Now;
        static string Ymd(int days) => Now.AddDays(days).ToString("yyyyMMdd");

        // shown: the launch request's patient selected and its form, if the tree has it, open
        static MainViewer Start(SignApp app, string form = "101")
        {
            MainViewer main = app.Start("doctor1|IM||D001|00000001|" + Ymd(0) + "|O|" + form, "AutoUpdate");
            main.Show();
            return main;
        }

        // a patient of a list tab (0 out, 1 in, 2 surgery) selected as a click selects it and a form opened for them
        static AxViewerCtrl Open(MainViewer main, int tab, string patient, string form = "수술 동의서")
        {
            Get<TabControl>(main, "tc_patlist").SelectedIndex = tab;
            if (tab == 1)
            {
                Get<CheckBox>(main, "chk_I_list").Checked = true;   // those in the ward today
                Click(main, "btn_in_search");
            }
            if (tab == 2)
                Click(main, "btn_emegency_search");
            var grid = Get<DataGridView>(main, new[] { "dgv_out", "dgv_in", "dgv_emergency" }[tab]);
            int row = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["환자번호"].Value == patient).Index;
            grid.CurrentCell = grid.Rows[row].Cells["성명"];
            Call(main, "dgv_CellClick", grid, new DataGridViewCellEventArgs(grid.CurrentCell.ColumnIndex, row));
            NodeClick(main, Form(main, form));
            return Get<AxViewerCtrl>(main, "axViewerCtrl1");
        }

        // the viewer's form opened again from its fos, changed as a form of the site would be
        static void Reopen(MainViewer main, Action<XDocument> change)
        {
            XDocument fos = XDocument.Parse(Fos(main).ToString());
            change(fos);
            Get<AxViewerCtrl>(main, "axViewerCtrl1").OpenFos(fos.ToString());
        }

        // the pages (CONT) of 수술 동의서 the EMR holds, with their visit type and span
        static string[] Pages() => EmrSite.Query("SELECT CONT, CLINIC_TYPE, FR_YMD, TO_YMD, WRK_ID FROM PNX.SIGN_DETAIL WHERE FORM_KND = '101' ORDER BY CONT")
            .Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray)).ToArray();

        static string[] EmrFiles(SignApp app) =>
            Directory.Exists(Path.Combine(app.Dir, "EMR")) ? Directory.GetFiles(Path.Combine(app.Dir, "EMR"), "*", SearchOption.AllDirectories) : new string[0];

        [Fact]
        public void SignedFormIsSavedToTheEmrWithItsPagesAndComponentFileForOutInAndSurgeryPatients()
        {
            using (var app = new SignApp(eForm: true))
            using (var dialogs = new Dialogs())
            {
                MainViewer main = Start(app);
                foreach (var (tab, patient, name, folder, type) in new[] { (0, "00000001", "홍길동_외래_IM_" + Ymd(0), "00000001\\IM", "외래"),
                    (1, "00000004", "최민수_입원_GS_" + Ymd(-3), "00000004\\GS", "입원"), (2, "00000004", "최민수_수술_GS_" + Ymd(0), "00000004\\GS", "수술") })
                {
                    AxViewerCtrl viewer = Open(main, tab, patient);
                    string signed = viewer.GetTempSaveForm();
                    string[] before = Pages();
                    Click(main, "btn_complete");
                    Assert.Empty(dialogs.Messages);
                    Assert.Equal(0, viewer.GetTotalForms());   // the window cleared for the next patient

                    // its page row, the page in the vendor's folders, the component file beside it
                    string[] page = Assert.Single(Pages().Except(before)).Split(' ');
                    Assert.StartsWith(Path.Combine(app.Dir, "EMR") + "/quavovex_chart\\" + Now.ToString("yyyy\\\\yyyyMMdd") + "\\" + folder + "\\101\\12345678_" + patient + "_" + name + "_101_doctor1_", page[0]);
                    Assert.EndsWith("_00.jpg", page[0]);
                    Assert.True(File.Exists(page[0]));
                    string component = SignServiceTests.Decrypt(File.ReadAllText(page[0].Replace("_00.jpg", "_00.jaitcomp")));
                    Assert.StartsWith("저장여부:\"완료\"", component);
                    Assert.Contains(",환자번호:\"" + patient + "\",서식명:\"수술 동의서\",작성타입:\"" + type + "\"", component);
                    Assert.EndsWith("/rowdata" + signed, component);
                }
                // the visit of each: the outpatient's day, the stay of the inpatient, operated on during it
                Assert.Equal(new[] { "외래 " + Ymd(0) + " " + Ymd(0), "입원 " + Ymd(-3) + " " + Ymd(7), "입원 " + Ymd(-3) + " " + Ymd(7) },
                    Pages().Select(p => string.Join(" ", p.Split(' ').Skip(1).Take(3))).OrderBy(p => p));
                Assert.Empty(Directory.GetFiles(Path.Combine(app.Dir, "temp")));
            }
        }

        [Fact]
        public void LaunchRequestOpensItsPatientAndFormOnceTheWindowShowsAndTheFormSaves()
        {
            using (var app = new SignApp(eForm: true))
            using (var dialogs = new Dialogs())
            {
                foreach (var (request, name, visit) in new[] { ("doctor1|IM||D001|00000001|" + Ymd(0) + "|O|101", "_00000001_홍길동_외래_IM_", "외래 " + Ymd(0) + " " + Ymd(0)),
                    ("nurse1|GS|51|D002|00000004|" + Ymd(-3) + "|I|101", "_00000004_최민수_입원_GS_", "입원 " + Ymd(-3) + " " + Ymd(7)) })
                {
                    MainViewer main = app.Start(request, "AutoUpdate");
                    AxViewerCtrl viewer = Get<AxViewerCtrl>(main, "axViewerCtrl1");
                    Assert.Equal(0, viewer.GetTotalForms());
                    main.Show();
                    Assert.Equal(1, viewer.GetTotalForms());

                    Click(main, "btn_complete");
                    string[] page = Assert.Single(Pages(), p => p.Contains(name)).Split(' ');
                    Assert.Equal(visit, string.Join(" ", page.Skip(1).Take(3)));
                    Assert.True(File.Exists(page[0]));
                }
                Assert.Empty(dialogs.Messages);
            }
        }

        [Fact]
        public void OcrReturnLaunchListsTheDocumentsSignedWithItsFormDayAndSequence()
        {
            using (var app = new SignApp(eForm: true))
            using (var dialogs = new Dialogs())
            {
                // 101 signed twice for 홍길동 (the EMR's sequence of the form stays 1)
                for (int i = 0; i < 2; i++, Thread.Sleep(1000))   // a page's name holds its second
                    Click(Start(app), "btn_complete");
                string[] Listed(string sequence)
                {
                    MainViewer main = app.Start("doctor1|IM||D001|00000001|101|12345678|" + Ymd(0) + "|" + sequence, "OcrReturnUpdate");
                    main.Show();
                    Form report = Application.OpenForms["작성현황"];
                    string[] rows = ((DataTable)Get<DataGridView>(main, "dgv_complete_doc").DataSource).Rows.Cast<DataRow>()
                        .Select(r => r["환자번호"] + " " + r["서식명"] + " " + r["경로"].ToString().EndsWith("_00.jpg")).ToArray();
                    report.Dispose();
                    return rows;
                }
                Assert.Equal(new[] { "00000001 수술 동의서 True", "00000001 수술 동의서 True" }, Listed("1"));
                Assert.Empty(Listed("2"));
                Assert.Empty(dialogs.Messages);
            }
        }

        [Fact]
        public void SaveNeedsAFormItsRequiredInputAndAPatient()
        {
            using (var app = new SignApp(eForm: true))
            using (var dialogs = new Dialogs())
            {
                MainViewer main = Start(app, "F101");
                Click(main, "btn_complete");
                Assert.Equal(new[] { "저장할 서식이 없습니다." }, dialogs.Messages);

                // a required field left empty: CheckRequiredInput (the viewer shows its own message) stops the save
                AxViewerCtrl viewer = Open(main, 0, "00000001");
                Reopen(main, fos => fos.Root.Element("global").Element("parameters").Add(new XElement("param", new XAttribute("key", "sign_patient"), new XAttribute("required", "true"))));
                Click(main, "btn_complete");
                Assert.Single(dialogs.Messages);
                Assert.Equal(1, viewer.GetTotalForms());

                // the list searched again: no patient selected
                Open(main, 0, "00000001");
                Click(main, "btn_out_search");
                Click(main, "btn_complete");
                Assert.Equal("환자를 선택해주십시오.", dialogs.Messages.Last());
                Assert.Equal(1, viewer.GetTotalForms());
                Assert.Empty(Pages());
                Assert.Empty(EmrFiles(app));
            }
        }

        [Fact]
        public void FailedSaveKeepsTheSignedFormItsChainAndThePatient()
        {
            using (var app = new SignApp(eForm: true))
            using (var dialogs = new Dialogs())
            {
                Directory.CreateDirectory(Path.Combine(app.Dir, "autoset"));
                File.WriteAllText(Path.Combine(app.Dir, "autoset", "autoset.txt"), "수술세트:수술 동의서-->마취 동의서");
                MainViewer main = Start(app);

                // the EMR gives no page rows for a form the viewer reports without pages
                AxViewerCtrl viewer = Open(main, 0, "00000001");
                Reopen(main, fos => fos.Descendants("form").Single().SetAttributeValue("page-count", "0"));
                Click(main, "btn_complete");
                Assert.Equal(new[] { "저장처리 중에 오류발생 - 매개값없거나 연결불안정" }, dialogs.Messages);
                Assert.Equal((1, "00000001"), (viewer.GetTotalForms(), Get<DataGridView>(main, "dgv_out").CurrentCell.OwningRow.Cells["환자번호"].Value));

                // the EMR refuses the rows of the chain's first form: the chain stays on it, the patient selected
                Get<ListBox>(main, "autosetlist").SelectedIndex = 0;
                Global.emr_db_com.ExcuteQuery("ALTER TABLE PNX.SIGN_DETAIL RENAME TO SIGN_DETAIL_OFF", out _);
                Click(main, "btn_complete");
                Assert.StartsWith("실패 - ", dialogs.Messages.Last());
                Assert.Equal((2, 0), (viewer.GetTotalForms(), viewer.GetOpenSequence()));
                Assert.Equal(0, Get<ListBox>(main, "autosetlist").SelectedIndex);
                Assert.Empty(EmrFiles(app));

                // the EMR back: the same form saves and the chain goes on
                Global.emr_db_com.ExcuteQuery("ALTER TABLE PNX.SIGN_DETAIL_OFF RENAME TO SIGN_DETAIL", out _);
                int shown = dialogs.Messages.Count;
                Click(main, "btn_complete");
                Assert.Equal(shown, dialogs.Messages.Count);
                Assert.Equal((2, 1), (viewer.GetTotalForms(), viewer.GetOpenSequence()));
                Assert.Single(Pages());
            }
        }

        [Fact]
        public void UserCodesTakeTheDuplicateGuardAndTheMergedFormPageCheck()
        {
            using (var app = new SignApp(eForm: true))
            using (var dialogs = new Dialogs())
            {
                // 101 수술 동의서 a merged form of 102 마취 동의서 and 103 내시경 검사 동의서
                File.WriteAllText(Path.Combine(app.Dir, "signcodes.xml"), "<SignCodes><SignCode code=\"101\"><Sign>102</Sign><Sign>103</Sign></SignCode></SignCodes>");
                MainViewer main = Start(app);
                var config = Global.configData.dic_configData;

                // cst20: the first save of the day goes through; a form whose first page is already
                // where the guard looks (엠에스's layout: <code>_<patient>_<day>_1_sidx.jpg) is refused
                config["SERVER_SET|USER"] = "cst20";
                AxViewerCtrl viewer = Open(main, 0, "00000001");
                Click(main, "btn_complete");
                Assert.Equal((0, 1), (viewer.GetTotalForms(), Pages().Length));
                config["TEST_EMR_SERVER"] = "엠에스";
                string saved = Path.Combine(app.Dir, "EMR", Now.ToString("yyyyMM"), Ymd(0), "101_00000001_" + Ymd(0) + "_1_sidx.jpg");
                Directory.CreateDirectory(Path.GetDirectoryName(saved));
                File.WriteAllText(saved, "");
                Open(main, 0, "00000001");
                Click(main, "btn_complete");
                Assert.Equal(new[] { " 환자번호:00000001)\r\n(이미 저장된 환자번호/서식지/등록일자가 존재합니다.\r\n기존 데이터를 삭제하고 새로 작성해야합니다\r\n" }, dialogs.Messages);
                Assert.Equal(1, viewer.GetTotalForms());
                config["TEST_EMR_SERVER"] = "지누스";

                // cst30: a merged form is saved only when its pages are those of its parts (the page
                // counts of the forms the viewer keeps in doc_save)
                config["SERVER_SET|USER"] = "cst30";
                void PageCount(string form, int count)
                {
                    var item = MainViewer.treeData.Single(f => f.ItemType == "form" && f.ItemName == form);
                    File.WriteAllText(Path.Combine(app.Dir, "doc_save", item.ItemId + "_" + item.ItemCode),
                        "<document><form><pagemanager><order>" + string.Concat(Enumerable.Repeat("<page/>", count)) + "</order></pagemanager></form></document>");
                }
                Directory.CreateDirectory(Path.Combine(app.Dir, "doc_save"));
                PageCount("수술 동의서", 2);
                PageCount("마취 동의서", 1);
                PageCount("내시경 검사 동의서", 2);
                Open(main, 0, "00000001");
                Click(main, "btn_complete");
                Assert.Equal("선택한 서식의 페이지 수가 맞지 않습니다.", dialogs.Messages.Last());
                Assert.Equal((1, 1), (viewer.GetTotalForms(), Pages().Length));
            }
        }
    }
}
