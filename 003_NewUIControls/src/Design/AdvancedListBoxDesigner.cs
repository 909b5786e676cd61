/*
 * Adjusts the design-time property list for AdvancedListBox so that image, flat style, font, text
 * and layout properties do not appear in the designer's property grid.
 */
using System.Collections;
using System.Windows.Forms.Design;

namespace NewUIControls.Design
{
   public class AdvancedListBoxDesigner : ControlDesigner
   {
      protected override void PostFilterProperties(IDictionary properties)
      {
         // Other controls pass through unchanged. Remove on a key that is not in the dictionary
         // leaves it unchanged and does not throw.
         if (Control is AdvancedListBox)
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
   }
}
