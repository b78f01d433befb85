/*
 * Builds the field set for saving a form from the selected row of one patient grid, and reacts to
 * error and process events passed in as code and value strings. rowdata_save uses the tab
 * control's Tag to pick the emergency, outpatient or inpatient grid. It copies shared patient
 * fields plus extra keys chosen by the TEST_EMR_SERVER value in Global.configData into the
 * caller's dictionary, so that dictionary must arrive without the keys this code inserts with Add.
 * The two handlers are independent of it: one shows a message box for two save-failure codes, the
 * other restores the window, stores a pen setting or shows a message for some event codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using QUAVOVEX.Sign.Class;

namespace QUAVOVEX.Sign
{
    public partial class MainViewer : Form
    {
        /// <summary>
        /// Fills rowdata in place and returns nothing. Every branch reads
        /// dgv.CurrentCell.OwningRow, so any of these makes the call throw and leaves rowdata
        /// partly filled: a grid with no current cell, a column name the grid lacks (the Cells
        /// indexer throws ArgumentException), or a cell whose Value is null.
        /// </summary>
        private void rowdata_save(Dictionary<string, string> rowdata, DateTime tn)
        {
            // Stays null when the Tag matches none of the three tab names; then only 타입 and the
            // pre-filled defaults below are written. A null Tag throws on the ToString call below.
            DataGridView dgv = null;
            // Uses the indexer, so a 타입 value the caller already set is overwritten instead of
            // raising an error.
            rowdata["타입"] = tc_patlist.Tag.ToString();

            // For these two server settings the 입원정보ID key must exist even on tabs that never
            // assign it, such as the outpatient one. "0" is filled in only when the key is absent,
            // so a caller's value survives unless a tab branch below overwrites it.
            if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "k" || Global.configData.dic_configData["TEST_EMR_SERVER"] == "네오")
            {
                if (!rowdata.ContainsKey("입원정보ID")) rowdata.Add("입원정보ID", "0");
            }
            // For this setting an empty 접수번호 is put in place, and each tab's block below replaces
            // it with the row's 접수번호 cell.
            if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이원")
            {
                if (!rowdata.ContainsKey("접수번호")) rowdata.Add("접수번호", "");
            }

            // Emergency tab: dept and date first come from the 수술과 and 확정일자 cells. The server
            // block may replace them, and then the shared patient fields are copied.
            if (tc_patlist.Tag.ToString() == "tp_emergency")
            {
                dgv = dgv_emergency;
                // Add, not the indexer: if the caller's dictionary already holds 확정일자 or 수술과, Add
                // throws ArgumentException and nothing after this line runs.
                rowdata.Add("확정일자", dgv_emergency.CurrentCell.OwningRow.Cells["확정일자"].Value.ToString());
                rowdata.Add("수술과", dgv_emergency.CurrentCell.OwningRow.Cells["수술과"].Value.ToString());

                // The blocks below that derive 과명 from rowdata["dept"] run after this line, so
                // unless a block reassigns dept first, 과명 is looked up from the 수술과 cell text.
                rowdata["dept"] = dgv.CurrentCell.OwningRow.Cells["수술과"].Value.ToString();
                rowdata["date"] = dgv.CurrentCell.OwningRow.Cells["확정일자"].Value.ToString();

                // This block inserts IPDOPD and SURGEONID with Add, so neither key may be present
                // on entry. DR_CODE is read here without a column check, unlike the outpatient
                // tab, which checks first.
                if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "중외")
                {
                      rowdata.Add("IPDOPD", dgv_emergency.CurrentCell.OwningRow.Cells["IPDOPD"].Value.ToString());
                        rowdata.Add("SURGEONID", dgv_emergency.CurrentCell.OwningRow.Cells["SURGEONID"].Value.ToString());

                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        rowdata["DR_CODE"] = dgv.CurrentCell.OwningRow.Cells["DR_CODE"].Value.ToString();
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "k")
                {
                        // Falls back to "0" when the grid lacks the column, so for this setting
                        // 입원정보ID is always set on this tab.
                        if (dgv.Columns.Contains("입원정보ID")) rowdata["입원정보ID"] = dgv_emergency.CurrentCell.OwningRow.Cells["입원정보ID"].Value.ToString();
                        else rowdata["입원정보ID"] = "0";
                        // The department text in 수술과 becomes a code through Cb_NameToCode and the
                        // deptcode list, and date switches from 확정일자 to 예약일자.
                        rowdata["진료실코드"] = Common.Cb_NameToCode(dgv_emergency.CurrentCell.OwningRow.Cells["수술과"].Value.ToString(), deptcode);
                        rowdata["date"] = dgv.CurrentCell.OwningRow.Cells["예약일자"].Value.ToString();
                        // Overwrites the 수술과 text set earlier, so later readers of dept get the
                        // code. Example: a 수술과 cell "A" ends as dept = Cb_NameToCode("A",
                        // deptcode).
                        rowdata["dept"] = rowdata["진료실코드"];
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이원")
                {
                        // date is moved to 수술일자 before 요일 is computed from it, so the weekday
                        // belongs to that date, not to 확정일자. Convert.ToDateTime throws
                        // FormatException if the cell text is not a date.
                        rowdata["접수번호"] = dgv.CurrentCell.OwningRow.Cells["접수번호"].Value.ToString();
                        rowdata["date"] = dgv.CurrentCell.OwningRow.Cells["수술일자"].Value.ToString();
                        rowdata["요일"] = Common.요일구하기(Convert.ToDateTime(rowdata["date"]));
                        // dept still holds the 수술과 cell text here, so CodeToName receives that
                        // text. writer comes from the login_user_name config entry.
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "지누스")
                {
                        // This setting copies HOSPITAL_NO from the row; the grid must have that
                        // column.
                        rowdata["HOSPITAL_NO"] = dgv.CurrentCell.OwningRow.Cells["HOSPITAL_NO"].Value.ToString();
                        rowdata["date"] = dgv.CurrentCell.OwningRow.Cells["수술일자"].Value.ToString();
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                        rowdata.Add("IPDOPD", dgv_emergency.CurrentCell.OwningRow.Cells["IPDOPD"].Value.ToString());
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "아미스")
                {
                        // This block and several below copy IPDOPD from the emergency row's own
                        // cell, so the grid needs that column for these settings, and a
                        // caller-supplied IPDOPD makes Add throw.
                        rowdata.Add("IPDOPD", dgv_emergency.CurrentCell.OwningRow.Cells["IPDOPD"].Value.ToString());
                        rowdata["date"] = dgv.CurrentCell.OwningRow.Cells["수술일자"].Value.ToString();
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스")
                {
                        rowdata.Add("IPDOPD", dgv_emergency.CurrentCell.OwningRow.Cells["IPDOPD"].Value.ToString());
                        rowdata["date"] = dgv.CurrentCell.OwningRow.Cells["수술일자"].Value.ToString();
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
                {
                        rowdata.Add("IPDOPD", dgv_emergency.CurrentCell.OwningRow.Cells["IPDOPD"].Value.ToString());
                        rowdata["date"] = dgv.CurrentCell.OwningRow.Cells["수술일자"].Value.ToString();
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                        // emr_key is copied only for this setting, and its column must exist in
                        // the grid.
                        rowdata["emr_key"] = dgv.CurrentCell.OwningRow.Cells["emr_key"].Value.ToString();
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "sim")
                {
                        rowdata.Add("IPDOPD", dgv_emergency.CurrentCell.OwningRow.Cells["IPDOPD"].Value.ToString());
                        rowdata["date"] = dgv.CurrentCell.OwningRow.Cells["수술일자"].Value.ToString();
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "test")
                {
                        rowdata.Add("IPDOPD", dgv_emergency.CurrentCell.OwningRow.Cells["IPDOPD"].Value.ToString());
                        rowdata["date"] = dgv.CurrentCell.OwningRow.Cells["수술일자"].Value.ToString();
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "네오")
                {
                        // Same shape as the earlier code-mapping block, except that 진료실코드 takes
                        // the 수술과 cell text unchanged, without Cb_NameToCode, so dept keeps that
                        // text.
                        if (dgv.Columns.Contains("입원정보ID")) rowdata["입원정보ID"] = dgv_emergency.CurrentCell.OwningRow.Cells["입원정보ID"].Value.ToString();
                        else rowdata["입원정보ID"] = "0";
                        rowdata["진료실코드"] = dgv_emergency.CurrentCell.OwningRow.Cells["수술과"].Value.ToString();
                        rowdata["date"] = dgv.CurrentCell.OwningRow.Cells["예약일자"].Value.ToString();
                        rowdata["dept"] = rowdata["진료실코드"];
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이온엠")
                {
                        rowdata.Add("IPDOPD", dgv_emergency.CurrentCell.OwningRow.Cells["IPDOPD"].Value.ToString());
                        rowdata["date"] = dgv.CurrentCell.OwningRow.Cells["수술일자"].Value.ToString();
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디")
                {
                    rowdata.Add("IPDOPD", dgv_emergency.CurrentCell.OwningRow.Cells["IPDOPD"].Value.ToString());
                    rowdata["date"] = dgv.CurrentCell.OwningRow.Cells["수술일자"].Value.ToString();
                    rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                    rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                    rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                    // VISITCNT is optional: it is copied only when the grid has that column,
                    // otherwise the key stays absent.
                    if (dgv.Columns.Contains("VISITCNT")) rowdata["VISITCNT"] = dgv.CurrentCell.OwningRow.Cells["VISITCNT"].Value.ToString();
                }

                // Finds the dic_서식 entry whose value equals sign_name. With no match,
                // FirstOrDefault yields a default pair and sign_code gets that pair's key (null
                // for a string key). With several matches, the first in enumeration order wins.
                rowdata["sign_code"] = dic_서식.FirstOrDefault(x => x.Value == sign_name).Key;
                // These shared fields are copied for every server setting through the indexer, so
                // they overwrite anything a block above wrote or the caller passed in.
                rowdata["patid"] = dgv.CurrentCell.OwningRow.Cells["환자번호"].Value.ToString();
                rowdata["성명"] = dgv.CurrentCell.OwningRow.Cells["성명"].Value.ToString();
                rowdata["생년월일"] = dgv.CurrentCell.OwningRow.Cells["생년월일"].Value.ToString();
                rowdata["성별"] = dgv.CurrentCell.OwningRow.Cells["성별"].Value.ToString();
                rowdata["나이"] = dgv.CurrentCell.OwningRow.Cells["나이"].Value.ToString();
                rowdata["보험구분"] = dgv.CurrentCell.OwningRow.Cells["보험구분"].Value.ToString();
            }
            else if (tc_patlist.Tag.ToString() == "tp_out")
            {
                // Outpatient tab: dept starts as the 진료과 cell. date is set from 진료일 only after the
                // server block, so no block here decides it.
                dgv = dgv_out;

                // Inserted with Add, so a caller-supplied dept key throws here. The emergency tab
                // assigns dept with the indexer instead.
                rowdata.Add("dept", dgv_out.CurrentCell.OwningRow.Cells["진료과"].Value.ToString());

                if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "중외")
                {
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        // DR_CODE and ACCOUNTDATE are copied only when their columns exist, so for
                        // this setting either key may be missing from the result.
                        if (dgv.Columns.Contains("DR_CODE")) rowdata["DR_CODE"] = dgv.CurrentCell.OwningRow.Cells["DR_CODE"].Value.ToString();
                        if (dgv.Columns.Contains("ACCOUNTDATE")) rowdata["ACCOUNTDATE"] = dgv.CurrentCell.OwningRow.Cells["ACCOUNTDATE"].Value.ToString();
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "k")
                {
                        // Order matters: 과명 is derived while dept still holds the 진료과 text, and
                        // only afterwards is dept replaced by the code. Example: 진료과 "A" gives
                        // 진료실코드 = Cb_NameToCode("A", deptcode), 과명 = CodeToName("A", deptcode),
                        // and finally dept = that 진료실코드.
                        rowdata["진료실코드"] = Common.Cb_NameToCode(dgv_out.CurrentCell.OwningRow.Cells["진료과"].Value.ToString(), deptcode);
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                        rowdata["dept"] = rowdata["진료실코드"];
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이원")
                {
                        rowdata["접수번호"] = dgv_out.CurrentCell.OwningRow.Cells["접수번호"].Value.ToString();
                        // The weekday comes straight from the 진료일 cell, the same cell that is
                        // copied into date after this block.
                        rowdata["요일"] = Common.요일구하기(Convert.ToDateTime(dgv.CurrentCell.OwningRow.Cells["진료일"].Value.ToString()));
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "지누스")
                {
                        // This setting writes no IPDOPD key on the outpatient or inpatient tab.
                        rowdata["HOSPITAL_NO"] = dgv.CurrentCell.OwningRow.Cells["HOSPITAL_NO"].Value.ToString();
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "아미스")
                {
                        // Outpatient rows supply no IPDOPD cell here, so these blocks write the
                        // fixed "O" through Add; the inpatient tab writes "I", and the emergency
                        // tab reads the cell.
                        rowdata.Add("IPDOPD", "O");
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스")
                {
                        rowdata.Add("IPDOPD", "O");
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
                {
                        rowdata.Add("IPDOPD", "O");
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                        rowdata["emr_key"] = dgv.CurrentCell.OwningRow.Cells["emr_key"].Value.ToString();
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "sim")
                {
                        rowdata.Add("IPDOPD", "O");
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "test")
                {
                        rowdata.Add("IPDOPD", "O");
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                        // Only this setting copies 수진자ID, and only on the outpatient tab.
                        rowdata["수진자ID"] = dgv_out.CurrentCell.OwningRow.Cells["수진자ID"].Value.ToString();
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "네오")
                {
                        // 진료실코드 here is the raw 진료과 text, so dept is reassigned to the same value,
                        // and 과명 is CodeToName of that text.
                        rowdata["진료실코드"] = dgv_out.CurrentCell.OwningRow.Cells["진료과"].Value.ToString();
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                        rowdata["dept"] = rowdata["진료실코드"];
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이온엠")
                {
                        rowdata.Add("IPDOPD", "O");
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디")
                {
                    rowdata.Add("IPDOPD", "O");
                    rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                    rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                    rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                    if (dgv.Columns.Contains("VISITCNT")) rowdata["VISITCNT"] = dgv.CurrentCell.OwningRow.Cells["VISITCNT"].Value.ToString();
                }

                // Same sign_code lookup as the emergency tab. date is set from 진료일 afterwards, and
                // no outpatient block above writes date.
                rowdata["sign_code"] = dic_서식.FirstOrDefault(x => x.Value == sign_name).Key;
                rowdata["patid"] = dgv.CurrentCell.OwningRow.Cells["환자번호"].Value.ToString();
                rowdata["date"] = dgv.CurrentCell.OwningRow.Cells["진료일"].Value.ToString();
                rowdata["성명"] = dgv.CurrentCell.OwningRow.Cells["성명"].Value.ToString();
                rowdata["생년월일"] = dgv.CurrentCell.OwningRow.Cells["생년월일"].Value.ToString();
                rowdata["성별"] = dgv.CurrentCell.OwningRow.Cells["성별"].Value.ToString();
                rowdata["나이"] = dgv.CurrentCell.OwningRow.Cells["나이"].Value.ToString();
                rowdata["보험구분"] = dgv.CurrentCell.OwningRow.Cells["보험구분"].Value.ToString();
            }
            else if (tc_patlist.Tag.ToString() == "tp_in")
            {
                dgv = dgv_in;
                // Inpatient tab: dept starts as the 재원과 cell through Add, and date is filled from
                // 입원일 after the server block.
                rowdata.Add("dept", dgv_in.CurrentCell.OwningRow.Cells["재원과"].Value.ToString());
                if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "중외")
                {
                        // uniqueno and dischargedate are copied only when their columns exist. 의사
                        // and DR_CODE are read without a check, so their columns must exist.
                        if (dgv.Columns.Contains("uniqueno")) rowdata["uniqueno"] = dgv_in.CurrentCell.OwningRow.Cells["uniqueno"].Value.ToString();
                        if (dgv.Columns.Contains("dischargedate")) rowdata["dischargedate"] = dgv_in.CurrentCell.OwningRow.Cells["dischargedate"].Value.ToString();
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        rowdata["DR_CODE"] = dgv.CurrentCell.OwningRow.Cells["DR_CODE"].Value.ToString();
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "k")
                {
                        // Mirrors the outpatient code mapping but also sets 입원정보ID (cell or "0")
                        // and the fixed IPDOPD "I". 과명 is again computed before dept is swapped
                        // for the code.
                        if (dgv.Columns.Contains("입원정보ID")) rowdata["입원정보ID"] = dgv_in.CurrentCell.OwningRow.Cells["입원정보ID"].Value.ToString();
                        else rowdata["입원정보ID"] = "0";
                        rowdata["진료실코드"] = Common.Cb_NameToCode(dgv_in.CurrentCell.OwningRow.Cells["재원과"].Value.ToString(), deptcode);
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                        rowdata.Add("IPDOPD", "I");
                        rowdata["dept"] = rowdata["진료실코드"];
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이원")
                {
                        rowdata["접수번호"] = dgv_in.CurrentCell.OwningRow.Cells["접수번호"].Value.ToString();
                        // 요일 comes from the 입원일 cell, the same cell later copied into date.
                        rowdata["요일"] = Common.요일구하기(Convert.ToDateTime(dgv.CurrentCell.OwningRow.Cells["입원일"].Value.ToString()));
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "지누스")
                {
                        rowdata["HOSPITAL_NO"] = dgv.CurrentCell.OwningRow.Cells["HOSPITAL_NO"].Value.ToString();
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "아미스")
                {
                        rowdata.Add("IPDOPD", "I");
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스")
                {
                        rowdata.Add("IPDOPD", "I");
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
                {
                        rowdata.Add("IPDOPD", "I");
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                        rowdata["emr_key"] = dgv.CurrentCell.OwningRow.Cells["emr_key"].Value.ToString();
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "sim")
                {
                        rowdata.Add("IPDOPD", "I");
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "test")
                {
                        rowdata.Add("IPDOPD", "I");
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "네오")
                {
                        if (dgv.Columns.Contains("입원정보ID")) rowdata["입원정보ID"] = dgv_in.CurrentCell.OwningRow.Cells["입원정보ID"].Value.ToString();
                        else rowdata["입원정보ID"] = "0";
                        // The raw 재원과 text becomes 진료실코드, so dept is reassigned to the value it
                        // already holds.
                        rowdata["진료실코드"] = dgv_in.CurrentCell.OwningRow.Cells["재원과"].Value.ToString();
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                        rowdata.Add("IPDOPD", "I");
                        rowdata["dept"] = rowdata["진료실코드"];
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이온엠")
                {
                        rowdata.Add("IPDOPD", "I");
                        rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                        rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                        rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디")
                {
                    rowdata.Add("IPDOPD", "I");
                    rowdata["과명"] = Common.CodeToName(rowdata["dept"], deptcode);
                    rowdata["의사"] = dgv.CurrentCell.OwningRow.Cells["의사"].Value.ToString();
                    rowdata["writer"] = Global.configData.dic_configData["login_user_name"];
                    if (dgv.Columns.Contains("VISITCNT")) rowdata["VISITCNT"] = dgv.CurrentCell.OwningRow.Cells["VISITCNT"].Value.ToString();
                }

                // Shared inpatient fields; date is taken from 입원일 rather than from 진료일 or a
                // surgery date.
                rowdata["sign_code"] = dic_서식.FirstOrDefault(x => x.Value == sign_name).Key;
                rowdata["patid"] = dgv.CurrentCell.OwningRow.Cells["환자번호"].Value.ToString();
                rowdata["date"] = dgv.CurrentCell.OwningRow.Cells["입원일"].Value.ToString();
                rowdata["성명"] = dgv.CurrentCell.OwningRow.Cells["성명"].Value.ToString();
                rowdata["생년월일"] = dgv.CurrentCell.OwningRow.Cells["생년월일"].Value.ToString();
                rowdata["성별"] = dgv.CurrentCell.OwningRow.Cells["성별"].Value.ToString();
                rowdata["나이"] = dgv.CurrentCell.OwningRow.Cells["나이"].Value.ToString();
                rowdata["보험구분"] = dgv.CurrentCell.OwningRow.Cells["보험구분"].Value.ToString();
            }
        }

        /// <summary>
        /// Only the two save-failure codes below show a message box with the code and the message;
        /// any other errorCode is ignored. errorCode must not be null, because Equals is called on
        /// it.
        /// </summary>
        private void axViewerCtrl1_OnError(string errorCode, string errorMessage)
        {
            if (errorCode.Equals("TEMP_SAVE_FAIL"))
            {
                MessageBox.Show(string.Format("[OnError Error Code / Error Message]\r\n{0} / {1}", errorCode, errorMessage));
            }

            if (errorCode.Equals("SAVE_FAIL"))
            {
                MessageBox.Show(string.Format("[OnError Error Code / Error Message]\r\n{0} / {1}", errorCode, errorMessage));
            }
        }

        /// <summary>
        /// Compares eventCode with each code in turn using separate ifs, not else-if. Because the
        /// codes are distinct, at most one block acts per call. Blocks with empty bodies take those
        /// events and do nothing.
        /// </summary>
        private void axViewerCtrl1_OnProcess(string eventCode, string value)
        {
            if (eventCode.Equals("TEMP_SAVE_PATH"))
            {
            }

            if (eventCode.Equals("DATA_XML_PATH"))
            {
            }

            // Shows the event code and its value text in a message box.
            if (eventCode.Equals("WRITTEN_IMAGE_FILE"))
            {
                MessageBox.Show(string.Format("[OnProcess Event Code / Value]\r\n{0} / {1}", eventCode, value));
            }

            if (eventCode.Equals("DUAL_VIEWER"))
            {
                // Acts only when value is CLOSE and this form is minimized: the window goes back
                // to the state held in Global.mainform.win_state. In any other window state
                // nothing changes.
                if (value == "CLOSE" && WindowState == FormWindowState.Minimized) WindowState = Global.mainform.win_state;
            }

            if (eventCode.Equals("CONFIG_DRAWING_PEN_RESULT"))
            {
                // Passes the value string unchanged to Config.SetLastPen.
                Config.SetLastPen(value);
            }

            if (eventCode == "TEMP_SAVE")
            {
            }

            if (eventCode == "DATA_XML")
            {
            }
            // Shows the value text below a fixed notice line.
            if (eventCode.Equals("REQUIRED_INPUT_VIOLATION"))
            {
                MessageBox.Show(string.Format("필수입력 요소가 남아있습니다.\r\n{0}", value));
            }

            if (eventCode.Equals("PRINT_COMPLETE"))
            {
            }
        }
    }
}
