namespace NewUIControls.SkinComponents
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using Helpers;

    using SkinRenderers;

    /// <summary>
    /// Represents a skin which will be applied to Advanced Button istance.
    /// </summary>
    [Serializable]
    public class AdvancedSkinButton : AdvancedSkinControl
    {
        #region Fields

        /// <summary>Specifies default state image.</summary>
        private Image _stateImage = null;

        /// <summary>Specifies selected state image.</summary>
        private Image _selectedStateImage = null;

        /// <summary>Specifies scale padding for button.</summary>
        private Padding _scalePadding;

        /// <summary>Specifies padding for focus border.</summary>
        private Padding? _focusBorderPadding;

        /// <summary>Specifies font for selected state.</summary>
        private Font _selectedFont = null;

        /// <summary>Specifies font for default state.</summary>
        private Font _font = null;

        /// <summary>Specifies if text will be modified in selected state.</summary>
        private bool _selectedTextModification = false;
        
        /// <summary>Specifies if typographic text rendering will be used.</summary>
        private bool? _useTypographic = null;

        /// <summary>
        /// One shadow provider per button state, each created up front so the getters never return
        /// null unless a caller assigns null. Because the class is Serializable, every field, these
        /// providers included, must itself be serializable or serializing the skin fails.
        /// </summary>
        private TextShadowProvider _textShadowProvider = new TextShadowProvider();
        private TextShadowProvider _textShadowProviderHighlighted = new TextShadowProvider();
        private TextShadowProvider _textShadowProviderPressed = new TextShadowProvider();
        private TextShadowProvider _textShadowProviderDisabled = new TextShadowProvider();
        private TextShadowProvider _textShadowProviderSelected = new TextShadowProvider();

        /// <summary>
        /// Default color of the text or TextMeshProvider
        /// </summary>
        private Color _foreColor = Color.White;
        /// <summary>
        /// Color of the text or TextMeshProvider in the Highlisted state
        /// </summary>
        private Color _selectedColor = Color.Yellow;
        /// <summary>
        /// Color of the text or TextMeshProvider in the Disabled state
        /// </summary>
        private Color _disabledColor = Color.DimGray;
        /// <summary>
        /// Color of the text or TextMeshProvider in the pressed state
        /// </summary>
        private Color _pressedColor = Color.White;
        /// <summary>
        /// Color of the text or TextMeshProvider in the Highlisted state
        /// </summary>
        private Color _highlightedColor = Color.White;

        /// <summary>
        /// Defaults: simple drawing is allowed and the skin size is not used in place of a smaller
        /// virtual size.
        /// </summary>
        private bool _isAllowSimpleOptimization = true;
        private bool _isOptimizeSizeToSkin = false;

        /// <summary>
        /// Colors of button used in simple drawing, per state.
        /// </summary>
        private System.Collections.Generic.Dictionary<EButtonState, Color> _simpleColors;

        #endregion Fields

        #region Overrides

        /// <summary>
        /// Gets the Control Type of this skin object.
        /// </summary>
        protected override ESkinControlType ControlType
        {
            get
            {
                // Identifies this skin object as a button skin for the base skin handling.
                return ESkinControlType.Button;
            }
        }

        #endregion Overrides

        #region Properties

        /// <summary>
        /// Default color of the text or TextMeshProvider
        /// </summary>
        public Color ForeColor
        {
            get
            {
                return this._foreColor;
            }
            set
            {
                this._foreColor = value;
            }
        }

        /// <summary>
        /// Color of the text or TextMeshProvider in the Highlisted state
        /// </summary>
        public Color SelectedColor
        {
            get
            {
                return this._selectedColor;
            }
            set
            {
                this._selectedColor = value;
            }
        }

        /// <summary>
        /// Color of the text or TextMeshProvider in the Disabled state
        /// </summary>
        public Color DisabledColor
        {
            get
            {
                return this._disabledColor;
            }
            set
            {
                this._disabledColor = value;
            }
        }

        /// <summary>
        /// Color of the text or TextMeshProvider in the pressed state
        /// </summary>
        public Color PressedColor
        {
            get
            {
                return this._pressedColor;
            }
            set
            {
                this._pressedColor = value;
            }
        }

        /// <summary>
        /// Color of the text or TextMeshProvider in the Highlisted state
        /// </summary>
        public Color HighlightedColor
        {
            get
            {
                return this._highlightedColor;
            }
            set
            {
                this._highlightedColor = value;
            }
        }

        /// <summary>
        /// Colors used to simple drawing
        /// Key is State
        /// Value is a color with which the control is filled
        /// </summary>
        public System.Collections.Generic.Dictionary<EButtonState, Color> SimpleColors
        {
            get { return this._simpleColors; }
            set { this._simpleColors = value; }
        }

        /// <summary>
        /// Specifies font for selected state. 
        /// </summary>
        public Font SelectedFont
        {
            get { return this._selectedFont; }
            set { this._selectedFont = value; }
        }

        /// <summary>
        /// Specifies font for default state. 
        /// </summary>
        public Font Font
        {
            get { return this._font; }
            set { this._font = value; }
        }

        /// <summary>
        /// Specifies if text will be modified in selected state.
        /// </summary>
        public bool SelectedTextModification
        {
            get { return this._selectedTextModification; }
            set { this._selectedTextModification = value; }
        }

        /// <summary>
        /// Specifies padding for focus border.
        /// </summary>
        public Padding? FocusBorderPadding
        {
            get { return this._focusBorderPadding; }
            set { this._focusBorderPadding = value; }
        }

        /// <summary>
        /// Specifies selected state image.
        /// </summary>
        public Image SelectedStateImage
        {
            get { return this._selectedStateImage; }
            set { this._selectedStateImage = value; }
        }

        /// <summary>
        /// Specifies if typographic text rendering will be used.
        /// </summary>
        public bool? UseTypographic
        {
            // Three-valued: true, false, or null when the skin leaves the choice unset.
            get { return this._useTypographic; }
            set { this._useTypographic = value; }
        }

        /// <summary>
        /// Specifies will control be in simple mode when there is no defined SkinImage.
        /// </summary>
        public bool IsAllowSimpleOptimization
        {
            get { return this._isAllowSimpleOptimization; }
            // Only applies when no SkinImage is defined.
            set { this._isAllowSimpleOptimization = value; }
        }

        /// <summary>
        /// Specifies if size of the skin will be used when virtual size is smaller than skin size.
        /// </summary>
        public bool IsOptimizeSizeToSkin
        {
            get { return this._isOptimizeSizeToSkin; }
            set { this._isOptimizeSizeToSkin = value; }
        }

        #region TextShadowProvider

        /// <summary>
        /// Shadow for the default state; the other providers below cover highlighted, pressed,
        /// disabled and selected.
        /// </summary>
        public TextShadowProvider TextShadowProvider {
            get { return this._textShadowProvider; }
            set { this._textShadowProvider = value; }
        }

        public TextShadowProvider TextShadowProviderHighlighted
        {
            get { return this._textShadowProviderHighlighted; }
            set { this._textShadowProviderHighlighted = value; }
        }

        public TextShadowProvider TextShadowProviderPressed
        {
            get { return this._textShadowProviderPressed; }
            set { this._textShadowProviderPressed = value; }
        }

        public TextShadowProvider TextShadowProviderDisabled
        {
            get { return this._textShadowProviderDisabled; }
            set { this._textShadowProviderDisabled = value; }
        }

        public TextShadowProvider TextShadowProviderSelected
        {
            get { return this._textShadowProviderSelected; }
            set { this._textShadowProviderSelected = value; }
        }

        #endregion

        /// <summary>
        /// Specifies default state image.
        /// </summary>
        public Image StateImage
        {
            get { return this._stateImage; }
            set { this._stateImage = value; }
        }

        /// <summary>
        /// Specifies scale padding for button.
        /// </summary>
        public Padding ScalePadding
        {
            // Padding is a value type, so an unset skin yields Padding.Empty rather than null,
            // unlike FocusBorderPadding.
            get { return this._scalePadding; }
            set { this._scalePadding = value; }
        }

        #endregion Properties
    }
}
