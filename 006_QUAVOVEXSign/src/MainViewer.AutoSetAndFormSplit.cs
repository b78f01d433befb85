/*
 * Event handlers and helpers for the main viewer form. They delete temporarily shared consent
 * files from disk, manage auto-set entries that open several forms together in the viewer, map
 * Enter and F5 to the search and reset buttons of the patient-list tabs, split a merged consent
 * XML into one document per form, keep the drawing and format-split popups to one window each, and
 * receive WM_COPYDATA messages from other processes. The auto-set handlers share
 * autoset_currentdatalist, sign_name and the "Title : Order" text that ReadAutoSet puts in
 * autosetlist. Each add, edit or delete goes through _autoSetService and then reloads the list
 * with ReadAutoSet.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using DORLERIO.eForm.Viewer;
using DORLERIO.eForm.NetUtility;
using QUAVOVEX.Sign.Class;
using QUAVOVEX.Sign.Popup.Service;
using QUAVOVEX.Sign.Dto;
using System.Data;

namespace QUAVOVEX.Sign
{
    public partial class MainViewer : System.Windows.Forms.Form
    {
        private void btn_delete_Click(object sender, EventArgs e)
        {
            // Deleting is allowed only when the ANDROID_CHK config value is exactly "true"; any
            // other value shows the server-only message and nothing is touched.
            if (Global.configData.dic_configData["ANDROID_CHK"] == "true")
            {
                if (dgv_signlist_temshare.CurrentRow == null)
                {
                    MessageBox.Show("삭제할 항목을 선택하세요.");
                }
                else
                {
                    // Cancelling the confirmation returns before the try block, so the grid row
                    // stays.
                    if (MessageBox.Show("정말 삭제하시겠습니까?", "임시공유", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.OK) return;
                    try
                    {
                        //최초임시저장 컬럼 값 가져오기
                        string 최초임시저장 = dgv_signlist_temshare.Rows[dgv_signlist_temshare.CurrentRow.Index].Cells["최초임시저장"].Value.ToString();
                        string 환자번호 = dgv_signlist_temshare.Rows[dgv_signlist_temshare.CurrentRow.Index].Cells["환자번호"].Value.ToString();
                        string 성명 = dgv_signlist_temshare.Rows[dgv_signlist_temshare.CurrentRow.Index].Cells["성명"].Value.ToString();
                        string 생년월일 = dgv_signlist_temshare.Rows[dgv_signlist_temshare.CurrentRow.Index].Cells["생년월일"].Value.ToString();

                        // The file-name key is the first save time to the second, then the three
                        // patient fields joined by underscores. For example, a save at 09:05:07
                        // gives "yyyy-MM-dd-09-05-07_" followed by the number, name and birth
                        // date.
                        string formattedDatetime = (DateTime.Parse(최초임시저장)).ToString("yyyy-MM-dd-HH-mm-ss");
                        string pattern = formattedDatetime + "_" + 환자번호 + "_" + 성명 + "_" + 생년월일;
                        string year = (DateTime.Parse(최초임시저장)).ToString("yyyy");
                        string month = (DateTime.Parse(최초임시저장)).ToString("yyyyMM");
                        string day = (DateTime.Parse(최초임시저장)).ToString("yyyyMMdd");
                        string basePath = AppDomain.CurrentDomain.BaseDirectory;
                        // Files are kept in day folders under the application directory:
                        // doc_temshare_save\yyyy\yyyyMM\yyyyMMdd, all taken from the same first
                        // save time.
                        string yearPath = Path.Combine(basePath, "doc_temshare_save", year, month, day);
                        DirectoryInfo directory = new DirectoryInfo(yearPath);

                        // A missing day folder returns right away. Unlike the other outcomes, this
                        // path leaves the grid row in place.
                        if (!directory.Exists)
                        {
                            MessageBox.Show("해당 파일을 찾을 수 없습니다.");
                            return;
                        }

                        // The key sits between wildcards, so every file whose name contains it is
                        // deleted, whatever its prefix or extension.
                        FileInfo[] foundFiles = directory.GetFiles("*" + pattern + "*");
                        if(foundFiles.Length > 0)
                        {
                            foreach (var file in foundFiles)
                            {
                                file.Delete();  // 파일 삭제
                            }
                            MessageBox.Show("파일이 성공적으로 삭제되었습니다.");
                        }
                        else
                        {
                            // Fallback for files whose names don't start with the save time: match
                            // on the patient part only, then keep just the files whose creation
                            // time equals the save time to the second.
                            pattern = "_" + 환자번호 + "_" + 성명 + "_" + 생년월일;
                            foundFiles = directory.GetFiles("*" + pattern + "*");

                            if(foundFiles.Length > 0)
                            {
                                foreach (var file in foundFiles)
                                {
                                    // Files with the same patient but another creation second are
                                    // kept. This branch shows no success message.
                                    if(file.CreationTime.ToString("yyyy-MM-dd-HH-mm-ss") == (DateTime.Parse(최초임시저장)).ToString("yyyy-MM-dd-HH-mm-ss"))
                                    {
                                        file.Delete();  // 파일 삭제
                                    }
                                }
                            }
                            else
                            {
                                // No file matched either pattern, so the user is told to delete it
                                // on the server computer.
                                MessageBox.Show("삭제할 파일을 찾을 수 없습니다. 동의서 서버 컴퓨터에서 삭제해 주세요");
                            }

                        }

                    }
                    catch (Exception ex)
                    {
                        // A failure is logged and shown, and execution still goes on to the row
                        // removal below.
                        Logger.GetInstance().Log(LoggerLevel.Error, $"{ex}");
                        MessageBox.Show("오류 발생: " + ex.Message); // 오류 발생 시 메시지 표시
                    }
                    // The selected grid row is removed after any outcome of the try block, whether
                    // files were deleted, none matched, or an exception was caught.
                    dgv_signlist_temshare.Rows.Remove(dgv_signlist_temshare.CurrentRow);
                }
            }
            else
            {
                MessageBox.Show("동의서 서버컴퓨터에서만 삭제할 수 있습니다.");
            }
        }
        /// <summary>
        /// Flips btn_complete.Enabled each time it is called, so two calls restore the starting
        /// state.
        /// </summary>
        public void btnvisibletrue()
        {
            if (btn_complete.Enabled == true)
            {
                btn_complete.Enabled = false;
            }
            else
            {
                btn_complete.Enabled = true;
            }
        }
        /// <summary>
        /// Reports whether btn_complete is currently enabled, which is the state btnvisibletrue
        /// toggles.
        /// </summary>
        public Boolean btnvisibletruecheck()
        {
            return btn_complete.Enabled;
        }
        private void autosetlist_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A cleared selection also raises this event; in that case there is nothing to open.
            if (autosetlist.SelectedItem == "" || autosetlist.SelectedItem == null) return;
            // Clears the current form name, the tree selection and the viewer before the chosen
            // auto-set is loaded, so forms from an earlier selection don't remain.
            sign_name = "";
            treeView1.SelectedNode = null;
            axViewerCtrl1.ReInitializeViewer();
            autoset_currentdatalist.Clear();
            // The list text "Title : Order" is turned into "Title:Order" and split on ':'. Index 0
            // is the title and index 1 the order string, so a title containing ':' would shift the
            // parts.
            string[] titleAndOrder = autosetlist.SelectedItem.ToString().Replace(" : ", ":").Split(':');
            // The collection is cleared just above, so after this Add it holds exactly this one
            // title/order pair and the Count check below passes.
            autoset_currentdatalist.Add(titleAndOrder[0],titleAndOrder[1]);
            TreeNode o_TreeNode = null;
            if (autoset_currentdatalist.Count == 1)
            {
                try
                {
                    // Without a selected patient (pat_id empty or null) nothing is opened. The
                    // viewer has already been reset above.
                    if (pat_id == "" || pat_id == null)
                    {
                        return;
                    }
                    List<string> lst_form_id = new List<string>();
                    KeyValuePair<string, string> pair = autoset_currentdatalist.FirstOrDefault();
                    FosData r_Data = new FosData();
                    
                    // The order value lists form names separated by "-->". Each one resolves to
                    // one form id, in the same order. For example, "A-->B" opens form A and then
                    // form B.
                    string[] filename = pair.Value.Split(new string[] { "-->" }, StringSplitOptions.None);
                    foreach(string filenames in filename)
                    {
                        DataGridView dgv = null;
                        // The patient grid comes from tc_patlist.Tag, which holds the name of the
                        // active tab page: outpatient, inpatient or emergency. Any other tab stops
                        // the whole auto-set.
                        if (tc_patlist.Tag.ToString() == tp_out.Name) dgv = dgv_out;
                        else if (tc_patlist.Tag.ToString() == tp_in.Name) dgv = dgv_in;
                        else if (tc_patlist.Tag.ToString() == tp_emergency.Name) dgv = dgv_emergency;

                        if (dgv == null)
                        {
                            MessageBox.Show("처리가 불가능한 과정입니다.");
                            return;
                        }

                        sign_name = filenames;

                        if (sign_name == "" || sign_name == null)
                        {
                            MessageBox.Show("동의서 프로그램 실행중에 문제가 발생하였습니다. 해당 서식이 즐겨찾기라면 삭제 후 재등록하시고 다시 실행하여 주십시오.");
                            return;
                        }
                        // The same r_Data is passed to ptsearch once for each form name, together
                        // with the chosen grid and deptcode, before it goes into the FOS string.
                        Global.Dao.ptsearch(r_Data, dgv, deptcode);

                        // Form names are matched against node keys anywhere in tree_ori, searching
                        // child nodes too.
                        o_TreeNode = tree_ori.Nodes.Find(sign_name, true).FirstOrDefault();
                        if (o_TreeNode == null)
                        {
                            // When the name isn't in tree_ori, a fallback form is chosen: the
                            // dic_서식 entry whose value equals the chart_code config.
                            // FirstOrDefault on no match yields a default pair, whose Value is
                            // null.
                            string value = "";
                            value = dic_서식.FirstOrDefault(x => x.Value == Global.configData.dic_configData["chart_code"]).Value;
                            if (value == "" || value == null)
                            {
                                // Second fallback: the first config key containing "HOS_BTN_" plus
                                // the chart code supplies the form value to look up in dic_서식.
                                foreach (KeyValuePair<string, string> pair2 in Global.configData.dic_configData)
                                {
                                    if (pair2.Key.Contains("HOS_BTN_" + Global.configData.dic_configData["chart_code"]))
                                    {
                                        value = dic_서식.FirstOrDefault(x => x.Value == pair2.Value).Value;
                                        break;
                                    }
                                }
                            }
                            // The fallback is searched in treeView1, not tree_ori. If that also
                            // fails, o_TreeNode is null, the Tag access below throws, and the
                            // catch block shows the error.
                            o_TreeNode = treeView1.Nodes.Find(value, true).FirstOrDefault();
                        }
                        lst_form_id.Add(o_TreeNode.Tag.ToString());
                    }
                    // All collected form ids go into one FOS string opened through _avc, and then
                    // the viewer switches to dual view.
                    _avc.OpenFos(ConsentManager.CreateFosStringForServer(null, r_Data, "", lst_form_id));
                    axViewerCtrl1.OpenDualViewer();

                }
                catch (Exception ex)
                {
                    Logger.GetInstance().Log(LoggerLevel.Error, $"{ex}");
                    MessageBox.Show(ex.Message);
                }
            }
        }


        /// <summary>
        /// Switching between the auto-set and favorite tabs clears the form name, tree selection,
        /// viewer, list selection and current auto-set, so no state carries over between tabs.
        /// </summary>
        private void tc_autoset_favorite_SelectedIndexChanged(object sender, EventArgs e)
        {
            sign_name = "";
            treeView1.SelectedNode = null;
            axViewerCtrl1.ReInitializeViewer();
            autosetlist.ClearSelected();
            autoset_currentdatalist.Clear();
        }

        private void ReadAutoSet()
        {
            try
            {
               // The trimmed search box text filters the entries; a null box text becomes an empty
               // string.
               var list = _autoSetService.Search(txtSearchautoset.Text?.Trim() ?? string.Empty);
               
               // A null result leaves the current list as it is. Otherwise the list is rebuilt in
               // the "Title : Order" format that the selection, edit and delete handlers parse
               // back.
               if (list != null )
                {
                   autosetlist.Items.Clear();
                   foreach (var item in list)
                   {
                       autosetlist.Items.Add(item.Title + " : " + item.Order);
                   }
               }

            }
            catch (Exception e)
            {
                Logger.GetInstance().Log(LoggerLevel.Error, $"{e}");
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Adds the entry only when the popup closes with OK, then reloads the list so the new
        /// entry appears.
        /// </summary>
        private void btnAutoSetAdd_Click(object sender, EventArgs e)
        {
            var autoSetPopUp = new QUAVOVEX.Sign.Popup.AutoSetPopUp();
            autoSetPopUp.StartPosition = FormStartPosition.CenterScreen;
            DialogResult result = autoSetPopUp.ShowDialog();

            if (result == DialogResult.OK)
            {
                _autoSetService.Add(autoSetPopUp.AutoSetItem);
                ReadAutoSet();
            }
        }

        private void btnAutoSetEdit_Click(object sender, EventArgs e)
        {
            // The current auto-set must have been loaded by a selection, and an item must still be
            // selected.
            if (autoset_currentdatalist.Count == 0 || autosetlist.SelectedItem == null) return;
            // Edit and delete split on the full " : " separator and need an item to be selected.
            string[] titleAndOrder = autosetlist.SelectedItem.ToString().Split(new string[] { " : " }, StringSplitOptions.None);
            var question = new Popup.Service.AutoSet(titleAndOrder[0], titleAndOrder[1]);
            // The stored entry is fetched by title and order so the popup opens with its full
            // data. SetAutoSet then receives both the old and the edited item.
            var answer = _autoSetService.GetAutoSet(question);

            var autoSetPopUp = new QUAVOVEX.Sign.Popup.AutoSetPopUp();
            autoSetPopUp.StartPosition = FormStartPosition.CenterScreen;
            autoSetPopUp.AutoSetItem = answer;
            DialogResult result = autoSetPopUp.ShowDialog();

            if (result == DialogResult.OK)
            {
                _autoSetService.SetAutoSet(answer, autoSetPopUp.AutoSetItem);
                ReadAutoSet();
            }
        }

        /// <summary>
        /// Needs a loaded auto-set and a selected item, and the user must confirm before anything
        /// is removed.
        /// </summary>
        private void btnAutoSetDelete_Click(object sender, EventArgs e)
        {
            if (autoset_currentdatalist.Count == 0 || autosetlist.SelectedItem == null) return;
            if (MessageBox.Show("정말 삭제하시겠습니까?", "AutoSet", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.OK) return;
            string[] titleAndOrder = autosetlist.SelectedItem.ToString().Split(new string[] { " : " }, StringSplitOptions.None);
            // The entry to delete is identified only by its title and order, parsed from the list
            // text.
            var question = new Popup.Service.AutoSet(titleAndOrder[0], titleAndOrder[1]);
            _autoSetService.Delete(question);
            // After reloading, the selection, current auto-set and viewer are cleared, so nothing
            // from the deleted entry stays shown.
            ReadAutoSet();
            autosetlist.ClearSelected();
            autoset_currentdatalist.Clear();
            _avc.ReInitializeViewer();
        }
        /// <summary>
        /// Owner-draw handler that paints each autosetlist item as black text in its bounds.
        /// </summary>
        private void lb_propertyList_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                e.DrawBackground();
                // e.Index is -1 when there is no item to draw; the indexer then throws, the empty
                // catch swallows it, and nothing is drawn.
                e.Graphics.DrawString(autosetlist.Items[e.Index].ToString(), e.Font, Brushes.Black, e.Bounds, StringFormat.GenericDefault);
                e.DrawFocusRectangle();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Enter (char 13) clicks the search button of the selected tab. The tab is read from
        /// SelectedTab.Name, unlike the F5 handler, which uses tc_patlist.Tag.
        /// </summary>
        private void tc_patlist_KeyPress(object sender, KeyPressEventArgs e)
        {
            TabControl s_Tab = sender as TabControl;
            string name = s_Tab.SelectedTab.Name;
            if (name == tp_out.Name)
            {
                if (e.KeyChar == 13)
                {
                    btn_out_search.PerformClick();
                }
            }
            else if (name == tp_in.Name)
            {
                if (e.KeyChar == 13)
                {
                    btn_in_search.PerformClick();
                }
            }
            else if (name == tp_emergency.Name)
            {
                if (e.KeyChar == 13)
                {
                    btn_emegency_search.PerformClick();
                }
            }
            else if (name == tb_temshare_doc.Name)
            {
                if (e.KeyChar == 13)
                {
                    btn_doc_temshare_search.PerformClick();
                }
            }

        }

        /// <summary>
        /// F5 resets and searches again on the tab named in tc_patlist.Tag. The temporary-share tab
        /// has no reset, so only its search runs.
        /// </summary>
        private void MainViewer_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5)
            {
                if (tc_patlist.Tag.ToString() == tp_out.Name)
                {
                    btn_out_reset.PerformClick();
                    btn_out_search.PerformClick();
                }
                else if (tc_patlist.Tag.ToString() == tp_in.Name)
                {
                    btn_in_reset.PerformClick();
                    btn_in_search.PerformClick();
                }
                else if (tc_patlist.Tag.ToString() == tp_emergency.Name)
                {
                    btn_emegency_reset.PerformClick();
                    btn_emegency_search.PerformClick();
                }
                else if (tc_patlist.Tag.ToString() == tb_temshare_doc.Name)
                {
                    btn_doc_temshare_search.PerformClick();
                }
            }
        }

        #region FUNCTION
        #region 시각서식 병합 분리

        /// <summary>
        /// 페이지 수 체크
        /// </summary>
        /// <param name="sign_code"></param>
        /// <returns></returns>
        private bool CheckMergedConsentFormatPageCount(string sign_code)
        {
            // Compares page counts to tell whether a merged consent form can be split. Returns
            // true for a single form or when the counts match.
            Logger.GetInstance().Log(LoggerLevel.Debug, "== 페이지 수 체크 ==");

            string formCode, formName;
            Common.GetFormCodeAndName(sign_code, null, out formCode, out formName);
            Logger.GetInstance().Log(LoggerLevel.Debug, "서식: " + formCode + ", " + formName);
            // An empty list from GetSignListBySignCode means sign_code is not a merged form, so
            // there is nothing to compare.
            List<string> signCodeList = SignCodeService.GetSignListBySignCode(sign_code);
            if (signCodeList.Count < 1)
            {
                Logger.GetInstance().Log(LoggerLevel.Debug, "단일 서식");
                return true;
            }
            else
            {
                // The merged form's page count must equal the sum of its component forms' counts.
                // For example, a merged count of 5 with components of 2 and 3 pages returns true;
                // 2 and 2 returns false.
                int mergeCount = Common.GetPageCountByFormName(formName);

                int singleCount = 0;
                foreach (string code in signCodeList)
                {
                    // formCode and formName are reused as out variables for each component, so
                    // after the loop they hold the last component's values.
                    Common.GetFormCodeAndName(code, null, out formCode, out formName);
                    singleCount += Common.GetPageCountByFormName(formName);
                }
                Logger.GetInstance().Log(LoggerLevel.Debug, $"복수 서식 페이지: {mergeCount}, 단일 전체 페이지: {singleCount}");
                return mergeCount == singleCount;
            }
        }

        /// <summary>
        /// 병합 시각서식 분리
        /// </summary>
        /// <param name="dsChatData"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        private List<XmlDocument> ConvertMergedConsentFormatToDocList(DataSet dsChatData, string xml)
        {
            // Splits one merged XML into one XmlDocument per component form. Pages are read in
            // order, and rows in the last table of dsChatData mark where each new form starts.
            List<XmlDocument> xmlDocList = new List<XmlDocument>();

            try
            {
                Logger.GetInstance().Log(LoggerLevel.Debug, "== 병합된 서식 분리 시작 ==");

                // Only the last table is read. Column 1 holds a "0" on the row that starts a new
                // form, and column 2 holds that form's file name.
                DataTable dtFileList = dsChatData.Tables[dsChatData.Tables.Count-1];

                XmlDocument xmlMergedDoc = new XmlDocument();
                xmlMergedDoc.LoadXml(xml);
                var formPageNodes = xmlMergedDoc.SelectNodes("//form/pagemanager/order/page");
                if(formPageNodes != null && formPageNodes.Count > 0)
                {
                    Logger.GetInstance().Log(LoggerLevel.Debug, $"formPageNodes.Count: {formPageNodes.Count}");

                    // doc_save under the startup path holds the per-form XML files that supply the
                    // document id and version for each split.
                    DirectoryInfo directoryInfo = new DirectoryInfo(Application.StartupPath + "\\doc_save");

                    #region 새로운 xml 데이터 만들기 위한 준비
                    // These variables live outside the page loop. Pages in rows that don't start a
                    // new form are appended to the document created for the last "0" row. The
                    // first row must be "0"; otherwise xmlDoc_new is still null when the first
                    // page is appended.
                    XmlDocument xmlDoc_new = null;
                    XmlNode orderNode = null;
                    XmlNode bodyNode = null;
                    XmlNode penDrawingNode = null;
                    XmlNode attachPageNode = null;
                    #endregion

                    // Each order page at index i is paired with row i of the last table in the
                    // data set, so that table needs at least as many rows as there are pages; a
                    // shorter table throws, is logged below, and the error goes on to the save.
                    for (int i = 0; i < formPageNodes.Count; i++)
                    {
                        var row = dtFileList.Rows[i];
                        string fileExist = row[1].ToString();
                        // With column 1 values "0","1","0" over three pages, two documents result:
                        // the first holds pages 1 and 2, the second page 3.
                        if (fileExist == "0")
                        {
                            string fileName = row[2].ToString();
                            Logger.GetInstance().Log(LoggerLevel.Debug, "fileName: " + fileName);

                            string signCode = "";
                            string signName = "";
                            string saveFileName = "";
                            string version = "";

                            // Two extensions are removed, then the third underscore-separated part
                            // is the form code. For example, "A_B_C01.x.y" gives "A_B_C01" and
                            // then "C01". A name with fewer than three parts throws.
                            signCode = Path.GetFileNameWithoutExtension(fileName);
                            signCode = Path.GetFileNameWithoutExtension(signCode);
                            signCode = signCode.Split('_')[2];
                            Logger.GetInstance().Log(LoggerLevel.Debug, "signCode: " + signCode);
                            // If the code isn't a key of dic_서식, the default pair gives a null
                            // signName, and no doc_save file will match it.
                            signName = dic_서식.FirstOrDefault(x => x.Key == signCode).Value;
                            Logger.GetInstance().Log(LoggerLevel.Debug, "signName: " + signName);

                            #region doc_xml 파일 찾아서 saveFileName, version 획득
                            // Each file in doc_save is read as UTF-8 and parsed as XML. The first
                            // one whose document name equals signName supplies the file name and
                            // version. A file that isn't XML or has no document node throws here.
                            foreach (var item in directoryInfo.GetFiles())
                            {
                                string text = System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(item.FullName));
                                XmlDocument xmlDoc = new XmlDocument();
                                xmlDoc.LoadXml(text);
                                XmlNode xmlNode = xmlDoc.SelectSingleNode("//document");
                                string xml_formName = xmlNode.Attributes["name"].Value;
                                if (xml_formName == signName)
                                {
                                    saveFileName = item.Name;
                                    version = xmlNode.Attributes["version"].Value;
                                    Logger.GetInstance().Log(LoggerLevel.Debug, "saveFileName: " + saveFileName);
                                    Logger.GetInstance().Log(LoggerLevel.Debug, "version: " + version);
                                    break;
                                }
                            }
                            #endregion

                            #region //새로운 xml 데이터 만들기
                            // Each split document starts as a full copy of the merged XML, so the
                            // document element and all other sections are kept and only the page
                            // sections are emptied.
                            xmlDoc_new = new XmlDocument();
                            xmlDoc_new.LoadXml(xml);
                            XmlNode node_document = xmlDoc_new.SelectSingleNode("//document");
                            // The id is the saved file name up to its first underscore. If no file
                            // matched, saveFileName is empty and the id becomes an empty string.
                            node_document.Attributes["id"].Value = saveFileName.Split('_')[0];
                            node_document.Attributes["name"].Value = signName;
                            node_document.Attributes["version"].Value = version;

                            orderNode = xmlDoc_new.SelectSingleNode("//form/pagemanager/order");
                            bodyNode = xmlDoc_new.SelectSingleNode("//form/body");
                            penDrawingNode = xmlDoc_new.SelectSingleNode("//pen-drawing");
                            attachPageNode = xmlDoc_new.SelectSingleNode("//changed-form/attach-page/pagemanager/order");

                            
                            // RemoveAll clears child nodes and attributes alike, so the order,
                            // body, pen-drawing and attach-page nodes start empty before this
                            // form's pages are appended.
                            orderNode?.RemoveAll();
                            bodyNode?.RemoveAll();
                            penDrawingNode?.RemoveAll();
                            attachPageNode?.RemoveAll();

                            xmlDocList.Add(xmlDoc_new);
                            #endregion
                        }

                        XmlNode formPageNode = formPageNodes[i];
                        string pageId = formPageNode.Attributes["id"].Value;

                        // The body, pen-drawing and attach-page entries are looked up by the same
                        // page id as the order entry. A missing pen-drawing or attach-page entry
                        // is skipped; if the body entry is missing, ImportNode receives null and
                        // the split fails through the catch block.
                        XmlNode bodyPageNode = xmlMergedDoc.SelectSingleNode($"//form/body/page[@id='{pageId}']");
                        XmlNode penDrawingPageNode = xmlMergedDoc.SelectSingleNode($"//pen-drawing/page[@id='{pageId}']");
                        XmlNode attachPageOrderNode = xmlMergedDoc.SelectSingleNode($"//changed-form/attach-page/pagemanager/order/page[@id='{pageId}']");

                        // A copy without a pen-drawing section gets an empty one under the
                        // document element, so drawing pages have somewhere to go.
                        if (penDrawingNode == null) { penDrawingNode = xmlDoc_new.CreateElement("pen-drawing"); xmlDoc_new.DocumentElement.AppendChild(penDrawingNode); }

                        // Likewise, a missing attach-page order is built as
                        // changed-form/attach-page/pagemanager/order under the document element.
                        if (attachPageNode == null) 
                        {
                            XmlNode changedFormNode = xmlDoc_new.CreateElement("changed-form");
                            xmlDoc_new.DocumentElement.AppendChild(changedFormNode);
                            XmlNode attachPage = xmlDoc_new.CreateElement("attach-page");
                            changedFormNode.AppendChild(attachPage);
                            XmlNode pagemanager = xmlDoc_new.CreateElement("pagemanager");
                            attachPage.AppendChild(pagemanager);
                            attachPageNode = xmlDoc_new.CreateElement("order");
                            pagemanager.AppendChild(attachPageNode);
                        }

                        // ImportNode with deep = true copies each page and its whole subtree into
                        // the new document, leaving the merged document unchanged.
                        orderNode.AppendChild(xmlDoc_new.ImportNode(formPageNode, true));
                        bodyNode.AppendChild(xmlDoc_new.ImportNode(bodyPageNode, true));
                        if (penDrawingPageNode != null) penDrawingNode.AppendChild(xmlDoc_new.ImportNode(penDrawingPageNode, true));
                        if (attachPageOrderNode != null) attachPageNode.AppendChild(xmlDoc_new.ImportNode(attachPageOrderNode, true));
                    }
                }

                Logger.GetInstance().Log(LoggerLevel.Debug, "병합된 서식 분리 완료");
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown, so callers never get a partial list.
                Logger.GetInstance().Log(LoggerLevel.Error, $"병합된 서식 분리 에러 {ex}");
                throw;
            }

            Logger.GetInstance().Log(LoggerLevel.Debug, $"xmlDocList.Count: {xmlDocList.Count}");
            return xmlDocList;
        }

        #endregion
        #endregion
        #region Event Form 사용승인
        private void btn_cynevo_extract_Click(object sender, EventArgs e)
        {
            try
            {
                // Application.OpenForms is searched by form Name, so only one SeparateFormat
                // window is opened; an existing one is just brought to the front.
                Form separateForm = Application.OpenForms["SeparateFormat"];
                if (separateForm != null)
                {
                    separateForm.BringToFront(); // 이미 열려있다면 맨 앞으로 가져오기
                    return;
                }
                var win = new Popup.SeparateFormat();
                // Show opens the window modeless, so the main viewer stays usable while it is
                // open.
                win.Show();
            }
            catch (Exception ex)
            {
                Logger.GetInstance().Log(LoggerLevel.Error, $"{ex}");
                MessageBox.Show("오류 발생: " + ex.Message, "서식분리", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                // The cursor is reset to the default on every exit path, including the early
                // return and the error path.
                this.Cursor = Cursors.Default;
            }

        }
        #endregion

        /// <summary>
        /// _popupInstance allows one drawing popup at a time. The FormClosed handler clears the
        /// field, and the IsDisposed check also catches a window that was closed.
        /// </summary>
        private void btn_drawing_Click(object sender, EventArgs e)
        {
            if (_popupInstance == null || _popupInstance.IsDisposed)
            {
                // The popup gets axViewerCtrl1 at construction, so it works on the viewer control
                // of this form.
                _popupInstance = new Popup.drawing_popup(axViewerCtrl1);
                _popupInstance.FormClosed += (s, eArgs) =>
                {
                    _popupInstance = null;
                };
                _popupInstance.Show();
            }
            else
            {
                // 이미 열려 있으면 맨 앞으로 가져오기
                if (_popupInstance.WindowState == System.Windows.Forms.FormWindowState.Minimized)
                {
                    // A minimized popup is restored before being activated; otherwise BringToFront
                    // alone would leave it minimized.
                    _popupInstance.WindowState = System.Windows.Forms.FormWindowState.Normal;
                }
                _popupInstance.BringToFront();
                _popupInstance.Activate();
            }
        }

        /// <summary>
        /// Both save-date pickers are set to the current time whether the box is checked or not.
        /// Only their Enabled state follows the checkbox.
        /// </summary>
        private void chksavedate_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox ch = (CheckBox)sender;
            if (ch.Checked == true)
            {
                dtsavedate.Value = DateTime.Now;
                dtsavedate.Enabled = true;
                dtsavedate2.Value = DateTime.Now;
                dtsavedate2.Enabled = true;
            }
            else
            {
                dtsavedate.Value = DateTime.Now;
                dtsavedate.Enabled = false;
                dtsavedate2.Value = DateTime.Now;
                dtsavedate2.Enabled = false;
            }
        }

        protected override void WndProc(ref Message wMessage)
        {
            // 0x004A is the Win32 WM_COPYDATA message, which another process sends to pass data to
            // this window.
            const int WM_COPYDATA = 0x004A;
            switch (wMessage.Msg)
            {
                case WM_COPYDATA:
                    COPYDATASTRUCT str = new COPYDATASTRUCT();
                    Type strType = str.GetType();
                    // lParam points to the sender's COPYDATASTRUCT; GetLParam marshals it into the
                    // managed struct, and its lpData field goes to ExeDataSend.
                    str = (COPYDATASTRUCT)wMessage.GetLParam(strType);
                    ExeDataSend(str.lpData);
                    break;
                // Every other message goes to the base form. WM_COPYDATA is handled here alone and
                // not passed on.
                default:
                    base.WndProc(ref wMessage);
                    break;
            }
        }
        
    }

}
