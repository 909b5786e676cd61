/*
 * A transparent, double-buffered control whose OnPaint draws nothing, so only what shows through
 * its transparent background is visible. BackColor is hidden from the property grid but can still
 * be set from code.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace NewUIControls
{
    public class AdvancedDummy : Control
    {
        public AdvancedDummy()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            SetStyle(ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);

            BackColor = Color.Transparent;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
        }

        [Browsable(false)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }
    }
}
