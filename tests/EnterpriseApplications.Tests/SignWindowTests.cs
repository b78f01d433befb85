/*
 * Drives the sign program's main window in-process, reaching its private controls by reflection
 * and firing their handlers the way real input would. Each test builds a SignApp, starts a
 * MainViewer with a request, and then checks files in the app folder, ini lines, grid rows or
 * viewer state. Handlers run on the test thread, so a click that opens a modal dialog returns only
 * after a Dialogs timer, ticking inside that dialog's loop, has answered it. Until and Shown pump
 * messages while they poll, which lets forms opened by other threads appear in the open-forms
 * list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DORLERIO.eForm.Viewer;
using QUAVOVEX.Sign;
using QUAVOVEX.Sign.Popup;
using Xunit;

namespace EnterpriseApplications.Tests
{
    /// <summary>
    /// 006's main window once it opens, through its own handlers: auto-set chains, settings and the
    /// saved window state, popup view, drawing popup, merged-form split, tray menu, patient-list keys.
    /// </summary>
    [Collection("QUAVOVEX.Sign")]
    public class SignWindowTests
    {
        // a request with no patient: the window opens on today's lists, nothing selected
        const string Launch = "doctor1|IM||D001||2024-05-02|O|F101";

        /// <summary>
        /// Reads a private instance field of MainViewer by name. A misspelled name makes GetField
        /// return null and the call throw NullReferenceException, and a wrong T throws
        /// InvalidCastException.
        /// </summary>
        internal static T Get<T>(MainViewer main, string field) =>
            (T)typeof(MainViewer).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);

        /// <summary>
        /// The button's Click handlers run synchronously here, so any modal dialog they open needs
        /// a Dialogs instance created before this call, or the call never returns.
        /// </summary>
        internal static void Click(MainViewer main, string button) => Get<Button>(main, button).PerformClick();

        // raises an event of a control or component the way its own input does (its protected On… method)
        static void Raise(object target, string method, EventArgs e) =>
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(target, new object[] { e });

        /// <summary>
        /// Lists every descendant of parent depth first, each control before its own children, and
        /// leaves out parent itself. AutoSet relies on this order when it takes boxes[0] and
        /// boxes[1].
        /// </summary>
        static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>
        /// Copies the open forms into an array, so callers can enumerate the copy while other
        /// threads add or remove forms.
        /// </summary>
        static Form[] Forms()
        {
            // The retry has no limit and ends only when a copy completes without the collection
            // changing mid-read.
            while (true)
                try
                {
                    return Application.OpenForms.Cast<Form>().ToArray();
                }
                catch (InvalidOperationException)
                {
                    // the popup view's own thread changed the list while it was read
                }
        }

        /// <summary>
        /// Returns null when no open form has that Name, and throws if two do. Tests that expect a
        /// single popup therefore fail loudly on a duplicate.
        /// </summary>
        static Form Open(string name) => Forms().SingleOrDefault(f => f.Name == name);

        // a form another thread opens joins the open forms once it shows
        static Form Shown(string name, int seconds = 10)
        {
            // Open is looked up again after the wait because Until gives back no value. A miss
            // after the given seconds throws TimeoutException, which PopupViewNeedsASecondScreen
            // expects with a 2-second wait.
            Until(() => Open(name) != null, seconds);
            return Open(name);
        }

        /// <summary>
        /// The whole settings file is returned, so tests can match exact "KEY=value\r\n" lines.
        /// </summary>
        static string Ini(SignApp app) => File.ReadAllText(Path.Combine(app.Dir, "config_quavovex_sign.ini"));

        /// <summary>
        /// Assumes the grid is bound directly to a DataTable with a 환자번호 column. Ids come back in
        /// the table's row order, which need not be the order the grid shows.
        /// </summary>
        static string[] PatientIds(DataGridView grid) =>
            ((DataTable)grid.DataSource).Rows.Cast<DataRow>().Select(r => r["환자번호"].ToString()).ToArray();

        static void Until(Func<bool> done, int seconds = 10)
        {
            // done is tested before each pump, so a condition that already holds returns without
            // pumping. The deadline uses wall-clock time: with seconds = 10, the first failed
            // check after ten seconds throws.
            for (DateTime end = DateTime.Now.AddSeconds(seconds); !done(); Application.DoEvents())
                if (DateTime.Now > end)
                    throw new TimeoutException();
        }

        /// <summary>
        /// Answers, from a timer of this thread (which their modal loops run), each modal dialog that
        /// shows: a message box is noted in Messages and closed with OK, any other goes to answer.
        /// </summary>
        internal sealed class Dialogs : IDisposable
        {
            /// <summary>
            /// Holds the text of each message box answered, in the order seen. Tests compare the
            /// whole list, so an unexpected extra box fails them.
            /// </summary>
            public readonly List<string> Messages = new List<string>();
            /// <summary>
            /// This is a Windows Forms timer, whose ticks arrive through the message loop of the
            /// creating thread. A modal dialog's own loop keeps that loop running, so ticks arrive
            /// every 50 ms while the dialog is open.
            /// </summary>
            readonly Timer timer = new Timer { Interval = 50 };

            public Dialogs(Action<Form> answer = null)
            {
                // Each tick scans every visible modal form, so two dialogs open at once are both
                // handled in the same tick.
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Forms().Where(f => f.Visible && f.Modal))
                    {
                        // A message box is recognised by having a private msgbox_text field on its
                        // runtime type. Every other modal form falls through to answer, or is left
                        // open when answer is null.
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (text != null)
                        {
                            Messages.Add((string)text.GetValue(form));
                            // Setting DialogResult on a modal form closes it and makes ShowDialog
                            // return OK. Confirmation questions such as the delete prompt are
                            // therefore accepted.
                            form.DialogResult = DialogResult.OK;
                        }
                        else
                            answer?.Invoke(form);
                    }
                };
                // Ticks begin at construction, so the instance must exist before the click that
                // shows a dialog.
                timer.Start();
            }

            /// <summary>
            /// After Dispose nothing is answered, so a dialog opening later blocks the thread.
            /// </summary>
            public void Dispose() => timer.Dispose();
        }

        /// <summary>
        /// Exactly one button captioned 확인 must exist anywhere in the dialog; Single throws on none
        /// or on several.
        /// </summary>
        internal static void Ok(Form dialog) => All(dialog).OfType<Button>().Single(b => b.Text == "확인").PerformClick();

        // the auto-set dialog: its title and form order
        static Action<Form> AutoSet(string title, string order) => dialog =>
        {
            // Following All's order, the first text box takes the chain's title and the second its
            // form order, with form names joined by "-->".
            var boxes = All(dialog).OfType<TextBox>().ToArray();
            boxes[0].Text = title;
            boxes[1].Text = order;
            Ok(dialog);
        };

        [Fact]
        public void AutoSetChainsAreAddedSearchedEditedAndDeletedThroughTheirDialog()
        {
            using (var app = new SignApp())
            {
                MainViewer main = app.Start(Launch, "AutoUpdate");
                main.Show();
                Get<TabControl>(main, "tc_autoset_favorite").SelectedIndex = 1;
                var list = Get<ListBox>(main, "autosetlist");
                string file = Path.Combine(app.Dir, "autoset", "autoset.txt");

                // Each add appends "title:order" to autoset.txt, with entries separated by commas,
                // as the assertion below shows for two adds.
                using (new Dialogs(AutoSet("수술세트", "수술 동의서-->마취 동의서")))
                    Click(main, "btnAutoSetAdd");
                using (new Dialogs(AutoSet("검사세트", "내시경 검사 동의서")))
                    Click(main, "btnAutoSetAdd");
                Assert.Equal("수술세트:수술 동의서-->마취 동의서,검사세트:내시경 검사 동의서", File.ReadAllText(file));

                // Setting Text raises the box's change handler, which filters the list to entries
                // containing the text. Items are shown as "title : order".
                Get<TextBox>(main, "txtSearchautoset").Text = "검사";
                Assert.Equal(new[] { "검사세트 : 내시경 검사 동의서" }, list.Items.Cast<string>());
                Get<TextBox>(main, "txtSearchautoset").Text = "";

                // the edit dialog opens on the chosen chain
                list.SelectedIndex = 1;
                // The dialog's initial texts are captured before AutoSet overwrites them, to prove
                // the edit dialog was filled from item 1.
                string[] shown = null;
                using (new Dialogs(dialog =>
                {
                    shown = All(dialog).OfType<TextBox>().Select(b => b.Text).ToArray();
                    AutoSet("검사세트", "내시경 검사 동의서-->마취 동의서")(dialog);
                }))
                    Click(main, "btnAutoSetEdit");
                Assert.Equal(new[] { "검사세트", "내시경 검사 동의서" }, shown);

                // Deleting item 0 asks for confirmation, which Dialogs accepts, so afterwards only
                // the edited chain remains in the file and in the list.
                list.SelectedIndex = 0;
                using (var dialogs = new Dialogs())
                {
                    Click(main, "btnAutoSetDelete");
                    Assert.Equal(new[] { "정말 삭제하시겠습니까?" }, dialogs.Messages);
                }
                Assert.Equal("검사세트:내시경 검사 동의서-->마취 동의서", File.ReadAllText(file));
                Assert.Equal(new[] { "검사세트 : 내시경 검사 동의서-->마취 동의서" }, list.Items.Cast<string>());
            }
        }

        [Fact]
        public void SelectingAChainOpensItsFormsForThePatientAndEachSaveOpensTheNext()
        {
            using (var app = new SignApp(eForm: true))
            {
                // The chain file is written before Start, so the window has the chain when it
                // opens.
                Directory.CreateDirectory(Path.Combine(app.Dir, "autoset"));
                File.WriteAllText(Path.Combine(app.Dir, "autoset", "autoset.txt"), "수술세트:수술 동의서-->마취 동의서");
                MainViewer main = app.Start(Launch, "AutoUpdate");
                main.Show();
                var viewer = Get<AxViewerCtrl>(main, "axViewerCtrl1");
                var grid = Get<DataGridView>(main, "dgv_out");
                // The row is found by patient id rather than by position, because the grid's order
                // is not assumed.
                int row = Array.IndexOf(PatientIds(grid), "00000001");
                grid.CurrentCell = grid.Rows[row].Cells["성명"];
                // Setting CurrentCell alone does not select the patient; the click handler does,
                // so it is raised explicitly.
                Raise(grid, "OnCellClick", new DataGridViewCellEventArgs(grid.CurrentCell.ColumnIndex, row));

                using (var dialogs = new Dialogs())
                {
                    Get<ListBox>(main, "autosetlist").SelectedIndex = 0;
                    // Choosing chain 0 loads both of its forms at once. The viewer reports 2
                    // forms, showing sequence 0, which is form 101 filled with the patient's name.
                    Assert.Equal((2, 0), (viewer.GetTotalForms(), viewer.GetOpenSequence()));
                    Assert.Contains("id=\"101\"", viewer.GetDataXml());
                    Assert.Contains("value=\"홍길동\"", viewer.GetDataXml());

                    // Each complete saves the shown form and advances the sequence. After the
                    // second save, the chain is finished: the viewer holds 0 forms and the list
                    // selection returns to -1.
                    Click(main, "btn_complete");
                    Assert.Equal(1, viewer.GetOpenSequence());
                    Assert.Contains("id=\"102\"", viewer.GetDataXml());
                    // the last form of the chain: the window is cleared for the next patient
                    Click(main, "btn_complete");
                    Assert.Equal((0, -1), (viewer.GetTotalForms(), Get<ListBox>(main, "autosetlist").SelectedIndex));
                    Assert.Empty(dialogs.Messages);
                }
                // One jpg is saved per form, somewhere under EMR. Each name carries the form id
                // and the user doctor1 from the request.
                var saved = Directory.GetFiles(Path.Combine(app.Dir, "EMR"), "*.jpg", SearchOption.AllDirectories).Select(Path.GetFileName).ToArray();
                Assert.Equal(2, saved.Length);
                Assert.Contains(saved, f => f.Contains("_101_doctor1_"));
                Assert.Contains(saved, f => f.Contains("_102_doctor1_"));
            }
        }

        [Fact]
        public void SettingsDialogStoresTheZoomAndHandsItToTheViewer()
        {
            using (var app = new SignApp())
            {
                MainViewer main = app.Start(Launch, "AutoUpdate");
                main.Show();
                var viewer = Get<AxViewerCtrl>(main, "axViewerCtrl1");
                // Before any settings change, the viewer runs at zoom 100.
                Assert.Equal("100", viewer.RunOptions["ZOOMRATE"]);

                using (new Dialogs(dialog =>
                {
                    // The zoom box is identified as the only combo offering "150%".
                    All(dialog).OfType<ComboBox>().Single(c => c.Items.Contains("150%")).SelectedItem = "150%";
                    Ok(dialog);
                }))
                    Click(main, "btn_setting");
                // The ini stores the bare number, without the percent sign, and the same value
                // reaches the viewer's run options at once.
                Assert.Contains("ZOOMRATE=150\r\n", Ini(app));
                Assert.Equal("150", viewer.RunOptions["ZOOMRATE"]);
            }
        }

        [Fact]
        public void WindowSizeSplittersAndTheLastPenAreKeptForTheNextStart()
        {
            using (var app = new SignApp())
            {
                MainViewer main = app.Start(Launch, "AutoUpdate");
                main.Show();
                // The window is put in Normal state so the size set next takes effect and is saved
                // as normal rather than maximised.
                main.WindowState = FormWindowState.Normal;
                main.Size = new Size(1000, 800);
                Get<SplitContainer>(main, "splitContainer2").SplitterDistance = 600;
                Get<SplitContainer>(main, "splitContainer1").SplitterDistance = 300;
                Get<SplitContainer>(main, "splitContainer3").SplitterDistance = 250;
                // the viewer reports the pen chosen in it
                const string pen = "{\"width\":5, \"color\":{\"a\":255, \"r\":0, \"g\":0, \"b\":255}}";
                // OnProcess is the viewer's private callback delegate. Invoking it with
                // CONFIG_DRAWING_PEN_RESULT acts as the viewer reporting the pen chosen in it.
                var viewer = Get<AxViewerCtrl>(main, "axViewerCtrl1");
                ((Delegate)typeof(AxViewerCtrl).GetField("OnProcess", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(viewer))
                    .DynamicInvoke("CONFIG_DRAWING_PEN_RESULT", pen);
                // Closing writes the size, the three splitter distances and the pen, and the
                // second Start in the same folder reads them back.
                main.Close();

                main = app.Start(Launch, "AutoUpdate");
                Assert.Equal((FormWindowState.Normal, new Size(1000, 800)), (main.WindowState, main.Size));
                Assert.Equal((600, 300, 250), (Get<SplitContainer>(main, "splitContainer2").SplitterDistance,
                    Get<SplitContainer>(main, "splitContainer1").SplitterDistance, Get<SplitContainer>(main, "splitContainer3").SplitterDistance));
                Assert.Equal(pen, Get<AxViewerCtrl>(main, "axViewerCtrl1").RunOptions["LAST_PEN_DRAWING"]);
            }
        }

        [Fact]
        public void AWindowNarrowerThan400IsNotSaved()
        {
            using (var app = new SignApp())
            {
                MainViewer main = app.Start(Launch, "AutoUpdate");
                main.Show();
                main.WindowState = FormWindowState.Normal;
                // A width of 300 is below 400, so closing leaves the ini holding WIDTH=1500,
                // HEIGHT=1000 and WINDOWSTATE=max.
                main.Size = new Size(300, 800);
                main.Close();
                Assert.Contains("WIDTH=1500\r\nHEIGHT=1000\r\n", Ini(app));
                Assert.Contains("WINDOWSTATE=max\r\n", Ini(app));
            }
        }

        /// <summary>
        /// Mono reads the screens once (Screen.all_screens): the test lists a second one right of the
        /// first, as a second monitor, until disposed.
        /// </summary>
        sealed class SecondScreen : IDisposable
        {
            /// <summary>
            /// all_screens is static and shared across the process. Tests marked with the same
            /// xUnit collection run one at a time, so only one test changes it at once.
            /// </summary>
            static readonly FieldInfo screensField = typeof(Screen).GetField("all_screens", BindingFlags.NonPublic | BindingFlags.Static);
            /// <summary>
            /// The list as found at construction; Dispose puts it back.
            /// </summary>
            readonly Screen[] screens = (Screen[])screensField.GetValue(null);

            public SecondScreen()
            {
                // The added screen has the first one's size and starts at its right edge. For
                // example, a first screen at 0,0 sized 1920×1080 gives a second at 1920,0 with the
                // same size.
                Rectangle first = screens[0].Bounds, second = new Rectangle(first.Right, first.Top, first.Width, first.Height);
                // Calls Screen's non-public constructor with false, a device name, and the same
                // rectangle twice.
                object screen = Activator.CreateInstance(typeof(Screen), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { false, "Display 1", second, second }, null);
                screensField.SetValue(null, screens.Concat(new[] { (Screen)screen }).ToArray());
            }

            public void Dispose() => screensField.SetValue(null, screens);
        }

        // the dual viewer the e-form viewer shows the patient (its stand-in opens none)
        static Form DualViewer() =>
            new Form { Name = "DualViewerWnd", StartPosition = FormStartPosition.Manual, Location = new Point(0, 0), Size = new Size(300, 200) };

        [Fact]
        public void PopupViewShowsTheDualViewerOnItsOwnThreadAndClosesWhenTheWindowMoves()
        {
            using (var app = new SignApp())
            using (new SecondScreen())
            using (Form dual = DualViewer())
            {
                // Appending a CLIENT_SET section before Start sets the popup's first size to
                // 320×240.
                File.AppendAllText(Path.Combine(app.Dir, "config_quavovex_sign.ini"), "[CLIENT_SET]\r\nPOPUPVIEW_WIDTH=320\r\nPOPUPVIEW_HEIGHT=240\r\n");
                MainViewer main = app.Start(Launch, "AutoUpdate");
                main.Show();
                main.WindowState = FormWindowState.Normal;
                dual.Show();

                Click(main, "roundedButton1");
                Form popup = Shown("팝업뷰");
                // InvokeRequired being true proves the popup lives on another thread, so it is
                // resized through Invoke.
                Assert.True(popup.InvokeRequired);
                Assert.Equal(new Size(320, 240), popup.Size);
                popup.Invoke(new Action(() => popup.Size = new Size(400, 300)));

                // Moving the window 20 px closes the popup. Until pumps messages until it leaves
                // the open forms, after which the ini holds its last size of 400×300.
                main.Location = new Point(main.Location.X + 20, main.Location.Y);
                Until(() => Open("팝업뷰") == null);
                // its size is kept for the next time
                Assert.Contains("POPUPVIEW_WIDTH=400\r\nPOPUPVIEW_HEIGHT=300\r\n", Ini(app));
                Click(main, "roundedButton1");
                Assert.Equal(new Size(400, 300), Shown("팝업뷰").Size);
                // the button closes an open one
                Click(main, "roundedButton1");
                Until(() => Open("팝업뷰") == null);
            }
        }

        [Fact]
        public void PopupViewNeedsASecondScreen()
        {
            using (var app = new SignApp())
            using (Form dual = DualViewer())
            {
                MainViewer main = app.Start(Launch, "AutoUpdate");
                main.Show();
                dual.Show();
                Click(main, "roundedButton1");
                // With only the real screen listed, no popup appears within 2 seconds, so Shown
                // throws.
                Assert.Throws<TimeoutException>(() => Shown("팝업뷰", 2));
            }
        }

        [Fact]
        public void DrawingPopupHoldsTheViewerAndOpensOnce()
        {
            using (var app = new SignApp())
            {
                MainViewer main = app.Start(Launch, "AutoUpdate");
                main.Show();
                Click(main, "btn_drawing");
                // Single fails unless exactly one drawing popup is open.
                var popup = Forms().OfType<drawing_popup>().Single();
                // The popup keeps the main window's own viewer instance in its private viewer
                // field.
                Assert.Same(Get<AxViewerCtrl>(main, "axViewerCtrl1"), typeof(drawing_popup).GetField("viewer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup));

                // a click brings back the one open
                popup.WindowState = FormWindowState.Minimized;
                // Clicking while the popup is minimised restores it to Normal instead of opening a
                // second one.
                Click(main, "btn_drawing");
                Assert.Same(popup, Forms().OfType<drawing_popup>().Single());
                Assert.Equal(FormWindowState.Normal, popup.WindowState);

                popup.Close();
                // Once the popup is closed, the same button creates a new instance.
                Click(main, "btn_drawing");
                Assert.NotSame(popup, Forms().OfType<drawing_popup>().Single());
            }
        }

        [Fact]
        public void MergedFormSplitToolOpensOnceAndReportsASearchItsVendorCannotRun()
        {
            // Dialogs wraps the whole test so that the error box raised by the search is answered.
            using (var app = new SignApp())
            using (var dialogs = new Dialogs())
            {
                MainViewer main = app.Start(Launch, "AutoUpdate");
                main.Show();
                Click(main, "btn_cynevo_extract");
                Form tool = Open("SeparateFormat");
                Assert.IsType<SeparateFormat>(tool);
                // A second click reuses the open tool instead of opening another.
                Click(main, "btn_cynevo_extract");
                Assert.Same(tool, Open("SeparateFormat"));

                // 지누스 has no merged-chart queries: the search says so and the program goes on
                All(tool).OfType<Button>().Single(b => b.Text == "조회").PerformClick();
                // Exactly one message box appears, and its text begins with the error prefix.
                Assert.StartsWith("오류 발생: ", Assert.Single(dialogs.Messages));
                tool.Close();
            }
        }

        [Fact]
        public void TrayIconAndItsMenuShowAndHideTheWindow()
        {
            using (var app = new SignApp())
            {
                MainViewer main = app.Start(Launch, "AutoUpdate");
                main.Show();
                var menu = Get<ContextMenuStrip>(main, "noti_menu");
                // Clicking the item captioned 숨기기 hides the window, and a left click on the tray
                // icon shows it again.
                Raise(menu, "OnItemClicked", new ToolStripItemClickedEventArgs(menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "숨기기")));
                Assert.False(main.Visible);
                Raise(Get<NotifyIcon>(main, "noti"), "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Assert.True(main.Visible);

                // After Items[1] and then 열기 are clicked in turn, the window is still visible.
                Raise(menu, "OnItemClicked", new ToolStripItemClickedEventArgs(menu.Items[1]));
                Raise(menu, "OnItemClicked", new ToolStripItemClickedEventArgs(menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "열기")));
                Assert.True(main.Visible);
            }
        }

        [Fact]
        public void EnterSearchesTheOpenPatientTabAndF5ClearsItsFiltersFirst()
        {
            using (var app = new SignApp())
            {
                MainViewer main = app.Start(Launch, "AutoUpdate");
                main.Show();
                var grid = Get<DataGridView>(main, "dgv_out");
                // Today's outpatient list holds two patients; the ids are sorted because the
                // list's order is not fixed.
                Assert.Equal(new[] { "00000001", "00000002" }, PatientIds(grid).OrderBy(id => id));

                Get<TextBox>(main, "txt_out_patid").Text = "00000002";
                // Enter, sent as '\r' to the patient tabs, searches the open tab using the id
                // typed in its box.
                Raise(Get<TabControl>(main, "tc_patlist"), "OnKeyPress", new KeyPressEventArgs('\r'));
                Assert.Equal(new[] { "00000002" }, PatientIds(grid));

                // F5 sent to the window clears the id box and searches again, so both patients
                // return.
                Raise(main, "OnKeyDown", new KeyEventArgs(Keys.F5));
                Assert.Equal("", Get<TextBox>(main, "txt_out_patid").Text);
                Assert.Equal(2, PatientIds(grid).Length);
            }
        }

        [Fact]
        public void InPatientSwitchListsThoseInTheWardWhateverTheDates()
        {
            using (var app = new SignApp())
            {
                MainViewer main = app.Start(Launch, "AutoUpdate");
                main.Show();
                Get<TabControl>(main, "tc_patlist").SelectedIndex = 1;
                var grid = Get<DataGridView>(main, "dgv_in");
                var check = Get<CheckBox>(main, "chk_I_list");

                // While the box is checked, both date pickers are disabled, and the search lists
                // only patient 00000004, who is in the ward across today.
                check.Checked = true;
                Assert.False(Get<DateTimePicker>(main, "dtp_from_in_date").Enabled || Get<DateTimePicker>(main, "dtp_in_date").Enabled);
                Click(main, "btn_in_search");
                // admitted three days ago, discharged in a week
                Assert.Equal(new[] { "00000004" }, PatientIds(grid));

                // Unchecking re-enables the pickers, and a search over their date range finds
                // nobody.
                check.Checked = false;
                Assert.True(Get<DateTimePicker>(main, "dtp_from_in_date").Enabled && Get<DateTimePicker>(main, "dtp_in_date").Enabled);
                Click(main, "btn_in_search");
                Assert.Empty(PatientIds(grid));
            }
        }

        [Fact]
        public void ManualSaveDateIsPickedOnlyWhileItsBoxIsChecked()
        {
            using (var app = new SignApp())
            {
                MainViewer main = app.Start(Launch, "AutoUpdate");
                var date = Get<DateTimePicker>(main, "dtsavedate");
                var time = Get<DateTimePicker>(main, "dtsavedate2");
                // Both pickers start on a past date, so the reset to today when the box is checked
                // can be seen.
                date.Value = time.Value = new DateTime(2024, 5, 2, 9, 30, 0);
                Get<CheckBox>(main, "chksavedate").Checked = true;
                Assert.True(date.Enabled && time.Enabled);
                // both start from now
                Assert.Equal(DateTime.Today, date.Value.Date);

                // Unchecking disables both pickers again.
                Get<CheckBox>(main, "chksavedate").Checked = false;
                Assert.False(date.Enabled || time.Enabled);
            }
        }
    }
}
