/*
 * Skin description for a form header. It holds where the caption icon, the caption text and the
 * close, maximize and minimize buttons go, plus text color, header heights and the background
 * panels for the active and inactive states. The class only stores these values through plain
 * properties, and ControlType reports FormHeader.
 */
using System.Drawing;
using System.Windows.Forms;
using NewHelpers;

namespace NewUIControls.SkinComponents
{
    public class AdvancedSkinFormHeader : AdvancedSkinControl
    {
        private Image _defaultIcon;

        /// <summary>
        /// By default the button positions counted from the right are 20 px apart: close at 20,
        /// maximize at 40, minimize at 60, all 4 px down.
        /// </summary>
        private Point _captionImageLocation = new Point(4, 0);
        private Color _foreColor = Color.White;
        private bool _isShowIcon = true;
        private bool _isShowText = true;

        private Point _closeLocationFromRight = new Point(20, 4);
        private Point _maximizeLocationFromRight = new Point(40, 4);
        private Point _minimizeLocationFromRight = new Point(60, 4);
        /// <summary>
        /// Null until set; as a Point? these positions can stay undefined instead of defaulting to
        /// (0,0).
        /// </summary>
        private Point? _closeToolLocationFromRight;
        private Point? _closeOnlyOneLocationFromRight;
        /// <summary>
        /// There are two text positions so the caption can move left when no icon is shown: x 34
        /// with an image, x 7 without.
        /// </summary>
        private Point _textLocationWithImage = new Point(34, 4);
        private Point _textLocationWithoutImage = new Point(7, 4);

        private Size _btnCloseNormalSize = new Size(17, 17);

        /// <summary>
        /// Both start at 0 unless a skin sets them.
        /// </summary>
        private int _preferredHeight;
        private int _preferredToolHeight;

        /// <summary>
        /// Separate picture skins for the active and inactive header; both stay null unless
        /// assigned.
        /// </summary>
        private AdvancedSkinPictureEx _backroundSkinPanel;
        private AdvancedSkinPictureEx _backroundSkinPanelInactive;

        /// <summary>
        /// The placeholder icon is loaded only in design mode; at run time DefaultIcon stays null
        /// unless a skin sets it.
        /// </summary>
        public AdvancedSkinFormHeader()
        {
            if (UIEnvironment.DesignMode) _defaultIcon = Properties.Resources.formDefaultIcon;
        }

        public Point? CloseToolLocationFromRight
        {
            get { return _closeToolLocationFromRight; }
            set { _closeToolLocationFromRight = value; }
        }

        public Point? CloseOnlyOneLocationFromRight
        {
            get { return _closeOnlyOneLocationFromRight; }
            set { _closeOnlyOneLocationFromRight = value; }
        }

        public int PreferredToolHeight
        {
            get { return _preferredToolHeight; }
            set { _preferredToolHeight = value; }
        }

        public Point TextLocationWithImage
        {
            get { return _textLocationWithImage; }
            set { _textLocationWithImage = value; }
        }

        public Point TextLocationWithoutImage
        {
            get { return _textLocationWithoutImage; }
            set { _textLocationWithoutImage = value; }
        }

        public Point CaptionImageLocation
        {
            get { return _captionImageLocation; }
            set { _captionImageLocation = value; }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        public Image DefaultIcon
        {
            get { return _defaultIcon; }
            set { _defaultIcon = value; }
        }

        public int PreferredHeight
        {
            get { return _preferredHeight; }
            set { _preferredHeight = value; }
        }

        public Point CloseLocationFromRight
        {
            get { return _closeLocationFromRight; }
            set { _closeLocationFromRight = value; }
        }

        public Point MaximizeLocationFromRight
        {
            get { return _maximizeLocationFromRight; }
            set { _maximizeLocationFromRight = value; }
        }

        public Point MinimizeLocationFromRight
        {
            get { return _minimizeLocationFromRight; }
            set { _minimizeLocationFromRight = value; }
        }

        public bool IsShowIcon
        {
            get { return _isShowIcon; }
            set { _isShowIcon = value; }
        }

        public bool IsShowText
        {
            get { return _isShowText; }
            set { _isShowText = value; }
        }

        public Size BtnCloseNormalSize
        {
            get { return _btnCloseNormalSize; }
            set { _btnCloseNormalSize = value; }
        }

        public AdvancedSkinPictureEx BackroundSkinPanel
        {
            get { return _backroundSkinPanel; }
            set { _backroundSkinPanel = value; }
        }

        public AdvancedSkinPictureEx BackroundSkinPanelInactive
        {
            get { return _backroundSkinPanelInactive; }
            set { _backroundSkinPanelInactive = value; }
        }

        protected override ESkinControlType ControlType
        {
            get { return ESkinControlType.FormHeader; }
        }
    }
}
