/*
 * Covers AdvancedListBox item handling through TestListBox.Run: insertion before or after an item,
 * removal, and tree nodes expanded by a toggle click and collapsed under BeforeCollapse control.
 * It also covers refusal of items outside the list, owner drawing and grid lines read from a
 * painted bitmap, row numbers, the info label of an empty list, and moving items with their
 * limits. Rows are located with TestListBox.Row, and contents are compared as comma-joined text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace NewUIControls.Tests
{
    public class AdvancedListBoxItemsTests
    {
        [Fact]
        public void ItemsAddedInsertedAndRemovedBecomeTheRowsInOrder()
        {
            TestListBox.Run(list =>
            {
                var b = new AdvancedListItem("b");
                // Starting from a,c, b goes before c, then d and e go after c, giving a,b,c,d,e.
                // Removing Items[4], which is e, leaves a,b,c,d.
                list.InsertAdvancedListItem(b, list.Items[1], EListBoxMovingState.Before);
                list.InsertAdvancedListItems(new[] { new AdvancedListItem("d"), new AdvancedListItem("e") }, list.Items[2], EListBoxMovingState.After);
                list.RemoveItem(list.Items[4]);

                Assert.Equal("a,b,c,d", list.Texts());
                Assert.Equal(4, list.AllItemsCount);
                Assert.Same(list, b.ParentListBox);
                // GetHitTestArea takes a screen point, hence PointToScreen on the row-1 point. b's
                // ParentListBox is also set by the insertion.
                Assert.Same(b, list.GetHitTestArea(list.PointToScreen(TestListBox.Row(1))).Item);
            }, "a", "c");
        }

        [Fact]
        public void ATreeNodeOpensAndClosesThroughItsToggleAndTheBeforeAndAfterEvents()
        {
            TestListBox.Run(list =>
            {
                list.IsAllowTreeView = true;
                AdvancedListItem root = list.Items[0];
                list.InsertAdvancedListItems(new[] { new AdvancedListItem("c1"), new AdvancedListItem("c2") }, root, EListBoxMovingState.InsideLast);
                var events = new List<string>();
                bool refuseCollapse = true;
                list.BeforeExpand += (sender, e) => events.Add("before expand " + e.ListItem.Text);
                list.AfterExpand += (sender, e) => events.Add("after expand " + e.ListItem.Text);
                list.BeforeCollapse += (sender, e) =>
                {
                    events.Add("before collapse");
                    e.Cancel = refuseCollapse;
                };
                list.AfterCollapse += (sender, e) => events.Add("after collapse " + e.ListItem.Text);
                // The children are inserted collapsed, giving four items in all with only two
                // visible.
                Assert.Equal(4, list.AllItemsCount);
                Assert.Equal(2, list.AllVisibleItemsCount);

                Rectangle toggle = list.GetVisibleRectangleOfTreeControl(root);
                // The click lands in the middle of the toggle rectangle, shifted by the same
                // 3-pixel margin the row points use. It expands root, so c1 becomes row 1.
                list.Click(new Point(3 + toggle.X + toggle.Width / 2, TestListBox.Row(0).Y));
                Assert.Equal(4, list.AllVisibleItemsCount);
                Assert.Equal("c1", list.GetHitTestArea(list.PointToScreen(TestListBox.Row(1))).Item.Text);

                root.SubItems[1].Select();
                root.Collapse();
                // The first collapse is refused by BeforeCollapse and root stays expanded. The
                // second goes through, and the selection moves from the now hidden c2 to root.
                Assert.True(root.IsExpanded);
                refuseCollapse = false;
                root.Collapse();

                Assert.Equal(2, list.AllVisibleItemsCount);
                Assert.Same(root, list.SelectedItem);
                // BeforeCollapse fires for both attempts, but AfterCollapse fires only for the one
                // that went through.
                Assert.Equal(new[] { "before expand root", "after expand root", "before collapse", "before collapse", "after collapse root" }, events);
            }, "root", "other");
        }

        [Fact]
        public void AnItemOutsideTheListIsRefusedAsDestinationAndForRemoval()
        {
            TestListBox.Run(list =>
            {
                var stranger = new AdvancedListItem("x");

                // xUnit's Assert.Throws matches the exact type. Inserting at a foreign item must
                // throw ArgumentOutOfRangeException, while removing one must throw
                // ArgumentException itself.
                Assert.Throws<ArgumentOutOfRangeException>(() => list.InsertAdvancedListItem(new AdvancedListItem("n"), stranger, EListBoxMovingState.After));
                Assert.Throws<ArgumentOutOfRangeException>(() => list.InsertAdvancedListItems(new[] { new AdvancedListItem("n") }, stranger, EListBoxMovingState.Before));
                Assert.Throws<ArgumentException>(() => list.RemoveItem(stranger));
                Assert.Equal("a,b", list.Texts());
                Assert.Equal(2, list.AllItemsCount);
            }, "a", "b");
        }

        [Fact]
        public void RowsPaintOwnerDrawnOnRequestAndTheGridUnderTheOthers()
        {
            TestListBox.Run(list =>
            {
                list.GridColor = Color.Lime;
                list.RaiseItemDrawEvent = true;
                // Only b is drawn by the ItemDraw handler, which fills its row blue.
                list.ItemNeedCustomDraw += (sender, e) => e.IsAllowCustomDraw = e.Item.Text == "b";
                list.ItemDraw += (sender, e) => e.Graphics.FillRectangle(Brushes.Blue, e.ClientRectangle);

                using (Bitmap bitmap = UiTestHelper.Paint(list))
                {
                    // With 20-pixel rows starting at y = 3, y = 22 is row 0's last line and shows
                    // the lime grid colour. y = 42, the custom-drawn row b's last line, must not
                    // be lime, and row 0 stays white at x = 150.
                    Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(150, TestListBox.Row(1).Y).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(150, TestListBox.Row(0).Y).ToArgb());
                    Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixel(150, 3 + 19).ToArgb());
                    Assert.NotEqual(Color.Lime.ToArgb(), bitmap.GetPixel(150, 3 + 20 + 19).ToArgb());
                }
            }, "a", "b", "c");
        }

        [Fact]
        public void RowNumbersTakeAColumnBeforeTheText()
        {
            TestListBox.Run(list =>
            {
                int plain = RightmostInk(list);
                list.ShowRowsNumbers = true;

                // Turning on row numbers must push the text's rightmost dark pixel more than 10
                // pixels to the right.
                Assert.True(RightmostInk(list) > plain + 10);
            }, "a");
        }

        [Fact]
        public void AnEmptyListShowsItsInfoTextUntilItHasItems()
        {
            TestListBox.Run(list =>
            {
                list.TextEmptyList = "Nothing here";
                AdvancedLabel info = list.Controls.OfType<AdvancedLabel>().Single();
                Assert.True(info.Visible);
                Assert.Equal("Nothing here", info.Text);

                list.Items.Add(new AdvancedListItem("a"));
                Assert.False(info.Visible);

                list.TextInfoMessage = "Busy";
                // InfoTextShow(true) returns true here and shows TextInfoMessage in the same
                // label. After it is hidden, removing the last item shows the label again.
                Assert.True(list.InfoTextShow(true));
                Assert.True(info.Visible);
                Assert.Equal("Busy", info.Text);
                list.InfoTextHide();
                Assert.False(info.Visible);

                list.RemoveItem(list.Items[0]);
                Assert.True(info.Visible);
            });
        }

        [Fact]
        public void MovingItemsUpAndDownChangesTheOrder()
        {
            TestListBox.Run(list =>
            {
                int reordered = 0;
                list.ItemsReordered += (sender, e) => reordered++;
                list.IsAllowMoving = true;

                // Each listed item moves one step: from a,b,c,d, a and c go down to give b,a,d,c.
                // Then c, at index 3, moves up two places to give b,c,a,d, with ItemsReordered
                // firing once per call.
                list.MoveItemsDown(new List<AdvancedListItem> { list.Items[0], list.Items[2] });
                Assert.Equal("b,a,d,c", list.Texts());

                list.MoveItemsUp(new List<AdvancedListItem> { list.Items[3] }, 2);
                Assert.Equal("b,c,a,d", list.Texts());
                Assert.Equal(2, reordered);
            }, "a", "b", "c", "d");
        }

        [Fact]
        public void InATreeItemsMovingIsAskedForEachStepAndCanRefuseIt()
        {
            TestListBox.Run(list =>
            {
                list.IsAllowMoving = true;
                list.IsAllowTreeView = true;
                AdvancedListItem root = list.Items[0];
                root.AddSubItemsRange(new[] { new AdvancedListItem("r1"), new AdvancedListItem("r2") });
                var moved = new List<string>();
                // The handler refuses any step whose destination is root.
                list.ItemsMoving += (sender, e) => e.Cancel = e.DestinationItem == root;
                list.ItemsMoved += (sender, e) => moved.Add(e.DestinationState + " " + e.DestinationItem.Text);

                list.MoveItemUp(root.SubItems[1]);
                Assert.Equal("r2,r1", TestListBox.Texts(root.SubItems));

                // r2 is now the first child, and moving it up again is expected to be refused. The
                // children and the top level therefore stay as they were, and ItemsMoved fired
                // only for the first step.
                list.MoveItemUp(root.SubItems[0]);
                Assert.Equal("r2,r1", TestListBox.Texts(root.SubItems));
                Assert.Equal("root,s", list.Texts());
                Assert.Equal(new[] { "Before r1" }, moved);
            }, "root", "s");
        }

        /// <summary>
        /// The rows try the first item up, the last item down, and the middle item down with moving
        /// disallowed. None of them moves, and ItemsReordered never fires.
        /// </summary>
        [Theory]
        [InlineData(0, -1, true)]
        [InlineData(2, 1, true)]
        [InlineData(1, 1, false)]
        public void AnItemThatCannotMoveThatWayStaysAndNothingIsReordered(int index, int direction, bool allowMoving)
        {
            TestListBox.Run(list =>
            {
                int reordered = 0;
                list.ItemsReordered += (sender, e) => reordered++;
                list.IsAllowMoving = allowMoving;
                var moving = new List<AdvancedListItem> { list.Items[index] };

                if (direction < 0)
                {
                    list.MoveItemsUp(moving);
                }
                else
                {
                    list.MoveItemsDown(moving);
                }

                Assert.Equal("a,b,c", list.Texts());
                Assert.Equal(0, reordered);
            }, "a", "b", "c");
        }

        [Fact]
        public void AnUnmoveableItemKeepsItsPlace()
        {
            TestListBox.Run(list =>
            {
                list.IsAllowMoving = true;
                list.Items[2].IsMoveable = false;

                // a asks for two steps down, but c cannot be moved, so a stops after passing b.
                list.MoveItemDown(list.Items[0], 2);

                Assert.Equal("b,a,c", list.Texts());
            }, "a", "b", "c");
        }

        [Fact]
        public void InATreeUnmoveableItemsStayWhicheverWayTheyAreMoved()
        {
            TestListBox.Run(list =>
            {
                list.IsAllowMoving = true;
                list.IsAllowTreeView = true;
                list.Items[0].IsMoveable = false;
                list.Items[1].IsMoveable = false;
                var both = new List<AdvancedListItem> { list.Items[0], list.Items[1] };

                // a and b are both unmoveable, so neither direction changes a,b,c.
                list.MoveItemsDown(both);
                list.MoveItemsUp(both);

                Assert.Equal("a,b,c", list.Texts());
            }, "a", "b", "c");
        }

        [Theory]
        [InlineData("none", typeof(ArgumentNullException))]
        [InlineData("stranger", typeof(ArgumentException))]
        [InlineData("no steps", typeof(ArgumentOutOfRangeException))]
        public void MovingRefusesBadArguments(string moving, Type exception)
        {
            TestListBox.Run(list =>
            {
                list.IsAllowMoving = true;
                List<AdvancedListItem> items = moving == "none" ? null
                    : new List<AdvancedListItem> { moving == "stranger" ? new AdvancedListItem("x") : list.Items[0] };

                // A null list throws ArgumentNullException, an item from outside throws
                // ArgumentException, and zero steps throw ArgumentOutOfRangeException. In each
                // case a,b is left as it was.
                Assert.Throws(exception, () => list.MoveItemsDown(items, moving == "no steps" ? 0 : 1));
                Assert.Equal("a,b", list.Texts());
            }, "a", "b");
        }

        /// <summary>
        /// Scans from x = 150 leftward across row 0's band, y 6 to 19, and returns the first column
        /// holding a pixel whose red value is below 128, taken as ink. It returns 0 if no such
        /// pixel is found.
        /// </summary>
        private static int RightmostInk(AdvancedListBox list)
        {
            using (Bitmap bitmap = UiTestHelper.Paint(list))
            {
                for (int x = 150; x > 3; x--)
                {
                    for (int y = 6; y < 20; y++)
                    {
                        if (bitmap.GetPixel(x, y).R < 128)
                        {
                            return x;
                        }
                    }
                }
                return 0;
            }
        }
    }
}
