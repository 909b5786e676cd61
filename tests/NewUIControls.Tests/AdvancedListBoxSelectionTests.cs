/*
 * Drives an AdvancedListBox through simulated clicks, key presses and typed characters, then
 * checks which items end up selected or checked and which events fire. Every test runs inside
 * TestListBox.Run, which builds a new list of the given texts on a shown form, so no state carries
 * over between tests. Rows are hit through TestListBox.Row, and check boxes through the local
 * CheckBox helper; both rely on the same 20-pixel rows. The selection tests cover replacing versus
 * joining, vetoes through SelectedChanging, refusals that throw, and keyboard movement. The check
 * tests cover clicks, Space, CheckAll and UncheckAll, along with CheckedChanging vetoes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace NewUIControls.Tests
{
    public class AdvancedListBoxSelectionTests
    {
        [Fact]
        public void AClickAnArrowKeyAndATypedLetterEachSelectOneItem()
        {
            TestListBox.Run(list =>
            {
                // Only events whose item is now selected are recorded, so any event for an item
                // losing its selection is left out of the list.
                var changed = new List<string>();
                list.SelectedChanged += (sender, e) =>
                {
                    if (e.ListItem.Selected)
                    {
                        changed.Add(e.ListItem.Text);
                    }
                };

                // Row 1 is banana, and the click makes it the only selected item.
                list.Click(TestListBox.Row(1));
                Assert.Equal("banana", list.SelectedItem.Text);
                list.Key(Keys.Down);
                Assert.Equal("cherry", list.SelectedItem.Text);
                // Upper-case 'A' is expected to match avocado, the next item after cherry whose
                // text starts with that letter, so the match ignores case and searches forward
                // from the current item.
                list.Type('A');
                Assert.Equal("avocado", TestListBox.Texts(list.SelectedItems));
                Assert.Equal(new[] { "banana", "cherry", "avocado" }, changed);

                list.ClearSelection();
                Assert.Empty(list.SelectedItems);
            }, "apple", "banana", "cherry", "avocado");
        }

        [Fact]
        public void ACancelledSelectedChangingKeepsTheSelection()
        {
            TestListBox.Run(list =>
            {
                list.SelectItem(list.Items[0]);
                // The veto is attached after 'a' is selected, so only attempts to select 'b' are
                // cancelled, whether they come from a click or from SelectItem.
                list.SelectedChanging += (sender, e) => e.Cancel = e.ListItem.Text == "b";

                list.Click(TestListBox.Row(1));
                list.SelectItem(list.Items[1]);
                Assert.Equal("a", TestListBox.Texts(list.SelectedItems));

                // In the default mode, selecting 'c' replaces 'a' instead of joining it.
                list.SelectItem(list.Items[2]);
                Assert.Equal("c", TestListBox.Texts(list.SelectedItems));
            }, "a", "b", "c");
        }

        /// <summary>
        /// In One mode the second selection replaces the first, so SelectedIndex is 2. In
        /// MultiExtended mode both stay selected and SelectedIndex reports the first of them, 0.
        /// </summary>
        [Theory]
        [InlineData(SelectionMode.One, "c", 2)]
        [InlineData(SelectionMode.MultiExtended, "a,c", 0)]
        public void ASecondSelectedItemReplacesOrJoinsTheFirstByTheSelectionMode(SelectionMode mode, string selected, int firstIndex)
        {
            TestListBox.Run(list =>
            {
                list.SelectionMode = mode;

                list.SelectItem(list.Items[0]);
                list.SelectIndex(2);

                Assert.Equal(selected, TestListBox.Texts(list.SelectedItems));
#pragma warning disable 618
                Assert.Equal(firstIndex, list.SelectedIndex);
#pragma warning restore 618
            }, "a", "b", "c");
        }

        /// <summary>
        /// Three refusals are tested. Index 9 is past the two items. Selecting by index throws a
        /// WarningException once tree view is allowed. With SelectionMode.None, even SelectItem
        /// throws. The -1 row only switches to that third case and is never used as an index.
        /// </summary>
        [Theory]
        [InlineData(false, 9, typeof(ArgumentOutOfRangeException))]
        [InlineData(true, 0, typeof(WarningException))]
        [InlineData(false, -1, typeof(ArgumentException))]
        public void SelectingIsRefusedOutOfRangeByIndexInATreeAndWithoutASelectionMode(bool tree, int index, Type exception)
        {
            TestListBox.Run(list =>
            {
                list.IsAllowTreeView = tree;
                if (index < 0)
                {
                    list.SelectionMode = SelectionMode.None;
                    Assert.Throws(exception, () => list.SelectItem(list.Items[0]));
                    list.UnselectAll();
                }
                else
                {
                    Assert.Throws(exception, () => list.SelectIndex(index));
                }
                // Whichever refusal happened, the list is left with nothing selected.
                Assert.Empty(list.SelectedItems);
            }, "a", "b");
        }

        /// <summary>
        /// Item 'b' is made unselectable in every row. Up from the first item and Down from the
        /// last both stay put, and Down from 'a' jumps over 'b' to 'c'.
        /// </summary>
        [Theory]
        [InlineData(0, Keys.Up, "a")]
        [InlineData(3, Keys.Down, "d")]
        [InlineData(0, Keys.Down, "c")]
        public void ArrowKeysStopAtTheEndsAndSkipItemsThatCannotBeSelected(int start, Keys key, string selected)
        {
            TestListBox.Run(list =>
            {
                list.Items[1].IsSelectable = false;
                list.SelectItem(list.Items[start]);

                list.Key(key);

                Assert.Equal(selected, TestListBox.Texts(list.SelectedItems));
            }, "a", "b", "c", "d");
        }

        [Fact]
        public void InMultiExtendedModeAnArrowKeyMovesTheSelection()
        {
            TestListBox.Run(list =>
            {
                // Even in MultiExtended mode, a plain Down moves the selection from Carl to Dora
                // instead of extending it.
                list.SelectionMode = SelectionMode.MultiExtended;
                list.Click(TestListBox.Row(2));

                list.Key(Keys.Down);

                Assert.Equal("Dora", TestListBox.Texts(list.SelectedItems));
            }, "Anna", "Bert", "Carl", "Dora");
        }

        /// <summary>
        /// Typing 'a' on avocado, the last item, wraps round to apple. 'z' matches nothing, so
        /// banana stays selected; with nothing selected, the list stays empty and Texts yields an
        /// empty string.
        /// </summary>
        [Theory]
        [InlineData(3, 'a', "apple")]
        [InlineData(1, 'z', "banana")]
        [InlineData(-1, 'c', "cherry")]
        [InlineData(-1, 'z', "")]
        public void ATypedLetterWrapsPastTheEndAndLeavesTheSelectionWithoutAMatch(int selected, char key, string expected)
        {
            TestListBox.Run(list =>
            {
                if (selected >= 0)
                {
                    list.SelectItem(list.Items[selected]);
                }

                list.Type(key);

                Assert.Equal(expected, TestListBox.Texts(list.SelectedItems));
            }, "apple", "banana", "cherry", "avocado");
        }

        [Fact]
        public void CheckBoxesAreCheckedByAClickSpaceAndCheckAll()
        {
            TestListBox.Run(list =>
            {
                list.IsShowCheckBoxes = true;
                // The expected total is 6: the click checks b, Space checks c, CheckAll changes
                // only a, and UncheckAll changes all three. So items already checked raise no
                // event.
                int changed = 0;
                list.CheckedChanged += (sender, e) => changed++;

                // A click on the box checks the row without selecting it.
                list.Click(CheckBox(list, 1));
                Assert.Equal("b", TestListBox.Texts(list.CheckedItems));
                Assert.Empty(list.SelectedItems);

                list.SelectItem(list.Items[2]);
                // Space checks the selected item, c, alongside the b checked before.
                list.Key(Keys.Space);
                Assert.Equal("b,c", TestListBox.Texts(list.CheckedItems));

                list.CheckAll();
                Assert.Equal("a,b,c", TestListBox.Texts(list.CheckedItems));
                list.UncheckAll();
                Assert.Empty(list.CheckedItems);
                Assert.Equal(6, changed);
            }, "a", "b", "c");
        }

        [Fact]
        public void AVetoedOrCheckDisabledItemStaysUnchecked()
        {
            TestListBox.Run(list =>
            {
                list.IsShowCheckBoxes = true;
                list.SelectionMode = SelectionMode.MultiExtended;
                list.Items[0].CheckEnabled = false;
                // Item 'a' has checking disabled and 'b' is vetoed by the handler. Clicks, Space
                // on every selected item and CheckAll all leave them unchecked, so only 'c' ends
                // up checked.
                list.CheckedChanging += (sender, e) => e.Cancel = e.ListItem.Text == "b";

                list.Click(CheckBox(list, 0));
                list.Click(CheckBox(list, 1));
                // MultiExtended mode lets SelectAll select all three, so Space acts on each of
                // them.
                list.SelectAll();
                list.Key(Keys.Space);
                Assert.Equal("c", TestListBox.Texts(list.CheckedItems));

                list.CheckAll();
                Assert.DoesNotContain(list.Items[1], list.CheckedItems);
            }, "a", "b", "c");
        }

        [Fact]
        public void WithoutCheckBoxesNothingIsChecked()
        {
            TestListBox.Run(list =>
            {
                list.SelectItem(list.Items[0]);

                // Space, CheckAll and inverting every item all leave the list unchecked while
                // IsShowCheckBoxes is off.
                list.Key(Keys.Space);
                list.CheckAll();
                list.InvertCheckForItems(list.Items);

                Assert.Empty(list.CheckedItems);
            }, "a", "b");
        }

        /// <summary>
        /// Returns a point in the middle of an item's check box. The x is the box's horizontal
        /// centre shifted by the same 3 pixels that Row adds vertically, and the y is the row's
        /// vertical middle.
        /// </summary>
        private static Point CheckBox(AdvancedListBox list, int row)
        {
            Rectangle box = list.GetVisibleRectangleOfCheckBox(list.Items[row]);
            return new Point(3 + box.X + box.Width / 2, TestListBox.Row(row).Y);
        }
    }
}
