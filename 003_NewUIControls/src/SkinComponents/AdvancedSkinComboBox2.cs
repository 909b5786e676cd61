using System.Drawing;

namespace NewUIControls.SkinComponents
{
    public class AdvancedSkinComboBox2 : AdvancedSkinComboBox
    {
        /// <summary>
        /// These colours are nullable and start as null, so a null value stays distinguishable from
        /// any real colour assigned later.
        /// </summary>
        private Color? _selectedForeColor = null;
        private Color? _selectedItemColorStart = null;
        private Color? _selectedItemColorEnd = null;

        public Color? SelectedForeColor
        {
            get { return _selectedForeColor; }
            set { _selectedForeColor = value; }
        }

        public Color? SelectedItemColorStart
        {
            get { return _selectedItemColorStart; }
            set { _selectedItemColorStart = value; }
        }

        public Color? SelectedItemColorEnd
        {
            get { return _selectedItemColorEnd; }
            set { _selectedItemColorEnd = value; }
        }

        /// <summary>
        /// Reporting ComboBox2 separates this variant, with its extra selection colours, from the
        /// base combo box.
        /// </summary>
        protected override ESkinControlType ControlType
        {
            get
            {
                return ESkinControlType.ComboBox2;
            }
        }
    }
}
