using System;
using System.Drawing;

namespace NewUIControls
{
	/// <summary>
	/// Defines arguments for asking the display name of a color.
	/// </summary>
	public class AdvancedColorComboBoxArgs : EventArgs
	{

		private readonly Color _color;
		private string _colorName = string.Empty;
		/// <summary>
		/// Defaults to true.
		/// </summary>
		private bool _supressDrawName = true;

		/// <summary>
		/// Leaves ColorName as an empty string.
		/// </summary>
		public AdvancedColorComboBoxArgs(Color color)
		{
			_color = color;
		}

		public AdvancedColorComboBoxArgs(Color color, string colorName)
		{
			_color = color;
			_colorName = colorName;
		}

	    /// <summary>
	    /// Color, provided for asking color name
	    /// </summary>
	    public Color Color
	    {
	        get { return _color; }
	    }

	    /// <summary>
	    /// Gets or sets name of color.
	    /// </summary>
	    public string ColorName
	    {
	        get { return _colorName; }
	        set { _colorName = value; }
	    }

	    /// <summary>
	    /// Gets or sets value indicating whether supress drawing name.
	    /// </summary>
	    public bool SupressDrawName
	    {
	        get { return _supressDrawName; }
	        set { _supressDrawName = value; }
	    }
	}
}
