using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DORLERIO.eForm.Viewer;
using QUAVOVEX.Sign;
using QUAVOVEX.Sign.Class;
using Xunit;
using static EnterpriseApplications.Tests.FormTreeTests;
using static EnterpriseApplications.Tests.SignWindowTests;

namespace EnterpriseApplications.Tests
{
    /// <summary>
    /// 006's temp save (doc_temp_save), temp share to the server PC (this machine's REST service) and
    /// SFTP upload of page images, through the main window's own handlers.
    /// </summary>
    [Collection("QUAVOVEX.Sign")]
    public class TempSaveTests
    {
        static readonly string Today = DateTime.Now.ToString("yyyy-MM-dd");

        // 홍길동 (00000001) selected on the outpatient tab and 수술 동의서 opened for him
        static AxViewerCtrl OpenForm(MainViewer main)
        {
            var grid = Get<DataGridView>(main, "dgv_out");
            int row = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["환자번호"].Value == "00000001").Index;
            grid.CurrentCell = grid.Rows[row].Cells["성명"];
            Call(main, "dgv_CellClick", grid, new DataGridViewCellEventArgs(grid.CurrentCell.ColumnIndex, row));
            NodeClick(main, Form(main, "수술 동의서"));
            return Get<AxViewerCtrl>(main, "axViewerCtrl1");
        }

        // a tab of the patient lists shown (the temp-share list searched by its button), its first row selected as a click selects it
        static DataGridView Tab(MainViewer main, string tab, string grid)
        {
            Get<TabControl>(main, "tc_patlist").SelectedTab = Get<TabPage>(main, tab);
            if (tab == "tb_temshare_doc")
                Click(main, "btn_doc_temshare_search");
            var dgv = Get<DataGridView>(main, grid);
            if (dgv.Rows.Count > 0)
            {
                dgv.CurrentCell = dgv.Rows[0].Cells["성명"];
                Call(main, "dgv_CellClick", dgv, new DataGridViewCellEventArgs(dgv.CurrentCell.ColumnIndex, 0));
            }
            return dgv;
        }

        // the rowdata of a temp save or share file: the key:"value" pairs before its form
        static Dictionary<string, string> Fields(string file)
        {
            var fields = new Dictionary<string, string>();
            foreach (Match field in Regex.Matches(SignServiceTests.Decrypt(File.ReadAllText(file)).Split(new[] { "/rowdata" }, StringSplitOptions.None)[0], "([^,:\"]+):\"([^\"]*)\""))
                fields[field.Groups[1].Value] = field.Groups[2].Value;
            return fields;
        }

        [Fact]
        public void TempSaveIsListedReopenedItsInsuranceTypeEditedAndDeleted()
        {
            using (var app = new SignApp(eForm: true))
            {
                MainViewer main = app.Start("doctor1|IM||D001|00000001|" + Today + "|O|101", "AutoUpdate");
                main.Show();
                AxViewerCtrl viewer = OpenForm(main);
                string signed = viewer.GetTempSaveForm();
                using (var dialogs = new Dialogs())
                {
                    Click(main, "btn_temp_save");
                    Assert.Equal(new[] { "임시저장되었습니다. \r\n\r\n홍길동" }, dialogs.Messages);
                }
                Assert.Equal(0, viewer.GetTotalForms());
                string file = Assert.Single(Directory.GetFiles(Path.Combine(app.Dir, "doc_temp_save")));
                Assert.Equal("미완료", Fields(file)["저장여부"]);

                DataGridView list = Tab(main, "tp_doc_temp_save", "dgv_doc_temp_save");
                DataGridViewRow row = Assert.Single(list.Rows.Cast<DataGridViewRow>());
                Assert.Equal(("홍길동", "00000001", "수술 동의서", "건강보험", file), ((string)row.Cells["성명"].Value, (string)row.Cells["환자번호"].Value,
                    (string)row.Cells["서식명"].Value, (string)row.Cells["보험구분"].Value, (string)row.Cells["파일위치"].Value));

                Click(main, "btn_temp_save_open");
                Assert.Equal(signed, viewer.GetTempSaveForm());

                using (new Dialogs(prompt =>
                {
                    prompt.Controls.OfType<TextBox>().Single().Text = "2";
                    Ok(prompt);
                }))
                    Click(main, "roundedButton2");
                Assert.Equal("2", Fields(file)["보험구분"]);
                Assert.Equal("2", (string)Assert.Single(list.Rows.Cast<DataGridViewRow>()).Cells["보험구분"].Value);

                using (var dialogs = new Dialogs())
                {
                    Tab(main, "tp_doc_temp_save", "dgv_doc_temp_save");
                    Click(main, "btn_doc_temp_save_del");
                    Assert.Equal(new[] { "선택된 임시저장데이터를 삭제하시겠습니까?" }, dialogs.Messages);
                }
                Assert.False(File.Exists(file));
                Assert.Empty(list.Rows);
            }
        }

