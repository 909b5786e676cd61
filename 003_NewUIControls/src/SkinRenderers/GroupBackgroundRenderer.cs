/*
 * Paints a group-box style frame: an optional background fill, a rounded outline path, and a
 * caption at the top left with an optional shadow. The outline path is cached and pushed down by a
 * font-derived amount when a caption exists, so changing IsTextExist or setting FontSizeInPoints
 * drops the cache and the next read rebuilds it. While the outline is drawn, the caption rectangle
 * is clipped out so the line does not cross the text; the clip is then reset and the shadow and
 * text are drawn on top. The text brush is also cached and is released when ForeColor changes or
 * on Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using NewHelpers;
using NewUIControls.Helpers;
using NewUIControls.SkinCommon;

namespace NewUIControls.SkinRenderers
{
	public class GroupBackgroundRenderer : BackgroundRenderer
	{
		#region VARIABLES

		/// <summary>
		/// Left offset in pixels of the caption; the caption is always drawn at y = 0.
		/// </summary>
		private const int TEXT_START_POSITION = 10;

		private SolidBrush _textBrush = null;
		private Color _foreColor = Color.RoyalBlue;
		private TextShadowProvider _textShadowProvider = null;
		private TextShadowProvider _defaultTextShadowProvider;
		private float _fontSizeInPoints = 0;
		private bool _isTextExist = false;

		#endregion

		#region PROPERTIES

		public GroupBackgroundRenderer():base()
		{
			_textShadowProvider = new TextShadowProvider();
			_fontSizeInPoints = SystemFonts.DefaultFont.SizeInPoints;
			//DefaultTextShadowProvider
			_defaultTextShadowProvider = new TextShadowProvider();
			_defaultTextShadowProvider.UseShadow = true;
			_defaultTextShadowProvider.ShadowColor = Color.DimGray;
			_defaultTextShadowProvider.ShadowOffset = new Point(1, 1);
		}

		public GroupBackgroundRenderer(float fontSizeInPoints)
			: this()
		{
			this._fontSizeInPoints = fontSizeInPoints;
		}

		public TextShadowProvider DefaultTextShadowProvider
		{
			get { return (_defaultTextShadowProvider); }
			set { _defaultTextShadowProvider = value; }
		}

		public TextShadowProvider TextShadowProvider
		{
			get { return (_textShadowProvider); }
			set { _textShadowProvider = value; }
		}

		/// <summary>
		/// Setting true marks the custom provider as default, so painting falls back to
		/// DefaultTextShadowProvider.
		/// </summary>
		public bool TextShadowProviderDisabled
		{
			get { return (_textShadowProvider.IsDefault); }
			set { _textShadowProvider.IsDefault = value; }
		}

		public bool IsTextExist
		{
			get { return (_isTextExist); }
			set
			{
				if (value != _isTextExist)
					RoundedRect = null;
				_isTextExist = value;
			}
		}

		public float FontSizeInPoints
		{
			get { return (_fontSizeInPoints); }
			set
			{
				_fontSizeInPoints = value;
				RoundedRect = null;
			}
		}

		public Color ForeColor
		{
			get { return (_foreColor); }
			set
			{
				_foreColor = value;
				TextBrush = null;
			}
		}

		private SolidBrush TextBrush
		{
			get
			{
				if (_textBrush == null)
				{
					_textBrush = GlobalCache.UseGlobalCacheForObjects ?
						GlobalCache.GetSolidBrush(ForeColor, this) : new SolidBrush(ForeColor);
				}
				return (_textBrush);
			}
			set
			{
				// Only a null assignment releases the old brush, either through GlobalCache or by
				// disposing it, depending on the current UseGlobalCacheForObjects value.
				if (value == null && _textBrush != null)
				{
					if (GlobalCache.UseGlobalCacheForObjects)
					{
						GlobalCache.RemoveSolidBrush(_textBrush, this);
					}
					else
					{
						_textBrush.Dispose();
					}
				}
				_textBrush = value;
			}
		}

		protected override GraphicsPath RoundedRect
		{
			get
			{
				if (_roundedRect == null)
				{
					Rectangle roundedRectangle = ClientRectangle;
					roundedRectangle.Inflate(-LineWidth, -LineWidth);
					// Leaves room for the caption above the outline; for example, a 9 pt font
					// gives (int)(9 / 1.2) = 7, so the top edge moves down 7 pixels and the height
					// shrinks by 7.
					int topShift = (IsTextExist) ? (int)(FontSizeInPoints / 1.2F) : 0;
					roundedRectangle.Y += topShift;
					roundedRectangle.Height -= topShift;

					_roundedRect = RoundedRectangle.Create(roundedRectangle, Radius, RoundedCorners);
				}
				return (_roundedRect);
			}
			set
			{
				if (value == null && _roundedRect != null)
				{
					_roundedRect.Dispose();
				}
				_roundedRect = value;
			}
		}

		#endregion

		#region METHODS

		public void Paint(Graphics graphics, Rectangle clipRectangle, string text, Font font)
		{
			QualityManager.PrepareGraphics(graphics, EQualityType.HighQuality);

			if (BackgroundBrush != null)
			{
				graphics.FillRectangle(BackgroundBrush, clipRectangle);
			}

			if (FillBrush != null)
			{
				graphics.FillPath(FillBrush, RoundedRect);
			}

			bool isTextOutputNeed = (!String.IsNullOrEmpty(text) && font != null);

			Point textLocation = new Point(TEXT_START_POSITION, 0);
			if (isTextOutputNeed)
			{
				Rectangle textRectangle = new Rectangle(textLocation, TextRenderer.MeasureText(text, font));
				if (textRectangle.IntersectsWith(clipRectangle))
				{
					// Clips to the client area minus the caption box, so the outline drawn next
					// leaves a gap where the text sits.
					Region clip = new Region(ClientRectangle);

					if (clipRectangle.IntersectsWith(textRectangle))
					{
						//Exclude text rectangle
						clip.Exclude(textRectangle);
						graphics.Clip = clip;
					}
					else
					{
						isTextOutputNeed = false;
					}
				}
				else
				{
					isTextOutputNeed = false;
				}
			}

			if (LinePen != null)
			{
				graphics.DrawPath(LinePen, RoundedRect);
			}

			if (isTextOutputNeed)
			{
				// The clip must be reset before the text is drawn, otherwise the caption rectangle
				// excluded above would hide the text itself.
				QualityManager.PrepareGraphics(graphics);
				graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
				graphics.ResetClip();
				TextShadowProvider shadowProvider = GetCurrentShadowProvider();
				if (shadowProvider != null && shadowProvider.UseShadow && this.Enabled)
				{
					shadowProvider.DrawShadow(graphics, text, font, textLocation);
				}
				//draw text
				graphics.DrawString(text, font, TextBrush, textLocation);
			}
		}

		private TextShadowProvider GetCurrentShadowProvider()
		{
			TextShadowProvider currentProvider = null;
			if (_textShadowProvider != null && !_textShadowProvider.IsDefault)
			{
				currentProvider = _textShadowProvider;
			}
			else if (_defaultTextShadowProvider != null)
			{
				currentProvider = _defaultTextShadowProvider;
			}
			return (currentProvider);
		}

		public override void Dispose()
		{
			base.Dispose();
			TextBrush = null;
		}

		#endregion
	}
}
