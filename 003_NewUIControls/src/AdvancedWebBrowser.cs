/*
 * A WebBrowser with double buffering and an empty background paint, so no background fill happens
 * before the content draws.
 */
using System.Windows.Forms;

namespace NewUIControls
{
    public class AdvancedWebBrowser : WebBrowser
    {
        public AdvancedWebBrowser()
        {
            DoubleBuffered = true;
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            ;
        }
    }
}
