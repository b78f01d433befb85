namespace QUAVOVEX.Sign.CustomControl
{
    partial class Ctrl_ScrollPictureBox
    {
        private System.ComponentModel.IContainer components = null;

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
            this.Scroll_Panel = new System.Windows.Forms.Panel();
            this.Scroll_Pbx = new System.Windows.Forms.PictureBox();
            this.Scroll_Panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Scroll_Pbx)).BeginInit();
            this.SuspendLayout();
            // 
            // Scroll_Panel
            // 
            this.Scroll_Panel.AutoScroll = true;
            this.Scroll_Panel.Controls.Add(this.Scroll_Pbx);
            this.Scroll_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Scroll_Panel.Location = new System.Drawing.Point(0, 0);
            this.Scroll_Panel.Name = "Scroll_Panel";
            this.Scroll_Panel.Size = new System.Drawing.Size(525, 404);
            this.Scroll_Panel.TabIndex = 0;
            // 
            // Scroll_Pbx
            // 
            this.Scroll_Pbx.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Scroll_Pbx.Location = new System.Drawing.Point(0, 0);
            this.Scroll_Pbx.Name = "Scroll_Pbx";
            this.Scroll_Pbx.Size = new System.Drawing.Size(63, 49);
            this.Scroll_Pbx.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.Scroll_Pbx.TabIndex = 0;
            this.Scroll_Pbx.TabStop = false;
            this.Scroll_Pbx.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Scroll_Pbx_MouseDown);
            this.Scroll_Pbx.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Scroll_Pbx_MouseMove);
            this.Scroll_Pbx.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Scroll_Pbx_MouseUp);
            // 
            // Ctrl_ScrollPictureBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Scroll_Panel);
            this.Name = "Ctrl_ScrollPictureBox";
            this.Size = new System.Drawing.Size(525, 404);
            this.Scroll_Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Scroll_Pbx)).EndInit();
            this.ResumeLayout(false);
        }

        public System.Windows.Forms.Panel Scroll_Panel;
        public System.Windows.Forms.PictureBox Scroll_Pbx;
    }
}
