/*
 * A WinForms container panel that paints its background from a skin image built by an
 * AdvancedImageRenderer. When there is no image it falls back to a solid BackColor brush, and in
 * slow performance mode it can use a single fill color plus a thin border instead. Image
 * properties forward to the renderer. Item edits call the renderer's ForceRedraw, and the
 * renderer's RaisedForceRedraw event invalidates the panel. Between BeginInit and EndInit,
 * background painting is skipped and marked as deferred. ApplySkin copies an AdvancedSkinPictureEx
 * into the renderer inside the renderer's own init bracket, then forces a redraw.
 */
#pragma warning disable 1591
using System.Drawing;
using System.Windows.Forms;
using NewUIControls.SkinComponents;
using NewUIControls.SkinRenderers;
using System;
using System.ComponentModel;

namespace NewUIControls
{
	[ToolboxBitmap(typeof(Panel))]
	public class AdvancedPanel: ContainerControl, IAdvancedControl, ISupportInitialize
	{
		private IContainer components;
		/// <summary>
		/// Stays true from construction until the first BeginInit, which uses it to clear both
		/// not-resized item lists exactly once.
		/// </summary>
		protected bool _isFirstInit;
		protected readonly AdvancedImageRenderer _advancedImageRenderer;
		/// <summary>
		/// Set when OnPaintBackground skipped drawing during initialization, so EndInit knows it
		/// must invalidate to catch up.
		/// </summary>
		protected bool _isDefferedPaint;
		protected bool _isSkinAllowed;
		protected bool _isInit;
		/// <summary>
		/// When true, the background is painted even while _isInit is set, bypassing the deferral.
		/// </summary>
		private bool _isForcedPaint;

		protected ESkinControlType _skinControlType = ESkinControlType.PanelPictureEx;
		protected string _customSkinControlType = string.Empty;

		/// <summary>
		/// Cached brush for BackColor, created lazily by BackgroundBrush and disposed when
		/// BackColor changes.
		/// </summary>
		protected SolidBrush _backgroundBrush;
		protected bool _fullOpaque;
		private BorderStyle _borderStyle;

		/// <summary>
		/// Read only as the argument to GetSimpleBackgroundColor on the slow-performance paint
		/// path.
		/// </summary>
		protected Color _backgroundColor = Color.Empty;
		private bool _drawBackground = true;
		private bool _isSimpleDrawBorder = true;
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.ResumeLayout(false);
		}
		internal AdvancedImageRenderer AdvancedImageRenderer
		{
			get { return _advancedImageRenderer; }
		}
		protected bool IsForcedPaint
		{
			get { return _isForcedPaint; }
			set { _isForcedPaint = value; }
		}
		protected bool DrawBackground
		{
			get { return _drawBackground; }
			set { _drawBackground = value; }
		}

		/// <summary>
		/// The border is drawn at the end of OnPaintBackground, so it appears only when
		/// DrawBackground is true.
		/// </summary>
		[DefaultValue(BorderStyle.None)]
		[Category("Appearance")]
		public BorderStyle BorderStyle
		{
			get { return _borderStyle; }
			set
			{
				_borderStyle = value;
				Invalidate();
			}
		}
		#region Advanced Image Renderer
		[DefaultValue(null)]
		[Category("Image Parameters")]
		public virtual Image Image
		{
			get { return _advancedImageRenderer.SkinImage; }
			set
			{
				_advancedImageRenderer.SkinImage = value;
				Invalidate();
			}
		}
		[Description("If QualityManager has PerformanceType = EPerformanceType.Slow and IsAllowSimpleOptimization is True, Renderer uses this color(if not equals Color.Empty) for filling ClientRectangle.")]
		[Category("Image Parameters")]
		[DefaultValue(null)]
		public Color? SimpleBackgroundColor
		{
			get { return _advancedImageRenderer.SimpleBackgroundColor; }
			set { _advancedImageRenderer.SimpleBackgroundColor = value; }
		}

