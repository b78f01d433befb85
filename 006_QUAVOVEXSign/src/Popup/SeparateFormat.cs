/*
 * Lets the user pick a date range, lists the merged charts saved in that range, and splits the
 * selected chart into its separate forms. Search sends both picker dates as yyyyMMdd strings and
 * binds the first table of Global.Dao's result to the grid. Separate reads the CHARTSEQ cell of
 * the current row, reloads that chart's rows through Global.Dao and passes them to the split
 * update. When the split reports success, it reruns the search. Separate relies on an earlier
 * search having filled the grid with a CHARTSEQ column.
 */
using System;
using System.Data;
using System.Windows.Forms;
using QUAVOVEX.Sign.Class;

namespace QUAVOVEX.Sign.Popup
{
    /// <summary>
    /// 서식분리: lists the merged charts saved in a period and splits the chosen one into its
    /// separate forms in the EMR (Dao's merged-chart queries).
    /// </summary>
    public class SeparateFormat : Form
    {
        private readonly DateTimePicker dtp_from = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 110 };
        private readonly DateTimePicker dtp_to = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 110 };
        private readonly Button btn_search = new Button { Text = "조회" };
        private readonly Button btn_separate = new Button { Text = "분리" };
        /// <summary>
        /// The grid is read-only with whole-row selection, so the current row identifies one chart
        /// for the separate step.
        /// </summary>
        private readonly DataGridView dgv = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };

        public SeparateFormat()
        {
            btn_search.Click += new EventHandler(btn_search_Click);
            btn_separate.Click += new EventHandler(btn_separate_Click);
            FlowLayoutPanel top = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            top.Controls.AddRange(new Control[] { dtp_from, dtp_to, btn_search, btn_separate });

            Name = "SeparateFormat";
            Text = "서식분리";
            Width = 500;
            Height = 500;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(dgv);
            // The grid is added before the top panel. WinForms docks later-added controls first,
            // so the top strip takes its height and the Fill grid gets the rest.
            Controls.Add(top);
        }

        private void btn_search_Click(object sender, EventArgs e)
        {
            try
            {
                // Both ends are sent as eight-digit yyyyMMdd strings. A null DataSet leaves the
                // grid showing what it had before.
                DataSet ds = Global.Dao.SelectMergedChartInfo(dtp_from.Value.ToString("yyyyMMdd"), dtp_to.Value.ToString("yyyyMMdd"));
                if (ds != null)
                    dgv.DataSource = ds.Tables[0];
            }
            catch (Exception ex)
            {
                // a vendor without merged-chart queries (SqlLoader is 중외's): shown as btn_cynevo_extract_Click shows a failure
                Logger.GetInstance().Log(LoggerLevel.Error, $"{ex}");
                MessageBox.Show("오류 발생: " + ex.Message, "서식분리", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void btn_separate_Click(object sender, EventArgs e)
        {
            if (dgv.CurrentRow == null)
                return;
            // The selected row's CHARTSEQ cell keys the lookup of that chart's page rows. A null
            // result ends the click silently.
            DataSet ds = Global.Dao.SelectChartInfoByChartSeq(dgv.CurrentRow.Cells["CHARTSEQ"].Value.ToString());
            if (ds == null)
                return;
            if (Global.Dao.UpdateMergedFormDataIntoSeparateData(ds))
            {
                MessageBox.Show("서식이 분리되었습니다.");
                // Reruns the search with the same picker dates, so the grid is reloaded after the
                // split.
                btn_search_Click(sender, e);
            }
        }
    }
}
