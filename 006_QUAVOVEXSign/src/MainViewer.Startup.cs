/*
 * Builds the main signing window and drives its patient lists. The constructor wires the viewer
 * control, fills the clinic combos, lays out and binds the grids, loads the form tree from the
 * e-form server and the saved layout, runs a first search, and on first display calls OpenRequest
 * and emr_jaitsign_btnClick. The tab Name kept in tc_patlist.Tag routes searches, resets and tree
 * clicks to one grid. Rows come from the EMR database through a query chosen by TEST_EMR_SERVER,
 * or from the static m_dgv_* demo grids when Global.DBconfirm is false. FillGrid copies results
 * into each grid's own bound table; FollowTableColumns and BindAgain keep grid columns in step
 * with that table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DORLERIO.eForm.NetUtility.Controller;
using DORLERIO.eForm.NetUtility.Dto;
using DORLERIO.eForm.NetUtility.RemoteAccess;
using DORLERIO.eForm.Viewer;
using QUAVOVEX.Sign.Class;
using QUAVOVEX.Sign.Dto;
using QUAVOVEX.Sign.Popup.Service;
using QUAVOVEX.Sign.Sql;

namespace QUAVOVEX.Sign
{
    public partial class MainViewer : Form
    {
        // Lists the other classes read as MainViewer.X
        public static Dictionary<string, string> dic_서식 = new Dictionary<string, string>();
        /// <summary>
        /// Maps clinic names to the codes the searches filter on. btn_search_Click turns the combo
        /// text into a code through it, and the tree click passes it to Global.Dao.ptsearch.
        /// </summary>
        public static Dictionary<string, string> deptcode = new Dictionary<string, string>();
        public static Dictionary<string, string> wardcode = new Dictionary<string, string>();
        public static Dictionary<string, string> drcode = new Dictionary<string, string>();
        public static List<string> printmodelist = new List<string>();
        public static WcfWebService webservice;
        /// <summary>
        /// Demo stores for offline use. DemoData.set_demodata fills the first three when
        /// Global.DBconfirm is false, and DemoList filters the DataTable bound to one of them on
        /// every search.
        /// </summary>
        public static DataGridView m_dgv_out = new DataGridView();
        public static DataGridView m_dgv_in = new DataGridView();
        public static DataGridView m_dgv_emergency = new DataGridView();
        public static DataGridView m_dgv_t = new DataGridView();
        public static DataGridView m_dgv_complete_doc = new DataGridView();
        public static List<codename> bottomlist = new List<codename>();
        public static List<codename> androidBottomlist = new List<codename>();
        public static List<CategoryItemDto> treeData = new List<CategoryItemDto>();
        /// <summary>
        /// An empty copy of the share-list table's columns. It is taken after BindAgain, so it
        /// carries the layout TableColumnIinit gave dgv_signlist_temshare.
        /// </summary>
        public static DataTable m_temp;

        public static class StaticClss
        {
            public static string ENC = "";
            public static string ENCKEY = "";
        }

        /// <summary>
        /// The window state left after the saved WINDOWSTATE is applied, taken before
        /// Tablat_mode_init runs.
        /// </summary>
        public FormWindowState win_state;
        private AxViewerCtrl _avc;
        /// <summary>
        /// Patient number of the current selection. It is cleared at each patient-list search and
        /// set again by a row click or a tree click.
        /// </summary>
        private string pat_id = "";
        /// <summary>
        /// Text of the form node last opened from the tree.
        /// </summary>
        private string sign_name = "";
        internal string str_result = "";
        /// <summary>
        /// Cleared, together with the autoset list selection, each time a form is opened from the
        /// tree.
        /// </summary>
        private Dictionary<string, string> autoset_currentdatalist = new Dictionary<string, string>();
        private AutoSetService _autoSetService;
        private Popup.drawing_popup _popupInstance;
        // the signed-document list: the tablet's layout (m_dgv_complete_doc) and an OCR-return launch's 작성현황
        private readonly DataGridView dgv_complete_doc = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };

        /// <summary>
        /// The order of steps matters: grid handles and layouts come before BindAgain, m_temp needs
        /// the rebound share table, and Config.LoadConfig receives the already bound grids and the
        /// filled tree.
        /// </summary>
        public MainViewer()
        {
            InitializeComponent();
            Global.mainform = this;

            _avc = axViewerCtrl1;
            _avc.OnError += axViewerCtrl1_OnError;
            _avc.OnProcess += axViewerCtrl1_OnProcess;
            SetViewerRunOption(Global.configData.dic_configData["CLIENT_SET|DUAL_MONITOR_INDEX"]);

            Global.cf = new Config_Favorite();

            Global.Dao.cb_clinic_init(cb_out_clinic_name, cb_in_clinic_name, cb_emergency_clinic_name);
            Global.Dao.cb_ward_init(new ComboBox());
            // Each clinic combo gets "전체" at index 0 and starts on it; btn_reset_Click puts the
            // same text back.
            foreach (ComboBox cb in new[] { cb_out_clinic_name, cb_in_clinic_name, cb_emergency_clinic_name })
            {
                cb.Items.Insert(0, "전체");
                cb.Text = "전체";
            }

            // Mono's DataGridView binds again (dropping its column settings) when its handle is made, adds
            // no column for one added to its bound table and keeps each column's place in the table from
            // when it was bound: make the handles first, follow the columns, bind again after the layout
            dgv_complete_doc.BindingContext = BindingContext;
            foreach (DataGridView dgv in new[] { dgv_out, dgv_in, dgv_emergency, dgv_doc_temp_save, dgv_signlist_temshare, dgv_complete_doc })
            {
                // Reading Handle forces the handle to be created now, before any columns or
                // binding, as the comment above needs; the value itself is not used.
                IntPtr handle = dgv.Handle;
                // The hook fires when TableColumnIinit binds the grid and subscribes once to that
                // table's column changes. BindAgain removes the hook before rebinding, so the same
                // table does not get a second subscription.
                dgv.DataSourceChanged += FollowTableColumns;
            }
            // After these calls each grid has a DataTable as its DataSource, which the casts in
            // BindAgain, the m_temp line and FillGrid all rely on.
            Common.TableColumnIinit(dgv_out, "O");
            Common.TableColumnIinit(dgv_in, "I");
            Common.TableColumnIinit(dgv_emergency, "E");
            Common.TableColumnIinit(dgv_doc_temp_save, "temp");
            Common.TableColumnIinit(dgv_signlist_temshare, "TS");
            // the signed-document list: its layout also goes to m_dgv_complete_doc
            Common.ReportColumnIinit(dgv_complete_doc, "S");
            // Rebinding waits until every layout exists, so the widths, visibility and cell styles
            // BindAgain copies back are the ones just set.
            foreach (DataGridView dgv in new[] { dgv_out, dgv_in, dgv_emergency, dgv_doc_temp_save, dgv_signlist_temshare, dgv_complete_doc })
                BindAgain(dgv);
            // Clone copies the columns only, with no rows.
            m_temp = (dgv_signlist_temshare.DataSource as DataTable).Clone();
            // Without a database, demo rows go into the static grids that DemoList then filters
            // for each search.
            if (!Global.DBconfirm)
                new DemoData().set_demodata(m_dgv_out, m_dgv_in, m_dgv_emergency);

            // the form tree: all categories and forms of the e-form server (repositoryServerURL as Config.IinitConfig
            // saved it); without an answer (null) TreeBindData2 shows its copy in doc_list
            string error;
            RemoteMethodUtility.SetServerApplicationUrl(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["repositoryServerURL"].Value, "", "");
            treeData = new CategoryController().GetListAllCategoryAndForm(new CategoryDto(), out error);
            // An error is only logged; startup goes on with whatever list came back.
            if (error != "")
                Logger.GetInstance().Log(LoggerLevel.Error, "GetListAllCategoryAndForm - " + error);
            // A null from TreeBindData2 becomes an empty list, so later readers of treeData need
            // no null check.
            treeData = treeView1.TreeBindData2(treeData, Global.configData.dic_configData["SERVER_SET|USER"], tree_ori, dic_서식) ?? new List<CategoryItemDto>();

            Config.LoadConfig(tc_patlist, dgv_out, dgv_in, dgv_emergency, treeView1);
            // Width and height are applied only when their config values are non-empty; an empty
            // value keeps the designer size.
            if (Global.configData.dic_configData["CLIENT_SET|WIDTH"] != "")
                Width = Convert.ToInt32(Global.configData.dic_configData["CLIENT_SET|WIDTH"]);
            if (Global.configData.dic_configData["CLIENT_SET|HEIGHT"] != "")
                Height = Convert.ToInt32(Global.configData.dic_configData["CLIENT_SET|HEIGHT"]);
            // Unlike width and height, the three splitter values are converted with no empty
            // check, so these keys must hold integers.
            splitContainer2.SplitterDistance = Convert.ToInt32(Global.configData.dic_configData["SPLITTER_BIG"]);
            splitContainer1.SplitterDistance = Convert.ToInt32(Global.configData.dic_configData["SPLITTER_SMALL"]);
            splitContainer3.SplitterDistance = Convert.ToInt32(Global.configData.dic_configData["SPLITTER_SMALL_2"]);
            if (Global.configData.dic_configData["WINDOWSTATE"] == "max")
                WindowState = FormWindowState.Maximized;
            win_state = WindowState;
            Common.Tablat_mode_init(this, splitContainer2);

            _autoSetService = new AutoSetService();
            // _autoSetService exists before this first ReadAutoSet; txtSearchautoset_TextChanged
            // calls ReadAutoSet again later.
            ReadAutoSet();

            webservice = new WcfWebService();
            WebServiceSwitch();

            noti.Visible = true;
            backgroundWorker1.RunWorkerAsync();
            // The first search reads tc_patlist.Tag.ToString(), so Tag must already hold a tab
            // name at this point.
            btn_search_Click(this, EventArgs.Empty);
            // once the window is up: the launch request's patient and form, or an OCR-return launch's 작성현황
            Shown += (s, e) => { OpenRequest(); emr_jaitsign_btnClick(); };
        }

        /// <summary>
        /// Searches the list of the tab named in tc_patlist.Tag with that tab's filters.
        /// </summary>
        private void btn_search_Click(object sender, EventArgs e)
        {
            // Tag matches the Name of the selected tab, because tc_patlist_SelectedIndexChanged
            // keeps them equal.
            string tab = tc_patlist.Tag.ToString();
            // The temp-save tab reads local files and the share tab reads today's shares; neither
            // uses the patient-tab filters.
            if (tab == tp_doc_temp_save.Name)
            {
                FillGrid(dgv_doc_temp_save, TempSaveList());
                return;
            }
            if (tab == tb_temshare_doc.Name)
            {
                FillGrid(dgv_signlist_temshare, Global.Dao.doc_temshare_save_select("", DateTime.Now.ToString("yyyy-MM-dd")));
                return;
            }

            DataGridView dgv;
            ComboBox cb;
            // name and age start empty because only the outpatient tab has those boxes; the other
            // tabs pass them as empty strings.
            string type, from, to, patid, name = "", age = "";
            if (tab == tp_out.Name)
            {
                dgv = dgv_out; cb = cb_out_clinic_name; type = "O";
                from = dtp_from_out_date.Value.ToString("yyyy-MM-dd");
                to = dtp_out_date.Value.ToString("yyyy-MM-dd");
                patid = txt_out_patid.Text.Trim();
                name = txt_out_name.Text.Trim();
                age = txt_out_age.Text.Trim();
            }
            else if (tab == tp_in.Name)
            {
                // 재원: no dates, the patients admitted today
                dgv = dgv_in; cb = cb_in_clinic_name; type = "I";
                // When chk_I_list is checked both dates are empty. An empty from also turns off
                // DemoList's date test, so offline every matching demo row is kept.
                from = chk_I_list.Checked ? "" : dtp_from_in_date.Value.ToString("yyyy-MM-dd");
                to = chk_I_list.Checked ? "" : dtp_in_date.Value.ToString("yyyy-MM-dd");
                patid = txt_in_patid.Text.Trim();
            }
            else if (tab == tp_emergency.Name)
            {
                dgv = dgv_emergency; cb = cb_emergency_clinic_name; type = "E";
                from = dtp_from_emegency_date.Value.ToString("yyyy-MM-dd");
                to = dtp_emegency_date.Value.ToString("yyyy-MM-dd");
                patid = txt_emegency_patid.Text.Trim();
            }
            else
                return;
            // A null code from Cb_NameToCode becomes "", which DemoList treats as no clinic
            // filter.
            string dept = Common.Cb_NameToCode(cb.Text, deptcode) ?? "";

            // Cleared before refilling so the patient of the old list is not carried over; a row
            // click sets it again.
            pat_id = "";
            if (!Global.DBconfirm)
            {
                FillGrid(dgv, DemoList(type, from, to, dept, patid, name));
                return;
            }
            string resultString;
            // ExcuteQuery reports through resultString. Only the exact text "성공" counts as
            // success; any other text is logged, shown to the user, and leaves the grid as it was.
            DataTableCollection tables = Global.emr_db_com.ExcuteQuery(PatientListQuery(type, from, to, dept, patid, name, age), out resultString);
            if (resultString != "성공")
            {
                Logger.GetInstance().Log(LoggerLevel.Debug, "btn_search_Click() - " + resultString);
                MessageBox.Show(resultString);
                return;
            }
            // Only the first table of the result is shown.
            FillGrid(dgv, tables[0]);
        }

        /// <summary>
        /// Puts the filters of the tab named in tc_patlist.Tag back to today and nothing, then searches.
        /// </summary>
        private void btn_reset_Click(object sender, EventArgs e)
        {
            string tab = tc_patlist.Tag.ToString();
            if (tab == tp_out.Name)
            {
                // Both pickers are set to now, so the next search covers today only, since dates
                // are passed as yyyy-MM-dd.
                dtp_from_out_date.Value = dtp_out_date.Value = DateTime.Now;
                cb_out_clinic_name.Text = "전체";
                txt_out_patid.Text = txt_out_name.Text = txt_out_age.Text = "";
            }
            else if (tab == tp_in.Name)
            {
                dtp_from_in_date.Value = dtp_in_date.Value = DateTime.Now;
                cb_in_clinic_name.Text = "전체";
                txt_in_patid.Text = "";
                // Unchecking chk_I_list brings the date range back into the inpatient search.
                chk_I_list.Checked = false;
            }
            else if (tab == tp_emergency.Name)
            {
                dtp_from_emegency_date.Value = dtp_emegency_date.Value = DateTime.Now;
                cb_emergency_clinic_name.Text = "전체";
                txt_emegency_patid.Text = "";
            }
            // The reset always ends with a search of the same tab.
            btn_search_Click(sender, e);
        }

        /// <summary>
        /// The patient-list query of the site's EMR, as Service.selMiddleList4 builds it for the tablet.
        /// </summary>
        private static string PatientListQuery(string type, string from, string to, string dept, string patid, string name, string age)
        {
            // The TEST_EMR_SERVER value picks the Sql class, then type picks the query: "O" gives
            // 외래리스트, "I" gives 입원리스트, and any other type, such as "E", gives 수술리스트. Every case
            // passes false as the first argument.
            switch (Global.configData.dic_configData["TEST_EMR_SERVER"])
            {
                case "중외": { var q = new SqlLoad(); return type == "O" ? q.외래리스트(false, from, to, dept, patid, name, age) : type == "I" ? q.입원리스트(false, from, to, dept, patid, name, age) : q.수술리스트(false, from, to, dept, patid, name, age); }
                case "k": { var q = new Sql_k(); return type == "O" ? q.외래리스트(false, from, to, dept, patid, name, age) : type == "I" ? q.입원리스트(false, from, to, dept, patid, name, age) : q.수술리스트(false, from, to, dept, patid, name, age); }
                case "이원": { var q = new Sql_lanlera(); return type == "O" ? q.외래리스트(false, from, to, dept, patid, name, age) : type == "I" ? q.입원리스트(false, from, to, dept, patid, name, age) : q.수술리스트(false, from, to, dept, patid, name, age); }
                case "지누스": { var q = new Sql_ginus(); return type == "O" ? q.외래리스트(false, from, to, dept, patid, name, age) : type == "I" ? q.입원리스트(false, from, to, dept, patid, name, age) : q.수술리스트(false, from, to, dept, patid, name, age); }
                case "아미스": { var q = new Sql_amis(); return type == "O" ? q.외래리스트(false, from, to, dept, patid, name, age) : type == "I" ? q.입원리스트(false, from, to, dept, patid, name, age) : q.수술리스트(false, from, to, dept, patid, name, age); }
                case "엠에스": { var q = new Sql_ms(); return type == "O" ? q.외래리스트(false, from, to, dept, patid, name, age) : type == "I" ? q.입원리스트(false, from, to, dept, patid, name, age) : q.수술리스트(false, from, to, dept, patid, name, age); }
                case "비트": { var q = new Sql_bit(); return type == "O" ? q.외래리스트(false, from, to, dept, patid, name, age) : type == "I" ? q.입원리스트(false, from, to, dept, patid, name, age) : q.수술리스트(false, from, to, dept, patid, name, age); }
                case "sim": { var q = new Sql_sim(); return type == "O" ? q.외래리스트(false, from, to, dept, patid, name, age) : type == "I" ? q.입원리스트(false, from, to, dept, patid, name, age) : q.수술리스트(false, from, to, dept, patid, name, age); }
                case "test": { var q = new Sql_test(); return type == "O" ? q.외래리스트(false, from, to, dept, patid, name, age) : type == "I" ? q.입원리스트(false, from, to, dept, patid, name, age) : q.수술리스트(false, from, to, dept, patid, name, age); }
                case "네오": { var q = new Sql_neo(); return type == "O" ? q.외래리스트(false, from, to, dept, patid, name, age) : type == "I" ? q.입원리스트(false, from, to, dept, patid, name, age) : q.수술리스트(false, from, to, dept, patid, name, age); }
                case "이온엠": { var q = new Sql_eonm(); return type == "O" ? q.외래리스트(false, from, to, dept, patid, name, age) : type == "I" ? q.입원리스트(false, from, to, dept, patid, name, age) : q.수술리스트(false, from, to, dept, patid, name, age); }
                case "이메디": { var q = new Sql_emedi(); return type == "O" ? q.외래리스트(false, from, to, dept, patid, name, age) : type == "I" ? q.입원리스트(false, from, to, dept, patid, name, age) : q.수술리스트(false, from, to, dept, patid, name, age); }
            }
            // An unlisted server value gives an empty query string, which btn_search_Click hands
            // to ExcuteQuery as it is.
            return "";
        }

        /// <summary>
        /// Offline: the demo patients kept in m_dgv_*, filtered as Service.selMiddleList4 filters them.
        /// </summary>
        private static DataTable DemoList(string type, string from, string to, string dept, string patid, string name)
        {
            // "O" takes the outpatient demo grid, "I" the inpatient one, and any other letter the
            // emergency one, each with its own date column below.
            DataTable src = (type == "O" ? m_dgv_out : type == "I" ? m_dgv_in : m_dgv_emergency).DataSource as DataTable;
            string dateColumn = type == "O" ? "진료일" : type == "I" ? "입원일" : "수술일자";
            // Clone gives the same columns with no rows, so ImportRow can copy the matching rows
            // across.
            DataTable dt = src.Clone();
            foreach (DataRow row in src.Rows)
            {
                // patid and name match anywhere in the value (Contains), while dept must equal
                // DEPT exactly. Each empty filter lets every row through.
                if (patid != "" && !row["환자번호"].ToString().Contains(patid)) continue;
                if (name != "" && !row["성명"].ToString().Contains(name)) continue;
                if (dept != "" && row["DEPT"].ToString() != dept) continue;
                // Dates compare as ordinal strings, which orders yyyy-MM-dd text correctly. A row
                // is kept when from ≤ date ≤ to, both ends inclusive; an empty from skips the
                // test.
                if (from != "" && (string.CompareOrdinal(row[dateColumn].ToString(), from) < 0 || string.CompareOrdinal(row[dateColumn].ToString(), to) > 0)) continue;
                dt.ImportRow(row);
            }
            return dt;
        }

        /// <summary>
        /// The local temp saves in doc_temp_save, one row per file, with the keys of its rowdata as columns.
        /// </summary>
        private DataTable TempSaveList()
        {
            // The result starts with the grid's own columns, so FillGrid finds them; keys found in
            // the files add further columns.
            DataTable dt = (dgv_doc_temp_save.DataSource as DataTable).Clone();
            // Files are read from doc_temp_save under the startup folder. If the folder is
            // missing, the result is an empty table that is still sorted.
            DirectoryInfo di = new DirectoryInfo(Application.StartupPath + @"\doc_temp_save");
            if (di.Exists)
            {
                using (Crypttxt crypt = new Crypttxt())
                {
                    foreach (FileInfo fi in di.GetFiles())
                    {
                        DataRow r = dt.NewRow();
                        // Each file is decrypted and only the text before "/rowdata is used. It is
                        // a run of key:"value pieces joined by ",": a:"1",b:"2 splits into a:"1
                        // and b:"2, and then into key a with value 1 and key b with value 2.
                        string rowdata = crypt.DESDeCrypt(File.ReadAllText(fi.FullName)).Split(new string[] { "\"/rowdata" }, StringSplitOptions.None)[0];
                        foreach (string item in rowdata.Split(new string[] { "\"," }, StringSplitOptions.None))
                        {
                            string[] s = item.Split(new string[] { ":\"" }, StringSplitOptions.None);
                            // Pieces without a :" separator are skipped, and so is the Sel key, so
                            // a file's Sel value never reaches the row.
                            if (s.Length < 2 || s[0] == "Sel") continue;
                            // A key the table lacks becomes a new column here; FillGrid later adds
                            // such columns to the grid hidden.
                            if (!dt.Columns.Contains(s[0])) dt.Columns.Add(s[0]);
                            r[s[0]] = s[1];
                            // A dept value is also copied into 진료과 so that column shows it.
                            if (s[0] == "dept") r["진료과"] = s[1];
                        }
                        // 파일위치 keeps each row's full file path.
                        r["파일위치"] = fi.FullName;
                        dt.Rows.Add(r);
                    }
                }
            }
            // ToTable builds a new table from the view, so its rows already come out in 최초임시저장
            // descending order.
            dt.DefaultView.Sort = "최초임시저장 DESC";
            return dt.DefaultView.ToTable();
        }

        /// <summary>
        /// Fills the grid's own table (its layout from Common.TableColumnIinit) with the rows of src;
        /// columns the layout lacks are added hidden.
        /// </summary>
        private static void FillGrid(DataGridView dgv, DataTable src)
        {
            // The grid's own table is cleared and refilled rather than replaced, so the DataSource
            // and the column settings BindAgain restored stay in place.
            DataTable dt = dgv.DataSource as DataTable;
            dt.Rows.Clear();
            // A null src leaves the grid empty.
            if (src != null)
            {
                foreach (DataColumn c in src.Columns)
                {
                    // Each source column the table lacks is added to the bound table. The grid
                    // column then exists, whether the grid made it or the FollowTableColumns hook
                    // did, and is hidden.
                    if (dt.Columns.Contains(c.ColumnName)) continue;
                    dt.Columns.Add(c.ColumnName);
                    dgv.Columns[c.ColumnName].Visible = false;
                }
                foreach (DataRow row in src.Rows)
                {
                    DataRow r = dt.NewRow();
                    // Values are copied by column name, so the source column order need not match
                    // the grid's.
                    foreach (DataColumn c in src.Columns)
                        r[c.ColumnName] = row[c];
                    dt.Rows.Add(r);
                }
            }
            // the patient of the first row is the current one, as .NET's grid makes it (Mono's does not)
            if (dgv.CurrentCell == null && dgv.Rows.Count > 0)
                dgv.CurrentCell = dgv.Rows[0].Cells[0];
            Common.TableColumnRowWidth_AutoSize(dgv);
        }

        /// <summary>
        /// Runs on DataSourceChanged and subscribes to the column collection of the grid's table.
        /// An added column gets a text column bound by its name when the grid has none; a removed
        /// column drops the grid column of that name. The new DataSource must be a DataTable when
        /// this runs.
        /// </summary>
        private static void FollowTableColumns(object sender, EventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;
            (dgv.DataSource as DataTable).Columns.CollectionChanged += (s, ce) =>
            {
                string name = ((DataColumn)ce.Element).ColumnName;
                if (ce.Action == CollectionChangeAction.Add && !dgv.Columns.Contains(name))
                    dgv.Columns.Add(new DataGridViewTextBoxColumn { Name = name, DataPropertyName = name, HeaderText = name });
                else if (ce.Action == CollectionChangeAction.Remove && dgv.Columns.Contains(name))
                    dgv.Columns.Remove(name);
            };
        }

        private static void BindAgain(DataGridView dgv)
        {
            // Unhooked first, because the null assignment and re-assignment below would otherwise
            // fire it again, with a null source and then with a second subscription to the same
            // table.
            dgv.DataSourceChanged -= FollowTableColumns;
            // Columns are cloned because Clear below removes the originals from the grid.
            Dictionary<string, DataGridViewColumn> layout = dgv.Columns.Cast<DataGridViewColumn>().ToDictionary(c => c.Name, c => (DataGridViewColumn)c.Clone());
            object source = dgv.DataSource;
            dgv.DataSource = null;
            dgv.Columns.Clear();
            dgv.DataSource = source;
            foreach (DataGridViewColumn c in dgv.Columns)
            {
                // Every column made by the rebinding is looked up by name in the old layout, so
                // each one must have been in the grid before.
                c.Width = layout[c.Name].Width;
                c.Visible = layout[c.Name].Visible;
                c.DefaultCellStyle = layout[c.Name].DefaultCellStyle;
            }
        }

        /// <summary>
        /// Left click on a form opens it in the viewer for the patient selected in the list; right
        /// click opens the favourites menu for the node.
        /// </summary>
        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // The node goes in cms.Tag so the favourites menu knows which node it was opened
                // for.
                cms.Tag = e.Node;
                cms.Show(treeView1, e.Location);
                return;
            }
            // Top-level nodes open nothing on a left click; the Tag of a deeper node is the form
            // key passed to CreateFosStringForServer.
            if (e.Node.Level == 0)
                return;

            // Only the three patient tabs can supply a patient. On the temp-save or share tab dgv
            // stays null, and the message is shown instead.
            DataGridView dgv = null;
            if (tc_patlist.Tag.ToString() == tp_out.Name) dgv = dgv_out;
            else if (tc_patlist.Tag.ToString() == tp_in.Name) dgv = dgv_in;
            else if (tc_patlist.Tag.ToString() == tp_emergency.Name) dgv = dgv_emergency;
            if (dgv == null || dgv.CurrentCell == null || dgv.SelectedCells.Count == 0)
            {
                MessageBox.Show("환자를 선택해주십시오.");
                return;
            }
            // Any failure while opening is logged in full, and only its message is shown to the
            // user.
            try
            {
                autosetlist.ClearSelected();
                autoset_currentdatalist.Clear();
                sign_name = e.Node.Text;
                // The patient comes from the current row's 환자번호 cell, so every patient grid needs
                // that column.
                pat_id = dgv.CurrentCell.OwningRow.Cells["환자번호"].Value.ToString();
                FosData r_Data = new FosData();
                Global.Dao.ptsearch(r_Data, dgv, deptcode);
                _avc.OpenFos(ConsentManager.CreateFosStringForServer(e.Node.Tag.ToString(), r_Data));
                _avc.OpenDualViewer();
            }
            catch (Exception ex)
            {
                Logger.GetInstance().Log(LoggerLevel.Error, $"{ex}");
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Marks the clicked row as the selected one (Sel) and takes its patient, as ExeDataSend does for row 0.
        /// </summary>
        private void dgv_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            // Header clicks (row -1) change nothing.
            if (e.RowIndex == -1)
                return;
            // Sel becomes true on the clicked row and false on every other row, so at most one row
            // is marked.
            foreach (DataGridViewRow row in dgv.Rows)
                row.Cells["Sel"].Value = row.Index == e.RowIndex;
            pat_id = dgv.Rows[e.RowIndex].Cells["환자번호"].Value.ToString();
        }

        private void tc_patlist_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Tag holds the selected tab's Name for the search, reset and tree-click code. Only
            // the temp-save tab searches at once when it is selected.
            tc_patlist.Tag = tc_patlist.SelectedTab.Name;
            if (tc_patlist.SelectedTab == tp_doc_temp_save)
                btn_search_Click(sender, e);
        }

        private void txtSearchFavorite_TextChanged(object sender, EventArgs e)
        {
            Common.TreeSearch(treeView1, txtSearchFavorite.Text, tree_ori);
        }

        private void txtSearchautoset_TextChanged(object sender, EventArgs e)
        {
            // Each change to the search text reloads the autoset list.
            ReadAutoSet();
        }

        /// <summary>
        /// Hands the viewer control its run options from the config: the monitor of the dual viewer,
        /// the zoom (a Global.dic_zoom value) and the last pen it reported (Config.SetLastPen).
        /// </summary>
        private void SetViewerRunOption(string dualMonitorIndex)
        {
            axViewerCtrl1.SetRunOption("DUAL_MONITOR_INDEX", dualMonitorIndex);
            axViewerCtrl1.SetRunOption("ZOOMRATE", Global.configData.dic_configData["ZOOMRATE"]);
            axViewerCtrl1.SetRunOption("LAST_PEN_DRAWING", Global.configData.dic_configData["LAST_PEN_DRAWING"]);
        }

        /// <summary>
        /// 작성현황 of an OcrReturnUpdate launch: in a window, the signed documents of the launch's form, day and
        /// sequence (Config.ArgsConfig's chart_code, pat_type_date, pat_type_seq) as the vendor's
        /// 사인리스트_ocrreturn query returns them.
        /// </summary>
        private void btn_report_Click2(object sender, EventArgs e)
        {
            // Only five server values have this query. For any other value the click does nothing,
            // and each query builder gets two empty strings.
            string sql;
            switch (Global.configData.dic_configData["TEST_EMR_SERVER"])
            {
                case "지누스": sql = new Sql_ginus().사인리스트_ocrreturn_지누스("", ""); break;
                case "비트": sql = new Sql_bit().사인리스트_ocrreturn("", ""); break;
                case "엠에스": sql = new Sql_ms().사인리스트_ocrreturn("", ""); break;
                case "sim": sql = new Sql_sim().사인리스트_ocrreturn("", ""); break;
                case "test": sql = new Sql_test().사인리스트_ocrreturn("", ""); break;
                default: return;
            }
            string resultString;
            DataTableCollection tables = Global.emr_db_com.ExcuteQuery(sql, out resultString);
            if (resultString != "성공")
            {
                Logger.GetInstance().Log(LoggerLevel.Debug, "btn_report_Click2() - " + resultString);
                MessageBox.Show(resultString);
                return;
            }
            // A new window is made on each click, but it holds the same dgv_complete_doc control.
            // Adding the control to this window takes it out of any earlier report window.
            Form report = new Form { Name = "작성현황", Text = "작성현황", Width = 1000, Height = 500, StartPosition = FormStartPosition.CenterParent };
            report.Controls.Add(dgv_complete_doc);
            FillGrid(dgv_complete_doc, tables[0]);
            // Show(this) opens the report modeless and owned by this window.
            report.Show(this);
        }
    }
}
