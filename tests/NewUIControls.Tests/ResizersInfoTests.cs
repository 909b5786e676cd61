/*
 * Checks how AdvancedTableLayoutPanel resizes and stores its columns and rows. One test saves the
 * sizes of one panel and restores them into a second panel through the serialized string. The
 * other tests show a 400 x 200 form through WithPanel and send it synthetic mouse and key input
 * through MousePanel, then read the resulting pixel sizes back. WithPanel sets the running mode
 * and shows the form before it hands over the panel, so each test starts from a laid-out panel.
 */
using System.Drawing;
using System.Windows.Forms;
using NewUIControls;
using Xunit;
using EAllowResize = NewUIControls.AdvancedTableLayoutPanel.EAllowResize;

namespace NewUIControls.Tests
{
    public class ResizersInfoTests
    {
        [Fact]
        public void SavedSizesComeBackFromTheSerializedString()
        {
            // Both panels get the same two columns and one row, so the restored panel has matching
            // styles for the string's values to land in.
            using (var saved = new AdvancedTableLayoutPanel())
            using (var restored = new AdvancedTableLayoutPanel())
            {
                foreach (var panel in new[] { saved, restored })
                {
                    panel.ColumnCount = 2;
                    panel.ColumnStyles.Add(new ColumnStyle());
                    panel.ColumnStyles.Add(new ColumnStyle());
                    panel.RowStyles.Add(new RowStyle());
                }
                // The fractional 120.5 shows that widths keep their fraction through
                // serialization, not only whole pixels.
                saved.ColumnStyles[0] = new ColumnStyle(SizeType.Absolute, 120.5f);
                saved.ColumnStyles[1] = new ColumnStyle(SizeType.Percent, 40f);
                saved.RowStyles[0] = new RowStyle(SizeType.Absolute, 33f);

                // The two panels share only this string, so every value asserted below must have
                // travelled through it.
                restored.RestoreResizersInfo(saved.SaveResizersInfo().GetSerializedString());

                Assert.Equal(SizeType.Absolute, restored.ColumnStyles[0].SizeType);
                Assert.Equal(120.5f, restored.ColumnStyles[0].Width);
                Assert.Equal(SizeType.Percent, restored.ColumnStyles[1].SizeType);
                Assert.Equal(40f, restored.ColumnStyles[1].Width);
                Assert.Equal(33f, restored.RowStyles[0].Height);
            }
        }

        /// <summary>
        /// A panel that takes mouse events as WinForms delivers them, with the pointer put where
        /// the event says.
        /// </summary>
        private class MousePanel : AdvancedTableLayoutPanel
        {
            /// <summary>
            /// The real cursor is moved as well as the event raised, so Cursor.Position and the
            /// event's coordinates always name the same point.
            /// </summary>
            public void Move(MouseButtons button, int x, int y)
            {
                Cursor.Position = PointToScreen(new Point(x, y));
                OnMouseMove(new MouseEventArgs(button, 0, x, y, 0));
            }

            /// <summary>
            /// A drag is sent as a real one arrives: hover with no button, press, move with Left
            /// held, release.
            /// </summary>
            public void Drag(Point from, Point to)
            {
                Move(MouseButtons.None, from.X, from.Y);
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
                Move(MouseButtons.Left, to.X, to.Y);
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
            }
        }

        /// <summary>
        /// Shows a 400 x 200 panel of two 200-pixel columns and two 100-pixel rows, resizable in
        /// <paramref name="plane"/> with 6-pixel grips.
        /// </summary>
        private static void WithPanel(EAllowResize plane, System.Action<MousePanel> test)
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var form = new Form { ClientSize = new Size(400, 200) })
                {
                    var panel = new MousePanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2, VertResizerSkinImage = new Bitmap(6, 6), HorResizerSkinImage = new Bitmap(6, 6) };
                    panel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200));
                    panel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200));
                    panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 100));
                    panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 100));
                    panel.AllowResize = plane;
                    form.Controls.Add(panel);
                    // The form is shown before the test runs, so layout has turned the styles into
                    // real pixel sizes.
                    UiTestHelper.Show(form);
                    test(panel);
                }
            });
        }

        [Theory]
        [InlineData(EAllowResize.Vertical)]
        [InlineData(EAllowResize.Horizontal)]
        public void DraggingAGripMovesTheBorderBetweenTwoColumnsOrRows(EAllowResize plane)
        {
            WithPanel(plane, panel =>
            {
                bool columns = plane == EAllowResize.Vertical;
                // The column border is at x 200 between the two 200-pixel columns, and y 50 is
                // inside the first row; the row border is at y 100, and x 100 is inside the first
                // column.
                Point grip = columns ? new Point(200, 50) : new Point(100, 100);
                int changed = 0;
                panel.ResizersPositionChanged += (s, e) => changed++;

                panel.Move(MouseButtons.None, grip.X, grip.Y);
                // Hovering over the grip with no button pressed is enough to switch the cursor to
                // the split cursor for that plane.
                Assert.Equal(columns ? Cursors.VSplit : Cursors.HSplit, panel.Cursor);
                // Only the offset along the resize plane counts: columns become 200 + 30 = 230 and
                // 400 - 230 = 170, rows become 100 + 30 = 130 and 200 - 130 = 70, so the total
                // stays the same.
                panel.Drag(grip, grip + new Size(30, 30));

                Assert.Equal(columns ? new[] { 230, 170 } : new[] { 130, 70 }, columns ? panel.GetColumnWidths() : panel.GetRowHeights());
                // A whole drag raises ResizersPositionChanged once, not once for every mouse move.
                Assert.Equal(1, changed);
            });
        }

        [Fact]
        public void ARowDraggedPastTheNextRowLeavesItOnePixel()
        {
            WithPanel(EAllowResize.Horizontal, panel =>
            {
                // The border is pulled 150 pixels down, past the 200-pixel panel's bottom edge.
                panel.Drag(new Point(100, 100), new Point(100, 250));

                // The first row takes the whole 150-pixel offset and the second row is held at 1
                // pixel, so the sum of 251 exceeds the panel's height.
                Assert.Equal(new[] { 250, 1 }, panel.GetRowHeights());
            });
        }

        [Fact]
        public void KeysReachKeyDown()
        {
            WithPanel(EAllowResize.None, panel =>
            {
                int keyDowns = 0;
                panel.KeyDown += (s, e) => keyDowns++;
                // OnKeyDown is protected, so it is raised by name; with resizing turned off, the
                // key must still reach the KeyDown handlers.
                UiTestHelper.Raise(panel, "OnKeyDown", new KeyEventArgs(Keys.X));
                Assert.Equal(1, keyDowns);
            });
        }

        [Theory]
        [InlineData(60, 150, 250)]
        [InlineData(390, 250, 150)]
        public void ADragStopsWhereAColumnWouldFallBelowItsMinimum(int toX, int first, int second)
        {
            WithPanel(EAllowResize.Vertical, panel =>
            {
                // With both minimums at 150 and a total of 400, the border can only move between x
                // 150 and x 250.
                panel.VerticalMinSizes.AddRange(new[] { 150, 150 });

                // Dragging to 60 would leave 60 and 340, so the drag stops at 150 and 250;
                // dragging to 390 would leave 390 and 10, so it stops at 250 and 150.
                panel.Drag(new Point(200, 50), new Point(toX, 50));

                Assert.Equal(new[] { first, second }, panel.GetColumnWidths());
            });
        }
    }
}
