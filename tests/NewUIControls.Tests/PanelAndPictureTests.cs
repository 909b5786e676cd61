/*
 * Checks how the panel, picture, group box, progress bar, dummy and flow layout controls lay out
 * and paint, each on a shown form on the UI thread that UiTestHelper.Run provides.
 * ExtraSkinProvider puts a test's own skin elements into the default skin and makes that skin the
 * default until disposed. Skinned controls are given that skin through
 * AdvancedSkinManager.ApplySkinForItem. Each control is painted with DrawToBitmap, and single
 * pixels or pixel counts are compared by ARGB. TestImages supplies a two-colour source image and
 * the pixel counting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NewUIControls.Skin;
using NewUIControls.SkinComponents;
using Xunit;

namespace NewUIControls.Tests
{
    /// <summary>
    /// The default skin with the given elements put in place of (or next to) its own, as a program
    /// with a theme of its own supplies them.
    /// </summary>
    internal class ExtraSkinProvider : BaseSkinProvider
    {
        /// <summary>
        /// Each element is written under its ControlName, in array order. A later element with the
        /// same name overwrites an earlier one.
        /// </summary>
        private readonly AdvancedSkinControl[] _elements;
        /// <summary>
        /// The provider that was the default when AsDefault ran. It is put back on disposal.
        /// </summary>
        private IAdvancedSkinCollectionProvider _previous;

        private ExtraSkinProvider(params AdvancedSkinControl[] elements)
        {
            _elements = elements;
        }

        /// <summary>
        /// Makes such a skin the default one, as a program switching to its theme does, until
        /// disposed.
        /// </summary>
        public static IDisposable AsDefault(params AdvancedSkinControl[] elements)
        {
            var provider = new ExtraSkinProvider(elements) { _previous = AdvancedSkinManager.DefaultSkinProvider };
            AdvancedSkinManager.DefaultSkinProvider = provider;
            return provider;
        }

        protected override void Dispose(bool disposing)
        {
            // The default is restored only when this provider is still the default. A provider
            // installed later is left in place, and a finalizer call (disposing false) leaves the
            // static setting alone.
            if (disposing && AdvancedSkinManager.DefaultSkinProvider == this)
            {
                AdvancedSkinManager.DefaultSkinProvider = _previous;
            }
            base.Dispose(disposing);
        }

        protected override void OnInitializeCollection(AdvancedSkinCollection collection)
        {
            foreach (AdvancedSkinControl element in _elements)
            {
                collection.SkinElements[element.ControlName] = element;
            }
        }
    }

    internal static class TestImages
    {
        /// <summary>
        /// A 10 x 10 image, red on its left half and blue on its right.
        /// </summary>
        public static Bitmap RedAndBlue()
        {
            // The blue rectangle spans columns 5 to 9, so columns 0 to 4 stay red: 50 red pixels
            // and 50 blue.
            var image = new Bitmap(10, 10);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.Red);
                g.FillRectangle(Brushes.Blue, 5, 0, 5, 10);
            }
            return image;
        }

        public static int Count(Bitmap image, Color color)
        {
            return Count(image, color, new Rectangle(Point.Empty, image.Size));
        }

        /// <summary>
        /// Colours are compared by ARGB, so a named colour matches an unnamed pixel of the same
        /// value. An empty area counts 0, and the area must lie inside the image for GetPixel.
        /// </summary>
        public static int Count(Bitmap image, Color color, Rectangle area)
        {
            int count = 0;
            for (int y = area.Top; y < area.Bottom; y++)
            {
                for (int x = area.Left; x < area.Right; x++)
                {
                    if (image.GetPixel(x, y).ToArgb() == color.ToArgb())
                    {
                        count++;
                    }
                }
            }
            return count;
        }
    }

    public class PanelAndPictureTests
    {
        [Theory]
        [InlineData(typeof(AdvancedPanel))]
        [InlineData(typeof(AdvancedPictureEx))]
        public void PanelAndPictureExStretchTheSkinImageOverTheSizeTheSkinPrefers(Type type)
        {
            // The control should keep its width of 120 and take the height of 40. The 10-pixel
            // image is then stretched 12 times across: red covers x 0 to 59 and blue covers x 60
            // to 119, so x 15 is red and x 105 is blue.
            var skin = new AdvancedSkinPictureEx { PrefferedSize = new Size(0, 40) };
            skin.ImageRenderer.DefaultSkinImage = TestImages.RedAndBlue();
            UiTestHelper.Run(() =>
            {
                // Leaves the design mode that UIEnvironment starts in.
                UIEnvironment.SetRunningMode();
                using (ExtraSkinProvider.AsDefault(skin))
                using (var form = new Form())
                {
                    // Both inline types are made through their parameterless constructors, and
                    // each must implement IAdvancedControl for the cast below.
                    var control = (Control)Activator.CreateInstance(type);
                    ((IAdvancedControl)control).IsSkinAllowed = true;
                    control.Size = new Size(120, 60);
                    form.Controls.Add(control);
                    UiTestHelper.Show(form);

                    AdvancedSkinManager.ApplySkinForItem(control);
                    Bitmap painted = UiTestHelper.Paint(control);

                    Assert.Equal(new Size(120, 40), control.Size);
                    Assert.Equal(Color.Red.ToArgb(), painted.GetPixel(15, 20).ToArgb());
                    Assert.Equal(Color.Blue.ToArgb(), painted.GetPixel(105, 20).ToArgb());
                }
            });
        }

        [Fact]
        public void GroupBoxDrawsItsFrameAndCaptionInTheSkinColours()
        {
            // Radius 0 gives square corners, so the frame pixel can be checked by colour alone.
            // The large bold caption gives enough blue pixels to count.
            var skin = new AdvancedSkinGroupBox { LineColor = Color.Red, LineWidth = 3, Radius = 0, CaptionColor = Color.Blue, FontCaption = new Font(FontFamily.GenericSansSerif, 16, FontStyle.Bold) };
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (ExtraSkinProvider.AsDefault(skin))
                using (var form = new Form())
                {
                    var group = new AdvancedGroupBox { Text = "WM", BackColor = Color.White };
                    // Counts Paint events, so the test also proves that DrawToBitmap raised Paint.
                    int paintEvents = 0;
                    group.Paint += (s, e) => paintEvents++;
                    form.Controls.Add(group);
                    UiTestHelper.Show(form);

                    AdvancedSkinManager.ApplySkinForItem(group);
                    Bitmap painted = UiTestHelper.Paint(group);
                    Assert.NotEqual(0, paintEvents);

                    // The skin's line width must be copied onto the control.
                    Assert.Equal(3, group.LineWidth);
                    Assert.Equal(Color.Red.ToArgb(), painted.GetPixel(group.Width / 2, group.Height - 3).ToArgb());
                    Assert.NotEqual(0, TestImages.Count(painted, Color.Blue));
                }
            });
        }

        /// <summary>
        /// In the first two cases the LineWidth setter throws at once. In the third, LineWidth 1
        /// equals the default, so only Radius -1 throws. Either way both properties keep their
        /// defaults of 1 and 3.
        /// </summary>
        [Theory]
        [InlineData(-1, 3)]
        [InlineData(21, 3)]
        [InlineData(1, -1)]
        public void GroupBoxRefusesAFrameSizeOutOfRangeAndKeepsTheOldOne(int lineWidth, int radius)
        {
            UiTestHelper.Run(() =>
            {
                using (var group = new AdvancedGroupBox())
                {
                    Assert.Throws<ArgumentOutOfRangeException>(() =>
                    {
                        group.LineWidth = lineWidth;
                        group.Radius = radius;
                    });

                    Assert.Equal(1, group.LineWidth);
                    Assert.Equal(3, group.Radius);
                }
            });
        }

        /// <summary>
        /// A 100 x 100 image in a 200 x 200 box centres at x and y 50 to 149, so (100, 100) is
        /// green and (20, 20) is not. At 80 x 80 the box is smaller than the image, so the mode
        /// turns to Zoom.
        /// </summary>
        [Fact]
        public void PictureCappedAtFullSizeCentresASmallImageAndZoomsOnceTheBoxIsSmaller()
        {
            UiTestHelper.Run(() =>
            {
                using (var form = new Form())
                {
                    var image = new Bitmap(100, 100);
                    using (Graphics g = Graphics.FromImage(image))
                    {
                        g.Clear(Color.Green);
                    }
                    // StretchImage is set first, so the switch to CenterImage must come from the
                    // constraint.
                    var picture = new AdvancedPicture { Size = new Size(200, 200), SizeMode = PictureBoxSizeMode.StretchImage, Image = image };
                    form.Controls.Add(picture);
                    UiTestHelper.Show(form);

                    picture.ConstraintZoomTo100Percents = true;
                    Bitmap painted = UiTestHelper.Paint(picture);
                    Assert.Equal(PictureBoxSizeMode.CenterImage, picture.SizeMode);
                    Assert.Equal(Color.Green.ToArgb(), painted.GetPixel(100, 100).ToArgb());
                    Assert.NotEqual(Color.Green.ToArgb(), painted.GetPixel(20, 20).ToArgb());

                    picture.Size = new Size(80, 80);
                    Assert.Equal(PictureBoxSizeMode.Zoom, picture.SizeMode);
                }
            });
        }

        /// <summary>
        /// The image is wider than the box (300), taller than it (100 x 300), or exactly as wide
        /// (200). In every case Zoom is expected, even for the image that matches the box on one
        /// side.
        /// </summary>
        [Theory]
        [InlineData(300, 100)]
        [InlineData(100, 300)]
        [InlineData(200, 100)]
        public void PictureCappedAtFullSizeZoomsAnImageAsWideOrAsHighAsTheBox(int width, int height)
        {
            UiTestHelper.Run(() =>
            {
                using (var picture = new AdvancedPicture { Size = new Size(200, 200), Image = new Bitmap(width, height) })
                {
                    picture.ConstraintZoomTo100Percents = true;

                    Assert.Equal(PictureBoxSizeMode.Zoom, picture.SizeMode);
                }
            });
        }

        [Fact]
        public void ProgressBarShowsItsValueOnASkinnedForm()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var form = new Form())
                {
                    var bar = new AdvancedProgressBar { Size = new Size(200, 20), Value = 50 };
                    form.Controls.Add(bar);
                    UiTestHelper.Show(form);

                    // The skin is applied to the form, not the bar, so it must reach the child.
                    AdvancedSkinManager.ApplySkinForItem(form);
                    Bitmap painted = UiTestHelper.Paint(bar);

                    Assert.Equal(50, bar.Value);
                    // With the value 50 set, x 50 and x 150 lie on either side of the bar's
                    // middle. The two pixels must differ if the bar paints its value.
                    Assert.NotEqual(painted.GetPixel(50, 10), painted.GetPixel(150, 10));
                }
            });
        }

        [Fact]
        public void DummyShowsItsParentThrough()
        {
            UiTestHelper.Run(() =>
            {
                using (var form = new Form())
                {
                    var panel = new Panel { BackColor = Color.Red, Dock = DockStyle.Fill };
                    // The dummy sets no colour of its own, so its centre pixel must come from the
                    // red parent.
                    var dummy = new AdvancedDummy { Size = new Size(40, 40) };
                    panel.Controls.Add(dummy);
                    form.Controls.Add(panel);
                    UiTestHelper.Show(form);

                    Assert.Equal(Color.Red.ToArgb(), UiTestHelper.Paint(dummy).GetPixel(20, 20).ToArgb());
                }
            });
        }

        [Fact]
        public void FlowLayoutPanelPaintsNothingWhileInitialising()
        {
            UiTestHelper.Run(() =>
            {
                using (var form = new Form())
                {
                    var flow = new AdvancedFlowLayoutPanel { BackColor = Color.Red, Size = new Size(200, 50) };
                    form.Controls.Add(flow);
                    // BeginInit comes before Show, so the first paint happens while the panel is
                    // still initialising.
                    flow.BeginInit();
                    UiTestHelper.Show(form);

                    Bitmap during = UiTestHelper.Paint(flow);
                    flow.EndInit();

                    // A new Bitmap starts fully transparent, so alpha 0 means nothing was drawn
                    // there. After EndInit the same pixel must be red.
                    Assert.Equal(0, during.GetPixel(100, 40).A);
                    Assert.Equal(Color.Red.ToArgb(), UiTestHelper.Paint(flow).GetPixel(100, 40).ToArgb());
                }
            });
        }
    }
}
