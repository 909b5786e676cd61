/*
 * Designer that hides the RightToLeft property for AdvancedComboBox controls and allows resizing
 * only horizontally.
 */
using System.Collections;
using System.Windows.Forms.Design;

namespace NewUIControls.Design
{
    public class AdvancedComboBoxDesigner : ControlDesigner
    {
        protected override void PostFilterProperties(IDictionary properties)
        {
            if (Control is AdvancedComboBox)
                properties.Remove("RightToLeft");


        }

        public AdvancedComboBoxDesigner()
        {
            AutoResizeHandles = true;
        }

        public override SelectionRules SelectionRules
        {
            // Clears the top and bottom resize handles while keeping every other rule the base
            // designer grants.
            get { return base.SelectionRules & ~SelectionRules.BottomSizeable & ~SelectionRules.TopSizeable; }
        }
    }
}
