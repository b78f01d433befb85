/*
 * Holds part of the main signing window: a lookup of conversion settings, a switch for the WCF web
 * service, and the save handler with its selection reset. EncSetting reads the setting code
 * "비정형암호화" from the database and answers every other code from the shared config dictionary.
 * btnSave_Click checks the viewer form and the selected patient, then saves through saveImage.
 * After that it either opens the next form of a single auto-set chain, or clears the patient,
 * grids, tree and record-edit config keys and reruns the search. selection_init does a lighter
 * version of that reset. Shared state lives in Global.configData.dic_configData and in the form's
 * fields pat_id, sign_name and autoset_currentdatalist.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using DORLERIO.eForm.Viewer;
using QUAVOVEX.Sign.Class;
using fastJSON;
using Oracle.ManagedDataAccess.Client;
using System.ServiceModel;

namespace QUAVOVEX.Sign
{
    public partial class MainViewer : System.Windows.Forms.Form
    {


    #region 변환 조건 조회
    /// <summary>
    /// DB입력 데이터 조회
    /// </summary>
    public string EncSetting(string strSetCode)
    {
        DataTable dt = new DataTable();
        DataSet ds = new DataSet();
        string result;
        // The query runner takes an array of statements; only one slot is used here.
        string[] strQry = new string[1];

        // Only the code "비정형암호화" is read from the database; every other code returns before any
        // query runs.
        if (strSetCode.Equals("비정형암호화"))
            strQry[0] = "SELECT SETVALUE FROM DREAMER.BTC_SETMGR WHERE SETCODE = '" + strSetCode + "' ";
        else
        {
            // Code "IC" maps to the config key "IC". Any other code, for example "XYZ", falls
            // through to the "AA" key. A missing key yields an empty string.
            if (strSetCode.Equals("IC"))
            {
                if (QUAVOVEX.Sign.Class.Global.configData.dic_configData.ContainsKey("IC"))
                    return QUAVOVEX.Sign.Class.Global.configData.dic_configData["IC"];
                else
                    return "";
            }
            else
            {
                if (QUAVOVEX.Sign.Class.Global.configData.dic_configData.ContainsKey("AA"))
                    return QUAVOVEX.Sign.Class.Global.configData.dic_configData["AA"];
                else
                    return "";
            }
        }

        // Success is judged only by what lands in ds below, not by the out result text.
        QUAVOVEX.Sign.Class.Global.emr_db_com.MultiExcuteQuery(strQry, out result, ds);

        // No table is treated like zero rows: the caller gets an empty string either way.
        if (ds.Tables.Count == 0)
        {
            return "";
        }

        // Only the first column of the first row is returned, that is SETVALUE of the first
        // matching row.
        if (ds.Tables[0].Rows.Count > 0)
            return ds.Tables[0].Rows[0][0].ToString();
        else
            return "";

    }
    #endregion


    #region 웹서비스 on, off
    public void WebServiceSwitch()
    {
        // The service starts when ANDROID_CHK is exactly "true" or webservice.init_set is still
        // null. Any other value, such as "True", with init_set set stops it.
        if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["ANDROID_CHK"] == "true" || webservice.init_set == null)
        {
            webservice.WcfWebService_Start();
        }
        else
        {
            webservice.WcfWebService_Stop();
        }

    }
    #endregion


    #region 사인 저장
    public void btnSave_Click(object sender, EventArgs e)
    {
        // The viewer can pass itself as sender. Any other sender, including a button or null,
        // falls back to axViewerCtrl1.
        AxViewerCtrl form = null;

        if (!(sender is AxViewerCtrl))
        {
            form = this.axViewerCtrl1;
        }
        else
        {
            form = sender as AxViewerCtrl;
        }
        // GET_DATA_XML_FAIL is the viewer's answer when no form is open, so the save stops with a
        // message.
        if (form.GetDataXml() == "GET_DATA_XML_FAIL")
        {
            MessageBox.Show("저장할 서식이 없습니다.");
            return;
        }
        // CheckRequiredInput(true) returns false when required input is missing, and the save then
        // stops without a message from this method.
        bool err = form.CheckRequiredInput(true);
        if (!err)
        {
            return;
        }

        string str_current_forms = null;
        // Without a patient id nothing is saved on any path. Each branch returns, and the empty
        // printmodelist branch reaches the return after it.
        if (pat_id == "" || pat_id == null)
        {
            // When 기록수정가능여부 is "true", the message also points record-edit completion to the
            // status view.
            if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["기록수정가능여부"] == "true")
            {
                MessageBox.Show("환자를 선택해주십시오. 혹은 기록수정완료는 작성현황에서 가능합니다.");
                return;
            }
            else
            {
                if(printmodelist.Contains(QUAVOVEX.Sign.Class.Global.configData.dic_configData["SERVER_SET|USER"]))
                {

                }
                else
                {
                    MessageBox.Show("환자를 선택해주십시오.");
                    return;
                }
            }
            return;
        }
        if (form.GetDataXml() == "GET_DATA_XML_FAIL")
        {
            MessageBox.Show("저장할 서식이 없습니다.");
            return;
        }
        else // 저장이 가능한 상황이면
        {
            // A single auto-set entry holds form names joined by "-->", and the open form's
            // sequence picks one. For "A-->B-->C" at sequence 1, sign_name becomes "B". The
            // sequence must be below the number of parts.
            if (autoset_currentdatalist.Count == 1)
            {
                string[] splits = autoset_currentdatalist.FirstOrDefault().Value.Split(new string[] { "-->" }, StringSplitOptions.None);
                sign_name = splits[form.GetOpenSequence()];
            }
                Logger.GetInstance().Log(LoggerLevel.Debug, "== 서식 저장 시작 ==");
                string saveResult = "";
                try
                {
                    // saveImage writes its status text into str_current_forms, which the check
                    // below searches for "성공".
                    saveResult = saveImage(ref str_current_forms, form);
                }
                catch (Exception ed)
                {
                    // After a failure the error is logged and shown, then a temporary save is
                    // attempted. saveResult stays empty, and when Global.DBconfirm is false the
                    // reset below still runs.
                    Logger.GetInstance().Log(LoggerLevel.Error, string.Format("{0}", ed));
                    MessageBox.Show(ed.Message);
                    btn_temp_save_Click(null, null);
                }
                Logger.GetInstance().Log(LoggerLevel.Debug, "saveImage: " + str_current_forms + " " + saveResult);
                Logger.GetInstance().Log(LoggerLevel.Debug, "== 서식 저장 종료 ==");
                // Only a save that reached the EMR clears the window or opens the chain's next form. A
                // failed one, its message shown, leaves the signed form and the patient for another try.
                if (QUAVOVEX.Sign.Class.Global.DBconfirm && (str_current_forms == null || !str_current_forms.Contains("성공")))
                    return;
                if (autoset_currentdatalist.Count == 1)
                {
                    // Sequences count from 0. With three forms, the reset follows sequence 2,
                    // while sequences 0 and 1 open the next form.
                    if (form.GetOpenSequence() == form.GetTotalForms() - 1)
                    {
                        sign_name = "";
                        treeView1.SelectedNode = null;
                        form.ReInitializeViewer();
                        pat_id = "";
                        dgv_out.ClearSelection();
                        dgv_in.ClearSelection();
                        dgv_emergency.ClearSelection();
                        dgv_doc_temp_save.ClearSelection();
                        dgv_signlist_temshare.ClearSelection();
                        autosetlist.ClearSelected();
                        autoset_currentdatalist.Clear();
                        // Setting this key to "false" leaves record-edit mode. The path and
                        // sequence keys are cleared only if they already exist.
                        QUAVOVEX.Sign.Class.Global.configData.dic_configData["기록수정가능여부"] = "false";
                        if (QUAVOVEX.Sign.Class.Global.configData.dic_configData.ContainsKey("기록수정원본경로"))
                            QUAVOVEX.Sign.Class.Global.configData.dic_configData["기록수정원본경로"] = "";
                        if (QUAVOVEX.Sign.Class.Global.configData.dic_configData.ContainsKey("기록수정순번"))
                            QUAVOVEX.Sign.Class.Global.configData.dic_configData["기록수정순번"] = "";
                        // The first three tabs are matched by Tag and do nothing. The last two are
                        // tested by SelectedTab.Name, so they are reached only when Tag holds none
                        // of those three values. Only the temp-save tab gets a reset.
                        if (tc_patlist.Tag.ToString() == "tp_out")
                        {
                        }
                        else if (tc_patlist.Tag.ToString() == "tp_in")
                        {

                        }
                        else if (tc_patlist.Tag.ToString() == "tp_emergency")
                        {

                        }
                        else if (tc_patlist.SelectedTab.Name == "tp_doc_temp_save")
                        {
                            btn_reset_Click(new Button(), null);
                        }
                        else if(tc_patlist.SelectedTab.Name == "tb_temshare_doc")
                        {
                        }
                        // The patient lists are searched again after every finished chain,
                        // whatever tab is showing.
                        btn_search_Click(new Button(), null);
                        SubFormClose("팝업뷰");

                        // The window minimizes only outside a debugger and only when SAVE_MINIMIZE
                        // is exactly "true".
                        if (!Debugger.IsAttached)
                        {
                            if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["SAVE_MINIMIZE"] == "true")
                            {
                                this.WindowState = FormWindowState.Minimized;
                            }
                        }
                    }
                    else
                    {
                        form.OpenNextForm();
                    }
                }
                else
                {
                    // With no auto-set entry, or more than one, everything is reset at once.
                    sign_name = "";
                    treeView1.SelectedNode = null;
                    form.ReInitializeViewer();
                    pat_id = "";
                    dgv_out.ClearSelection();
                    dgv_in.ClearSelection();
                    dgv_emergency.ClearSelection();
                    dgv_doc_temp_save.ClearSelection();
                    dgv_signlist_temshare.ClearSelection();
                    autosetlist.ClearSelected();
                    autoset_currentdatalist.Clear();
                    QUAVOVEX.Sign.Class.Global.configData.dic_configData["기록수정가능여부"] = "false";
                    if (QUAVOVEX.Sign.Class.Global.configData.dic_configData.ContainsKey("기록수정원본경로"))
                        QUAVOVEX.Sign.Class.Global.configData.dic_configData["기록수정원본경로"] = "";
                    if (QUAVOVEX.Sign.Class.Global.configData.dic_configData.ContainsKey("기록수정순번"))
                        QUAVOVEX.Sign.Class.Global.configData.dic_configData["기록수정순번"] = "";
                    if (tc_patlist.Tag.ToString() == "tp_out")
                    {
                    }
                    else if (tc_patlist.Tag.ToString() == "tp_in")
                    {

                    }
                    else if (tc_patlist.Tag.ToString() == "tp_emergency")
                    {

                    }
                    else if (tc_patlist.SelectedTab.Name == "tp_doc_temp_save")
                    {
                        btn_reset_Click(new Button(), null);
                    }
                    else if (tc_patlist.SelectedTab.Name == "tb_temshare_doc")
                    {
                    }
                    btn_search_Click(new Button(), null);
                    SubFormClose("팝업뷰");

                    if (!Debugger.IsAttached)
                    {
                        if (QUAVOVEX.Sign.Class.Global.configData.dic_configData["SAVE_MINIMIZE"] == "true")
                        {
                            this.WindowState = FormWindowState.Minimized;
                        }
                    }
                }
            }
    }
    /// <summary>
    /// Clears the patient, tree, record-edit keys and grid selections like the post-save reset, but
    /// on the _avc viewer. It calls btn_reset_Click whatever the tab, and leaves autosetlist,
    /// autoset_currentdatalist, the search, the popup and the window state untouched.
    /// </summary>
    public void selection_init()
    {
        sign_name = "";
        treeView1.SelectedNode = null;
        pat_id = "";
        QUAVOVEX.Sign.Class.Global.configData.dic_configData["기록수정가능여부"] = "false";
        if (QUAVOVEX.Sign.Class.Global.configData.dic_configData.ContainsKey("기록수정원본경로"))
            QUAVOVEX.Sign.Class.Global.configData.dic_configData["기록수정원본경로"] = "";
        if (QUAVOVEX.Sign.Class.Global.configData.dic_configData.ContainsKey("기록수정순번"))
            QUAVOVEX.Sign.Class.Global.configData.dic_configData["기록수정순번"] = "";
        dgv_out.ClearSelection();
        dgv_in.ClearSelection();
        dgv_emergency.ClearSelection();
        dgv_doc_temp_save.ClearSelection();
        dgv_signlist_temshare.ClearSelection();

        _avc.ReInitializeViewer();
        btn_reset_Click(new Button(), null);
    }
        #endregion
    }
}
