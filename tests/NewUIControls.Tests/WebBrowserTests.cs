/*
 * Checks that a docked AdvancedWebBrowser gets a visible handle and fills the form's client area.
 * The browser's DrawToBitmap must leave the magenta pre-fill at the centre, so it paints no
 * background of its own there.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace NewUIControls.Tests
{
    public class WebBrowserTests
    {
        [Fact]
        public void WebBrowserOpensInAFormAndLeavesItsBackgroundToThePage()
        {
            UiTestHelper.Run(() =>
            {
                using (var form = new Form())
                {
                    var browser = new AdvancedWebBrowser { Dock = DockStyle.Fill };
                    form.Controls.Add(browser);
                    UiTestHelper.Show(form);
                    // The bitmap is filled with magenta first, so any pixel the browser drew would
                    // no longer be magenta.
                    var painted = new Bitmap(browser.Width, browser.Height);
                    using (Graphics g = Graphics.FromImage(painted))
                    {
                        g.Clear(Color.Magenta);
                    }

                    browser.DrawToBitmap(painted, new Rectangle(Point.Empty, painted.Size));

                    Assert.True(browser.IsHandleCreated && browser.Visible);
                    Assert.Equal(form.ClientSize, browser.Size);
                    Assert.Equal(Color.Magenta.ToArgb(), painted.GetPixel(painted.Width / 2, painted.Height / 2).ToArgb());
                }
            });
        }
    }
}
