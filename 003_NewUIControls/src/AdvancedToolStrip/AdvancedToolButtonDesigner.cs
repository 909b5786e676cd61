/*
 * Removes image, font, color, flat-style and text-layout properties from the designer's property
 * list. This happens only when the control being designed is an AdvancedButton; any other control
 * keeps its full property list.
 */
using System.Collections;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace NewUIControls.AdvancedToolStrip
{
    public class AdvancedToolButtonDesigner : ControlDesigner
    {
        protected override void PostFilterProperties(IDictionary properties)
        {
            // PostFilterProperties runs after the base has built the property list, so the
            // removals here are final.
            if (Control is AdvancedButton)
            {
                properties.Remove("BackgroundImage");
                properties.Remove("BackgroundImageLayout"); 
                properties.Remove("Image");
                properties.Remove("ImageAlign");
                properties.Remove("ImageIndex");
                properties.Remove("ImageKey");
                properties.Remove("ImageList");

                properties.Remove("FlatStyle");
                properties.Remove("FlatAppearance");
                properties.Remove("Font");
                properties.Remove("ForeColor");
                properties.Remove("TextAlign");
                properties.Remove("TextImageRelation");
                properties.Remove("UseCompatibleTextRendering");
            }
        }
    }
}
