/*
 * Adjusts the design-time behavior of a control: for an AdvancedButton it removes the image,
 * flat-style, font, text and layout entries from the property grid. Its selection rules toggle off
 * the four edge-sizing flags.
 */
using System.Collections;
using System.Windows.Forms.Design;

namespace NewUIControls.Design
{
    public class AdvancedMainButtonDesigner : ControlDesigner
    {
        #region ControlDesigner inherit members

        protected override void PostFilterProperties(IDictionary properties)
        {
            // Properties are filtered only when the designed control is an AdvancedButton; any
            // other control keeps its full list.
            if (Control is AdvancedButton)
            {
                properties.Remove("BackgroundImage");
                properties.Remove("BackgroundImageLayout");

                properties.Remove("ImageAlign");
                properties.Remove("ImageIndex");
                properties.Remove("ImageKey");
                properties.Remove("ImageList");

                properties.Remove("FlatStyle");
                properties.Remove("FlatAppearance");

                properties.Remove("Font");
                properties.Remove("TextAlign");
                properties.Remove("TextImageRelation");
                properties.Remove("UseCompatibleTextRendering");
                properties.Remove("Text");
                properties.Remove("RightToLeft");
            }
        }

        public override SelectionRules SelectionRules
        {
            get
            {
                SelectionRules rules = base.SelectionRules;

                // XOR toggles each flag. When the base rules include all four sizing flags they
                // are removed here, and the control can then be moved but not resized with the
                // handles.
                rules ^= SelectionRules.BottomSizeable;
                rules ^= SelectionRules.TopSizeable;

                rules ^= SelectionRules.LeftSizeable;
                rules ^= SelectionRules.RightSizeable;

                return rules;
            }
        }

        #endregion
    }
}
