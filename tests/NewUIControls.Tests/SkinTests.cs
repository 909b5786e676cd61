/*
 * Checks three things. The default button skin must reach buttons present when the manager is
 * given its container, a button added later, and one skinned on its own. Postponed skin parts must
 * finish loading, even when a part's loader registers that part itself. A cached brush must stay
 * cached until its last holder lets it go.
 */
using System.Drawing;
using System.Windows.Forms;
using NewUIControls.Skin;
using NewUIControls.SkinCommon;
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
                // The button element of the default skin, against which every button's font, state
                // size and painted pixel are compared.
                var skin = (AdvancedSkinButton)AdvancedSkinManager.DefaultSkinProvider.SkinCollection.GetSkinElement(ESkinControlType.Button);
                using (var form = new Form())
                using (var manager = new AdvancedSkinManager())
                {
                    var panel = new AdvancedPanel { Dock = DockStyle.Fill };
                    var first = new AdvancedButton { Size = new Size(80, 30) };
                    panel.Controls.Add(first);
                    form.Controls.Add(panel);
                    // `first` is already inside the container, `later` is added after the form is
                    // shown, and `alone` never joins the form.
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

        [Fact]
        public void PostponedSkinPartsLoadInBatchesEvenWhenALoaderRegistersItsOwnPart()
        {
            // A new provider starts with postponed items, and a batch of int.MaxValue loads them
            // all.
            var provider = new BaseSkinProvider();
            Assert.True(provider.HasPostponedItems);
            provider.LoadPostponedItems(int.MaxValue);
            Assert.False(provider.HasPostponedItems);

            var collection = new AdvancedSkinCollection();
            var part = new AdvancedSkinButton();
            // The loader adds the part itself while it runs. A batch size of 1 must still leave
            // nothing postponed, and the lookup must return that same part.
            collection.AddSkinElement(ESkinControlType.Button, () =>
            {
                collection.AddSkinElement(part);
                return part;
            });
            collection.LoadPostponedItems(1);
            Assert.False(collection.HasPostponedItems);
            Assert.Same(part, collection.GetSkinElement(ESkinControlType.Button));
        }

        [Fact]
        public void ACachedBrushStaysUntilItsLastHolderRemovesIt()
        {
            object first = new object(), second = new object();
            // Two holders share one brush per colour. Removing it returns false while another
            // holder remains and true for the last one.
            SolidBrush brush = GlobalCache.GetSolidBrush(Color.FromArgb(1, 2, 3), first);
            Assert.Same(brush, GlobalCache.GetSolidBrush(Color.FromArgb(1, 2, 3), second));

            Assert.False(GlobalCache.RemoveSolidBrush(brush, second));
            Assert.True(GlobalCache.RemoveSolidBrush(brush, first));
        }
    }
}
