/*
 * Text box skin settings that add a text color and a text background color, each paired with a
 * flag that defaults to true, on top of the shared outline and fill appearance; ControlType
 * reports ESkinControlType.TextBox.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using NewUIControls.Design;
using NewUIControls.Helpers;

namespace NewUIControls.SkinComponents
{
	public class AdvancedSkinTextBox : AdvancedSkinModernAppearance
	{
		#region Fields

		private Color _foreColor = Color.Black;
		/// <summary>
		/// Defaults to the system window color, so it follows the user's color scheme rather than a
		/// fixed value.
		/// </summary>
		private Color _textBackColor = SystemColors.Window;
		private bool _influeOnForeColor = true;
		private bool _influeOnTextBackColor = true;
		#endregion



		#region Properties

		public bool InflueOnForeColor
		{
			get { return _influeOnForeColor; }
			set { _influeOnForeColor = value; }
		}

		public bool InflueOnTextBackColor
		{
			get { return _influeOnTextBackColor; }
			set { _influeOnTextBackColor = value; }
		}

		public Color ForeColor
		{
			get { return _foreColor; }
			set { _foreColor = value; }
		}

		public Color TextBackColor
		{
			get { return _textBackColor; }
			set { _textBackColor = value; }
		}

		#endregion

		#region Overrides of AdvancedSkinControl
		protected override ESkinControlType ControlType
		{
			get { return ESkinControlType.TextBox; }
		}
		#endregion
	}
}
