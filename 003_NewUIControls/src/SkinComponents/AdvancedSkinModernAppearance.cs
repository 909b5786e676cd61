/*
 * Abstract base holding the outline and fill settings that skinned controls share: line width,
 * style and colors, fill colors, disabled variants of both, corner radius and which corners are
 * rounded. The properties only store values, and nothing here checks them.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using NewUIControls.Helpers;

namespace NewUIControls.SkinComponents
{
	public abstract class AdvancedSkinModernAppearance : AdvancedSkinControl
	{
		#region Fields
		private int _lineWidth = 1;
		/// <summary>
		/// Defaults to -1, which BackgroundRenderer.Radius rejects with
		/// ArgumentOutOfRangeException, so code copying this value into a renderer has to handle it
		/// first.
		/// </summary>
		private int _radius = -1;

		private Color _lineColor = Color.LightSteelBlue;
		private Color _fillColor = Color.Transparent;

		private Color _lineDisabledColor = Color.LightSteelBlue;
		private Color _fillDisabledColor = Color.Transparent;

		private DashStyle _lineStyle = DashStyle.Solid;

		/// <summary>
		/// NotDefined here differs from the renderer's default of All.
		/// </summary>
		private RoundedRectangle.RectangleCorners _roundedCorners = RoundedRectangle.RectangleCorners.NotDefined;
		#endregion

		#region Properties
		public int LineWidth
		{
			get { return _lineWidth; }
			set { _lineWidth = value; }
		}
		public int Radius
		{
			get { return _radius; }
			set { _radius = value; }
		}

		public Color LineColor
		{
			get { return _lineColor; }
			set { _lineColor = value; }
		}

		public Color FillColor
		{
			get { return _fillColor; }
			set { _fillColor = value; }
		}

		public Color LineDisabledColor
		{
			get { return _lineDisabledColor; }
			set { _lineDisabledColor = value; }
		}

		public Color FillDisabledColor
		{
			get { return _fillDisabledColor; }
			set { _fillDisabledColor = value; }
		}

		public DashStyle LineStyle
		{
			get { return _lineStyle; }
			set { _lineStyle = value; }
		}

		public RoundedRectangle.RectangleCorners RoundedCorners
		{
			get { return _roundedCorners; }
			set { _roundedCorners = value; }
		}

		#endregion
	}
}
