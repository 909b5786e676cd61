/*
 * Describes a tool-strip item's skin: text color, font, display style, text-image relation and
 * text and image alignment. The defaults are the menu text color and menu font, image and text
 * both shown, image above text, both centered.
 */
using System.Drawing;
using System.Windows.Forms;

namespace NewUIControls.SkinComponents {
    public class AdvancedSkinToolButton : AdvancedSkinControl {
        Color _foreColor = SystemColors.MenuText;
        System.Drawing.Font _font = SystemFonts.MenuFont;
        /// <summary>
        /// Both image and text are shown by default; ToolStripItemDisplayStyle.Text or Image would
        /// drop one.
        /// </summary>
        ToolStripItemDisplayStyle _displayStyle = ToolStripItemDisplayStyle.ImageAndText;
        TextImageRelation _textImageRelation = TextImageRelation.ImageAboveText;
        ContentAlignment _textAlignment = ContentAlignment.MiddleCenter;
        ContentAlignment _imageAlignment = ContentAlignment.MiddleCenter;

        public ContentAlignment TextAlignment {
            get { return _textAlignment; }
            set { _textAlignment = value; }
        }

        public ContentAlignment ImageAlignment {
            get { return _imageAlignment; }
            set { _imageAlignment = value; }
        }

        public Color ForeColor {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        public System.Drawing.Font Font {
            get { return _font; }
            set { _font = value; }
        }

        public ToolStripItemDisplayStyle DisplayStyle {
            get { return _displayStyle; }
            set { _displayStyle = value; }
        }

        public TextImageRelation TextImageRelation {
            get { return _textImageRelation; }
            set { _textImageRelation = value; }
        }

        /// <summary>
        /// Fixed at ToolItem, so an unnamed skin of this type gets the ControlName "ToolItem".
        /// </summary>
        protected override ESkinControlType ControlType {
            get { return ESkinControlType.ToolItem; }
        }
    }
}
