/*
 * Builds a horizontal track bar on AdvancedTrackBarBase. At design time it loads default thumb and
 * track images. Orientation always reads Horizontal, while SkinControlType is a plain settable
 * value that starts as TrackBar.
 */
using System.Windows.Forms;

namespace NewUIControls
{
    public class AdvancedTrackBarHorizontal : AdvancedTrackBarBase
    {
        private ESkinControlType _skinControlType = ESkinControlType.TrackBar;

        public AdvancedTrackBarHorizontal()
        {
            if (UIEnvironment.DesignMode)
            {
                // The thumb's final size is reset from its new image, and the track background's
                // size is recomputed after its image is set.
                _trackerRenderer.DefaultSkinImage = BaseSkinResources.trackerStates;
                _trackerRenderer.ResetDefaultFinalSize();

                _trackBackgroundRenderer.DefaultSkinImage =
                    BaseSkinResources.trackBackground;
                UpdateTrackBackgroundSize();
            }
        }

        public override Orientation Orientation
        {
            // Only the getter is overridden, and it always returns Horizontal.
            get { return Orientation.Horizontal; }
        }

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
