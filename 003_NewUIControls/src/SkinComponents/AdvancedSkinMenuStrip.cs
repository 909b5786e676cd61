/*
 * Extends the context-menu skin with an image renderer, an optional plain background colour and
 * two drawing flags, and reports MenuStrip as its type.
 */
using System.Drawing;
using NewUIControls.SkinRenderers;

namespace NewUIControls.SkinComponents
{
    public class AdvancedSkinMenuStrip : AdvancedSkinContextMenuStrip 
    {
        /// <summary>
        /// Each instance starts with its own renderer, so ImageRenderer is non-null until someone
        /// assigns null.
        /// </summary>
        private AdvancedImageRenderer _imageRenderer = new AdvancedImageRenderer();

        /// <summary>
        /// The default is Color.Empty rather than null, so HasValue is true from the start.
        /// </summary>
        private Color? _simpleBackgroundColor = Color.Empty;
        /// <summary>
        /// Defaults to true, while IsDirectDraw defaults to false.
        /// </summary>
        private bool _isAllowSimpleOptimization = true;

        public AdvancedImageRenderer ImageRenderer
        {
            get { return _imageRenderer; }
            set { _imageRenderer = value; }
        }

        public Color? SimpleBackgroundColor
        {
            get { return _simpleBackgroundColor; }
            set { _simpleBackgroundColor = value; }
        }

        public bool IsAllowSimpleOptimization
        {
            get { return _isAllowSimpleOptimization; }
            set { _isAllowSimpleOptimization = value; }
        }

        private bool _isDirectDraw;
        public bool IsDirectDraw
        {
            get
            {
                return _isDirectDraw;
            }
            set
            {
                _isDirectDraw = value;
            }
        }

        /// <summary>
        /// This override replaces the inherited MenuContextStrip value, so derived menu strips
        /// report MenuStrip.
        /// </summary>
        protected override ESkinControlType ControlType
        {
            get
            {
                return ESkinControlType.MenuStrip;
            }
        }
    }
}
