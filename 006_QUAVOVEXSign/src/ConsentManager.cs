/*
 * Builds FOS XML documents as plain strings for the eForm viewer. Each document has a global
 * parameter block followed by a form list. CreateFosStringForServer fills the global parameters
 * from a FosData object and points each form entry at a repository URL, with a JSON post parameter
 * naming the form ID. CreateFosStringForLocal points a single form entry at a local path. Both
 * methods read flags from Global.configData.dic_configData, and the server variant also uses
 * MainViewer.deptcode for department lookups.
 */
using DORLERIO.eForm.Viewer;
using QUAVOVEX.Sign.Class;
using QUAVOVEX.Sign.Dto;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
namespace QUAVOVEX.Sign
{
    /// <summary>
    /// Holds no state: both methods are static and build a fresh string on each call, so callers
    /// can use them in any order.
    /// </summary>
    public class ConsentManager
    {
        /// <summary>
        /// 서버로부터 FOS string을 받아 enforma를 띄우는 함수
        /// </summary>
        /// <param name="formId"> 불러 올 서식 ID </param>       
        /// <param name="fd">불러올 서식에 필요한 파라메터</param>
        /// <param name="url">Formurl</param>
        /// <param name="formarr">서식 ID가 없을 때 불러올 서식 ID 목록</param> 
        public static string CreateFosStringForServer(string formId, FosData fd, string url = "", List<string> formarr = null)
        {
            // Only an exact empty string triggers the appSettings lookup of repositoryServerURL. A
            // null url passes through and concatenates as an empty path attribute.
            if (url == "") url = ConfigurationSettings.AppSettings["repositoryServerURL"];

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // The root fos element wraps a global section, whose parameters apply to every form,
            // and a form-list section. The closing tags are appended later in the reverse order.
            sb.Append("<?xml version='1.0' encoding='utf-8' ?>");
            sb.Append("<fos version='1.0'>");
            sb.Append("    <global>");

            sb.Append("        <parameters>");

            // print date 값이 넘어오지 않는 경우 방어를 위해 현재 날짜 넣어서 보냄
            if (fd.today_time == null || fd.today_time == "")
                fd.today_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // Each param puts the FosData value as-is inside CDATA. A null property concatenates
            // as an empty string, so the key is still written with empty content.
            sb.Append("            <param key='hos_logo'><![CDATA[" + fd.Hos_logo + "]]></param> ");
            sb.Append("            <param key='today'><![CDATA[" + fd.Today + "]]></param> ");
            sb.Append("            <param key='time'><![CDATA[" + fd.time + "]]></param> ");
            sb.Append("            <param key='today_time'><![CDATA[" + fd.today_time + "]]></param> ");
            sb.Append("            <param key='hos_name'><![CDATA[" + fd.Hos_name + "]]></param> ");

            // 환자 주민번호 노출문제.
            //mod코드에 DEMO_PRINT_CST값이 없으면 정상 출력.
            if (Global.configData.dic_configData.ContainsKey("DEMO_PRINT_CST") && Global.configData.dic_configData["DEMO_PRINT_CST"].ToUpper() == "TRUE" && !System.Diagnostics.Debugger.IsAttached)
            {

            }
            else
            {
                // This block runs unless DEMO_PRINT_CST is present, equals TRUE in any letter
                // case, and no debugger is attached. When the block is skipped, only the five
                // params above are sent. With a debugger attached, the patient fields are written
                // even in demo mode.
                sb.Append("            <param key='ptname'><![CDATA[" + fd.Ptname + "]]></param> ");
                sb.Append("            <param key='age'><![CDATA[" + fd.Age + "]]></param> ");
                sb.Append("            <param key='sex'><![CDATA[" + fd.Sex + "]]></param> ");
                sb.Append("            <param key='age_sex'><![CDATA[" + fd.Age_sex + "]]></param> ");
                sb.Append("            <param key='jumin_no'><![CDATA[" + fd.Jumin_no + "]]></param> ");
                sb.Append("            <param key='jumin_no_all'><![CDATA[" + fd.Jumin_no_all + "]]></param> ");
                sb.Append("            <param key='pt_birthday'><![CDATA[" + fd.Pt_birthday + "]]></param> ");
                sb.Append("            <param key='pt_address'><![CDATA[" + fd.Pt_address + "]]></param> ");
                sb.Append("            <param key='pt_phone'><![CDATA[" + fd.Pt_phone + "]]></param> ");
                sb.Append("            <param key='pt_home_phone'><![CDATA[" + fd.Pt_home_phone + "]]></param> ");
                sb.Append("            <param key='ptno'><![CDATA[" + fd.Ptno + "]]></param> ");
                sb.Append("            <param key='dept'><![CDATA[" + fd.Dept + "]]></param> ");
                sb.Append("            <param key='ward'><![CDATA[" + fd.Ward + "]]></param> ");
                sb.Append("            <param key='dr_name'><![CDATA[" + fd.Dr_name + "]]></param> ");
                sb.Append("            <param key='room'><![CDATA[" + fd.Room + "]]></param> ");
                sb.Append("            <param key='hos_sign_1'><![CDATA[" + fd.Hos_sign_1 + "]]></param> ");
                sb.Append("            <param key='hos_sign_2'><![CDATA[" + fd.Hos_sign_2 + "]]></param> ");
                sb.Append("            <param key='hos_txt_1'><![CDATA[" + fd.Hos_txt_1 + "]]></param> ");
                sb.Append("            <param key='pt_email'><![CDATA[" + fd.Pt_email + "]]></param> ");
                sb.Append("            <param key='dept_drcode'><![CDATA[" + fd.Dept_drcode + "]]></param> ");
                sb.Append("            <param key='disease_name'><![CDATA[" + fd.Disease_name + "]]></param> ");
                sb.Append("            <param key='surgery_name'><![CDATA[" + fd.Surgery_name + "]]></param> ");
                sb.Append("            <param key='surgery_date'><![CDATA[" + fd.Surgery_date + "]]></param> ");
                sb.Append("            <param key='blood_1'><![CDATA[" + fd.Blood_1 + "]]></param> ");
                sb.Append("            <param key='blood_2'><![CDATA[" + fd.Blood_2 + "]]></param> ");
                sb.Append("            <param key='admission_date'><![CDATA[" + fd.admission_date + "]]></param> ");
                sb.Append("            <param key='writer'><![CDATA[" + fd.writer + "]]></param> ");
                sb.Append("            <param key='sex_age'><![CDATA[" + fd.Sex_age + "]]></param> ");
                sb.Append("            <param key='hos_sign_login'><![CDATA[" + fd.Hos_sign_login + "]]></param> ");
                sb.Append("            <param key='licensecode'><![CDATA[" + fd.Licensecode + "]]></param> ");

                sb.Append("            <param key='doctor_list'><![CDATA[" + fd.Doctor_list + "]]></param> ");

                // 환자별 입원 진료과 코드
                string deptname = Common.Cb_NameToCode(fd.Dept, MainViewer.deptcode);
                // By default fordeptname is fd.Dept itself, and deptname holds the result of
                // Common.Cb_NameToCode against MainViewer.deptcode.
                string fordeptname = fd.Dept;
                // A null lookup result swaps the roles: fd.Dept becomes deptname, and fordeptname
                // comes from Common.CodeToName. For example, if fd.Dept is "X", the first lookup
                // returns null, and CodeToName returns "Y", then deptname is "X" and dept_deptname
                // is written as "X/Y".
                if (deptname == null)
                {
                    deptname = fd.Dept;
                    fordeptname = Common.CodeToName(fd.Dept, MainViewer.deptcode);
                }
                sb.Append("            <param key='deptname'><![CDATA[" + fordeptname + "]]></param> ");
                // Joins both values with a slash in deptname/fordeptname order, whichever branch
                // produced them.
                sb.Append("            <param key='dept_deptname'><![CDATA[" + deptname + "/" + fordeptname + "]]></param> ");
            }
           
            
            sb.Append("        </parameters>");
            sb.Append("    </global>");

            sb.Append("    <form-list>");
            // The list path is taken only when formId is null or empty and formarr is not null.
            // Otherwise a single form is written with formId as given, even if it is empty. An
            // empty formarr yields an empty form-list.
            if ((formId == "" || formId == null) && formarr != null)
            {
                // blank 불러오기 하위문서 적용
                int num = 0;
                foreach (string arrid in formarr)
                {
                    // open-sequence counts up from 0 in formarr order, so three IDs get 0, 1 and
                    // 2. The name joins a seconds-resolution timestamp, ptno, ptname and the form
                    // ID with underscores. DateTime.Now is read for each entry, so names in one
                    // list can carry different timestamps if a second boundary passes between
                    // them.
                    sb.Append("        <form name='" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + "_" + fd.Ptno + "_" + fd.Ptname + "_" + arrid + "' open-sequence='" + num.ToString() + "' path='" + url + "' request-encode='UTF-8' response-encode='utf-8'>");
                    sb.Append("            <form-get-parameters>");
                    // The post parameter is a JSON object built by concatenation. It requests the
                    // form by guid with formVersion -1.
                    sb.Append("                <post-param key='parameter'><![CDATA[{\"type\":\"guid\",\"formId\":\"" + arrid + "\",\"formVersion\":\"-1\"}]]></post-param>");
                    sb.Append("            </form-get-parameters>");
                    sb.Append("            <parameters>");
                    sb.Append("            </parameters>");
                    sb.Append("        </form>");
                    num++;
                }
            }
            else
            {
                // Writes the same form entry as the loop does, with open-sequence fixed at 0 and
                // formId in place of the list entry.
                sb.Append("        <form name='" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + "_" + fd.Ptno + "_" + fd.Ptname + "_" + formId + "' open-sequence='0' path='" + url + "' request-encode='UTF-8' response-encode='utf-8'>");
                sb.Append("            <form-get-parameters>");
                sb.Append("                <post-param key='parameter'><![CDATA[{\"type\":\"guid\",\"formId\":\"" + formId + "\",\"formVersion\":\"-1\"}]]></post-param>");
                sb.Append("            </form-get-parameters>");
                sb.Append("            <parameters>");
                sb.Append("            </parameters>");
                sb.Append("        </form>");
            }
            sb.Append("    </form-list>");

            sb.Append("</fos>");

            return sb.ToString();
        }

