/*
 * Holds the skin settings for numeric up-down controls: text and background colors plus two
 * AdvancedButtonImageRenderer instances for the up and down buttons. ControlType always reports
 * NumericUpDown. The optimization region gives each button its own flag and state-to-color map,
 * the same shape as the IsAllowSimpleOptimization and SimpleColors pair that
 * AdvancedMenuItem.ApplySkin copies from a menu item skin. Here both flags start false and both
 * maps start null.
 */
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Design;

using NewHelpers;
using NewHelpers.Logging;
using NewUIControls.Design;
using NewUIControls.SkinRenderers;

namespace NewUIControls.SkinComponents
{
    public class AdvancedSkinNumericUpDown : AdvancedSkinControl
    {
        private Color _foreColor = Color.Black;
        private Color _backColor = Color.White;

        /// <summary>
        /// Created when the skin object is built, so the getter returns null only if a caller
        /// assigns null through the setter.
        /// </summary>
        private AdvancedButtonImageRenderer _downButton =
            new AdvancedButtonImageRenderer();

        private AdvancedButtonImageRenderer _upButton =
            new AdvancedButtonImageRenderer();

        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }


        public AdvancedButtonImageRenderer DownButton
        {
            get { return _downButton; }
            set { _downButton = value; }
        }

        public AdvancedButtonImageRenderer UpButton
        {
            get { return _upButton; }
            set { _upButton = value; }
        }

        protected override ESkinControlType ControlType
        {
            get { return ESkinControlType.NumericUpDown; }
        }
        
        #region Advanced optimization Area

        /// <summary>
        /// Off by default, unlike AdvancedMenuItem, whose own flag starts true.
        /// </summary>
        private bool _isAllowSimpleOptimizationUp = false; // Use Optimization

        public bool IsAllowSimpleOptimizationUp
        {
            get { return _isAllowSimpleOptimizationUp; }
            set { _isAllowSimpleOptimizationUp = value; }
        }

        /// <summary>
        /// Keyed by button state. It stays null until assigned, and the setter keeps the caller's
        /// instance rather than a copy.
        /// </summary>
        private Dictionary<EButtonState, Color> _simpleColorsUp = null; // Simple color for up control

        public Dictionary<EButtonState, Color> SimpleColorsUp
        {
            get { return _simpleColorsUp; }
            set { _simpleColorsUp = value; }
        }

        private bool _isAllowSimpleOptimizationDown = false; // Use Optimization

        public bool IsAllowSimpleOptimizationDown
        {
            get { return _isAllowSimpleOptimizationDown; }
            set { _isAllowSimpleOptimizationDown = value; }
        }

        /// <summary>
        /// Kept separate from the up map, so the two buttons can use different flat colors for the
        /// same state.
        /// </summary>
        private Dictionary<EButtonState, Color> _simpleColorsDown = null; // Simple color for down control

        public Dictionary<EButtonState, Color> SimpleColorsDown
        {
            get { return _simpleColorsDown; }
            set { _simpleColorsDown = value; }
        }
        #endregion
    }
}
