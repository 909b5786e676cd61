/*
 * Drives a three-item text slider through its buttons, keyboard, mouse and wheel, and checks the
 * order of its changing and changed events. It also checks that a skin disables the button at an
 * end, and that a requested index is clamped, cancelled or redirected by a SelectedIndexChanging
 * handler.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NewUIControls.SkinComponents;
using Xunit;

namespace NewUIControls.Tests
{
    public class TextSliderTests
    {
        /// <summary>
        /// Builds a 300 x 30 slider with animation off and the given items added in order.
        /// </summary>
        private static AdvancedTextSlider Slider(params string[] items)
        {
            var slider = new AdvancedTextSlider { Size = new Size(300, 30), TextLeft = "<", TextRight = ">", IsUseAnimation = false };
            foreach (string item in items)
            {
                slider.ItemAdd(item);
            }
            return slider;
        }

        private static void Mouse(Control slider, string handler, int x)
        {
            // Each event comes at y 15, the slider's middle row. The wheel gets a delta of -120,
            // one notch down, and every other event gets 0.
            UiTestHelper.Raise(slider, handler, new MouseEventArgs(MouseButtons.Left, 1, x, 15, handler == "OnMouseWheel" ? -120 : 0));
        }

        [Fact]
        public void ButtonsKeysAndTheWheelStepThroughTheItemsAndTheSkinDisablesTheButtonAtAnEnd()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var form = new Form())
                {
                    AdvancedTextSlider slider = Slider("a", "b", "c");
                    // The skin is applied to this one slider directly, with its own ControlName.
                    var skin = new AdvancedSkinTextSlider { ControlName = "TextSliderTestsStrip" };
                    skin.LeftRenderer.DefaultSkinImage = SkinStrip.Make(60, 30, SkinStrip.StateColors);
                    skin.RightRenderer.DefaultSkinImage = SkinStrip.Make(60, 30, SkinStrip.StateColors);
                    skin.TextBackgroundRenderer.DefaultSkinImage = SkinStrip.Make(180, 30, Color.White, Color.White, Color.White, Color.White, Color.White);
                    slider.ApplySkin(skin);
                    form.Controls.Add(slider);
                    UiTestHelper.MoveCursorAway();
                    UiTestHelper.Show(form);
                    var events = new List<string>();
                    // Each completed step logs "old>new" and then the new text, so it adds two
                    // entries.
                    slider.SelectedIndexChanging += (s, e) => events.Add(e.OldIndex + ">" + e.NewIndex);
                    slider.SelectedIndexChanged += (s, e) => events.Add(slider.SelectedText);

                    using (Bitmap first = UiTestHelper.Paint(slider))
                    {
                        // At the first item the left button is painted gray, as disabled, and the
                        // right one red.
                        Assert.Equal(Color.Gray.ToArgb(), first.GetPixel(5, 5).ToArgb());
                        Assert.Equal(Color.Red.ToArgb(), first.GetPixel(295, 5).ToArgb());
                    }
                    // Three clicks from index 0 reach index 2 after two. The third click at the
                    // end logs nothing, as the expected event list shows.
                    slider.PerformClickRightButton();
                    slider.PerformClickRightButton();
                    slider.PerformClickRightButton();
                    using (Bitmap last = UiTestHelper.Paint(slider))
                    {
                        Assert.Equal(Color.Red.ToArgb(), last.GetPixel(5, 5).ToArgb());
                        Assert.Equal(Color.Gray.ToArgb(), last.GetPixel(295, 5).ToArgb());
                    }
                    // Move, down and up at x 5 fall on the left button and step from 2 to 1. The
                    // Left key then steps to 0, and a downward wheel steps forward to 1.
                    Mouse(slider, "OnMouseMove", 5);
                    Mouse(slider, "OnMouseDown", 5);
                    Mouse(slider, "OnMouseUp", 5);
                    UiTestHelper.Raise(slider, "OnKeyDown", new KeyEventArgs(Keys.Left));
                    Mouse(slider, "OnMouseWheel", 150);
                    slider.Enabled = false;
                    // The slider is disabled, so this click must change nothing and log nothing.
                    slider.PerformClickLeftButton();

                    Assert.Equal("b", slider.SelectedItem);
                    Assert.Equal(new[] { "0>1", "b", "1>2", "c", "2>1", "b", "1>0", "a", "0>1", "b" }, events);
                }
            });
        }

        /// <summary>
        /// 7 is clamped to the last index, 2, and -5 to 0. Cancelling keeps 1. Redirecting a
        /// request for 0 to 2 yields 2.
        /// </summary>
        [Theory]
        [InlineData(7, false, -1, 2)]
        [InlineData(-5, false, -1, 0)]
        [InlineData(2, true, -1, 1)]
        [InlineData(0, false, 2, 2)]
        public void AChangeIsClampedAndCanBeCancelledOrRedirectedWhileChanging(int requested, bool cancel, int redirect, int expected)
        {
            UiTestHelper.Run(() =>
            {
                using (AdvancedTextSlider slider = Slider("a", "b", "c"))
                {
                    // Set before the handlers are attached, so this change is neither cancelled
                    // nor counted.
                    slider.SelectedIndex = 1;
                    int changed = 0;
                    slider.SelectedIndexChanging += (s, e) =>
                    {
                        e.Cancel = cancel;
                        if (redirect >= 0)
                        {
                            e.NewIndex = redirect;
                        }
                    };
                    slider.SelectedIndexChanged += (s, e) => changed++;

                    slider.SelectedIndex = requested;

                    Assert.Equal(expected, slider.SelectedIndex);
                    // Only the cancelled case ends at 1, and it alone raises no changed event.
                    Assert.Equal(expected == 1 ? 0 : 1, changed);
                }
            });
        }
    }
}
