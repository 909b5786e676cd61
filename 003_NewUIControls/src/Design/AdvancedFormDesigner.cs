/*
 * Hides a fixed set of form properties from the designer's property grid, so they cannot be edited
 * at design time on forms that use this designer.
 */
using System.Collections;
using System.Windows.Forms.Design;

namespace NewUIControls.Design
{
    public class AdvancedFormDesigner : ControlDesigner
    {
        protected override void PreFilterProperties(IDictionary properties)
        {
            // The base call must run first, because it fills the dictionary that the removals
            // below then prune.
            base.PreFilterProperties(properties);
            properties.Remove("WindowStyle");
            properties.Remove("FormBorderStyle");
            properties.Remove("MaximizeBox");
            properties.Remove("MinimizeBox");
            properties.Remove("ControlBox");
            properties.Remove("TransparencyKey");
            properties.Remove("BackgroundImage");
            properties.Remove("BackgroundImageLayout");
        }
    }
}
