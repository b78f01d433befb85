using System.Windows.Forms;
using DORLERIO.eForm.Viewer;

namespace QUAVOVEX.Sign.Popup
{
    /// <summary>
    /// 드로잉: the window opened beside the viewer for the form open in it.
    /// </summary>
    public class drawing_popup : Form
    {
        private readonly AxViewerCtrl viewer;

        public drawing_popup(AxViewerCtrl viewer)
        {
            this.viewer = viewer;
            Text = "드로잉";
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
