using System.Collections.Generic;
using System.Drawing;
using NewUIControls.SkinRenderers;

namespace NewUIControls.SkinComponents
{
    /// <summary>
    /// Отвечает за внешний вид продвинутого выпадающего списка
    /// </summary>
    public class AdvancedSkinComboBox : AdvancedSkinControl
    {
        /// <summary>
        /// Цвет текста
        /// </summary>
        private Color _foreColor = Color.Black;

        /// <summary>
        /// Цвет бэкграунда
        /// </summary>
        private Color _backColor = Color.White;

        /// <summary>
        /// Отрисовщик кнопки раскрытия списка
        /// </summary>
        private AdvancedButtonImageRenderer _dropDownButton = new AdvancedButtonImageRenderer();

        /// <summary>
        /// Цвет текста
        /// </summary>
        public Color ForeColor
        {
            // Defaults to black text on a white background.
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        /// <summary>
        /// Цвет бэкграунда
        /// </summary>
        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        /// <summary>
        /// Отрисовщик кнопки раскрытия списка
        /// </summary>
        public AdvancedButtonImageRenderer DropDownButton
        {
            // Replaceable renderer for the drop-down arrow button.
            get { return _dropDownButton; }
            set { _dropDownButton = value; }
        }

        /// <summary>
        /// Тип скина контрола
        /// </summary>
        protected override ESkinControlType ControlType
        {
            get { return ESkinControlType.ComboBox; }
        }

        /// <summary>
        /// Разрешена ли при определенных обстоятельствах простая оптимизация отображения
        /// </summary>
        private bool _isAllowSimpleOptimization;

        /// <summary>
        /// Разрешена ли при определенных обстоятельствах простая оптимизация отображения
        /// </summary>
        public bool IsAllowSimpleOptimization
        {
            // Off by default here, unlike the picture skin.
            get { return _isAllowSimpleOptimization; }
            set { _isAllowSimpleOptimization = value; }
        }

        /// <summary>
        /// Содержит кэшированные простые цвета кнопки
        /// </summary>
        private Dictionary<EButtonState, Color> _simpleColors;

        /// <summary>
        /// Содержит кэшированные простые цвета кнопки
        /// </summary>
        public Dictionary<EButtonState, Color> SimpleColors
        {
            // Null until assigned; readers must check before looking up a button state.
            get { return _simpleColors; }
            set { _simpleColors = value; }
        }
    }
}
