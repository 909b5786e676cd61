/*
 * Tests how skinned menu strips, tool strips, context menus and floating tool strips draw, and how
 * a floating strip undocks. StateImage builds one image holding five solid frames, one per item
 * state. FramesDrawn then reports which frame colours appear inside an item's bounds, which tells
 * which state frame was painted. WithSkinnedStrip puts a strip on a shown form and makes the given
 * skin elements the default for the duration of one test. It then skins the form and runs the
 * checks. The magenta Plain image serves as the strip background, so a single pixel check proves
 * that the skin renderer drew it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NewUIControls.AdvancedMenuStrip;
using NewUIControls.AdvancedToolStrip;
using NewUIControls.SkinComponents;
using Xunit;
using AdvancedMenuStripControl = NewUIControls.AdvancedMenuStrip.AdvancedMenuStrip;
using AdvancedToolStripControl = NewUIControls.AdvancedToolStrip.AdvancedToolStrip;

namespace NewUIControls.Tests
{
    public class MenuAndToolStripTests
    {
        /// <summary>
        /// Frame colours of the state images below: normal, mouse over, mouse down, disabled, selected.
        /// </summary>
        private static readonly Color[] StateColours = { Color.Red, Color.Lime, Color.Blue, Color.Gray, Color.Yellow };

        /// <summary>
        /// Frame i fills x from i*30 to i*30+29 across the full 20 px height; the blue mouse-down
        /// frame, index 2, spans x 60 to 89.
        /// </summary>
        private static Bitmap StateImage()
        {
            var image = new Bitmap(30 * StateColours.Length, 20);
            using (Graphics g = Graphics.FromImage(image))
            {
                for (int i = 0; i < StateColours.Length; i++)
                {
                    using (var brush = new SolidBrush(StateColours[i]))
                    {
                        g.FillRectangle(brush, i * 30, 0, 30, 20);
                    }
                }
            }
            return image;
        }

        /// <summary>
        /// Indexes of the state frames whose colour shows in the area.
        /// </summary>
        private static int[] FramesDrawn(Bitmap painted, Rectangle area)
        {
            // Returns indexes in ascending order and counts a frame even if only one pixel of its
            // colour shows, so an item drawn in its normal state alone gives { 0 }.
            return Enumerable.Range(0, StateColours.Length).Where(i => TestImages.Count(painted, StateColours[i], area) > 0).ToArray();
        }

        /// <summary>
        /// A solid 10 by 10 image, used as a strip's default background image so its colour can be
        /// found in the painting.
        /// </summary>
        private static Bitmap Plain(Color colour)
        {
            var image = new Bitmap(10, 10);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(colour);
            }
            return image;
        }

        /// <summary>
        /// Shows a form holding <paramref name="strip"/>, skins it with the given elements and runs
        /// the test.
        /// </summary>
        private static void WithSkinnedStrip(ToolStrip strip, Action test, params AdvancedSkinControl[] skin)
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (ExtraSkinProvider.AsDefault(skin))
                using (var form = new Form())
                {
                    // The strip is added before the form is shown, so it has a window and a parent
                    // when the skin is applied after Show.
                    form.Controls.Add(strip);
                    UiTestHelper.Show(form);
                    AdvancedSkinManager.ApplySkinForItem(form);
                    test();
                }
            });
        }

        /// <summary>
        /// The strip draws through the skin's renderer, over the skin's magenta background, and the
        /// item in its normal frame.
        /// </summary>
        private static void AssertSkinned(ToolStrip strip, ToolStripRenderer renderer, ToolStripItem item)
        {
            Bitmap painted = UiTestHelper.Paint(strip);

            Assert.Same(renderer, strip.Renderer);
            // Samples a pixel 20 px from the right edge at mid-height, where the background shows
            // rather than an item.
            Assert.Equal(Color.Magenta.ToArgb(), painted.GetPixel(strip.Width - 20, strip.Height / 2).ToArgb());
            // Only the red normal frame may show in the item's bounds; any hover, down, disabled
            // or selected colour there fails the check.
            Assert.Equal(new[] { 0 }, FramesDrawn(painted, item.Bounds));
        }

        /// <summary>
        /// The menu item skin that supplies the state frames, with white text so the fore colour
        /// can be checked.
        /// </summary>
        private static AdvancedSkinMenuItem ItemSkin()
        {
            return new AdvancedSkinMenuItem { StateImage = StateImage(), ForeColor = Color.White };
        }

        /// <summary>
        /// File is given an Open child so that File has a drop-down to open.
        /// </summary>
        private static AdvancedMenuItem MenuWithFile(AdvancedMenuStripControl strip)
        {
            var file = new AdvancedMenuItem { Text = "File" };
            file.DropDownItems.Add(new AdvancedMenuItem { Text = "Open" });
            strip.Items.Add(file);
            return file;
        }

        [Fact]
        public void MenuStripAndItsItemsDrawTheSkinImagesThroughTheSkinRenderer()
        {
            var stripSkin = new AdvancedSkinMenuStrip { MenuRenderer = new AdvancedMenuRenderer() };
            stripSkin.ImageRenderer.DefaultSkinImage = Plain(Color.Magenta);
            var strip = new AdvancedMenuStripControl();
            AdvancedMenuItem file = MenuWithFile(strip);

            WithSkinnedStrip(strip, () =>
            {
                AssertSkinned(strip, stripSkin.MenuRenderer, file);
                // The item's fore colour comes from ItemSkin, not from the strip skin.
                Assert.Equal(Color.White, file.ForeColor);
            }, stripSkin, ItemSkin());
        }

        /// <summary>
        /// The cases are: an enabled, selected item draws the mouse-over frame (1); an open
        /// drop-down draws the mouse-down frame (2); a disabled item draws the disabled frame (3)
        /// even though it is selected.
        /// </summary>
        [Theory]
        [InlineData(true, false, 1)]
        [InlineData(true, true, 2)]
        [InlineData(false, false, 3)]
        public void MenuItemDrawsTheFrameOfItsState(bool enabled, bool open, int frame)
        {
            var strip = new AdvancedMenuStripControl();
            AdvancedMenuItem file = MenuWithFile(strip);

            WithSkinnedStrip(strip, () =>
            {
                file.Enabled = enabled;
                file.Select();
                if (open)
                {
                    file.ShowDropDown();
                }
                Bitmap painted = UiTestHelper.Paint(strip);
                // The drop-down is hidden after painting, so it does not stay open when the form
                // is disposed.
                file.HideDropDown();

                Assert.Equal(new[] { frame }, FramesDrawn(painted, file.Bounds));
            }, ItemSkin());
        }

        [Fact]
        public void ToolStripDrawsTheSkinBackgroundAndItsButtonsTheirSkinColourAndCustomImage()
        {
            var stripSkin = new AdvancedSkinToolStrip { ToolStripRenderer = new AdvancedToolStripRenderer() };
            stripSkin.ImageRenderer.DefaultSkinImage = Plain(Color.Magenta);
            var strip = new AdvancedToolStripControl();
            // The state frames come from the button's own CustomImage; a plain Image is also set
            // on the button.
            var button = new AdvancedToolButton { Text = "A", CustomImage = StateImage(), Image = new Bitmap(10, 10) };
            strip.Items.Add(button);

            WithSkinnedStrip(strip, () =>
            {
                AssertSkinned(strip, stripSkin.ToolStripRenderer, button);
                // Navy comes from the AdvancedSkinToolButton element passed after the strip skin.
                Assert.Equal(Color.Navy, button.ForeColor);
            }, stripSkin, new AdvancedSkinToolButton { ForeColor = Color.Navy });
        }

        /// <summary>
        /// The cases are: enabled and checked gives the selected frame (4); checked and hovered
        /// gives mouse-over (1), so hover outranks checked; disabled gives the disabled frame (3)
        /// even when checked and hovered.
        /// </summary>
        [Theory]
        [InlineData(true, true, false, 4)]
        [InlineData(true, true, true, 1)]
        [InlineData(false, true, true, 3)]
        public void ToolButtonDrawsTheFrameOfItsStateDisabledFirstThenHoverThenChecked(bool enabled, bool isChecked, bool hovered, int frame)
        {
            var strip = new AdvancedToolStripControl();
            var button = new AdvancedToolButton { Text = "A", CustomImage = StateImage(), Image = new Bitmap(10, 10), Enabled = enabled, Checked = isChecked };
            strip.Items.Add(button);

            WithSkinnedStrip(strip, () =>
            {
                if (hovered)
                {
                    button.Select();
                }

                // No skin elements are passed here; the frames come only from the button's
                // CustomImage.
                Assert.Equal(new[] { frame }, FramesDrawn(UiTestHelper.Paint(strip), button.Bounds));
            });
        }

        [Fact]
        public void ContextMenuStripIsSkinnedByAnyManagerAndOpensWithItsItems()
        {
            var skin = new AdvancedSkinContextMenuStrip { MenuRenderer = new AdvancedMenuRenderer() };
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (ExtraSkinProvider.AsDefault(skin, ItemSkin()))
                using (var form = new Form())
                using (var menu = new AdvancedContextMenuStrip())
                using (var manager = new AdvancedSkinManager())
                {
                    menu.Items.Add(new AdvancedMenuItem { Text = "Copy" });
                    UiTestHelper.Show(form);

                    // A new manager that is not tied to the form still skins the context menu,
                    // taking the renderer from the default provider.
                    manager.ForceApplySkin();
                    menu.Show(form, new Point(10, 10));
                    // Lets the menu's window open and lay out its items before the checks.
                    UiTestHelper.DoEvents();

                    Assert.Same(skin.MenuRenderer, menu.Renderer);
                    Assert.True(menu.Visible);
                    // Red is ItemSkin's normal frame, so the Copy item was drawn with the menu
                    // item skin.
                    Assert.NotEqual(0, TestImages.Count(UiTestHelper.Paint(menu), Color.Red));
                    menu.Close();
                }
            });
        }

        /// <summary>
        /// A floating strip that takes a press as WinForms delivers it.
        /// </summary>
        private class PressedFloatToolStrip : FloatToolStrip
        {
            /// <summary>
            /// Calls the protected OnMouseDown directly, with the left button and one click at the
            /// given point.
            /// </summary>
            public void Press(Point location)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, location.X, location.Y, 0));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FloatToolStripUndocksIntoAToolWindowWhenItsGripIsPressed(bool onGrip)
        {
            UiTestHelper.Run(() =>
            {
                using (var form = new Form())
                {
                    var strip = new PressedFloatToolStrip { Text = "Tools" };
                    strip.Items.Add(new ToolStripButton("A"));
                    form.Controls.Add(strip);
                    UiTestHelper.Show(form);
                    int undocked = 0;
                    strip.Undocked += (s, e) => undocked++;
                    Rectangle grip = strip.GripRectangle;

                    // Presses either the centre of the grip or a point 5 px in from the right
                    // edge, which lies off the grip.
                    strip.Press(onGrip ? new Point(grip.X + grip.Width / 2, grip.Y + grip.Height / 2) : new Point(strip.Width - 5, strip.Height / 2));
                    UiTestHelper.DoEvents();

                    Assert.Equal(onGrip ? 1 : 0, undocked);
                    if (onGrip)
                    {
                        // After undocking, the strip moves onto its float form. That form is owned
                        // by the original form, has a tool window border and takes the strip's
                        // Text as its title.
                        Assert.Same(strip.FloatForm, strip.Parent);
                        Assert.Same(form, strip.FloatForm.Owner);
                        Assert.Equal(FormBorderStyle.FixedToolWindow, strip.FloatForm.FormBorderStyle);
                        Assert.Equal("Tools", strip.FloatForm.Text);
                        Assert.True(strip.FloatForm.Visible);
                        // Closes the float window that the undocking opened, so it does not
                        // outlive the test.
                        strip.FloatForm.Close();
                    }
                    else
                    {
                        Assert.Same(form, strip.Parent);
                        Assert.Null(strip.FloatForm);
                    }
                }
            });
        }
    }
}
