/*
 * Checks how the label classes paint, mostly under a skin. The skin is installed as the default
 * through ExtraSkinProvider and applied after the form is shown, and then the painted bitmap is
 * scanned for exact colours. Each colour marks one source: blue is skin text, red or green is a
 * shadow, lime is disabled text and black is the label's own colour. Counting the pixels of a
 * colour therefore shows which source drew. Outline labels are painted without a skin, and the
 * link label test changes the shared right-to-left setting and restores it in finally.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NewUIControls.Helpers;
using NewUIControls.SkinComponents;
using NewUIControls.StandardControls;
using Xunit;

namespace NewUIControls.Tests
{
    public class LabelTests
    {
        private static readonly Font BigFont = new Font(FontFamily.GenericSansSerif, 20, FontStyle.Bold);

        /// <summary>
        /// Blue text, lime disabled text and a fully opaque red shadow offset 3 pixels right and
        /// down, so each part of the painting has its own colour.
        /// </summary>
        private static AdvancedSkinLabel RedShadowSkin()
        {
            return new AdvancedSkinLabel
            {
                Font = BigFont,
                ForeColor = Color.Blue,
                DisabledColor = Color.Lime,
                TextShadowProvider = new TextShadowProvider { UseShadow = true, ShadowColor = Color.Red, ShadowOffset = new Point(3, 3), ShadowOpaque = 255 }
            };
        }

        /// <summary>
        /// Shows a white label skinned with <paramref name="skin"/>, lets the caller change it, and
        /// returns its painting.
        /// </summary>
        private static Bitmap ShowSkinned<T>(T label, AdvancedSkinControl skin, Action<T> change = null) where T : Label, IAdvancedControl
        {
            // Set inside the Run delegate and returned after it, so the bitmap outlives the form
            // and the label.
            Bitmap painted = null;
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                // The skin stays the default only for the using block in which this label is set
                // up and painted.
                using (ExtraSkinProvider.AsDefault(skin))
                using (var form = new Form())
                {
                    label.Text = "WM";
                    label.AutoSize = false;
                    label.Size = new Size(120, 50);
                    label.BackColor = Color.White;
                    form.Controls.Add(label);
                    UiTestHelper.Show(form);
                    // The skin is applied after showing and before change runs, so change can
                    // override what the skin set.
                    AdvancedSkinManager.ApplySkinForItem(label);
                    if (change != null)
                    {
                        change(label);
                    }
                    painted = UiTestHelper.Paint(label);
                }
            });
            return painted;
        }

        /// <summary>
        /// The skin's own Font object must replace the label's font, and its blue text and red
        /// shadow must replace the label's black, leaving no black pixels.
        /// </summary>
        [Fact]
        public void LabelDrawsItsTextInTheSkinFontAndColourOverTheSkinShadow()
        {
            var skin = RedShadowSkin();
            var label = new AdvancedLabel { Font = SystemFonts.DefaultFont, ForeColor = Color.Black };

            Bitmap painted = ShowSkinned(label, skin);

            Assert.Same(skin.Font, label.Font);
            Assert.NotEqual(0, TestImages.Count(painted, Color.Blue));
            Assert.NotEqual(0, TestImages.Count(painted, Color.Red));
            Assert.Equal(0, TestImages.Count(painted, Color.Black));
        }

        /// <summary>
        /// A label with its own green shadow keeps it over the skin's red one; setting
        /// TextShadowProviderDisabled after skinning makes the red shadow appear instead.
        /// </summary>
        [Fact]
        public void TheLabelsOwnShadowWinsOverTheSkinsUntilReset()
        {
            Bitmap own = ShowSkinned(GreenShadowLabel(), RedShadowSkin());
            Bitmap reset = ShowSkinned(GreenShadowLabel(), RedShadowSkin(), l => l.TextShadowProviderDisabled = true);

            Assert.NotEqual(0, TestImages.Count(own, Color.Green));
            Assert.Equal(0, TestImages.Count(own, Color.Red));
            Assert.Equal(0, TestImages.Count(reset, Color.Green));
            Assert.NotEqual(0, TestImages.Count(reset, Color.Red));
        }

        private static AdvancedLabel GreenShadowLabel()
        {
            var label = new AdvancedLabel();
            label.TextShadowProvider.UseShadow = true;
            label.TextShadowProvider.ShadowColor = Color.Green;
            label.TextShadowProvider.ShadowOffset = new Point(3, 3);
            label.TextShadowProvider.ShadowOpaque = 255;
            return label;
        }

        /// <summary>
        /// FontSizeOffset 6 enlarges the text beyond the skin font; the rightmost red column must
        /// lie 1 to 5 pixels right of the rightmost blue one, which holds only if the shadow uses
        /// the same enlarged font, shifted by its 3-pixel offset.
        /// </summary>
        [Fact]
        public void TheShadowIsDrawnInTheOffsetFontOfTheText()
        {
            Bitmap painted = ShowSkinned(new AdvancedLabel(), RedShadowSkin(), l => l.FontSizeOffset = 6);

            // Scans one-pixel-wide columns and returns the last x that holds the colour, or -1
            // when the colour is absent.
            Func<Color, int> right = color =>
            {
                int last = -1;
                for (int x = 0; x < painted.Width; x++)
                {
                    if (TestImages.Count(painted, color, new Rectangle(x, 0, 1, painted.Height)) > 0)
                    {
                        last = x;
                    }
                }
                return last;
            };
            Assert.InRange(right(Color.Red) - right(Color.Blue), 1, 5);
        }

        /// <summary>
        /// Disabling after skinning must draw only lime text: no blue text and no red shadow.
        /// </summary>
        [Fact]
        public void ADisabledLabelDrawsInItsDisabledColourWithoutShadow()
        {
            Bitmap painted = ShowSkinned(new AdvancedLabel(), RedShadowSkin(), l => l.Enabled = false);

            Assert.NotEqual(0, TestImages.Count(painted, Color.Lime));
            Assert.Equal(0, TestImages.Count(painted, Color.Blue));
            Assert.Equal(0, TestImages.Count(painted, Color.Red));
        }

        /// <summary>
        /// The skin image must be stretched over the whole 120 by 50 label: red near the left at
        /// (15, 25), blue near the right at (105, 25), with black text still drawn on top.
        /// </summary>
        [Fact]
        public void LabelExDrawsTheSkinImageStretchedBehindItsText()
        {
            var skin = new AdvancedSkinLabelEx { Font = BigFont, ForeColor = Color.Black, TextAlignment = ContentAlignment.MiddleCenter };
            skin.ImageRenderer.DefaultSkinImage = TestImages.RedAndBlue();

            Bitmap painted = ShowSkinned(new AdvancedLabelEx { IsSkinAllowed = true }, skin);

            Assert.Equal(Color.Red.ToArgb(), painted.GetPixel(15, 25).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), painted.GetPixel(105, 25).ToArgb());
            Assert.NotEqual(0, TestImages.Count(painted, Color.Black));
        }

        /// <summary>
        /// A zero side in the skin's PrefferedSize keeps the 120 by 50 that ShowSkinned set on that
        /// side: (0, 40) gives 120 by 40 and (90, 0) gives 90 by 50.
        /// </summary>
        [Theory]
        [InlineData(0, 40, 120, 40)]
        [InlineData(90, 0, 90, 50)]
        public void AZeroSideOfTheLabelExSkinsPreferredSizeKeepsThatSide(int width, int height, int expectedWidth, int expectedHeight)
        {
            var skin = new AdvancedSkinLabelEx { PrefferedSize = new Size(width, height) };
            var label = new AdvancedLabelEx { IsSkinAllowed = true };

            ShowSkinned(label, skin);

            Assert.Equal(new Size(expectedWidth, expectedHeight), label.Size);
        }

        /// <summary>
        /// Divides the 180 by 90 label into a 3 by 3 grid of 60 by 30 cells; every blue text pixel
        /// must fall in the cell TextAlign names, for example MiddleCenter is column 1, row 1, the
        /// cell at (60, 30).
        /// </summary>
        [Theory]
        [InlineData(ContentAlignment.TopLeft, 0, 0)]
        [InlineData(ContentAlignment.MiddleCenter, 1, 1)]
        [InlineData(ContentAlignment.BottomRight, 2, 2)]
        public void OutlineLabelDrawsItsTextWhereTextAlignPutsIt(ContentAlignment align, int column, int row)
        {
            Bitmap painted = null;
            UiTestHelper.Run(() =>
            {
                using (var label = new AdvancedOutlineLabel { Text = "WM", Font = BigFont, Size = new Size(180, 90), BackColor = Color.White, ForeColor = Color.Blue, OutlineColor = Color.Red, TextAlign = align })
                {
                    painted = UiTestHelper.Paint(label);
                }
            });

            Rectangle third = new Rectangle(column * 60, row * 30, 60, 30);
            // The count inside the cell must equal the count over the whole bitmap, so no blue
            // pixel lies outside it.
            Assert.Equal(TestImages.Count(painted, Color.Blue), TestImages.Count(painted, Color.Blue, third));
        }

        /// <summary>
        /// With a transparent fore colour the red outline must still be painted.
        /// </summary>
        [Fact]
        public void OutlineLabelWithATransparentForeColourShowsItsOutlineColour()
        {
            Bitmap painted = null;
            UiTestHelper.Run(() =>
            {
                using (var label = new AdvancedOutlineLabel { Text = "WM", Font = BigFont, Size = new Size(120, 50), BackColor = Color.White, ForeColor = Color.Transparent, OutlineColor = Color.Red })
                {
                    painted = UiTestHelper.Paint(label);
                }
            });

            Assert.NotEqual(0, TestImages.Count(painted, Color.Red));
        }

        /// <summary>
        /// A link label without its own IsRightToLeft follows LanguageOptions and takes a changed
        /// value after being hidden and shown again, while one set to No stays No.
        /// </summary>
        [Fact]
        public void LinkLabelTakesRightToLeftFromTheLanguageUnlessSetItself()
        {
            UiTestHelper.Run(() =>
            {
                using (var form = new Form())
                {
                    try
                    {
                        LanguageOptions.SetRightToLeft(true);
                        var inherit = new AdvancedLinkLabel();
                        var own = new AdvancedLinkLabel { IsRightToLeft = RightToLeft.No };
                        form.Controls.AddRange(new Control[] { inherit, own });
                        UiTestHelper.Show(form);
                        Assert.Equal(RightToLeft.Yes, inherit.RightToLeft);

                        LanguageOptions.SetRightToLeft(false);
                        // Hiding and showing again is what the test uses to make the label read
                        // the changed language setting.
                        inherit.Hide();
                        inherit.Show();

                        Assert.Equal(RightToLeft.No, inherit.RightToLeft);
                        Assert.Equal(RightToLeft.No, own.RightToLeft);
                    }
                    finally
                    {
                        // Resets the setting even when an assertion fails, because the setting
                        // lives outside this form.
                        LanguageOptions.SetRightToLeft(false);
                    }
                }
            });
        }
    }
}
