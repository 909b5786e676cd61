/*
 * Exercises the two combo box classes through the test helper. Each test builds a control, usually
 * on a form that is shown, then drives selection, custom drawing or the opening of the list. It
 * then checks the raised events, sampled pixels or the list width that the inner ComboBox ends up
 * with. Tests that take a flag run the same expectations on both AdvancedComboBox and
 * AdvancedComboBox2. The inner list is always found as the single ComboBox among the control's
 * children.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NewUIControls.SkinComponents;
using Xunit;

namespace NewUIControls.Tests
{
    public class ComboBoxTests
    {
        /// <summary>
        /// Longer than the other two items, so with the automatic width the opened list must match
        /// this text's measured width.
        /// </summary>
        private const string LongItem = "a long item that is wider than the box";

        /// <summary>
        /// Sets index 1 and then clicks the skinned drop-down button; Changing must come before
        /// Changed, both seeing index 1, and DropDown must follow them.
        /// </summary>
        [Fact]
        public void SelectingRaisesChangingThenChangedAndTheSkinnedButtonOpensTheFittedList()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var form = new Form())
                {
                    var combo = new AdvancedComboBox();
                    combo.Items.AddRange(new object[] { "a", LongItem, "c" });
                    form.Controls.Add(combo);
                    UiTestHelper.MoveCursorAway();
                    UiTestHelper.Show(form);
                    var skin = new AdvancedSkinComboBox { ControlName = "ComboBoxTestsStrip" };
                    // The drop-down button gets an image strip from SkinStrip; once the skin is
                    // applied, the pixel at (Width - 8, 10) of the captured control must be red.
                    skin.DropDownButton.DefaultSkinImage = SkinStrip.Make(16, 21, SkinStrip.StateColors);
                    combo.ApplySkin(skin);
                    var events = new List<string>();
                    // Handlers are attached only after the skin is applied, so the list records
                    // just what selection and opening raise; each entry holds SelectedIndex as
                    // read when the event fires.
                    combo.SelectedIndexChanging += (s, e) => events.Add("Changing " + combo.SelectedIndex);
                    combo.SelectedIndexChanged += (s, e) => events.Add("Changed " + combo.SelectedIndex);
                    combo.DropDown += (s, e) => events.Add("DropDown");

                    // Index 1 is LongItem; the expected "Changing 1" means the new index can
                    // already be read while Changing is raised.
                    combo.SelectedIndex = 1;
                    UiTestHelper.DoEvents();
                    Assert.Equal(Color.Red.ToArgb(), UiTestHelper.Capture(combo).GetPixel(combo.Width - 8, 10).ToArgb());
                    // The only AdvancedButton child is the skin's drop-down button; clicking it
                    // must open the list and raise DropDown.
                    combo.Controls.OfType<AdvancedButton>().Single().PerformClick();
                    UiTestHelper.DoEvents();

                    Assert.True(combo.DroppedDown);
                    // Closes the list again before the remaining checks.
                    combo.DroppedDown = false;
                    Assert.Equal(new[] { "Changing 1", "Changed 1", "DropDown" }, events);
                    Assert.Equal(LongItem, combo.SelectedItem);
                    // The inner list is sized to LongItem's measured text width, the widest of the
                    // three items.
                    Assert.Equal(TextRenderer.MeasureText(LongItem, combo.Font).Width, combo.Controls.OfType<ComboBox>().Single().DropDownWidth);
                }
            });
        }

        /// <summary>
        /// A data-bound AdvancedComboBox2 hands item drawing to DrawCustomItem; the handler fills
        /// each item's bounds with the colour its item names, then draws "x" with the event's
        /// DrawText.
        /// </summary>
        [Fact]
        public void TheBoundSelectedItemIsDrawnByDrawCustomItem()
        {
            UiTestHelper.Run(() =>
            {
                using (var form = new Form())
                {
                    var combo = new AdvancedComboBox2 { DataSource = new[] { "Red", "Blue" } };
                    form.Controls.Add(combo);
                    var drawn = new List<int>();
                    combo.DrawCustomItem += e =>
                    {
                        drawn.Add(e.ArgsBase.Index);
                        // Color.FromName turns "Red" or "Blue" into that colour, so a sampled
                        // pixel shows which item was painted.
                        using (var brush = new SolidBrush(Color.FromName((string)combo.Items[e.ArgsBase.Index])))
                        {
                            e.ArgsBase.Graphics.FillRectangle(brush, e.ArgsBase.Bounds);
                        }
                        e.DrawText(e.ArgsBase, "x");
                    };
                    UiTestHelper.Show(form);

                    combo.SelectedIndex = 1;
                    UiTestHelper.DoEvents();

                    Assert.Equal("Blue", combo.SelectedItem);
                    Assert.Contains(1, drawn);
                    // Pixel (40, 10) lies in the closed control's face and must be blue, so the
                    // selected item at index 1 was painted through the handler.
                    Assert.Equal(Color.Blue.ToArgb(), UiTestHelper.Capture(combo).GetPixel(40, 10).ToArgb());
                }
            });
        }

        /// <summary>
        /// For each class and mode: with IsDrawModeModern on, a DrawMode set while disabled reads
        /// back as Normal until the control is enabled again; with it off, the value applies at
        /// once.
        /// </summary>
        [Theory]
        [InlineData(false, false)]
        [InlineData(false, true)]
        [InlineData(true, false)]
        [InlineData(true, true)]
        public void DrawModeSetWhileDisabledIsHeldBackUntilEnabledOnlyInModernMode(bool second, bool modern)
        {
            UiTestHelper.Run(() =>
            {
                using (Control control = second ? (Control)new AdvancedComboBox2() : new AdvancedComboBox())
                {
                    // dynamic lets the same property calls run on whichever of the two classes was
                    // created.
                    dynamic combo = control;
                    combo.IsDrawModeModern = modern;
                    combo.Enabled = false;
                    combo.DrawMode = DrawMode.OwnerDrawVariable;
                    Assert.Equal(modern ? DrawMode.Normal : DrawMode.OwnerDrawVariable, combo.DrawMode);
                    combo.Enabled = true;
                    Assert.Equal(DrawMode.OwnerDrawVariable, combo.DrawMode);
                }
            });
        }

        /// <summary>
        /// A fixed width of 150 on AdvancedComboBox, or an empty AdvancedComboBox2 that is 130
        /// wide, must leave the inner DropDownWidth at 150 or 130 after the list is opened.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AFixedListWidthOrAnEmptyListsControlWidthIsUsedOnOpening(bool second)
        {
            UiTestHelper.Run(() =>
            {
                using (var form = new Form())
                {
                    Control combo = second
                        ? (Control)new AdvancedComboBox2 { Width = 130 }
                        : new AdvancedComboBox { DropDownWidthAuto = false, DropDownWidth = 150 };
                    form.Controls.Add(combo);
                    UiTestHelper.Show(form);
                    var inner = combo.Controls.OfType<ComboBox>().Single();

                    // Opens the inner ComboBox directly and pumps messages before closing it, so
                    // the opening code runs before the width is read.
                    inner.DroppedDown = true;
                    UiTestHelper.DoEvents();
                    inner.DroppedDown = false;

                    Assert.Equal(second ? 130 : 150, inner.DropDownWidth);
                }
            });
        }

        /// <summary>
        /// With DropDownWidthAuto off and no DropDownWidth set, both classes open their list at 100
        /// pixels wide.
        /// </summary>
        [Fact]
        public void AFixedListWidthLeftAtItsDefaultOpensTheListAt100()
        {
            UiTestHelper.Run(() =>
            {
                using (var form = new Form())
                {
                    // Both controls share one form; each one is added and the form shown again
                    // before its list is opened.
                    foreach (Control combo in new Control[] { new AdvancedComboBox { DropDownWidthAuto = false }, new AdvancedComboBox2 { DropDownWidthAuto = false } })
                    {
                        form.Controls.Add(combo);
                        UiTestHelper.Show(form);
                        var inner = combo.Controls.OfType<ComboBox>().Single();

                        inner.DroppedDown = true;
                        UiTestHelper.DoEvents();
                        inner.DroppedDown = false;

                        Assert.Equal(100, inner.DropDownWidth);
                    }
                }
            });
        }
    }
}
