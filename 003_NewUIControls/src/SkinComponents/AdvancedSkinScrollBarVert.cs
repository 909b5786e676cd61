/*
 * Vertical scroll bar built on the horizontal skin scroll bar, overriding only its reported skin
 * type.
 */
using System.Windows.Forms;
using System.Security.Permissions;

namespace NewUIControls.SkinComponents
{
    public class AdvancedSkinScrollBarVert : AdvancedSkinScrollBarHor
	{

		protected override ESkinControlType ControlType
		{
			get { return ESkinControlType.ScrollVertical; }
		}
		public AdvancedSkinScrollBarVert()
		{
		}
		
	}
}
