using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using NewUIControls.Helpers;
using NewUIControls.Properties;
using NewUIControls.SkinRenderers;

namespace NewUIControls.SkinComponents
{
	/// <summary>
	/// Skin settings for group boxes; CaptionColor starts as Color.Empty, which can mark it as not
	/// set.
	/// </summary>
	public class AdvancedSkinGroupBox : AdvancedSkinModernAppearance
	{
		private Color _foreColor = Color.RoyalBlue;
		private Color _captionColor = Color.Empty;
		private TextShadowProvider _textShadowProvider;
		private Font _fontCaption;

		/// <summary>
		/// The font of the caption
		/// </summary>
		public Font FontCaption
		{
			get
			{
				return _fontCaption;
			}
			set
			{
				_fontCaption = value;
			}
		}

		/// <summary>
		/// The foreground color of control,
		/// </summary>
		public Color ForeColor
		{
			get
			{
				return _foreColor;
			}
			set
			{
				_foreColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the text shadow
		/// </summary>
		/// <value>The text shadow.</value>
		public TextShadowProvider TextShadowProvider
		{
			get
			{
				return _textShadowProvider;
			}
			set
			{
				_textShadowProvider = value;
			}
		}

		protected override ESkinControlType ControlType
		{
			get
			{
				return ESkinControlType.GroupBox;
			}
		}

		public Color CaptionColor
		{
			get
			{
				return _captionColor;
			}
			set
			{
				_captionColor = value;
			}
		}
	}
}
