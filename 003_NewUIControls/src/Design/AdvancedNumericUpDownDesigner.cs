/*
 * Designer that permits only horizontal resizing: top and bottom sizing handles are masked out of
 * the base selection rules, and all other rules are kept.
 */
using System.Windows.Forms.Design;

namespace NewUIControls.Design
{
    public class AdvancedNumericUpDownDesigner : ControlDesigner
    {
        #region Constructors

        public AdvancedNumericUpDownDesigner()
        {
            AutoResizeHandles = true;
        }

        #endregion Constructors

        #region Properties

        public override SelectionRules SelectionRules
        {
            get { return base.SelectionRules & ~(SelectionRules.TopSizeable | SelectionRules.BottomSizeable); }
        }

        #endregion Properties
    }
}
