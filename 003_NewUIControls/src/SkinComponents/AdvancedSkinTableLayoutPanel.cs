using NewUIControls.SkinRenderers;

// ReSharper disable once CheckNamespace
namespace NewUIControls.SkinComponents
{
    /// <summary>
    /// Отвечает за внешний вид продвинутой таблицы с динамическими ячейками
    /// </summary>
    public class AdvancedSkinTableLayoutPanel : AdvancedSkinPictureEx
    {
        /// <summary>
        /// Резиновый рендер для отрисовки горизонатльных пробелов
        /// </summary>
        private AdvancedImageRenderer _horResizer = new AdvancedImageRenderer();

        /// <summary>
        /// Резиновый рендер для отрисовки вертикальных пробелов
        /// </summary>
        private  AdvancedImageRenderer _vertResizer = new AdvancedImageRenderer();

        /// <summary>
        /// Резиновый рендер для отрисовки горизонатльных пробелов
        /// </summary>
        public AdvancedImageRenderer HorResizer
        {
            // Stretchable renderer for horizontal gaps between cells, in addition to the inherited
            // picture settings.
            get { return _horResizer; }
            set { _horResizer = value; }
        }

        /// <summary>
        /// Резиновый рендер для отрисовки вертикальных пробелов
        /// </summary>
        public AdvancedImageRenderer VertResizer
        {
            // Stretchable renderer for vertical gaps between cells.
            get { return _vertResizer; }
            set { _vertResizer = value; }
        }

        /// <summary>
        /// Тип скина контрола
        /// </summary>
        protected override ESkinControlType ControlType
        {
            // Overrides the picture type so this skin is matched for table panels.
            get { return ESkinControlType.TableLayoutPanel; }
        }
    }
}
