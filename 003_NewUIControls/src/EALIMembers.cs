/*
 * Two enums. EALIMembers is internal and stored as a byte; its 55 members are numbered implicitly
 * from 0 to 54, well inside the byte range. EAdvancedFormBorderStyle gives five form border styles
 * explicit int values 0 to 4, so reordering the members keeps each value.
 */
namespace NewUIControls
{
	/// <summary>
	/// Neexistující enumerace, existují pouze zkratky.
	/// </summary>
	internal enum EALIMembers : byte 
	{	  
		AlignHor,
		AlighVert,
		AllowSecImage,
		CanCollapse,
		Checked,
		CheckEnabled,
		Col,
		ColNormB,
		ColNormS,
		ColNormE,
		ColEditS,
		ColEditE,
		ColDis,
		ColHigh,
		ColHighB,
		ColHighS,
		ColHighE,
		ColPres,
		ColPresB,
		ColPresS,
		ColPresE,
		ColSel,
		ColSelB,
		ColSelS,
		ColSelE,
		Font,
		FontDis,
		FontHigh,
		FontPres,
		FontSel,
		ImageLeftAlign,
		ImageWidth,
		ImageOwner,
		TextTrimming,
		TextNoWrap,
		TextPadding,
		IsAnchored,
		IsEditable,
		IsExpand,
		IsMoveable,
		IsAllowMoveDownLevel,
		IsAllowMoveUpLevel,
		IsDrageable,
		IsSelectable,
		IsSupCustomDraw,
		IsSupPostDraw,
		IsUseShadow,
		IsShowRowNumber,
		Padding,
		RightToLeft,
		SecondImage,
		SecondImageWidth,
		SecondImageOwner,
		ShowCheckBox,
		Tag,
	}


	/// <summary> 
	/// Definuje chovani okna formulare - tj. Minimize, Maximize, Close buttony .. 
	/// </summary>
	public enum EAdvancedFormBorderStyle : int
	{
		SizeableWindow	= 0,
		FixedWindow		= 1,
		SizeableTool	= 2,
		FixedTool		= 3,
		None			= 4,
	}
}
