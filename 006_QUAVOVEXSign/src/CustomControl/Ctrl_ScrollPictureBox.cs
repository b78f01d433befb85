/*
 * Shows an image in an auto-scrolling panel, pans it by dragging with the left button and zooms it
 * by resizing the picture box. LoadImage sizes the box to the image's pixel size; ZoomIn, ZoomOut
 * and ZoomNot size it to that size times the shared zoom factor, so an image must be loaded before
 * they run. ZoomFit and the double-click handler switch between filling the panel with a stretched
 * image and a freely sized zoom mode. The mouse handlers share the drag state: MouseDown records
 * the start, MouseMove scrolls by the difference, and MouseUp ends the drag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAVOVEX.Sign.CustomControl
{
    public partial class Ctrl_ScrollPictureBox : UserControl
    {
        public Ctrl_ScrollPictureBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Multiplies the image size; ZoomIn and ZoomOut step it by zoomRate and ZoomNot resets it
        /// to 1.
        /// </summary>
        public double zoom = 1;
        public double zoomRate = 0.2;

        /// <summary>
        /// 파일이름을 받아 이미지를 로드함. 
        /// </summary>
        /// <param name="filename">이미지 파일의 이름(경로포함)</param>
        public void LoadImage(string filename)
        {
            Scroll_Pbx.Image = Image.FromFile(filename);
            Scroll_Pbx.Width = Scroll_Pbx.Image.Width;
            Scroll_Pbx.Height = Scroll_Pbx.Image.Height;
        }
        
        public void LoadImage(Image img)
        {
            Scroll_Pbx.Image = img;
            Scroll_Pbx.Width = Scroll_Pbx.Image.Width;
            Scroll_Pbx.Height = Scroll_Pbx.Image.Height;
        }

        private int startingX, startingY;
        private bool isDragging = false;        
        private void Scroll_Pbx_MouseDown(object sender, MouseEventArgs e)
        {
            isDragging = true;
            // AutoScrollPosition is the negative scroll offset, so this turns a point on the image
            // into panel view coordinates; scrolled 100 right, a click at image x 150 gives 50.
            Point point = new Point(e.Location.X + Scroll_Panel.AutoScrollPosition.X, e.Location.Y + Scroll_Panel.AutoScrollPosition.Y);
            startingX = point.X;
            startingY = point.Y;
        }

        private void Scroll_Pbx_MouseMove(object sender, MouseEventArgs e)
        {
            if (!isDragging) return;

            Point point = new Point(e.Location.X + Scroll_Panel.AutoScrollPosition.X, e.Location.Y + Scroll_Panel.AutoScrollPosition.Y);
            // Other buttons leave isDragging set but do not scroll.
            if (e.Button != MouseButtons.Left) return;
            { 
                // Dragging 20 pixels left raises the scroll value by 20, so the image follows the
                // cursor.
                Scroll_Panel.AutoScrollPosition = new Point(Scroll_Panel.HorizontalScroll.Value + (startingX - point.X)
                                                         , Scroll_Panel.VerticalScroll.Value + (startingY - point.Y));
                // Moves the start to this point so the next move scrolls by its own difference
                // only.
                startingX = point.X;
                startingY = point.Y;
            }
        }

        private void Scroll_Pbx_MouseUp(object sender, MouseEventArgs e)
        {
            Scroll_Panel.Focus();   
            isDragging = false;
        }

        public void ZoomIn()
        {
            // From 1 in steps of 0.2 the factor stops just below 10.
            if (zoom + zoomRate >= 10) return;
            zoom += zoomRate;
            // The int cast truncates; an 800-pixel width at 1.2 becomes 960.
            Scroll_Pbx.Width = (int)(Scroll_Pbx.Image.Width * zoom);
            Scroll_Pbx.Height = (int)(Scroll_Pbx.Image.Height * zoom);
            // Undocking is needed because a Fill dock would override the width and height just
            // set.
            Scroll_Pbx.Dock = DockStyle.None;
            Scroll_Pbx.SizeMode = PictureBoxSizeMode.Zoom;
        }

        public void ZoomOut()
        {
            // From 1 the factor stops at about 0.2, since the next step would reach 0.
            if (zoom - zoomRate <= 0.1) return;
            zoom -= zoomRate;
            Scroll_Pbx.Width = (int)(Scroll_Pbx.Image.Width * zoom);
            Scroll_Pbx.Height = (int)(Scroll_Pbx.Image.Height * zoom);
            Scroll_Pbx.Dock = DockStyle.None;
            Scroll_Pbx.SizeMode = PictureBoxSizeMode.Zoom;
        }

        public void ZoomFit()
        {
            // The zoom factor is left as it is, so a later ZoomIn continues from it.
            Scroll_Pbx.Dock = DockStyle.Fill;
            Scroll_Pbx.SizeMode = PictureBoxSizeMode.StretchImage;
        }

        public void ZoomNot()
        {
            zoom = 1;
            Scroll_Pbx.Width = (int)(Scroll_Pbx.Image.Width * zoom);
            Scroll_Pbx.Height = (int)(Scroll_Pbx.Image.Height * zoom);
            Scroll_Pbx.Dock = DockStyle.None;
            Scroll_Pbx.SizeMode = PictureBoxSizeMode.Zoom;
        }

        /// <summary>
        /// 더블클릭시 Zoom 여부를 확인하여 모드에 맞게 이벤트를 호출함.
        /// </summary>
        public void Scroll_Pbx_View_DoubleClick(object sender, EventArgs e)
        {
            Scroll_Pbx.Focus();   
                // Toggles between the two modes and resets the factor to 1 either way.
                if (Scroll_Pbx.SizeMode == PictureBoxSizeMode.Zoom)
            {
                zoom = 1;
                Scroll_Pbx.Dock = System.Windows.Forms.DockStyle.Fill;
                Scroll_Pbx.SizeMode = PictureBoxSizeMode.StretchImage;
            }
             else if (Scroll_Pbx.SizeMode == PictureBoxSizeMode.StretchImage)
            {
                zoom = 1;
                Scroll_Pbx.Dock = DockStyle.None;
                Scroll_Pbx.SizeMode = PictureBoxSizeMode.Zoom;
            }
        }
    }

    class scroll_picturebox
    {
    }
}