        /// <summary>
        /// upload temp 폴더에 기록된 fos를 읽어서 enforma를 띄우는 함수
        /// </summary>
        /// <param name="localPath">로컬 서식 경로</param>
        /// <returns></returns>
        public static string CreateFosStringForLocal(string localPath)
        {
            // Uses the same envelope as the server variant, but the global parameters hold at most
            // a refreshed today value. The form is read from localPath rather than requested with
            // post parameters.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.Append("<?xml version='1.0' encoding='utf-8' ?>");
            sb.Append("<fos version='1.0'>");
            sb.Append("    <global>");

            sb.Append("        <parameters>");

            // 임시저장완료 시 작성일자 갱신
            if (Global.configData.dic_configData["TEMP_SAVE_REFRESH_DATE"].ToString() == "true") 
            {
                // Written only when TEMP_SAVE_REFRESH_DATE is exactly lowercase "true", unlike the
                // case-insensitive DEMO_PRINT_CST check. The value is a date without a time part,
                // in yyyy-MM-dd form.
                sb.Append("            <param key='today'><![CDATA[" + DateTime.Now.ToString("yyyy-MM-dd") + "]]></param> ");
            }

            sb.Append("        </parameters>");
            sb.Append("    </global>");

            sb.Append("    <form-list>");
            // The form name is the fixed text TEST, and path is localPath unchanged. The
            // get-parameters and per-form parameters stay empty.
            sb.Append("        <form name='TEST' open-sequence='0' path='" + localPath + "' request-encode='UTF-8' response-encode='utf-8'>");
            sb.Append("            <form-get-parameters>");
            sb.Append("            </form-get-parameters>");
            sb.Append("            <parameters>");
            sb.Append("            </parameters>");
            sb.Append("        </form>");
            sb.Append("    </form-list>");

            sb.Append("</fos>");

            return sb.ToString();
        }

    }
}
