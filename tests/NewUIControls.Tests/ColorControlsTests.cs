/*
 * Tests the colour combo boxes and the colour preview: palette selection and naming, the
 * transparent and other-colour entries, and what a click on the preview opens and reports. Tests
 * that would open a modal colour dialog first start CloseDialogs. Its timer closes every other
 * form while the dialog's own message loop runs, so the blocking call returns, and the recorded
 * names show how many dialogs appeared. Painted or captured pixels confirm that the chosen colour
 * is actually drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace NewUIControls.Tests
{
    public class ColorControlsTests
    {
        private class ClickedPreview : AdvancedColorPreview
        {
            public void Click()
            {
                // Raises a left click at (5, 5) directly, without a mouse down or up.
                OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            }
        }

        /// <summary>
        /// Closes every form but the given one from a timer, as a user closes a modal dialog.
        /// </summary>
        private static Timer CloseDialogs(Form keep, List<string> closed)
        {
            // Ticks every 200 milliseconds once started. The ticks are handled by whichever
            // message loop is running, including the one a modal dialog runs, and stop when the
            // caller disposes the timer.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // The forms are copied to a list first, because closing one changes
                // Application.OpenForms while it is being enumerated.
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != keep).ToList())
                {
                    closed.Add(dialog.GetType().Name);
                    dialog.Close();
                }
            };
            timer.Start();
            return timer;
        }

        [Fact]
        public void ACommonPaletteColorIsSelectedAndDrawnWithTheNameAskedFor()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var form = new Form())
                {
                    var combo = new ColorComboBox { ColorsType = EColorsType.Common };
                    var asked = new List<Color>();
                    // The handler records each colour the combo asks a name for and gives it the
                    // name 'mine'.
                    combo.ColorNameNeeding += (s, e) => { asked.Add(e.Color); e.ColorName = "mine"; };
                    form.Controls.Add(combo);
                    UiTestHelper.Show(form);

                    combo.SelectedColor = Color.Crimson;
                    // Pending messages are processed so the selection is painted before the
                    // control is captured.
                    UiTestHelper.DoEvents();

                    Assert.Equal(Color.Crimson, combo.SelectedItem);
                    Assert.Equal(Color.Crimson, combo.SelectedColor);
                    Assert.Contains(Color.Crimson, asked);
                    Assert.Equal(Color.Crimson.ToArgb(), UiTestHelper.Capture(combo).GetPixel(12, 10).ToArgb());
                }
            });
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AColorOffTheListTakesTheOtherEntryOnlyWhenAllowed(bool allowOther)
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                // With transparent allowed, Transparent is listed after the two palette colours.
                using (var combo = new AdvancedColorComboBox { IsAllowTransparentColor = true })
                {
                    combo.Colors = new List<Color> { Color.Red, Color.Blue };
                    combo.IsAllowOtherColor = allowOther;
                    combo.SelectedColor = Color.Blue;

                    // Gold and Silver are off the list. When other colours are allowed, each one
                    // takes the single other entry, so Gold is replaced, Silver remains as the
                    // fourth item and OtherColor follows it. When they are not allowed, the
                    // off-list colours are ignored, Blue stays selected and OtherColor keeps
                    // White.
                    combo.SelectedColor = Color.Gold;
                    combo.SelectedColor = Color.Blue;
                    combo.SelectedColor = Color.Silver;

                    var expected = new List<object> { Color.Red, Color.Blue, Color.Transparent };
                    if (allowOther)
                    {
                        expected.Add(Color.Silver);
                    }
                    Assert.Equal(expected, combo.Items.Cast<object>());
                    Assert.Equal(allowOther ? Color.Silver : Color.Blue, combo.SelectedItem);
                    Assert.Equal(allowOther ? Color.Silver : Color.White, combo.OtherColor);
                }
            });
        }

        [Fact]
        public void ChoosingTheOtherEntryOpensTheColorDialogAndKeepsItsColor()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var form = new Form())
                {
                    // The items are Red, Transparent and the other entry, at indexes 0, 1 and 2.
                    var combo = new AdvancedColorComboBox { IsAllowTransparentColor = true, IsAllowOtherColor = true, Colors = new List<Color> { Color.Red } };
                    form.Controls.Add(combo);
                    UiTestHelper.Show(form);
                    combo.OtherColor = Color.Gold;
                    var closed = new List<string>();

                    using (CloseDialogs(form, closed))
                    {
                        // Picking Transparent opens no dialog.
                        combo.SelectedIndex = 1;
                        Assert.Empty(closed);
                        Assert.Equal(Color.Transparent, combo.SelectedColor);

                        // Picking the other entry opens the colour dialog. The timer closes it,
                        // and the selection becomes the other colour, Gold, unchanged by the
                        // closed dialog.
                        combo.SelectedIndex = 2;
                    }

                    Assert.Single(closed);
                    Assert.Equal(Color.Gold, combo.SelectedColor);
                }
            });
        }

        [Fact]
        public void AClickPaintsTheColorAHandlerChoosesWithoutTheDialog()
        {
            UiTestHelper.Run(() =>
            {
                using (var preview = new ClickedPreview { Size = new Size(30, 20), Color = Color.Red })
                {
                    var picked = new List<Color>();
                    // Setting UseOwnSelection with a proposed colour replaces the dialog. The
                    // preview takes Green directly and ColorPicked is not raised, so picked holds
                    // only the Red passed in.
                    preview.BeforeColorPicked += (s, e) =>
                    {
                        picked.Add(e.CurrentColor);
                        e.UseOwnSelection = true;
                        e.ProposedColor = Color.Green;
                    };
                    preview.ColorPicked += (s, e) => picked.Add(e.NewColor);

                    preview.Click();

                    Assert.Equal(new[] { Color.Red }, picked);
                    Assert.Equal(Color.Green, preview.Color);
                    Assert.Equal(Color.Green.ToArgb(), UiTestHelper.Paint(preview).GetPixel(15, 10).ToArgb());
                }
            });
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AClickOpensTheDialogAndReportsThePickOnlyWhilePickingIsAllowed(bool allowed)
        {
            UiTestHelper.Run(() =>
            {
                using (var form = new Form())
                {
                    // IsAllowColorPick decides whether a click opens the dialog at all.
                    var preview = new ClickedPreview { Size = new Size(30, 20), Color = Color.Red, IsAllowColorPick = allowed };
                    form.Controls.Add(preview);
                    UiTestHelper.Show(form);
                    var closed = new List<string>();
                    var picked = new List<string>();
                    preview.ColorPicked += (s, e) => picked.Add(e.OldColor.Name + ">" + e.NewColor.Name);

                    using (CloseDialogs(form, closed))
                    {
                        preview.Click();
                    }

                    // When picking is allowed, one dialog opens and is closed by the timer,
                    // ColorPicked reports Red to Red, and the preview still paints red at its
                    // centre. When it is not allowed, no dialog opens, no event is raised, and the
                    // centre pixel is expected not to be red.
                    Assert.Equal(allowed ? 1 : 0, closed.Count);
                    Assert.Equal(allowed ? new[] { "Red>Red" } : new string[0], picked);
                    Assert.Equal(allowed, UiTestHelper.Paint(preview).GetPixel(15, 10).ToArgb() == Color.Red.ToArgb());
                }
            });
        }
    }
}
