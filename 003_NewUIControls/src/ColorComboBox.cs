/*
 * Exposes AdvancedColorComboBox under a shorter name and adds nothing to it.
 */
using System.Windows.Forms;
using NewUIControls.Design;

namespace NewUIControls
{
   public class ColorComboBox : AdvancedColorComboBox
   {
      public ColorComboBox()
      {
      }
   }
}