        [Fact]
        public void TempSaveNeedsAPatientAndAnOpenFormAndRefusesWhatWasSignedSinceAndAWordAsInsuranceType()
        {
            using (var app = new SignApp(eForm: true))
            {
                // a request with no patient: nothing selected once the window shows
                MainViewer main = app.Start("doctor1|IM||D001||" + Today + "|O|101", "AutoUpdate");
                main.Show();
                string folder = Path.Combine(app.Dir, "doc_temp_save");
                using (var dialogs = new Dialogs())
                {
                    Click(main, "btn_temp_save");
                    var grid = Get<DataGridView>(main, "dgv_out");
                    Call(main, "dgv_CellClick", grid, new DataGridViewCellEventArgs(0, 0));
                    Click(main, "btn_temp_save");
                    Get<TabControl>(main, "tc_patlist").SelectedTab = Get<TabPage>(main, "tb_temshare_doc");
                    Click(main, "btn_temp_save");
                    Assert.Equal(new[] { "작성완료된 기록은 임시저장 할 수 없습니다.", "임시저장실패 - 동의서작성중이지 않습니다.", "처리가 불가능한 방법입니다" },
                        dialogs.Messages);
                }
                Assert.False(Directory.Exists(folder));

                Get<TabControl>(main, "tc_patlist").SelectedTab = Get<TabPage>(main, "tp_out");
                OpenForm(main);
                using (new Dialogs())
                    Click(main, "btn_temp_save");
                string file = Directory.GetFiles(folder).Single();
                Dictionary<string, string> fields = Fields(file);

                // a word as insurance type: refused, the file kept as it was
                Tab(main, "tp_doc_temp_save", "dgv_doc_temp_save");
                using (var dialogs = new Dialogs(prompt =>
                {
                    prompt.Controls.OfType<TextBox>().Single().Text = "의료급여";
                    Ok(prompt);
                }))
                {
                    Click(main, "roundedButton2");
                    Assert.Equal(new[] { "보험구분변경은 숫자만 가능합니다" }, dialogs.Messages);
                }
                Assert.Equal(fields, Fields(file));

                // reopened and saved again: the same file, its time of save renewed
                Click(main, "btn_temp_save_open");
                Thread.Sleep(1000);
                using (new Dialogs())
                    Click(main, "btn_temp_save");
                Assert.Equal(file, Directory.GetFiles(folder).Single());
                Assert.Equal((fields["최초임시저장"], fields["보험구분"]), (Fields(file)["최초임시저장"], Fields(file)["보험구분"]));
                Assert.NotEqual(fields["임시저장일시"], Fields(file)["임시저장일시"]);

                // signed from the list: marked done, and no longer temp saved
                Tab(main, "tp_doc_temp_save", "dgv_doc_temp_save");
                Click(main, "btn_temp_save_open");
                using (new Dialogs())
                    Click(main, "btn_complete");
                Assert.Equal("완료", Fields(Directory.GetFiles(folder).Single())["저장여부"]);
                Tab(main, "tp_doc_temp_save", "dgv_doc_temp_save");
                Click(main, "btn_temp_save_open");
                using (var dialogs = new Dialogs())
                {
                    Click(main, "btn_temp_save");
                    Assert.Equal(new[] { "이미 완료된 임시저장데이터 입니다." }, dialogs.Messages);
                }
            }
        }

        // the temp shares of this PC, the server PC (app.Dir as the program's folder)
        static string[] Shares(SignApp app) => Directory.GetFiles(Path.Combine(app.Dir, "doc_temshare_save"), "*", SearchOption.AllDirectories);

