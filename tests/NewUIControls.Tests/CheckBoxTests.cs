/*
 * Checks AdvancedCheckBox and AdvancedRadioButton through small subclasses that raise the
 * protected mouse handlers directly. The check box tests cover the events a click raises and their
 * order, the state cycle in plain and advanced modes, vetoes by CheckedChanging and by disabling,
 * and which skin strip is painted for each state. The radio button test checks that checking one
 * button unchecks only the buttons with the same parent.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NewUIControls.SkinComponents;
using Xunit;

namespace NewUIControls.Tests
{
    public class CheckBoxTests
    {
        private class ClickedCheckBox : AdvancedCheckBox
        {
            /// <summary>
            /// Each click is a mouse down followed by a mouse up at (5, 5).
            /// </summary>
            public void Click(int times)
            {
                for (int i = 0; i < times; i++)
                {
                    OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                    OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                }
            }
        }

        private class ClickedRadioButton : AdvancedRadioButton
        {
            /// <summary>
            /// A mouse down alone is expected to check the radio button.
            /// </summary>
            public void Click()
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            }
        }

        [Fact]
        public void AClickChecksRaisesTheEventsAndPaintsTheCheckedSkinImage()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var form = new Form())
                {
                    var box = new ClickedCheckBox { Text = "Loop", Size = new Size(100, 23) };
                    form.Controls.Add(box);
                    UiTestHelper.Show(form);
                    // The unchecked strip is filled with red and the checked strip with blue, so
                    // one painted pixel shows which strip is drawn for the current state.
                    box.ApplySkin(new AdvancedSkinCheckBox
                    {
                        ControlName = "CheckBoxTestsStrip",
                        Font = SystemFonts.DefaultFont,
                        StateImage = SkinStrip.Make(13, 13, Color.Red, Color.Red, Color.Red, Color.Red, Color.Red),
                        StateXImage = SkinStrip.Make(13, 13, Color.Blue, Color.Blue, Color.Blue, Color.Blue, Color.Blue)
                    });
                    var events = new List<string>();
                    box.CheckedChanged += (s, e) => events.Add("Checked " + box.Checked);
                    box.CheckStateChanged += (s, e) => events.Add("CheckState " + box.CheckState);

                    Assert.Equal(Color.Red.ToArgb(), UiTestHelper.Paint(box).GetPixel(7, 11).ToArgb());
                    box.Click(1);

                    // CheckedChanged is expected before CheckStateChanged.
                    Assert.Equal(new[] { "Checked True", "CheckState Checked" }, events);
                    Assert.Equal(Color.Blue.ToArgb(), UiTestHelper.Paint(box).GetPixel(7, 11).ToArgb());
                }
            });
        }

        /// <summary>
        /// Plain mode toggles between Unchecked and Checked, and sends Indeterminate to Unchecked.
        /// Advanced mode goes from Unchecked to Indeterminate, and three clicks bring it back to
        /// Unchecked. Checked is true for every state except Unchecked.
        /// </summary>
        [Theory]
        [InlineData(false, CheckState.Unchecked, 1, CheckState.Checked)]
        [InlineData(false, CheckState.Indeterminate, 1, CheckState.Unchecked)]
        [InlineData(true, CheckState.Unchecked, 1, CheckState.Indeterminate)]
        [InlineData(true, CheckState.Unchecked, 3, CheckState.Unchecked)]
        public void ClicksStepThroughTheStatesOfTheMode(bool advanced, CheckState start, int clicks, CheckState expected)
        {
            UiTestHelper.Run(() =>
            {
                using (var box = new ClickedCheckBox { CheckChangeAdvanced = advanced, CheckState = start })
                {
                    box.Click(clicks);
                    Assert.Equal(expected, box.CheckState);
                    Assert.Equal(expected != CheckState.Unchecked, box.Checked);
                }
            });
        }

        /// <summary>
        /// Three ways keep the box unchecked: a cancelled click, a click on a disabled box, and a
        /// cancelled assignment to CheckState. None of them raises a changed event.
        /// </summary>
        [Theory]
        [InlineData(true, false, false)]
        [InlineData(false, true, false)]
        [InlineData(true, false, true)]
        public void ACancelledChangingOrADisabledBoxKeepsTheState(bool cancel, bool disabled, bool setState)
        {
            UiTestHelper.Run(() =>
            {
                using (var box = new ClickedCheckBox { Enabled = !disabled })
                {
                    int changed = 0;
                    box.CheckedChanging += (s, e) => e.Cancel = cancel;
                    box.CheckedChanged += (s, e) => changed++;
                    box.CheckStateChanged += (s, e) => changed++;

                    if (setState)
                    {
                        box.CheckState = CheckState.Checked;
                    }
                    else
                    {
                        box.Click(1);
                    }

                    Assert.False(box.Checked);
                    Assert.Equal(CheckState.Unchecked, box.CheckState);
                    Assert.Equal(0, changed);
                }
            });
        }

        [Fact]
        public void CheckingARadioButtonUnchecksOnlyItsSiblingsAndAClickNeverUnchecks()
        {
            UiTestHelper.Run(() =>
            {
                using (var form = new Form())
                {
                    // first and second share the form as parent, while elsewhere sits in a panel
                    // and starts checked too.
                    var first = new ClickedRadioButton { Checked = true };
                    var second = new ClickedRadioButton();
                    var elsewhere = new ClickedRadioButton { Checked = true };
                    var panel = new Panel();
                    panel.Controls.Add(elsewhere);
                    form.Controls.AddRange(new Control[] { first, second, panel });

                    // Checking second unchecks first but not elsewhere, whose parent differs.
                    second.Click();
                    Assert.False(first.Checked);
                    Assert.True(second.Checked);
                    Assert.True(elsewhere.Checked);

                    // Clicking a checked radio button leaves it checked. Setting first's
                    // CheckState in code unchecks second, just as a click would.
                    second.Click();
                    Assert.True(second.Checked);
                    first.CheckState = CheckState.Checked;
                    Assert.False(second.Checked);
                }
            });
        }
    }
}
