/*
 * Drives AdvancedForm through NotesForm, a subclass holding a docked AdvancedTextBox, with each
 * body run inside UiTestHelper.Run. Header buttons are clicked by their control names, and
 * activation is imitated by having UiTestHelper.Raise call OnActivated or OnDeactivate by name.
 * One test walks through maximize, restore, minimize and a close that a FormCloseClick handler
 * cancels at first. A theory matches each border style with the header, buttons and resize grip it
 * shows. The last test covers activation styling, a header right-click and a modal MessageBoxEx
 * shown with dimming allowed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace NewUIControls.Tests
{
    public class AdvancedFormTests
    {
        private sealed class NotesForm : AdvancedForm
        {
            public readonly AdvancedTextBox Notes = new AdvancedTextBox { Dock = DockStyle.Fill };

            public NotesForm()
            {
                ContentPanel.Controls.Add(Notes);
                Size = new Size(400, 300);
            }

            public AdvancedFormHeader Header => advancedFormHeader;

            /// <summary>
            /// Controls.Find with true searches nested controls too, and the first match is taken.
            /// If nothing matches, indexing the empty array throws IndexOutOfRangeException.
            /// </summary>
            public Control Part(string name) => Controls.Find(name, true)[0];
        }

        private static void Click(NotesForm form, string button)
        {
            ((AdvancedButton)form.Header.Controls[button]).PerformClick();
            UiTestHelper.DoEvents();
        }

        private static void SetActive(Form form, bool isActive)
        {
            UiTestHelper.Raise(form, isActive ? "OnActivated" : "OnDeactivate", EventArgs.Empty);
        }

        [Fact]
        public void TheHeaderShowsTextAndImageAndItsButtonsMaximizeRestoreMinimizeAndClose()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                var form = new NotesForm { Text = "Notes", CaptionImage = new Bitmap(16, 16) };
                UiTestHelper.Show(form);
                // The normal bounds are kept so that restoring can be checked to return exactly to
                // them.
                Rectangle normal = form.Bounds;
                Assert.True(form.Notes.Visible);
                Assert.Equal("Notes", form.Header.Text);
                Assert.True(form.Header.Controls["captionImage"].Visible);

                Click(form, "btnMaximize");
                Assert.Equal(FormWindowState.Maximized, form.WindowState);
                // Maximizing fills the working area of the form's screen rather than the whole
                // screen, and swaps the maximize button for btnRestore.
                Assert.Equal(Screen.FromControl(form).WorkingArea, form.Bounds);
                Assert.True(form.Header.Controls["btnRestore"].Visible);
                Click(form, "btnRestore");
                Assert.Equal(normal, form.Bounds);
                Assert.True(form.Header.Controls["btnMaximize"].Visible);

                Click(form, "btnMinimize");
                Assert.Equal(FormWindowState.Minimized, form.WindowState);
                form.WindowState = FormWindowState.Normal;

                bool cancel = true;
                // The handler reads cancel at the moment it runs. The first close click is
                // therefore cancelled and the form survives, while the second click, after cancel
                // is cleared, closes and disposes it.
                form.FormCloseClick += (sender, e) => e.Cancel = cancel;
                Click(form, "btnClose");
                Assert.False(form.IsDisposed);
                cancel = false;
                Click(form, "btnClose");
                Assert.True(form.IsDisposed);
            });
        }

        [Theory]
        [InlineData(EAdvancedFormBorderStyle.SizeableWindow, true, false, true, true)]
        [InlineData(EAdvancedFormBorderStyle.SizeableTool, true, true, false, true)]
        [InlineData(EAdvancedFormBorderStyle.FixedWindow, true, false, true, false)]
        [InlineData(EAdvancedFormBorderStyle.FixedTool, true, true, false, false)]
        [InlineData(EAdvancedFormBorderStyle.None, false, false, false, false)]
        public void EachBorderStyleShowsItsHeaderButtonsAndResizeGrip(EAdvancedFormBorderStyle style, bool hasHeader, bool isTool, bool hasMinimizeMaximize, bool isSizeable)
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var form = new NotesForm { AdvancedFormBorderStyle = style })
                {
                    UiTestHelper.Show(form);
                    Assert.Equal(hasHeader, form.Header.Visible);
                    Assert.Equal(hasHeader, form.Part("BorderLeft").Visible);
                    Assert.Equal(isTool, form.Header.IsToolHeader);
                    Assert.Equal(hasMinimizeMaximize, form.Header.Controls["btnMinimize"].Visible);
                    Assert.Equal(hasMinimizeMaximize, form.Header.Controls["btnMaximize"].Visible);
                    // The maximize button is enabled only on sizeable styles, with one exception:
                    // under None it is hidden but still enabled. Under FixedWindow it is shown but
                    // disabled.
                    Assert.Equal(isSizeable || !hasHeader, form.Header.Controls["btnMaximize"].Enabled);
                    Assert.Equal(isSizeable, form.Part("resizer").Visible);
                }
            });
        }

        [Fact]
        public void ActivationSwitchesTheHeaderAndStatusBarAndAModalChildWithDimOrAHeaderRightClickThrowNothing()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var form = new NotesForm { IsShowStatusBar = true })
                {
                    UiTestHelper.Show(form);
                    var statusBar = (AdvancedPanel)form.Part("statusBar");
                    SetActive(form, false);
                    Assert.False(form.Header.IsActivated);
                    Assert.Equal(ESkinControlType.FormStatusBarInactive, statusBar.SkinControlType);
                    SetActive(form, true);
                    Assert.True(form.Header.IsActivated);
                    Assert.Equal(ESkinControlType.FormStatusBar, statusBar.SkinControlType);

                    // A right mouse press at (40, 10) on the header only has to complete without
                    // an exception.
                    UiTestHelper.Raise(form.Header, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 40, 10, 0));

                    // Dimming is allowed only around the modal child, and the finally block turns
                    // it off again even if ShowDialog throws.
                    UIEnvironment.AllowDim();
                    bool? isActiveUnderChild = null;
                    try
                    {
                        var child = new MessageBoxEx("Busy");
                        // While the child is open, the form is deactivated and its header state
                        // recorded. The form is then activated again before the child closes,
                        // which lets ShowDialog return.
                        child.Shown += (sender, e) =>
                        {
                            SetActive(form, false);
                            isActiveUnderChild = form.Header.IsActivated;
                            SetActive(form, true);
                            child.Close();
                        };
                        child.ShowDialog(form);
                    }
                    finally
                    {
                        UIEnvironment.DisableDim();
                    }
                    // Under the child the header showed inactive. After the dialog, the header is
                    // active again and the dim panel is hidden.
                    Assert.False(isActiveUnderChild);
                    Assert.True(form.Header.IsActivated);
                    Assert.False(form.Part("dimPanel").Visible);
                }
            });
        }
    }
}
