/*
 * Tests AdvancedNumericUpDown and AdvancedTextBox on shown forms. The up-down is driven through
 * its arrow buttons, identified by Tag 1 for up and 2 for down, with mouse handlers invoked by
 * reflection. It is checked for stepping by Increment, repeating while held, committing typed text
 * on leaving the box and refusing out-of-range values. The text box is checked for passing text,
 * selection and skin colours to its inner TextBox, and for sizing itself from that box plus the
 * skin radius. Pump keeps the message loop running for a set time so timers can fire.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NewUIControls.SkinComponents;
using Xunit;

namespace NewUIControls.Tests
{
    public class NumericAndTextBoxTests
    {
        /// <summary>
        /// Delivers a left-button event to a control's protected handler, as WinForms does on a press.
        /// </summary>
        private static void Mouse(Control control, string handler)
        {
            // The handlers are protected, so they are reached by reflection; the exact
            // MouseEventArgs signature picks the overload.
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
        }

        /// <summary>
        /// Single throws unless exactly one arrow carries the tag.
        /// </summary>
        private static AdvancedButton Arrow(AdvancedNumericUpDown upDown, int tag)
        {
            return upDown.Controls.OfType<AdvancedButton>().Single(b => (int)b.Tag == tag);
        }

        [Fact]
        public void NumericUpDownStepsByIncrementFromItsArrowsAndDrawsThemWithTheSkin()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var form = new Form())
                {
                    // Trace: up from 5 by 2.5 gives 7.5, then down twice gives 5 and 2.5, for
                    // three ValueChanged events; one decimal place shows "2.5".
                    var upDown = new AdvancedNumericUpDown { Maximum = 10, Increment = 2.5m, DecimalPlaces = 1, Value = 5 };
                    form.Controls.Add(upDown);
                    UiTestHelper.Show(form);
                    AdvancedSkinManager.ApplySkinForItem(upDown);
                    int changes = 0;
                    upDown.ValueChanged += (s, e) => changes++;

                    Mouse(Arrow(upDown, 1), "OnMouseDown");
                    Mouse(Arrow(upDown, 1), "OnMouseUp");
                    Assert.Equal(7.5m, upDown.Value);
                    Mouse(Arrow(upDown, 2), "OnMouseDown");
                    Mouse(Arrow(upDown, 2), "OnMouseUp");
                    Mouse(Arrow(upDown, 2), "OnMouseDown");
                    Mouse(Arrow(upDown, 2), "OnMouseUp");

                    Assert.Equal(2.5m, upDown.Value);
                    Assert.Equal(3, changes);
                    Assert.Equal("2.5", upDown.Controls.OfType<NumericUpDown>().Single().Text);
                    var skin = (AdvancedSkinNumericUpDown)AdvancedSkinManager.DefaultSkinProvider.SkinCollection.GetSkinElement(ESkinControlType.NumericUpDown);
                    // Checks that the painted up arrow takes its colour from the skin's default
                    // up-button image.
                    Assert.Equal(((Bitmap)skin.UpButton.DefaultSkinImage).GetPixel(7, 5), UiTestHelper.Paint(Arrow(upDown, 1)).GetPixel(10, 5));
                }
            });
        }

        [Fact]
        public void HoldingAnArrowRepeatsTheStepUntilReleased()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var form = new Form())
                {
                    var upDown = new AdvancedNumericUpDown();
                    form.Controls.Add(upDown);
                    UiTestHelper.Show(form);

                    Mouse(Arrow(upDown, 1), "OnMouseDown");
                    // Holds the press for 700 ms while the message loop runs, so a repeat timer
                    // can fire.
                    Pump(700);
                    decimal held = upDown.Value;
                    Mouse(Arrow(upDown, 1), "OnMouseUp");
                    // After the release, 600 more ms pass and the value must not move, which
                    // proves the repeat stopped.
                    Pump(600);

                    Assert.True(held >= 2, "one step on the press and at least one repeat 500 ms later, got " + held);
                    Assert.Equal(held, upDown.Value);
                }
            });
        }

        [Fact]
        public void LeavingTheBoxKeepsWhatWasTyped()
        {
            UiTestHelper.Run(() =>
            {
                using (var form = new Form())
                {
                    // Four entries are traced: "abc" is not a number and leaves 40; "250" is
                    // clamped to the maximum, 100 here; "35" and "7" are kept as typed.
                    var upDown = new AdvancedNumericUpDown { Value = 40 };
                    var other = new TextBox { Top = 40 };
                    form.Controls.AddRange(new Control[] { upDown, other });
                    UiTestHelper.Show(form);
                    var typing = upDown.Controls.OfType<NumericUpDown>().Single().Controls.OfType<TextBox>().Single();
                    var shown = new List<string>();

                    foreach (string typed in new[] { "abc", "250", "35", "7" })
                    {
                        typing.Focus();
                        // Selecting all first makes the typed characters replace the previous
                        // text.
                        typing.SelectAll();
                        foreach (char key in typed)
                        {
                            // WM_CHAR, as a key typed over the selection arrives
                            var message = Message.Create(typing.Handle, 0x0102, (IntPtr)key, IntPtr.Zero);
                            // WndProc is protected, so each character message goes straight to it
                            // by reflection.
                            typeof(TextBox).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(typing, new object[] { message });
                        }
                        // Moving focus away is what commits the typed text; DoEvents lets the
                        // focus messages run before the text is read.
                        other.Focus();
                        UiTestHelper.DoEvents();
                        shown.Add(typing.Text);
                    }

                    Assert.Equal(new[] { "40", "100", "35", "7" }, shown);
                }
            });
        }

        [Fact]
        public void AValueOutsideMinimumAndMaximumIsRefusedAndTheOldValueKept()
        {
            UiTestHelper.Run(() =>
            {
                using (var upDown = new AdvancedNumericUpDown { Minimum = 1, Maximum = 10, Value = 4 })
                {
                    // No exception escapes the setter; the value outside 1 to 10 is simply
                    // dropped.
                    upDown.Value = 11;

                    Assert.Equal(4, upDown.Value);
                }
            });
        }

        [Fact]
        public void TextBoxPassesTextAndSelectionToItsInnerTextBoxAndDrawsTheSkinBorder()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (ExtraSkinProvider.AsDefault(new AdvancedSkinTextBox { LineColor = Color.Red, Radius = 0, ForeColor = Color.Navy }))
                using (var form = new Form())
                {
                    var box = new AdvancedTextBox { Width = 120 };
                    form.Controls.Add(box);
                    UiTestHelper.Show(form);
                    AdvancedSkinManager.ApplySkinForItem(box);
                    string changed = null;
                    // The sender is the inner TextBox, so the event is raised from it and
                    // forwarded.
                    box.TextChanged += (s, e) => changed = ((TextBox)s).Text;

                    box.Text = "hello";
                    box.AppendText(" world");
                    // Starts at character 6 and takes 5 characters, which is "world" in "hello
                    // world".
                    box.Select(6, 5);

                    Assert.Equal("hello world", box.TextBox.Text);
                    Assert.Equal("hello world", changed);
                    Assert.Equal("world", box.SelectedText);
                    Assert.Equal(Color.Navy, box.TextBox.ForeColor);
                    // With Radius 0 there is no padding, so the outer height equals the inner
                    // box's height.
                    Assert.Equal(box.TextBox.Height, box.Height);
                    // x = 1 at mid-height falls on the red border line drawn by the skin.
                    Assert.Equal(Color.Red.ToArgb(), UiTestHelper.Paint(box).GetPixel(1, box.Height / 2).ToArgb());
                }
            });
        }

        [Fact]
        public void TextBoxHeightFollowsTheInnerTextBoxPlusTheRadiusPadding()
        {
            UiTestHelper.Run(() =>
            {
                using (var box = new AdvancedTextBox())
                {
                    // The radius becomes padding on every side, so the height grows by 5 top plus
                    // 5 bottom, which is 10.
                    box.Radius = 5;

                    Assert.Equal(new Padding(5), box.Padding);
                    Assert.Equal(box.TextBox.Height + 10, box.Height);
                }
            });
        }

        /// <summary>
        /// Busy-waits while running DoEvents so timers and input messages are processed; it returns
        /// after at least the given time.
        /// </summary>
        private static void Pump(int milliseconds)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                UiTestHelper.DoEvents();
            }
        }
    }
}
