/*
 * Design-time designer that hides the RightToLeft property from the property grid whenever the
 * designed control is an AdvancedGroupBox.
 */
using System.Collections;
using System.Windows.Forms.Design;

namespace NewUIControls.Design
{
    public class AdvancedGroupBoxDesigner : ControlDesigner
    {
        protected override void PostFilterProperties(IDictionary properties)
        {
            base.PostFilterProperties(properties);
            if (Control is AdvancedGroupBox) properties.Remove("RightToLeft");
        }
    }
}
