/*
 * Exercises AdvancedListBox drag and drop through TestListBox.Run. There, list.Drag takes the
 * data, a client point, whether to drop and, in one case, a key state, and returns the resulting
 * effect. Item drags carry a read-only collection of AdvancedListItem, and file drags carry a
 * FileDrop path array. Points aim at the upper or lower part of a row, which the expected results
 * tie to Before and After placement.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace NewUIControls.Tests
{
    public class AdvancedListBoxDragDropTests
    {
        [Fact]
        public void AnItemDroppedOnTheLowerHalfOfAnotherLandsAfterIt()
        {
            TestListBox.Run(list =>
            {
                list.AllowDrop = true;
                int reordered = 0;
                var moved = new List<string>();
                list.ItemsReordered += (sender, e) => reordered++;
                list.ItemsMoved += (sender, e) => moved.Add(e.MovingActionType + " " + e.DestinationState + " " + e.DestinationItem.Text);

                // Lower(2) is (60, 60), in the lower part of row 2, which holds c. Dropping a
                // there puts it after c, reports one ByDragDrop move and one reorder, and leaves
                // DraggedType at None.
                Assert.Equal(DragDropEffects.Move, list.Drag(Items(list.Items[0]), Lower(2), true));

                Assert.Equal("b,c,a", list.Texts());
                Assert.Equal(new[] { "ByDragDrop After c" }, moved);
                Assert.Equal(1, reordered);
                Assert.Equal(EListDraggedType.None, list.DraggedType);
            }, "a", "b", "c");
        }

        [Theory]
        [InlineData("/tmp/notes.TXT", DragDropEffects.Copy)]
        [InlineData("/tmp/notes.doc", DragDropEffects.None)]
        public void AFileIsTakenByItsExtensionAndReportedWhereItWasDropped(string path, DragDropEffects effect)
        {
            TestListBox.Run(list =>
            {
                list.AllowDrop = true;
                // Allowed extensions form a semicolon list matched without regard to case, so
                // notes.TXT is taken as a copy and notes.doc is refused.
                list.DragAllowedFileExtensions = ".csv;.txt";
                var inserted = new List<string>();
                list.FileInserted += (sender, e) => inserted.Add(e.DestinationItem.Text + " " + e.DestinationState + " " + ((string[])e.InsertedData.GetData(DataFormats.FileDrop))[0]);

                // Upper(1) is (60, 26), in the upper part of row b, so an accepted file is
                // reported as Before b. FileInserted only reports the drop, and the list still
                // reads a,b.
                Assert.Equal(effect, list.Drag(new DataObject(DataFormats.FileDrop, new[] { path }), Upper(1), true));
                list.DragLeave();

                Assert.Equal(effect == DragDropEffects.None ? new string[0] : new[] { "b Before " + path }, inserted);
                Assert.Equal("a,b", list.Texts());
            }, "a", "b");
        }

        [Theory]
        [InlineData(false, DragDropEffects.None, "a,b", 1)]
        [InlineData(true, DragDropEffects.Move, "x,a,b", 0)]
        public void ItemsOfAnotherListAreTakenOnlyWhenAllowed(bool allowOther, DragDropEffects effect, string texts, int left)
        {
            TestListBox.Run(list =>
            {
                list.AllowDrop = true;
                list.IsAllowDropOtherItems = allowOther;
                AdvancedListBox other = OtherList(list);
                // A program taking items from another list removes them there and inserts them whole.
                list.ItemsMoving += (sender, e) =>
                {
                    other.RemoveItems(e.MovingItems);
                    e.IsSkipDelete = true;
                };

                // Only with IsAllowDropOtherItems set is x taken: the handler removes it from the
                // other list and sets IsSkipDelete, and x lands before a. Otherwise the effect is
                // None and x stays where it was.
                Assert.Equal(effect, list.Drag(Items(other.Items[0]), Upper(0), true));

                Assert.Equal(texts, list.Texts());
                Assert.Equal(left, other.Items.Count);
            }, "a", "b");
        }

        [Fact]
        public void WithCtrlTheCopiesAHandlerGivesAreInserted()
        {
            TestListBox.Run(list =>
            {
                list.AllowDrop = true;
                var actions = new List<EMovingAction>();
                list.ItemsMoving += (sender, e) =>
                {
                    actions.Add(e.MovingActionType);
                    e.SupressMessages = true;
                    e.EffectiveItems = e.EffectiveItems.Select(item => new AdvancedListItem(item.Text + "2")).ToList();
                };

                // A key state of 8 is the Ctrl bit, which turns the drop into a copy. ItemsMoving
                // fires once with ByCopy, and the handler's EffectiveItems, here a2, are inserted
                // after b while a stays.
                Assert.Equal(DragDropEffects.Copy, list.Drag(Items(list.Items[0]), Lower(1), true, 8));

                Assert.Equal("a,b,a2", list.Texts());
                Assert.Equal(EMovingAction.ByCopy, Assert.Single(actions));
            }, "a", "b");
        }

        [Fact]
        public void ANodeCannotBeDroppedOnItselfOrOnItsOwnChild()
        {
            TestListBox.Run(list =>
            {
                list.AllowDrop = true;
                list.IsAllowTreeView = true;
                AdvancedListItem root = list.Items[0];
                root.AddSubItem(new AdvancedListItem("child"));
                root.Expand();
                // With root expanded, row 0 is root, row 1 is its child and row 2 is b. Only the
                // drag over b is accepted, and since none of these drags drops, the list is
                // unchanged.
                IDataObject data = Items(root);

                Assert.Equal(DragDropEffects.None, list.Drag(data, Upper(0), false));
                Assert.Equal(DragDropEffects.None, list.Drag(data, Upper(1), false));
                Assert.Equal(DragDropEffects.Move, list.Drag(data, Upper(2), false));
                list.DragLeave();
                Assert.Equal("root,b", list.Texts());
            }, "root", "b");
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AHandlerCanRefuseAnItemOrFileDrop(bool file)
        {
            TestListBox.Run(list =>
            {
                list.AllowDrop = true;
                list.DragAllowedFileExtensions = ".txt";
                list.ItemAllowDraggingItems += (sender, e) =>
                {
                    e.IsAllow = false;
                    e.BlockedReason = "locked";
                };
                // Both handlers refuse, so an item drag and an allowed .txt file drag alike end
                // with None and no change.
                list.ItemAllowDraggingFile += (sender, e) => e.IsAllow = false;
                IDataObject data = file ? new DataObject(DataFormats.FileDrop, new[] { "/tmp/a.txt" }) : Items(list.Items[0]);

                Assert.Equal(DragDropEffects.None, list.Drag(data, Lower(1), true));
                Assert.Equal("a,b", list.Texts());
            }, "a", "b");
        }

        [Theory]
        [InlineData(false, EListDraggedType.Items)]
        [InlineData(true, EListDraggedType.None)]
        public void LeavingKeepsADragOfOwnItemsAndDropsADragFromAnotherList(bool fromOther, EListDraggedType left)
        {
            TestListBox.Run(list =>
            {
                list.AllowDrop = true;
                list.IsAllowDropOtherItems = true;
                AdvancedListItem dragged = fromOther ? OtherList(list).Items[0] : list.Items[0];

                // The drag is left without dropping. DraggedType then stays Items for the list's
                // own item but falls back to None for an item from another list.
                list.Drag(Items(dragged), Upper(1), false);
                list.DragLeave();

                Assert.Equal(left, list.DraggedType);
            }, "a", "b");
        }

        private static IDataObject Items(AdvancedListItem item)
        {
            return new DataObject(new ReadOnlyCollection<AdvancedListItem>(new[] { item }));
        }

        private static Point Upper(int row)
        {
            // Rows are taken as 20 pixels high starting at y = 3. Upper aims 3 pixels below a
            // row's top, so row 1 gives (60, 26); Lower aims 17 pixels below, so row 2 gives (60,
            // 60).
            return new Point(60, 3 + row * 20 + 3);
        }

        private static Point Lower(int row)
        {
            return new Point(60, 3 + row * 20 + 17);
        }

        private static AdvancedListBox OtherList(AdvancedListBox list)
        {
            // The second list sits beside the first under the same parent, at x = 240, and holds
            // the single item x.
            var other = new AdvancedListBox { Left = 240, Size = new Size(200, 100) };
            list.Parent.Controls.Add(other);
            other.Items.Add(new AdvancedListItem("x"));
            return other;
        }
    }
}
