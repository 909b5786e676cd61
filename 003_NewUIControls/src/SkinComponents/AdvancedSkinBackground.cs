/*
 * Skinned picture control used as a background: it reports the PanelPictureEx skin type and names
 * itself ControlBackground.
 */
using System.Windows.Forms;
using System.Security.Permissions;

namespace NewUIControls.SkinComponents
{
    public class AdvancedSkinBackground : AdvancedSkinPictureEx
	{

		protected override ESkinControlType ControlType
		{
			get { return (ESkinControlType.PanelPictureEx); }
		}

		public AdvancedSkinBackground() : base()
		{
			ControlName = "ControlBackground";
			
		}
		
	}
}
