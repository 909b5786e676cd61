/*
 * Design-time designer that runs the base filtering first, then removes RightToLeft, FlatStyle and
 * BorderStyle from the properties of an AdvancedLabel or AdvancedLinkLabel; any other control
 * keeps them.
 */
using System.Collections;
using System.Windows.Forms.Design;

namespace NewUIControls.Design
{
    public class AdvancedLabelDesigner : ControlDesigner
    {
        protected override void PostFilterProperties(IDictionary properties)
        {
            base.PostFilterProperties(properties);
            if (Control is AdvancedLabel || Control is StandardControls.AdvancedLinkLabel)
            {
                properties.Remove("RightToLeft");
                properties.Remove("FlatStyle");
                properties.Remove("BorderStyle");
            }
        }
    }
}
