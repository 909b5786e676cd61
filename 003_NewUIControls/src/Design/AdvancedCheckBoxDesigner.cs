/*
 * Hides image, alignment, flat-style, text-layout and right-to-left properties from the property
 * grid for AdvancedCheckBox controls, by deleting their entries from the dictionary after
 * properties are filtered.
 */
using System.Collections;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace NewUIControls.Design
{
    public class AdvancedCheckBoxDesigner : ControlDesigner
    {
        protected override void PostFilterProperties(IDictionary properties)
        {
            // Any other control given this designer keeps all its properties; entries are matched
            // by exact name.
            if (Control is AdvancedCheckBox)
            {
                properties.Remove("ImageAlign");
                properties.Remove("CheckAlign");
                properties.Remove("ImageIndex");
                properties.Remove("ImageKey");
                properties.Remove("ImageList");
                properties.Remove("FlatStyle");
                properties.Remove("FlatAppearance");
                properties.Remove("TextAlign");
                properties.Remove("TextImageRelation");
                properties.Remove("UseCompatibleTextRendering");
                properties.Remove("RightToLeft");
            }
        }
    }
}
