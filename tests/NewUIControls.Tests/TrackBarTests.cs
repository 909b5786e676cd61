/*
 * Checks the track bar controls through reflection and dynamic, so one test body serves several
 * unrelated types. Skin gives the tracker a strip of state colours and the track a silver
 * background, and SkinnedHorizontalBar builds a skinned 200 x 30 bar. Mouse turns a position along
 * the bar into client coordinates. The tests move the value with keys, the wheel, clicks and
 * drags, route Enter and Escape to the form's buttons, paint edge cases, and check the allowed
 * region and bound validation.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using NewUIControls.SkinComponents;
using Xunit;

namespace NewUIControls.Tests
{
    public class TrackBarTests
    {
        /// <summary>
        /// The 10 x 20 tracker frames of a horizontal bar become 20 x 10 on a vertical one, so the
        /// tracker's long side always crosses the bar.
        /// </summary>
        private static AdvancedSkinTrackBar Skin(bool vertical)
        {
            var skin = new AdvancedSkinTrackBar { ControlName = "TrackBarTestsStrip" + vertical };
            skin.TrackerRenderer.DefaultSkinImage = vertical ? SkinStrip.Make(20, 10, SkinStrip.StateColors) : SkinStrip.Make(10, 20, SkinStrip.StateColors);
            skin.TrackBackground.DefaultSkinImage = vertical ? SkinStrip.Make(6, 20, Color.Silver) : SkinStrip.Make(20, 6, Color.Silver);
            return skin;
        }

        /// <summary>
        /// It sets the running mode itself, so a test that builds its bar here does not need to.
        /// </summary>
        private static Control SkinnedHorizontalBar(Type type)
        {
            UIEnvironment.SetRunningMode();
            var bar = (Control)Activator.CreateInstance(type);
            bar.Size = new Size(200, 30);
            ((IAdvancedControl)bar).ApplySkin(Skin(false));
            return bar;
        }

        private static void Mouse(Control bar, string handler, MouseButtons button, int along, bool vertical, int delta = 0)
        {
            // On a vertical bar, along is measured up from the bottom (y = 200 - along), so a
            // larger along means a higher value in both orientations; along 190 becomes y 10.
            Point location = vertical ? new Point(10, 200 - along) : new Point(along, 10);
            UiTestHelper.Raise(bar, handler, new MouseEventArgs(button, 1, location.X, location.Y, delta));
        }

        [Theory]
        [InlineData(typeof(AdvancedTrackBar))]
        [InlineData(typeof(AdvancedTrackBarHorizontal))]
        [InlineData(typeof(AdvancedTrackBarVertical))]
        public void KeysTheWheelClicksAndDragsMoveTheSkinnedTracker(Type type)
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                bool vertical = type == typeof(AdvancedTrackBarVertical);
                using (var form = new Form())
                {
                    var bar = (Control)Activator.CreateInstance(type);
                    bar.Size = vertical ? new Size(30, 200) : new Size(200, 30);
                    ((IAdvancedControl)bar).ApplySkin(Skin(vertical));
                    form.Controls.Add(bar);
                    UiTestHelper.MoveCursorAway();
                    UiTestHelper.Show(form);
                    // The three types share no shown type that declares Value and ValueChanged, so
                    // they are reached through dynamic; a lambda cannot be passed to a dynamic
                    // event without the EventHandler cast.
                    dynamic track = bar;
                    int changes = 0;
                    track.ValueChanged += (EventHandler)((s, e) => changes++);
                    bar.Focus();

                    // Value 5 of the default 0 to 10 puts the tracker at the middle of the
                    // 200-pixel bar, where the pixel at 100 along must be the tracker's red.
                    track.Value = 5;
                    using (Bitmap painted = UiTestHelper.Paint(bar))
                    {
                        Assert.Equal(200, vertical ? bar.Height : bar.Width);
                        Assert.Equal(Color.Red.ToArgb(), painted.GetPixel(vertical ? 10 : 100, vertical ? 100 : 10).ToArgb());
                    }
                    // The plain arrow key raises the value by 1 (5 to 6), and with Shift held the
                    // opposite arrow lowers it by 5 (6 to 1).
                    UiTestHelper.Raise(bar, "OnKeyDown", new KeyEventArgs(vertical ? Keys.Up : Keys.Right));
                    Assert.Equal(6, track.Value);
                    UiTestHelper.Raise(bar, "OnKeyDown", new KeyEventArgs((vertical ? Keys.Down : Keys.Left) | Keys.Shift));
                    Assert.Equal(1, track.Value);
                    // A wheel delta of +120 raises the value by 5, to 6; on the scroll bars, a
                    // raise came from a negative delta.
                    Mouse(bar, "OnMouseWheel", MouseButtons.None, 100, vertical, 120);
                    Assert.Equal(6, track.Value);
                    // A click at 190 is past the tracker at 6, and the value ends at the maximum
                    // of 10.
                    Mouse(bar, "OnMouseDown", MouseButtons.Left, 190, vertical);
                    Mouse(bar, "OnMouseUp", MouseButtons.Left, 190, vertical);
                    Assert.Equal(10, track.Value);
                    UiTestHelper.Paint(bar).Dispose();
                    // At value 10 the tracker sits at the far end, so 193 grabs it; dragging it
                    // back to 44 sets the value to 2.
                    Mouse(bar, "OnMouseDown", MouseButtons.Left, 193, vertical);
                    Mouse(bar, "OnMouseMove", MouseButtons.Left, 44, vertical);
                    Mouse(bar, "OnMouseUp", MouseButtons.Left, 44, vertical);
                    Assert.Equal(2, track.Value);
                    // The six changes are 5, 6, 1, 6, 10 and 2.
                    Assert.Equal(6, changes);
                }
            });
        }

        [Theory]
        [InlineData(typeof(AdvancedTrackBar))]
        [InlineData(typeof(AdvancedTrackBarHorizontal))]
        [InlineData(typeof(AdvancedTrackBarVertical))]
        [InlineData(typeof(AdvancedTextSlider))]
        public void EnterAndEscapeReachTheDialogWhileArrowsAndKeyDownStayWithTheControl(Type type)
        {
            UiTestHelper.Run(() =>
            {
                using (var form = new Form())
                {
                    var accept = new AdvancedButton { DialogResult = DialogResult.OK };
                    var cancel = new AdvancedButton { DialogResult = DialogResult.Cancel };
                    var bar = (Control)Activator.CreateInstance(type);
                    form.Controls.AddRange(new[] { accept, cancel, bar });
                    form.AcceptButton = accept;
                    form.CancelButton = cancel;
                    UiTestHelper.Show(form);
                    bar.Focus();
                    // ProcessDialogKey is protected on Control, so it is called through
                    // reflection, as the form's key routing would call it.
                    MethodInfo processDialogKey = typeof(Control).GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic);
                    int keyDowns = 0;
                    bar.KeyDown += (s, e) => keyDowns++;

                    // The result is reset before each key, so each assertion shows the button that
                    // this key alone triggered.
                    form.DialogResult = DialogResult.None;
                    processDialogKey.Invoke(bar, new object[] { Keys.Enter });
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                    form.DialogResult = DialogResult.None;
                    processDialogKey.Invoke(bar, new object[] { Keys.Escape });
                    Assert.Equal(DialogResult.Cancel, form.DialogResult);
                    // Shift+Right is not taken as a dialog key; it returns false, and the plain
                    // arrow sent next reaches KeyDown once.
                    Assert.False((bool)processDialogKey.Invoke(bar, new object[] { Keys.Right | Keys.Shift }));
                    UiTestHelper.Raise(bar, "OnKeyDown", new KeyEventArgs(Keys.Right));
                    Assert.Equal(1, keyDowns);
                }
            });
        }

        [Theory]
        [InlineData(typeof(AdvancedTrackBar))]
        [InlineData(typeof(AdvancedTrackBarHorizontal))]
        public void AnEmptyRangeDrawsTheTrackerAtTheStart(Type type)
        {
            UiTestHelper.Run(() =>
            {
                using (var form = new Form())
                {
                    Control bar = SkinnedHorizontalBar(type);
                    form.Controls.Add(bar);
                    UiTestHelper.MoveCursorAway();
                    UiTestHelper.Show(form);
                    dynamic track = bar;
                    // With Maximum 0 the tracker is drawn at the start, so x 5, inside its
                    // 10-pixel width, is red.
                    track.Maximum = 0;
                    using (Bitmap painted = UiTestHelper.Paint(bar))
                    {
                        Assert.Equal(Color.Red.ToArgb(), painted.GetPixel(5, 10).ToArgb());
                    }
                }
            });
        }

        [Theory]
        [InlineData(typeof(AdvancedTrackBar))]
        [InlineData(typeof(AdvancedTrackBarHorizontal))]
        public void TicksWithAFrequencyOfZeroPaint(Type type)
        {
            UiTestHelper.Run(() =>
            {
                using (Control bar = SkinnedHorizontalBar(type))
                {
                    dynamic track = bar;
                    if (bar is AdvancedTrackBar)
                        track.UseTicks = true;
                    // A frequency of 0 is set after ticks are turned on, where the type has
                    // UseTicks; the test passes if painting completes without an exception.
                    track.TickFrequency = 0;
                    UiTestHelper.Paint(bar).Dispose();
                }
            });
        }

        [Theory]
        [InlineData(typeof(AdvancedTrackBar))]
        [InlineData(typeof(AdvancedTrackBarHorizontal))]
        public void TheAllowedRegionRefusesValuesOutsideItAndPullsTheValueIn(Type type)
        {
            UiTestHelper.Run(() =>
            {
                using (var bar = (Control)Activator.CreateInstance(type))
                {
                    dynamic track = bar;
                    // The value of 6 is set before the region is switched on and lies inside 2 to
                    // 8.
                    track.Value = 6;
                    track.AllowedMinimum = 2;
                    track.AllowedMaximum = 8;
                    track.IsUseAllowedRegion = true;
                    int forbidden = 0, changes = 0;
                    track.ValueInForbiddenRegion += (EventHandler)((s, e) => forbidden++);
                    track.ValueChanged += (EventHandler)((s, e) => changes++);

                    // 9 is above the allowed maximum of 8, so it is refused, the value stays 6,
                    // and ValueInForbiddenRegion fires.
                    track.Value = 9;
                    Assert.Equal(6, track.Value);
                    // Shift+Left would give 6 - 5 = 1, below the allowed minimum of 2, so the key
                    // is refused too and the value stays 6.
                    UiTestHelper.Raise(bar, "OnKeyDown", new KeyEventArgs(Keys.Left | Keys.Shift));
                    Assert.Equal(6, track.Value);
                    // Lowering the allowed maximum below the value of 6 pulls the value in to 4;
                    // this is the third forbidden event.
                    track.AllowedMaximum = 4;
                    Assert.Equal(4, track.Value);
                    // An allowed maximum of 20 is capped at the bar's maximum of 10.
                    track.AllowedMaximum = 20;
                    Assert.Equal(10, track.AllowedMaximum);
                    Assert.Equal(3, forbidden);
                    // ValueChanged never fires, not even when the value is pulled from 6 to 4.
                    Assert.Equal(0, changes);
                }
            });
        }

        [Theory]
        [InlineData(typeof(AdvancedTrackBar), "AllowedMaximum", 1)]
        [InlineData(typeof(AdvancedTrackBar), "AllowedMinimum", 9)]
        [InlineData(typeof(AdvancedTrackBar), "Maximum", -1)]
        [InlineData(typeof(AdvancedTrackBarHorizontal), "AllowedMaximum", 1)]
        [InlineData(typeof(AdvancedTrackBarHorizontal), "AllowedMinimum", 9)]
        [InlineData(typeof(AdvancedTrackBarHorizontal), "Minimum", 11)]
        public void BoundsThatCrossEachOtherAreRefused(Type type, string property, int value)
        {
            UiTestHelper.Run(() =>
            {
                using (var bar = (Control)Activator.CreateInstance(type))
                {
                    dynamic track = bar;
                    // With an allowed region of 2 to 8, each test case sets a bound that would
                    // cross another: an allowed maximum below 2, an allowed minimum above 8, or a
                    // maximum below the minimum, or the reverse.
                    track.AllowedMinimum = 2;
                    track.AllowedMaximum = 8;
                    // PropertyInfo.SetValue wraps an exception thrown by the setter in
                    // TargetInvocationException, so the setter's own exception is checked as the
                    // inner one.
                    var error = Assert.Throws<TargetInvocationException>(() => type.GetProperty(property).SetValue(bar, value));
                    Assert.IsType<ArgumentOutOfRangeException>(error.InnerException);
                }
            });
        }
    }
}
