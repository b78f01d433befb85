/*
 * Takes a pipe-delimited request, loads it into the shared Global.configData dictionary and opens
 * the matching patient and form in the viewer. ExeDataSend runs on the UI thread: it clears the
 * current selection and the outpatient search fields, stores the request fields under fixed keys,
 * sets str_result to "AutoUpdate" and calls OpenRequest. OpenRequest reads those same keys back.
 * It picks the outpatient, inpatient or emergency tab from pat_type, fills that tab's search
 * fields and runs the search. It then marks the first result row and opens the form node in
 * treeView1 that matches chart_code. Because the dictionary is the only hand-off, each key must be
 * written before OpenRequest runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DORLERIO.eForm.NetUtility;
using QUAVOVEX.Sign.Class;

namespace QUAVOVEX.Sign
{
    public partial class MainViewer : Form
    {
        /// <summary>
        /// The request needs at least eight '|'-separated fields: user id, dept, ward, doctor,
        /// patient id, visit date, visit type and chart code, plus an optional ninth. With fewer
        /// than eight fields, reading arr[7] throws inside the queued delegate.
        /// </summary>
        public void ExeDataSend(string data)
        {
            // BeginInvoke queues the work on the form's UI thread and returns at once, so callers
            // on other threads can use this method and do not wait for the search or form to open.
            BeginInvoke(new Action(() =>
            {
                // Drops the previous form and patient so that nothing from the last request stays
                // shown if the new one finds no row or no form.
                sign_name = "";
                treeView1.SelectedNode = null;
                _avc.ReInitializeViewer();

                // pat_id stays empty unless OpenRequest later finds and selects a row for the new
                // patient.
                pat_id = "";
                dgv_out.ClearSelection();
                dgv_in.ClearSelection();
                dgv_emergency.ClearSelection();
                dgv_doc_temp_save.ClearSelection();
                dgv_signlist_temshare.ClearSelection();

                // Only the outpatient search fields are reset here; the inpatient and emergency
                // fields change only when OpenRequest takes their branch.
                txt_out_patid.Text = "";
                txt_out_name.Text = "";
                txt_out_age.Text = "";
                cb_out_clinic_name.Text = "전체";


                string[] arr = data.Split('|');

                Global.configData.dic_configData["login_user_id"] = arr[0];
                Global.configData.dic_configData["dept_code"] = arr[1];
                Global.configData.dic_configData["ward_code"] = arr[2];
                Global.configData.dic_configData["doctor"] = arr[3];

                // pat_type_date is used by OpenRequest only when it is exactly 8 characters, read
                // as YYYYMMDD.
                Global.configData.dic_configData["pat_id"] = arr[4];
                Global.configData.dic_configData["pat_type_date"] = arr[5];
                Global.configData.dic_configData["pat_type"] = arr[6];
                Global.configData.dic_configData["chart_code"] = arr[7];

                // 입원자동 조회 버튼
                if(Global.configData.dic_configData["chart_code"] == "입원접수버튼") Global.configData.dic_configData["pat_type"] = "I";

                // The optional ninth field is stored under two keys. Without it, both keys keep
                // any value left from an earlier request.
                if (arr.Length > 8)
                {
                    Global.configData.dic_configData["HOSPITAL_NO"] = arr[8];
                }

                if (arr.Length > 8)
                {
                    Global.configData.dic_configData["AutoUpdate수진자ID"] = arr[8];
                }

                // OpenRequest acts only while str_result equals "AutoUpdate".
                str_result = "AutoUpdate";
                OpenRequest();
            }));
        }

        /// <summary>
        /// The patient and form of the request in the config (a launch request, as Config.ArgsConfig set it at
        /// the start, or one ExeDataSend forwarded): the patient searched on the tab of its visit type, its row
        /// selected and the form opened for it.
        /// </summary>
        private void OpenRequest()
        {
            // An empty patient id makes the whole method do nothing.
            if (str_result == "AutoUpdate" && Global.configData.dic_configData["pat_id"] != "")
            {
                DataGridView temp_dgv_out = null;
                // When TEST_EMR_SERVER is "k", the visit type returned through the out parameter
                // replaces the one sent in the request.
                if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "k")
                {
                    string 수진여부;
                    Global.Dao.k차트동의서호출io(Global.configData.dic_configData["pat_id"], out 수진여부);
                    Global.configData.dic_configData["pat_type"] = 수진여부;
                }
                // Unlike the inpatient and emergency branches, this branch sets only the tab's Tag
                // and does not change SelectedIndex.
                if (Global.configData.dic_configData["pat_type"] == "O")
                {
                    txt_out_patid.Text = Global.configData.dic_configData["pat_id"];
                    // An empty dept code shows "전체"; otherwise the code is turned into a clinic
                    // name through CodeToName and deptcode.
                    cb_out_clinic_name.Text = Global.configData.dic_configData["dept_code"] == "" ? "전체" : Sign.Class.Common.CodeToName(Global.configData.dic_configData["dept_code"], deptcode);
                    // Characters 0–3 become the year, 4–5 the month and 6–7 the day, so "YYYYMMDD"
                    // gives the same date to both pickers. Non-digits or an out-of-range month or
                    // day throw.
                    if (Global.configData.dic_configData["pat_type_date"] != "" && Global.configData.dic_configData["pat_type_date"].Length == 8)
                    {
                        dtp_from_out_date.Value = new DateTime(Convert.ToInt32(Global.configData.dic_configData["pat_type_date"].Substring(0, 4))
                                                        , Convert.ToInt32(Global.configData.dic_configData["pat_type_date"].Substring(4, 2))
                                                        , Convert.ToInt32(Global.configData.dic_configData["pat_type_date"].Substring(6, 2)));
                        dtp_out_date.Value = new DateTime(Convert.ToInt32(Global.configData.dic_configData["pat_type_date"].Substring(0, 4))
                                                        , Convert.ToInt32(Global.configData.dic_configData["pat_type_date"].Substring(4, 2))
                                                        , Convert.ToInt32(Global.configData.dic_configData["pat_type_date"].Substring(6, 2)));
                    }
                    // Tag is set before the search handler is called with a new Button as sender
                    // and null event args.
                    tc_patlist.Tag = "tp_out";
                    btn_search_Click(new Button(), null);
                    // Remembers which grid the search filled, so the row-selection step below
                    // works on that grid.
                    temp_dgv_out = dgv_out;
                }
                else if (Global.configData.dic_configData["pat_type"] == "I")
                {
                    tc_patlist.SelectedIndex = 1;
                    txt_in_patid.Text = Global.configData.dic_configData["pat_id"];
                    cb_in_clinic_name.Text = Global.configData.dic_configData["dept_code"] == "" ? "전체" : Sign.Class.Common.CodeToName(Global.configData.dic_configData["dept_code"], deptcode);
                    if (Global.configData.dic_configData["pat_type_date"] != "" && Global.configData.dic_configData["pat_type_date"].Length == 8)
                    {
                        dtp_from_in_date.Value = new DateTime(Convert.ToInt32(Global.configData.dic_configData["pat_type_date"].Substring(0, 4))
                                                        , Convert.ToInt32(Global.configData.dic_configData["pat_type_date"].Substring(4, 2))
                                                        , Convert.ToInt32(Global.configData.dic_configData["pat_type_date"].Substring(6, 2)));
                        dtp_in_date.Value = new DateTime(Convert.ToInt32(Global.configData.dic_configData["pat_type_date"].Substring(0, 4))
                                                        , Convert.ToInt32(Global.configData.dic_configData["pat_type_date"].Substring(4, 2))
                                                        , Convert.ToInt32(Global.configData.dic_configData["pat_type_date"].Substring(6, 2)));
                    }
                    tc_patlist.Tag = "tp_in";
                    btn_search_Click(new Button(), null);
                    temp_dgv_out = dgv_in;
                }
                else if (Global.configData.dic_configData["pat_type"] == "E" || Global.configData.dic_configData["pat_type"] == "S") // 응급은 외래, 입원조회 다 응급으로
                {
                    // "S" is stored back as "E", so the emergency tab also handles this visit
                    // type.
                    Global.configData.dic_configData["pat_type"] = "E";
                    tc_patlist.SelectedIndex = 2;
                    txt_emegency_patid.Text = Global.configData.dic_configData["pat_id"];
                    cb_emergency_clinic_name.Text = Global.configData.dic_configData["dept_code"] == "" ? "전체" : Sign.Class.Common.CodeToName(Global.configData.dic_configData["dept_code"], deptcode);
                    if (Global.configData.dic_configData["pat_type_date"] != "" && Global.configData.dic_configData["pat_type_date"].Length == 8)
                    {
                        dtp_from_emegency_date.Value = new DateTime(Convert.ToInt32(Global.configData.dic_configData["pat_type_date"].Substring(0, 4))
                                                        , Convert.ToInt32(Global.configData.dic_configData["pat_type_date"].Substring(4, 2))
                                                        , Convert.ToInt32(Global.configData.dic_configData["pat_type_date"].Substring(6, 2)));
                        dtp_emegency_date.Value = new DateTime(Convert.ToInt32(Global.configData.dic_configData["pat_type_date"].Substring(0, 4))
                                                        , Convert.ToInt32(Global.configData.dic_configData["pat_type_date"].Substring(4, 2))
                                                        , Convert.ToInt32(Global.configData.dic_configData["pat_type_date"].Substring(6, 2)));
                    }
                    tc_patlist.Tag = "tp_emergency";
                    btn_search_Click(new Button(), null);
                    temp_dgv_out = dgv_emergency;
                }

                // On the "test" server the ninth-field key is removed after the search has run, so
                // later searches do not see it.
                if(Global.configData.dic_configData["TEST_EMR_SERVER"] == "test")
                {
                    if (Global.configData.dic_configData.ContainsKey("AutoUpdate수진자ID"))
                    {
                        Global.configData.dic_configData.Remove("AutoUpdate수진자ID");
                    }
                }

                // Nothing more happens if pat_type matched no branch or the search returned no
                // rows.
                if (temp_dgv_out != null && !(temp_dgv_out.Rows.Count < 1))
                {
                    // The first row is taken as the requested patient. Its first cell is set to
                    // "true" and the row is shaded to show the selection.
                    temp_dgv_out.Rows[0].Cells[0].Selected = true;
                    temp_dgv_out.Rows[0].Cells[0].Value = "true";
                    temp_dgv_out.Rows[0].DefaultCellStyle.BackColor = Color.LightBlue;

                    //동의서 정보 조회
                    pat_id = Global.configData.dic_configData["pat_id"];

                    // Looks up the dic_서식 entry whose key equals chart_code and searches all tree
                    // levels for a node with that entry's value as its key.
                    var getTreeNodes = treeView1.Nodes.Find(dic_서식.FirstOrDefault(x => x.Key == Global.configData.dic_configData["chart_code"]).Value, true).FirstOrDefault();

                    // Fallbacks: first treat chart_code as a dic_서식 value, then look in the config
                    // for a HOS_BTN_ entry that names the form.
                    if (getTreeNodes == null)
                    {
                        string strText = "";
                        strText = dic_서식.FirstOrDefault(x => x.Value == Global.configData.dic_configData["chart_code"]).Value;
                            
                        if (strText == "" || strText == null) 
                        {
                            foreach (var keyValue in Global.configData.dic_configData)
                            {
                                // Uses Contains, not an exact match, and the first matching key in
                                // dictionary enumeration order wins.
                                if (keyValue.Key.Contains("HOS_BTN_" + Global.configData.dic_configData["chart_code"]))
                                {
                                    strText = dic_서식.FirstOrDefault(x => x.Value == keyValue.Value).Value;
                                    // If the config value is not a dic_서식 value, the config value
                                    // itself is used as the node key.
                                    if (string.IsNullOrEmpty(strText)) strText = keyValue.Value;
                                    break;
                                }
                            }
                        }
                        getTreeNodes = treeView1.Nodes.Find(strText, true).FirstOrDefault();
                    }

                    if (getTreeNodes != null)
                    {
                        treeView1.SelectedNode = getTreeNodes;

                        // Opens the form through the same handler a left mouse click on the node
                        // would run.
                        treeView1_NodeMouseClick(null, new TreeNodeMouseClickEventArgs(treeView1.SelectedNode, MouseButtons.Left, 1, 0, 0));
                    }

                    TopLevel = true;
                }
            }
        }

        /// <summary>
        /// Releases the designer's component container before the base Form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
