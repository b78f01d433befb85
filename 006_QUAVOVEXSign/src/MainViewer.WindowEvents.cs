/*
 * Event handlers for the main window, plus a background worker that keeps two updater executables
 * in place. The worker waits for any "AutoUpdate" process to exit, copies AutoUpdate.exe over
 * OcrReturnUpdate.exe, then for several minutes mirrors both into a folder chosen by the
 * TEST_EMR_SERVER setting. The other handlers show or hide the window from the tray icon, edit
 * favorites in the tree, and reload settings after the settings dialog. They also open a popup
 * view on its own UI thread, which SubFormClose later shuts through BeginInvoke on toggle, move or
 * close. Most handlers read Global.configData.dic_configData.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using DORLERIO.eForm.Viewer;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using fastJSON;
using System.Net.Http.Headers;
using System.Net.Http;
using System.ServiceModel;
using QUAVOVEX.Sign.Class;
using Oracle.ManagedDataAccess.Client;
using System.ComponentModel;
using QUAVOVEX.Sign.Popup;

namespace QUAVOVEX.Sign
{
    public partial class MainViewer : Form
    {
        /// <summary>
        /// Runs as a DoWork handler, so it runs off the UI thread and touches only files, processes
        /// and configuration.
        /// </summary>
        private void AutoUpdateEXE_Dowork(object sender, DoWorkEventArgs e)
        {
            // Any exception from a copy, delete or version read lands in the empty catch below and
            // ends the worker silently.
            try
            {
                DateTime time1 = DateTime.Now;

                // Starts near zero; both loops below measure elapsed time from time1.
                TimeSpan time = DateTime.Now - time1; ;
                int wCount = 0;

                // Polls the process list with no pause until no process named "AutoUpdate" is
                // running, so the executable is not replaced while in use.
                while (true)
                {
                    wCount = 0;

                    Process[] p = System.Diagnostics.Process.GetProcesses();

                    foreach (Process proc in p)
                    {
                        if (proc.ProcessName.Equals("AutoUpdate"))
                            wCount++;
                    }

                    // With no updater process left, falls through to the copy step.
                    if (wCount == 0)
                    {
                        break;
                    }

                    time = DateTime.Now - time1;
                    // Seconds is the seconds component of the span, not the total. If it exceeds
                    // 20 while the updater still runs, the whole method returns and no copying
                    // happens.
                    if (time.Seconds > 20)
                        return;
                }

                // The client is built from the file name and the SERVER_SET|USER setting and
                // disposed at the end of this block; the copy below runs inside it.
                using (HttpWebClient ss = new HttpWebClient("AutoUpdate.exe", Global.configData.dic_configData["SERVER_SET|USER"].ToString()))
                {
                    FileInfo ft = new FileInfo("AutoUpdate.exe");
                    FileInfo ft2 = new FileInfo("OcrReturnUpdate.exe");


                    // Refreshes OcrReturnUpdate.exe when it is missing, or when both files exist
                    // with different lengths. For example, sizes 100 and 90 bytes take this
                    // branch, while equal sizes skip it even if the contents differ.
                    if (ft2.Exists == false || (ft.Exists && ft2.Exists && ft2.Length != ft.Length))
                    {
                        // Without AutoUpdate.exe nothing is copied. If OcrReturnUpdate.exe is
                        // missing, FileInfo.Delete does nothing rather than throwing, so CopyTo
                        // still runs.
                        if (ft.Exists == true)
                        {
                            string tempp = ft2.FullName;
                            ft2.Delete();
                            // Copies AutoUpdate.exe under the OcrReturnUpdate.exe name, so
                            // afterward the two local files are identical.
                            ft.CopyTo(tempp);

                            // The first of two recognized TEST_EMR_SERVER values. Each selects its
                            // own fixed target folder, and any other value skips mirroring.
                            if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "중외")
                            {
                                DirectoryInfo dinfo = new DirectoryInfo(@"C:\\Evtevia\\Private\\");

                                // The folder is created when absent so File.Copy has a
                                // destination.
                                if (!dinfo.Exists)
                                    dinfo.Create();

                                string sss = Application.StartupPath + "\\" + "AutoUpdate.exe";
                                string sss2 = Application.StartupPath + "\\" + "OcrReturnUpdate.exe";

                                string sss3 = @"C:\\Evtevia\\Private\\" + "AutoUpdate.exe";
                                string sss4 = @"C:\\Evtevia\\Private\\" + "OcrReturnUpdate.exe";

                                

                                // Copies only to a missing target here; existing targets are left
                                // for the version check in the timed loop below.
                                if (File.Exists(sss3) == false)
                                    File.Copy(sss, sss3, true);

                                // Both target names receive a copy of AutoUpdate.exe, the same
                                // content the local OcrReturnUpdate.exe was just given.
                                if (File.Exists(sss4) == false)
                                    File.Copy(sss, sss4, true);
                            }

                            // Same steps as the branch above, for the second recognized server
                            // value and its folder.
                            if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
                            {
                                DirectoryInfo dinfo = new DirectoryInfo(@"C:\\HIB70\\");

                                if (!dinfo.Exists)
                                    dinfo.Create();

                                string sss = Application.StartupPath + "\\" + "AutoUpdate.exe";
                                string sss2 = Application.StartupPath + "\\" + "OcrReturnUpdate.exe";

                                string sss3 = @"C:\\HIB70\\" + "AutoUpdate.exe";
                                string sss4 = @"C:\\HIB70\\" + "OcrReturnUpdate.exe";



                                if (File.Exists(sss3) == false)
                                    File.Copy(sss, sss3, true);

                                if (File.Exists(sss4) == false)
                                    File.Copy(sss, sss4, true);
                            }

                        }
                    }

                }

                time = DateTime.Now - time1;


                // Re-runs the mirroring roughly once a minute, so targets that change after
                // startup are brought back in line.
                while (true)
                {
                    time = DateTime.Now - time1;

                    // TimeSpan.Minutes is the minutes component, so this branch runs once more
                    // than two whole minutes have passed. Each pass sleeps a minute; the loop
                    // leaves after five whole minutes or through an exception.
                    if (time.Minutes > 2)
                    {
                        // Repeats the missing-file copy, then compares file versions, so a target
                        // with a different version is overwritten even if it already exists.
                        if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "중외")
                        {
                            DirectoryInfo dinfo = new DirectoryInfo(@"C:\\Evtevia\\Private\\");

                            if (!dinfo.Exists)
                                dinfo.Create();

                            string sss = Application.StartupPath + "\\" + "AutoUpdate.exe";
                            string sss2 = Application.StartupPath + "\\" + "OcrReturnUpdate.exe";
                            string sss3 = @"C:\\Evtevia\\Private\\" + "AutoUpdate.exe";
                            string sss4 = @"C:\\Evtevia\\Private\\" + "OcrReturnUpdate.exe";

                            if (File.Exists(sss3) == false)
                                File.Copy(sss, sss3, true);

                            if (File.Exists(sss4) == false)
                                File.Copy(sss, sss4, true);

                            // Compares the FileVersion strings from the version resources. Any
                            // difference, older or newer, triggers an overwrite from the local
                            // AutoUpdate.exe.
                            if (FileVersionInfo.GetVersionInfo(sss).FileVersion.ToString() != FileVersionInfo.GetVersionInfo(sss3).FileVersion.ToString())
                                File.Copy(sss, sss3, true);

                            if (FileVersionInfo.GetVersionInfo(sss).FileVersion.ToString() != FileVersionInfo.GetVersionInfo(sss4).FileVersion.ToString())
                                File.Copy(sss, sss4, true);

                        }

                        // Same version-aware mirroring for the second server value.
                        if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
                        {
                            DirectoryInfo dinfo = new DirectoryInfo(@"C:\\HIB70\\");

                            if (!dinfo.Exists)
                                dinfo.Create();

                            string sss = Application.StartupPath + "\\" + "AutoUpdate.exe";
                            string sss2 = Application.StartupPath + "\\" + "OcrReturnUpdate.exe";
                            string sss3 = @"C:\\HIB70\\" + "AutoUpdate.exe";
                            string sss4 = @"C:\\HIB70\\" + "OcrReturnUpdate.exe";

                            if (File.Exists(sss3) == false)
                                File.Copy(sss, sss3, true);

                            if (File.Exists(sss4) == false)
                                File.Copy(sss, sss4, true);

                            if (FileVersionInfo.GetVersionInfo(sss).FileVersion.ToString() != FileVersionInfo.GetVersionInfo(sss3).FileVersion.ToString())
                                File.Copy(sss, sss3, true);

                            if (FileVersionInfo.GetVersionInfo(sss).FileVersion.ToString() != FileVersionInfo.GetVersionInfo(sss4).FileVersion.ToString())
                                File.Copy(sss, sss4, true);
                        }
                    }

                    // With a minute of sleep per pass, this leaves once the minutes component
                    // passes 5, about six minutes after time1.
                    if (time.Minutes > 5)
                        break;

                    Thread.Sleep(1000 * 60);

                }
            }
            catch
            {

            }
        }

        private void emr_jaitsign_btnClick()
        {
            // Acts only when str_result holds "OcrReturnUpdate", and passes nulls, so
            // btn_report_Click2 must not use its sender or event arguments.
            if (str_result == "OcrReturnUpdate")
            {
                btn_report_Click2(null, null);
            }
        }

        private void Noti_MouseClick(object sender, MouseEventArgs e)
        {
            // Only a left click on the tray icon restores the window; other buttons are ignored
            // here.
            if (e.Button == MouseButtons.Left)
            {
                Show();
            }
        }
        private void Noti_menu_MouseClick(object sender, ToolStripItemClickedEventArgs e)
        {
            // The item whose text matches shows the window; every other menu item hides it.
            if (e.ClickedItem.Text == "열기")
            {
                Show();
            }
            else
                Hide();
        }

        private void contexMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // cms.Tag is expected to hold the TreeNode the menu was opened on; if it holds
            // anything else, node is null and the next line throws.
            if (e.ClickedItem.Text == "즐겨찾기 추가")
            {
                TreeNode node = cms.Tag as TreeNode;
                // Passes the node text and its Tag as a string to the shared favorites helper,
                // along with both trees.
                Global.cf.AddFavorite(tree_ori, treeView1, node.Text, node.Tag.ToString(), "");

                // Nodes.Find with false searches only top-level keys. The favorites root is
                // expanded only when it exists, so the new entry shows.
                if (treeView1.Nodes.Find("즐겨찾기", false).Length != 0)
                    treeView1.Nodes.Find("즐겨찾기", false)[0].Expand();
            }
            else if (e.ClickedItem.Text == "즐겨찾기 삭제")
            {
                TreeNode node = cms.Tag as TreeNode;
                Global.cf.RemoveFavorite(tree_ori, treeView1, node.Text, node.Tag.ToString());
            }
            // Cleared after either action so a later click cannot act on a stale node.
            cms.Tag = null;
        }

        private void chk_I_list_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;

            // While the box is checked both date pickers are disabled; unchecking enables them
            // again.
            if (cb.Checked)
            {
                dtp_in_date.Enabled = false;
                dtp_from_in_date.Enabled = false;
            }
            else
            {
                dtp_in_date.Enabled = true;
                dtp_from_in_date.Enabled = true;
            }
        }

        public void Reset_axViewer()
        {
            // Builds a fresh viewer control; its run option is set from the dual-monitor setting
            // before it is added and shown in the panel.
            axViewerCtrl1 = new AxViewerCtrl();
            axViewerCtrl1.Dock = DockStyle.Fill;

            SetViewerRunOption(Global.configData.dic_configData["CLIENT_SET|DUAL_MONITOR_INDEX"]);

            splitContainer2.Panel2.Controls.Add(axViewerCtrl1);
        }

        private void btn_setting_Click(object sender, EventArgs e)
        {
            Setting popup = new Setting();
            popup.StartPosition = FormStartPosition.CenterScreen;
            popup.FormBorderStyle = FormBorderStyle.FixedSingle;
            DialogResult result = popup.ShowDialog();

            // Cancel or any result other than OK leaves the loaded configuration and viewer option
            // unchanged.
            if (result != DialogResult.OK)
                return;

            // Reloads the configuration into the patient tabs, the three grids and the tree. The
            // viewer option is then reapplied, since the dual-monitor index may have changed.
            Config.LoadConfig(tc_patlist, dgv_out, dgv_in, dgv_emergency, treeView1);

            SetViewerRunOption(Global.configData.dic_configData["CLIENT_SET|DUAL_MONITOR_INDEX"]);
        }

        private void MainViewer_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Hiding the tray icon before disposing it removes it from the notification area right
            // away.
            noti.Visible = false; 
            noti.Dispose();

            string win = "";

            // Only maximized is stored as "max"; normal and minimized are both saved as "nor".
            if (WindowState == FormWindowState.Maximized)
                win = "max";
            else
                win = "nor";

            try
            {
                noti.Dispose();
            }
            catch { }

            // Stores size and the three splitter positions as strings together with the window
            // state, for the next start.
            Config.SaveWindow(Width.ToString(), Height.ToString(), splitContainer2.SplitterDistance.ToString(), splitContainer1.SplitterDistance.ToString(),
                splitContainer3.SplitterDistance.ToString(), win);
        }

        private void dgv_out_Sorted(object sender, EventArgs e)
        {
            // Sorting reorders rows, so the grid is handed back to the row-header helper after
            // each sort.
            DataGridView dgw = sender as DataGridView;
            Common.TableRowHeaderNum(dgw);
        }

        private void MainViewer_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs before the main form closes and queues closing of every other open form, the
            // popup view included.
            SubFormClose();
        }
        public void MainViewer_MessageBox(string msg)
        {
            MessageBox.Show(msg);
        }

        private void roundedButton1_Click(object sender, EventArgs e)
        {
            Form tar_form = null;

            // Acts as a toggle: an open popup view is closed and nothing else happens. Otherwise
            // the loop records the DualViewerWnd form, if any.
            foreach (Form form in Application.OpenForms)
            {
                if (form.Name == "팝업뷰")
                {
                    SubFormClose(form.Name);
                    return;
                }

                if (form.Name == "DualViewerWnd")
                    tar_form = form;
            }

            Screen screen = null;
            Screen thisscreen = null;

            // Under a debugger both screens are the current one, so the popup can be tried on one
            // monitor. Otherwise DualViewerWnd must be open and more than one monitor present.
            if (Debugger.IsAttached)
            {
                thisscreen = Screen.FromControl(this);
                screen = thisscreen;
            }
            else
            {
                if (tar_form == null)
                    return;

                if (Screen.AllScreens.Length == 1)
                    return;

                thisscreen = Screen.FromControl(this);
                screen = Screen.FromControl(tar_form);

                if (screen == null)
                {
                    MessageBox.Show("팝업뷰 모니터 인식에 실패하였습니다.");
                    return;
                }
            }

            PopupView popupview = null;
            // Screen rectangle of the viewer area shifted 25 pixels down and made 25 pixels
            // shorter; its Y and height are the fallback position and size.
            Rectangle popupview_rec = new Rectangle(_avc.PointToScreen(Point.Empty).X,
                _avc.PointToScreen(Point.Empty).Y + 25, _avc.Size.Width, _avc.Size.Height - 25);

            Thread popupview_thread = null;
            popupview_thread = new Thread(() =>
            {
                // The form is created inside the new thread so that thread owns its handle and
                // message loop.
                popupview = new PopupView(thisscreen, screen, tar_form,  popupview_thread);
                popupview.Name = "팝업뷰";
                popupview.Text = "팝업뷰";
                popupview.StartPosition = FormStartPosition.Manual;
                int x = Location.X;
                int y = popupview_rec.Y;

                // Missing position keys are added as empty strings, so the reads below fall back
                // instead of throwing.
                if(Global.configData.dic_configData.ContainsKey("POPUPVIEW_X") == false)
                    Global.configData.dic_configData.Add("POPUPVIEW_X", "");
                if(Global.configData.dic_configData.ContainsKey("POPUPVIEW_Y") == false)
                    Global.configData.dic_configData.Add("POPUPVIEW_Y", "");

                // An empty or "0" value falls back to the main window's X. For example, "" gives
                // Location.X and "300" gives 300.
                if (Global.configData.dic_configData["POPUPVIEW_X"] == "" || Global.configData.dic_configData["POPUPVIEW_X"] == "0")
                    x = Location.X;
                else
                    x = Convert.ToInt32(Global.configData.dic_configData["POPUPVIEW_X"]); 

                if (Global.configData.dic_configData["POPUPVIEW_Y"] == "" || Global.configData.dic_configData["POPUPVIEW_Y"] == "0")
                    y = popupview_rec.Y;
                else
                    y = Convert.ToInt32(Global.configData.dic_configData["POPUPVIEW_Y"]);

                popupview.Location = new Point(x, y);

                if (Global.configData.dic_configData["POPUPVIEW_WIDTH"] == "" || Global.configData.dic_configData["POPUPVIEW_WIDTH"] == "0")
                    popupview.Width = splitContainer2.SplitterDistance + 15;
                else
                    popupview.Width = Convert.ToInt32(Global.configData.dic_configData["POPUPVIEW_WIDTH"]);

                if (Global.configData.dic_configData["POPUPVIEW_HEIGHT"] == "" || Global.configData.dic_configData["POPUPVIEW_HEIGHT"] == "0")
                    popupview.Height = popupview_rec.Height;
                else
                    popupview.Height = Convert.ToInt32(Global.configData.dic_configData["POPUPVIEW_HEIGHT"]);

                popupview.TopMost = true;
                popupview.TopLevel = true;


               

                // Runs a separate message loop for the popup; it blocks this thread until the
                // popup closes.
                Application.Run(popupview);
            });


            // Windows Forms needs a single-threaded apartment on the thread that owns the popup.
            popupview_thread.SetApartmentState(ApartmentState.STA);
            // As a background thread it does not keep the process alive after the main window
            // exits.
            popupview_thread.IsBackground = true;

            popupview_thread.Start();

            // Spins until the popup thread has built the form and created its handle, so the
            // caller returns only once the popup window exists, or until that thread has ended
            // without it. The loop has no sleep.
            while (popupview_thread.IsAlive)
            {
                if (popupview != null)
                    if (popupview.IsHandleCreated)
                        return;
            }
        }

        /// <summary>
        /// With no name, queues Close and Dispose for every open form except MainViewer; with a
        /// name, only for forms with that name.
        /// </summary>
        private void SubFormClose(string taget = null)
        {
            foreach (Form openForm in Application.OpenForms)
            {
                if (openForm.Name == "MainViewer")//자신
                    continue;

                if (taget == null)
                {
                    try
                    {
                        // BeginInvoke runs the close on the form's own thread, which the popup on
                        // its separate thread needs. It also defers the close, so OpenForms is not
                        // changed while this loop enumerates it.
                        openForm.BeginInvoke(new Action(() =>
                        {
                            openForm.Close();
                            openForm.Dispose();
                        }));
                    }
                    catch { }
                }
                else
                {
                    if (openForm.Name == taget)
                    {
                        try
                        {
                            openForm.BeginInvoke(new Action(() =>
                            {
                                openForm.Close();
                                openForm.Dispose();
                            }));
                        }
                        catch { }
                    }
                }


            }

            // Forces a collection after the closes have been queued, not after they finish.
            GC.Collect();
        }

        private void MainViewer_LocationChanged(object sender, EventArgs e)
        {
            // Moving the main window queues closing of the popup view only; other secondary forms
            // stay open.
            foreach (Form openForm in Application.OpenForms)
            {
                if (openForm.Name == "MainViewer")//자신
                    continue;
                else if (openForm.Name == "팝업뷰")
                {
                    try
                    {
                        openForm.BeginInvoke(new Action(() =>
                        {
                            openForm.Close();
                            openForm.Dispose();
                        }));
                    }
                    catch { }
                }

            }

            GC.Collect();
        }

        private void btnASCall_Click(object sender, EventArgs e)
        {
            // Hands the support address to the shell, which opens it in the default handler for
            // that address.
            Process.Start("http://support.example/");
        }
    }
}
