/*
 * Keeps patient registrations as plain text files in a dated folder tree under the configured
 * STANDALONE_PATH, and turns them back into DataTable rows. SAPtAdd gets age and sex from
 * CalculateAge and writes the file through ptFileCreate. SAPtselect walks the tree, filters on
 * file names, then filters on the fields ptFileRead parses. SAPtRemove and SAPtEdit move or copy
 * the file named by the 경로 key into the 9998 archive branch, and SAPtEdit then calls SAPtAdd to
 * write the new version. Tab 2 records also keep a copy in a flat 9999 folder, which these paths
 * handle separately.
 */
using QUAVOVEX.Sign.Class;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.IO;
using System.Linq;
using static QUAVOVEX.Sign.Class.Common;

namespace QUAVOVEX.Sign.Sql
{
    /// <summary>
    /// The class keeps no state of its own. Every method that touches disk builds its paths by
    /// plain string concatenation onto STANDALONE_PATH, so that value must end with a backslash.
    /// </summary>
    public class Sql_st
    {
        /// <summary>
        /// Saves one registration as a text file under
        /// STANDALONE_PATH\quavovex_chart_pt\yyyy\MM\dd\, after filling pt["age"] and pt["sex"]
        /// from the resident number. Needs the keys ptno, ptname, jumin1, jumin2, dept, date,
        /// doctor, diagnosis, operation, ward, room, phone, address and tab, and returns "성공".
        /// </summary>
        public string SAPtAdd(Dictionary<string, string> pt)
        {
            /*******************************************************************
        1. 0.ptno ->1.ptname ->2.jumin1 ->jumin2 ->age ->sex ->4.dept ->5.date -> 
        6.doctor -> 7.diagnosis -> 8.address -> 9.room -> 10.phone -> 11.operation -> 12.ward
        
        "1.환자등록" = ptno
        "2.성명" = ptname
        "3.생년월일" = jumin1 + jumin2
        "4.재원과/진료과/수술과" = dept
        "5.입원일/진료일/예약일자" = date
        "9.병동" = ward
        "10.호실" = room
        "11.진단명" = diagnosis
        "12.수술명" = operation
        "13.전화번호" = phone
        "14.주소" = address
        "18.의사" = doctor
        "선택" = tab

        파일 포맷 quavovex_chart_pt//진료일(YYYYMMdd)/tab_ptno_ptname_jumin1_dept_date_doctor
        *******************************************************************/
            string rtn = "성공";


            string stpath = Class.Global.configData.dic_configData["STANDALONE_PATH"];
            // Under a debugger, both this local path and the shared config entry become C:\test\,
            // so later reads of the config, here and in the other methods, see the test root too.
            if (System.Diagnostics.Debugger.IsAttached) { stpath = @"C:\test\"; Class.Global.configData.dic_configData["STANDALONE_PATH"] = @"C:\test\"; }

            // jumin1 is stored as yyyyMMdd, so dropping its first two characters turns 19850412
            // into 850412. Joined with the seven-digit jumin2, this gives the thirteen-character
            // number CalculateAge needs. CalculateAge writes age and sex into pt before
            // ptFileCreate stores them.
            CalculateAge(pt, pt["jumin1"].Substring(2) + pt["jumin2"]);

            // date must be at least eight characters in yyyyMMdd form. "20240305" gives
            // ...\quavovex_chart_pt\2024\03\05\, and a shorter value throws
            // ArgumentOutOfRangeException.
            stpath = stpath + "quavovex_chart_pt\\" + pt["date"].Substring(0, 4) + "\\" + pt["date"].Substring(4, 2) + "\\" + pt["date"].Substring(6, 2) + "\\";
            // DirectoryInfo.Create also builds any missing parent folders, so the first save for a
            // new year, month or day needs no other setup.
            DirectoryInfo dicComInfo = new DirectoryInfo(stpath);
            if (!dicComInfo.Exists) { dicComInfo.Create(); }

            // The return value is ignored. A failed write surfaces as an exception from
            // File.WriteAllText, not through rtn.
            ptFileCreate(stpath, pt);
            return rtn;
        }
        /// <summary>
        /// Fills dt with one row per matching registration file and returns the same table, so dt
        /// must already have every column that ptFileRead and the filters touch, such as Sel, 경로,
        /// 환자번호, 나이 and WARD. It has three modes. Tab 2 with both dates blank lists the flat 9999
        /// folder. Tab 5 completes rows already in dt from chart file names. Anything else scans
        /// the yyyy\MM\dd tree between the two dates, visiting folders in the reverse of the order
        /// GetDirectories returns.
        /// </summary>
        public DataTable SAPtselect(DataTable dt, string tab, bool initflag, string from_datepicker, string datepicker,
         string cb_dept = "", string txt_patid = "", string txt_name = "", string txt_age = "", string txt_wardcode = "")
        {
            /*******************************************************************
        1. 0.ptno ->1.ptname ->2.jumin1 ->jumin2 ->age ->sex ->4.dept ->5.date -> 
        6.doctor -> 7.diagnosis -> 8.address -> 9.room -> 10.phone -> 11.operation -> 12.ward
        
        "1.환자등록" = ptno
        "2.성명" = ptname
        "3.생년월일" = jumin1 + jumin2
        "4.재원과/진료과/수술과" = dept
        "5.입원일/진료일/예약일자" = date
        "9.병동" = ward
        "10.호실" = room
        "11.진단명" = diagnosis
        "12.수술명" = operation
        "13.전화번호" = phone
        "14.주소" = address
        "18.의사" = doctor
        "선택" = tab

        파일 포맷 quavovex_chart_pt//진료일(YYYYMMdd)/tab_ptno_ptname_jumin1_dept_date_doctor
        *******************************************************************/
            string rtn = "성공";

            string stpath = Class.Global.configData.dic_configData["STANDALONE_PATH"];
            if (System.Diagnostics.Debugger.IsAttached) { stpath = @"C:\test\"; Class.Global.configData.dic_configData["STANDALONE_PATH"] = @"C:\test\"; }

            string fPath = "";
            // This first row is never added to dt. Every accepted file gets a fresh NewRow further
            // down.
            DataRow dr = dt.NewRow();

            // Removing dashes turns 2024-03-05 into 20240305, the digit-only form that the blank
            // checks and the folder prefix comparisons rely on.
            from_datepicker = from_datepicker.Replace("-", "");
            datepicker = datepicker.Replace("-", "");
            // Only tab 2 with both dates blank reads the flat copy. Tab 2 with any date set falls
            // through to the dated-tree branch like the other tabs.
            if (tab == "2" && from_datepicker == "" && datepicker == "")
            {
                // The 9999 folder is created when missing, so a first search returns an empty
                // table instead of GetFiles throwing.
                DirectoryInfo dicComInfom = new DirectoryInfo(Class.Global.configData.dic_configData["STANDALONE_PATH"] + @"quavovex_chart_pt\9999\");
                if (!dicComInfom.Exists) { dicComInfom.Create(); }

                foreach (FileInfo fInfo in dicComInfom.GetFiles())
                {
                    // Files whose extension contains delete are left out of the listing.
                    if (fInfo.Extension.Contains("delete")) continue;
                    // ptFileCreate starts every name with the tab and an underscore, so this keeps
                    // one tab's files. A search for tab 1 checks for 1_, so it does not pick up
                    // names beginning 12_.
                    if (!fInfo.Name.StartsWith(tab + "_")) continue;
                    // Patient number and name are matched as substrings of the whole file name. A
                    // search for 12 therefore also matches a file whose jumin1, date or any other
                    // name part contains 12.
                    if (txt_patid != "")
                    {
                        if (!fInfo.Name.Contains(txt_patid))
                            continue;
                    }
                    if (txt_name != "")
                    {   
                        if (!fInfo.Name.Contains(txt_name))
                            continue;
                    }
                    if (cb_dept != "" || cb_dept != "전체")
                    {
                        // The department text, with 전체 replaced by an empty string, is passed to
                        // Cb_NameToCode together with MainViewer.deptcode. Whatever that call
                        // returns must occur somewhere in the file name.
                        if (!fInfo.Name.Contains(Class.Common.Cb_NameToCode(cb_dept == "전체" ? "" : cb_dept, MainViewer.deptcode)))
                            continue;
                    }
                    dr = dt.NewRow();
                    // Age and ward are in the file's content, not its name. So the file is parsed
                    // into dr first, and a row that fails these checks is dropped by continue
                    // before it is ever added.
                    ptFileRead(tab, dr, fInfo, txt_age, txt_wardcode);

                    if (txt_age != "")
                    {
                        // This is a substring test on the age text. Searching for 3 keeps ages 3,
                        // 30 and 43 alike.
                        if (!dr["나이"].ToString().Contains(txt_age))
                            continue;
                    }

                    if (txt_wardcode != "" || txt_wardcode != "전체")
                    {
                        if (!dr["WARD"].ToString().Contains(Class.Common.Cb_NameToCode(txt_wardcode == "전체" ? "" : txt_wardcode, MainViewer.wardcode)))
                            continue;
                    }

                    // AcceptChanges after each add marks the row Unchanged, so the returned table
                    // carries no pending additions.
                    dt.Rows.Add(dr); dt.AcceptChanges();
                }

                if (from_datepicker == "") from_datepicker = DateTime.Now.ToString("yyyyMMdd");
                if (datepicker == "") datepicker = DateTime.Now.ToString("yyyyMMdd");

            }
            else if (tab == "5")
            {
                DirectoryInfo dicComInfo = null;
                // Tab 5 reads no registration files. It completes each row of dt whose 환자명 and 진료과
                // are both empty, using the chart file whose name contains that row's 환자번호,
                // yyyymmddhhmmss and 서식명.
                foreach (DataRow dr2 in dt.Rows)
                {
                    if (dr2["환자명"].ToString() == "" && dr2["진료과"].ToString() == "")
                    {
                        // Chart images sit under quavovex_chart\yyyy\yyyyMM\yyyyMMdd. The folder
                        // parts come from 작성일시 with dashes removed, which therefore needs at least
                        // eight digits.
                        dicComInfo = new DirectoryInfo(Class.Global.configData.dic_configData["STANDALONE_PATH"] + @"quavovex_chart\" + dr2["작성일시"].ToString().Replace("-", "").Substring(0, 4) + "\\" + dr2["작성일시"].ToString().Replace("-", "").Substring(0, 6) + "\\" + dr2["작성일시"].ToString().Replace("-", "").Substring(0, 8));
                        // GetFiles throws DirectoryNotFoundException when that day's chart folder
                        // does not exist, and this ends the whole call.
                        foreach (FileInfo fInfo in dicComInfo.GetFiles())
                        {
                            if (fInfo.Extension != ".jaitcomp") continue;
                            if (fInfo.Name.Contains(dr2["환자번호"].ToString()) && fInfo.Name.Contains(dr2["yyyymmddhhmmss"].ToString()) && fInfo.Name.Contains(dr2["서식명"].ToString()))
                            {
                                // Underscore part 1 becomes 환자명 and part 3 becomes 진료과. For
                                // X_NAME_Y_DEPT_Z.jaitcomp this gives NAME and DEPT. A name with
                                // fewer than four parts throws IndexOutOfRangeException.
                                string[] tempvalue = fInfo.Name.Split(new[] { "_" }, StringSplitOptions.None);
                                dr2["환자명"] = tempvalue[1];
                                dr2["진료과"] = tempvalue[3];
                                // 경로 is set to the matched file's full path with .jaitcomp
                                // replaced by .jpg. Nothing checks that this image exists.
                                dr2["경로"] = fInfo.FullName.Replace(".jaitcomp", ".jpg");
                            }
                        }
                    }
                }
            }
            else
            {
                // This branch covers every tab except 5, and covers tab 2 whenever at least one
                // date is given.
                DirectoryInfo dicComInfo = new DirectoryInfo(Class.Global.configData.dic_configData["STANDALONE_PATH"] + @"quavovex_chart_pt\");
                foreach (DirectoryInfo yearDir in dicComInfo.GetDirectories().Reverse())
                {
                    // 9999 holds the flat tab 2 copies and 9998 holds the archive written by
                    // SAPtRemove and SAPtEdit. These two, together with 9995 to 9997, are skipped
                    // so they never fall inside a date range.
                    if (yearDir.Name == "9999" || yearDir.Name == "9998" || yearDir.Name == "9997" || yearDir.Name == "9996" || yearDir.Name == "9995") continue;

                    // A blank start or end date means today, so with both dates blank only today's
                    // day folder is read.
                    if (from_datepicker == "") from_datepicker = DateTime.Now.ToString("yyyyMMdd");
                    if (datepicker == "") datepicker = DateTime.Now.ToString("yyyyMMdd");
                    if (Int32.TryParse(yearDir.Name, out int result))
                    {
                        // Each level compares the date its folders name so far, the year here and
                        // then year and month, and the whole date, below. Folder names that are
                        // not numbers are skipped by TryParse.
                        if (Convert.ToInt32(yearDir.Name) >= Convert.ToInt32(from_datepicker.Substring(0, 4)) && (Convert.ToInt32(yearDir.Name) <= Convert.ToInt32(datepicker.Substring(0, 4))))
                        {
                            // Folder names are concatenated as text, so month and day folders must
                            // be two digits, as SAPtAdd writes them. For example, with the range
                            // 20240215 to 20240310, months 02 and 03 give 202402 and 202403, and
                            // both pass. Days are then checked against the full dates, so only 15
                            // February to 10 March survive. A month folder named 3 would give
                            // 20243 and fail.
                            foreach (DirectoryInfo monthDir in yearDir.GetDirectories().Reverse())
                                if (Int32.TryParse(monthDir.Name, out result))
                                {
                                    if (Convert.ToInt32(yearDir.Name + monthDir.Name) >= Convert.ToInt32(from_datepicker.Substring(0, 6)) && (Convert.ToInt32(yearDir.Name + monthDir.Name) <= Convert.ToInt32(datepicker.Substring(0, 6))))
                                    {
                                        // Day folders get the same treatment: year, month and day
                                        // joined give the eight-digit date that is compared with
                                        // both ends of the range.
                                        foreach (DirectoryInfo dayDir in monthDir.GetDirectories().Reverse())
                                            if (Int32.TryParse(dayDir.Name, out result))
                                            {
                                                if (Convert.ToInt32(yearDir.Name + monthDir.Name + dayDir.Name) >= Convert.ToInt32(from_datepicker.Substring(0, 8)) && (Convert.ToInt32(yearDir.Name + monthDir.Name + dayDir.Name) <= Convert.ToInt32(datepicker.Substring(0, 8))))
                                                {
                                                    // Inside a day in range, the same tab, delete,
                                                    // number, name, department, age and ward filters
                                                    // apply as in the flat branch.
                                                    foreach (FileInfo fInfo in dayDir.GetFiles())
                                                    {
                                                        if (fInfo.Extension.Contains("delete")) continue;
                                                        if (!fInfo.Name.StartsWith(tab + "_")) continue;
                                                        if (txt_patid != "")
                                                        {
                                                            if (!fInfo.Name.Contains(txt_patid))
                                                                continue;
                                                        }
                                                        if (txt_name != "")
                                                        {
                                                            if (!fInfo.Name.Contains(txt_name))
                                                                continue;
                                                        }
                                                        if (cb_dept != "" || cb_dept != "전체")
                                                        {
                                                            if (!fInfo.Name.Contains(Class.Common.Cb_NameToCode(cb_dept == "전체" ? "" : cb_dept, MainViewer.deptcode)))
                                                                continue;
                                                        }
                                                        dr = dt.NewRow();
                                                        ptFileRead(tab, dr, fInfo, txt_age, txt_wardcode);

                                                        if (txt_age != "")
                                                        {
                                                            if (!dr["나이"].ToString().Contains(txt_age))
                                                                continue;
                                                        }

                                                        if (txt_wardcode != "" || txt_wardcode != "전체")
                                                        {
                                                            if (!dr["WARD"].ToString().Contains(Class.Common.Cb_NameToCode(txt_wardcode == "전체" ? "" : txt_wardcode, MainViewer.wardcode)))
                                                                continue;
                                                        }

                                                        dt.Rows.Add(dr); dt.AcceptChanges();
                                                    }

                                                }
                                            }
                                    }

                                }
                        }
                    }
                }
            }

            return dt;
        }
        /// <summary>
        /// Archives the registration file named by pt["경로"] into
        /// quavovex_chart_pt\9998\yyyy\MM\dd\. The dated folders come from pt["date"] in yyyyMMdd
        /// form, and pt must also have tab. It returns 성공, or the message of the exception that
        /// stopped the file operations.
        /// </summary>
        public string SAPtRemove(Dictionary<string, string> pt)
        {
            /*******************************************************************
        1. 0.ptno ->1.ptname ->2.jumin1 ->jumin2 ->age ->sex ->4.dept ->5.date -> 
        6.doctor -> 7.diagnosis -> 8.address -> 9.room -> 10.phone -> 11.operation -> 12.ward
        *******************************************************************/
            string rtn = "성공", stpath;

            // Only the config entry is overwritten here. rootPath below applies the same override,
            // so both point at the same root.
            if (System.Diagnostics.Debugger.IsAttached) { Class.Global.configData.dic_configData["STANDALONE_PATH"] = @"C:\test\"; }

            DirectoryInfo dicComInfo = new DirectoryInfo(Class.Global.configData.dic_configData["STANDALONE_PATH"] + "quavovex_chart_pt\\9998\\");
            if (!dicComInfo.Exists) { dicComInfo.Create(); }

            String rootPath = Class.Global.configData.dic_configData["STANDALONE_PATH"];
            if (System.Diagnostics.Debugger.IsAttached) rootPath = @"C:\test\";
            // stpath is the day folder in the main tree, and archivePath is the same folder under
            // 9998. A date of 20240305 gives ...\2024\03\05\ and ...\9998\2024\03\05\.
            stpath = rootPath + "quavovex_chart_pt\\" + pt["date"].Substring(0, 4) + "\\" + pt["date"].Substring(4, 2) + "\\" + pt["date"].Substring(6, 2) + "\\";

            string flatPath = rootPath + "quavovex_chart_pt\\9999\\";

            String archivePath = rootPath + "quavovex_chart_pt\\9998\\" + pt["date"].Substring(0, 4) + "\\" + pt["date"].Substring(4, 2) + "\\" + pt["date"].Substring(6, 2) + "\\";
            dicComInfo = new DirectoryInfo(archivePath);
            if (!dicComInfo.Exists) { dicComInfo.Create(); }

            // In this branch 경로 is taken to be the flat 9999 copy. That file is deleted. Swapping
            // flatPath for stpath in the same path gives the dated copy, which is moved under
            // archivePath with its name unchanged.
            if (pt["경로"].Contains("quavovex_chart_pt\\9999") || pt["tab"].ToString() == "2")
            {
                try
                {
                    File.Delete(pt["경로"].ToString());
                    // The order matters on failure. The flat copy is already gone when Move runs,
                    // so a failed Move leaves only the dated copy, and rtn holds the exception
                    // message.
                    File.Move(pt["경로"].ToString().Replace(flatPath, stpath), pt["경로"].ToString().Replace(flatPath, archivePath));
                }
                catch (Exception ex) { rtn = ex.Message; }
            }
            else
            {
                try
                {
                    // A single dated copy is moved into 9998 under the same name. File.Move throws
                    // if that name is already archived, and rtn then takes the message.
                    File.Move(pt["경로"].ToString(), pt["경로"].ToString().Replace(stpath, archivePath));

                }
                catch (Exception ex) { rtn = ex.Message; }
            }
            return rtn;
        }
        /// <summary>
        /// Replaces a registration. ex_pt holds the old values, and its date picks the folders. pt
        /// holds the new values, with the old file's path in 경로. The old file is copied into the
        /// archive under a timestamp prefix and the old copies are deleted. SAPtAdd then writes pt,
        /// even if an earlier step failed and rtn holds an exception message.
        /// </summary>
        public string SAPtEdit(Dictionary<string, string> pt, Dictionary<string, string> ex_pt)
        {
            /*******************************************************************
        1. 0.ptno ->1.ptname ->2.jumin1 ->jumin2 ->age ->sex ->4.dept ->5.date -> 
        6.doctor -> 7.diagnosis -> 8.address -> 9.room -> 10.phone -> 11.operation -> 12.ward
        *******************************************************************/
            string rtn = "성공", stpath;

            if (System.Diagnostics.Debugger.IsAttached) { Class.Global.configData.dic_configData["STANDALONE_PATH"] = @"C:\test\"; }

            DirectoryInfo dicComInfo = new DirectoryInfo(Class.Global.configData.dic_configData["STANDALONE_PATH"] + "quavovex_chart_pt\\9998\\");
            if (!dicComInfo.Exists) { dicComInfo.Create(); }

            String rootPath = Class.Global.configData.dic_configData["STANDALONE_PATH"];
            if (System.Diagnostics.Debugger.IsAttached) rootPath = @"C:\test\";
            // The folders come from the old date because the file being replaced still lives where
            // the old record was saved. The new date only matters inside SAPtAdd.
            stpath = rootPath + "quavovex_chart_pt\\" + ex_pt["date"].Substring(0, 4) + "\\" + ex_pt["date"].Substring(4, 2) + "\\" + ex_pt["date"].Substring(6, 2) + "\\";

            string flatPath = rootPath + "quavovex_chart_pt\\9999\\";

            String archivePath = rootPath + "quavovex_chart_pt\\9998\\" + ex_pt["date"].Substring(0, 4) + "\\" + ex_pt["date"].Substring(4, 2) + "\\" + ex_pt["date"].Substring(6, 2) + "\\";
            dicComInfo = new DirectoryInfo(archivePath);
            if (!dicComInfo.Exists) { dicComInfo.Create(); }
            if (pt["경로"].Contains("quavovex_chart_pt\\9999") || pt["tab"].ToString() == "2")
            {
                try
                {
                    // The archive name is the current time as text, an underscore, then the
                    // original file name. Edits of one record therefore get separate archive
                    // copies as long as that text differs.
                    File.Copy(pt["경로"].ToString(), pt["경로"].ToString().Replace(flatPath, archivePath + DateTime.Now.ToString("yyyymmddhhmmss") + "_"));

                    // Next, the flat copy is deleted, then the dated copy, whose path is
                    // ex_pt["경로"] with flatPath swapped for the old day folder. File.Delete does
                    // not throw when the file is absent from an existing folder.
                    File.Delete(pt["경로"].ToString());
                    File.Delete(ex_pt["경로"].ToString().Replace(flatPath, rootPath + "quavovex_chart_pt\\" + ex_pt["date"].Substring(0, 4) + "\\" + ex_pt["date"].Substring(4, 2) + "\\" + ex_pt["date"].Substring(6, 2) + "\\"));
                }
                catch (Exception ex) { rtn = ex.Message; }
            }
            else
            {
                try
                {
                    // Other tabs have a single dated copy, which is copied into the archive under
                    // the timestamp prefix and then deleted. If Copy throws because that archive
                    // name exists, the delete is skipped.
                    File.Copy(pt["경로"].ToString(), pt["경로"].ToString().Replace(stpath, archivePath + DateTime.Now.ToString("yyyymmddhhmmss") + "_"));

                    File.Delete(pt["경로"].ToString());

                }
                catch (Exception ex) { rtn = ex.Message; }
            }
            // SAPtAdd recomputes age and sex from pt's resident number and saves under pt["date"],
            // so a changed date puts the record in a new day folder. For tab 2 it also writes a
            // new 9999 copy.
            SAPtAdd(pt);
            return rtn;
        }
        /// <summary>
        /// Writes the record as key:value lines joined by CRLF, the layout ptFileRead splits back
        /// into columns. The file name joins tab, ptno, ptname, jumin1, dept, date and doctor with
        /// underscores, which is what the select filters search. A character that Windows forbids
        /// in file names, inside any of these values, makes WriteAllText throw.
        /// </summary>
        public string ptFileCreate(string stpath, Dictionary<string, string> pt)
        {
            /*******************************************************************
        1. 0.ptno ->1.ptname ->2.jumin1 ->jumin2 ->age ->sex ->4.dept ->5.date -> 
        6.doctor -> 7.diagnosis -> 8.address -> 9.room -> 10.phone -> 11.operation -> 12.ward
        *******************************************************************/
            string content = "ptno:" + pt["ptno"] + "\r\n" +
                "ptname:" + pt["ptname"] + "\r\n" +
                "jumin1:" + pt["jumin1"] + "\r\n" +
                "jumin2:" + pt["jumin2"] + "\r\n" +
                "dept:" + pt["dept"] + "\r\n" +
                "date:" + pt["date"] + "\r\n" +
                "doctor:" + pt["doctor"] + "\r\n" +
                "diagnosis:" + pt["diagnosis"] + "\r\n" +
                "operation:" + pt["operation"] + "\r\n" +
                "ward:" + pt["ward"] + "\r\n" +
                "room:" + pt["room"] + "\r\n" +
                "phone:" + pt["phone"] + "\r\n" +
                "age:" + pt["age"] + "\r\n" +
                "sex:" + pt["sex"] + "\r\n" +
                "address:" + pt["address"];

            // WriteAllText overwrites an existing file of the same name. Saving the same name
            // fields twice for one day therefore keeps only the later content.
            File.WriteAllText(stpath + pt["tab"] + "_" + pt["ptno"] + "_" + pt["ptname"] + "_" + pt["jumin1"] + "_" + pt["dept"] + "_" + pt["date"] + "_" + pt["doctor"] + ".txt", content);
            if (pt["tab"].ToString() == "2")
            {
                // stpath is reset to the root, so the flat copy always lands in
                // root\quavovex_chart_pt\9999 whatever the record's date.
                stpath = Class.Global.configData.dic_configData["STANDALONE_PATH"];
                if (System.Diagnostics.Debugger.IsAttached) stpath = @"C:\test\";
                DirectoryInfo dicComInfo = new DirectoryInfo(stpath);
                if (!dicComInfo.Exists) { dicComInfo.Create(); }
                dicComInfo = new DirectoryInfo(stpath + "quavovex_chart_pt\\9999");
                if (!dicComInfo.Exists) { dicComInfo.Create(); }


                File.WriteAllText(stpath + "quavovex_chart_pt\\9999\\" + pt["tab"] + "_" + pt["ptno"] + "_" + pt["ptname"] + "_" + pt["jumin1"] + "_" + pt["dept"] + "_" + pt["date"] + "_" + pt["doctor"] + ".txt", content);
            }
            return "";
        }
        /// <summary>
        /// Reads one record file into dr, choosing the target column by the text before the first
        /// colon on each line. Sel is set to false and 경로 to the file's full path, which SAPtRemove
        /// and SAPtEdit later use to find the file.
        /// </summary>
        public string ptFileRead(string tab, DataRow dr, FileInfo tempfile, string age, string ward)
        {
            string tempfile2 = File.ReadAllText(tempfile.FullName);
            string[] vlaues = tempfile2.Split(new[] { "\r\n" }, StringSplitOptions.None);

            string[] separator = null;
            dr["Sel"] = "false";
            dr["경로"] = tempfile.FullName;
            foreach (string value in vlaues)
            {
                // The line is split on every colon and only part 1 is stored, so a value that
                // itself contains a colon keeps just the text before it. An empty line matches no
                // key.
                separator = value.Split(':');
                if (separator[0] == "ptno")
                    dr["환자번호"] = separator[1];//PT_NO
                else if (separator[0] == "ptname")
                    dr["성명"] = separator[1];
                else if (separator[0] == "jumin1")
                {
                    // Inserting a dash at 4, then at 7 (which counts the first dash), turns
                    // 19850412 into 1985-04-12.
                    dr["생년월일"] = separator[1].Insert(4, "-").Insert(7, "-");
                    dr["PT_BIRTHDAY"] = separator[1].Insert(4, "-").Insert(7, "-");
                } //PT_BIRTHDAY
                else if (separator[0] == "sex")
                    dr["성별"] = separator[1];
                else if (separator[0] == "age")
                    dr["나이"] = separator[1];

                else if (separator[0] == "doctor")
                {
                    dr["의사"] = separator[1];
                    dr["DR_NAME"] = separator[1];
                } //진료의사
                else if (separator[0] == "dept")
                {
                    // The tab decides which department column is filled: 1 fills 진료과, 2 fills 재원과,
                    // 3 fills 수술과. DEPT is filled for every tab, so it must exist in every table.
                    if (tab == "1")
                        dr["진료과"] = separator[1];
                    else if (tab == "2")
                        dr["재원과"] = separator[1];
                    else if (tab == "3")
                        dr["수술과"] = separator[1];
                    dr["DEPT"] = separator[1];//DEPT
                }
                else if (separator[0] == "date")
                {
                    // The date goes into 진료일, 입원일 or 예약일자 by tab, formatted like 생년월일. For tab 5
                    // or any other value, no date column is set.
                    if (tab == "1")
                        dr["진료일"] = separator[1].Insert(4, "-").Insert(7, "-");
                    else if (tab == "2")
                        dr["입원일"] = separator[1].Insert(4, "-").Insert(7, "-");
                    else if (tab == "3")
                        dr["예약일자"] = separator[1].Insert(4, "-").Insert(7, "-");
                }
                else if (separator[0] == "diagnosis")
                    dr["진단명"] = separator[1];
                else if (separator[0] == "operation")
                    dr["수술명"] = separator[1];
                else if (separator[0] == "ward")
                {
                    // 병동 and 호실 are written only when the table has those columns. WARD and ROOM
                    // are always written, and the ward filter in SAPtselect reads WARD.
                    if (dr.Table.Columns.Contains("병동"))
                        dr["병동"] = separator[1];
                    dr["WARD"] = separator[1];//DAY_WARD_CD
                }
                else if (separator[0] == "room")
                {
                    if (dr.Table.Columns.Contains("호실"))
                        dr["호실"] = separator[1];
                    dr["ROOM"] = separator[1];//DAY_ROOM_CD
                }
                else if (separator[0] == "phone")
                    dr["PT_PHONE"] = separator[1];
                else if (separator[0] == "address")
                    dr["PT_ADDRESS"] = separator[1];
                else if (separator[0] == "jumin2")
                    dr["JUMIN_NO"] = dr["생년월일"].ToString().Replace("-", "").Substring(2) + "-" + separator[1];
            }
            return "성공";
        }

        /// <summary>
        /// Sets pt["sex"] and pt["age"] from a thirteen-digit number. Its first six digits are
        /// yyMMdd, and its seventh digit selects both century and sex.
        /// </summary>
        public void CalculateAge(Dictionary<string, string> pt, string residentNumber)
        {//주민번호 앞6자리, 뒤7자리
            string genderDigit = residentNumber.Substring(6, 1);
            int birthYear;

            // A seventh digit below 3 means the 1900s, and any other digit means the 2000s. So
            // 850412 with 1 gives 1985, and 050412 with 3 gives 2005.
            if (int.Parse(genderDigit) < 3)
            {
                birthYear = 1900 + int.Parse(residentNumber.Substring(0, 2));
            }
            else
            {
                birthYear = 2000 + int.Parse(residentNumber.Substring(0, 2));
            }

            // Only 1 and 3 give M. Every other digit, including 2 and 4, gives F.
            if (genderDigit == "1" || genderDigit == "3")
                pt["sex"] = "M";
            else
                pt["sex"] = "F";

            int birthMonth = int.Parse(residentNumber.Substring(2, 2));
            int birthDay = int.Parse(residentNumber.Substring(4, 2));

            // int.Parse throws FormatException on non-digits, and new DateTime throws
            // ArgumentOutOfRangeException for an impossible date such as month 13. In both cases
            // SAPtAdd stops before any folder or file is created.
            DateTime birthDate = new DateTime(birthYear, birthMonth, birthDay);
            DateTime currentDate = DateTime.Today;

            // Age is counted in completed years. For someone born 1985-04-12, on 2024-04-11 it is
            // 2024 - 1985 - 1 = 38, and from 2024-04-12 it is 39.
            int age = currentDate.Year - birthDate.Year;
            if (currentDate.Month < birthDate.Month ||
                (currentDate.Month == birthDate.Month && currentDate.Day < birthDate.Day))
            {
                age--;
            }

            pt["age"] = age.ToString();
        }
    }
}
