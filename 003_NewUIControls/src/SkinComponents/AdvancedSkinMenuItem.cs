/*
 * Skin description for a menu item: a state image with its scale padding, the text font, color and
 * alignment, and a flat color for each button state. ControlType reports MenuItem.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Collections.Generic;
using NewHelpers;

namespace NewUIControls.SkinComponents
{
    public class AdvancedSkinMenuItem : AdvancedSkinControl
    {
        /// <summary>
        /// Text is centered both ways unless the skin sets another alignment.
        /// </summary>
        private ContentAlignment _textAlignment = ContentAlignment.MiddleCenter;

        private Image _stateImage;
        private Padding _scalePadding;
        /// <summary>
        /// True unless a skin turns it off.
        /// </summary>
        private bool _isAllowSimpleOptimization = true;

        private Color _foreColor;
        private Font _font;
        /// <summary>
        /// Flat color for each button state; null until a skin assigns a dictionary.
        /// </summary>
        private Dictionary<EButtonState, Color> _simpleColors;

        public bool IsAllowSimpleOptimization
        {
            get { return _isAllowSimpleOptimization; }
            set { _isAllowSimpleOptimization = value; }
        }

        public Dictionary<EButtonState, Color> SimpleColors
        {
            get { return _simpleColors; }
            set { _simpleColors = value; }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        public Font Font
        {
            get { return _font; }
            set { _font = value; }
        }

        public ContentAlignment TextAlignment
        {
            get { return _textAlignment; }
            set { _textAlignment = value; }
        }

        public Image StateImage
        {
            get { return _stateImage; }
            set { _stateImage = value; }
        }

        public Padding ScalePadding
        {
            get { return _scalePadding; }
            set { _scalePadding = value; }
        }

        protected override ESkinControlType ControlType
        {
            get { return ESkinControlType.MenuItem; }
        }
    }
}
