/*
 * Tests the drop-down popup on real forms inside UiTestHelper.Run. A borderless 100 x 24 form
 * filled by a button stands at a chosen screen point, and a panel is wrapped in a popup anchored
 * to that button. The tests check the popup form's bounds, its events, its resize grip, and what
 * Close, the finalizer and Dispose do to its form. WithPopup does the shared setup, applies
 * options before Show, and closes the popup in a finally block so a failed assertion leaves no
 * popup open. The tests that must keep or reopen the form build it by hand.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace NewUIControls.Tests
{
    public class AdvancedPopupTests
    {
        /// <summary>
        /// Shows a form with a 100 x 24 button at the given screen point and opens a 150 x 120
        /// panel in a popup below it; hands both on and closes the popup and form afterwards.
        /// </summary>
        private static void WithPopup(Point buttonOnScreen, System.Action<AdvancedPopup, AdvancedButton> test, System.Action<AdvancedPopup> setUp = null)
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                // A borderless form sized to the button puts the button's screen rectangle exactly
                // at buttonOnScreen, which every expected popup point is computed from.
                using (var form = new Form { FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(buttonOnScreen, new Size(100, 24)) })
                {
                    var button = new AdvancedButton { Dock = DockStyle.Fill };
                    form.Controls.Add(button);
                    UiTestHelper.Show(form);
                    var popup = new AdvancedPopup(new Panel { Size = new Size(150, 120) }, button);
                    // Options are applied before Show, so the first opening already reflects them.
                    setUp?.Invoke(popup);
                    popup.Show();
                    // DoEvents lets the popup form finish showing and laying out before the test
                    // reads its bounds.
                    UiTestHelper.DoEvents();
                    try
                    {
                        test(popup, button);
                    }
                    finally
                    {
                        popup.Close();
                    }
                }
            });
        }

        [Fact]
        public void ShowOpensTheUserControlBelowTheParentAndCloseClosesIt()
        {
            int dropDowns = 0, closes = 0;
            WithPopup(new Point(300, 200), (popup, button) =>
            {
                Form shown = popup.Form;
                Control content = popup.UserControl;
                Assert.True(shown.Visible);
                Assert.Same(shown, content.FindForm());
                // The popup's right edge meets the button's right edge: 300 + 100 - 150 = 250,
                // plus the offset of 5 gives 255. Its top is the button's bottom, 200 + 24 = 224,
                // and its size is the panel's 150 x 120.
                Assert.Equal(new Rectangle(250 + 5, 224, 150, 120), shown.Bounds);
                // DropDown has fired once by the time Show has returned.
                Assert.Equal(1, dropDowns);

                popup.Close();
                UiTestHelper.DoEvents();
                Assert.Equal(1, closes);
                Assert.False(shown.Visible);
                // Closing takes the panel off the popup form and leaves it at its original size.
                Assert.Null(content.Parent);
                Assert.Equal(new Size(150, 120), content.Size);
            }, popup =>
            {
                popup.HorizontalOffset = 5;
                popup.DropDown += (sender, e) => dropDowns++;
                popup.DropDownClosed += (sender, e) => closes++;
            });
        }

        [Fact]
        public void AKeptFormIsLeftByTheFinalizerAndDisposedWithThePopup()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var form = new Form())
                {
                    var button = new AdvancedButton();
                    form.Controls.Add(button);
                    UiTestHelper.Show(form);
                    // With true, the form outlives Close and stays reachable through Form, which
                    // the test reads below.
                    var popup = new AdvancedPopup(true, new Panel(), button);
                    popup.Show();
                    popup.Close();
                    UiTestHelper.DoEvents();
                    Form kept = popup.Form;

                    // Finalize is protected, so reflection calls it directly. The kept form must
                    // survive the finalizer and be disposed only by Dispose.
                    typeof(AdvancedPopup).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(popup, null);
                    Assert.False(kept.IsDisposed);
                    popup.Dispose();
                    Assert.True(kept.IsDisposed);
                }
            });
        }

        /// <summary>
        /// With the button at y 990, the popup's bottom meets the button's top: 990 - 120 = 870. At
        /// x 1150, the expected x is 1150 + 100 - 150 = 1100, which puts the popup's right edge on
        /// the button's right edge.
        /// </summary>
        [Theory]
        [InlineData(AdvancedPopup.EPlacement.BottomLeft, 300, 990, 250, 990 - 120)]
        [InlineData(AdvancedPopup.EPlacement.BottomRight, 1150, 200, 1150 - 150 + 100, 224)]
        public void APopupThatWouldLeaveTheScreenOpensOnTheOtherSide(AdvancedPopup.EPlacement placement, int x, int y, int popupX, int popupY)
        {
            WithPopup(new Point(x, y), (popup, button) =>
            {
                Assert.Equal(new Point(popupX, popupY), popup.Form.Location);
            }, popup => popup.HorizontalPlacement = placement);
        }

        [Fact]
        public void AKeptFormFlippedToTheTopOpensBelowAgainWhenThereIsRoom()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var form = new Form { FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(300, 990, 100, 24) })
                {
                    var button = new AdvancedButton { Dock = DockStyle.Fill };
                    form.Controls.Add(button);
                    UiTestHelper.Show(form);
                    using (var popup = new AdvancedPopup(true, new Panel { Size = new Size(150, 120) }, button))
                    {
                        popup.Show();
                        UiTestHelper.DoEvents();
                        // At 990 the popup opens above the button: 990 - 120 = 870.
                        Assert.Equal(990 - 120, popup.Form.Top);
                        popup.Close();
                        // With the form moved to 200 there is room below, so the same kept form
                        // must reopen at 200 + 24 = 224.
                        form.Top = 200;
                        UiTestHelper.DoEvents();

                        popup.Show();
                        UiTestHelper.DoEvents();
                        Assert.Equal(224, popup.Form.Top);
                        popup.Close();
                    }
                }
            });
        }

        [Fact]
        public void AResizablePopupHasACornerGripThatResizesIt()
        {
            WithPopup(new Point(300, 200), (popup, button) =>
            {
                Form shown = popup.Form;
                // Single requires exactly one direct child of exact type Panel on the popup form;
                // subclasses are filtered out.
                Panel grip = shown.Controls.OfType<Panel>().Single(p => p.GetType() == typeof(Panel));
                Assert.True(grip.Visible);
                // The grip sits 3 px inside the bottom-right corner, with its right at 147 and its
                // bottom at 117.
                Assert.Equal(new Point(150 - 3, 120 - 3), new Point(grip.Right, grip.Bottom));
                // A drag from (5, 5) to (25, 15) moves 20 right and 10 down, growing 150 x 120 to
                // 170 x 130. The handlers are invoked by name through UiTestHelper.Raise instead
                // of the real mouse.
                UiTestHelper.Raise(grip, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                UiTestHelper.Raise(grip, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 25, 15, 0));
                UiTestHelper.Raise(grip, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 25, 15, 0));
                Assert.Equal(new Size(170, 130), shown.Size);
            }, popup => popup.Resizable = true);
        }
    }
}
