/*
 * Tests MessageBoxEx2, a message box built from button names whose ShowDialog returns the index of
 * the clicked name, or -1 when it is closed any other way. ShowAndThen shows the box modally and,
 * once it is up, hands the focused button to a test action that clicks it, closes the box or
 * checks other controls. Further tests cover auto-close, the turn-off check box and the
 * four-button limit.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using NewUIControls.Forms;
using Xunit;

namespace NewUIControls.Tests
{
    public class MessageBoxEx2Tests
    {
        /// <summary>
        /// The indexes of these names are what ShowDialog returns: Keep 0, Delete 1, Ask later 2.
        /// </summary>
        private static readonly string[] Names = { "Keep", "Delete", "Ask later" };

        /// <summary>
        /// Shows the box modally; once it is up, hands the focused (default) button to the action.
        /// </summary>
        private static int ShowAndThen(MessageBoxEx2 box, Action<AdvancedButton> action)
        {
            // BeginInvoke runs the action after the Shown handlers have returned, inside the modal
            // loop. The buttons are found as siblings of textLabel, and Single throws unless
            // exactly one of them has focus.
            box.Shown += (sender, e) => box.BeginInvoke(new Action(() =>
                action(box.Controls.Find("textLabel", true)[0].Parent.Controls.OfType<AdvancedButton>().Single(b => b.Focused))));
            return box.ShowDialog(null);
        }

        [Fact]
        public void ShowDialogReturnsTheIndexOfTheClickedDefaultButton()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var box = new MessageBoxEx2("The file is in use.", Names) { Caption = "Notes", Icon = MessageBoxExIcon.Warning })
                {
                    // The default button is chosen by name; Delete has index 1, so clicking the
                    // focused button returns 1.
                    box.SetDefaultButton("Delete");
                    Assert.Equal(1, ShowAndThen(box, button => button.PerformClick()));
                }
            });
        }

        /// <summary>
        /// Closing the box directly gives -1. With AutoCloseButton set to "Ask later" the box
        /// closes itself after 1000 ms and returns that button's index, 2.
        /// </summary>
        [Theory]
        [InlineData(null, -1)]
        [InlineData("Ask later", 2)]
        public void AutoCloseClicksItsButtonAndAnyOtherCloseGivesMinusOne(string autoCloseButton, int expected)
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var box = new MessageBoxEx2("The file is in use.", Names))
                {
                    if (autoCloseButton != null)
                    {
                        box.AutoCloseButton = autoCloseButton;
                        box.AutoCloseInterval = 1000;
                    }
                    Assert.Equal(expected, ShowAndThen(box, button =>
                    {
                        // In the auto-close case the action does nothing and leaves the closing to
                        // the box's timer.
                        if (autoCloseButton == null)
                            box.Close();
                    }));
                }
            });
        }

        [Fact]
        public void TheTurnOffCheckBoxShowsAndKeepsTheUsersTick()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                // The third constructor argument makes the turn-off check box appear.
                using (var box = new MessageBoxEx2("The file is in use.", Names, true))
                {
                    ShowAndThen(box, button =>
                    {
                        Control checkBox = box.Controls.Find("showDialogBox", true)[0];
                        Assert.True(checkBox.Visible);
                        // A left mouse press is what ticks the box; ShowDialogBox then keeps the
                        // tick after the dialog closes.
                        UiTestHelper.Raise(checkBox, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                        button.PerformClick();
                    });
                    Assert.True(box.ShowDialogBox);
                }
            });
        }

        [Theory]
        [InlineData(4, false)]
        [InlineData(5, true)]
        public void MoreThanFourButtonsThrow(int count, bool throws)
        {
            UiTestHelper.Run(() =>
            {
                string[] names = Enumerable.Range(1, count).Select(i => "Button " + i).ToArray();
                // Four names build without error and five throw in the constructor; Dispose only
                // runs when construction succeeded.
                Assert.Equal(throws, Record.Exception(() => new MessageBoxEx2("Text", names).Dispose()) != null);
            });
        }
    }
}