        [Fact]
        public void TempShareGoesToTheServerPcIsListedReopenedSignedAndDeleted()
        {
            using (var app = new SignApp(eForm: true))
            {
                app.WriteSiteConfig(new Dictionary<string, string> { ["TEMP_SHARE_SERVER_IP"] = "127.0.0.1" });
                MainViewer main = SignServiceTests.Start(app);
                main.Show();
                AxViewerCtrl viewer = OpenForm(main);
                string signed = viewer.GetTempSaveForm();
                using (var dialogs = new Dialogs())
                {
                    Click(main, "btn_temshare_doc");
                    Assert.Equal(new[] { "임시공유되었습니다. \r\n\r\n홍길동" }, dialogs.Messages);
                }
                Assert.Equal(0, viewer.GetTotalForms());
                string file = Assert.Single(Shares(app));
                Assert.StartsWith(Path.Combine(app.Dir, "doc_temshare_save", DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("yyyyMM"), DateTime.Now.ToString("yyyyMMdd")), file);
                Assert.EndsWith("_00000001_홍길동_19800101_M_44_수술 동의서_외래_IM_미완료", file);
                Assert.Equal(("임시공유", "101"), (Fields(file)["저장형태"], Fields(file)["sign_code"]));

                DataGridView list = Tab(main, "tb_temshare_doc", "dgv_signlist_temshare");
                DataGridViewRow row = Assert.Single(list.Rows.Cast<DataGridViewRow>());
                Assert.Equal(("홍길동", "수술 동의서", file), ((string)row.Cells["성명"].Value, (string)row.Cells["서식명"].Value, (string)row.Cells["파일위치"].Value));
                Call(main, "dgv_CelldoubleClick", list, new DataGridViewCellEventArgs(0, 0));
                Assert.Equal(signed, viewer.GetTempSaveForm());

                // signed on the server PC: saved to the EMR, the share moved to doc_temshare_save_complete
                using (new Dialogs())
                    Click(main, "btn_complete");
                Assert.Empty(Shares(app));
                Assert.Single(Directory.GetFiles(Path.GetDirectoryName(file.Replace("doc_temshare_save", "doc_temshare_save_complete"))));
                Assert.Single(EmrSite.Query("SELECT CONT FROM PNX.SIGN_DETAIL WHERE PT_NO = '00000001' AND FORM_KND = '101'").Rows);

                // shared again, then deleted on the server PC: the delete looks in the program's folder by its
                // AppDomain base, the test host's here, which the test points at this install's shares
                Get<TabControl>(main, "tc_patlist").SelectedTab = Get<TabPage>(main, "tp_out");
                OpenForm(main);
                using (new Dialogs())
                    Click(main, "btn_temshare_doc");
                file = Assert.Single(Shares(app));
                list = Tab(main, "tb_temshare_doc", "dgv_signlist_temshare");
                Global.configData.dic_configData["ANDROID_CHK"] = "true";
                string link = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "doc_temshare_save");
                Process.Start("ln", "-sfn \"" + Path.Combine(app.Dir, "doc_temshare_save") + "\" \"" + link + "\"").WaitForExit();
                try
                {
                    using (var dialogs = new Dialogs())
                    {
                        Click(main, "btn_delete");
                        Assert.Equal(new[] { "정말 삭제하시겠습니까?", "파일이 성공적으로 삭제되었습니다." }, dialogs.Messages);
                    }
                }
                finally
                {
                    File.Delete(link);
                }
                Assert.False(File.Exists(file));
                Assert.Empty(list.Rows);
            }
        }

        [Fact]
        public void TempShareNeedsAPatientAndFallsBackToTempSaveWithoutItsServerAndOnlyTheServerPcDeletes()
        {
            using (var app = new SignApp(eForm: true))
            {
                app.WriteSiteConfig(new Dictionary<string, string> { ["TEMP_SHARE_SERVER_IP"] = "127.0.0.1" });
                MainViewer main = SignServiceTests.Start(app, "");   // nothing selected once the window shows
                main.Show();
                var config = Global.configData.dic_configData;
                AxViewerCtrl viewer = Get<AxViewerCtrl>(main, "axViewerCtrl1");
                using (var dialogs = new Dialogs())
                {
                    Click(main, "btn_temshare_doc");
                    Assert.Equal(new[] { "작성완료된 기록은 임시공유 할 수 없습니다." }, dialogs.Messages);
                    dialogs.Messages.Clear();

                    // a share whose file is gone from the server PC: not opened
                    OpenForm(main);
                    Click(main, "btn_temshare_doc");
                    DataGridView list = Tab(main, "tb_temshare_doc", "dgv_signlist_temshare");
                    File.Delete(Assert.Single(Shares(app)));
                    Call(main, "dgv_CelldoubleClick", list, new DataGridViewCellEventArgs(0, 0));
                    Assert.Equal(0, viewer.GetTotalForms());

                    // deleted only on the server PC, and only a row chosen
                    Click(main, "btn_delete");
                    Click(main, "btn_doc_temshare_search");
                    config["ANDROID_CHK"] = "true";
                    Click(main, "btn_delete");
                    Assert.Equal(new[] { "임시공유되었습니다. \r\n\r\n홍길동", "임시공유 조회실패 - \r\n실패 - 서식공유파일 확인 불가 - 3",
                        "동의서 서버컴퓨터에서만 삭제할 수 있습니다.", "삭제할 항목을 선택하세요." }, dialogs.Messages);
                    dialogs.Messages.Clear();

                    // not on the temp-save tab
                    Get<TabControl>(main, "tc_patlist").SelectedTab = Get<TabPage>(main, "tp_out");
                    OpenForm(main);
                    Get<TabControl>(main, "tc_patlist").SelectedTab = Get<TabPage>(main, "tp_doc_temp_save");
                    Click(main, "btn_temshare_doc");
                    Assert.Equal(new[] { "처리가 불가능한 방법입니다" }, dialogs.Messages);
                }

                // no temp share server set, or its service down: temp saved here instead
                string tempSaves = Path.Combine(app.Dir, "doc_temp_save");
                config.Remove("TEMP_SHARE_SERVER_IP");
                foreach (string fault in new[] { "임시공유실패 - 임시공유config(설정)값이 없습니다.\r\n임시저장합니다.",
                    "임시공유실패 - 임시공유서버와의 처리가 실패하였습니다.\r\n임시저장합니다.\r\n" })
                {
                    Get<TabControl>(main, "tc_patlist").SelectedTab = Get<TabPage>(main, "tp_out");
                    OpenForm(main);
                    using (var dialogs = new Dialogs())
                    {
                        Click(main, "btn_temshare_doc");
                        Assert.Contains("임시저장되었습니다. \r\n\r\n홍길동", dialogs.Messages);
                        Assert.Contains(dialogs.Messages, m => m.StartsWith(fault));
                    }
                    Assert.Equal("00000001", Fields(Directory.GetFiles(tempSaves).Single())["환자번호"]);
                    Directory.Delete(tempSaves, true);
                    config["TEMP_SHARE_SERVER_IP"] = "127.0.0.1";
                    MainViewer.webservice.WcfWebService_Stop();
                }
                Assert.Empty(Shares(app));
            }
        }

        /// <summary>
        /// Debian's sshd (openssh-server) on a free loopback port, from a temp folder with its own host key
        /// and config, serving SFTP (internal-sftp) to the user and password the settings name. That user is
        /// this sshd's alone: it runs in a mount namespace of its own where copies of /etc/passwd (plus the
        /// user, uid 0 as the test runs, its home the temp folder) and /etc/shadow (the user's password
        /// hash only) are bind-mounted over the system's, and /run over a folder holding its privilege
        /// separation folder; nothing of the system changes, and all goes with the process.
        /// </summary>
        sealed class SftpServer : IDisposable
        {
            public const string User = "emrsftp", Password = "sftp1234";
            // openssl passwd -6 -salt quavovex sftp1234
            const string Hash = "$6$quavovex$byQ.lpLjbfGwH5THcZddka/YVHHD2LZr.ym6cf1aMUVeRlFVCKIvSAsgem7QlfxWGwSxSTPFoJQaQefVrIvs80";
            public readonly string Dir = Path.Combine(Path.GetTempPath(), "sftp-" + Guid.NewGuid().ToString("N"));
            public readonly int Port;
            readonly Process sshd;

            public SftpServer()
            {
                Directory.CreateDirectory(Path.Combine(Dir, "run", "sshd"));
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                File.WriteAllText(Path.Combine(Dir, "passwd"), File.ReadAllText("/etc/passwd") + User + ":x:0:0::" + Dir + ":/bin/sh\n");
                File.WriteAllText(Path.Combine(Dir, "shadow"), User + ":" + Hash + ":19000:0:99999:7:::\n");
                File.WriteAllText(Path.Combine(Dir, "sshd_config"), "ListenAddress 127.0.0.1:" + Port + "\nHostKey " + Dir + "/host_key\nPidFile none\nUsePAM no\n"
                    + "PasswordAuthentication yes\nPermitRootLogin yes\nStrictModes no\nAuthorizedKeysFile none\nSubsystem sftp internal-sftp\n");
                File.WriteAllText(Path.Combine(Dir, "start.sh"), "cd '" + Dir + "' && ssh-keygen -q -t ed25519 -N '' -f host_key && exec unshare -m sh -c '"
                    + "mount --bind run /run && mount --bind passwd /etc/passwd && mount --bind shadow /etc/shadow && exec /usr/sbin/sshd -D -e -f " + Dir + "/sshd_config' >log 2>&1");
                sshd = Process.Start(new ProcessStartInfo("sh", Path.Combine(Dir, "start.sh")) { UseShellExecute = false });
                for (int i = 0; ; i++)
                {
                    try
                    {
                        using (new TcpClient("127.0.0.1", Port))
                            return;
                    }
                    catch (SocketException) when (i < 100 && !sshd.HasExited)
                    {
                        Thread.Sleep(100);
                    }
                }
            }

            public void Dispose()
            {
                if (!sshd.HasExited)
                    sshd.Kill();
                sshd.WaitForExit(5000);
                Directory.Delete(Dir, true);
            }
        }

        // 비트's save (Signd: each page copied to the EMR share, then Dao.sftpupload with the patient number) reads
        // hib70.dbo views the SQLite-based EMR stand-in does not hold: the upload runs through the Dao that
        // Dao.init builds for the vendor, in the program started with the SFTP settings of the site config
        static void Vendor(string vendor)
        {
            Global.configData.dic_configData["TEST_EMR_SERVER"] = vendor;
            Global.Dao.init();
        }

        static void StartWithSftp(SignApp app, int port, string password, string path)
        {
            app.WriteSiteConfig(new Dictionary<string, string>
            {
                ["EMR_SERVER_SFTP_IP"] = "127.0.0.1", ["EMR_SERVER_SFTP_PORT"] = port.ToString(), ["EMR_SERVER_SFTP_ID"] = SftpServer.User,
                ["EMR_SERVER_SFTP_PW"] = password, ["EMR_SERVER_SFTP_PATH"] = path,
            });
            app.Start("doctor1|IM||D001|00000001|" + Today + "|O|101", "AutoUpdate");
            Vendor("비트");
        }

        [Fact]
        public void PageImagesGoUpToTheSftpServerOfTheVendorsSettings()
        {
            using (var sftp = new SftpServer())
            using (var app = new SignApp())
            {
                string images = Path.Combine(sftp.Dir, "images");
                Directory.CreateDirectory(images);
                StartWithSftp(app, sftp.Port, SftpServer.Password, images);
                string page = Path.Combine(app.Dir, "12345678_00000001_101_00001.jpg");
                File.WriteAllBytes(page, new byte[] { 0xFF, 0xD8, 1, 2, 3, 0xFF, 0xD9 });

                // 비트: under the patient's folder, in the day's folder or the one of the record edited
                Assert.Equal("성공", Global.Dao.sftpupload(page, "00000001"));
                Assert.Equal(File.ReadAllBytes(page), File.ReadAllBytes(Path.Combine(images, "00000001", Today, Path.GetFileName(page))));
                Assert.Equal("성공", Global.Dao.sftpupload(page, "00000001", "2024-05-02"));
                Assert.True(File.Exists(Path.Combine(images, "00000001", "2024-05-02", Path.GetFileName(page))));

                // 이메디: in the folders of the page's EMR path
                Vendor("이메디");
                Assert.Equal("성공", Global.Dao.sftpupload(page, "PSA\\00000001\\101\\20240502_1.tif"));
                Assert.True(File.Exists(Path.Combine(images, "PSA", "00000001", "101", Path.GetFileName(page))));
            }
        }

        [Fact]
        public void SftpUploadFailsWithAWrongPasswordOrNoServer()
        {
            using (var app = new SignApp())
            {
                string page = Path.Combine(app.Dir, "page.jpg");
                File.WriteAllBytes(page, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
                int port;
                using (var sftp = new SftpServer())
                {
                    port = sftp.Port;
                    StartWithSftp(app, port, "wrong", sftp.Dir);
                    Assert.StartsWith("실패 - ", Global.Dao.sftpupload(page, "00000001"));
                    Assert.False(Directory.Exists(Path.Combine(sftp.Dir, "00000001")));
                }
                Global.configData.dic_configData["EMR_SERVER_SFTP_PW"] = SftpServer.Password;
                Assert.StartsWith("실패 - ", Global.Dao.sftpupload(page, "00000001"));
            }
        }
    }
}