		[DefaultValue(true)]
		[Category("Image Parameters")]
		[Description("If QualityManager has PerformanceType = EPerformanceType.Slow and this Propery is True, then Renderer omits skin image and fills ClientRectangle with picked from skin image(from center) color.")]
		public bool IsAllowSimpleOptimization
		{
			get { return _advancedImageRenderer.IsAllowSimpleOptimization; }
			set { _advancedImageRenderer.IsAllowSimpleOptimization = value; }
		}
		[Description("Draw skin image without caching directly to Graphics. Do not use if control can be resized or has size different from skin image size.")]
		[Category("Image Parameters")]
		[DefaultValue(false)]
		public bool IsDirectDraw
		{
			get { return _advancedImageRenderer.IsDirectDraw; }
			set { _advancedImageRenderer.IsDirectDraw = value; }
		}
		[Browsable(false)]
		public Size ImageOriginalSize
		{
			get { return _advancedImageRenderer.StateSize; }
		}
		/// <summary>
		/// Content serialization makes the designer write the items into the renderer's existing
		/// list rather than assigning a new list.
		/// </summary>
		[Category("Image Parameters")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual BindingList<NotResizedItem> NotResizedCustomHorizontalItems
		{
			get { return _advancedImageRenderer.NotResizedHorizontalItems; }
		}
		[Category("Image Parameters")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual BindingList<NotResizedItem> NotResizedCustomVerticalItems
		{
			get { return _advancedImageRenderer.NotResizedVerticalItems; }
		}

		[Category("Image Parameters")]
		[DefaultValue(ENotResizedSource.Default)]
		public ENotResizedSource NotResizedSource
		{
			get { return _advancedImageRenderer.NotResizedSource; }
			set
			{
				_advancedImageRenderer.NotResizedSource = value;
				Invalidate();
			}
		}
		#endregion
		[Browsable(false)]
		[DefaultValue(false)]
		[Category("Appearance")]
		public virtual bool FullOpaque
		{
			get { return _fullOpaque; }
			set { _fullOpaque = value; }
		}
		[DefaultValue(typeof(Color), "Transparent")]
		[Browsable(false)]
		[Category("Appearance")]
		public virtual Color BackgroundColor
		{
			get { return _backgroundColor; }
			set { _backgroundColor = value; }
		}

		[DefaultValue(true)]
		[Category("Performance")]
		[Browsable(true)]
		public bool IsUseGlobalCache
		{
			get { return _advancedImageRenderer.IsUseGlobalCache; }
			set { _advancedImageRenderer.IsUseGlobalCache = value; }
		}
		[DefaultValue(true)]
		[Browsable(true)]
		[Category("Performance")]
		public bool IsSimpleDrawBorder
		{
			get { return _isSimpleDrawBorder; }
			set { _isSimpleDrawBorder = value; }
		}
		/// <summary>
		/// FinalSize is seeded with the current size so the renderer has a target size before the
		/// first resize. SupportsTransparentBackColor must be set before BackColor is assigned
		/// Transparent, or WinForms rejects the value.
		/// </summary>
		public AdvancedPanel()
			: base()
		{
			_isFirstInit = true;

			_advancedImageRenderer = new AdvancedImageRenderer();
			_advancedImageRenderer.RaisedForceRedraw += advancedImageRenderer_OnRaisedForceRedraw;
			_advancedImageRenderer.FinalSize = Size;

			SetStyle(ControlStyles.ContainerControl, true);
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.Selectable, true);
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
			BackColor = Color.Transparent;

			// BindingList raises AddingNew only from AddNew, so only items created that way get
			// their ItemChanged event hooked.
			NotResizedCustomHorizontalItems.AddingNew += notResizedItems_OnAddingNew;
			NotResizedCustomVerticalItems.AddingNew += notResizedItems_OnAddingNew;
		}
		private void advancedImageRenderer_OnRaisedForceRedraw(object sender, System.EventArgs e)
		{
			Invalidate();
		}
		/// <summary>
		/// Supplies a new NotResizedItem when no earlier handler provided one. It then subscribes
		/// to ItemChanged so that editing an item regenerates the skin image.
		/// </summary>
		void notResizedItems_OnAddingNew(object sender, AddingNewEventArgs e)
		{
			if (e.NewObject == null)
				e.NewObject = new NotResizedItem();
			NotResizedItem item = e.NewObject as NotResizedItem;
			if (item != null)
			{
				item.ItemChanged += notResizedItem_OnItemChanged;
			}
		}
		private void notResizedItem_OnItemChanged(object sender, EventArgs e)
		{
			_advancedImageRenderer.ForceRedraw();
		}
		void notResizedItems_OnListChanged(object sender, ListChangedEventArgs e)
		{
			_advancedImageRenderer.ForceRedraw();
		}
		[Localizable(false)]
		[Browsable(false)]
		public override string Text
		{
			get { return base.Text; }
			set
			{
				base.Text = value;
			}
		}
		bool _isSuspendLayout;
		/// <summary>
		/// While UIInformer.IsSuspendLayout is true, the flag makes layout get suspended only on
		/// the first resize. The first resize after the global flag clears calls ResumeLayout.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			if (NewUIControls.Helpers.UIInformer.IsSuspendLayout)
			{
				if (!_isSuspendLayout)
				{
					SuspendLayout();
				}
				_isSuspendLayout = true;
			}
			else if (_isSuspendLayout)
			{
				ResumeLayout();
			}
			base.OnResize(e);
			// Updated after the base handler so the renderer builds its final image at the new
			// control size.
			_advancedImageRenderer.FinalSize = Size;
		}
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
		}
		/// <summary>
		/// Speed-oriented Graphics settings apply to everything drawn below. The base call runs
		/// first so the BackColor or transparent parent background is underneath the skin.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
			e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
			e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
			base.OnPaintBackground(e);
			if (DrawBackground)
			{
				// During initialization nothing is drawn; the deferred flag makes EndInit repaint
				// once setup is complete.
				if (_isInit && !IsForcedPaint)
				{
					_isDefferedPaint = true;
					return;
				}
				_isDefferedPaint = false;
				if (_advancedImageRenderer.IsExistImage)
				{
					Image skinImage;
					// The full skin image is used unless the quality manager reports slow
					// performance and simple optimization is allowed.
					if (!NewHelpers.QualityManager.IsPerformanceSlow || !_advancedImageRenderer.IsAllowSimpleOptimization)
					{
						try
						{
							// A failure while building the image is treated as having no image, so
							// nothing is drawn for it.
							skinImage = _advancedImageRenderer.GetFinalImage();
						}
						catch
						{
							skinImage = null;
						}
						if (skinImage != null)
						{
							try
							{
								// Serializes drawing with any other code that locks the same Image
								// instance.
								lock (skinImage)
								{
									// The clip rectangle is both destination and source, copying
									// only the invalidated area pixel for pixel. For example, a
									// clip of (10,10,50,20) copies image pixels (10,10)-(60,30).
									e.Graphics.DrawImage(skinImage, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
								}
							}
							catch
							{
								// If drawing the image throws, the area falls back to the
								// BackColor fill when BackColor is not transparent.
								if (BackgroundBrush != null)
								{
									e.Graphics.FillRectangle(BackgroundBrush, e.ClipRectangle);
								}
							}
						}
					}
					else
					{
						// A temporary brush for the simple color; it is disposed in finally even
						// if the fill throws.
						SolidBrush brush = new SolidBrush(_advancedImageRenderer.GetSimpleBackgroundColor(BackgroundColor));
						try
						{
							e.Graphics.FillRectangle(brush, e.ClipRectangle);
						}
						finally
						{
							if (brush != null)
							{
								brush.Dispose();
							}
						}
						if (IsSimpleDrawBorder)
						{
							// DrawRectangle covers width+1 by height+1 pixels, hence the -1. On a
							// 100x50 panel the outline runs from (0,0) to (99,49).
							e.Graphics.DrawRectangle(Pens.Black, 0, 0, Width - 1, Height - 1);
						}
					}
				}
				else if (BackgroundBrush != null)
				{
					e.Graphics.FillRectangle(BackgroundBrush, e.ClipRectangle);
				}
				// The border is drawn after every fill path, so it sits on top of the image or
				// color.
				switch (BorderStyle)
				{
					case BorderStyle.FixedSingle:
						ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.Black, ButtonBorderStyle.Solid);
						break;
					case BorderStyle.Fixed3D:
						ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Bump);
						break;
				}
			}
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			// Clearing the brush disposes the old one, so the next read recreates it from the new
			// BackColor.
			BackgroundBrush = null;
		}
		/// <summary>
		/// Returns null while BackColor is Transparent, which makes every caller skip its fill.
		/// </summary>
		SolidBrush BackgroundBrush
		{
			get
			{
				if (_backgroundBrush == null && !Equals(BackColor, Color.Transparent))
				{
					_backgroundBrush = new SolidBrush(BackColor);
				}
				return _backgroundBrush;
			}
			set
			{
				if (value == null && _backgroundBrush != null)
				{
					_backgroundBrush.Dispose();
				}
				_backgroundBrush = value;
			}
		}
		#region IAdvancedControl Members

		[DefaultValue(ESkinControlType.PanelPictureEx)]
		[Browsable(true)]
		[Category("Skin Properties")]
		public virtual ESkinControlType SkinControlType
		{
			get { return _skinControlType; }
			set
			{
				_skinControlType = value;
			}
		}
		[Browsable(true)]
		[Category("Skin Properties")]
		[DefaultValue("")]
		public virtual string CustomSkinControlType
		{
			get { return _customSkinControlType; }
			set { _customSkinControlType = value; }
		}

		/// <summary>
		/// Ignores any skin that is not an AdvancedSkinPictureEx. Settings go into the renderer
		/// between its BeginInit and EndInit, and the explicit ForceRedraw afterwards ensures a
		/// repaint.
		/// </summary>
		public virtual void ApplySkin(AdvancedSkinControl skinControl)
		{
			AdvancedSkinPictureEx panel = skinControl as AdvancedSkinPictureEx;
			if (panel == null)
				return;
			_advancedImageRenderer.BeginInit();
			_advancedImageRenderer.ControlName = panel.ControlName;
			// A null skin color leaves the renderer's current simple color unchanged; the same
			// null check guards BackgroundColor below.
			if (panel.SimpleBackgroundColor != null)
			{
				_advancedImageRenderer.SimpleBackgroundColor = panel.SimpleBackgroundColor;
			}
			_advancedImageRenderer.IsAllowSimpleOptimization = panel.IsAllowSimpleOptimization;
			_advancedImageRenderer.IsDirectDraw = panel.IsDirectDraw;
			_advancedImageRenderer.DefaultSkinImage = panel.ImageRenderer.DefaultSkinImage;
			_advancedImageRenderer.SetNotResizedItems(panel.ImageRenderer);
			// A zero preferred width or height keeps the current dimension. For example, a current
			// size of 200x100 with a preferred size of 0x40 becomes 200x40. Assigning Size runs
			// OnResize, which updates the renderer's FinalSize.
			Size currSize = Size;
			if (panel.PrefferedSize.Width != 0)
			{
				currSize.Width = panel.PrefferedSize.Width;
			}
			if (panel.PrefferedSize.Height != 0)
			{
				currSize.Height = panel.PrefferedSize.Height;
			}
			Size = currSize;
			if (panel.BackgroundColor != null)
			{
				BackColor = panel.BackgroundColor.Value;
			}
			_advancedImageRenderer.EndInit();
			_advancedImageRenderer.ForceRedraw();

		}
		[Category("Skin Properties")]
		[DefaultValue(false)]
		[Browsable(true)]
		public virtual bool IsSkinAllowed
		{
			get { return _isSkinAllowed; }
			set { _isSkinAllowed = value; }
		}
		[Browsable(false)]
		public virtual bool IsInit
		{
			get { return _isInit; }
		}

		#region ISupportInitialize Members

		/// <summary>
		/// Marks the control as initializing so background painting is deferred. The first call
		/// also empties both not-resized lists before items are loaded.
		/// </summary>
		public virtual void BeginInit()
		{
			_isInit = true;
			if (_isFirstInit)
			{
				_isFirstInit = false;
				NotResizedCustomHorizontalItems.Clear();
				NotResizedCustomVerticalItems.Clear();
			}
		}

		/// <summary>
		/// Ends initialization and invalidates only if a paint was actually skipped meanwhile.
		/// </summary>
		public virtual void EndInit()
		{
			_isInit = false;
			if (_isDefferedPaint)
			{
				Invalidate();
			}
		}

		#endregion
		#endregion
	}
}
#pragma warning restore 1591
