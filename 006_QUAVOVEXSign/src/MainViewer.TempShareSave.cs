/*
 * Two methods support saving electronic signature forms. CheckIfSignatureFileExists builds the
 * path of a form's first-page image under the configured server path and reports whether it
 * already exists, filling in a message when it does. savetemp writes a temp-share file for a form.
 * It names the file from a timestamp and the patient fields in formInfo, and creates dated folders
 * under doc_temshare_save and doc_temshare_save_complete. It moves any earlier file into the
 * complete tree, then writes formInfo as key:"value" pairs followed by the decoded document JSON.
 * savetemp also writes "파일위치" and possibly "최종작성자" back into the caller's formInfo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Oracle.ManagedDataAccess.Client;
using DORLERIO.eForm.Viewer;
using System.Runtime.InteropServices;
using System.Net.Http;
using System.Net.Http.Headers;
using System.IO;
using QUAVOVEX.Sign.Class;
using System.Xml.XPath;

namespace QUAVOVEX.Sign
{
    public partial class MainViewer : Form
    {
        /// <summary>
        /// 전자서명 문서 저장시 서명 파일 유무 체크후 이미 저장된 파일이 존재 할 시 이미 저장된 데이터현황 정보를 보여주며 저장을 멈춘다
        /// </summary>
        /// <param name="formInfo">임시메뉴창 인자값</param>
        /// <param name="db_save_name">DB저장명</param>
        /// <param name="tn">현재시간</param>
        /// <param name="resultString">결과값을 받아올 변수</param>
        /// <returns>파일 유무확인</returns>
        private bool CheckIfSignatureFileExists(Dictionary<string, string> formInfo, string db_save_name, DateTime tn, out string resultString)
        {
            // The grid is chosen by the patient-list tab's Tag. It is read only when formInfo is
            // null, and it stays null for any other tag value.
            DataGridView dgv = null;
            string tab = this.tc_patlist.Tag.ToString();
            if (tab == "tp_emergency")
            {
                dgv = this.dgv_emergency;
            }
            else if (tab == "tp_out")
            {
                dgv = this.dgv_out;
            }
            else if (tab == "tp_in")
            {
                dgv = this.dgv_in;
            }
            else if (tab == "tp_doc_temp_save")
            {
                dgv = this.dgv_doc_temp_save;
            }
            else if (tab == "tb_temshare_doc")
            {
                dgv = this.dgv_signlist_temshare;
            }
            string ptno = "";
            string sign_code = "";
            // With formInfo, the patient number and form name come from its keys. Otherwise they
            // come from the current grid row, and the row's form name is used only when sign_name
            // is still empty.
            if(formInfo != null)
            {
                ptno = formInfo["ptno"].ToString();
                sign_name = formInfo["doc_name"].ToString();
            }
            else
            {
                DataGridViewRow tmp_Row = dgv.CurrentCell.OwningRow;
                ptno = tmp_Row.Cells["환자번호"].Value.ToString();
                if (string.IsNullOrEmpty(sign_name))
                {
                    sign_name = tmp_Row.Cells["서식명"].Value.ToString();
                }
            }
            sign_code = Common.Cb_NameToCode(sign_name, dic_서식);

            string dir = db_save_name;
            // For example, sign code "A01", patient "123" and tn 2020-09-18 give
            // "A01_123_20200918_". Only the matching "1_sidx.jpg" first page is checked, so a
            // same-day save of that form for that patient counts as existing.
            string pno = sign_code + "_" + ptno + "_" + tn.ToString("yyyyMMdd") + "_";
            string appath = Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + dir + pno + "1_sidx.jpg";
            if (File.Exists(appath))
            {
                resultString = " 환자번호:" + ptno + ")\r\n(이미 저장된 환자번호/서식지/등록일자가 존재합니다.\r\n기존 데이터를 삭제하고 새로 작성해야합니다\r\n";
                return true;
            }
            else
            {
                resultString = "";
                return false;
            }

        }


        /// <summary>
        /// Returns "성공" or a "실패 - ..." message, and resultString is set only on success. formInfo
        /// must be non-null, and doc_complete must hold a Base64 "doc_complete_json" entry.
        /// </summary>
        public string savetemp(ref string resultString, AxViewerCtrl avc = null, Dictionary<string, string> formInfo = null, Dictionary<string, object> imgstr = null,
            Dictionary<string, string> doc_complete = null, Dictionary<string, string> mp4str = null, Dictionary<string, string> rowdata = null)
        {
            string result = "성공";
            // Passing a viewer control marks this as the last form, which makes failures close the
            // window and exit the application.
            bool isLastform = false;
            if (avc != null)
                isLastform = true;

            string filename = "";
            // Spaces, colons and dashes are stripped, so "2020-09-18 14:30:05" becomes
            // "20200918143005". The folder path below needs at least eight characters for its
            // Substring calls.
            if (formInfo.ContainsKey("최초임시저장") && formInfo["최초임시저장"] != "") filename = formInfo["최초임시저장"].Replace(" ", "-").Replace(":", "-").Replace("-", "");
            else if (formInfo.ContainsKey("save_date") && formInfo["save_date"] != "") filename = formInfo["save_date"].Replace(" ", "-").Replace(":", "-").Replace("-", "");
            else filename = DateTime.Now.ToString("yyyyMMddHHmmss");

            // temp save 경로 없을 시 생성.
            string docFilePath = Application.StartupPath + "\\doc_temshare_save\\" + filename.Substring(0, 4) + "\\" + filename.Substring(0, 6) + "\\" + filename.Substring(0, 8) + "\\";

            //임시공유 파일 경로중 해당년월 폴더
            //doc_temshare_save\2020\202009\20200918
            try
            {
                // Both trees are created for the same date so a displaced file can later be moved
                // into the complete folder.
                DirectoryInfo di = new DirectoryInfo(docFilePath);
                if (!di.Exists) di.Create();

                di = new DirectoryInfo(docFilePath.Replace("doc_temshare_save", "doc_temshare_save_complete"));
                if (!di.Exists) di.Create();
            }
            catch
            {
                if (isLastform)
                {
                    MessageBox.Show("임시공유를 위한 폴더 생성이 불가능합니다.");
                    this.Close();
                    Application.Exit();
                    return "실패 - 임시공유를 위한 폴더 생성이 불가능합니다.";
                }
                else
                {
                    return "실패 - 임시공유를 위한 폴더 생성이 불가능합니다.";
                }
            }


            // A 파일위치 already inside doc_temshare_save is reused as is, so a re-save rewrites the
            // same file instead of creating a new name.
            if (formInfo.ContainsKey("파일위치"))
            { //대기환자 수신(파일위치 값 존재)시 처리
                if (formInfo["파일위치"].Contains("doc_temshare_save")) docFilePath = formInfo["파일위치"];
                else
                {
                    // The name keeps dashes from the first temp-save time, unlike filename. It
                    // ends in care type (외래 for tp_out, 입원 for tp_in, 수술 for any other tab),
                    // department and 미완료. Missing keys throw here, outside any try.
                    docFilePath += (formInfo.ContainsKey("최초임시저장") && formInfo["최초임시저장"] != "" ? formInfo["최초임시저장"].Replace(" ", "-").Replace(":", "-") : filename) + "_" + formInfo["ptno"] + "_" + formInfo["ptname"] + "_" + formInfo["생년월일"]
                        + "_" + formInfo["sex"] + "_" + formInfo["age"]
                        + "_" + formInfo["doc_name"] + "_" + (formInfo["tab"] == "tp_out" ? "외래" : (formInfo["tab"] == "tp_in" ? "입원" : "수술"))
                        + "_" + formInfo["dept"] + "_미완료";
                }
            }
            else
            {
                docFilePath += (formInfo.ContainsKey("최초임시저장") && formInfo["최초임시저장"] != "" ? formInfo["최초임시저장"].Replace(" ", "-").Replace(":", "-") : filename) + "_" + formInfo["ptno"] + "_" + formInfo["ptname"] + "_" + formInfo["생년월일"]
                        + "_" + formInfo["sex"] + "_" + formInfo["age"]
                        + "_" + formInfo["doc_name"] + "_" + (formInfo["tab"] == "tp_out" ? "외래" : (formInfo["tab"] == "tp_in" ? "입원" : "수술"))
                        + "_" + formInfo["dept"] + "_미완료";
            }

            Logger.GetInstance().Log(LoggerLevel.Debug, "임시공유 파일명: " + docFilePath);
            //파일위치 최초 생성값 저장


            formInfo["파일위치"] = docFilePath;
                
            

            try
            {
                string doc_complete_json = "";

                // A missing key or invalid Base64 lands in the catch below and returns a failure.
                doc_complete_json = Encoding.UTF8.GetString(Convert.FromBase64String(doc_complete["doc_complete_json"].ToString()));
                StringBuilder sb = new StringBuilder();
                DateTime tn = DateTime.Now;
                if (!formInfo.ContainsKey("최종작성자"))
                    formInfo["최종작성자"] = Global.configData.dic_configData["login_user_id"];
                int i = 0;
                // Pairs follow the dictionary's enumeration order, and values are written without
                // escaping. 임시저장일시 always gets the current time instead of its stored value.
                foreach (KeyValuePair<string, string> kv in formInfo)
                {
                    if (i != 0)
                        sb.Append(",");
                    // 출력시 해당항목값 - 저장일때에만 현재 시간으로 하여 저장일시 갱신
                    if (kv.Key.ToString() == "임시저장일시")
                        sb.Append(kv.Key + ":\"" + tn.ToString("yyyy-MM-dd HH:mm:ss") + "\"");
                    else
                        sb.Append(kv.Key + ":\"" + kv.Value + "\"");
                    i++;
                }

                // A literal "null" form name is replaced by sign_code when formInfo has one.
                if (sb.ToString().Contains("doc_name:\"null\"") && formInfo.ContainsKey("sign_code"))
                    sb.Replace("doc_name:\"null\"", "doc_name:\"" + formInfo["sign_code"] + "\"");
                // "/rowdata" separates the field list from the document JSON appended after it.
                sb.Append("/rowdata");

                //데이터 파일 처리
                if (File.Exists(docFilePath))
                    File.Move(docFilePath, docFilePath.Replace("doc_temshare_save", "doc_temshare_save_complete") + tn.ToString("yyyyMMddHHmmss"));

                // Any earlier file at this path has just been moved to the matching complete-tree
                // path with a yyyyMMddHHmmss suffix, so this write starts a fresh file.
                using (Crypttxt crypto = new Crypttxt())
                {
                    File.WriteAllText(docFilePath, crypto.DESCrypt(sb.ToString() + doc_complete_json));
                }

            }
            catch (Exception)
            {
                // Failures are handled as in folder creation: the last form exits the application,
                // and every case returns the message without touching resultString.
                if (isLastform)
                {

                    MessageBox.Show("임시공유파일 생성이 불가능합니다.");
                    this.Close();
                    Application.Exit();
                    return "실패 - 임시공유파일 생성이 불가능합니다.";
                }
                else
                {
                    return "실패 - 임시공유파일 생성이 불가능합니다.";
                }
            }


            resultString = result;
            return result;
        }


    }
}
