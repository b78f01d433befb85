/*
 * Saves a signed consent form as a chart record. In demo mode (Global.DBconfirm false) the page
 * images only go to C:\test. Otherwise the method works out a save stamp and a per-server relative
 * folder, gathers the record's metadata into rowdata, and calls a Dao ...SaveChartMaster method
 * whose output is read back from savedData. The rows of savedData table 1 then drive where each
 * page image is written under TEST_EMR_SERVER_PATH, and whether it is encrypted. Next to the pages
 * it writes a DES-encrypted .jaitcomp (a rowdata header followed by the form XML), then
 * recordings, site-specific follow-ups and temp-share completion; PC mode reads from the
 * AxViewerCtrl and the grids, tablet mode from the passed dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using System.Xml;
using DORLERIO.eForm.Viewer;

namespace QUAVOVEX.Sign
{
    public partial class MainViewer : Form
    {
        /// <summary>
        /// Most exits return the save stamp formatted yyyy-MM-dd_HH-mm-ss, failures included, so
        /// callers must read resultString (or the PC message boxes) to tell whether the save
        /// worked. The demo path and a server-folder failure return an empty string, and a tablet
        /// temp-share save returns savetemp's status. Recording, follow-up and c43vasodi outcomes
        /// can also replace the returned text. A non-null avc selects PC mode; tablet mode needs
        /// formInfo, imgstr keyed "0","1",... holding Image values, and doc_complete carrying a
        /// base64 "doc_complete_json" entry.
        /// </summary>
        public string saveImage(ref string resultString, AxViewerCtrl avc = null, Dictionary<string, string> formInfo = null, Dictionary<string, object> imgstr = null, Dictionary<string, string> doc_complete = null, Dictionary<string, string> mp4str = null)
        {
            // The demo branch leaves this empty, so an empty return tells a caller that only demo
            // files were written.
            string result = "";
            // A null avc means the request came from a tablet. The PC-only steps dereference avc,
            // while the tablet steps index formInfo, imgstr and doc_complete without null checks.
            bool isPcMode = avc != null;

            // emrServer picks the folder layout, the rowdata fields and the page naming scheme
            // further down. The dictionary indexer throws KeyNotFoundException when the key is
            // absent from the configuration, before anything is saved.
            string emrServer = Class.Global.configData.dic_configData["TEST_EMR_SERVER"];
            // serverSet switches on the site-specific steps compared below (cst20, cst30, cst96,
            // cst43, cst75, cst105) and is also checked against printmodelist.
            string serverSet = Class.Global.configData.dic_configData["SERVER_SET|USER"];
            Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "MODE: " + (isPcMode ? "PC" : "Android"));

            // Demo mode: no Dao call is made, and files go to the fixed C:\test folder.
            if (!Class.Global.DBconfirm)
            {
                DirectoryInfo testDir = new DirectoryInfo("C:\\test");
                if (testDir.Exists)
                {
                    // Clears earlier demo output first. Only names containing "test_" are removed,
                    // so other files in C:\test stay and later change the tablet numbering.
                    foreach (FileInfo testFile in testDir.GetFiles())
                    {
                        if (testFile.Name.Contains("test_"))
                        {
                            try
                            {
                                // A file that cannot be deleted (for example one that is still
                                // open) is skipped silently, and the demo save carries on.
                                testFile.Delete();
                            }
                            catch { }
                        }
                    }
                }
                else testDir.Create();

                if (isPcMode)
                {
                    // The viewer writes every page into C:\test with the name prefix "test".
                    avc.SaveImageFile("test", "C:\\test", 100f, 100L, false);
                    MessageBox.Show("TEST/DEMO 실행중 - C:\\test  경로에 저장되었습니다. (이전의 이미지삭제)");
                    // When the save comes from the temp-save tab, each checked row (column 0 holds
                    // "True" or "true") is passed to tempsavefile_savecomplete_after. The
                    // dictionary passed holds only its 파일위치 value.
                    if (tc_patlist.SelectedTab.Name == "tp_doc_temp_save")
                    {
                        DataTable tempSaveTable = dgv_doc_temp_save.DataSource as DataTable;
                        foreach (DataRow tempSaveRow in tempSaveTable.Rows)
                        {
                            if (tempSaveRow[0].ToString() == "True" || tempSaveRow[0].ToString() == "true")
                            {
                                Dictionary<string, string> completeInfo = new Dictionary<string, string>();
                                completeInfo["파일위치"] = tempSaveRow["파일위치"].ToString();
                                tempsavefile_savecomplete_after(completeInfo);
                            }
                        }
                    }
                }
                else
                {
                    // Each page is named after the current file count in C:\test. With an
                    // otherwise empty folder, page 0 becomes test_0.jpg (0 files), then test_1.jpg
                    // (1 file), and so on. If two unrelated files already sit there, numbering
                    // starts at test_2.jpg.
                    for (int index = 0; index < imgstr.Count; index++)
                    {
                        Image pageImage = imgstr[index.ToString()] as Image;
                        string testFilePrefix = "C:\\test\\test_";
                        int fileCount = testDir.GetFiles().Length;
                        pageImage.Save(testFilePrefix + fileCount.ToString() + ".jpg");
                    }
                    // Only the tablet demo sets resultString. The PC demo reports through the
                    // message box instead.
                    resultString = "성공";
                }
                result = "";
            }
            else
            {
                DirectoryInfo emrDir = null;
                DateTime saveDate;
                // An incoming save_date is reused, so a re-save or a caller that already stamped
                // the form keeps the same time. Convert.ToDateTime throws on text it cannot parse.
                if (formInfo != null && formInfo.ContainsKey("save_date"))
                {
                    saveDate = Convert.ToDateTime(formInfo["save_date"]);
                    // For cst96 with the date picker enabled, the date comes from dtsavedate and
                    // the time from dtsavedate2. For example, a picked date plus a picked time of
                    // 14:05:30 becomes "<date> 14:05:30". In this branch formInfo keeps the
                    // save_date it arrived with.
                    if (serverSet == "cst96" && dtsavedate.Enabled)
                    {
                        saveDate = dtsavedate.Value;
                        string datePart = saveDate.ToString("yyyy-MM-dd");
                        saveDate = dtsavedate2.Value;
                        string saveDateText = datePart + saveDate.ToString(" HH:mm:ss");
                        saveDate = Convert.ToDateTime(saveDateText);
                    }
                }
                else
                {
                    // No stamp was supplied, so the current time is used and written back into
                    // formInfo. Later steps and the Dao calls that receive formInfo then see the
                    // same value.
                    saveDate = DateTime.Now;
                    if (formInfo != null)
                        formInfo.Add("save_date", saveDate.ToString("yyyy-MM-dd HH:mm:ss"));
                    // Same cst96 picker override as above. Here the combined text also replaces
                    // formInfo's save_date.
                    if (serverSet == "cst96" && dtsavedate.Enabled)
                    {
                        saveDate = dtsavedate.Value;
                        string datePart = saveDate.ToString("yyyy-MM-dd");
                        saveDate = dtsavedate2.Value;
                        string saveDateText = datePart + saveDate.ToString(" HH:mm:ss");
                        saveDate = Convert.ToDateTime(saveDateText);
                        if (formInfo != null)
                            formInfo["save_date"] = saveDateText;
                    }
                }
                DataSet savedData = new DataSet();
                // The returned stamp is taken before the "네오" adjustment, so it keeps its seconds
                // even when the stored time is cut to the minute.
                result = saveDate.ToString("yyyy-MM-dd_HH-mm-ss");
                if (emrServer == "네오")
                {
                    // Adds the negated seconds to drop them. At 09:15:42, ToString("-ss") gives
                    // "-42", and adding -42 seconds yields 09:15:00. The ":00" written to formInfo
                    // matches that.
                    saveDate = saveDate.AddSeconds((double)Convert.ToInt32(saveDate.ToString("-ss")));
                    if (formInfo != null)
                        formInfo["save_date"] = saveDate.ToString("yyyy-MM-dd HH:mm:00");
                }
                string baseDataPath = "\\ALLCHART\\DATA";
                string fileName = "";
                // Default relative folder: "\ALLCHART\DATA\<yyyy>\<yyyyMM>\<yyyyMMdd>\", always
                // ending in a backslash. The branches below rewrite it per EMR server, and it is
                // later appended to TEST_EMR_SERVER_PATH.
                string dbSavePath = baseDataPath + "\\" + saveDate.ToString("yyyy") + "\\" + saveDate.ToString("yyyyMM") + "\\" + saveDate.ToString("yyyyMMdd") + "\\";
                string serverPath = "";
                string[] filesPathArr = null;
                string fileFullName = "";

                Dictionary<string, string> rowdata = new Dictionary<string, string>();
                rowdata.Add("writer_id", Class.Global.configData.dic_configData["login_user_id"]);
                // Only these server values get a rewritten layout and the folder check below. Any
                // other value keeps the default path, and no folder is checked or created at this
                // point.
                if (emrServer == "중외" || emrServer == "이원" || emrServer == "지누스" || emrServer == "아미스" || emrServer == "엠에스"
                    || emrServer == "k" || emrServer == "비트" || emrServer == "sim" || emrServer == "test" || emrServer == "네오" || emrServer == "이온엠" || emrServer == "이메디")
                {
                    if (emrServer == "이원" || emrServer == "아미스" || emrServer == "k" || emrServer == "네오" || emrServer == "test" || emrServer == "이메디")
                    {
                        // These servers swap the base for "quavovex_chart", giving
                        // "quavovex_chart\<yyyy>\<yyyyMM>\<yyyyMMdd>\". The result has no leading
                        // backslash.
                        dbSavePath = dbSavePath.Replace(baseDataPath, "quavovex_chart");
                    }
                    else if (emrServer == "엠에스")
                    {
                        // Drops the base and the year, leaving "<yyyyMM>\<yyyyMMdd>\".
                        dbSavePath = dbSavePath.Replace(baseDataPath + "\\" + saveDate.ToString("yyyy") + "\\", "");
                    }
                    else if (emrServer == "비트")
                    {
                        // Gives "환자번호교체str\<yyyy-MM-dd>\". The placeholder is replaced with the
                        // patient id only once the first page row is processed. Because it is not
                        // yet known, this folder is not created in the try block below.
                        dbSavePath = dbSavePath.Replace(baseDataPath + "\\" + saveDate.ToString("yyyy") + "\\" + saveDate.ToString("yyyyMM") + "\\" + saveDate.ToString("yyyyMMdd"), "환자번호교체str\\" + saveDate.ToString("yyyy-MM-dd"));
                    }
                    else if (emrServer == "sim")
                    {
                        // Removes the base and the year but keeps the following backslash, leaving
                        // "\<yyyyMM>\<yyyyMMdd>\". This leading backslash is what the C:\test
                        // double-backslash collapse further down deals with.
                        dbSavePath = dbSavePath.Replace(baseDataPath + "\\" + saveDate.ToString("yyyy"), "");
                    }
                    else if (emrServer == "이온엠")
                    {
                        // Gives a flat "<yyyy>\<MM>\" folder, built from scratch rather than
                        // rewritten.
                        dbSavePath = saveDate.ToString("yyyy") + "\\" + saveDate.ToString("MM") + "\\";
                    }
                    else if (emrServer == "지누스")
                        dbSavePath = dbSavePath.Replace(baseDataPath + "\\" + saveDate.ToString("yyyy") + "\\" + saveDate.ToString("yyyyMM") + "\\" + saveDate.ToString("yyyyMMdd") + "\\",
                            "quavovex_chart\\" + saveDate.ToString("yyyy") + "\\" + saveDate.ToString("yyyyMMdd") + "\\환자번호교체str\\dept교체str\\서식코드교체str\\");


                    Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "db_save_name: " + dbSavePath);

                    // fileName and serverPath are still empty here. The array is handed by
                    // reference to the Dao save methods, and later naming for "엠에스", "sim" and
                    // "이메디" reads filesPathArr[0] and [1] after that call, so those names depend
                    // on the array's contents at that point.
                    filesPathArr = new string[] { fileName, dbSavePath, serverPath };
                    try
                    {
                        // "k" skips the folder check here. Its folder is created later, just
                        // before pages are copied.
                        if (emrServer != "k")
                        {
                            emrDir = new DirectoryInfo(Class.Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + dbSavePath);
                            // A missing folder is created at once, except for "비트", whose path
                            // still holds the patient placeholder.
                            if (!emrDir.Exists)
                                if (emrServer != "비트") emrDir.Create();
                        }
                    }
                    catch (Exception ex)
                    {
                        Class.Logger.GetInstance().Log(Class.LoggerLevel.Error, string.Format("{0}", ex));
                        if (isPcMode)
                        {
                            MessageBox.Show("프로그램이 EMR서버PC 접근 불가능합니다. 2002 - " + ex.Message);
                        }
                        else
                        {
                            resultString = "서버 프로그램이 EMR서버PC 접근 불가능합니다. 2002 -" + ex.Message;
                        }
                        return "";
                    }

                }
                else filesPathArr = new string[] { fileName, dbSavePath, serverPath };
                if (emrServer == "k")
                {
                    // Default value for "k". The tablet branches below overwrite it from formInfo.
                    rowdata.Add("입원정보ID", "0");

                }
                // doc_name must exist before the sign_code fallback reads it, because the indexer
                // would otherwise throw. An empty, "null" or null doc_name then takes the
                // sign_code value.
                if (formInfo != null && !formInfo.ContainsKey("doc_name"))
                    formInfo["doc_name"] = "";
                if (formInfo != null && formInfo.ContainsKey("sign_code") && (formInfo["doc_name"] == null || formInfo["doc_name"] == "null" || formInfo["doc_name"] == ""))
                    formInfo["doc_name"] = formInfo["sign_code"];
                if (emrServer == "이원")
                {
                    // Placeholder so the key exists for "이원". The tablet branches fill the real
                    // 접수번호 from formInfo.
                    rowdata.Add("접수번호", "");
                }
                // cst20 first asks CheckIfSignatureFileExists. Because resultString is an out
                // argument, it is always overwritten whenever this check runs. When the check
                // returns true, the message is shown in PC mode and the stamp is returned without
                // saving anything.
                if (serverSet == "cst20" && CheckIfSignatureFileExists(formInfo, dbSavePath, saveDate, out resultString))
                {
                    if (isPcMode)
                    {
                        MessageBox.Show(resultString);
                    }
                    result = saveDate.ToString("yyyy-MM-dd_HH-mm-ss");
                    return result;
                }
                if (isPcMode)
                {
                    // PC mode: rowdata and the save stamp go to rowdata_save before the
                    // tab-specific merging below adds or overwrites keys.
                    rowdata_save(rowdata, saveDate);
                    string patientTab = "";
                    // Saving from the temp-save tab copies every column of each checked row into
                    // rowdata, under the column's own name. Column 0 (the check box) is skipped.
                    // When several rows are checked, later rows overwrite earlier values.
                    if (tc_patlist.SelectedTab.Name == "tp_doc_temp_save")
                    {
                        Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "임시저장 -> 저장");
                        DataTable tempSaveTable = dgv_doc_temp_save.DataSource as DataTable;
                        foreach (DataRow tempSaveRow in tempSaveTable.Rows)
                        {
                            if (tempSaveRow[0].ToString() == "True" || tempSaveRow[0].ToString() == "true")
                            {
                                int columnIndex = 0;
                                while (columnIndex < tempSaveRow.ItemArray.Length)
                                {
                                    // A row whose 저장여부 column reads "완료" was already saved, so the
                                    // save stops and the stamp is returned. With a debugger
                                    // attached this guard is bypassed and the row is merged like
                                    // any other.
                                    if (!Debugger.IsAttached && tempSaveTable.Columns[columnIndex].ColumnName == "저장여부" && tempSaveRow.ItemArray[columnIndex].ToString() == "완료")
                                    {
                                        MessageBox.Show("이미 완료된 임시저장데이터 입니다.");
                                        result = saveDate.ToString("yyyy-MM-dd_HH-mm-ss");
                                        return result;
                                    }
                                    else if (columnIndex != 0)
                                        rowdata[tempSaveTable.Columns[columnIndex].ColumnName] = tempSaveRow.ItemArray[columnIndex].ToString();
                                    columnIndex++;
                                }
                            }
                        }
                        // Both 타입 and 작성타입 must be present in rowdata here, since the indexer
                        // throws otherwise. The three tests run in order and the last match wins:
                        // 타입 "tp_out" with 작성타입 "입원" ends as tp_in.
                        if (rowdata["타입"] == "tp_out" || rowdata["작성타입"] == "외래")
                            patientTab = "tp_out";
                        if (rowdata["타입"] == "tp_in" || rowdata["작성타입"] == "입원")
                            patientTab = "tp_in";
                        if (rowdata["타입"] == "tp_emergency" || rowdata["작성타입"] == "수술")
                            patientTab = "tp_emergency";
                        // Fills the canonical keys that the Dao calls below index directly. dept
                        // falls back to DEPT, patid to ptno, and date takes the first non-empty of
                        // oder_date, admission_date and surgery_date, in that order.
                        if (!rowdata.ContainsKey("dept") && rowdata.ContainsKey("DEPT"))
                            rowdata.Add("dept", rowdata["DEPT"]);
                        if (!rowdata.ContainsKey("patid"))
                            rowdata["patid"] = "";
                        if (!rowdata.ContainsKey("date"))
                            rowdata["date"] = "";
                        if (rowdata["patid"] == "" && rowdata.ContainsKey("ptno") && rowdata["ptno"] != "")
                            rowdata["patid"] = rowdata["ptno"];
                        if (rowdata["date"] == "" && rowdata.ContainsKey("oder_date") && rowdata["oder_date"] != "")
                            rowdata["date"] = rowdata["oder_date"];
                        if (rowdata["date"] == "" && rowdata.ContainsKey("admission_date") && rowdata["admission_date"] != "")
                            rowdata["date"] = rowdata["admission_date"];
                        if (rowdata["date"] == "" && rowdata.ContainsKey("surgery_date") && rowdata["surgery_date"] != "")
                            rowdata["date"] = rowdata["surgery_date"];
                    }
                    // Temp-share save: applies when formInfo says 임시공유 or when the temp-share tab
                    // is open. Only the first checked row of that grid is used.
                    if ((formInfo != null && formInfo.ContainsKey("저장형태") && formInfo["저장형태"] == "임시공유") || tc_patlist.SelectedTab.Name == "tb_temshare_doc")
                    {
                        Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "임시공유 -> 저장");
                        string temShareFile = "";
                        DataTable temShareTable = dgv_signlist_temshare.DataSource as DataTable;
                        foreach (DataRow temShareRow in temShareTable.Rows)
                        {
                            if (temShareRow[0].ToString() == "True" || temShareRow[0].ToString() == "true")
                            {
                                temShareFile = temShareRow["파일위치"].ToString();
                                break;
                            }
                        }
                        // No checked row with a file location: nothing is saved, and the stamp is
                        // returned.
                        if (temShareFile == "")
                        {
                            MessageBox.Show("임시공유파일을 찾을 수가 없습니다.");
                            result = saveDate.ToString("yyyy-MM-dd_HH-mm-ss");
                            return result;
                        }
                        // The shared file's contents replace formInfo entirely. 저장형태 is then set
                        // to 작성저장 so the stored record no longer reads as a temp share. Only keys
                        // missing from rowdata are copied over, so values gathered from the UI
                        // take precedence.
                        formInfo = tempshare_fileopen(temShareFile);
                        formInfo["저장형태"] = "작성저장";
                        foreach (KeyValuePair<string, string> entry in formInfo)
                        {
                            if (!rowdata.ContainsKey(entry.Key))
                                rowdata[entry.Key] = entry.Value;
                        }
                        // 타입 is forced from the shared file's tab value, so formInfo must hold a
                        // "tab" entry. The tests that follow resolve patientTab in order, with the
                        // later matches (입원, then 수술) winning.
                        rowdata["타입"] = formInfo["tab"];
                        if (rowdata.ContainsKey("타입") && rowdata["타입"] == "tp_out")
                            patientTab = "tp_out";
                        if (rowdata.ContainsKey("작성타입") && rowdata["작성타입"] == "외래")
                            patientTab = "tp_out";
                        if ((rowdata.ContainsKey("타입") && rowdata["타입"] == "tp_in") || (rowdata.ContainsKey("작성타입") && rowdata["작성타입"] == "입원"))
                            patientTab = "tp_in";
                        if ((rowdata.ContainsKey("타입") && rowdata["타입"] == "tp_emergency") || (rowdata.ContainsKey("작성타입") && rowdata["작성타입"] == "수술"))
                            patientTab = "tp_emergency";
                        if (rowdata.ContainsKey("tab") && patientTab == "")
                            patientTab = rowdata["tab"];
                        // With no tab information at all, the file name decides. A path containing
                        // "_입원_" maps to tp_in and "_수술_" to tp_emergency; anything else defaults
                        // to tp_out. rowdata must hold 파일위치 here.
                        if (patientTab == "")
                        {
                            if (rowdata["파일위치"].Contains("_외래_"))
                            {
                                patientTab = "tp_out";
                            }
                            else if (rowdata["파일위치"].Contains("_입원_"))
                            {
                                patientTab = "tp_in";
                            }
                            else if (rowdata["파일위치"].Contains("_수술_"))
                            {
                                patientTab = "tp_emergency";
                            }
                            else patientTab = "tp_out";
                        }
                        // Same key normalisation as for temp saves, and additionally 성명 falls back
                        // to ptname.
                        if (!rowdata.ContainsKey("dept") && rowdata.ContainsKey("DEPT"))
                            rowdata.Add("dept", rowdata["DEPT"]);
                        if (!rowdata.ContainsKey("patid"))
                            rowdata["patid"] = "";
                        if (rowdata["patid"] == "" && rowdata.ContainsKey("ptno") && rowdata["ptno"] != "")
                            rowdata["patid"] = rowdata["ptno"];
                        if (!rowdata.ContainsKey("date"))
                            rowdata["date"] = "";
                        if (rowdata["date"] == "" && rowdata.ContainsKey("oder_date") && rowdata["oder_date"] != "")
                            rowdata["date"] = rowdata["oder_date"];
                        if (rowdata["date"] == "" && rowdata.ContainsKey("admission_date") && rowdata["admission_date"] != "")
                            rowdata["date"] = rowdata["admission_date"];
                        if (rowdata["date"] == "" && rowdata.ContainsKey("surgery_date") && rowdata["surgery_date"] != "")
                            rowdata["date"] = rowdata["surgery_date"];
                        if (!rowdata.ContainsKey("성명") && rowdata.ContainsKey("ptname"))
                            rowdata["성명"] = rowdata["ptname"];
                    }
                    // cst30 forms are merged consent documents. A page count that does not match
                    // the chosen form aborts the save before any Dao call.
                    if (serverSet == "cst30")
                    {
                        if (!CheckMergedConsentFormatPageCount(rowdata["sign_code"]))
                        {
                            MessageBox.Show("선택한 서식의 페이지 수가 맞지 않습니다.");
                            result = saveDate.ToString("yyyy-MM-dd_HH-mm-ss");
                            return result;
                        }
                    }
                    // The tab control's Tag or the resolved patientTab picks the Dao call, tested
                    // in the order emergency, outpatient, inpatient. A Tag of tp_out with a
                    // patientTab of tp_emergency therefore takes the emergency path. sign_code,
                    // patid and date must all exist in rowdata.
                    if (tc_patlist.Tag.ToString() == "tp_emergency" || patientTab == "tp_emergency")
                    {
                        Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "환자타입: 수술");
                        // savedData is passed in and is read afterwards, and the viewer's page
                        // count is sent with it. A false return ends the save and returns the
                        // stamp; any message is left to the Dao method.
                        if (!Class.Global.Dao.EMSaveChartMaster(saveDate, rowdata["sign_code"], rowdata["patid"], rowdata["date"], avc.GetTotalPageCount(), filesPathArr, dgv_emergency, savedData, rowdata, avc))
                        {
                            result = saveDate.ToString("yyyy-MM-dd_HH-mm-ss");
                            return result;
                        }
                    }
                    else if (tc_patlist.Tag.ToString() == "tp_out" || patientTab == "tp_out")
                    {
                        Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "환자타입: 외래");
                        if (!Class.Global.Dao.OutSaveChartMaster(saveDate, rowdata["sign_code"], rowdata["patid"], rowdata["date"], avc.GetTotalPageCount(), filesPathArr, savedData, rowdata, avc))
                        {
                            result = saveDate.ToString("yyyy-MM-dd_HH-mm-ss");
                            return result;
                        }
                    }
                    else if (tc_patlist.Tag.ToString() == "tp_in" || patientTab == "tp_in")
                    {
                        Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "환자타입: 입원");
                        if (!Class.Global.Dao.InSaveChartMaster(saveDate, rowdata["sign_code"], rowdata["patid"], rowdata["date"], avc.GetTotalPageCount(), filesPathArr, savedData, rowdata, avc))
                        {
                            result = saveDate.ToString("yyyy-MM-dd_HH-mm-ss");
                            return result;
                        }
                    }
                }
                else
                {
                    // Tablet mode: formInfo must be non-null and must contain 보험구분. A writer_id
                    // from the tablet replaces the logged-in user id.
                    string visitDate = "";
                    rowdata["보험구분"] = formInfo["보험구분"];
                    if (formInfo.ContainsKey("writer_id"))
                        rowdata["writer_id"] = formInfo["writer_id"];
                    // Normalises tab to one of tp_out, tp_in or tp_emergency. It is taken from 타입
                    // or 작성타입 when missing, and Korean values are mapped: 외래 becomes tp_out, 입원
                    // becomes tp_in, and any other text becomes tp_emergency. A form with neither
                    // key makes the indexer throw.
                    if (!formInfo.ContainsKey("tab") && formInfo.ContainsKey("타입"))
                        formInfo["tab"] = formInfo["타입"];
                    if (!formInfo.ContainsKey("tab") && formInfo.ContainsKey("작성타입"))
                        formInfo["tab"] = formInfo["작성타입"];
                    if (!(formInfo["tab"] == "tp_emergency") && !(formInfo["tab"] == "tp_out") && !(formInfo["tab"] == "tp_in"))
                        formInfo["tab"] = ((formInfo["tab"] == "외래") ? "tp_out" : ((formInfo["tab"] == "입원") ? "tp_in" : "tp_emergency"));
                    // 작성타입 overrides a tab that disagrees with it. A tab of tp_out with 작성타입 "수술"
                    // becomes tp_emergency. Once tab and 작성타입 agree, the remaining tests leave it
                    // unchanged.
                    if (formInfo.ContainsKey("작성타입"))
                    {
                        if (formInfo["tab"] == "tp_out" && formInfo["작성타입"] != "외래")
                            formInfo["tab"] = ((formInfo["작성타입"] == "외래") ? "tp_out" : ((formInfo["작성타입"] == "입원") ? "tp_in" : "tp_emergency"));
                        if (formInfo["tab"] == "tp_in" && formInfo["작성타입"] != "입원")
                            formInfo["tab"] = ((formInfo["작성타입"] == "외래") ? "tp_out" : ((formInfo["작성타입"] == "입원") ? "tp_in" : "tp_emergency"));
                        if (formInfo["tab"] == "tp_emergency" && formInfo["작성타입"] != "수술")
                            formInfo["tab"] = ((formInfo["작성타입"] == "외래") ? "tp_out" : ((formInfo["작성타입"] == "입원") ? "tp_in" : "tp_emergency"));
                    }
                    // Copies each value between its two spellings (ptno/patid, ptname/성명, sex/성별,
                    // age/나이, dept/DEPT), so that the per-server blocks can index either form.
                    if (!formInfo.ContainsKey("ptno") && formInfo.ContainsKey("patid"))
                        formInfo["ptno"] = formInfo["patid"];
                    if (!formInfo.ContainsKey("ptname") && formInfo.ContainsKey("성명"))
                        formInfo["ptname"] = formInfo["성명"];
                    if (!formInfo.ContainsKey("성명") && formInfo.ContainsKey("ptname"))
                        formInfo["성명"] = formInfo["ptname"];
                    if (!formInfo.ContainsKey("sex") && formInfo.ContainsKey("성별"))
                        formInfo["sex"] = formInfo["성별"];
                    if (!formInfo.ContainsKey("age") && formInfo.ContainsKey("나이"))
                        formInfo["age"] = formInfo["나이"];
                    if (!formInfo.ContainsKey("dept") && formInfo.ContainsKey("DEPT"))
                        formInfo["dept"] = formInfo["DEPT"];
                    if (!formInfo.ContainsKey("DEPT") && formInfo.ContainsKey("dept"))
                        formInfo["DEPT"] = formInfo["dept"];
                    if (!formInfo.ContainsKey("dept") && formInfo.ContainsKey("DEPT"))
                        rowdata["dept"] = formInfo["DEPT"];
                    if (!formInfo.ContainsKey("DEPT") && formInfo.ContainsKey("dept"))
                        formInfo["DEPT"] = formInfo["dept"];
                    if (!rowdata.ContainsKey("dept") && formInfo.ContainsKey("dept"))
                        rowdata["dept"] = formInfo["dept"];
                    if (!rowdata.ContainsKey("dept") && formInfo.ContainsKey("DEPT"))
                        rowdata["dept"] = formInfo["DEPT"];

                    // Surgery record: the visit date is the surgery date when present, otherwise
                    // formInfo's date. Inside this branch tab is always tp_emergency, so a missing
                    // IPDOPD defaults to "E". Add throws on a duplicate key, and rowdata holds
                    // none of these keys at this point.
                    if (formInfo["tab"].ToString() == "tp_emergency")
                    {
                        Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "환자타입: 수술");
                        visitDate = (formInfo.ContainsKey("수술일자") ? formInfo["수술일자"] : formInfo["date"]);
                        rowdata.Add("확정일자", formInfo.ContainsKey("확정일자") ? formInfo["확정일자"] : formInfo["date"]);
                        if (!formInfo.ContainsKey("IPDOPD"))
                            formInfo["IPDOPD"] = ((formInfo["tab"] == "tp_out") ? "O" : ((formInfo["tab"] == "tp_in") ? "I" : "E"));
                        rowdata["IPDOPD"] = formInfo["IPDOPD"].ToString();
                        rowdata.Add("수술과", formInfo.ContainsKey("수술과") ? formInfo["수술과"] : formInfo["DEPT"]);
                        if (formInfo.ContainsKey("SURGEONID"))
                            rowdata.Add("SURGEONID", formInfo["SURGEONID"].ToString());
                        rowdata.Add("진료실코드", (formInfo.ContainsKey("DEPT") ? formInfo["DEPT"].ToString() : formInfo["dept"].ToString()));
                        rowdata["date"] = visitDate;
                        // The per-server blocks copy the fields each EMR layout needs. Most of
                        // them index ptno, ptname, writer and 의사 directly, so the tablet must send
                        // those keys or the save throws before any Dao call.
                        if (emrServer == "중외")
                        {
                            rowdata["의사"] = formInfo["의사"].ToString();
                            if (formInfo.ContainsKey("DR_CODE"))
                                rowdata["DR_CODE"] = formInfo["DR_CODE"].ToString();
                        }
                        else if (emrServer == "k")
                        {
                            if (!formInfo.ContainsKey("입원정보ID"))
                                formInfo["입원정보ID"] = "";
                            rowdata["입원정보ID"] = formInfo["입원정보ID"].ToString();
                            // For "k" the reservation date replaces the surgery date as the visit
                            // date, and it is written to rowdata.
                            visitDate = formInfo["예약일자"];
                            rowdata["date"] = visitDate;
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                        }
                        // This is a new if chain, so "중외" and "k" fall through it without
                        // matching. "이원" additionally stores the weekday derived from the visit
                        // date, which must parse as a date.
                        if (emrServer == "이원")
                        {
                            rowdata["접수번호"] = formInfo["접수번호"].ToString();
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["요일"] = Class.Common.요일구하기(Convert.ToDateTime(visitDate));
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["의사"] = formInfo["의사"];
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                        }
                        else if (emrServer == "지누스")
                        {
                            rowdata["HOSPITAL_NO"] = formInfo["HOSPITAL_NO"].ToString();
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                        }
                        else if (emrServer == "아미스")
                        {
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                        }
                        else if (emrServer == "엠에스")
                        {
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                        }
                        else if (emrServer == "비트")
                        {
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                            rowdata["emr_key"] = formInfo["emr_key"];
                        }
                        else if (emrServer == "sim")
                        {
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                        }
                        else if (emrServer == "test")
                        {
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                        }
                        else if (emrServer == "네오")
                        {
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                        }
                        else if (emrServer == "이온엠")
                        {
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                        }
                        else if (emrServer == "이메디")
                        {
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                            if (formInfo.ContainsKey("VISITCNT"))
                                rowdata["VISITCNT"] = formInfo["VISITCNT"].ToString();
                        }
                    }
                    else if (formInfo["tab"].ToString() == "tp_out")
                    {
                        Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "환자타입: 외래");
                        visitDate = (formInfo.ContainsKey("진료일") ? formInfo["진료일"] : formInfo["date"]);
                        rowdata["dept"] = formInfo["DEPT"].ToString();
                        rowdata.Add("진료실코드", formInfo["DEPT"].ToString());
                        rowdata["date"] = visitDate;
                        if (emrServer == "중외")
                        {
                            rowdata["의사"] = formInfo["의사"].ToString();
                            if (formInfo.ContainsKey("DR_CODE"))
                                rowdata["DR_CODE"] = formInfo["DR_CODE"].ToString();
                            // 중외 also forwards the billing date when the tablet sends ACCOUNTDATE.
                            if (formInfo.ContainsKey("ACCOUNTDATE"))
                                rowdata["ACCOUNTDATE"] = formInfo["ACCOUNTDATE"].ToString();
                        }
                        else if (emrServer == "k")
                        {
                            if (!formInfo.ContainsKey("입원정보ID"))
                                formInfo["입원정보ID"] = "";
                            if (!formInfo.ContainsKey("writer"))
                                formInfo["writer"] = "";
                            rowdata["입원정보ID"] = formInfo["입원정보ID"].ToString();
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                        }
                        if (emrServer == "이원")
                        {
                            rowdata["접수번호"] = formInfo["접수번호"].ToString();
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["요일"] = Class.Common.요일구하기(Convert.ToDateTime(visitDate));
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["의사"] = formInfo["의사"];
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                        }
                        else if (emrServer == "지누스")
                        {
                            rowdata["HOSPITAL_NO"] = formInfo["HOSPITAL_NO"].ToString();
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                        }
                        else if (emrServer == "아미스")
                        {
                            // IPDOPD is added as "O" for outpatient saves on these servers. Add
                            // would throw if the key were already present.
                            rowdata.Add("IPDOPD", "O");
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                        }
                        else if (emrServer == "엠에스")
                        {
                            rowdata.Add("IPDOPD", "O");
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                        }
                        else if (emrServer == "비트")
                        {
                            rowdata.Add("IPDOPD", "O");
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                            rowdata["emr_key"] = formInfo["emr_key"];
                        }
                        else if (emrServer == "sim")
                        {
                            rowdata.Add("IPDOPD", "O");
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                        }
                        else if (emrServer == "test")
                        {
                            rowdata.Add("IPDOPD", "O");
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                        }
                        else if (emrServer == "네오")
                        {
                            // For "네오", 입원정보ID and writer default to empty strings, so the
                            // outpatient form may omit them.
                            if (!formInfo.ContainsKey("입원정보ID"))
                                formInfo["입원정보ID"] = "";
                            if (!formInfo.ContainsKey("writer"))
                                formInfo["writer"] = "";
                            rowdata["입원정보ID"] = formInfo["입원정보ID"].ToString();
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                        }
                        else if (emrServer == "이온엠")
                        {
                            rowdata.Add("IPDOPD", "O");
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                        }
                        else if (emrServer == "이메디")
                        {
                            rowdata.Add("IPDOPD", "O");
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                            if (formInfo.ContainsKey("VISITCNT"))
                                rowdata["VISITCNT"] = formInfo["VISITCNT"].ToString();
                        }
                    }
                    else if (formInfo["tab"].ToString() == "tp_in")
                    {
                        // Inpatient record: the visit date is 입원일 when present, otherwise date.
                        // The department comes from DEPT or else dept. An existing dept in rowdata
                        // is kept, but the department is always recorded under 진료실코드.
                        Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "환자타입: 입원");
                        visitDate = (formInfo.ContainsKey("입원일") ? formInfo["입원일"] : formInfo["date"]);
                        string deptCode = formInfo.ContainsKey("DEPT") ? formInfo["DEPT"] : formInfo["dept"];
                        if (!rowdata.ContainsKey("dept"))
                            rowdata.Add("dept", deptCode);
                        rowdata.Add("진료실코드", deptCode);
                        rowdata["date"] = visitDate;
                        if (emrServer == "중외")
                        {
                            rowdata["의사"] = formInfo["의사"].ToString();
                            if (formInfo.ContainsKey("DR_CODE"))
                                rowdata["DR_CODE"] = formInfo["DR_CODE"].ToString();
                            // The admission id and discharge date arrive either upper-case
                            // (UNIQUENO/DISCHARGEDATE) or lower-case. The upper-case pair is
                            // chosen whenever UNIQUENO exists, and the matching discharge key must
                            // exist too.
                            if (formInfo.ContainsKey("UNIQUENO"))
                            {
                                rowdata["uniqueno"] = formInfo["UNIQUENO"].ToString();
                                rowdata["dischargedate"] = formInfo["DISCHARGEDATE"].ToString();
                            }
                            else
                            {
                                rowdata["uniqueno"] = formInfo["uniqueno"].ToString();
                                rowdata["dischargedate"] = formInfo["dischargedate"].ToString();
                            }
                        }
                        else if (emrServer == "이원")
                        {
                            rowdata["접수번호"] = formInfo["접수번호"].ToString();
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["요일"] = Class.Common.요일구하기(Convert.ToDateTime(visitDate));
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["의사"] = formInfo["의사"];
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                        }
                        else if (emrServer == "k")
                        {
                            if (!formInfo.ContainsKey("입원정보ID"))
                                formInfo["입원정보ID"] = "";
                            rowdata["입원정보ID"] = formInfo["입원정보ID"].ToString();
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                        }
                        else if (emrServer == "지누스")
                        {
                            rowdata["HOSPITAL_NO"] = formInfo["HOSPITAL_NO"].ToString();
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                        }
                        else if (emrServer == "아미스")
                        {
                            // IPDOPD is added as "I" for inpatient saves on these servers.
                            rowdata.Add("IPDOPD", "I");
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                        }
                        else if (emrServer == "엠에스")
                        {
                            rowdata.Add("IPDOPD", "I");
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                        }
                        else if (emrServer == "비트")
                        {
                            rowdata.Add("IPDOPD", "I");
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                            rowdata["emr_key"] = formInfo["emr_key"];
                        }
                        else if (emrServer == "sim")
                        {
                            rowdata.Add("IPDOPD", "I");
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                        }
                        else if (emrServer == "test")
                        {
                            rowdata.Add("IPDOPD", "I");
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                        }
                        else if (emrServer == "네오")
                        {
                            if (!formInfo.ContainsKey("입원정보ID"))
                                formInfo["입원정보ID"] = "";
                            rowdata["입원정보ID"] = formInfo["입원정보ID"].ToString();
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                        }
                        else if (emrServer == "이온엠")
                        {
                            rowdata.Add("IPDOPD", "I");
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                        }
                        else if (emrServer == "이메디")
                        {
                            rowdata.Add("IPDOPD", "I");
                            rowdata["patid"] = formInfo["ptno"].ToString();
                            rowdata["date"] = visitDate;
                            rowdata["타입"] = formInfo["tab"];
                            rowdata["과명"] = Class.Common.CodeToName(rowdata["dept"], deptcode);
                            rowdata["성명"] = formInfo["ptname"];
                            rowdata["writer"] = formInfo["writer"];
                            rowdata["의사"] = formInfo["의사"];
                            if (formInfo.ContainsKey("VISITCNT"))
                                rowdata["VISITCNT"] = formInfo["VISITCNT"].ToString();
                        }
                    }
                    // When the form came from a stored file, its name can supply a missing form
                    // name. The last path segment is split on "_": 10 parts give part 6, and 11
                    // parts give parts 6 and 7 joined by "_". For "a_b_c_d_e_f_NAME_h_i_j" the
                    // name is "NAME". Any parsing error is ignored.
                    if (formInfo.ContainsKey("경로"))
                    {
                        try
                        {
                            string[] pathParts = formInfo["경로"].Split(new string[] { "\\" }, StringSplitOptions.None);
                            if (pathParts.Length > 1)
                            {
                                pathParts = pathParts[pathParts.Length - 1].Split(new string[] { "_" }, StringSplitOptions.None);
                                string docNameFromPath = "";
                                if (pathParts[pathParts.Length - 1] != "_완료")
                                {
                                    if (pathParts.Length == 10)
                                    {
                                        docNameFromPath = pathParts[6];
                                    }
                                    else if (pathParts.Length == 11)
                                        docNameFromPath = pathParts[6] + "_" + pathParts[7];
                                }
                                if (pathParts[pathParts.Length - 1] != "_완료" && (pathParts.Length == 10 || pathParts.Length == 11))
                                {
                                    // Only empty, "null" or absent values are replaced, in both
                                    // rowdata and formInfo, so names the tablet sent are kept.
                                    if (!rowdata.ContainsKey("서식명") || rowdata["서식명"] == "" || rowdata["서식명"] == null || rowdata["서식명"] == "null")
                                        rowdata["서식명"] = docNameFromPath;
                                    if (!rowdata.ContainsKey("sign_code") || rowdata["sign_code"] == "" || rowdata["sign_code"] == null || rowdata["sign_code"] == "null")
                                        rowdata["sign_code"] = docNameFromPath;
                                    if (!rowdata.ContainsKey("doc_name") || rowdata["doc_name"] == "" || rowdata["doc_name"] == null || rowdata["doc_name"] == "null")
                                        rowdata["doc_name"] = docNameFromPath;
                                    if (!formInfo.ContainsKey("서식명") || formInfo["서식명"] == "" || formInfo["서식명"] == null || formInfo["서식명"] == "null")
                                        formInfo["서식명"] = docNameFromPath;
                                    if (!formInfo.ContainsKey("sign_code") || formInfo["sign_code"] == "" || formInfo["sign_code"] == null || formInfo["sign_code"] == "null")
                                        formInfo["sign_code"] = docNameFromPath;
                                    if (!formInfo.ContainsKey("doc_name") || formInfo["doc_name"] == "" || formInfo["doc_name"] == null || formInfo["doc_name"] == "null")
                                        formInfo["doc_name"] = docNameFromPath;
                                }
                            }
                        }
                        catch { }
                    }
                    // The cst30 page check on the tablet looks up the code whose dic_서식 value
                    // equals doc_name. With no match, FirstOrDefault yields a default pair, so the
                    // code passed is null.
                    if (serverSet == "cst30")
                    {
                        string signCode = dic_서식.FirstOrDefault((KeyValuePair<string, string> x) => x.Value == formInfo["doc_name"].ToString()).Key;
                        if (!CheckMergedConsentFormatPageCount(signCode))
                        {
                            resultString = "선택한 서식의 페이지 수가 맞지 않습니다.";
                            result = saveDate.ToString("yyyy-MM-dd_HH-mm-ss");
                            return result;
                        }
                    }
                    // formInfo fills only the keys rowdata lacks, so values set above take
                    // precedence over the raw tablet values.
                    foreach (KeyValuePair<string, string> entry in formInfo)
                    {
                        if (!rowdata.ContainsKey(entry.Key))
                        {
                            rowdata.Add(entry.Key, entry.Value);
                        }
                    }
                    // A temp-share save from a tablet is handed to savetemp together with rowdata.
                    // savetemp's resultString becomes the return value, and no chart is saved
                    // here.
                    if (formInfo.ContainsKey("저장형태") && formInfo["저장형태"] == "임시공유")
                    {
                        Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "임시공유일경우");
                        this.savetemp(ref resultString, null, formInfo, imgstr, doc_complete, mp4str, rowdata);
                        result = resultString;
                        return result;
                    }
                    // The form code is again a reverse lookup of doc_name in dic_서식, and the page
                    // count is imgstr.Count. Only "이원" also receives formInfo. Any resultString
                    // other than "성공" ends the save, with the Dao's text left in resultString.
                    if (emrServer == "이원")
                        resultString = Class.Global.Dao.AndSaveChartMaster(formInfo["tab"].ToString(), saveDate, dic_서식.FirstOrDefault((KeyValuePair<string, string> x) => x.Value == formInfo["doc_name"].ToString()).Key, formInfo["ptno"].ToString(), visitDate, imgstr.Count, filesPathArr, rowdata, savedData, imgstr, formInfo);
                    else
                        resultString = Class.Global.Dao.AndSaveChartMaster(formInfo["tab"].ToString(), saveDate, dic_서식.FirstOrDefault((KeyValuePair<string, string> x) => x.Value == formInfo["doc_name"].ToString()).Key, formInfo["ptno"].ToString(), visitDate, imgstr.Count, filesPathArr, rowdata, savedData, imgstr, null);
                    if (resultString != "성공")
                    {
                        result = saveDate.ToString("yyyy-MM-dd_HH-mm-ss");
                        return result;
                    }
                }
                // Logs the dictionaries through FilterLogItems rather than raw, once the Dao save
                // has passed.
                if (formInfo != null)
                    Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "DB 저장 성공 formInfo: " + string.Join(", ", Class.Common.FilterLogItems(formInfo).Select(item => item.Key + ":" + item.Value)));
                if (rowdata != null)
                    Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "DB 저장 성공 rowdata: " + string.Join(", ", Class.Common.FilterLogItems(rowdata).Select(item => item.Key + ":" + item.Value)));
                // Dumps every non-empty table the Dao returned, columns first, then one line per
                // row.
                if (0 < savedData.Tables.Count)
                {
                    Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "== 서버에 저장된 서식 정보 ==");
                    foreach (DataTable table in savedData.Tables)
                    {
                        if (0 < table.Rows.Count)
                        {
                            Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "== " + table.TableName + " ==");
                            Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, string.Join(", ", table.Columns.Cast<DataColumn>().Select(col => col.ColumnName)));
                            foreach (DataRow row in table.Rows)
                            {
                                Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, string.Join(", ", row.ItemArray));
                            }
                        }
                    }
                }
                // savedData must hold at least two tables here. Table 1 has one row per stored
                // page: column 1 is read as the page number and column 2 as the stored file path.
                // Outside printmodelist an empty table 1 counts as failure, and the stamp is
                // returned after the message.
                if (!printmodelist.Contains(serverSet) && savedData.Tables[1].Rows.Count == 0)
                {
                    resultString = "저장처리 중에 오류발생 - 매개값없거나 연결불안정";
                    if (isPcMode)
                        MessageBox.Show(resultString);
                    result = saveDate.ToString("yyyy-MM-dd_HH-mm-ss");
                }
                else
                {
                    Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "== 서식 이미지 저장 ==");
                    // Application\temp is the staging folder. Pages are rendered or saved there
                    // first and then copied to the server path, and the staged copies are deleted
                    // afterwards.
                    DirectoryInfo tempDir = new DirectoryInfo(Application.StartupPath + "\\temp");
                    if (!tempDir.Exists)
                        tempDir.Create();
                    // Encryption applies when StaticClss.ENC is "2" and the trimmed ENCKEY is 32
                    // characters long. The same test is repeated per row below to choose names and
                    // the encryption step.
                    if (MainViewer.StaticClss.ENC.Equals("2") && MainViewer.StaticClss.ENCKEY.Trim().Length.Equals(32))
                    {
                        Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "암호화");
                    }
                    // One iteration per stored page. All page files are written during iteration
                    // 0; each iteration then checks, or encrypts, only the page its row names.
                    for (int rowIndex = 0; rowIndex < savedData.Tables[1].Rows.Count; rowIndex++)
                    {
                        DataRow imageRow = savedData.Tables[1].Rows[rowIndex];
                        if (MainViewer.StaticClss.ENC.Equals("2") && MainViewer.StaticClss.ENCKEY.Trim().Length.Equals(32))
                        {
                            // With encryption on, the base name is the stored file name without
                            // its "_NN.jpg.enc" tail. For "X_01.jpg.enc", IndexOf(".jpg.enc") is
                            // 4, minus 3 gives 1, so the name is "X".
                            fileName = Path.GetFileName(imageRow[2].ToString());
                            fileName = fileName.Substring(0, fileName.IndexOf(".jpg.enc") - 3);
                        }
                        else
                        {
                            if (emrServer == "엠에스")
                            {
                                // "엠에스" names pages from the Dao-supplied filesPathArr[0] plus the
                                // save time as HHmmss.
                                fileName = filesPathArr[0] + saveDate.ToString("HHmmss");
                            }
                            else if (emrServer == "비트")
                            {
                                // Keeps the whole last path segment, extension included.
                                // "...\dir\A_0.jpg" gives "A_0.jpg".
                                fileName = imageRow[2].ToString().Substring(imageRow[2].ToString().LastIndexOf('\\'), imageRow[2].ToString().Length - imageRow[2].ToString().LastIndexOf('\\')).Replace("\\", "");
                            }
                            else if (emrServer == "이온엠")
                            {
                                fileName = imageRow[2].ToString().Substring(imageRow[2].ToString().LastIndexOf('\\'), imageRow[2].ToString().Length - imageRow[2].ToString().LastIndexOf('\\')).Replace("\\", "");
                            }
                            else if (emrServer == "지누스")
                            {
                                // Takes the last segment and cuts it 3 characters before ".jpg",
                                // dropping the "_NN" page suffix. "\A_00.jpg" gives "\A", and
                                // removing the backslash leaves "A".
                                fileName = imageRow[2].ToString().Substring(imageRow[2].ToString().LastIndexOf('\\')).Substring(0, imageRow[2].ToString().Substring(imageRow[2].ToString().LastIndexOf('\\')).IndexOf(".jpg") - 3).Replace("\\", "");
                            }
                            else if (emrServer == "이메디")
                            {
                                // Last segment with ".jpg" removed. The tablet branch later parses
                                // this as a number.
                                fileName = imageRow[2].ToString().Substring(imageRow[2].ToString().LastIndexOf('\\'), imageRow[2].ToString().Length - imageRow[2].ToString().LastIndexOf('\\')).Replace("\\", "");
                                fileName = fileName.Replace(".jpg", "");
                            }
                            else if (emrServer == "test")
                            {
                                fileName = imageRow[2].ToString().Substring(imageRow[2].ToString().LastIndexOf('\\'), imageRow[2].ToString().Length - imageRow[2].ToString().LastIndexOf('\\')).Replace("\\", "");
                            }
                            else fileName = imageRow[2].ToString().Substring(dbSavePath.Length).Substring(0, imageRow[2].ToString().Substring(dbSavePath.Length).IndexOf(".jpg") - 3);


                        }
                        Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "file_name: " + fileName);
                        if (emrServer == "비트")
                        {
                            // The patient id is spliced into a folder name, so a value with a path
                            // separator, "." or ".." is refused before any folder is made. The
                            // placeholder is replaced on the first row, so on later rows the
                            // Replace finds nothing and dbSavePath stays the same.
                            if (!IsPathSegment(rowdata["patid"]))
                            {
                                string pathError = "저장처리 중에 오류발생 - 잘못된 경로 - " + rowdata["patid"];
                                Class.Logger.GetInstance().Log(Class.LoggerLevel.Error, pathError);
                                if (isPcMode)
                                    MessageBox.Show(pathError);
                                else
                                    resultString = pathError;
                                result = saveDate.ToString("yyyy-MM-dd_HH-mm-ss");
                                return result;
                            }
                            dbSavePath = dbSavePath.Replace("환자번호교체str", rowdata["patid"]);
                            serverPath = Class.Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + dbSavePath;
                            DirectoryInfo patientDir = new DirectoryInfo(serverPath);
                            if (!patientDir.Exists)
                                patientDir.Create();
                        }
                        else if (emrServer == "지누스")
                        {
                            // All three values become folder names for "지누스", so each is checked
                            // with IsPathSegment before the placeholders are filled and the
                            // directory is created.
                            if (!IsPathSegment(rowdata["patid"]) || !IsPathSegment(rowdata["dept"]) || !IsPathSegment(rowdata["sign_code"]))
                            {
                                string pathError = "저장처리 중에 오류발생 - 잘못된 경로 - " + rowdata["patid"] + "\\" + rowdata["dept"] + "\\" + rowdata["sign_code"];
                                Class.Logger.GetInstance().Log(Class.LoggerLevel.Error, pathError);
                                if (isPcMode)
                                    MessageBox.Show(pathError);
                                else
                                    resultString = pathError;
                                result = saveDate.ToString("yyyy-MM-dd_HH-mm-ss");
                                return result;
                            }
                            dbSavePath = dbSavePath.Replace("환자번호교체str", rowdata["patid"]);
                            dbSavePath = dbSavePath.Replace("dept교체str", rowdata["dept"]);
                            dbSavePath = dbSavePath.Replace("서식코드교체str", rowdata["sign_code"]);
                            serverPath = Class.Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + dbSavePath;
                            DirectoryInfo patientDir = new DirectoryInfo(serverPath);
                            if (!patientDir.Exists)
                                patientDir.Create();
                        }
                        else
                        {
                            // Other servers use the folder computed and, where listed, created
                            // before the Dao call.
                            serverPath = Class.Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + dbSavePath;
                        }

                        // Collapses the doubled backslash that appears when a C:\test root meets a
                        // path starting with "\". For "sim", "C:\test\" + "\<yyyyMM>\..." becomes
                        // "C:\test\<yyyyMM>\...".
                        serverPath = serverPath.Replace("C:\\test\\\\", "C:\\test\\");
                        Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "EMR_server_path_detail: " + serverPath);
                        if (rowIndex == 0)
                        {
                            if (isPcMode)
                            {
                                fileName = fileName.Replace("\n", "").Replace("\r\n", "");
                                // PC mode: the viewer writes every page into the temp folder, with
                                // fileName as the name prefix that the matching below relies on.
                                avc.SaveImageFile(fileName, Application.StartupPath + "\\temp\\", 96f, 100L, false);
                                // cst30: each table 1 row takes the first temp file whose name
                                // contains fileName. It copies it to serverPath under the row's
                                // file name minus its last extension ("X_00.jpg.enc" gives
                                // "X_00.jpg"), then deletes it, so the next row picks a different
                                // file.
                                if (serverSet == "cst30")
                                {
                                    for (int pageRowIndex = 0; pageRowIndex < savedData.Tables[1].Rows.Count; pageRowIndex++)
                                    {
                                        DataRow pageRow = savedData.Tables[1].Rows[pageRowIndex];
                                        string pageFileName = Path.GetFileNameWithoutExtension(pageRow[2].ToString());
                                        foreach (FileInfo tempFile in tempDir.GetFiles())
                                        {
                                            if (tempFile.Name.Contains(fileName))
                                            {
                                                fileFullName = serverPath + pageFileName;
                                                File.Copy(tempFile.FullName, fileFullName);
                                                File.Delete(tempFile.FullName);
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Every temp file whose name contains fileName is one page.
                                    // pageIndex counts them for the servers that number pages
                                    // themselves.
                                    int pageIndex = 0;
                                    foreach (FileInfo tempFile in tempDir.GetFiles())
                                    {
                                        if (tempFile.Name.Contains(fileName))
                                        {
                                            // The target is filesPathArr[0] followed by the
                                            // 1-based page number and "_sidx.jpg". An existing
                                            // file is first renamed with the save time appended
                                            // (for example "<base>1_sidx.jpg093015") to keep the
                                            // earlier version, and the copy refuses to overwrite.
                                            if (emrServer == "엠에스")
                                            {
                                                if (new FileInfo(serverPath + filesPathArr[0] + (pageIndex + 1).ToString() + "_sidx.jpg").Exists)
                                                {
                                                    File.Move(serverPath + filesPathArr[0] + (pageIndex + 1).ToString() + "_sidx.jpg", string.Concat(new string[] { serverPath, filesPathArr[0], (pageIndex + 1).ToString(), "_sidx.jpg", saveDate.ToString("HHmmss") }));
                                                }
                                                fileFullName = serverPath + filesPathArr[0] + (pageIndex + 1).ToString() + "_sidx.jpg";
                                                File.Copy(tempFile.FullName, fileFullName, false);
                                                pageIndex++;
                                            }
                                            else if (emrServer == "비트")
                                            {
                                                // Page 0 keeps its "_0.jpg" name, and other pages
                                                // get a five-digit suffix: "A_3.jpg" becomes
                                                // "A_00003.jpg". An SFTP upload follows when
                                                // EMR_SERVER_SFTP_IP is configured, and a second
                                                // copy without ".jpg" goes under
                                                // TEST_EMR_SERVER_PATH2 when that key exists.
                                                fileFullName = serverPath + tempFile.Name;
                                                string pageSuffix = "";
                                                string paddedSuffix = "";
                                                if (!tempFile.Name.Contains("_0.jpg"))
                                                {
                                                    pageSuffix = tempFile.Name.Substring(tempFile.Name.LastIndexOf('_'), tempFile.Name.Length - tempFile.Name.LastIndexOf('_'));
                                                    paddedSuffix = pageSuffix.Replace("_", "").Replace(".jpg", "");
                                                    paddedSuffix = "_" + ((paddedSuffix.ToString() != "0") ? paddedSuffix.ToString().PadLeft(5, '0').ToString() : "0") + ".jpg";
                                                    fileFullName = serverPath + tempFile.Name.Replace(pageSuffix, paddedSuffix);
                                                }
                                                File.Copy(tempFile.FullName, fileFullName);
                                                if (Class.Global.configData.dic_configData.ContainsKey("EMR_SERVER_SFTP_IP"))
                                                {
                                                    Class.Global.Dao.sftpupload(fileFullName, rowdata["patid"], "");
                                                }
                                                if (Class.Global.configData.dic_configData.ContainsKey("TEST_EMR_SERVER_PATH2"))
                                                {
                                                    string backupPath = Class.Global.configData.dic_configData["TEST_EMR_SERVER_PATH2"] + dbSavePath;
                                                    backupPath = backupPath.Replace("test\\\\", "test\\");
                                                    DirectoryInfo backupDir = new DirectoryInfo(backupPath);
                                                    if (!backupDir.Exists)
                                                        backupDir.Create();
                                                    File.Copy(tempFile.FullName, fileFullName.Replace(serverPath, backupPath).Replace(".jpg", ""));
                                                }
                                            }
                                            else if (emrServer == "sim")
                                            {
                                                // Writes under the root rather than serverPath. The
                                                // last 6 characters of filesPathArr[0] are a
                                                // two-digit start number plus ".jpg": "ABC01.jpg"
                                                // gives base "ABC" and start 1, so pages become
                                                // ABC01.jpg, ABC02.jpg and so on.
                                                string emrRootPath = Class.Global.configData.dic_configData["TEST_EMR_SERVER_PATH"];
                                                string fileBase = filesPathArr[0].Substring(0, filesPathArr[0].Length - 6);
                                                int pageNumber = pageIndex + Convert.ToInt32(filesPathArr[0].Substring(filesPathArr[0].Length - 6, 6).Replace(".jpg", ""));
                                                fileFullName = emrRootPath + fileBase + pageNumber.ToString().PadLeft(2, '0') + ".jpg";
                                                File.Copy(tempFile.FullName, fileFullName);
                                                pageIndex++;
                                            }
                                            else if (emrServer == "이온엠")
                                            {
                                                // The target is the full path the Dao stored for
                                                // this page, taken in table order.
                                                fileFullName = savedData.Tables[1].Rows[pageIndex][2].ToString();
                                                File.Copy(tempFile.FullName, fileFullName);
                                                pageIndex++;
                                            }
                                            else if (emrServer == "이메디")
                                            {
                                                // Builds the target from the root, filesPathArr[1]
                                                // and the page row's file name, then re-encodes the
                                                // JPEG as TIFF. The using block disposes the image,
                                                // which closes the temp file before it is deleted.
                                                DataRow pageRow = imageRow.Table.Rows[pageIndex];
                                                fileFullName = Class.Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + filesPathArr[1] + pageRow[2].ToString().Substring(pageRow[2].ToString().LastIndexOf('\\'), pageRow[2].ToString().Length - pageRow[2].ToString().LastIndexOf('\\')).Replace("\\", "");
                                                using (Image jpgImage = Image.FromFile(tempFile.FullName))
                                                {
                                                    jpgImage.Save(fileFullName, System.Drawing.Imaging.ImageFormat.Tiff);
                                                }
                                                if (Class.Global.configData.dic_configData.ContainsKey("EMR_SERVER_SFTP_IP"))
                                                {
                                                    string sftpResult = Class.Global.Dao.sftpupload(fileFullName, pageRow[2].ToString(), "");
                                                    Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "== sftp 업로드 ==");
                                                    Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, sftpResult ?? "");
                                                }
                                                pageIndex++;
                                            }
                                            else if (emrServer == "test")
                                            {
                                                // Replaces the row path's "_00.jpg" with a two-digit
                                                // page index: "...\N_00.jpg" for page 2 becomes
                                                // "...\N_02.jpg".
                                                fileFullName = savedData.Tables[1].Rows[pageIndex][2].ToString().Replace("_00.jpg", "") + "_" + pageIndex.ToString().PadLeft(2, '0') + ".jpg";
                                                File.Copy(tempFile.FullName, fileFullName);
                                                pageIndex++;
                                            }
                                            else
                                            {
                                                // Default servers copy the temp file under its own
                                                // name. "k" and "네오" create the folder here, since
                                                // theirs may not exist yet.
                                                fileFullName = serverPath + tempFile.Name;
                                                DirectoryInfo targetDir = new DirectoryInfo(serverPath);
                                                if (!targetDir.Exists && emrServer == "k")
                                                    targetDir.Create();
                                                if (!targetDir.Exists && emrServer == "네오")
                                                    targetDir.Create();
                                                File.Copy(tempFile.FullName, fileFullName);
                                                if (serverSet == "cst105")
                                                {
                                                    // 같은 경로 서식자료 공유 파일생성
                                                    int dataIndex = fileFullName.LastIndexOf("\\ALLCHART\\DATA\\") + "\\ALLCHART\\DATA\\".Length;
                                                    // The share copy mirrors the part of the path after
                                                    // "\ALLCHART\DATA\". The form code is the 5
                                                    // characters from the last "JA" in the file name
                                                    // with underscores removed ("JA01_..." gives
                                                    // "JA01"). That code must be a key of dic_서식,
                                                    // otherwise the title is null.
                                                    string sharePath = fileFullName.Substring(dataIndex);
                                                    string shareFileName = sharePath.Substring(sharePath.LastIndexOf("\\")).Replace("\\", "");
                                                    sharePath = sharePath.Substring(0, sharePath.LastIndexOf("\\"));

                                                    string tempdoccode = shareFileName.Substring(shareFileName.LastIndexOf("JA"));
                                                    tempdoccode = tempdoccode.Substring(0, 5).Replace("_", "");

                                                    string docTitle = dic_서식.FirstOrDefault(x => x.Key == tempdoccode.ToString()).Value;
                                                    if (docTitle.Contains("스튜디오 동의서"))
                                                    {
                                                        targetDir = new DirectoryInfo("\\\\" + Class.Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"] + "\\jaitsign\\" + docTitle + "\\" + sharePath + "\\");
                                                        if (!targetDir.Exists)
                                                            targetDir.Create();

                                                        // DirectoryInfo's string form is the path it was
                                                        // built from, which ends in a backslash, so
                                                        // concatenating the file name gives a path inside
                                                        // that folder.
                                                        File.Copy(tempFile.FullName, targetDir + shareFileName);
                                                    }
                                                }
                                            }
                                            // Every matched temp file is deleted once handled,
                                            // whichever server branch ran.
                                            File.Delete(tempFile.FullName);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Tablet cst30: all images are saved to temp as
                                // "<fileName>_<index>.jpg", then matched to table 1 rows and
                                // copied in the same way as in PC mode.
                                if (serverSet == "cst30")
                                {
                                    for (int imageIndex = 0; imageIndex < imgstr.Count; imageIndex++)
                                    {
                                        fileName = fileName.Replace("\n", "").Replace("\r\n", "");
                                        (imgstr[imageIndex.ToString()] as Image).Save(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                                    }
                                    for (int pageRowIndex = 0; pageRowIndex < savedData.Tables[1].Rows.Count; pageRowIndex++)
                                    {
                                        DataRow pageRow = savedData.Tables[1].Rows[pageRowIndex];
                                        string pageFileName = Path.GetFileNameWithoutExtension(pageRow[2].ToString());
                                        foreach (FileInfo tempFile in tempDir.GetFiles())
                                        {
                                            if (tempFile.Name.Contains(fileName))
                                            {
                                                fileFullName = serverPath + pageFileName;
                                                File.Copy(tempFile.FullName, fileFullName);
                                                File.Delete(tempFile.FullName);
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Tablet pages: each image is saved to temp under
                                    // "<fileName>_<index>.jpg", copied to its server name, and the
                                    // temp copy deleted. Any exception ends the save, with
                                    // resultString naming the file and row 0's page number.
                                    int imageIndex = 0;
                                    while (imageIndex < imgstr.Count)
                                    {
                                        try
                                        {
                                            fileName = fileName.Replace("\n", "").Replace("\r\n", "");
                                            if (emrServer == "엠에스")
                                            {
                                                (imgstr[imageIndex.ToString()] as Image).Save(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                                                // Same versioning as in PC mode: an existing
                                                // "<base>N_sidx.jpg" gets the save time appended
                                                // before the new page is copied without overwrite.
                                                if (new FileInfo(serverPath + filesPathArr[0] + (imageIndex + 1).ToString() + "_sidx.jpg").Exists)
                                                {
                                                    File.Move(serverPath + filesPathArr[0] + (imageIndex + 1).ToString() + "_sidx.jpg", string.Concat(new string[] { serverPath, filesPathArr[0], (imageIndex + 1).ToString(), "_sidx.jpg", saveDate.ToString("HHmmss") }));
                                                }
                                                fileFullName = serverPath + filesPathArr[0] + (imageIndex + 1).ToString() + "_sidx.jpg";
                                                File.Copy(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg", fileFullName, false);
                                            }
                                            else if (emrServer == "비트")
                                            {
                                                (imgstr[imageIndex.ToString()] as Image).Save(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                                                fileFullName = serverPath + fileName + "_" + imageIndex.ToString() + ".jpg";
                                                // Page 0 keeps "_0.jpg", and later pages are padded
                                                // to five digits, so page 12 becomes "_00012.jpg".
                                                // The SFTP upload and backup copy follow the same
                                                // rules as in PC mode.
                                                if (imageIndex != 0)
                                                {
                                                    string paddedSuffix = "_" + ((imageIndex.ToString() != "0") ? imageIndex.ToString().PadLeft(5, '0').ToString() : "0") + ".jpg";
                                                    fileFullName = serverPath + fileName + paddedSuffix;
                                                }
                                                File.Copy(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg", fileFullName);
                                                if (Class.Global.configData.dic_configData.ContainsKey("EMR_SERVER_SFTP_IP"))
                                                {
                                                    Class.Global.Dao.sftpupload(fileFullName, rowdata["patid"], "");
                                                }
                                                if (Class.Global.configData.dic_configData.ContainsKey("TEST_EMR_SERVER_PATH2"))
                                                {
                                                    string backupPath = Class.Global.configData.dic_configData["TEST_EMR_SERVER_PATH2"] + dbSavePath;
                                                    backupPath = backupPath.Replace("test\\\\", "test\\");
                                                    DirectoryInfo backupDir = new DirectoryInfo(backupPath);
                                                    if (!backupDir.Exists)
                                                        backupDir.Create();
                                                    File.Copy(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg", fileFullName.Replace(serverPath, backupPath).Replace(".jpg", ""));
                                                }
                                                File.Delete(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg");
                                            }
                                            else if (emrServer == "sim")
                                            {
                                                (imgstr[imageIndex.ToString()] as Image).Save(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                                                // Same numbering as in PC mode, with imageIndex as
                                                // the offset from the start number in
                                                // filesPathArr[0].
                                                string emrRootPath = Class.Global.configData.dic_configData["TEST_EMR_SERVER_PATH"];
                                                string fileBase = filesPathArr[0].Substring(0, filesPathArr[0].Length - 6);
                                                int pageNumber = imageIndex + Convert.ToInt32(filesPathArr[0].Substring(filesPathArr[0].Length - 6, 6).Replace(".jpg", ""));
                                                fileFullName = emrRootPath + fileBase + pageNumber.ToString().PadLeft(2, '0') + ".jpg";
                                                File.Copy(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg", fileFullName);
                                                File.Delete(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg");
                                            }
                                            else if (emrServer == "이온엠")
                                            {
                                                (imgstr[imageIndex.ToString()] as Image).Save(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                                                // fileName is expected to end in an apostrophe, six
                                                // time digits and ".jpg". Each page adds its index
                                                // in seconds: page 2 of "...'093015.jpg" becomes
                                                // "...'093017.jpg". The formatted time wraps after
                                                // 235959.
                                                fileFullName = serverPath + fileName;
                                                string namePrefix = fileFullName.Substring(0, fileFullName.LastIndexOf("'"));
                                                string separator = "'";
                                                DateTime pageTime = DateTime.ParseExact(fileFullName.Substring(fileFullName.LastIndexOf("'") + 1).Replace(".jpg", ""), "HHmmss", System.Globalization.CultureInfo.InvariantCulture);
                                                pageTime = pageTime.AddSeconds((double)imageIndex);
                                                fileFullName = namePrefix + separator + pageTime.ToString("HHmmss") + ".jpg";
                                                File.Copy(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg", fileFullName);
                                                File.Delete(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg");
                                            }
                                            else if (emrServer == "이메디")
                                            {
                                                (imgstr[imageIndex.ToString()] as Image).Save(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                                                // The page index is appended to the digits of
                                                // fileName and parsed as an integer, so leading
                                                // zeros vanish: "1200" with page 3 gives 12003.tif,
                                                // and "0500" with page 1 gives 5001.tif. A
                                                // non-numeric name throws, which the catch turns
                                                // into an error.
                                                fileFullName = serverPath + int.Parse(fileName.Replace(".tif", "") + imageIndex.ToString()) + ".tif";
                                                using (Image jpgImage = Image.FromFile(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg"))
                                                {
                                                    jpgImage.Save(fileFullName, System.Drawing.Imaging.ImageFormat.Tiff);
                                                }
                                                // SFTP reads the matching table 1 row, so the table
                                                // needs at least as many rows as images.
                                                DataRow pageRow = imageRow.Table.Rows[imageIndex];
                                                if (Class.Global.configData.dic_configData.ContainsKey("EMR_SERVER_SFTP_IP"))
                                                {
                                                    string sftpResult = Class.Global.Dao.sftpupload(fileFullName, pageRow[2].ToString(), "");
                                                    Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "== sftp 업로드 ==");
                                                    Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, sftpResult ?? "");
                                                }
                                                File.Delete(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg");
                                            }
                                            else if (emrServer == "test")
                                            {
                                                (imgstr[imageIndex.ToString()] as Image).Save(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                                                // Two-digit page suffix in place of "_00.jpg": page
                                                // 4 of "N_00.jpg" becomes "N_04.jpg".
                                                fileFullName = serverPath + fileName.Replace("_00.jpg", "") + "_" + imageIndex.ToString().PadLeft(2, '0').ToString() + ".jpg";
                                                File.Copy(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg", fileFullName);
                                                File.Delete(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg");

                                            }
                                            else
                                            {
                                                // "k" gets its folder here, since it was skipped
                                                // before the Dao call.
                                                if (emrServer == "k")
                                                {
                                                    DirectoryInfo patientDir = new DirectoryInfo(serverPath);
                                                    if (!patientDir.Exists)
                                                    {
                                                        patientDir.Create();
                                                    }
                                                }
                                                // GDI+ 는 경로의 \ 를 MONO_IOMAP 대로 바꾸지 않음: 운영체제의 구분자로
                                                (imgstr[imageIndex.ToString()] as Image).Save(Path.Combine(Application.StartupPath, "temp", fileName + "_" + imageIndex.ToString() + ".jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);
                                                fileFullName = serverPath + fileName + "_" + imageIndex.ToString() + ".jpg";
                                                // The copy uses the "\temp\" spelling of the same
                                                // staged file that was just saved through
                                                // Path.Combine.
                                                File.Copy(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg", fileFullName);
                                                if (serverSet == "cst105")
                                                {
                                                    // 같은 경로 서식자료 공유 파일생성
                                                    DirectoryInfo shareDir = new DirectoryInfo(serverPath);
                                                    // Same share rule as in PC mode: the path after
                                                    // "\ALLCHART\DATA\" is mirrored on the share server,
                                                    // and the form code from the last "JA" must be a key
                                                    // of dic_서식.
                                                    int dataIndex = fileFullName.LastIndexOf("\\ALLCHART\\DATA\\") + "\\ALLCHART\\DATA\\".Length;
                                                    string sharePath = fileFullName.Substring(dataIndex);
                                                    string shareFileName = sharePath.Substring(sharePath.LastIndexOf("\\")).Replace("\\", "");
                                                    sharePath = sharePath.Substring(0, sharePath.LastIndexOf("\\"));

                                                    string tempdoccode = shareFileName.Substring(shareFileName.LastIndexOf("JA"));
                                                    tempdoccode = tempdoccode.Substring(0, 5).Replace("_", "");

                                                    string docTitle = dic_서식.FirstOrDefault(x => x.Key == tempdoccode.ToString()).Value;
                                                    if (docTitle.Contains("스튜디오 동의서"))
                                                    {
                                                        shareDir = new DirectoryInfo("\\\\" + Class.Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"] + "\\jaitsign\\" + docTitle + "\\" + sharePath + "\\");
                                                        if (!shareDir.Exists)
                                                            shareDir.Create();

                                                        File.Copy(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg", shareDir + shareFileName);
                                                    }
                                                }
                                                File.Delete(Application.StartupPath + "\\temp\\" + fileName + "_" + imageIndex.ToString() + ".jpg");
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Class.Logger.GetInstance().Log(Class.LoggerLevel.Error, string.Format("{0}", ex));
                                            // The error names row 0's page number, not the failing
                                            // image index.
                                            resultString = "저장처리 중에 오류발생 - " + fileName + "_" + imageRow[1].ToString() + ".jpg - " + ex.Message;
                                            result = saveDate.ToString("yyyy-MM-dd_HH-mm-ss");
                                            return result;
                                        }
                                        imageIndex++;
                                    }
                                }
                            }
                            Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "filefullname: " + fileFullName);
                        }
                        // Per page: the plain JPEG is read, deleted and rewritten encrypted as
                        // "_NN.jpg.enc". cst30 files already carry the two-digit page; other
                        // servers read "X_3.jpg" and write "X_03.jpg.enc".
                        if (MainViewer.StaticClss.ENC.Equals("2") && MainViewer.StaticClss.ENCKEY.Trim().Length.Equals(32))
                        {
                            Class.clsCrypoVertify crypto = new Class.clsCrypoVertify();
                            string plainImagePath;
                            if (serverSet == "cst30")
                            {
                                plainImagePath = serverPath + fileName + "_" + imageRow[1].ToString().PadLeft(2, '0') + ".jpg";
                            }
                            else
                            {
                                plainImagePath = serverPath + fileName + "_" + imageRow[1].ToString() + ".jpg";
                            }
                            Image pageImage = null;
                            try
                            {
                                // The image is copied into a new Bitmap and the file-backed one is
                                // disposed. GDI+ keeps a file locked while a Bitmap built from it
                                // is alive, so the copy is what lets the plain file be deleted
                                // next.
                                using (Bitmap bitmap = new Bitmap(plainImagePath))
                                {
                                    pageImage = new Bitmap(bitmap);
                                }
                            }
                            catch (Exception ex)
                            {
                                Class.Logger.GetInstance().Log(Class.LoggerLevel.Error, string.Format("{0}", ex));
                                if (isPcMode)
                                {
                                    MessageBox.Show(fileName + "_" + imageRow[1].ToString() + ".jpg");
                                    result = saveDate.ToString("yyyy-MM-dd_HH-mm-ss");
                                    return result;
                                }
                                else
                                {
                                    resultString = "저장처리 중에 오류발생 - " + fileName + "_" + imageRow[1].ToString() + ".jpg - " + ex.Message;
                                    result = saveDate.ToString("yyyy-MM-dd_HH-mm-ss");
                                    return result;
                                }
                            }
                            // The plain page is removed before encrypting, so only the .enc copy
                            // remains on the server.
                            File.Delete(plainImagePath);
                            fileFullName = serverPath + fileName + "_" + imageRow[1].ToString().PadLeft(2, '0') + ".jpg.enc";
                            crypto.EncFunc(fileFullName, crypto.imageToByteArray(pageImage));
                            // When the encrypted file is not found after the first write, the
                            // write is tried once more. If it is still missing, error 105 is
                            // reported and the stamp returned.
                            if (!new FileInfo(serverPath + fileName + "_" + imageRow[1].ToString().PadLeft(2, '0') + ".jpg.enc").Exists)
                                crypto.EncFunc(serverPath + fileName + "_" + imageRow[1].ToString().PadLeft(2, '0') + ".jpg.enc", crypto.imageToByteArray(pageImage));
                            if (!new FileInfo(serverPath + fileName + "_" + imageRow[1].ToString().PadLeft(2, '0') + ".jpg.enc").Exists)
                            {
                                if (isPcMode)
                                {
                                    MessageBox.Show("프로그램 오류로 해당 이미지파일이 저장되지 않았습니다. 105 관리자에게 확인이 필요합니다. - " + serverPath + fileName + "_" + imageRow[1].ToString().PadLeft(2, '0') + ".jpg.enc");
                                    result = saveDate.ToString("yyyy-MM-dd_HH-mm-ss");
                                    return result;
                                }
                                resultString = "프로그램 오류로 해당 이미지파일이 저장되지 않았습니다. 105 관리자에게 확인이 필요합니다. - " + serverPath + fileName + "_" + imageRow[1].ToString().PadLeft(2, '0') + ".jpg.enc";
                                result = saveDate.ToString("yyyy-MM-dd_HH-mm-ss");
                                return result;
                            }
                            // The in-memory copy is released only after the encrypted file has
                            // been confirmed.
                            pageImage.Dispose();
                        }
                        else
                        {
                            // Without encryption, each server's check target is chosen here. "엠에스"
                            // checks its first page, "test" its "_00.jpg" page, and "비트", "sim",
                            // "이온엠" and "이메디" keep the last path written by the copy loop.
                            if (emrServer == "엠에스")
                            {
                                fileFullName = serverPath + filesPathArr[0] + "1_sidx.jpg";
                            }
                            else if (emrServer == "비트")
                            {
                            }
                            else if (emrServer == "sim")
                            {

                            }
                            else if (emrServer == "이온엠" || emrServer == "이메디")
                            {

                            }
                            else if (emrServer == "test")
                            {
                                fileFullName = serverPath + fileName;
                                if (!fileFullName.Contains("_00.jpg")) fileFullName += "_00.jpg";

                            }
                            else
                            {
                                // Default servers rename the unpadded page to a two-digit name,
                                // "X_3.jpg" becoming "X_03.jpg". A second Move is tried when the
                                // padded file is not found afterwards.
                                string paddedPath = serverPath + fileName + "_" + imageRow[1].ToString().PadLeft(2, '0') + ".jpg";
                                string plainPath = serverPath + fileName + "_" + imageRow[1].ToString() + ".jpg";
                                File.Move(plainPath, paddedPath);
                                if (!new FileInfo(paddedPath).Exists)
                                    File.Move(plainPath, paddedPath);
                                // 서식 파일(.jaitcomp)과 녹음은 첫 장 옆에 (목록의 경로, 엠에스·test 와 같이)
                                if (rowIndex == 0)
                                    fileFullName = paddedPath;
                            }
                            // A page that cannot be found ends the save with error 106/101. The
                            // message goes to a message box or to resultString, and the stamp is
                            // returned.
                            if (!new FileInfo(fileFullName).Exists)
                            {

                                string errorMessage = "";
                                string errorPrefix = "프로그램 오류로 해당 이미지파일이 저장되지 않았습니다. 106 관리자에게 확인이 필요합니다. 101 - ";

                                if (emrServer != "엠에스" && emrServer != "비트" && emrServer != "sim" && emrServer != "이온엠" && emrServer != "이메디")
                                {
                                    fileFullName += ".enc";
                                }
                                errorMessage = errorPrefix + fileFullName;
                                Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, errorMessage);
                                if (isPcMode)
                                {
                                    MessageBox.Show(errorMessage);
                                }
                                else
                                    resultString = errorMessage;
                                result = saveDate.ToString("yyyy-MM-dd_HH-mm-ss");
                                return result;
                            }
                        }


                    }
                    Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "== 서식 처리 ==");
                    resultString = "성공";   // rows and pages saved (the tablet's save has it from AndSaveChartMaster)
                    string formXml = "";
                    StringBuilder rowdataText = null;
                    string formVersion = "";
                    if (isPcMode)
                    {
                        // PC mode marks the temp-save row complete with the full rowdata, then
                        // reads the form XML from the viewer field _avc.
                        this.tempsavefile_savecomplete_after(rowdata);
                        formXml = this._avc.GetTempSaveForm();
                    }
                    else
                    {
                        // The tablet sends the form XML as base64 of UTF-8 text. A missing
                        // doc_complete entry or invalid base64 throws here, after the pages are
                        // already stored.
                        formXml = Encoding.UTF8.GetString(Convert.FromBase64String(doc_complete["doc_complete_json"].ToString()));
                        string key = "doc_name";
                        if (formInfo.ContainsKey(key))
                        {
                            // sign_name is always reset from doc_name, and sign_code from a
                            // reverse lookup of that name in dic_서식. The lookup gives null when no
                            // entry matches.
                            rowdata["sign_name"] = formInfo[key].ToString();
                            rowdata["sign_code"] = dic_서식.FirstOrDefault((KeyValuePair<string, string> x) => x.Value == rowdata["sign_name"]).Key;
                        }
                        // The remaining keys fill only what rowdata lacks, so earlier values
                        // stand. For example, 과명 takes the raw dept code only when no name was
                        // resolved above.
                        key = "ptname";
                        if (!rowdata.ContainsKey("성명") && formInfo.ContainsKey(key))
                            rowdata["성명"] = formInfo[key].ToString();
                        key = "ptno";
                        if (!rowdata.ContainsKey("patid") && formInfo.ContainsKey(key))
                            rowdata["patid"] = formInfo[key].ToString();
                        key = "생년월일";
                        if (!rowdata.ContainsKey("생년월일") && formInfo.ContainsKey(key))
                            rowdata["생년월일"] = formInfo[key].ToString();
                        key = "성별";
                        if (!rowdata.ContainsKey("성별") && formInfo.ContainsKey(key))
                            rowdata["성별"] = formInfo[key].ToString();
                        key = "나이";
                        if (!rowdata.ContainsKey("나이") && formInfo.ContainsKey(key))
                            rowdata["나이"] = formInfo[key].ToString();
                        key = "tab";
                        if (!rowdata.ContainsKey("타입") && formInfo.ContainsKey(key))
                            rowdata["타입"] = formInfo[key].ToString();
                        key = "writer";
                        if (!rowdata.ContainsKey("writer") && formInfo.ContainsKey(key))
                            rowdata["writer"] = formInfo[key].ToString();
                        key = "tab";
                        // IPDOPD maps tp_out to "O", tp_in to "I" and anything else to "E",
                        // matching the surgery default above.
                        if (!rowdata.ContainsKey("IPDOPD") && formInfo.ContainsKey(key))
                            rowdata["IPDOPD"] = ((formInfo["tab"] == "tp_out") ? "O" : ((formInfo["tab"] == "tp_in") ? "I" : "E"));
                        key = "dept";
                        if (!rowdata.ContainsKey("과명") && formInfo.ContainsKey(key))
                            rowdata["과명"] = formInfo[key].ToString();
                        key = "의사";
                        if (!rowdata.ContainsKey("의사") && formInfo.ContainsKey(key))
                            rowdata["의사"] = formInfo[key].ToString();
                        key = "서식지순번";
                        if (!rowdata.ContainsKey("서식지순번") && formInfo.ContainsKey(key))
                            rowdata["서식지순번"] = formInfo[key].ToString();
                        key = "경로";
                        if (!rowdata.ContainsKey("경로") && formInfo.ContainsKey(key))
                            rowdata["경로"] = formInfo[key].ToString();
                    }
                    try
                    {
                        // Reads the form version from a 400-character window starting at offset 20
                        // of the XML. ` version="1.2"` gives the 5 characters `1.2" `, which are
                        // cut at the quote to "1.2". The XML must be at least 420 characters long,
                        // and the version must fit in 4 characters so the quote falls inside the
                        // window.
                        formVersion = formXml.Substring(20, 400); formVersion = formVersion.Substring(formVersion.IndexOf(" version=\"") + " version=\"".Length, 5); formVersion = formVersion.Substring(0, formVersion.IndexOf("\"")).Trim().Replace("\"", "");
                        rowdataText = new StringBuilder();
                        // The header is a comma-separated list of key:"value" pairs. Fixed fields
                        // come first, then every other rowdata entry, and the header ends with
                        // "/rowdata". The form XML is appended after it, and the whole text is
                        // DES-encrypted into the .jaitcomp.
                        rowdataText.Append("저장여부:\"완료\",저장일시:\"" + saveDate.ToString("yyyy-MM-dd HH:mm:ss") + "\"");
                        rowdataText.Append(",환자번호:\"" + rowdata["patid"] + "\"");
                        rowdataText.Append(",서식명:\"" + rowdata["sign_name"] + "\"");
                        // Stores the tab as 외래, 입원 or 수술. Any tab other than tp_out or tp_in
                        // becomes 수술.
                        rowdataText.Append(",작성타입:\"" + ((rowdata["타입"] == "tp_out") ? "외래" : ((rowdata["타입"] == "tp_in") ? "입원" : "수술")) + "\"");
                        rowdataText.Append(",최종저장일시:\"" + saveDate.ToString("yyyy-MM-dd HH:mm:ss") + "\"");
                        rowdataText.Append(",서식버전:\"" + formVersion + "\"");
                        rowdataText.Append(",경로:\"" + fileFullName + "\"");
                        foreach (KeyValuePair<string, string> entry in rowdata)
                        {
                            if (!(entry.Key == "저장여부") && !(entry.Key == "환자번호") && !(entry.Key == "서식명") && !(entry.Key == "작성타입") && !(entry.Key == "최종저장일시") && !(entry.Key == "서식버전") && !(entry.Key == "경로"))
                            {
                                rowdataText.Append(",");
                                rowdataText.Append(entry.Key + ":\"" + entry.Value + "\"");
                            }
                        }
                        rowdataText.Append("/rowdata");
                        // The .jaitcomp takes the checked page's name: "X_00.jpg.enc" becomes
                        // "X_00.jaitcomp", and for "이메디" ".tif" is swapped instead. An existing
                        // file is kept by renaming it with the stamp as yyyyMMddHHmmss appended.
                        if (Class.Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디")
                            fileFullName = fileFullName.Replace(".tif", ".jaitcomp").Replace(".enc", "");
                        else fileFullName = fileFullName.Replace(".jpg", ".jaitcomp").Replace(".enc", "");
                        if (File.Exists(fileFullName))
                            File.Move(fileFullName, fileFullName + saveDate.ToString("yyyyMMddHHmmss"));
                        Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, string.Format("rowdatastr: {0}", rowdataText));
                        Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "filefullname: " + fileFullName);
                        if (serverSet == "cst30")
                        {
                            // 병합된 서식 파일 분리 후 저장
                            List<XmlDocument> documents = ConvertMergedConsentFormatToDocList(savedData, formXml);

                            Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "== 병합된 서식 파일 분리 시작 ==");

                            // docCnt walks the documents list in step with the table rows. Each
                            // row whose page number is "0" starts the next document, so the list
                            // must hold one document per page-0 row, in table order.
                            int docCnt = 0;
                            for (int docRowIndex = 0; docRowIndex < savedData.Tables[1].Rows.Count; docRowIndex++)
                            {
                                DataRow docRow = savedData.Tables[1].Rows[docRowIndex];
                                string pageNo = docRow[1].ToString();
                                if (pageNo == "0")
                                {
                                    string saveFileName = docRow[2].ToString();
                                    string dirPath = Path.GetDirectoryName(fileFullName);
                                    string docName = documents[docCnt].SelectSingleNode("//document").Attributes["name"].Value; // 양식이름
                                    string docCode = dic_서식.FirstOrDefault((KeyValuePair<string, string> x) => x.Value == docName).Key;
                                    string docVersion = documents[docCnt].SelectSingleNode("//document").Attributes["version"].Value; // 버전
                                    // rowdata is updated for each document, so after the loop it
                                    // holds the last document's name and code.
                                    rowdata["sign_name"] = docName;
                                    rowdata["sign_code"] = docCode;

                                    rowdataText = new StringBuilder();
                                    rowdataText.Append("저장여부:\"완료\",저장일시:\"" + saveDate.ToString("yyyy-MM-dd HH:mm:ss") + "\"");
                                    rowdataText.Append(",환자번호:\"" + rowdata["patid"] + "\"");
                                    rowdataText.Append(",서식명:\"" + rowdata["sign_name"] + "\"");
                                    rowdataText.Append(",작성타입:\"" + ((rowdata["타입"] == "tp_out") ? "외래" : ((rowdata["타입"] == "tp_in") ? "입원" : "수술")) + "\"");
                                    rowdataText.Append(",최종저장일시:\"" + saveDate.ToString("yyyy-MM-dd HH:mm:ss") + "\"");
                                    rowdataText.Append(",서식버전:\"" + docVersion + "\"");
                                    rowdataText.Append(",경로:\"" + Path.Combine(dirPath, Path.GetFileName(saveFileName)) + "\"");
                                    foreach (KeyValuePair<string, string> entry in rowdata)
                                    {
                                        if (!(entry.Key == "저장여부") && !(entry.Key == "환자번호") && !(entry.Key == "서식명") && !(entry.Key == "작성타입") && !(entry.Key == "최종저장일시") && !(entry.Key == "서식버전") && !(entry.Key == "경로"))
                                        {
                                            rowdataText.Append(",");
                                            rowdataText.Append(entry.Key + ":\"" + entry.Value + "\"");
                                        }
                                    }

                                    rowdataText.Append("/rowdata");

                                    Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, $"new rowdatastr: {rowdataText}");

                                    // Both extensions are stripped from the row's file name:
                                    // "X_00.jpg.enc" becomes "X_00.jpg", then "X_00", then
                                    // "X_00.jaitcomp", placed in the folder of the main .jaitcomp.
                                    string compFileName = Path.GetFileNameWithoutExtension(saveFileName);
                                    compFileName = Path.GetFileNameWithoutExtension(compFileName) + ".jaitcomp";
                                    string saveFilePath = Path.Combine(dirPath, compFileName);
                                    string tempFilePath = Path.Combine(Application.StartupPath, "temp", compFileName);

                                    Class.Logger.GetInstance().Log(Class.LoggerLevel.Debug, "saveFilePath: " + saveFilePath);
                                    using (Class.Crypttxt crypttxt = new Class.Crypttxt())
                                    {
                                        // Each document file is written in the temp folder first
                                        // and then moved next to its pages.
                                        File.WriteAllText(tempFilePath, crypttxt.DESCrypt(rowdataText.ToString() + documents[docCnt].OuterXml));
                                        File.Move(tempFilePath, saveFilePath);
                                    }
                                    docCnt++;
                                }
                            }
                        }
                        else
                        {
                            using (Class.Crypttxt crypttxt = new Class.Crypttxt())
                            {
                                // Writes the encrypted text under the same file name in the temp
                                // folder, then moves it to the server path.
                                File.WriteAllText(Application.StartupPath + "\\temp\\" + fileFullName.Substring(fileFullName.LastIndexOf('\\')).Replace("\\", ""), crypttxt.DESCrypt(rowdataText.ToString() + formXml));
                                File.Move(Application.StartupPath + "\\temp\\" + fileFullName.Substring(fileFullName.LastIndexOf('\\')).Replace("\\", ""), fileFullName);
                            }
                        }

                        // Each recording is named after the .jaitcomp plus a suffix taken from 2
                        // characters before ".mp4" with underscores removed. The key "rec_1.mp4"
                        // gives "_1.mp4", then "1.mp4", so "X_00.jaitcomp" becomes "X_00_1.mp4". A
                        // failure only sets result; the other recordings are still tried.
                        if (mp4str != null)
                        {
                            foreach (KeyValuePair<string, string> recording in mp4str)
                            {
                                string recordingPath = fileFullName.Replace(".jaitcomp", "_" + recording.Key.Substring(recording.Key.IndexOf(".mp4") - 2).Replace("_", ""));
                                try
                                {
                                    // The suffix comes from the caller's key, so a name that would
                                    // land outside the .jaitcomp's folder is skipped and reported
                                    // instead of written.
                                    if (!IsInSameFolder(recordingPath, fileFullName))
                                    {
                                        result = "오류 - 녹음파일저장이 실패했습니다. - 잘못된 파일명";
                                        continue;
                                    }
                                    File.WriteAllBytes(recordingPath, Convert.FromBase64String(recording.Value));
                                    // A missing or zero-length file after writing counts as a
                                    // failed save.
                                    if (!File.Exists(recordingPath) || File.ReadAllBytes(recordingPath).Length == 0)
                                        result = "오류 - 녹음파일저장이 실패했습니다. - 저장확인불가";
                                }
                                catch (Exception ex)
                                {
                                    Class.Logger.GetInstance().Log(Class.LoggerLevel.Error, string.Format("{0}", ex));
                                    result = "오류 - 녹음파일저장이 실패했습니다. " + ex.Message;
                                }
                            }
                        }
                        // For cst43 and cst75, these two questionnaires also go through c43vasodi
                        // with the patient and writer ids and the form XML. Its return text
                        // replaces result.
                        if (serverSet == "cst43" || serverSet == "cst75")
                        {
                            if (rowdata["sign_name"] == "H_초진설문지" || rowdata["sign_name"] == "ODI 설문지")
                            {
                                Dictionary<string, string> vasOdiInfo = new Dictionary<string, string>();
                                vasOdiInfo.Add("patid", rowdata["patid"]);
                                vasOdiInfo.Add("wrtusrid", rowdata["writer_id"]);
                                Class.c43vasodi c43vasodi = new Class.c43vasodi();
                                result = c43vasodi.c43vasodifnc(vasOdiInfo, rowdata["sign_name"], formXml);
                            }
                        }
                        // cst105: a form whose title contains "개인정보 수집 활용 동의서" is also copied as a
                        // .jaitcomp to the share server, using the same path mirroring and "JA"
                        // code rule as the page copies.
                        if (serverSet == "cst105")
                        {
                            // 같은 경로 서식자료 공유 파일생성
                            DirectoryInfo shareDir = new DirectoryInfo(serverPath);
                            int dataIndex = fileFullName.LastIndexOf("\\ALLCHART\\DATA\\") + "\\ALLCHART\\DATA\\".Length;
                            string sharePath = fileFullName.Substring(dataIndex);
                            string shareFileName = sharePath.Substring(sharePath.LastIndexOf("\\")).Replace("\\", "");
                            sharePath = sharePath.Substring(0, sharePath.LastIndexOf("\\"));

                            string tempdoccode = shareFileName.Substring(shareFileName.LastIndexOf("JA"));
                            tempdoccode = tempdoccode.Substring(0, 5).Replace("_", "");

                            string docTitle = dic_서식.FirstOrDefault(x => x.Key == tempdoccode.ToString()).Value;
                            if (docTitle.Contains("개인정보 수집 활용 동의서"))
                            {
                                shareDir = new DirectoryInfo("\\\\" + Class.Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"] + "\\jaitsign\\" + docTitle + "\\" + sharePath + "\\");
                                if (!shareDir.Exists)
                                    shareDir.Create();

                                File.Copy(fileFullName, shareDir + shareFileName);
                            }
                        }
                        if (emrServer == "test")
                        {
                            // For the "test" server, 인구보건협회체크업데이트 runs last. Its result replaces
                            // the return value, and any outcome other than "성공" is shown in a
                            // message box.
                            result = Class.Global.Dao.인구보건협회체크업데이트(saveDate, filesPathArr, rowdata);
                            Class.Logger.GetInstance().Log(Class.LoggerLevel.Error, ("인구보건협회체크업데이트 " + result));
                            if (result != "성공")
                                MessageBox.Show("인구보건협회체크업데이트 " + result);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The pages and the Dao record are already saved at this point, so a
                        // follow-up failure only changes the returned text.
                        Class.Logger.GetInstance().Log(Class.LoggerLevel.Error, string.Format("{0}", ex));
                        result = "처리는 완료되었으나 후속처리에 문제가 발생하였습니다. 동의서에 연락부탁드립니다. \r\n" + ex.Message;
                    }
                    try
                    {
                        // When an earlier exception prevented the .jaitcomp from being written, it
                        // is attempted once more here. Recordings are written in this pass only if
                        // they do not yet exist.
                        if (!File.Exists(fileFullName))
                        {
                            using (Class.Crypttxt crypttxt = new Class.Crypttxt())
                            {
                                File.WriteAllText(Application.StartupPath + "\\temp\\" + fileFullName.Substring(fileFullName.LastIndexOf('\\')).Replace("\\", ""), crypttxt.DESCrypt(rowdataText.ToString() + formXml));
                                File.Move(Application.StartupPath + "\\temp\\" + fileFullName.Substring(fileFullName.LastIndexOf('\\')).Replace("\\", ""), fileFullName);
                            }
                            if (mp4str != null)
                            {
                                foreach (KeyValuePair<string, string> recording in mp4str)
                                {
                                    string recordingPath = fileFullName.Replace(".jaitcomp", "_" + recording.Key.Substring(recording.Key.IndexOf(".mp4") - 2).Replace("_", ""));
                                    try
                                    {
                                        if (!IsInSameFolder(recordingPath, fileFullName))
                                        {
                                            result = "오류 - 녹음파일저장이 실패했습니다. - 잘못된 파일명";
                                            continue;
                                        }
                                        if (!File.Exists(recordingPath))
                                            File.WriteAllBytes(recordingPath, Convert.FromBase64String(recording.Value));
                                        if (!File.Exists(recordingPath) || File.ReadAllBytes(recordingPath).Length == 0)
                                            result = "오류 - 녹음파일저장이 실패했습니다. - 저장확인불가";
                                    }
                                    catch (Exception ex)
                                    {
                                        Class.Logger.GetInstance().Log(Class.LoggerLevel.Error, string.Format("{0}", ex));
                                        result = "오류 - 녹음파일저장이 실패했습니다. " + ex.Message;
                                    }
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        Class.Logger.GetInstance().Log(Class.LoggerLevel.Error, string.Format("{0}", ex));
                        result = "처리는 완료되었으나 후속처리에 문제가 발생하였습니다. 동의서에 연락부탁드립니다. \r\n" + ex.Message;
                        if (isPcMode)
                        {
                            MessageBox.Show("공유파일생성에 문제가 발생하였습니다. 102\r\n관리자에게 연락부탁드립니다.\r\n" + fileFullName);
                        }
                        else
                            result = "처리는 완료되었으나 후속처리에 문제가 발생하였습니다. 동의서에 연락부탁드립니다. \r\n" + ex.Message;
                    }
                    if (printmodelist.Contains(serverSet))
                    {
                        try
                        {
                            List<string> list = new List<string>();
                        }
                        catch (Exception ex)
                        {
                            Class.Logger.GetInstance().Log(Class.LoggerLevel.Error, string.Format("{0}", ex));
                            result = "처리는 완료되었으나 후속처리에 문제가 발생하였습니다. 동의서에 연락부탁드립니다. \r\n" + ex.Message;
                            if (isPcMode)
                            {
                                MessageBox.Show("xlsx에 문제가 발생하였습니다.\r\n관리자에게 연락부탁드립니다.\r\n" + fileFullName);
                            }
                            else result = "처리는 완료되었으나 xlsx 후속처리에 문제가 발생하였습니다. 동의서에 연락부탁드립니다. \r\n" + ex.Message;
                        }
                    }
                    // A form loaded from a temp-share file is marked finished. The file path comes
                    // from 파일위치 or 경로, and only if it contains "doc_temshare_save"; 경로 wins when
                    // both qualify.
                    if (rowdata.ContainsKey("파일위치") || rowdata.ContainsKey("경로"))
                    {
                        string temShareFile = "";
                        if (rowdata.ContainsKey("파일위치") && rowdata["파일위치"] != "" && rowdata["파일위치"].Contains("doc_temshare_save"))
                            temShareFile = rowdata["파일위치"];
                        if (rowdata.ContainsKey("경로") && rowdata["경로"] != "" && rowdata["경로"].Contains("doc_temshare_save"))
                            temShareFile = rowdata["경로"];
                        if (temShareFile != "")
                        {
                            FileInfo temShareFileInfo = new FileInfo(temShareFile);
                            if (temShareFileInfo.Exists)
                            {
                                // A local share file is moved to the matching
                                // "doc_temshare_save_complete" path with the stamp appended as
                                // yyyyMMddHHmmss, so repeated saves of the same file do not
                                // collide.
                                temShareFileInfo.MoveTo(temShareFile.Replace("doc_temshare_save", "doc_temshare_save_complete") + saveDate.ToString("yyyyMMddHHmmss"));
                                try
                                {
                                    // Housekeeping: second-level folders under
                                    // doc_temshare_save_complete not accessed for two months are
                                    // deleted. Errors here are only logged.
                                    DirectoryInfo completeDir = new DirectoryInfo(Application.StartupPath + "\\doc_temshare_save_complete");
                                    foreach (DirectoryInfo groupDir in completeDir.GetDirectories())
                                    {
                                        foreach (DirectoryInfo subDir in groupDir.GetDirectories())
                                        {
                                            if (subDir.LastAccessTime < DateTime.Now.AddMonths(-2))
                                                subDir.Delete(true);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Class.Logger.GetInstance().Log(Class.LoggerLevel.Error, string.Format("{0}", ex));
                                }
                            }
                            else if (Class.Global.configData.dic_configData.ContainsKey("TEMP_SHARE_SERVER_IP"))
                            {
                                // A remote share file is handed to the share server instead. With
                                // a debugger attached, the configured address is replaced by
                                // Class.Common.IPCheck.
                                if (Debugger.IsAttached)
                                    Class.Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"] = Class.Common.IPCheck;
                                try
                                {
                                    string json = "";
                                    Dictionary<string, object> payload = new Dictionary<string, object>();
                                    // The body is nested JSON: formInfo plus temppath is
                                    // serialized, wrapped as {"formInfo": <that text>}, and then
                                    // as {"contents": <that text>}. Add throws when temppath is
                                    // already present, and the catch then falls back to a temp
                                    // save.
                                    formInfo.Add("temppath", temShareFile);
                                    JavaScriptSerializer serializer = new JavaScriptSerializer
                                    {
                                        MaxJsonLength = int.MaxValue,
                                        RecursionLimit = 100
                                    };
                                    json = serializer.Serialize(formInfo);
                                    payload.Add("formInfo", json);
                                    json = serializer.Serialize(payload);
                                    payload.Clear();
                                    payload.Add("contents", json);
                                    json = serializer.Serialize(payload);
                                    string url = "http://" + Class.Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"].ToString() + ":80/jaitsign/Doc_temshare_save_move";
                                    // The server's reply replaces resultString. Any reply without
                                    // "성공" is treated as failure and triggers a local temp save
                                    // through btn_temp_save_Click.
                                    resultString = Utility.HttpService.SendPostRequest(url, json);
                                }
                                catch (Exception ex)
                                {
                                    Class.Logger.GetInstance().Log(Class.LoggerLevel.Error, string.Format("{0}", ex));
                                    MessageBox.Show("임시공유실패 - 임시공유서버와의 처리가 실패하였습니다.\r\n임시저장합니다.\r\n" + ex.Message);
                                    this.btn_temp_save_Click(null, null);
                                }
                                if (!resultString.Contains("성공"))
                                {
                                    MessageBox.Show("임시공유실패 - 임시공유서버와의 처리가 실패하였습니다.\r\n임시저장합니다.\r\n" + resultString);
                                    this.btn_temp_save_Click(null, null);
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Null counts as acceptable, while ".", ".." and any name containing an invalid file-name
        /// character (both slashes included) are refused. "12345" passes and "12\x" fails.
        /// String.Replace with a null value removes the placeholder, so a null patient id leaves
        /// that folder level empty.
        /// </summary>
        private static bool IsPathSegment(string name)
        {
            return name == null || (name != "." && name != ".." && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0);
        }

        /// <summary>
        /// Both paths are made absolute first, so ".." segments are resolved before their folders
        /// are compared case-insensitively. "C:\d\X_1.mp4" and "C:\d\X.jaitcomp" match, while
        /// "C:\d\..\X_1.mp4" does not.
        /// </summary>
        private static bool IsInSameFolder(string path, string reference)
        {
            return string.Equals(Path.GetDirectoryName(Path.GetFullPath(path)), Path.GetDirectoryName(Path.GetFullPath(reference)), StringComparison.OrdinalIgnoreCase);
        }
    }
}
