/*
 * Adds to the skinned label three state images and three colours (pressed, highlighted, checked)
 * that all default to black, and reports CheckBox as its control type. The images start null, and
 * every property is a plain field-backed value with no validation.
 */
using System.Drawing;

namespace NewUIControls.SkinComponents
{
    public class AdvancedSkinCheckBox : AdvancedSkinLabel
    {
        private Color _pressedColor = Color.Black;
        private Color _highlightedColor = Color.Black;
        private Color _checkedColor = Color.Black;

        private Image _stateImage;
        private Image _stateXImage;
        private Image _stateIImage;

        /// <summary>
        /// This override is what marks the control as a check box rather than a label, even though
        /// it inherits the label's members.
        /// </summary>
        protected override ESkinControlType ControlType
        {
            get
            {
                return ESkinControlType.CheckBox;
            }
        }

        public Image StateIImage
        {
            get { return _stateIImage; }
            set { _stateIImage = value; }
        }

        public Image StateImage
        {
            get { return _stateImage; }
            set { _stateImage = value; }
        }

        public Image StateXImage
        {
            get { return _stateXImage; }
            set { _stateXImage = value; }
        }

        public Color PressedColor
        {
            get { return _pressedColor; }
            set { _pressedColor = value; }
        }

        public Color HighlightedColor
        {
            get { return _highlightedColor; }
            set { _highlightedColor = value; }
        }

        public Color CheckedColor
        {
            get { return _checkedColor; }
            set { _checkedColor = value; }
        }
    }
}
