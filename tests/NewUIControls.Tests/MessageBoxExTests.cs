/*
 * Tests MessageBoxEx, the standard-buttons message box whose ShowDialog returns the DialogResult
 * of the clicked button. ShowAndThen hands the focused default button to a test action once the
 * modal box is up. The tests cover choosing the default button, the auto-close countdown shown on
 * that button, the allowed interval range and copying the box's contents with Ctrl+C.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace NewUIControls.Tests
{
    public class MessageBoxExTests
    {
        private static AdvancedButton FocusedButton(Form box)
        {
            // The buttons are siblings of textLabel; Single throws unless exactly one of them has
            // focus.
            return box.Controls.Find("textLabel", true)[0].Parent.Controls.OfType<AdvancedButton>().Single(b => b.Focused);
        }

        /// <summary>
        /// Shows the box modally; once it is up, hands the focused (default) button to the action.
        /// </summary>
        private static DialogResult ShowAndThen(MessageBoxEx box, Action<AdvancedButton> action)
        {
            // BeginInvoke defers the action until Shown has returned and the modal loop is
            // running.
            box.Shown += (sender, e) => box.BeginInvoke(new Action(() => action(FocusedButton(box))));
            return box.ShowDialog();
        }

        [Fact]
        public void ShowDialogReturnsTheResultOfTheClickedDefaultButton()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var box = new MessageBoxEx("Save the changes?", MessageBoxButtons.YesNoCancel) { Caption = "Notes", Icon = MessageBoxExIcon.Question })
                {
                    box.SetDefaultButton(MessageBoxEx.EMessageButton.No);
                    Assert.Equal(DialogResult.No, ShowAndThen(box, button => button.PerformClick()));
                }
            });
        }

        [Fact]
        public void TheAutoCloseCountdownShowsOnTheDefaultButtonAndEndsByClickingIt()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var box = new MessageBoxEx("Save the changes?", MessageBoxButtons.YesNo) { AutoCloseInterval = 1000 })
                {
                    box.SetDefaultButton(MessageBoxEx.EMessageButton.No);
                    string caption = null;
                    // The action only reads the caption and does not click. The countdown then
                    // clicks No when 1000 ms run out, and its caption at that moment carries the
                    // remaining seconds, 1.
                    Assert.Equal(DialogResult.No, ShowAndThen(box, button => caption = button.Caption));
                    Assert.Equal("No (1)", caption);
                }
            });
        }

        /// <summary>
        /// Both ends of 0 to 60000 are accepted; one past either end throws from the setter.
        /// </summary>
        [Theory]
        [InlineData(-1, true)]
        [InlineData(0, false)]
        [InlineData(60000, false)]
        [InlineData(60001, true)]
        public void AnAutoCloseIntervalOutside0To60000Throws(int interval, bool throws)
        {
            UiTestHelper.Run(() =>
            {
                using (var box = new MessageBoxEx("Text"))
                {
                    Assert.Equal(throws, Record.Exception(() => box.AutoCloseInterval = interval) != null);
                }
            });
        }

        [Fact]
        public void CtrlCCopiesCaptionMessageNoteAndButtonsToTheClipboard()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var box = new MessageBoxEx("Save the changes?", MessageBoxButtons.OKCancel, "Unsaved work is lost.") { Caption = "Notes" })
                {
                    ShowAndThen(box, button =>
                    {
                        // Ctrl+C is raised on a button and the copy happens before the click
                        // closes the box.
                        UiTestHelper.Raise(button, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.C));
                        button.PerformClick();
                    });
                }
                // The sections are split by lines of 39 dashes. Each button is written in brackets
                // followed by a space, which leaves a trailing space after [Cancel].
                string line = Environment.NewLine, devider = new string('-', 39) + line;
                // The clipboard is read after the box is disposed, so the copied text outlives the
                // dialog.
                Assert.Equal("Caption:\tNotes" + line + devider + "Message:\tSave the changes?" + line + devider
                    + "Note:\t\tUnsaved work is lost." + line + devider + "Buttons:\t[OK] [Cancel] ", Clipboard.GetText());
            });
        }
    }
}
