using System.Drawing;
using NewUIControls.Helpers;
using NewUIControls.SkinRenderers;
using System.Windows.Forms;

namespace NewUIControls.SkinComponents
{
    /// <summary>
    /// Представляет скин продвинутого слайдера текста
    /// </summary>
    public class AdvancedSkinTextSlider : AdvancedSkinControl
    {
        /// <summary>
        /// Отрисовщик фона текста
        /// </summary>
        protected AdvancedStatesImageRenderer _textBackgroundRenderer = new AdvancedStatesImageRenderer();

        /// <summary>
        /// Отрисовщик левой кнопки
        /// </summary>
        protected AdvancedStatesImageRenderer _leftRenderer = new AdvancedStatesImageRenderer();

        /// <summary>
        /// Отрисовщик правой кнопки
        /// </summary>
        protected AdvancedStatesImageRenderer _rightRenderer = new AdvancedStatesImageRenderer();

        /// <summary>
        /// Отрисовщик глянца для текстового бэкграунда
        /// </summary>
        protected AdvancedImageRenderer _glassRenderer = new AdvancedImageRenderer();

        /// <summary>
        /// Провайдер тени для текста бэкграунда
        /// </summary>
        private TextShadowProvider _textShadowProvider = new TextShadowProvider();

        /// <summary>
        /// Цвет отрисовки контрола когда он недоступен
        /// </summary>
        private Color? _disabledColor;

        /// <summary>
        /// Цвет текста
        /// </summary>
        private Color? _foreColor;

        /// <summary>
        /// Цвет текстового бэкграунда
        /// </summary>
        private Color? _backColor;

        /// <summary>
        /// Цвет кнопок когда они недоступны
        /// </summary>
        private Color? _buttonsDisabledColor;

        /// <summary>
        /// Цвет кнопок
        /// </summary>
        private Color? _buttonsColor;

        /// <summary>
        /// Цвет кнопок когда они нажаты
        /// </summary>
        private Color? _buttonsPressedColor;

        /// <summary>
        /// Цвет кнопок когда они выташены
        /// </summary>
        private Color? _buttonsHighlightedColor;

        /// <summary>
        /// Установки отступов текста от левой кнопки 
        /// </summary>
        private Padding? _textPaddingLeft;

        /// <summary>
        /// Установки отступов текста от правой кнопки
        /// </summary>
        private Padding? _textPaddingRight;

        /// <summary>
        /// Шрифт текста
        /// </summary>
        private Font _contentFont;

        /// <summary>
        /// Шрифт кнопок
        /// </summary>
        private Font _buttonsFont;

        /// <summary>
        /// Шрифт кнопок
        /// </summary>
        public Font ButtonsFont
        {
            get { return _buttonsFont; }
            set { _buttonsFont = value; }
        }

        /// <summary>
        /// Установки отступов текста от левой кнопки 
        /// </summary>
        public Padding? TextPaddingLeft
        {
            // Null leaves the padding to the control; same for the other nullable settings here.
            get { return _textPaddingLeft; }
            set { _textPaddingLeft = value; }
        }

        /// <summary>
        /// Установки отступов текста от правой кнопки
        /// </summary>
        public Padding? TextPaddingRight
        {
            get { return _textPaddingRight; }
            set { _textPaddingRight = value; }
        }

        /// <summary>
        /// Цвет кнопок когда они недоступны
        /// </summary>
        public Color? ButtonsDisabledColor
        {
            get { return _buttonsDisabledColor; }
            set { _buttonsDisabledColor = value; }
        }

        /// <summary>
        /// Цвет кнопок
        /// </summary>
        public Color? ButtonsColor
        {
            get { return _buttonsColor; }
            set { _buttonsColor = value; }
        }

        /// <summary>
        /// Цвет кнопок когда они нажаты
        /// </summary>
        public Color? ButtonsPressedColor
        {
            get { return _buttonsPressedColor; }
            set { _buttonsPressedColor = value; }
        }

        /// <summary>
        /// Цвет кнопок когда они выташены
        /// </summary>
        public Color? ButtonsHighlightedColor
        {
            get { return _buttonsHighlightedColor; }
            set { _buttonsHighlightedColor = value; }
        }

        /// <summary>
        /// Отрисовщик глянца для текстового бэкграунда
        /// </summary>
        public AdvancedImageRenderer GlassRenderer
        {
            // Unlike the three state renderers, this renderer and the shadow provider may be
            // replaced through their setters.
            get { return _glassRenderer; }
            set { _glassRenderer = value; }
        }

        /// <summary>
        /// Цвет отрисовки контрола когда он недоступен
        /// </summary>
        public Color? DisabledColor
        {
            get { return _disabledColor; }
            set { _disabledColor = value; }
        }

        /// <summary>
        /// Цвет текста
        /// </summary>
        public Color? ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        /// <summary>
        /// Цвет текстового бэкграунда
        /// </summary>
        public Color? BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        /// <summary>
        /// Шрифт текста
        /// </summary>
        public Font ContentFont
        {
            get { return _contentFont; }
            set { _contentFont = value; }
        }

        /// <summary>
        /// Провайдер тени для текста бэкграунда
        /// </summary>
        public TextShadowProvider TextShadowProvider
        {
            get { return _textShadowProvider; }
            set { _textShadowProvider = value; }
        }

        /// <summary>
        /// Отрисовщик фона текста
        /// </summary>
        public AdvancedStatesImageRenderer TextBackgroundRenderer { get { return _textBackgroundRenderer; } }

        /// <summary>
        /// Отрисовщик левой кнопки
        /// </summary>
        public AdvancedStatesImageRenderer LeftRenderer { get { return _leftRenderer; } }

        /// <summary>
        /// Отрисовщик правой кнопки
        /// </summary>
        public AdvancedStatesImageRenderer RightRenderer { get { return _rightRenderer; } }

        /// <summary>
        /// Тип скина контрола
        /// </summary>
        protected override ESkinControlType ControlType
        {
            // Identifies this skin type for lookup and for the type checks in ApplySkin methods.
            get { return ESkinControlType.TextSlider; }
        }
    }
}
