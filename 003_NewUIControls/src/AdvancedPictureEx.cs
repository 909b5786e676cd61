/*
 * Hosts an AdvancedImageRenderer and exposes its image settings as designer properties, so the
 * renderer holds the image, the not-resized item lists and the final size, not the control. The
 * control passes its size to the renderer on every resize and turns the renderer's
 * RaisedForceRedraw event into Invalidate. OnPaint copies the clipped region of the renderer's
 * final image, or a flat color when performance is slow. Between BeginInit and EndInit painting is
 * suppressed and remembered, then replayed by one Invalidate. ApplySkin copies settings from an
 * AdvancedSkinPictureEx into the renderer inside the renderer's own BeginInit/EndInit pair.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq.Expressions;
using System.Windows.Forms;
using NewHelpers;
using NewUIControls.SkinComponents;
using NewUIControls.SkinRenderers;


namespace NewUIControls
{
	/// <summary>
	/// Contains special image wich has custom drawing mode 
	/// (see more detail in <see cref="AdvancedImageRenderer"/>).
	/// Also picture can be customized by skin library.
	/// </summary>
	public class AdvancedPictureEx : Control, IAdvancedControl, ISupportInitialize
	{

		#region Init

		/// <summary>
		/// True until the first BeginInit call, which uses it to clear the not-resized lists only
		/// once.
		/// </summary>
		protected bool _isFirstInit;

		protected readonly AdvancedImageRenderer _advancedImageRenderer;
		/// <summary>
		/// Set when OnPaint is skipped during initialization; EndInit checks it to request the
		/// missed repaint.
		/// </summary>
		protected bool _isDefferedPaint;
		protected bool _isSkinAllowed;
		/// <summary>
		/// True between BeginInit and EndInit; while set, OnPaint only records a deferred paint and
		/// draws nothing.
		/// </summary>
		protected bool _isInit;


		[Category("Image Parameters"), Description(@"If QualityManager has PerformanceType = EPerformanceType.Slow and IsAllowSimpleOptimization is True, Renderer uses this color(if not equals Color.Empty) for filling ClientRectangle."), DefaultValue(null)]
		public Color? SimpleBackgroundColor
		{ get { return _advancedImageRenderer.SimpleBackgroundColor; } set { _advancedImageRenderer.SimpleBackgroundColor = value; } }
		[Category("Image Parameters"), Description(@"If QualityManager has PerformanceType = EPerformanceType.Slow and this Propery is True, then Renderer omits skin image and fills ClientRectangle with picked from skin image(from center) color."), DefaultValue(true)]
		public bool IsAllowSimpleOptimization
		{ get { return _advancedImageRenderer.IsAllowSimpleOptimization; } set { _advancedImageRenderer.IsAllowSimpleOptimization = value; } }
		[Category("Image Parameters"), Description(@"Draw skin image without caching directly to Graphics. Do not use if control can be resized or has size different from skin image size."), DefaultValue(false)]
		public bool IsDirectDraw { get { return _advancedImageRenderer.IsDirectDraw; } set { _advancedImageRenderer.IsDirectDraw = value; } }

		[Category("Image Parameters"), DefaultValue(null)]
		public virtual Image Image { get { return _advancedImageRenderer.SkinImage; } set { _advancedImageRenderer.SkinImage = value; } }

		[Browsable(false)]
		public Size ImageOriginalSize { get { return _advancedImageRenderer.StateSize; } }

		[Category("Image Parameters"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual BindingList<NotResizedItem> NotResizedCustomHorizontalItems { get { return _advancedImageRenderer.NotResizedHorizontalItems; } }

		[Category("Image Parameters"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual BindingList<NotResizedItem> NotResizedCustomVerticalItems { get { return _advancedImageRenderer.NotResizedVerticalItems; } }

		[Category("Image Parameters"), DefaultValue(ENotResizedSource.Default)]
		public ENotResizedSource NotResizedSource { get { return _advancedImageRenderer.NotResizedSource; } set { _advancedImageRenderer.NotResizedSource = value; } }


		public AdvancedPictureEx()
		{
			_isFirstInit = true;
			_advancedImageRenderer = new AdvancedImageRenderer();
			_advancedImageRenderer.RaisedForceRedraw += AdvancedImageRendererOnRaisedForceRedraw;
			// Seeds the renderer with the control's default size; OnResize keeps it in step
			// afterwards.
			_advancedImageRenderer.FinalSize = Size;

			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			// Without this style Control rejects a transparent BackColor, so InitializeMe could
			// not set Color.Transparent.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			InitializeMe();
		}

		private void InitializeMe()
		{
			BackColor = Color.Transparent;
			// Hooks both lists so that each item created through AddNew gets its ItemChanged wired
			// to a redraw; items added with Add do not raise AddingNew and are not hooked here.
			NotResizedCustomHorizontalItems.AddingNew += NotResizedItemsOnAddingNew;
			NotResizedCustomVerticalItems.AddingNew += NotResizedItemsOnAddingNew;
		}

		private void AdvancedImageRendererOnRaisedForceRedraw(object sender, EventArgs e)
		{
			Invalidate();
		}

		private void NotResizedItemsOnAddingNew(object sender, AddingNewEventArgs e)
		{
			// Supplies a default item when no other handler created one, then subscribes to the
			// returned object only if it is a NotResizedItem.
			if (e.NewObject == null)
				e.NewObject = new NotResizedItem();
			var notResizedItem = e.NewObject as NotResizedItem;
			if(notResizedItem != null)
			{
				notResizedItem.ItemChanged += NotResizedItemOnItemChanged;
			}
		}

		private void NotResizedItemOnItemChanged(object sender, EventArgs e)
		{
			_advancedImageRenderer.ForceRedraw();
		}

		private void NotResizedItemsOnListChanged(object sender, ListChangedEventArgs listChangedEventArgs)
		{
			_advancedImageRenderer.ForceRedraw();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// The renderer builds its final image at this size, which OnPaint relies on to copy
			// clip rectangles one-to-one.
			_advancedImageRenderer.FinalSize = Size;
		}

		#endregion

		#region Draw

		protected override void OnPaint(PaintEventArgs e)
		{
			if(_isInit)
			{
				// Deferred: EndInit will call Invalidate once initialization finishes.
				_isDefferedPaint = true;
				return;
			}
			_isDefferedPaint = false;
			
			if(_advancedImageRenderer.IsExistImage)
			{
				// Fast path: fills the clip with a single color and outlines the control. Width -
				// 1 and Height - 1 keep the one-pixel border inside the client area, since
				// DrawRectangle spans width plus one pixels.
				if(QualityManager.IsPerformanceSlow &&
					_advancedImageRenderer.IsAllowSimpleOptimization)
				{
					using(var b = new SolidBrush(_advancedImageRenderer.GetSimpleBackgroundColor(BackColor)))
						e.Graphics.FillRectangle(b, e.ClipRectangle);
					e.Graphics.DrawRectangle(Pens.Black, 0, 0, Width - 1, Height - 1);
					return;
				}
				
				var image = _advancedImageRenderer.GetFinalImage();
				if(image != null)
				{
					lock(image)
					{
						// Source and destination are the same rectangle, so the final image maps
						// pixel for pixel onto the control; the lock serializes this with any
						// other code that locks the same image instance.
						e.Graphics.DrawImage(image, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
					}
				}
			}
			else
			{
				// With no image, a transparent BackColor makes this method draw nothing at all.
				if(BackColor != Color.Transparent)
					using(var b = new SolidBrush(BackColor))
						e.Graphics.FillRectangle(b, e.ClipRectangle);
			}
		}

		#endregion

		protected ESkinControlType _skinControlType = ESkinControlType.PanelPictureEx;
		[DefaultValue(ESkinControlType.PanelPictureEx), Category("Skin Properties"), Browsable(true)]
		public virtual ESkinControlType SkinControlType { get { return _skinControlType; } set { _skinControlType = value; } }

		protected string _customSkinControlType = string.Empty;
		[DefaultValue(""), Browsable(true), Category("Skin Properties")]
		public virtual string CustomSkinControlType { get { return _customSkinControlType; } set { _customSkinControlType = value; } }


		/// <summary>
		/// Illustrates the behavior a control after applying skin
		/// </summary>
		/// <param name="skinControl"></param>
		public virtual void ApplySkin(AdvancedSkinControl skinControl)
		{
			// Only AdvancedSkinPictureEx skins apply; any other skin control type, or null, leaves
			// the control unchanged.
			var skin = skinControl as AdvancedSkinPictureEx;

			if(skin == null)
				return;

			_advancedImageRenderer.BeginInit();
			_advancedImageRenderer.DefaultSkinImage = skin.ImageRenderer.DefaultSkinImage;
			_advancedImageRenderer.ControlName = skin.ControlName;
			// A null SimpleBackgroundColor in the skin keeps the current value instead of clearing
			// it.
			if(skin.SimpleBackgroundColor != null)
				_advancedImageRenderer.SimpleBackgroundColor = skin.SimpleBackgroundColor;
			_advancedImageRenderer.IsAllowSimpleOptimization = skin.IsAllowSimpleOptimization;
			_advancedImageRenderer.IsDirectDraw = skin.IsDirectDraw;
			_advancedImageRenderer.SetNotResizedItems(skin.ImageRenderer);

			// A zero preferred dimension keeps the current one: Size 100x40 with PrefferedSize
			// 0x24 becomes 100x24. Setting Size raises OnResize, which passes the new size to the
			// renderer.
			var s = Size;
			if(skin.PrefferedSize.Width != 0)
				s.Width = skin.PrefferedSize.Width;
			if(skin.PrefferedSize.Height != 0)
				s.Height = skin.PrefferedSize.Height;
			Size = s;

			if(skin.BackgroundColor != null)
				BackColor = skin.BackgroundColor.Value;

			_advancedImageRenderer.EndInit();
			// Requests a redraw once all skin settings are in place.
			_advancedImageRenderer.ForceRedraw();
		}

		[Category("Skin Properties"), Browsable(true), DefaultValue(false)]
		public virtual bool IsSkinAllowed { get { return _isSkinAllowed; } set { _isSkinAllowed = value; } }


		[Browsable(false)]
		public virtual bool IsInit { get { return _isInit; } }


		public virtual void BeginInit()
		{
			_isInit = true;
			// Only the first BeginInit clears both lists, so items the designer serializes as
			// content are added to empty lists; later init cycles keep the existing items.
			if(_isFirstInit)
			{
				_isFirstInit = false;
				NotResizedCustomHorizontalItems.Clear();
				NotResizedCustomVerticalItems.Clear();
			}
		}

		public virtual void EndInit()
		{
			_isInit = false;

			// Repaints only if a paint request arrived while initializing.
			if(_isDefferedPaint)
				Invalidate();
		}
	}
}
