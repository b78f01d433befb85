/*
 * Immutable pen sample holding X and Y coordinates and whether the pen was down at that point.
 */
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace KspS1Probe
{
    internal sealed class PenPoint
    {
        public PenPoint(double x, double y, bool penDown)
        {
            X = x;
            Y = y;
            PenDown = penDown;
        }

        public double X { get; private set; }

        public double Y { get; private set; }

        public bool PenDown { get; private set; }
    }
}
