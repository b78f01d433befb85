/*
 * Runs the client library's controllers over loopback HTTP against the eFormServer process. The
 * fixture takes a free port, starts the server under mono, and waits for its first output line so
 * requests don't race its startup. It then sets the library's server URL; it is shared by the
 * class and kills the server at the end. xUnit builds a new test instance per test, so each test
 * starts after a fresh login as cst1.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using DORLERIO.eForm.NetUtility.Controller;
using DORLERIO.eForm.NetUtility.Dto;
using DORLERIO.eForm.NetUtility.Etc;
using DORLERIO.eForm.NetUtility.RemoteAccess;
using Xunit;

namespace EnterpriseApplications.Tests
{
    /// <summary>Starts the e-form server stand-in on a free port and points the library at it.</summary>
    public sealed class EFormServerFixture : IDisposable
    {
        readonly Process server;

        public EFormServerFixture()
        {
            // Binding to port 0 lets the system assign a free port, which is released again so the
            // server can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "eFormServer.exe");
            server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true });
            server.StandardOutput.ReadLine(); // "eFormServer listening on …"
            RemoteMethodUtility.SetServerApplicationUrl("http://127.0.0.1:" + port, "", "");
        }

        public void Dispose()
        {
            server.Kill();
            server.Dispose();
        }
    }

    // RemoteMethodUtility holds one session for the process: the tests of this class run one after another.
    public class EFormClientTests : IClassFixture<EFormServerFixture>
    {
        string error;

        public EFormClientTests(EFormServerFixture server)
        {
            Assert.True(new AuthController().Login(new AuthDto { UserID = "cst1", Password = "1234" }, out error), error);
        }

        [Fact]
        public void SessionIsKeptUntilLogout()
        {
            var auth = new AuthController();
            Assert.True(auth.MaintainSession(out error), error);
            Assert.True(auth.Logout(out error), error);
            Assert.False(auth.MaintainSession(out error));
        }

        [Fact]
        public void CategoriesAreCreatedUpdatedAndListedWithTheirForms()
        {
            var categories = new CategoryController();
            // The server gives an InsertLast category one more than the highest seq among its
            // parent's children, so 2 expects parent 2's existing children to reach seq 1.
            var created = categories.New(new CategoryDto { ParentFormCategoryId = 2, FormCategoryName = "외래 동의서", FormCategoryCode = "C0-2", InsertLast = true }, out error);
            Assert.Equal(2, created.Seq);
            created.FormCategoryName = "외래 진료 동의서";
            Assert.Equal("외래 진료 동의서", categories.Update(created, out error).FormCategoryName);
            // The server stores the new category id as a string, hence the parse.
            new FormController().New(new FormDto { FormName = "외래 주사 동의서", formCategoryId = long.Parse(created.FormCategoryId), UseYN = true }, out error);

            var items = categories.GetListAllCategoryAndForm(new CategoryDto(), out error);
            var category = Assert.Single(items, i => i.ItemType == "category" && i.ItemId == long.Parse(created.FormCategoryId));
            Assert.Equal(("외래 진료 동의서", 2L), (category.ItemName, category.ParentItemId));
            var form = Assert.Single(items, i => i.ItemType == "form" && i.ParentItemId == category.ItemId);
            // A form's ItemCode in the list is its version, so a first version reads "1".
            Assert.Equal(("외래 주사 동의서", "1"), (form.ItemName, form.ItemCode));
        }

        [Fact]
        public void FormGoesThroughVersionsDataPublicationAndUse()
        {
            var forms = new FormController();
            // The id comes from the server's counter, and New keeps a given id greater than zero
            // instead of drawing another.
            long id = forms.GetFormId(new DumyDto(), out error);
            var v1 = forms.New(new FormDto { FormId = id, FormName = "수혈 동의서", FormData = "<v1/>", formCategoryId = 4, UseYN = true, PublicationYN = true }, out error);
            Assert.Equal((id, 1, false), (v1.FormId, v1.FormVersion, v1.PublicationYN));
            var v2 = forms.NewVersion(new FormDto { FormId = id, FormName = "수혈 동의서", FormData = "<v2/>", formCategoryId = 4, UseYN = true }, out error);
            Assert.Equal(2, v2.FormVersion);
            v2.FormData = "<v2 edited/>";
            forms.UpdateFormData(v2, out error);
            v2.PublicationYN = true;
            forms.UpdatePublication(v2, out error);
            v1.UseYN = false;
            forms.UpdateUse(v1, out error);

            // GetRecent returns the highest version number, not a record.
            Assert.Equal(2, forms.GetRecent(new FormDto { FormId = id }, out error));
            var got = forms.Get(new FormDto { FormId = id, FormVersion = 2 }, out error);
            Assert.Equal(("<v2 edited/>", true), (got.FormData, got.PublicationYN));
            // Versions come back ordered by version: v1 had its use turned off, v2 still has it
            // on.
            Assert.Equal(new[] { false, true }, forms.GetListAllVersion(new FormDto { FormId = id }, out error).Select(f => f.UseYN));
        }

        [Fact]
        public void ExternalControlIsCreatedVersionedAndListed()
        {
            var externals = new ExternalControlController();
            long id = externals.GetExternald(new DumyDto(), out error);
            var v1 = externals.New(new ExternalControlDto { FormId = id, FormName = "서명 패드", FormData = "<pad/>", CompressionYN = true }, out error);
            Assert.Equal((1, true, false), (v1.FormVersion, v1.PublicationYN, v1.CompressionYN));
            externals.NewVersion(new ExternalControlDto { FormId = id, FormName = "서명 패드", FormData = "<pad2/>" }, out error);

            Assert.Equal(2, externals.GetRecent(new ExternalControlDto { FormId = id }, out error));
            // GetListAll returns only the latest version of each id, so the one entry carries v2's
            // data.
            Assert.Equal("<pad2/>", Assert.Single(externals.GetListAll(new ExternalControlDto(), out error), e => e.FormId == id).FormData);
        }

        [Fact]
        public void PageTemplateIsCreatedPublishedAndListed()
        {
            var templates = new PageTemplateController();
            long id = templates.GetPageTemplateId(new DumyDto(), out error);
            var v1 = templates.New(new PageTemplateDto { FormId = id, FormName = "A4 머리글", FormData = "<page/>" }, out error);
            v1.PublicationYN = true;
            Assert.True(templates.UpdatePublication(v1, out error).PublicationYN, error);

            Assert.Equal(1, templates.GetRecentVersion(new PageTemplateDto { FormId = id }, out error));
            Assert.Contains(templates.GetListAll(new PageTemplateDto(), out error), t => t.FormId == id && t.PublicationYN);
            // The dictionary overload posts plain form fields, which the server reads when no
            // parameter field is sent.
            Assert.Contains(templates.GetListAll(new Dictionary<string, string> { { "productId", "1" } }, out error), t => t.FormId == id);
        }

        [Fact]
        public void ActionListIsReadForTheUser()
        {
            var list = new ActionController().GetListAction(new eFormAuthDto { UserId = "cst1" }, out error);
            Assert.Equal("cst1", list["userId"]);
            // The reply comes back as plain dictionaries and lists, as parsed by fastJSON.
            Assert.Equal("print", ((Dictionary<string, object>)((List<object>)list["actions"])[0])["actionId"]);
        }

        [Fact]
        public void WrongPasswordIsRefusedWithItsMessage()
        {
            Assert.False(new AuthController().Login(new AuthDto { UserID = "cst1", Password = "wrong" }, out error));
            Assert.Equal("로그인에 실패하였습니다. 사용자 계정 및 암호를 확인 하십시오.", error);
        }

        [Fact]
        public void CallWithoutLiveSessionRaisesLogonExpire()
        {
            // Logout drops the server session, so the next call gets 403, which is expected to
            // surface as LogonExpireException.
            new AuthController().Logout(out error);
            Assert.Throws<LogonExpireException>(() => new FormController().Get(new FormDto { FormId = 101 }, out error));
        }

        [Fact]
        public void ServerErrorRaisesApplicationException()
        {
            // getList/byCategory is no server route: the server throws, answers 500 with the
            // message, and the client is expected to raise ApplicationException.
            var e = Assert.Throws<ApplicationException>(() => new PageTemplateController().GetListAll(new PageTemplateDto(), "getList/byCategory", out error));
            Assert.StartsWith("InternalServerError", e.Message);
        }

        [Fact]
        public void UnknownReplyGivesUnknownError()
        {
            // No record has this id, so the server answers "null", expected to give null with
            // UNKNOWN_ERROR.
            Assert.Null(new FormController().Get(new FormDto { FormId = 999999 }, out error));
            Assert.Equal(RemoteMethodUtility.UNKNOWN_ERROR, error);
        }
    }
}
