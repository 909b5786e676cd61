using System.Drawing;
using NewUIControls.SkinRenderers;
using Wintellect.PowerCollections;

namespace NewUIControls.SkinComponents
{
    /// <summary>
    /// Отвечает за внешний вид продвинутой картинки
    /// </summary>
    public class AdvancedSkinPictureEx : AdvancedSkinControl
    {
        /// <summary>
        /// Отрисовщик
        /// </summary>
        private AdvancedImageRenderer _imageRenderer = new AdvancedImageRenderer();

        /// <summary>
        /// Занимает ли элемент абсолютно всю поверхность (т.е. стоит запретить перерисовку фона)
        /// </summary>
        private bool _fullOpaque = true;

        /// <summary>
        /// Преферированный размер
        /// </summary>
        private Size _prefferedSize;

        /// <summary>
        /// Разрешена ли при определенных обстоятельствах простая оптимизация отображения картинки
        /// </summary>
        private bool _isAllowSimpleOptimization = true;

        /// <summary>
        /// Простой цвет фона
        /// </summary>
        private Color? _simpleBackgroundColor;

        /// <summary>
        /// Выполнять ли прямую отрисовку
        /// </summary>
        private bool _isDirectDraw;

        /// <summary>
        /// Кэшированный цвет фона
        /// </summary>
        private Color? _backgroundColor;

        /// <summary>
        /// Кэшированный цвет фона
        /// </summary>
        public Color? BackgroundColor
        {
            // Nullable; null means no cached color is set.
            get { return _backgroundColor; }
            set { _backgroundColor = value; }
        }

        /// <summary>
        /// Преферированный размер
        /// </summary>
        public Size PrefferedSize
        {
            // Defaults to an empty size until a skin assigns it.
            get { return _prefferedSize; }
            set { _prefferedSize = value; }
        }

        /// <summary>
        /// Отрисовщик
        /// </summary>
        public AdvancedImageRenderer ImageRenderer
        {
            get { return _imageRenderer; }
            set { _imageRenderer = value; }
        }

        /// <summary>
        /// Тип скина контрола
        /// </summary>
        protected override ESkinControlType ControlType
        {
            get { return ESkinControlType.PanelPictureEx; }
        }

        /// <summary>
        /// Занимает ли элемент абсолютно всю поверхность
        /// </summary>
        public bool FullOpaque
        {
            // True by default: the picture is assumed to cover the whole surface, so background
            // painting may be skipped.
            get { return _fullOpaque; }
            set { _fullOpaque = value; }
        }

        /// <summary>
        /// Простой цвет фона
        /// </summary>
        public Color? SimpleBackgroundColor
        {
            get { return _simpleBackgroundColor; }
            // Consumers such as ApplySkin copy this only when it has a value.
            set { _simpleBackgroundColor = value; }
        }

        /// <summary>
        /// Разрешена ли при определенных обстоятельствах простая оптимизация отображения картинки
        /// </summary>
        public bool IsAllowSimpleOptimization
        {
            get { return _isAllowSimpleOptimization; }
            // Allowed by default; AdvancedMenuStrip copies it and uses the flat color when
            // performance is slow.
            set { _isAllowSimpleOptimization = value; }
        }

        /// <summary>
        /// Выполнять ли прямую отрисовку
        /// </summary>
        public bool IsDirectDraw
        {
            // False by default; copied to the image renderer as IsDirectDraw.
            get { return _isDirectDraw; }
            set { _isDirectDraw = value; }
        }
    }
}
