using System.Windows.Forms;

namespace NewUIControls
{
    /// <summary>
    /// Продвинутый TrackBar
    /// </summary>
    public class AdvancedTrackBarVertical : AdvancedTrackBarBase
    {
        /// <summary>
        /// Основной тип скина контрола
        /// </summary>
        private ESkinControlType _skinControlType = ESkinControlType.TrackBarVert;

        /// <summary>
        /// Инициализирует экземлпяр класса <see cref="AdvancedTrackBarVertical"/>
        /// </summary>
        public AdvancedTrackBarVertical()
        {
            // Default images are loaded only in design mode; at run time the skin supplies them.
            if (UIEnvironment.DesignMode)
            {
                _trackerRenderer.DefaultSkinImage = BaseSkinResources.trackerVert;
                // Resets the tracker size to the new default image before sizing the track
                // background.
                _trackerRenderer.ResetDefaultFinalSize();

                _trackBackgroundRenderer.DefaultSkinImage = BaseSkinResources.trackVertBackground;
                UpdateTrackBackgroundSize();
            }
        }

        /// <summary>
        /// Орентация текущего трэкбара
        /// </summary>
        public override Orientation Orientation
        {
            // Fixed; the vertical variant cannot be switched to horizontal.
            get { return Orientation.Vertical; }
        }

        /// <summary>
        /// Основной тип скина контрола
        /// </summary>
        public override ESkinControlType SkinControlType
        {
            get { return _skinControlType; }
            set { _skinControlType = value; }
        }

    }
}
