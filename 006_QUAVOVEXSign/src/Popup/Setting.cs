/*
 * Shows a dialog that edits the patient-list and document-list fonts and sizes, the viewer zoom
 * and two on/off options. Every value is read from Global.configData's string dictionary and saved
 * back through Config.SaveConfig. The constructor loads each control from its config key, lays the
 * controls out as label/control pairs in a two-column table, and wires OK to the save. OK passes
 * every value as a string in a fixed order, with booleans as "true" or "false". Cancel only closes
 * the dialog with DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QUAVOVEX.Sign.Class;

namespace QUAVOVEX.Sign.Popup
{
    /// <summary>
    /// 설정: list fonts, viewer zoom, tablet service and temp-save date, stored by Config.SaveConfig.
    /// </summary>
    public class Setting : Form
    {
        private readonly ComboBox cb_patient_font = new ComboBox();
        private readonly NumericUpDown num_patient_font_size = new NumericUpDown();
        private readonly ComboBox cb_doc_font = new ComboBox();
        private readonly NumericUpDown num_doc_font_size = new NumericUpDown();
        private readonly ComboBox cb_zoom = new ComboBox();
        private readonly CheckBox chk_android = new CheckBox();
        private readonly CheckBox chk_temp_save_refresh_date = new CheckBox();
        private readonly Button btn_ok = new Button();
        private readonly Button btn_cancel = new Button();

        public Setting()
        {
            // One list of installed font names feeds both font boxes. The boxes are editable, so a
            // saved font that is not installed still shows as text.
            string[] fonts = FontFamily.Families.Select(x => x.Name).ToArray();
            cb_patient_font.Items.AddRange(fonts);
            cb_patient_font.Text = Global.configData.dic_configData["PATIENT_LIST_FONT"];
            // Convert.ToDecimal throws on a non-numeric size. NumericUpDown also throws when the
            // value is outside its default 0 to 100 range.
            num_patient_font_size.Value = Convert.ToDecimal(Global.configData.dic_configData["PATIENT_LIST_FONT_SIZE"]);
            cb_doc_font.Items.AddRange(fonts);
            cb_doc_font.Text = Global.configData.dic_configData["DOC_LIST_FONT"];
            num_doc_font_size.Value = Convert.ToDecimal(Global.configData.dic_configData["DOC_LIST_FONT_SIZE"]);
            cb_zoom.DropDownStyle = ComboBoxStyle.DropDownList;
            cb_zoom.Items.AddRange(Global.dic_zoom.Keys.ToArray());
            // Zoom is stored as a dictionary value, but the box lists keys, so the key whose value
            // matches the stored rate is selected. With no match, FirstOrDefault yields a null key
            // and the first key is used instead.
            cb_zoom.SelectedItem = Global.dic_zoom.FirstOrDefault(x => x.Value == Global.configData.dic_configData["ZOOMRATE"]).Key ?? Global.dic_zoom.Keys.First();
            chk_android.Text = "태블릿 서비스";
            chk_android.AutoSize = true;
            chk_android.Checked = Global.configData.dic_configData["ANDROID_CHK"] == "true";
            chk_temp_save_refresh_date.Text = "임시저장 열 때 작성일자 갱신";
            chk_temp_save_refresh_date.AutoSize = true;
            // The checkbox is ticked only when the stored text is exactly "true"; any other text
            // reads as off.
            chk_temp_save_refresh_date.Checked = Global.configData.dic_configData["TEMP_SAVE_REFRESH_DATE"] == "true";

            TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
            AddRow(table, "환자목록 글꼴", cb_patient_font);
            AddRow(table, "환자목록 글자크기", num_patient_font_size);
            AddRow(table, "서식목록 글꼴", cb_doc_font);
            AddRow(table, "서식목록 글자크기", num_doc_font_size);
            AddRow(table, "화면배율", cb_zoom);
            AddRow(table, "", chk_android);
            AddRow(table, "", chk_temp_save_refresh_date);

            btn_ok.Text = "확인";
            btn_ok.Click += new EventHandler(btn_ok_Click);
            btn_cancel.Text = "취소";
            btn_cancel.DialogResult = DialogResult.Cancel;
            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Bottom };
            buttons.Controls.AddRange(new Control[] { btn_cancel, btn_ok });

            Text = "설정";
            AcceptButton = btn_ok;
            CancelButton = btn_cancel;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            MaximizeBox = false;
            MinimizeBox = false;
            Controls.Add(table);
            Controls.Add(buttons);
        }

        /// <summary>
        /// Each call adds two cells, label then control. With ColumnCount 2, each call fills one
        /// row, and an empty label keeps a checkbox in the right-hand column.
        /// </summary>
        private static void AddRow(TableLayoutPanel table, string label, Control control)
        {
            control.Width = 200;
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(control);
        }

        private void btn_ok_Click(object sender, EventArgs e)
        {
            // Sizes are rounded to whole numbers by the "0" format, so 11.6 is saved as "12". The
            // zoom box is a drop-down list given a selection in the constructor, so SelectedItem
            // is set here.
            Config.SaveConfig(cb_patient_font.Text, num_patient_font_size.Value.ToString("0"), cb_doc_font.Text, num_doc_font_size.Value.ToString("0"),
                cb_zoom.SelectedItem.ToString(), chk_android.Checked ? "true" : "false", chk_temp_save_refresh_date.Checked ? "true" : "false");
            // Setting DialogResult on a modal form closes it and returns OK to the caller. If the
            // save throws, this line is not reached and the dialog stays open.
            DialogResult = DialogResult.OK;
        }
    }
}
