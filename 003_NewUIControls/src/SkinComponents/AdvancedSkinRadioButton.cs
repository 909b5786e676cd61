/*
 * Check box skin control kept unchanged except that it reports the RadioButton skin type.
 */
using System.Windows.Forms;


namespace NewUIControls.SkinComponents
{
    public class AdvancedSkinRadioButton : AdvancedSkinCheckBox
	{
		protected override ESkinControlType ControlType
		{
			get { return ESkinControlType.RadioButton; }
		}

		public AdvancedSkinRadioButton() : base()
		{
			
		}
				
	}
}
