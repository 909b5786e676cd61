using System;

namespace NewUIControls
{
	/// <summary>
	/// Stav vlozky v liste.
	/// Je to stejny enum jako pro tlacitko plus nektera nova nastaveni.
	/// </summary>
	[Serializable][Flags]
	public enum EListItemState : int
	{
		/// <summary>
		/// Powers of two so that states combine. The low values differ from EButtonState (Selected
		/// is 2 here but 8 there), so values cannot be cast between the two enums.
		/// </summary>
		Normal			    = 0,
		Edited			    = 1,
		Selected		    = 2,
		Highlighted		    = 4,
		Pressed			    = 8,
		Active			    = 16,
		Checked			    = 32,
		Expanded		    = 64,
		Anchored		    = 128, 
        TreeControlHighlighted = 256, 
        TreeControlPressed  = 512,
        CheckBoxHighlighted = 1024, 
        CheckBoxPressed     = 2048,
        Dragged             = 4096,
        KeyboardControlled  = 8192,
	}
}
