/*
 * Paints a control background in three layers: BackColor over the clip rectangle, a fill of a
 * rounded path inset by the line width, and an outline of that path. Brushes, pen and path are
 * built lazily by their getters and cached. Setters that change what an object depends on assign
 * null to that cache, which releases the old object so the next Paint rebuilds it. Enabled chooses
 * between normal and disabled colors. With the global cache on, brushes and pens come from
 * GlobalCache on behalf of this renderer and go back to it instead of being disposed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using NewHelpers;
using NewUIControls.Helpers;
using NewUIControls.SkinCommon;

namespace NewUIControls.SkinRenderers
{
	public class BackgroundRenderer : IDisposable
	{
		#region Fields
		private int _lineWidth = 1;
		private int _radius = 3;

		private Color _backColor = Color.Transparent;

		private Color _lineColor = Color.LightSteelBlue;
		private Color _fillColor = Color.Transparent;

		private Color _lineDisabledColor = Color.LightSteelBlue;
		private Color _fillDisabledColor = Color.Transparent;

		private DashStyle _lineStyle = DashStyle.Solid;

		private RoundedRectangle.RectangleCorners _roundedCorners = RoundedRectangle.RectangleCorners.All;

		private Rectangle _clientRectangle;

		protected GraphicsPath _roundedRect;
		private bool _enabled = true;
		private SolidBrush _backgroundBrush;
		private SolidBrush _fillBrush;
		private Pen _linePen;
		private bool _disposed;
		#endregion

		#region Properties
		public Color BackColor
		{
			get { return _backColor; }
			set
			{
				_backColor = value;
				BackgroundBrush = null;
			}
		}

		public Rectangle ClientRectangle
		{
			get { return _clientRectangle; }
			set
			{
				_clientRectangle = value;
				RoundedRect = null;
			}
		}

		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
				// Both caches are dropped because their colors depend on Enabled.
				FillBrush = null;
				LinePen = null;
			}
		}

		public RoundedRectangle.RectangleCorners RoundedCorners
		{
			get { return _roundedCorners; }
			set
			{
				_roundedCorners = value;
				RoundedRect = null;
			}
		}

		public int Radius
		{
			get { return _radius; }
			set
			{
				// Equality is checked before the range check, so reassigning the current value
				// never throws and never discards the path.
				if (_radius == value)
				{
					return;
				}
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				_radius = value;
				RoundedRect = null;
			}
		}

		public DashStyle LineStyle
		{
			get { return _lineStyle; }
			set
			{
				if (_lineStyle == value)
				{
					return;
				}
				_lineStyle = value;
				LinePen = null;
			}
		}

		public Color LineDisabledColor
		{
			get { return _lineDisabledColor; }
			set
			{
				if (_lineDisabledColor == value)
				{
					return;
				}
				_lineDisabledColor = value;
				if (!Enabled)
				{
					LinePen = null;
				}
			}
		}

		public Color FillDisabledColor
		{
			get { return _fillDisabledColor; }
			set
			{
				if (_fillDisabledColor == value)
				{
					return;
				}
				_fillDisabledColor = value;
				if (!Enabled)
				{
					FillBrush = null;
				}
			}
		}

		public int LineWidth
		{
			get { return _lineWidth; }
			set
			{
				if (_lineWidth == value)
				{
					return;
				}
				// Zero is allowed and means no outline: the LinePen getter then returns null and
				// Paint skips the border.
				if (value < 0 || value > 20)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				_lineWidth = value;
				LinePen = null;
			}
		}

		public Color LineColor
		{
			get { return _lineColor; }
			set
			{
				if (_lineColor == value)
				{
					return;
				}
				_lineColor = value;
				// Only the enabled pen is built from LineColor, so a disabled renderer keeps its
				// current pen.
				if (Enabled)
				{
					LinePen = null;
				}
			}
		}

		public Color FillColor
		{
			get { return _fillColor; }
			set
			{
				if (_fillColor == value)
				{
					return;
				}
				_fillColor = value;
				if (Enabled)
				{
					FillBrush = null;
				}
			}
		}

		public bool Disposed
		{
			get { return _disposed; }
		}

		#endregion

		#region Protected Properties
		protected virtual GraphicsPath RoundedRect
		{
			get
			{
				if (_roundedRect == null)
				{
					Rectangle clientRectangle = ClientRectangle;
					// Inflating by minus LineWidth trims that much from every side: a 100×30
					// client rectangle at 0,0 with width 1 becomes 98×28 at 1,1.
					clientRectangle.Inflate(-LineWidth, -LineWidth);
					_roundedRect = RoundedRectangle.Create(clientRectangle, Radius, RoundedCorners);
				}
				return _roundedRect;
			}

			set
			{
				// The old path is disposed only when null is assigned; a non-null assignment
				// replaces it without disposing.
				if (value == null && _roundedRect != null)
				{
					_roundedRect.Dispose();
				}
				_roundedRect = value;
			}
		}

		protected SolidBrush BackgroundBrush
		{
			get
			{
				// Only the named Color.Transparent is skipped, since Color equality also compares
				// how a color was created; a zero-alpha color made with FromArgb still gets a
				// brush.
				if (_backgroundBrush == null && !Equals(BackColor, Color.Transparent))
				{
					_backgroundBrush = GlobalCache.UseGlobalCacheForObjects ? GlobalCache.GetSolidBrush(BackColor, this) : new SolidBrush(BackColor);
				}
				return _backgroundBrush;
			}

			set
			{
				if (value == null && _backgroundBrush != null)
				{
					// Release mirrors creation and reads the flag again, so it relies on
					// UseGlobalCacheForObjects having the same value as when the brush was made.
					if (GlobalCache.UseGlobalCacheForObjects)
					{
						GlobalCache.RemoveSolidBrush(_backgroundBrush, this);
					}
					else
					{
						_backgroundBrush.Dispose();
					}
				}
				_backgroundBrush = value;
			}
		}

		protected SolidBrush FillBrush
		{
			get
			{
				if (_fillBrush == null)
				{
					Color brushColor = Enabled ? FillColor : FillDisabledColor;
					if (!Equals(brushColor, Color.Transparent))
					{
						_fillBrush = GlobalCache.UseGlobalCacheForObjects ? GlobalCache.GetSolidBrush(brushColor, this) : new SolidBrush(brushColor);
					}
				}
				return _fillBrush;
			}

			set
			{
				if (value == null && _fillBrush != null)
				{
					if (GlobalCache.UseGlobalCacheForObjects)
					{
						GlobalCache.RemoveSolidBrush(_fillBrush, this);
					}
					else
					{
						_fillBrush.Dispose();
					}
				}
				_fillBrush = value;
			}
		}

		protected Pen LinePen
		{
			get
			{
				if (_linePen == null)
				{
					Color penColor = Enabled ? LineColor : LineDisabledColor;
					// A transparent color or a zero width leaves the pen null, which is how Paint
					// knows to skip the outline.
					if (!Equals(penColor, Color.Transparent) && LineWidth != 0)
					{
						if (GlobalCache.UseGlobalCacheForObjects)
						{
							_linePen = GlobalCache.GetPen(penColor, LineStyle, LineWidth, this);
						}
						else
						{
							_linePen = new Pen(penColor, LineWidth) { DashStyle = LineStyle };
						}
					}
				}
				return _linePen;
			}

			set
			{
				if (value == null && _linePen != null)
				{
					if (GlobalCache.UseGlobalCacheForObjects)
					{
						GlobalCache.RemovePen(_linePen, this);
					}
					else
					{
						_linePen.Dispose();
					}
				}
				_linePen = value;
			}
		}

		#endregion

		#region Actions
		public virtual void Paint(Graphics graphics, Rectangle clipRectangle)
		{
			QualityManager.PrepareGraphics(graphics, EQualityType.High);
			if (BackgroundBrush != null)
			{
				graphics.FillRectangle(BackgroundBrush, clipRectangle);
			}

			if (FillBrush != null)
			{
				graphics.FillPath(FillBrush, RoundedRect);
			}

			if (LinePen != null)
			{
				graphics.DrawPath(LinePen, RoundedRect);
			}
		}
		#endregion

		#region IDisposable Members

		public virtual void Dispose()
		{
			// Each setter given null releases its object, so this frees the pen, brushes and path
			// in one pass; Disposed only reports the flag, and the getters still rebuild if called
			// afterwards.
			_disposed = true;
			LinePen = null;
			BackgroundBrush = null;
			FillBrush = null;
			RoundedRect = null;
		}


		#endregion
	}
}
