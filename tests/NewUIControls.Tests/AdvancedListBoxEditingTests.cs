/*
 * Tests in-place editing in AdvancedListBox. StartEditing shows a TextBox child holding the item's
 * text, and EndEditing stores or discards the typed text depending on its argument. BeforeEditing
 * can stop a start, EditValidating can reject text while the form validates, and starting by index
 * is refused with WarningException in tree view.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace NewUIControls.Tests
{
    public class AdvancedListBoxEditingTests
    {
        [Fact]
        public void TheEditedTextLandsInTheItem()
        {
            TestListBox.Run(list =>
            {
                list.IsAllowEdit = true;
                var events = new List<string>();
                list.BeforeEditing += (sender, e) => events.Add("before " + e.ListItem.Text);
                // BeforeEditing reports the old text and EditFinished the new one with Cancel
                // false, in that order.
                list.EditFinished += (sender, e) => events.Add("finished " + e.ListItem.Text + " " + e.Cancel);

                list.StartEditing(list.Items[1]);
                TextBox box = EditBox(list);
                Assert.True(list.IsEditMode && box.Visible);
                Assert.Same(list.Items[1], list.EditableItem);
                Assert.Equal("b", box.Text);

                box.Text = "bee";
                list.EndEditing(true);

                Assert.False(list.IsEditMode || box.Visible);
                Assert.Equal("bee", list.Items[1].Text);
                Assert.Equal(new[] { "before b", "finished bee False" }, events);
            }, "a", "b", "c");
        }

        /// <summary>
        /// Each row blocks a different condition: the list disallows editing, the item is not
        /// editable, or BeforeEditing cancels. In all three, no edit mode starts and the box stays
        /// hidden.
        /// </summary>
        [Theory]
        [InlineData(false, true, false)]
        [InlineData(true, false, false)]
        [InlineData(true, true, true)]
        public void EditingStartsOnlyWhenTheListTheItemAndBeforeEditingAllowIt(bool allowEdit, bool editable, bool cancel)
        {
            TestListBox.Run(list =>
            {
                list.IsAllowEdit = allowEdit;
                list.Items[0].IsEditable = editable;
                list.BeforeEditing += (sender, e) => e.Cancel = cancel;

                list.StartEditing(list.Items[0]);

                Assert.False(list.IsEditMode);
                Assert.False(EditBox(list).Visible);
            }, "a");
        }

        [Fact]
        public void EndingWithoutAcceptingKeepsTheOldText()
        {
            TestListBox.Run(list =>
            {
                list.IsAllowEdit = true;
                bool? cancelled = null;
                list.EditFinished += (sender, e) => cancelled = e.Cancel;
                list.StartEditing(list.Items[0]);
                EditBox(list).Text = "changed";

                // Ending without accepting keeps a and reports Cancel true to EditFinished.
                list.EndEditing(false);

                Assert.Equal("a", list.Items[0].Text);
                Assert.True(cancelled);
            }, "a");
        }

        [Fact]
        public void ARejectedEditValidatingPutsTheOldTextBack()
        {
            TestListBox.Run(list =>
            {
                list.IsAllowEdit = true;
                list.EditValidating += (sender, e) => e.Cancel = e.NewText.Trim().Length == 0;
                list.StartEditing(list.Items[0]);
                TextBox box = EditBox(list);
                box.Text = "  ";

                // ValidateChildren returns false because EditValidating cancels the blank text,
                // and the box is set back to a. Accepting afterwards therefore stores a.
                Assert.False(list.FindForm().ValidateChildren());
                Assert.Equal("a", box.Text);

                list.EndEditing(true);
                Assert.Equal("a", list.Items[0].Text);
            }, "a");
        }

        [Fact]
        public void EditingByIndexIsRefusedInATreeAndIgnoredOutOfRange()
        {
            TestListBox.Run(list =>
            {
                list.IsAllowEdit = true;

                // Index 5 is past the only item, so it is ignored without an exception.
                list.StartEditing(5);
                Assert.False(list.IsEditMode);

                list.IsAllowTreeView = true;
                Assert.Throws<WarningException>(() => list.StartEditing(0));
            }, "a");
        }

        private static TextBox EditBox(AdvancedListBox list)
        {
            // Single requires the list to hold exactly one TextBox child, the edit box.
            return list.Controls.OfType<TextBox>().Single();
        }
    }
}
