/*
 * Tests the main window's form tree built from the e-form server's data: its categories and
 * offline copy, its search, its favourites and opening a form for a patient. Each test starts the
 * program through SignApp with a launch text, then acts like a user by invoking private event
 * handlers through Call and reading private controls through Get, both from SignWindowTests.
 * treeView1 is the shown tree and tree_ori the master copy. Favourites persist in
 * config_favorite.ini in the app folder, and modal message boxes are answered and collected by
 * Dialogs.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using DORLERIO.eForm.Viewer;
using QUAVOVEX.Sign;
using QUAVOVEX.Sign.Class;
using Xunit;
using static EnterpriseApplications.Tests.SignWindowTests;

namespace EnterpriseApplications.Tests
{
    /// <summary>
    /// 006's form tree from the e-form server stand-in (data.json: cst1 sees the categories under
    /// "0. …" and "1. …"), its search and favourites, and opening a form for the selected patient.
    /// </summary>
    [Collection("QUAVOVEX.Sign")]
    public class FormTreeTests
    {
        /// <summary>
        /// A pipe-separated launch as the program receives it: user doctor1, patient 00000001,
        /// today's date, and the form code in the last field, which the program stores as
        /// chart_code.
        /// </summary>
        static string Launch(string formCode = "F101") => "doctor1|IM||D001|00000001|" + DateTime.Now.ToString("yyyyMMdd") + "|O|" + formCode;

        /// <summary>
        /// Looks up a private instance method by name and invokes it. An exception from the handler
        /// arrives wrapped in a TargetInvocationException.
        /// </summary>
        internal static void Call(MainViewer main, string handler, params object[] args) =>
            typeof(MainViewer).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, args);

        // each node as "name" or "name[tag]", its children after a colon
        static string Shape(TreeNodeCollection nodes) =>
            string.Join(" ", nodes.Cast<TreeNode>().Select(n => n.Text + (n.Level > 0 ? "[" + n.Tag + "]" : "") + (n.Nodes.Count > 0 ? ":(" + Shape(n.Nodes) + ")" : "")));

        /// <summary>
        /// Builds the event as a single click at 0,0. A right click is what opens the favourites
        /// menu.
        /// </summary>
        internal static void NodeClick(MainViewer main, TreeNode node, MouseButtons button = MouseButtons.Left) =>
            Call(main, "treeView1_NodeMouseClick", Get<TreeView>(main, "treeView1"), new TreeNodeMouseClickEventArgs(node, button, 1, 0, 0));

        // the favourites menu, which a right click opens on a node (the tree has none of its own for blank space)
        static void MenuClick(MainViewer main, TreeNode node, string item)
        {
            // The tree's own menu must be null, so the visible menu can only be cms shown by the
            // click handler. Single fails if no item, or more than one, has the given text.
            Assert.Null(Get<TreeView>(main, "treeView1").ContextMenuStrip);
            NodeClick(main, node, MouseButtons.Right);
            ContextMenuStrip cms = Get<ContextMenuStrip>(main, "cms");
            Assert.True(cms.Visible);
            Call(main, "contexMenu_ItemClicked", cms, new ToolStripItemClickedEventArgs(cms.Items.Cast<ToolStripItem>().Single(i => i.Text == item)));
        }

        /// <summary>
        /// Find searches every level by node name. After a favourite is added the same form can
        /// appear twice, and Last takes the later match.
        /// </summary>
        internal static TreeNode Form(MainViewer main, string name) => Get<TreeView>(main, "treeView1").Nodes.Find(name, true).Last();

        // the message boxes shown while act runs, each answered OK from a timer their modal loop runs
        static List<string> Messages(Action act)
        {
            // The dialogs are collected only while act runs and are stopped when the using block
            // ends.
            using (var dialogs = new Dialogs())
            {
                act();
                return dialogs.Messages;
            }
        }

        // what the viewer stand-in was opened with
        internal static XDocument Fos(MainViewer main) =>
            (XDocument)typeof(AxViewerCtrl).GetField("fos", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Get<AxViewerCtrl>(main, "axViewerCtrl1"));

        static string Ini(SignApp app) => File.ReadAllText(Path.Combine(app.Dir, "config_favorite.ini"));

        /// <summary>
        /// The root nodes show no tag, and each form shows its code in brackets, e.g. 마취 동의서[102].
        /// The favourites node is empty here.
        /// </summary>
        const string Tree = "즐겨찾기 검사 동의서:(내시경 검사 동의서[103]) 수술·마취:(마취 동의서[102] 수술 동의서[101])";

        [Fact]
        public void TreeHoldsTheUsersCategoriesWithTheirFormsAndOfflineTheCopyOfTheLastList()
        {
            using (var app = new SignApp(eForm: true))
            {
                MainViewer main = app.Start(Launch());
                // cst1: the categories of "0. …" and "1. …", not those of "2. 원무"
                Assert.Equal(Tree, Shape(Get<TreeView>(main, "treeView1").Nodes));
                Assert.Equal(Tree, Shape(Get<TreeView>(main, "tree_ori").Nodes));
                // The tree's forms replace the contents of dic_서식, and they also go to
                // doc_list/cst1 as the offline copy.
                Assert.Equal("101 수술 동의서,102 마취 동의서,103 내시경 검사 동의서", string.Join(",", MainViewer.dic_서식.OrderBy(f => f.Key).Select(f => f.Key + " " + f.Value)));
                Assert.True(File.Exists(Path.Combine(app.Dir, "doc_list", "cst1")));

                // the e-form server out of reach: the list kept in doc_list\cst1
                app.WriteSiteConfig(new Dictionary<string, string> { ["SERVER_IP_1"] = "http://127.0.0.1:9/" });
                File.Copy(Path.Combine(app.UpdateDir, "config", "1"), Path.Combine(app.Dir, "config", "1"), true);
                main = app.Start(Launch());
                Assert.Equal("http://127.0.0.1:9/", Global.configData.dic_configData["SERVER_SET|SERVER_IP_1"]);
                // The restarted program rebuilds the same tree, the form dictionary and treeData
                // from the saved list.
                Assert.Equal(Tree, Shape(Get<TreeView>(main, "treeView1").Nodes));
                Assert.Equal(3, MainViewer.dic_서식.Count);
                Assert.Contains(MainViewer.treeData, f => f.ItemType == "form" && f.ItemName == "마취 동의서");
            }
        }

        [Fact]
        public void SearchShowsTheFormsOfTheMasterCopyThatHoldTheText()
        {
            using (var app = new SignApp(eForm: true))
            {
                MainViewer main = app.Start(Launch());
                TextBox search = Get<TextBox>(main, "txtSearchFavorite");
                // Typing filters through the box's change handler. Categories stay as parents of
                // the forms that match.
                search.Text = "수술";
                Assert.Equal("즐겨찾기 수술·마취:(수술 동의서[101])", Shape(Get<TreeView>(main, "treeView1").Nodes));
                // a form the shown tree no longer holds is found in the master copy
                search.Text = "내시경";
                Assert.Equal("즐겨찾기 검사 동의서:(내시경 검사 동의서[103])", Shape(Get<TreeView>(main, "treeView1").Nodes));
                search.Text = "";
                Assert.Equal(Tree, Shape(Get<TreeView>(main, "treeView1").Nodes));
            }
        }

        [Fact]
        public void FavouritesAreAddedAndRemovedThroughTheTreeMenuAndShownAgainAtTheNextStart()
        {
            using (var app = new SignApp(eForm: true))
            {
                MainViewer main = app.Start(Launch());
                // Adding writes the code with a '|' after it to SIGN_NAME and puts the form under
                // the favourites node in both trees.
                MenuClick(main, Form(main, "마취 동의서"), "즐겨찾기 추가");
                Assert.Contains("SIGN_NAME=102|", Ini(app));
                Assert.StartsWith("즐겨찾기:(마취 동의서[102]) ", Shape(Get<TreeView>(main, "treeView1").Nodes));
                Assert.StartsWith("즐겨찾기:(마취 동의서[102]) ", Shape(Get<TreeView>(main, "tree_ori").Nodes));

                // A restart reads the favourites back from the ini.
                main = app.Start(Launch());
                TreeView tree = Get<TreeView>(main, "treeView1");
                Assert.Equal("즐겨찾기:(마취 동의서[102]) " + Tree.Substring("즐겨찾기 ".Length), Shape(tree.Nodes));

                // Removing the only favourite leaves SIGN_NAME empty and the trees back to Tree.
                MenuClick(main, tree.Nodes[0].Nodes[0], "즐겨찾기 삭제");
                Assert.Contains("SIGN_NAME=\r\n", Ini(app));
                Assert.Equal(Tree, Shape(tree.Nodes));
                Assert.Equal(Tree, Shape(Get<TreeView>(main, "tree_ori").Nodes));
            }
        }

        [Fact]
        public void AFavouriteWhoseTagEndsAnothersIsAddedAndRemovedOnItsOwn()
        {
            using (var app = new SignApp(eForm: true))
            {
                // 1102 ends with the text 102. Adding 102 appends it, and removing it takes out
                // only that whole entry, leaving 1102 as it was.
                File.WriteAllText(Path.Combine(app.Dir, "config_favorite.ini"), "[favorite]\r\nSIGN_NAME=1102|\r\n");
                MainViewer main = app.Start(Launch());
                MenuClick(main, Form(main, "마취 동의서"), "즐겨찾기 추가");
                Assert.Contains("SIGN_NAME=1102|102|\r\n", Ini(app));
                MenuClick(main, Get<TreeView>(main, "treeView1").Nodes[0].Nodes[1], "즐겨찾기 삭제");
                Assert.Contains("SIGN_NAME=1102|\r\n", Ini(app));
            }
        }

        [Fact]
        public void FormClickedOpensInTheViewerWithTheSelectedPatientsData()
        {
            using (var app = new SignApp(eForm: true))
            {
                MainViewer main = app.Start(Launch());
                DataGridView dgv = Get<DataGridView>(main, "dgv_out");
                // Selects patient 00000002's row the way a click does: first the current cell,
                // then the cell-click handler.
                int row = dgv.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["환자번호"].Value == "00000002").Index;
                dgv.CurrentCell = dgv.Rows[row].Cells["성명"];
                Call(main, "dgv_CellClick", dgv, new DataGridViewCellEventArgs(dgv.Columns["성명"].Index, row));
                Assert.Empty(Messages(() => NodeClick(main, Form(main, "수술 동의서"))));

                XDocument fos = Fos(main);
                // The viewer's global parameters carry the selected patient's data, e.g. age and
                // sex as "32 / 여".
                var param = fos.Root.Element("global").Element("parameters").Elements("param").ToDictionary(p => (string)p.Attribute("key"), p => p.Value);
                Assert.Equal(("00000002", "김영희", "32 / 여", "일반외과", "담석증"), (param["ptno"], param["ptname"], param["age_sex"], param["deptname"], param["disease_name"]));
                XElement form = Assert.Single(fos.Descendants("form"));
                Assert.Contains("\"formId\":\"101\"", form.Element("form-get-parameters").Value);
                // the form comes from the repository setting; this test process reads its own config
                // file, not the saved QUAVOVEX.Sign.exe.config (the started program reads that one)
                Assert.Equal(ConfigurationSettings.AppSettings["repositoryServerURL"] ?? "", (string)form.Attribute("path"));
                Assert.EndsWith("_00000002_김영희_101", (string)form.Attribute("name"));
            }
        }

        [Fact]
        public void FormOpensOnlyForAFormCodeTheTreeKnowsAPatientAndAFormNode()
        {
            using (var app = new SignApp(eForm: true))
            {
                MainViewer main = app.Start(Launch());
                // Reading Handle creates the window, so ExeDataSend has a thread to pass the
                // launch to.
                IntPtr window = main.Handle;   // the launch runs on the window's thread, as Application.Run pumps it
                var viewer = Get<AxViewerCtrl>(main, "axViewerCtrl1");
                var config = Global.configData.dic_configData;
                // Sends a launch, then pumps messages until chart_code shows the new code, for at
                // most 100 rounds, and expects no message box.
                void Send(string code) => Assert.Empty(Messages(() =>
                {
                    main.ExeDataSend(Launch(code));
                    for (int i = 0; i < 100 && config["chart_code"] != code; i++)
                        Application.DoEvents();
                }));

                // the EMR's launch names a form code: one not in dic_서식 opens the form its
                // HOS_BTN_<code> setting names, else none
                config["HOS_BTN_998"] = "마취 동의서";
                // 998 is not in dic_서식, so HOS_BTN_998 names the form to open: 102, for the
                // launch's patient 00000001.
                Send("998");
                Assert.Equal((1, "00000001"), (viewer.GetTotalForms(), Fos(main).Descendants("param").Single(p => (string)p.Attribute("key") == "ptno").Value));
                Assert.EndsWith("_102", viewer.GetFormName());
                // one that the EMR's form list lacks is opened by its name as the setting gives it
                string code = MainViewer.dic_서식.Single(f => f.Value == "수술 동의서").Key;
                // The form is removed from the dictionary only for this launch, and put back right
                // after it.
                MainViewer.dic_서식.Remove(code);
                config["HOS_BTN_997"] = "수술 동의서";
                Send("997");
                MainViewer.dic_서식[code] = "수술 동의서";
                Assert.Equal(1, viewer.GetTotalForms());
                Assert.EndsWith("_101", viewer.GetFormName());
                // 999 has no setting, so no form is open afterwards. The form from the previous
                // launch is gone too.
                Send("999");
                Assert.Equal(0, viewer.GetTotalForms());

                // a category
                Assert.Empty(Messages(() => NodeClick(main, Get<TreeView>(main, "treeView1").Nodes["수술·마취"])));
                Assert.Equal(0, viewer.GetTotalForms());

                // no patient selected: the search found none
                Get<TextBox>(main, "txt_out_patid").Text = "99999999";
                Call(main, "btn_search_Click", main, EventArgs.Empty);
                Assert.Equal(new[] { "환자를 선택해주십시오." }, Messages(() => NodeClick(main, Form(main, "수술 동의서"))));
                Assert.Equal(0, viewer.GetTotalForms());
            }
        }
    }
}
