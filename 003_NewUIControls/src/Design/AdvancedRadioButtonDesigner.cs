/*
 * Trims the Properties grid for an AdvancedCheckBox, removing its image, alignment, flat-style,
 * text-layout, compatible-rendering and right-to-left entries in the designer's post-filter step.
 */
using System.Windows.Forms.Design;

namespace NewUIControls.Design {
    public class AdvancedRadioButtonDesigner : ControlDesigner {
        protected override void PostFilterProperties( System.Collections.IDictionary properties ) {
            // Any other control keeps its full property set. Removing a name that isn't present
            // does nothing under IDictionary.Remove.
            if ( Control is AdvancedCheckBox ) {
                properties.Remove( "ImageAlign" );
                properties.Remove( "CheckAlign" );
                properties.Remove( "ImageIndex" );
                properties.Remove( "ImageKey" );
                properties.Remove( "ImageList" );
                properties.Remove( "FlatStyle" );
                properties.Remove( "FlatAppearance" );
                properties.Remove( "TextAlign" );
                properties.Remove( "TextImageRelation" );
                properties.Remove( "UseCompatibleTextRendering" );
                properties.Remove( "RightToLeft" );
            }
        }
    }
}
