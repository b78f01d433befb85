namespace QUAVOVEX.Sign
{
    partial class MainViewer
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.tc_patlist = new System.Windows.Forms.TabControl();
            this.tp_out = new System.Windows.Forms.TabPage();
            this.tp_in = new System.Windows.Forms.TabPage();
            this.tp_emergency = new System.Windows.Forms.TabPage();
            this.tp_doc_temp_save = new System.Windows.Forms.TabPage();
            this.tb_temshare_doc = new System.Windows.Forms.TabPage();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel5 = new System.Windows.Forms.FlowLayoutPanel();
            this.dgv_out = new System.Windows.Forms.DataGridView();
            this.dgv_in = new System.Windows.Forms.DataGridView();
            this.dgv_emergency = new System.Windows.Forms.DataGridView();
            this.dgv_doc_temp_save = new System.Windows.Forms.DataGridView();
            this.dgv_signlist_temshare = new System.Windows.Forms.DataGridView();
            this.dtp_from_out_date = new System.Windows.Forms.DateTimePicker();
            this.dtp_out_date = new System.Windows.Forms.DateTimePicker();
            this.cb_out_clinic_name = new System.Windows.Forms.ComboBox();
            this.txt_out_patid = new System.Windows.Forms.TextBox();
            this.txt_out_name = new System.Windows.Forms.TextBox();
            this.txt_out_age = new System.Windows.Forms.TextBox();
            this.btn_out_search = new System.Windows.Forms.Button();
            this.btn_out_reset = new System.Windows.Forms.Button();
            this.dtp_from_in_date = new System.Windows.Forms.DateTimePicker();
            this.dtp_in_date = new System.Windows.Forms.DateTimePicker();
            this.cb_in_clinic_name = new System.Windows.Forms.ComboBox();
            this.txt_in_patid = new System.Windows.Forms.TextBox();
            this.chk_I_list = new System.Windows.Forms.CheckBox();
            this.btn_in_search = new System.Windows.Forms.Button();
            this.btn_in_reset = new System.Windows.Forms.Button();
            this.dtp_from_emegency_date = new System.Windows.Forms.DateTimePicker();
            this.dtp_emegency_date = new System.Windows.Forms.DateTimePicker();
            this.cb_emergency_clinic_name = new System.Windows.Forms.ComboBox();
            this.txt_emegency_patid = new System.Windows.Forms.TextBox();
            this.btn_emegency_search = new System.Windows.Forms.Button();
            this.btn_emegency_reset = new System.Windows.Forms.Button();
            this.btn_temp_save_open = new System.Windows.Forms.Button();
            this.btn_doc_temp_save_del = new System.Windows.Forms.Button();
            this.roundedButton2 = new System.Windows.Forms.Button();
            this.btn_doc_temshare_search = new System.Windows.Forms.Button();
            this.btn_delete = new System.Windows.Forms.Button();
            this.tc_autoset_favorite = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.txtSearchFavorite = new System.Windows.Forms.TextBox();
            this.picbox_searchRefresh = new System.Windows.Forms.PictureBox();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.tree_ori = new System.Windows.Forms.TreeView();
            this.flowLayoutPanel6 = new System.Windows.Forms.FlowLayoutPanel();
            this.txtSearchautoset = new System.Windows.Forms.TextBox();
            this.btnAutoSetAdd = new System.Windows.Forms.Button();
            this.btnAutoSetEdit = new System.Windows.Forms.Button();
            this.btnAutoSetDelete = new System.Windows.Forms.Button();
            this.autosetlist = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this.btn_complete = new System.Windows.Forms.Button();
            this.btn_temp_save = new System.Windows.Forms.Button();
            this.btn_temshare_doc = new System.Windows.Forms.Button();
            this.roundedButton1 = new System.Windows.Forms.Button();
            this.btn_drawing = new System.Windows.Forms.Button();
            this.btn_cynevo_extract = new System.Windows.Forms.Button();
            this.btn_initSetting = new System.Windows.Forms.Button();
            this.btn_setting = new System.Windows.Forms.Button();
            this.btnASCall = new System.Windows.Forms.Button();
            this.chksavedate = new System.Windows.Forms.CheckBox();
            this.dtsavedate = new System.Windows.Forms.DateTimePicker();
            this.dtsavedate2 = new System.Windows.Forms.DateTimePicker();
            this.axViewerCtrl1 = new DORLERIO.eForm.Viewer.AxViewerCtrl();
            this.cms = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.noti = new System.Windows.Forms.NotifyIcon(this.components);
            this.noti_menu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this.tc_patlist.SuspendLayout();
            this.tc_autoset_favorite.SuspendLayout();
            this.tableLayoutPanel9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_out)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_in)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_emergency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_doc_temp_save)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_signlist_temshare)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picbox_searchRefresh)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer2 : patient lists and forms on the left, the viewer on the right
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Panel1.Controls.Add(this.splitContainer1);
            this.splitContainer2.Panel2.Controls.Add(this.axViewerCtrl1);
            this.splitContainer2.Size = new System.Drawing.Size(1484, 961);
            this.splitContainer2.SplitterDistance = 900;
            // 
            // splitContainer1 : patient tabs above, forms and actions below
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.tc_patlist);
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer3);
            this.splitContainer1.Size = new System.Drawing.Size(900, 961);
            this.splitContainer1.SplitterDistance = 500;
            // 
            // splitContainer3 : form tree and auto-set on the left, actions on the right
            // 
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.Name = "splitContainer3";
            this.splitContainer3.Panel1.Controls.Add(this.tc_autoset_favorite);
            this.splitContainer3.Panel2.Controls.Add(this.tableLayoutPanel9);
            this.splitContainer3.Size = new System.Drawing.Size(900, 457);
            this.splitContainer3.SplitterDistance = 500;
            // 
            // tc_patlist
            // 
            this.tc_patlist.Controls.Add(this.tp_out);
            this.tc_patlist.Controls.Add(this.tp_in);
            this.tc_patlist.Controls.Add(this.tp_emergency);
            this.tc_patlist.Controls.Add(this.tp_doc_temp_save);
            this.tc_patlist.Controls.Add(this.tb_temshare_doc);
            this.tc_patlist.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tc_patlist.Name = "tc_patlist";
            this.tc_patlist.SelectedIndex = 0;
            this.tc_patlist.Tag = "tp_out";
            this.tc_patlist.SelectedIndexChanged += new System.EventHandler(this.tc_patlist_SelectedIndexChanged);
            this.tc_patlist.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tc_patlist_KeyPress);
            // 
            // tp_out
            // 
            this.tp_out.Controls.Add(this.dgv_out);
            this.tp_out.Controls.Add(this.flowLayoutPanel1);
            this.tp_out.Name = "tp_out";
            this.tp_out.Text = "외래";
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.dtp_from_out_date, this.dtp_out_date, this.cb_out_clinic_name, this.txt_out_patid, this.txt_out_name, this.txt_out_age, this.btn_out_search, this.btn_out_reset});
            this.dtp_from_out_date.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtp_from_out_date.Name = "dtp_from_out_date";
            this.dtp_from_out_date.Size = new System.Drawing.Size(110, 21);
            this.dtp_out_date.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtp_out_date.Name = "dtp_out_date";
            this.dtp_out_date.Size = new System.Drawing.Size(110, 21);
            this.cb_out_clinic_name.Name = "cb_out_clinic_name";
            this.cb_out_clinic_name.Size = new System.Drawing.Size(120, 20);
            this.txt_out_patid.Name = "txt_out_patid";
            this.txt_out_patid.Size = new System.Drawing.Size(90, 21);
            this.txt_out_name.Name = "txt_out_name";
            this.txt_out_name.Size = new System.Drawing.Size(80, 21);
            this.txt_out_age.Name = "txt_out_age";
            this.txt_out_age.Size = new System.Drawing.Size(40, 21);
            this.btn_out_search.Name = "btn_out_search";
            this.btn_out_search.Text = "조회";
            this.btn_out_search.Click += new System.EventHandler(this.btn_search_Click);
            this.btn_out_reset.Name = "btn_out_reset";
            this.btn_out_reset.Text = "초기화";
            this.btn_out_reset.Click += new System.EventHandler(this.btn_reset_Click);
            // 
            // tp_in
            // 
            this.tp_in.Controls.Add(this.dgv_in);
            this.tp_in.Controls.Add(this.flowLayoutPanel2);
            this.tp_in.Name = "tp_in";
            this.tp_in.Text = "입원";
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel2.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.dtp_from_in_date, this.dtp_in_date, this.cb_in_clinic_name, this.txt_in_patid, this.chk_I_list, this.btn_in_search, this.btn_in_reset});
            this.dtp_from_in_date.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtp_from_in_date.Name = "dtp_from_in_date";
            this.dtp_from_in_date.Size = new System.Drawing.Size(110, 21);
            this.dtp_in_date.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtp_in_date.Name = "dtp_in_date";
            this.dtp_in_date.Size = new System.Drawing.Size(110, 21);
            this.cb_in_clinic_name.Name = "cb_in_clinic_name";
            this.cb_in_clinic_name.Size = new System.Drawing.Size(120, 20);
            this.txt_in_patid.Name = "txt_in_patid";
            this.txt_in_patid.Size = new System.Drawing.Size(90, 21);
            this.chk_I_list.AutoSize = true;
            this.chk_I_list.Name = "chk_I_list";
            this.chk_I_list.Text = "재원";
            this.chk_I_list.CheckedChanged += new System.EventHandler(this.chk_I_list_CheckedChanged);
            this.btn_in_search.Name = "btn_in_search";
            this.btn_in_search.Text = "조회";
            this.btn_in_search.Click += new System.EventHandler(this.btn_search_Click);
            this.btn_in_reset.Name = "btn_in_reset";
            this.btn_in_reset.Text = "초기화";
            this.btn_in_reset.Click += new System.EventHandler(this.btn_reset_Click);
            // 
            // tp_emergency
            // 
            this.tp_emergency.Controls.Add(this.dgv_emergency);
            this.tp_emergency.Controls.Add(this.flowLayoutPanel3);
            this.tp_emergency.Name = "tp_emergency";
            this.tp_emergency.Text = "수술";
            this.flowLayoutPanel3.AutoSize = true;
            this.flowLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel3.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.dtp_from_emegency_date, this.dtp_emegency_date, this.cb_emergency_clinic_name, this.txt_emegency_patid, this.btn_emegency_search, this.btn_emegency_reset});
            this.dtp_from_emegency_date.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtp_from_emegency_date.Name = "dtp_from_emegency_date";
            this.dtp_from_emegency_date.Size = new System.Drawing.Size(110, 21);
            this.dtp_emegency_date.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtp_emegency_date.Name = "dtp_emegency_date";
            this.dtp_emegency_date.Size = new System.Drawing.Size(110, 21);
            this.cb_emergency_clinic_name.Name = "cb_emergency_clinic_name";
            this.cb_emergency_clinic_name.Size = new System.Drawing.Size(120, 20);
            this.txt_emegency_patid.Name = "txt_emegency_patid";
            this.txt_emegency_patid.Size = new System.Drawing.Size(90, 21);
            this.btn_emegency_search.Name = "btn_emegency_search";
            this.btn_emegency_search.Text = "조회";
            this.btn_emegency_search.Click += new System.EventHandler(this.btn_search_Click);
            this.btn_emegency_reset.Name = "btn_emegency_reset";
            this.btn_emegency_reset.Text = "초기화";
            this.btn_emegency_reset.Click += new System.EventHandler(this.btn_reset_Click);
            // 
            // tp_doc_temp_save
            // 
            this.tp_doc_temp_save.Controls.Add(this.dgv_doc_temp_save);
            this.tp_doc_temp_save.Controls.Add(this.flowLayoutPanel4);
            this.tp_doc_temp_save.Name = "tp_doc_temp_save";
            this.tp_doc_temp_save.Text = "임시저장";
            this.flowLayoutPanel4.AutoSize = true;
            this.flowLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel4.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.btn_temp_save_open, this.btn_doc_temp_save_del, this.roundedButton2});
            this.btn_temp_save_open.Name = "btn_temp_save_open";
            this.btn_temp_save_open.Text = "열기";
            this.btn_temp_save_open.Click += new System.EventHandler(this.btn_temp_save_open_Click);
            this.btn_doc_temp_save_del.Name = "btn_doc_temp_save_del";
            this.btn_doc_temp_save_del.Text = "삭제";
            this.btn_doc_temp_save_del.Click += new System.EventHandler(this.btn_doc_temp_save_del_Click);
            this.roundedButton2.AutoSize = true;
            this.roundedButton2.Name = "roundedButton2";
            this.roundedButton2.Text = "보험구분변경";
            this.roundedButton2.Click += new System.EventHandler(this.roundedButton1_Click_1);
            // 
            // tb_temshare_doc
            // 
            this.tb_temshare_doc.Controls.Add(this.dgv_signlist_temshare);
            this.tb_temshare_doc.Controls.Add(this.flowLayoutPanel5);
            this.tb_temshare_doc.Name = "tb_temshare_doc";
            this.tb_temshare_doc.Text = "임시공유";
            this.flowLayoutPanel5.AutoSize = true;
            this.flowLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel5.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.btn_doc_temshare_search, this.btn_delete});
            this.btn_doc_temshare_search.Name = "btn_doc_temshare_search";
            this.btn_doc_temshare_search.Text = "조회";
            this.btn_doc_temshare_search.Click += new System.EventHandler(this.btn_search_Click);
            this.btn_delete.Name = "btn_delete";
            this.btn_delete.Text = "삭제";
            this.btn_delete.Click += new System.EventHandler(this.btn_delete_Click);
            // 
            // patient and temp-save grids
            // 
            this.dgv_out.AllowUserToAddRows = false;
            this.dgv_out.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgv_out.Name = "dgv_out";
            this.dgv_out.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellClick);
            this.dgv_out.Sorted += new System.EventHandler(this.dgv_out_Sorted);
            this.dgv_in.AllowUserToAddRows = false;
            this.dgv_in.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgv_in.Name = "dgv_in";
            this.dgv_in.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellClick);
            this.dgv_in.Sorted += new System.EventHandler(this.dgv_out_Sorted);
            this.dgv_emergency.AllowUserToAddRows = false;
            this.dgv_emergency.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgv_emergency.Name = "dgv_emergency";
            this.dgv_emergency.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellClick);
            this.dgv_emergency.Sorted += new System.EventHandler(this.dgv_out_Sorted);
            this.dgv_doc_temp_save.AllowUserToAddRows = false;
            this.dgv_doc_temp_save.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgv_doc_temp_save.Name = "dgv_doc_temp_save";
            this.dgv_doc_temp_save.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellClick);
            this.dgv_doc_temp_save.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CelldoubleClick);
            this.dgv_signlist_temshare.AllowUserToAddRows = false;
            this.dgv_signlist_temshare.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgv_signlist_temshare.Name = "dgv_signlist_temshare";
            this.dgv_signlist_temshare.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellClick);
            this.dgv_signlist_temshare.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CelldoubleClick);
            // 
            // tc_autoset_favorite : form tree / auto-set
            // 
            this.tc_autoset_favorite.Controls.Add(this.tabPage1);
            this.tc_autoset_favorite.Controls.Add(this.tabPage2);
            this.tc_autoset_favorite.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tc_autoset_favorite.Name = "tc_autoset_favorite";
            this.tc_autoset_favorite.SelectedIndexChanged += new System.EventHandler(this.tc_autoset_favorite_SelectedIndexChanged);
            this.tabPage1.Controls.Add(this.treeView1);
            this.tabPage1.Controls.Add(this.tree_ori);
            this.tabPage1.Controls.Add(this.picbox_searchRefresh);
            this.tabPage1.Controls.Add(this.txtSearchFavorite);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Text = "서식목록";
            this.txtSearchFavorite.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtSearchFavorite.Name = "txtSearchFavorite";
            this.txtSearchFavorite.TextChanged += new System.EventHandler(this.txtSearchFavorite_TextChanged);
            this.picbox_searchRefresh.Dock = System.Windows.Forms.DockStyle.Top;
            this.picbox_searchRefresh.Name = "picbox_searchRefresh";
            this.picbox_searchRefresh.Size = new System.Drawing.Size(20, 4);
            this.picbox_searchRefresh.Click += new System.EventHandler(this.picbox_searchRefresh_Click);
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Name = "treeView1";
            this.treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
            this.tree_ori.Name = "tree_ori";
            this.tree_ori.Visible = false;
            this.tabPage2.Controls.Add(this.autosetlist);
            this.tabPage2.Controls.Add(this.flowLayoutPanel6);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Text = "자동세트";
            this.flowLayoutPanel6.AutoSize = true;
            this.flowLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel6.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.txtSearchautoset, this.btnAutoSetAdd, this.btnAutoSetEdit, this.btnAutoSetDelete});
            this.txtSearchautoset.Name = "txtSearchautoset";
            this.txtSearchautoset.Size = new System.Drawing.Size(150, 21);
            this.txtSearchautoset.TextChanged += new System.EventHandler(this.txtSearchautoset_TextChanged);
            this.btnAutoSetAdd.Name = "btnAutoSetAdd";
            this.btnAutoSetAdd.Text = "추가";
            this.btnAutoSetAdd.Click += new System.EventHandler(this.btnAutoSetAdd_Click);
            this.btnAutoSetEdit.Name = "btnAutoSetEdit";
            this.btnAutoSetEdit.Text = "수정";
            this.btnAutoSetEdit.Click += new System.EventHandler(this.btnAutoSetEdit_Click);
            this.btnAutoSetDelete.Name = "btnAutoSetDelete";
            this.btnAutoSetDelete.Text = "삭제";
            this.btnAutoSetDelete.Click += new System.EventHandler(this.btnAutoSetDelete_Click);
            this.autosetlist.Dock = System.Windows.Forms.DockStyle.Fill;
            this.autosetlist.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.autosetlist.Name = "autosetlist";
            this.autosetlist.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lb_propertyList_DrawItem);
            this.autosetlist.SelectedIndexChanged += new System.EventHandler(this.autosetlist_SelectedIndexChanged);
            // 
            // tableLayoutPanel9 : actions on the open form
            // 
            this.tableLayoutPanel9.ColumnCount = 1;
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel9.Controls.Add(this.btn_complete, 0, 0);
            this.tableLayoutPanel9.Controls.Add(this.btn_temp_save, 0, 1);
            this.tableLayoutPanel9.Controls.Add(this.btn_temshare_doc, 0, 2);
            this.tableLayoutPanel9.Controls.Add(this.roundedButton1, 0, 3);
            this.tableLayoutPanel9.Controls.Add(this.btn_drawing, 0, 4);
            this.tableLayoutPanel9.Controls.Add(this.btn_cynevo_extract, 0, 5);
            this.tableLayoutPanel9.Controls.Add(this.btn_initSetting, 0, 6);
            this.tableLayoutPanel9.Controls.Add(this.btn_setting, 0, 7);
            this.tableLayoutPanel9.Controls.Add(this.btnASCall, 0, 8);
            this.tableLayoutPanel9.Controls.Add(this.chksavedate, 0, 9);
            this.tableLayoutPanel9.Controls.Add(this.dtsavedate, 0, 10);
            this.tableLayoutPanel9.Controls.Add(this.dtsavedate2, 0, 11);
            this.tableLayoutPanel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            this.tableLayoutPanel9.RowCount = 12;
            this.tableLayoutPanel9.Paint += new System.Windows.Forms.PaintEventHandler(this.tableLayoutPanel9_Paint);
            this.btn_complete.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btn_complete.Name = "btn_complete";
            this.btn_complete.Text = "작성완료";
            this.btn_complete.Click += new System.EventHandler(this.btnSave_Click);
            this.btn_temp_save.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btn_temp_save.Name = "btn_temp_save";
            this.btn_temp_save.Text = "임시저장";
            this.btn_temp_save.Click += new System.EventHandler(this.btn_temp_save_Click);
            this.btn_temshare_doc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btn_temshare_doc.Name = "btn_temshare_doc";
            this.btn_temshare_doc.Text = "임시공유";
            this.btn_temshare_doc.Click += new System.EventHandler(this.btn_temshare_doc_Click);
            this.roundedButton1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.roundedButton1.Name = "roundedButton1";
            this.roundedButton1.Text = "팝업뷰";
            this.roundedButton1.Click += new System.EventHandler(this.roundedButton1_Click);
            this.btn_drawing.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btn_drawing.Name = "btn_drawing";
            this.btn_drawing.Text = "드로잉";
            this.btn_drawing.Click += new System.EventHandler(this.btn_drawing_Click);
            this.btn_cynevo_extract.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btn_cynevo_extract.Name = "btn_cynevo_extract";
            this.btn_cynevo_extract.Text = "서식분리";
            this.btn_cynevo_extract.Click += new System.EventHandler(this.btn_cynevo_extract_Click);
            this.btn_initSetting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btn_initSetting.Name = "btn_initSetting";
            this.btn_initSetting.Text = "기록초기등록";
            this.btn_initSetting.Click += new System.EventHandler(this.btn_initSetting_Click);
            this.btn_setting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btn_setting.Name = "btn_setting";
            this.btn_setting.Text = "설정";
            this.btn_setting.Click += new System.EventHandler(this.btn_setting_Click);
            this.btnASCall.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnASCall.Name = "btnASCall";
            this.btnASCall.Text = "원격지원";
            this.btnASCall.Click += new System.EventHandler(this.btnASCall_Click);
            this.chksavedate.AutoSize = true;
            this.chksavedate.Name = "chksavedate";
            this.chksavedate.Text = "저장일시 지정";
            this.chksavedate.CheckedChanged += new System.EventHandler(this.chksavedate_CheckedChanged);
            this.dtsavedate.Enabled = false;
            this.dtsavedate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtsavedate.Name = "dtsavedate";
            this.dtsavedate2.Enabled = false;
            this.dtsavedate2.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtsavedate2.Name = "dtsavedate2";
            this.dtsavedate2.ShowUpDown = true;
            // 
            // axViewerCtrl1
            // 
            this.axViewerCtrl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axViewerCtrl1.Name = "axViewerCtrl1";
            // 
            // cms : favourites menu of the form tree
            // 
            this.cms.Items.Add("즐겨찾기 추가");
            this.cms.Items.Add("즐겨찾기 삭제");
            this.cms.Name = "cms";
            this.cms.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contexMenu_ItemClicked);
            // 
            // noti : tray icon
            // 
            this.noti_menu.Items.Add("열기");
            this.noti_menu.Items.Add("숨기기");
            this.noti_menu.Name = "noti_menu";
            this.noti_menu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.Noti_menu_MouseClick);
            this.noti.ContextMenuStrip = this.noti_menu;
            this.noti.Icon = System.Drawing.SystemIcons.Application;
            this.noti.Text = "QUAVOVEX.Sign";
            this.noti.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Noti_MouseClick);
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.AutoUpdateEXE_Dowork);
            // 
            // MainViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1484, 961);
            this.Controls.Add(this.splitContainer2);
            this.KeyPreview = true;
            this.Name = "MainViewer";
            this.Text = "QUAVOVEX.Sign";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainViewer_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainViewer_FormClosed);
            this.LocationChanged += new System.EventHandler(this.MainViewer_LocationChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainViewer_KeyDown);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            this.splitContainer3.ResumeLayout(false);
            this.tc_patlist.ResumeLayout(false);
            this.tc_autoset_favorite.ResumeLayout(false);
            this.tableLayoutPanel9.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_out)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_in)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_emergency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_doc_temp_save)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_signlist_temshare)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picbox_searchRefresh)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private System.Windows.Forms.TabControl tc_patlist;
        private System.Windows.Forms.TabPage tp_out;
        private System.Windows.Forms.TabPage tp_in;
        private System.Windows.Forms.TabPage tp_emergency;
        private System.Windows.Forms.TabPage tp_doc_temp_save;
        private System.Windows.Forms.TabPage tb_temshare_doc;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel4;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel5;
        private System.Windows.Forms.DataGridView dgv_out;
        private System.Windows.Forms.DataGridView dgv_in;
        private System.Windows.Forms.DataGridView dgv_emergency;
        private System.Windows.Forms.DataGridView dgv_doc_temp_save;
        private System.Windows.Forms.DataGridView dgv_signlist_temshare;
        private System.Windows.Forms.DateTimePicker dtp_from_out_date;
        private System.Windows.Forms.DateTimePicker dtp_out_date;
        private System.Windows.Forms.ComboBox cb_out_clinic_name;
        private System.Windows.Forms.TextBox txt_out_patid;
        private System.Windows.Forms.TextBox txt_out_name;
        private System.Windows.Forms.TextBox txt_out_age;
        private System.Windows.Forms.Button btn_out_search;
        private System.Windows.Forms.Button btn_out_reset;
        private System.Windows.Forms.DateTimePicker dtp_from_in_date;
        private System.Windows.Forms.DateTimePicker dtp_in_date;
        private System.Windows.Forms.ComboBox cb_in_clinic_name;
        private System.Windows.Forms.TextBox txt_in_patid;
        private System.Windows.Forms.CheckBox chk_I_list;
        private System.Windows.Forms.Button btn_in_search;
        private System.Windows.Forms.Button btn_in_reset;
        private System.Windows.Forms.DateTimePicker dtp_from_emegency_date;
        private System.Windows.Forms.DateTimePicker dtp_emegency_date;
        private System.Windows.Forms.ComboBox cb_emergency_clinic_name;
        private System.Windows.Forms.TextBox txt_emegency_patid;
        private System.Windows.Forms.Button btn_emegency_search;
        private System.Windows.Forms.Button btn_emegency_reset;
        private System.Windows.Forms.Button btn_temp_save_open;
        private System.Windows.Forms.Button btn_doc_temp_save_del;
        private System.Windows.Forms.Button roundedButton2;
        private System.Windows.Forms.Button btn_doc_temshare_search;
        private System.Windows.Forms.Button btn_delete;
        private System.Windows.Forms.TabControl tc_autoset_favorite;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TextBox txtSearchFavorite;
        private System.Windows.Forms.PictureBox picbox_searchRefresh;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.TreeView tree_ori;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel6;
        private System.Windows.Forms.TextBox txtSearchautoset;
        private System.Windows.Forms.Button btnAutoSetAdd;
        private System.Windows.Forms.Button btnAutoSetEdit;
        private System.Windows.Forms.Button btnAutoSetDelete;
        private System.Windows.Forms.ListBox autosetlist;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;
        private System.Windows.Forms.Button btn_complete;
        private System.Windows.Forms.Button btn_temp_save;
        private System.Windows.Forms.Button btn_temshare_doc;
        private System.Windows.Forms.Button roundedButton1;
        private System.Windows.Forms.Button btn_drawing;
        private System.Windows.Forms.Button btn_cynevo_extract;
        private System.Windows.Forms.Button btn_initSetting;
        private System.Windows.Forms.Button btn_setting;
        private System.Windows.Forms.Button btnASCall;
        private System.Windows.Forms.CheckBox chksavedate;
        private System.Windows.Forms.DateTimePicker dtsavedate;
        private System.Windows.Forms.DateTimePicker dtsavedate2;
        private DORLERIO.eForm.Viewer.AxViewerCtrl axViewerCtrl1;
        private System.Windows.Forms.ContextMenuStrip cms;
        private System.Windows.Forms.NotifyIcon noti;
        private System.Windows.Forms.ContextMenuStrip noti_menu;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
    }
}
