/*
 * Shows a skinned AdvancedForm with a label and a status bar. It then compares pixels of a capture
 * with the top-left pixel of the default skin's header, left border and status bar images, and
 * checks that the form is disposed once closed.
 */
using System.Drawing;
using System.Windows.Forms;
using NewUIControls.SkinComponents;
using Xunit;

namespace NewUIControls.Tests
{
    public class AdvancedFormSkinTests
    {
        /// <summary>
        /// Exposes the base form's advancedFormHeader field so the test can compare its height with
        /// the skin's preferred height.
        /// </summary>
        private sealed class NoteForm : AdvancedForm
        {
            public NoteForm()
            {
                ContentPanel.Controls.Add(new AdvancedLabel { Text = "Note", Dock = DockStyle.Top });
                IsShowStatusBar = true;
                Size = new Size(300, 200);
            }

            public AdvancedFormHeader Header => advancedFormHeader;
        }

        private static AdvancedSkinControl Skin(ESkinControlType type)
        {
            return AdvancedSkinManager.DefaultSkinProvider.SkinCollection.GetSkinElement(type);
        }

        private static Bitmap Image(AdvancedSkinPictureEx skin)
        {
            return (Bitmap)skin.ImageRenderer.DefaultSkinImage;
        }

        [Fact]
        public void AnAdvancedFormOpensWithItsHeaderBordersAndStatusBarSkinnedAndCloses()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                var header = (AdvancedSkinFormHeader)Skin(ESkinControlType.FormHeader);
                Bitmap border = Image((AdvancedSkinPictureEx)Skin(ESkinControlType.FormBorderLeft));
                Bitmap statusBar = Image((AdvancedSkinPictureEx)Skin(ESkinControlType.FormStatusBar));
                var form = new NoteForm();
                UiTestHelper.Show(form);
                Assert.Equal(header.PreferredHeight, form.Header.Height);
                // Points within each image's own size: libgdiplus leaves a stretch along one axis
                // undrawn when the other axis keeps its size.
                using (Bitmap screen = UiTestHelper.Capture(form))
                {
                    Assert.Equal(Image(header.BackroundSkinPanel).GetPixel(0, 0), screen.GetPixel(2, 2));
                    // One row below the header, x = 1 falls on the left border and Width − 2 on
                    // the right border. The right border is compared with the left border's image
                    // as well.
                    Assert.Equal(border.GetPixel(0, 0), screen.GetPixel(1, form.Header.Height + 2));
                    Assert.Equal(border.GetPixel(0, 0), screen.GetPixel(form.Width - 2, form.Header.Height + 2));
                    // Half the image height up from the bottom lands inside the status bar. With
                    // the 200-pixel form and a 20-pixel image, y would be 190.
                    Assert.Equal(statusBar.GetPixel(0, 0), screen.GetPixel(2, form.Height - statusBar.Height / 2));
                }
                form.Close();
                UiTestHelper.DoEvents();
                Assert.True(form.IsDisposed);
            });
        }
    }
}
