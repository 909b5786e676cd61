/*
 * Removes the top and bottom resize handles from the base designer's selection rules, so the
 * control can't be resized vertically at design time.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace NewUIControls.Design
{
    class AdvancedFormHeaderDesigner : ControlDesigner
    {
        public AdvancedFormHeaderDesigner()
        {
            AutoResizeHandles = true;
        }

        public override SelectionRules SelectionRules
        {
            get
            {
                SelectionRules selectionRules = base.SelectionRules;
                return selectionRules & ~(SelectionRules.TopSizeable | SelectionRules.BottomSizeable);
            }
        }
    }
}
