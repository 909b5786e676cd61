/*
 * Adds an image renderer, opacity, background colors, text alignment, a preferred size and
 * drawing-mode switches to the label skin, all as stored values with defaults. The only behavior
 * that changes from the base is the reported control type.
 */
using System;
using System.Drawing;
using NewUIControls.SkinRenderers;

namespace NewUIControls.SkinComponents {
    /// <summary>
    /// Extended label skin with an image renderer and background options.
    /// </summary>
    public class AdvancedSkinLabelEx : AdvancedSkinLabel {
        /// <summary>
        /// Each skin creates its own renderer, so two skins share renderer state only if the same
        /// one is assigned through the setter.
        /// </summary>
        AdvancedImageRenderer _imageRenderer = new AdvancedImageRenderer();
        bool _fullOpaque = true;
        Color _backgroundColor = Color.White;
        ContentAlignment _textAlignment = ContentAlignment.TopLeft;
        /// <summary>
        /// Starts as a value holding Color.Empty, not as null, so HasValue is true by default;
        /// assigning null is the only way to clear it.
        /// </summary>
        Nullable<Color> _simpleBackgroundColor = new Nullable<Color>( Color.Empty );
        bool _isAllowSimpleOptimization = true;
        private Size _prefferedSize;
        private bool _isDirectDraw;
        public Nullable<Color> SimpleBackgroundColor {
            get { return _simpleBackgroundColor; }
            set { _simpleBackgroundColor = value; }
        }
        public bool IsAllowSimpleOptimization {
            get { return _isAllowSimpleOptimization; }
            set { _isAllowSimpleOptimization = value; }
        }
        public bool IsDirectDraw {
            get { return _isDirectDraw; }
            set { _isDirectDraw = value; }
        }

        public Size PrefferedSize {
            get { return _prefferedSize; }
            set { _prefferedSize = value; }
        }

        public AdvancedImageRenderer ImageRenderer {
            get { return _imageRenderer; }
            set { _imageRenderer = value; }
        }

        /// <summary>
        /// Overrides the base's Label field, so an unnamed skin of this type gets the ControlName
        /// "LabelEx".
        /// </summary>
        protected override ESkinControlType ControlType {
            get { return ESkinControlType.LabelEx; }
        }

        public bool FullOpaque {
            get { return _fullOpaque; }
            set { _fullOpaque = value; }
        }

        public Color BackgroundColor {
            get { return _backgroundColor; }
            set { _backgroundColor = value; }
        }

        public ContentAlignment TextAlignment {
            get { return _textAlignment; }
            set { _textAlignment = value; }
        }

    }
}
