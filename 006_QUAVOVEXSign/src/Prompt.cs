/*
 * Builds a small fixed-size modal form with a label, a text box and an OK button. It returns the
 * typed text when OK, or Enter through AcceptButton, closes the form, and an empty string
 * otherwise. The caller therefore cannot tell a cancel from an empty entry.
 */
using System.Windows.Forms;

namespace QUAVOVEX.Sign
{
    /// <summary>
    /// A one-line input dialog: shows text, returns what was typed, or "" when cancelled.
    /// </summary>
    public static class Prompt
    {
        public static string ShowDialog(string text, string caption)
        {
            using (Form prompt = new Form())
            {
                TextBox textBox = new TextBox { Width = 260, Dock = DockStyle.Top };
                Button ok = new Button { Text = "확인", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                prompt.Text = caption;
                prompt.ClientSize = new System.Drawing.Size(280, 90);
                prompt.FormBorderStyle = FormBorderStyle.FixedDialog;
                prompt.StartPosition = FormStartPosition.CenterScreen;
                prompt.MaximizeBox = false;
                prompt.MinimizeBox = false;
                prompt.AcceptButton = ok;
                prompt.Controls.Add(ok);
                prompt.Controls.Add(textBox);
                // Controls docked Top stack in reverse order of adding, so the label added last
                // sits above the text box.
                prompt.Controls.Add(new Label { Text = text, Dock = DockStyle.Top });
                return prompt.ShowDialog() == DialogResult.OK ? textBox.Text : "";
            }
        }
    }
}
