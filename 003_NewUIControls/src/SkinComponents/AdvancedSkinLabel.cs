/*
 * Holds the appearance a label skin carries: fore, disabled and back colors, font, padding, text
 * shadow and a typographic option. Each is a plain settable property, with defaults taken from
 * system colors and the default font.
 */
using System.Drawing;
using System.Windows.Forms;
using NewUIControls.Helpers;
using System;

namespace NewUIControls.SkinComponents {
    public class AdvancedSkinLabel : AdvancedSkinControl {
        Color _foreColor = SystemColors.ControlText;
        Color _disabledColor = Color.DarkGray;
        Font _font = SystemFonts.DefaultFont;
        Color _backColor = Color.Transparent;
        Padding _contentPadding = Padding.Empty;
        TextShadowProvider _textShadowProvider;
        ESkinControlType _skinControlType = ESkinControlType.Label;
        /// <summary>
        /// Nullable, so "not specified" (null) stays distinct from an explicit true or false.
        /// </summary>
        Nullable<bool> _useTypographic;


        public Nullable<bool> UseTypographic {
            get { return _useTypographic; }
            set { _useTypographic = value; }
        }

        public Padding ContentPadding {
            get { return _contentPadding; }
            set { _contentPadding = value; }
        }

        public TextShadowProvider TextShadowProvider {
            get { return _textShadowProvider; }
            set { _textShadowProvider = value; }
        }

        /// <summary>
        /// Returns a field fixed at ESkinControlType.Label that has no setter. An unnamed label
        /// skin therefore gets the ControlName "Label".
        /// </summary>
        protected override ESkinControlType ControlType {
            get { return _skinControlType; }
        }

        public Color DisabledColor {
            get { return _disabledColor; }
            set { _disabledColor = value; }
        }
        public Color ForeColor {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        public Font Font {
            get { return _font; }
            set { _font = value; }
        }

        public Color BackColor {
            get { return _backColor; }
            set { _backColor = value; }
        }
    }
}
