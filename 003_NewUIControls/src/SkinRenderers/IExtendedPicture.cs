/*
 * Contract for an image that is drawn per button state and sized in parts, with its settings
 * grouped under one category in the designer property grid.
 */
using System;
using System.Drawing;
using System.ComponentModel;

namespace NewUIControls.SkinRenderers
{
	public interface IExtendedPicture
	{
		[Browsable(true)]
		bool IsSupportStates { get; }

		[Category("Skin Image Parameters")]
		[Browsable(true)]
		Image SkinImage { get; set; }

		[Category("Skin Image Parameters")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		Image DefaultSkinImage { get; set; }

		[Browsable(false)]
		Image GetFinalImage(EButtonState state);

		[Browsable(false)]
		Image GetFinalImage();

		[Category("Skin Image Parameters")]
		[Browsable(true)]
		Size StateSize { get; }

		void ForceRedraw();

	    [Category("Skin Image Parameters")]
	    [Browsable(true)]
	    BindingList<NotResizedItem> NotResizedVerticalItems { get; }

	    [Category("Skin Image Parameters")]
	    [Browsable(true)]
	    BindingList<NotResizedItem> NotResizedHorizontalItems { get; }

	    [Category("Skin Image Parameters")]
	    [Browsable(true)]
	    Size FinalSize { get; set; }
	}

	/// <summary>
	/// Backed by a byte, with Fixed at 0 as the default value.
	/// </summary>
	public enum EImagePartResizeType: byte
	{
		Fixed,
		FlexStretched,
		FlexRepeated
	}

	/// <summary>
	/// Flags enum where Both equals 3, the bitwise OR of StretchOnly (1) and SqueezeOnly (2). Test
	/// it with HasFlag or a mask, and note that no member has the value 0.
	/// </summary>
	[Serializable]
	[Flags]
	public enum EFlexMode : byte
	{
		StretchOnly = 1,
		SqueezeOnly = 2,
		Both = StretchOnly | SqueezeOnly
	}

    public enum ENotResizedSource
    {
        Default,
        PreferSkin,
        PreferCustom
    }
}
