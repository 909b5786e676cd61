using System;

namespace NewUIControls
{
	/// <summary>
	/// Definuje mozne stavy tlacitka.
	/// </summary>
    [Flags]
    [Serializable]
    public enum EButtonState : int
	{
		/// <summary>
		/// Flag values combine, e.g. MouseOver | Selected = 9; Normal is the absence of all flags.
		/// </summary>
		Normal		= 0,
		MouseOver	= 1,
		MouseDown	= 2,
		Disabled	= 4,
        Selected	= 8,
	}
}
