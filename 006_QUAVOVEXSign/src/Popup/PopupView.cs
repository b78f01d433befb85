using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using QUAVOVEX.Sign.Class;
using QUAVOVEX.Sign.CustomControl;

namespace QUAVOVEX.Sign.Popup
{
    /// <summary>
    /// 팝업뷰: shows on this screen, refreshed twice a second, what the dual viewer shows the patient
    /// on the other screen. Runs on its own thread; its size and place are kept for the next time.
    /// </summary>
    public class PopupView : Form
    {
        private readonly Form dualViewer;
        private readonly Screen target;
        private readonly Ctrl_ScrollPictureBox picture = new Ctrl_ScrollPictureBox();
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        public PopupView(Screen thisScreen, Screen target, Form dualViewer, Thread thread)
        {
            this.dualViewer = dualViewer;
            this.target = target;
            picture.Dock = DockStyle.Fill;
            Controls.Add(picture);
            timer.Interval = 500;
            timer.Tick += (s, e) => CaptureDualViewer();
            Shown += (s, e) => { CaptureDualViewer(); timer.Start(); };
            FormClosing += (s, e) =>
            {
                timer.Stop();
                Config.SetPOPUPVIEW_SIZE(Width.ToString(), Height.ToString(), Location.X.ToString(), Location.Y.ToString());
            };
        }

        private void CaptureDualViewer()
        {
            Rectangle source = dualViewer != null ? dualViewer.Bounds : target.Bounds;
            if (source.Width <= 0 || source.Height <= 0)
                return;
            Bitmap bitmap = new Bitmap(source.Width, source.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.CopyFromScreen(source.Location, Point.Empty, source.Size);
            Image old = picture.Scroll_Pbx.Image;
            picture.LoadImage(bitmap);
            picture.ZoomFit();
            old?.Dispose();
        }
    }
}
