/*
 * Checks the skinned scroll bars and the scrollable panel. Skin builds a skin from single-colour
 * image strips, one for each part of the bar. The tests paint the bar into a bitmap and sample
 * pixels across the middle of its thickness to find where each part landed. They move the value
 * with calls, the wheel, clicks and a tracker drag, and count ValueChanged along the way. Other
 * tests cover value clamping, the order of events when a bound changes, and how
 * AdvancedScrollablePanel shows its bars and moves its content.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NewUIControls.SkinComponents;
using Xunit;

namespace NewUIControls.Tests
{
    public class ScrollBarTests
    {
        /// <summary>
        /// All five entries are the same colour, so a pixel check passes no matter which entry's
        /// frame the renderer draws.
        /// </summary>
        private static readonly Color[] DownRight = { Color.Orange, Color.Orange, Color.Orange, Color.Orange, Color.Orange };
        private static readonly Color[] Area = { Color.Silver, Color.Silver, Color.Silver, Color.Silver, Color.Silver };
        private static readonly Color[] Tracker = { Color.Navy, Color.Navy, Color.Navy, Color.Navy, Color.Navy };

        private static AdvancedSkinScrollBarHor Skin(bool vertical)
        {
            var skin = vertical ? new AdvancedSkinScrollBarVert() : new AdvancedSkinScrollBarHor();
            skin.ControlName = "ScrollBarTestsStrip" + vertical;
            // The arrows are 17 x 17, so a 217-pixel bar holds a 17-pixel arrow at each end and
            // 183 pixels of track between them.
            skin.UpLeftRenderer.DefaultSkinImage = SkinStrip.Make(17, 17, SkinStrip.StateColors);
            skin.DownRightRenderer.DefaultSkinImage = SkinStrip.Make(17, 17, DownRight);
            // Frames as long as the track (183) and the tracker (36) on a 217 px bar, as Mono's GDI+
            // samples past a frame it stretches.
            skin.TrackAreaRenderer.DefaultSkinImage = vertical ? SkinStrip.Make(17, 183, Area) : SkinStrip.Make(183, 17, Area);
            skin.TrackerRenderer.DefaultSkinImage = vertical ? SkinStrip.Make(17, 36, Tracker) : SkinStrip.Make(36, 17, Tracker);
            return skin;
        }

        private static void Mouse(Control bar, string handler, int along, bool vertical, int delta = 0)
        {
            // The cross coordinate 8 is the middle of the 17-pixel thickness, and along runs down
            // the length of the bar in both orientations.
            Point location = vertical ? new Point(8, along) : new Point(along, 8);
            Cursor.Position = bar.PointToScreen(location);
            UiTestHelper.Raise(bar, handler, new MouseEventArgs(MouseButtons.Left, 1, location.X, location.Y, delta));
        }

        private static int Pixel(Bitmap painted, int along, bool vertical)
        {
            // The result is compared as ARGB because a Color read back with GetPixel is not equal
            // to a named Color such as Color.Red, even when the channels match.
            return (vertical ? painted.GetPixel(8, along) : painted.GetPixel(along, 8)).ToArgb();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ArrowsTrackClicksDragsTheWheelAndCallsMoveTheSkinnedTracker(bool vertical)
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var form = new Form())
                {
                    AdvancedScrollBarBase bar = vertical ? new AdvancedVScrollBar() : (AdvancedScrollBarBase)new AdvancedHScrollBar();
                    bar.Size = vertical ? new Size(17, 217) : new Size(217, 17);
                    bar.ApplySkin(Skin(vertical));
                    form.Controls.Add(bar);
                    UiTestHelper.MoveCursorAway();
                    UiTestHelper.Show(form);
                    int changes = 0;
                    bar.ValueChanged += (s, e) => changes++;

                    // With a range of 0 to 10, value 5 puts the 36-pixel tracker halfway along the
                    // 183 - 36 = 147 free pixels: 73 px in, so from 90 to 126. The samples at 8,
                    // 80, 108 and 208 therefore land on the up arrow, the track, the tracker and
                    // the down arrow.
                    bar.Value = 5;
                    using (Bitmap painted = UiTestHelper.Paint(bar))
                    {
                        // The track runs from 17 to 200 and the tracker, a fifth of it, starts 73 px in.
                        Assert.Equal(Color.Red.ToArgb(), Pixel(painted, 8, vertical));
                        Assert.Equal(Color.Silver.ToArgb(), Pixel(painted, 80, vertical));
                        Assert.Equal(Color.Navy.ToArgb(), Pixel(painted, 108, vertical));
                        Assert.Equal(Color.Orange.ToArgb(), Pixel(painted, 208, vertical));
                    }
                    // The small step takes the value to 6 and one large step back ends at 1, so
                    // the large step here is 5.
                    bar.PerformSmallChange(1);
                    bar.PerformLargeChange(-1);
                    Assert.Equal(1, bar.Value);
                    // A wheel delta of -120, one notch down, raises the value by the large step: 1
                    // becomes 6.
                    Mouse(bar, "OnMouseWheel", 100, vertical, -120);
                    Assert.Equal(6, bar.Value);
                    // Clicking 208 on the down arrow gives 7. The tracker then ends before 190, so
                    // a click in the track there pages forward to 12, which is clamped to the
                    // maximum of 10.
                    foreach (int along in new[] { 208, 190 })
                    {
                        Mouse(bar, "OnMouseMove", along, vertical);
                        Mouse(bar, "OnMouseDown", along, vertical);
                        Mouse(bar, "OnMouseUp", along, vertical);
                    }
                    Assert.Equal(10, bar.Value);
                    // At value 10 the tracker covers 164 to 200, so 170 grabs it. Dragging 120 of
                    // the 147 free pixels back moves about 8.2 units, ending at 2.
                    Mouse(bar, "OnMouseMove", 170, vertical);
                    Mouse(bar, "OnMouseDown", 170, vertical);
                    Mouse(bar, "OnMouseMove", 50, vertical);
                    Mouse(bar, "OnMouseUp", 50, vertical);

                    Assert.Equal(2, bar.Value);
                    // The seven changes are 5, 6, 1, 6, 7, 10 and 2; the drag counts as one.
                    Assert.Equal(7, changes);
                }
            });
        }

        [Fact]
        public void AnEmptyRangeDrawsTheTrackerAtTheStartOfTheTrack()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                // Maximum 0 leaves no range at all; the bar is painted without being placed on a
                // form.
                using (var bar = new AdvancedHScrollBar { Size = new Size(217, 17), Maximum = 0 })
                {
                    bar.ApplySkin(Skin(false));
                    using (Bitmap painted = UiTestHelper.Paint(bar))
                    {
                        // The tracker sits at 17 to 53 at the start of the track, so 30 is on the
                        // tracker and 80 is on the bare track.
                        Assert.Equal(Color.Navy.ToArgb(), Pixel(painted, 30, false));
                        Assert.Equal(Color.Silver.ToArgb(), Pixel(painted, 80, false));
                    }
                }
            });
        }

        /// <summary>
        /// The value starts at 4. 20 is clamped to 10 and -3 to 0, each with one event; setting 4
        /// again changes nothing and reports nothing.
        /// </summary>
        [Theory]
        [InlineData(20, 10, 1)]
        [InlineData(-3, 0, 1)]
        [InlineData(4, 4, 0)]
        public void TheValueIsClampedAndOnlyAChangeIsReported(int value, int expected, int changes)
        {
            UiTestHelper.Run(() =>
            {
                using (var bar = new AdvancedHScrollBar { Value = 4 })
                {
                    int reported = 0;
                    bar.ValueChanged += (s, e) => reported++;
                    bar.Value = value;
                    Assert.Equal(expected, bar.Value);
                    Assert.Equal(changes, reported);
                }
            });
        }

        [Fact]
        public void ALowerMaximumPullsTheValueDownFirstAndCrossedBoundsAreRefused()
        {
            UiTestHelper.Run(() =>
            {
                using (var bar = new AdvancedVScrollBar { Value = 8 })
                {
                    var events = new List<string>();
                    bar.ValueChanged += (s, e) => events.Add("Value " + bar.Value);
                    bar.MaximumChanged += (s, e) => events.Add("Maximum " + bar.Maximum);

                    // The lower maximum first pulls the value of 8 down to 6, so ValueChanged
                    // comes before MaximumChanged.
                    bar.Maximum = 6;

                    Assert.Equal(new[] { "Value 6", "Maximum 6" }, events);
                    // A minimum above the current maximum, or a maximum below the minimum, is
                    // refused with an exception instead of being adjusted.
                    Assert.Throws<ArgumentOutOfRangeException>(() => bar.Minimum = 7);
                    Assert.Throws<ArgumentOutOfRangeException>(() => bar.Maximum = -1);
                }
            });
        }

        [Fact]
        public void APanelScrollsItsContentByPositionAndWheelAndDropsTheBarWhenItFits()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var form = new Form())
                {
                    // The 300 x 50 content is wider than the 100 x 100 panel but not taller, so
                    // only a horizontal bar is needed.
                    var panel = new AdvancedScrollablePanel { Size = new Size(100, 100) };
                    var shown = new List<string>();
                    panel.ScrollBarsVisibleChanged += (s, e) => shown.Add(e.IsVisibleHorizontal + " " + e.IsVisibleVertical);
                    var wide = new Panel { Size = new Size(300, 50) };
                    panel.Controls.Add(wide);
                    form.Controls.Add(panel);
                    AdvancedSkinManager.ApplySkinForItem(form);
                    UiTestHelper.Show(form);

                    // The vertical part of the request is clamped to 0 because the content fits in
                    // height. Scrolling works by moving the child's Left, here to -150.
                    panel.ScrollPosition = new Point(150, 40);
                    Assert.Equal(new Point(150, 0), panel.ScrollPosition);
                    Assert.Equal(-150, wide.Left);
                    // With only the horizontal bar shown, one wheel notch down moves the content a
                    // further 20 pixels left.
                    UiTestHelper.Raise(panel, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120));
                    Assert.Equal(-170, wide.Left);
                    // The panel is painted once while scrolled; only the absence of errors matters
                    // here.
                    UiTestHelper.Capture(panel).Dispose();

                    // Once the content is only 90 wide it fits, so the position returns to 0, the
                    // child moves back, and a second visibility event reports both bars hidden.
                    wide.Width = 90;
                    Assert.Equal(new Point(0, 0), panel.ScrollPosition);
                    Assert.Equal(0, wide.Left);
                    Assert.Equal(new[] { "True False", "False False" }, shown);
                }
            });
        }

        [Theory]
        [InlineData(95, 95, false, false)]
        [InlineData(150, 50, true, false)]
        [InlineData(150, 95, true, true)]
        [InlineData(50, 150, false, true)]
        public void ABarIsShownWhenTheContentOrTheOtherBarMakesItNeeded(int width, int height, bool horizontal, bool vertical)
        {
            UiTestHelper.Run(() =>
            {
                using (var panel = new AdvancedScrollablePanel { Size = new Size(100, 100) })
                {
                    panel.Controls.Add(new Panel { Size = new Size(width, height) });
                    Assert.Equal(horizontal, panel.IsHorizontalScrollVisible);
                    Assert.Equal(vertical, panel.IsVerticalScrollVisible);
                    // Each visible bar takes 14 pixels from the other direction. For 150 x 95 the
                    // horizontal bar leaves 86 pixels of height, so 95 also needs a vertical bar,
                    // and the maxima are 150 - 100 + 14 = 64 and 95 - 100 + 14 = 9.
                    Assert.Equal(new Size(horizontal ? width - 100 + (vertical ? 14 : 0) : 0, vertical ? height - 100 + (horizontal ? 14 : 0) : 0), (Size)panel.ScrollPositionMaximum);
                }
            });
        }
    }
}
