/*
 * Provides TestListBox, a harness that puts an AdvancedListBox on a shown form and feeds it
 * synthetic mouse, key, wheel and drag input through the control's protected handlers. The tests
 * here use it to check sorting, scrolling and row visibility. Run adds the items only after the
 * form is shown and then calls the test. Row maps a visible row number to a pixel point, and Texts
 * turns item lists into comma-joined strings for compact assertions. With 100 pixels of height the
 * list shows four whole rows and part of a fifth, which the visibility and scroll tests rely on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace NewUIControls.Tests
{
    /// <summary>
    /// An AdvancedListBox that hands its protected input handlers on, as a program that subclasses
    /// the control would, and shows one 200 x 100 (four whole rows of 20) on a form for a test.
    /// </summary>
    internal sealed class TestListBox : AdvancedListBox
    {
        /// <summary>
        /// Sets design mode, builds a 480 x 200 form holding the 200 x 100 list, and shows it. It
        /// then adds one item per text, in order, and runs the test. The form and its list are
        /// disposed when the test returns or throws.
        /// </summary>
        public static void Run(Action<TestListBox> test, params string[] texts)
        {
            UiTestHelper.Run(() =>
            {
                // The mode a program starts in: the list loads its own check box images.
                UiTestHelper.SetDesignMode();
                using (var form = new Form { Size = new Size(480, 200) })
                {
                    var list = new TestListBox { Size = new Size(200, 100) };
                    form.Controls.Add(list);
                    UiTestHelper.Show(form);
                    foreach (string text in texts)
                    {
                        list.Items.Add(new AdvancedListItem(text));
                    }
                    test(list);
                }
            });
        }

        /// <summary>
        /// A point inside the given visible row, right of the check box and tree toggle.
        /// </summary>
        public static Point Row(int row)
        {
            // Rows start 3 pixels down and are 20 high, and another 10 reaches a row's middle; for
            // example, row 2 gives (60, 53).
            return new Point(60, 3 + row * 20 + 10);
        }

        public static string Texts(IEnumerable<AdvancedListItem> items)
        {
            // An empty sequence gives an empty string, which the tests use to assert that nothing
            // is selected or checked.
            return string.Join(",", items.Select(item => item.Text));
        }

        public string Texts()
        {
            return Texts(Items);
        }

        public void Click(Point point)
        {
            // The system cursor is moved to the same screen point before the events, so anything
            // that reads Cursor.Position agrees with the event arguments.
            Cursor.Position = PointToScreen(point);
            // A mouse down followed by a mouse up at the same point makes one left click.
            OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
            OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
        }

        public void Key(Keys key)
        {
            OnKeyDown(new KeyEventArgs(key));
        }

        public void Type(char key)
        {
            OnKeyPress(new KeyPressEventArgs(key));
        }

        public void Wheel(int delta)
        {
            // Positive deltas scroll towards the top and negative ones towards the bottom; 120 is
            // one wheel notch.
            OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 10, 10, delta));
        }

        /// <summary>
        /// Drags the data in over the point and, when asked and the list accepts it, drops it there;
        /// returns the effect the list gave. keyState 8 holds Ctrl down.
        /// </summary>
        public DragDropEffects Drag(IDataObject data, Point point, bool drop, int keyState = 0)
        {
            Point screen = PointToScreen(point);
            Cursor.Position = screen;
            // Drag events carry screen coordinates, so the client point is converted first. The
            // effect chosen on enter becomes the starting effect offered to drag-over, and the
            // drop is sent only when drag-over accepted with some effect.
            var enter = new DragEventArgs(data, keyState, screen.X, screen.Y, DragDropEffects.All, DragDropEffects.None);
            OnDragEnter(enter);
            var over = new DragEventArgs(data, keyState, screen.X, screen.Y, DragDropEffects.All, enter.Effect);
            OnDragOver(over);
            if (drop && over.Effect != DragDropEffects.None)
            {
                OnDragDrop(new DragEventArgs(data, keyState, screen.X, screen.Y, DragDropEffects.All, over.Effect));
            }
            return over.Effect;
        }

        public void DragLeave()
        {
            OnDragLeave(EventArgs.Empty);
        }
    }

    public class AdvancedListBoxTests
    {
        [Fact]
        public void SortByTextAndByAComparisonReorderTheRows()
        {
            TestListBox.Run(list =>
            {
                // SortByText orders the texts alphabetically and leaves the view at the top, so
                // the first row shown is the new first item.
                list.SortByText();
                Assert.Equal("apple,fig,kiwi,pear", list.Texts());
                Assert.Same(list.Items[0], list.FirstVisibleItem);

                // Sorting longest first puts apple, the only five-letter text, at the top and fig,
                // the only three-letter one, at the bottom. With four whole rows, fig is still the
                // last row shown. The order of the two four-letter texts is not checked.
                list.Sort((one, two) => two.Text.Length.CompareTo(one.Text.Length));
                Assert.Equal(5, list.Items[0].Text.Length);
                Assert.Equal("fig", list.Items[3].Text);
                Assert.Same(list.Items[3], list.LastVisibleItem);
            }, "pear", "apple", "fig", "kiwi");
        }

        [Fact]
        public void SortingATreeOrdersItsRootsAndClearingAnItemDropsItsChildren()
        {
            TestListBox.Run(list =>
            {
                list.IsAllowTreeView = true;
                // Both children go under pear, the first root before sorting.
                list.Items[0].AddSubItemsRange(new[] { new AdvancedListItem("z"), new AdvancedListItem("a") });

                // Only the roots are sorted: pear's children keep their order, z then a.
                // AllItemsCount counts two roots and two children.
                list.SortByText();
                Assert.Equal("apple,pear", list.Texts());
                Assert.Equal("z,a", TestListBox.Texts(list.Items[1].SubItems));
                Assert.Equal(4, list.AllItemsCount);

                // After sorting, pear is Items[1], and clearing its children drops them from
                // AllItemsCount.
                list.Items[1].SubItemsClear();
                Assert.Equal(0, list.Items[1].SubItemsCount);
                Assert.Equal(2, list.AllItemsCount);
            }, "pear", "apple");
        }

        [Theory]
        [InlineData("Tag")]
        [InlineData("Value")]
        public void SortByTagAndByValueOrderByThatProperty(string by)
        {
            // Run gets no texts here, so the three items added below are the only ones.
            TestListBox.Run(list =>
            {
                // Only the property being sorted on gets a key, and the other is left null. Keys
                // 10, 20 and 30 give the order n1, n2, n0.
                int[] keys = { 30, 10, 20 };
                for (int i = 0; i < keys.Length; i++)
                {
                    var item = new AdvancedListItem("n" + i);
                    item.Tag = by == "Tag" ? (object)keys[i] : null;
                    item.Value = by == "Value" ? (object)keys[i] : null;
                    list.Items.Add(item);
                }

                if (by == "Tag")
                {
                    list.SortByTag();
                }
                else
                {
                    list.SortByValue();
                }

                Assert.Equal("n1,n2,n0", list.Texts());
            });
        }

        [Fact]
        public void TheScrollBarFollowsTheItemsEnsureVisibleAndTheWheel()
        {
            TestListBox.Run(list =>
            {
                // Counts ScrollValueChanged events. EnsureVisible and the wheel below are each
                // expected to raise at least one, hence the check for two or more.
                int scrolled = 0;
                list.ScrollValueChanged += (sender, e) => scrolled++;
                // Eight rows do not fit in four, so the scroll bar shows.
                Assert.True(list.ScrollVisible);
                Assert.Equal("a", list.FirstVisibleItem.Text);

                // Scrolling h into view makes it the last row shown, fully, and moves a out of
                // view.
                list.EnsureVisible(list.Items[7]);
                Assert.Equal("h", list.LastVisibleItem.Text);
                Assert.True(list.IsItemVisibleFully(list.Items[7]));
                Assert.False(list.IsItemVisible(list.Items[0]));

                int first = list.Items.IndexOf(list.FirstVisibleItem);
                // One notch up moves the first visible row to an earlier item.
                list.Wheel(120);
                Assert.True(list.Items.IndexOf(list.FirstVisibleItem) < first);
                Assert.True(scrolled >= 2);

                // With only a, b and c left the rows fit, so the scroll bar hides and the view
                // returns to the top.
                list.RemoveItems(list.Items.Skip(3).ToList());
                Assert.False(list.ScrollVisible);
                Assert.Equal("a", list.FirstVisibleItem.Text);
            }, "a", "b", "c", "d", "e", "f", "g", "h");
        }

        /// <summary>
        /// The list is 100 pixels high, with rows of 20 starting 3 pixels down. Row 3 spans 63 to
        /// 83 and is whole, row 4 spans 83 to 103 and is cut off, and row 5 starts below the
        /// control.
        /// </summary>
        [Theory]
        [InlineData(3, true, true)]
        [InlineData(4, true, false)]
        [InlineData(5, false, false)]
        public void RowsAreVisibleUpToThePartlyShownOneAndFullyVisibleUpToTheLastWholeOne(int row, bool visible, bool fully)
        {
            TestListBox.Run(list =>
            {
                Assert.Equal(visible, list.IsItemVisible(list.Items[row]));
                Assert.Equal(fully, list.IsItemVisibleFully(list.Items[row]));
            }, "a", "b", "c", "d", "e", "f", "g", "h");
        }

        /// <summary>
        /// Ten notches are more than enough to reach either end. Scrolling down from a stops with e
        /// as the first whole row, since e to h fill the last four rows, and scrolling up from h
        /// stops at a.
        /// </summary>
        [Theory]
        [InlineData(-120, 0, "e")]
        [InlineData(120, 7, "a")]
        public void TheWheelStopsAtEitherEnd(int delta, int ensured, string first)
        {
            TestListBox.Run(list =>
            {
                list.EnsureVisible(list.Items[ensured], ensured == 0);
                for (int i = 0; i < 10; i++)
                {
                    list.Wheel(delta);
                }
                Assert.Equal(first, list.FirstVisibleFullyItem.Text);
            }, "a", "b", "c", "d", "e", "f", "g", "h");
        }

        [Fact]
        public void EnsureVisibleExpandsTheParentsOfAHiddenItem()
        {
            TestListBox.Run(list =>
            {
                list.IsAllowTreeView = true;
                var root = list.Items[0];
                var child = new AdvancedListItem("child");
                root.AddSubItem(child);
                var grandChild = new AdvancedListItem("grandchild");
                child.AddSubItem(grandChild);
                // The grandchild starts hidden under its collapsed parents.
                Assert.False(grandChild.IsVisible);

                list.EnsureVisible(grandChild);

                Assert.True(root.IsExpanded && child.IsExpanded);
                // Five rows are visible: root, child, grandchild, b and c.
                Assert.Equal(5, list.AllVisibleItemsCount);
                Assert.True(list.IsItemVisibleFully(grandChild));
            }, "root", "b", "c");
        }

        [Fact]
        public void AnEmptyListHasNoRowsToShowOrScroll()
        {
            TestListBox.Run(list =>
            {
                // Scrolling, ensuring the selection is visible and sorting are all expected not to
                // throw on an empty list.
                list.Wheel(-120);
                list.EnsureVisibleSelected();
                list.SortByText();

                Assert.False(list.ScrollVisible);
                Assert.Null(list.FirstVisibleItem);
                Assert.Null(list.LastVisibleItem);
                Assert.Equal(0, list.AllVisibleItemsCount);
            });
        }
    }
}
