/*
 * Shows a borderless, screen-centred splash form with an "AutoUpdate" label and a progress bar.
 * Callers update the bar through the public pgb_progress field.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AutoUpdate
{
    public class Splash : System.Windows.Forms.Form
    {
        public System.Windows.Forms.ProgressBar pgb_progress;
        private System.Windows.Forms.Label lbl_autoupdate;
        private System.Windows.Forms.ProgressBar pgb_progress1;
        private System.ComponentModel.IContainer components = null;

        public Splash()
        {
            this.InitializeComponent();
            // Both fields refer to the same designer-created control, so progress set through the
            // public field appears on screen.
            this.pgb_progress = this.pgb_progress1;

            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;

            this.lbl_autoupdate.TextAlign = ContentAlignment.TopCenter;

            // Recentres the label and the bar horizontally in the client area. At the designer
            // sizes the bar gets Left = (567 - 372) / 2 = 97.
            this.lbl_autoupdate.Left = (this.ClientSize.Width - this.lbl_autoupdate.Width) / 2;
            this.pgb_progress1.Left = (this.ClientSize.Width - this.pgb_progress1.Width) / 2;

            this.Text = "Splash";            
        }

        private void Splash_Load(object sender, EventArgs e)
        {
            // Keeps the splash above other windows once it has loaded.
            this.TopMost = true;
            this.Show();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lbl_autoupdate = new System.Windows.Forms.Label();
            this.pgb_progress1 = new System.Windows.Forms.ProgressBar();

            this.SuspendLayout();
            // 
            // lbl_autoupdate
            // 
            this.lbl_autoupdate.AutoSize = true;
            this.lbl_autoupdate.Font = new System.Drawing.Font("Consolas", 36F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_autoupdate.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.lbl_autoupdate.Location = new System.Drawing.Point(148, 36);
            this.lbl_autoupdate.Name = "lbl_autoupdate";
            this.lbl_autoupdate.Size = new System.Drawing.Size(284, 56);
            this.lbl_autoupdate.TabIndex = 0;
            this.lbl_autoupdate.Text = "AutoUpdate";
            this.lbl_autoupdate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pgb_progress1
            // 
            this.pgb_progress1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(63)))), ((int)(((byte)(70)))));
            this.pgb_progress1.Location = new System.Drawing.Point(117, 115);
            this.pgb_progress1.Name = "pgb_progress1";
            this.pgb_progress1.Size = new System.Drawing.Size(372, 12);
            this.pgb_progress1.TabIndex = 1;
            // 
            // Splash
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(63)))), ((int)(((byte)(70)))));
            this.ClientSize = new System.Drawing.Size(567, 194);
            this.Controls.Add(this.pgb_progress1);
            this.Controls.Add(this.lbl_autoupdate);
            this.Name = "Splash";
            this.Text = "Splash";
            this.Load += new System.EventHandler(this.Splash_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
