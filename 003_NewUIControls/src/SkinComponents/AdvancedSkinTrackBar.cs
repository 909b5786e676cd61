/*
 * Holds skin settings for a track bar as plain get/set properties with no logic of their own, and
 * ControlType reports the TrackBar kind to the base class. Most settings are nullable, so a skin
 * object can carry no value for them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using NewUIControls.SkinRenderers;

namespace NewUIControls.SkinComponents
{
    public class AdvancedSkinTrackBar : AdvancedSkinControl
    {
        /// <summary>
        /// Tick offset, both paddings, tick style and the baseline flag all start without a value.
        /// </summary>
        private Nullable<Int32> _tickPositionOffset;
        public Nullable<int> TickPositionOffset
        {
            get { return _tickPositionOffset; }
            set { _tickPositionOffset = value; }
        }
        private Nullable<System.Windows.Forms.Padding> _trackerPadding;
        public Nullable<System.Windows.Forms.Padding> TrackerPadding
        {
            get { return _trackerPadding; }
            set { _trackerPadding = value; }
        }
        /// <summary>
        /// The two renderers start as new instances rather than null, though their setters accept
        /// null.
        /// </summary>
        private AdvancedImageRenderer _trackBackground = new AdvancedImageRenderer();
        public AdvancedImageRenderer TrackBackground
        {
            get { return _trackBackground; }
            set { _trackBackground = value; }
        }
        private AdvancedButtonImageRenderer _trackerRenderer = new AdvancedButtonImageRenderer();
        public AdvancedButtonImageRenderer TrackerRenderer
        {
            get { return _trackerRenderer; }
            set { _trackerRenderer = value; }
        }

        /// <summary>
        /// Tick color starts as a medium grey, RGB 109, 109, 109.
        /// </summary>
        private Color _ticksColor = Color.FromArgb(109, 109, 109);
        public Color TicksColor
        {
            get { return _ticksColor; }
            set { _ticksColor = value; }
        }

        private Nullable<TickStyle> _tickStyle;
        public Nullable<TickStyle> TickStyle
        {
            get { return _tickStyle; }
            set { _tickStyle = value; }
        }

        private Nullable<bool> _showTickBaseLine;
        public Nullable<bool> ShowTickBaseLine
        {
            get { return _showTickBaseLine; }
            set { _showTickBaseLine = value; }
        }
        private Nullable<Padding> _trackBackgroundPadding;
        public Nullable<Padding> TrackBackgroundPadding
        {
            get { return _trackBackgroundPadding; }
            set { _trackBackgroundPadding = value; }
        }

        /// <summary>
        /// Overridden from AdvancedSkinControl to identify this skin as the track bar kind.
        /// </summary>
        protected override ESkinControlType ControlType
        {
            get
            {
                return ESkinControlType.TrackBar;
            }
        }
    }
}
