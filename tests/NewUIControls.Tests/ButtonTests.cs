/*
 * Tests the skinnable button and main button by building them on forms, clicking, keying and
 * painting them. The tests then read the results: events raised, Selected, the form's
 * DialogResult, designer serialization, size and fonts, and painted pixels. SkinStrip makes skins
 * whose frames are solid colours in state order, so one pixel of a painted button names the frame
 * that was drawn. KeyedButton feeds a key through OnKeyDown and then ProcessDialogKey. Paint tests
 * place the cursor before painting, because hover can change the frame that is drawn.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NewUIControls.SkinComponents;
using Xunit;

namespace NewUIControls.Tests
{
    /// <summary>
    /// Skin strips whose frames each have a colour of their own, so a paint shows which frame was drawn.
    /// </summary>
    internal static class SkinStrip
    {
        /// <summary>
        /// Index i is the colour of frame i, in the order States lists them: Normal, MouseOver,
        /// MouseDown, Disabled, Selected.
        /// </summary>
        public static readonly Color[] StateColors = { Color.Red, Color.Lime, Color.Blue, Color.Gray, Color.Yellow };

        public static Bitmap Make(int frameWidth, int height, params Color[] frames)
        {
            // Frames lie side by side, so five frames 40 wide make a 200 x 30 strip, with frame i
            // filling x from i * 40.
            var strip = new Bitmap(frameWidth * frames.Length, height);
            using (Graphics graphics = Graphics.FromImage(strip))
            {
                for (int i = 0; i < frames.Length; i++)
                {
                    using (var brush = new SolidBrush(frames[i]))
                    {
                        graphics.FillRectangle(brush, i * frameWidth, 0, frameWidth, height);
                    }
                }
            }
            return strip;
        }

        /// <summary>
        /// A button skin over a five-state strip, with the fixed borders the default skin has: Mono's
        /// GDI+ samples past the source frame when it stretches a part, so tests read the fixed parts.
        /// </summary>
        public static AdvancedSkinButton Button(string name, int frameWidth, int height)
        {
            // ScalePadding marks 10 px left and right and 5 px top and bottom as fixed borders.
            // The paint tests read x = 5, inside the left border, so they see an unstretched frame
            // pixel.
            return new AdvancedSkinButton { ControlName = name, StateImage = Make(frameWidth, height, StateColors), ScalePadding = new Padding(10, 5, 10, 5), Font = new Font("Arial", 8f) };
        }
    }

    public class ButtonTests
    {
        private class KeyedButton : AdvancedButton
        {
            public void Key(Keys key)
            {
                // Both protected steps are called in order, so the test holds whether the button
                // handles a key in OnKeyDown or in ProcessDialogKey.
                OnKeyDown(new KeyEventArgs(key));
                ProcessDialogKey(key);
            }
        }

        [Fact]
        public void PerformClickRaisesClickTogglesSelectedAndSetsTheFormsDialogResult()
        {
            UiTestHelper.Run(() =>
            {
                using (var form = new Form())
                {
                    // SelectOnEachClick makes each click toggle Selected, so two clicks end
                    // unselected after two SelectedChanged events.
                    var button = new AdvancedButton { Caption = "OK", DialogResult = DialogResult.OK, SelectOnEachClick = true };
                    form.Controls.Add(button);
                    UiTestHelper.Show(form);
                    int clicks = 0, selectedChanges = 0;
                    button.Click += (s, e) => clicks++;
                    button.SelectedChanged += (s, e) => selectedChanges++;

                    button.PerformClick();

                    Assert.Equal(DialogResult.OK, form.DialogResult);
                    Assert.True(button.Selected);
                    // The caption is read back through Text as well.
                    Assert.Equal("OK", button.Text);
                    button.PerformClick();
                    Assert.False(button.Selected);
                    Assert.Equal(2, clicks);
                    Assert.Equal(2, selectedChanges);
                }
            });
        }

        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void PerformClickIsIgnoredWhileDisabledOrHidden(bool enabled, bool visible)
        {
            UiTestHelper.Run(() =>
            {
                // Each case breaks one condition, and a hidden or disabled button must neither
                // raise Click nor toggle Selected.
                var button = new AdvancedButton { Enabled = enabled, Visible = visible, SelectOnEachClick = true };
                int clicks = 0;
                button.Click += (s, e) => clicks++;
                button.PerformClick();
                Assert.Equal(0, clicks);
                Assert.False(button.Selected);
            });
        }

        public static TheoryData<string, int> States()
        {
            // Each state name is paired with its frame index in SkinStrip.StateColors.
            return new TheoryData<string, int> { { "Normal", 0 }, { "MouseOver", 1 }, { "MouseDown", 2 }, { "Disabled", 3 }, { "Selected", 4 } };
        }

        [Theory]
        [MemberData(nameof(States))]
        public void PaintsTheSkinFrameOfItsStateUnderItsImage(string state, int frame)
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var icon = SkinStrip.Make(8, 8, Color.Magenta))
                using (var form = new Form())
                {
                    // In a 60 x 30 button, the centred 8 x 8 magenta icon covers x 26 to 33 and y
                    // 11 to 18. So (30, 15) hits the icon, while (5, 15) lies in the skin's 10 px
                    // left border.
                    var button = new AdvancedButton { Size = new Size(60, 30), Image = icon, ImageAligment = ContentAlignment.MiddleCenter };
                    form.Controls.Add(button);
                    // The cursor is moved off before the form shows, so a pointer left over the
                    // form cannot paint the MouseOver frame in the other cases.
                    UiTestHelper.MoveCursorAway();
                    UiTestHelper.Show(form);
                    // Each skin frame is 40 x 30 against a 60 x 30 button, so the middle is
                    // stretched and only the borders are painted exactly.
                    button.ApplySkin(SkinStrip.Button("ButtonTestsStrip", 40, 30));
                    switch (state)
                    {
                        case "MouseOver":
                            Cursor.Position = button.PointToScreen(new Point(5, 5));
                            break;
                        case "MouseDown":
                            // RemoteControl lets the test set the MouseDown state through
                            // RemoteState without a real press.
                            button.RemoteControl = true;
                            button.RemoteState = EButtonState.MouseDown;
                            break;
                        case "Disabled":
                            button.Enabled = false;
                            break;
                        case "Selected":
                            button.Selected = true;
                            break;
                    }

                    using (Bitmap painted = UiTestHelper.Paint(button))
                    {
                        // The pixel inside the left border must carry the colour of the state's
                        // own frame.
                        Assert.Equal(SkinStrip.StateColors[frame].ToArgb(), painted.GetPixel(5, 15).ToArgb());
                        // A disabled button greys its image.
                        Assert.Equal(state != "Disabled", painted.GetPixel(30, 15).ToArgb() == Color.Magenta.ToArgb());
                    }
                }
            });
        }

        /// <summary>
        /// Enter reaches the accept button and Escape the cancel button; Space clicks the focused
        /// button, whose result is Yes. Blocking stops Enter and Space, yet Escape still reaches
        /// the cancel button. An empty name means nothing was clicked, so the form's result stays
        /// None.
        /// </summary>
        [Theory]
        [InlineData(Keys.Enter, false, "accept")]
        [InlineData(Keys.Enter, true, "")]
        [InlineData(Keys.Escape, true, "cancel")]
        [InlineData(Keys.Space, false, "button")]
        [InlineData(Keys.Space, true, "")]
        public void KeysReachTheFormsAcceptAndCancelButtonsUnlessBlocked(Keys key, bool block, string clicked)
        {
            UiTestHelper.Run(() =>
            {
                using (var form = new Form())
                {
                    var accept = new AdvancedButton { DialogResult = DialogResult.OK };
                    var cancel = new AdvancedButton { DialogResult = DialogResult.Cancel };
                    var button = new KeyedButton { BlockDefaultKeyBehavior = block, DialogResult = DialogResult.Yes };
                    form.Controls.AddRange(new Control[] { accept, cancel, button });
                    form.AcceptButton = accept;
                    form.CancelButton = cancel;
                    UiTestHelper.Show(form);
                    button.Focus();
                    // Reset after Show, so the assertion sees only what the key did.
                    form.DialogResult = DialogResult.None;

                    button.Key(key);

                    // The form's accept button is expected to be marked as the default button.
                    Assert.True(accept.IsDefault);
                    DialogResult expected = clicked == "accept" ? DialogResult.OK : clicked == "cancel" ? DialogResult.Cancel : clicked == "button" ? DialogResult.Yes : DialogResult.None;
                    Assert.Equal(expected, form.DialogResult);
                }
            });
        }

        [Fact]
        public void CaptionAndTextRaiseTextChanged()
        {
            UiTestHelper.Run(() =>
            {
                using (var button = new AdvancedButton())
                {
                    int changes = 0;
                    button.TextChanged += (s, e) => changes++;
                    button.Caption = "One";
                    button.Text = "Two";
                    // Caption and Text each raise TextChanged and share one value, so the later
                    // write to Text shows through Caption.
                    Assert.Equal(2, changes);
                    Assert.Equal("Two", button.Caption);
                }
            });
        }

        [Fact]
        public void TheDesignerKeepsADisabledColorOtherThanTheDefaultDimGray()
        {
            UiTestHelper.Run(() =>
            {
                using (var button = new AdvancedButton())
                {
                    PropertyDescriptor disabledColor = TypeDescriptor.GetProperties(button)["DisabledColor"];
                    // At its default DimGray the property is not serialized; any other colour,
                    // here White, is.
                    Assert.False(disabledColor.ShouldSerializeValue(button));
                    button.DisabledColor = Color.White;
                    Assert.True(disabledColor.ShouldSerializeValue(button));
                }
            });
        }

        /// <summary>
        /// Each style picks the caption font and whether the two-line image is shown. In every case
        /// the size comes from a 50 x 40 skin frame.
        /// </summary>
        [Theory]
        [InlineData(EMainButtonStyle.OneLineShort, 6f, FontStyle.Bold, false)]
        [InlineData(EMainButtonStyle.TwoLineLong, 5f, FontStyle.Bold, true)]
        [InlineData(EMainButtonStyle.OneLineExtra, 8f, FontStyle.Regular, true)]
        public void MainButtonTakesTheSkinsSizeAndItsStylesFontAndImage(EMainButtonStyle style, float fontSize, FontStyle fontStyle, bool twoLineImage)
        {
            UiTestHelper.Run(() =>
            {
                using (var oneLine = new Bitmap(4, 4))
                using (var twoLine = new Bitmap(4, 4))
                using (var button = new AdvancedMainButton { OneLineImage = oneLine, TwoLineImage = twoLine, MainButtonStyle = style })
                {
                    button.ApplySkin(SkinStrip.Button("MainButtonTestsStrip", 50, 40));

                    Assert.Equal(new Size(50, 40), button.Size);
                    Assert.Equal(fontSize, button.CaptionFont.Size);
                    Assert.Equal(fontStyle, button.CaptionFont.Style);
                    Assert.Same(twoLineImage ? twoLine : oneLine, button.Image);
                    // (60, 50) lies outside the 50 x 40 button, so the Normal frame is painted,
                    // and its red shows at the border pixel (5, 20).
                    Cursor.Position = button.PointToScreen(new Point(60, 50));
                    using (Bitmap painted = UiTestHelper.Paint(button))
                    {
                        Assert.Equal(Color.Red.ToArgb(), painted.GetPixel(5, 20).ToArgb());
                    }
                }
            });
        }
    }
}
