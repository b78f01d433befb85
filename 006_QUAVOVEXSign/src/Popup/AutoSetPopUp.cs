/*
 * A small dialog that edits one auto-set. On Load, the two boxes are filled from AutoSetItem's
 * Title and Order when an item was given. OK (or Enter) replaces AutoSetItem with a new AutoSet
 * built from the trimmed box texts and sets DialogResult.OK. Cancel (or Escape) sets
 * DialogResult.Cancel and leaves AutoSetItem as it was.
 */
using System;
using System.Windows.Forms;
using QUAVOVEX.Sign.Popup.Service;

namespace QUAVOVEX.Sign.Popup
{
    /// <summary>
    /// Edits one auto-set: a title and the forms it opens in order, written "서식명-->서식명".
    /// </summary>
    public class AutoSetPopUp : Form
    {
        private readonly TextBox txt_title = new TextBox();
        private readonly TextBox txt_order = new TextBox();
        private readonly Button btn_ok = new Button();
        private readonly Button btn_cancel = new Button();

        /// <summary>
        /// The caller sets this before showing the dialog to pre-fill the boxes, and reads it after
        /// OK; the result is a new object, not the one passed in.
        /// </summary>
        public AutoSet AutoSetItem { get; set; }

        public AutoSetPopUp()
        {
            txt_title.Width = 300;
            txt_order.Width = 300;
            btn_ok.Text = "확인";
            btn_ok.Click += new EventHandler(btn_ok_Click);
            btn_cancel.Text = "취소";
            // The button's DialogResult closes a ShowDialog dialog with Cancel without needing a
            // click handler.
            btn_cancel.DialogResult = DialogResult.Cancel;

            TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
            table.Controls.Add(new Label { Text = "제목", AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(txt_title);
            table.Controls.Add(new Label { Text = "서식 순서 (-->)", AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(txt_order);
            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Bottom };
            buttons.Controls.AddRange(new Control[] { btn_cancel, btn_ok });

            Text = "자동세트";
            AcceptButton = btn_ok;
            CancelButton = btn_cancel;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            MaximizeBox = false;
            MinimizeBox = false;
            Controls.Add(table);
            Controls.Add(buttons);
            Load += (s, e) =>
            {
                if (AutoSetItem == null) return;
                txt_title.Text = AutoSetItem.Title;
                txt_order.Text = AutoSetItem.Order;
            };
        }

        private void btn_ok_Click(object sender, EventArgs e)
        {
            // Empty boxes still produce an AutoSet, holding empty strings.
            AutoSetItem = new AutoSet(txt_title.Text.Trim(), txt_order.Text.Trim());
            DialogResult = DialogResult.OK;
        }
    }
}
