/*
 * Builds a horizontal scroll bar on AdvancedScrollBarBase. At design time it loads default images
 * for the track area, the thumb and both arrows, and marks which parts of the track and thumb
 * images keep their size when stretched. The control type used for skinning is always
 * ScrollHorizontal, while SkinControlType is a separate value that can be set freely.
 */
using System.ComponentModel;

namespace NewUIControls
{
    public class AdvancedHScrollBar : AdvancedScrollBarBase
    {
        private ESkinControlType _skinControlType = ESkinControlType.ScrollHorizontal;

        public AdvancedHScrollBar()
        {
            // Defaults are loaded only at design time; at run time they stay unset here and are
            // left to a skin.
            if (UIEnvironment.DesignMode)
            {
                // The image and size changes are grouped inside BeginInit and EndInit, and the
                // allowed size is recalculated once they are done.
                BeginInit();

                // Each DefaultSkinImage assignment is followed by ResetDefaultFinalSize, so the
                // renderer's final size follows the new image.
                _trackAreaRenderer.DefaultSkinImage =
                    NewUIControls.Properties.Resources.ScrollAreaBackground;
                _trackAreaRenderer.ResetDefaultFinalSize();

                _trackerRenderer.DefaultSkinImage =
                    NewUIControls.Properties.Resources.ScrollBarTracker;
                _trackerRenderer.ResetDefaultFinalSize();

                // The track area keeps a part at its start and at its end; the thumb below keeps
                // parts at its start, middle and end.
                NotResizedItem notResizedItem = new NotResizedItem(1, ENotResizedPart.Start);
                _trackAreaRenderer.NotResizedDefaultHorizontalItems.Add(notResizedItem);

                notResizedItem = new NotResizedItem(1, ENotResizedPart.End);
                _trackAreaRenderer.NotResizedDefaultHorizontalItems.Add(notResizedItem);

                notResizedItem = new NotResizedItem(2, ENotResizedPart.Start);
                _trackerRenderer.NotResizedDefaultHorizontalItems.Add(notResizedItem);

                notResizedItem = new NotResizedItem(7, ENotResizedPart.Middle);
                _trackerRenderer.NotResizedDefaultHorizontalItems.Add(notResizedItem);

                notResizedItem = new NotResizedItem(2, ENotResizedPart.End);
                _trackerRenderer.NotResizedDefaultHorizontalItems.Add(notResizedItem);

                _upLeftRenderer.DefaultSkinImage = NewUIControls.Properties.Resources.arrowLeftScroll;
                _upLeftRenderer.ResetDefaultFinalSize();

                _downRightRenderer.DefaultSkinImage = NewUIControls.Properties.Resources.arrowRightScroll;
                _downRightRenderer.ResetDefaultFinalSize();

                EndInit();
                UpdateAllowedSize(false);
            }
        }

        /// <summary>
        /// This type is fixed, so setting SkinControlType does not change it.
        /// </summary>
        protected override ESkinControlType EControlType
        {
            get
            {
                return ESkinControlType.ScrollHorizontal;
            }
        }

        [Category("Skin Properties")]
        [Browsable(true)]
        [DefaultValue(ESkinControlType.Button)]
        public override ESkinControlType SkinControlType
        {
            get
            {
                return _skinControlType;
            }
            set
            {
                _skinControlType = value;
            }   
        }
    }
}
