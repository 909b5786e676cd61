using System.Drawing;
using System.Windows.Forms;
using NewUIControls.SkinComponents;
using Xunit;

namespace NewUIControls.Tests
{
    public class SkinTests
    {
        [Fact]
        public void TheDefaultSkinReachesEveryButtonOnTheFormOneAddedLaterAndOneSkinnedAlone()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                var skin = (AdvancedSkinButton)AdvancedSkinManager.DefaultSkinProvider.SkinCollection.GetSkinElement(ESkinControlType.Button);
                using (var form = new Form())
                using (var manager = new AdvancedSkinManager())
                {
                    var panel = new AdvancedPanel { Dock = DockStyle.Fill };
                    var first = new AdvancedButton { Size = new Size(80, 30) };
                    panel.Controls.Add(first);
                    form.Controls.Add(panel);
                    manager.ContainerControl = form;
                    UiTestHelper.Show(form);
                    var later = new AdvancedButton { Size = new Size(80, 30) };
                    panel.Controls.Add(later);
                    var alone = new AdvancedButton { Size = new Size(80, 30) };
                    AdvancedSkinManager.ApplySkinForItem(alone);

                    foreach (var button in new[] { first, later, alone })
                    {
                        Assert.Same(skin.Font, button.CaptionFont);
                        Assert.Equal(new Size(skin.StateImage.Width / 5, skin.StateImage.Height), button.StateSize);
                        Assert.Equal(((Bitmap)skin.StateImage).GetPixel(0, 0), UiTestHelper.Paint(button).GetPixel(1, 1));
                    }
                }
            });
        }
    }
}
