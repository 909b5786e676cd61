/*
 * Renders a horizontal selector: a left button, a right button and a content area that shows one
 * item of a list at a time, drawn from skin images through state-aware renderers. Clicks, held
 * mouse buttons, the wheel and the arrow keys all go through PerformMove into the SelectedIndex
 * setter, which clamps the index and raises a cancellable changing event. The setter then records
 * PreviousIndex, which starts a timer-driven slide; the paint pass draws the old and new items
 * offset by the shared _animationOffset. A second timer repeats the move while a button is held,
 * speeding up over time. BeginInit/EndInit, used by ApplySkin, suspend painting and size
 * recalculation until EndInit remeasures the buttons and fixes the initial selection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using NewHelpers;
using NewUIControls.Design;
using NewUIControls.Helpers;
using NewUIControls.SkinComponents;
using NewUIControls.SkinRenderers;
using NewHelpers.Delegates;
using System.Collections.Generic;

namespace NewUIControls
{
	/// <summary>
	/// Advanced Text slider - like image viewer select box.
	/// Method SelectedItem returns object on which index refers.
	/// Internally implement Items as list.
	/// </summary>
	[Designer(typeof(AdvancedTextSliderDesigner))]
	[DefaultValue("SelectedItem")]
	[DefaultEvent("SelectedIndexChanged")]
	public class AdvancedTextSlider : Control, IAdvancedControl, ISupportInitialize
	{
		/// <summary>
		/// Event args for <see cref="OwnMouseClick"/> event.
		/// </summary>
		public class OwnMouseClickArgs : EventArgs
		{
			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="hitArea"></param>
			public OwnMouseClickArgs(ETextSliderHitArea hitArea)
			{
				_hitArea = hitArea;
			}

			/// <summary>
			/// Set once in the constructor; handlers read which region was under the mouse when the
			/// press or repeat fired, including None.
			/// </summary>
			private readonly ETextSliderHitArea _hitArea;
			/// <summary>
			/// Which part was clicked.
			/// </summary>
			public ETextSliderHitArea HitArea { get { return _hitArea; } }
		}

		/// <summary>
		/// Enumeration types of animations on changes slide index.
		/// </summary>
		public enum EAnimationType
		{
			/// <summary>
			/// Sets selected item to enter from the right.
			/// </summary>
			Horizontal,
			/// <summary>
			/// Sets selected item to enter from the top.
			/// </summary>
			Vertical
		}

		/// <summary>
		/// Enumeration of nonnormal areas in mouse.
		/// </summary>
		public enum ETextSliderHitArea
		{
			/// <summary>
			/// Normal state in mouse.
			/// </summary>
			None,
			/// <summary>
			/// Mouse located on left button.
			/// </summary>
			LeftButton,
			/// <summary>
			/// Mouse located on right button.
			/// </summary>
			RightButton,
			/// <summary>
			/// Mouse located on text background.
			/// </summary>
			TextBackground

		} 

		/// <summary>
		/// Slide durations in milliseconds: the long one is used when no slide is running, the
		/// short one when a new index change arrives while a slide is still in progress, so rapid
		/// repeated moves finish quickly.
		/// </summary>
		private const int TimerAnimationLong = 130;
		private const int TimerAnimationShort = 40;

		#region Service

		/// <summary>
		/// Raises when slider is trying to change selected item.
		/// This event is cancellable form <see cref="SelectedIndexChanging"/> event property.
		/// </summary>
		[Category("Data")]
		public event EventHandler<SelectedIndexEventArgs> SelectedIndexChanging;

		/// <summary>
		/// Raises when selected item is changed.
		/// </summary>
		[Category("Data")]
		public event EventHandler SelectedIndexChanged;

		/// <summary>
		/// Raises when animation of changing index finished.
		/// </summary>
		[Category("Data")]
		[Description("Raises when animation of changing index finished.")]
		public event EventHandler SelectedIndexAnimatedChanged;

		/// <summary>
		/// Raises when slider is trying to paint item.
		/// </summary>
	    [Category("Appearance")]
	    public event EventHandler<AdvPaintEventArgs> PaintItemContent;

		/// <summary>
		/// Raises when slider retrieves information about item.
		/// </summary>
		[Category("Data")]
		public event EventHandler<ListMemberEventArgs> GetItemInfo;

		/// <summary>
		/// Raises when "IsShowContent" value changed.
		/// </summary>
		[Category("Appearance")]
		public event EventHandler IsShowContentChanged;

		/// <summary>
		/// Raises when "IsShowGlass" value changed.
		/// </summary>
		[Category("Appearance")]
		public event EventHandler IsShowGlassChanged;

		/// <summary>
		/// Raises when "IsBackgroundInteractive" value changed.
		/// </summary>
		[Category("Appearance")]
		public event EventHandler IsBackgroundInteractiveChanged;

		/// <summary>
		/// Raises when "TextAlign" value changed.
		/// </summary>
		[Category("Appearance")]
		public event EventHandler TextAlignChanged;
		
		/// <summary>
		/// Raises when "ItemFormat" value changed.
		/// </summary>
		[Category("Appearance")]
		public event EventHandler ValueFormatChanged;

		/// <summary>
		/// Raises when <see cref="Items"/> was replaced.
		/// </summary>
		[Category("Data")]
		public event EventHandler ItemsReplaced;

		/// <summary>
		/// Raises when "ContentFont" value changed.
		/// </summary>
		[Category("Appearance")]
		public event EventHandler ContentFontChanged;

		/// <summary>
		/// Raises when editor clicked with mouse.
		/// </summary>
		[Category("Behavior")]
		public event EventHandler<OwnMouseClickArgs> OwnMouseClick;
		/// <summary>
		/// Each raiser copies the delegate into a local before the null check, so a handler removed
		/// on another thread between the check and the call cannot cause a null invocation.
		/// </summary>
		private void OnOwnMouseClick(OwnMouseClickArgs e)
		{
			var handler = OwnMouseClick;
			if (handler != null) handler(this, e);
		}

		private void OnGetItemInfo(ListMemberEventArgs e)
		{
			var handler = GetItemInfo;
			if (handler != null) handler(this, e);
		}

		private void OnContentFontChanged()
		{
			var handler = ContentFontChanged;
			if (handler != null) handler(this, EventArgs.Empty);
		}

		private void OnIsBackgroundInteractiveChanged()
		{
			var handler = IsBackgroundInteractiveChanged;
			if (handler != null) handler(this, EventArgs.Empty);
		}

		private void OnIsShowGlassChanged()
		{
			var handler = IsShowGlassChanged;
			if (handler != null) handler(this, EventArgs.Empty);
		}

		private void OnIsShowContentChanged()
		{
			var handler = IsShowContentChanged;
			if (handler != null) handler(this, EventArgs.Empty);
		}

		private void OnTextAlignChanged()
		{
			var handler = TextAlignChanged;
			if (handler != null) handler(this, EventArgs.Empty);
		}

		private void OnItemFormatChanged()
		{
			var handler = ValueFormatChanged;
			if (handler != null) handler(this, EventArgs.Empty);
		}

		private void OnItemsReplaced()
		{
			var handler = ItemsReplaced;
			if (handler != null) handler(this, EventArgs.Empty);
		}

		private void OnPaintItemContent(AdvPaintEventArgs args)
		{
			var handler = PaintItemContent;
			if (handler != null) handler(this, args);
		}

		private void OnSelectedIndexChanged()
		{
			var handler = SelectedIndexChanged;
			if (handler != null) handler(this, EventArgs.Empty);
		}

		private void OnSelectedIndexAnimatedChanged()
		{
			// The animation can finish on a path that is not on the UI thread; BeginInvoke queues
			// the same method on the control's thread and returns, so handlers always run where
			// they may touch the control.
			if (InvokeRequired)
			{
				// we need this check because async flag
				BeginInvoke(new VoidVoid(OnSelectedIndexAnimatedChanged));
				return;
			}
			var handler = SelectedIndexAnimatedChanged;
			if (handler != null) handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Handlers may cancel the change or leave a different NewIndex in the args; the
		/// SelectedIndex setter and EndInit read both back after this returns.
		/// </summary>
		private void OnSelectedIndexChanging(SelectedIndexEventArgs args)
		{
			var handler = SelectedIndexChanging;
			if (handler != null) handler(this, args);
		}

		#endregion

		#region Behavior

		/// <summary>
		/// Text in left button.
		/// </summary>
		[Category("Data")]
		[Localizable(true)]
		[Browsable(true)]
		[DefaultValue("")]
		public string TextLeft
		{
			get { return _textLeft; }
			set
			{
				_textLeft = value;
				// Button widths depend on the measured text, so changing the text remeasures both
				// buttons and resizes the content area between them.
				UpdateSizeButtons();
			}
		}

		/// <summary>
		/// Text in right button.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[Category("Data")]
		[Browsable(true)]
		public string TextRight
		{
			get { return _textRight; }
			set
			{
				_textRight = value;
				UpdateSizeButtons();
			}
		}

		/// <summary>
		/// Paddings for text.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(typeof(Padding), "0, 0, 0, 0")]
		[Category("Appearance")]
		[Localizable(true)]
		public Padding TextPadding
		{
			get { return _textPadding; }
			set
			{
				_textPadding = value;
				// Affects only the default text layout; an IListMember with its own TextPadding
				// overrides this value per item in DrawItem.
				Invalidate();
			}
		}

		/// <summary>
		/// Image offset.
		/// </summary>
		[Localizable(true)]
		[Category("Appearance")]
		[Browsable(true)]
		[DefaultValue(typeof(Point), "0, 0")]
		public Point ImageOffset
		{
			get { return _imageOffset; }
			set
			{
				// Only stored; the next repaint picks it up in DrawItem, where an item's own
				// ImageOffset takes precedence.
				_imageOffset = value;
			}
		}

		/// <summary>
		/// Image for right button.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(null)]
		[Browsable(true)]
		public Image ImageRight
		{
			get { return _imageRight; }
			set
			{
				_imageRight = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Image when <see cref="Control.Enabled"/> is false.
		/// </summary>
		[DefaultValue(null)]
		[Category("Appearance")]
		[Browsable(true)]
		public Image ImageRightDisabled
		{
			get { return _imageRightDisabled; }
			set
			{
				_imageRightDisabled = value;
				// Used in place of ImageRight only while the control is disabled; because it is
				// already a disabled look, DrawItem draws it without the gray color matrix.
				Invalidate();
			}
		}

		/// <summary>
		/// <see cref="ImageRight"/> offsets.
		/// </summary>
		[DefaultValue(typeof(Point), "0, 0")]
		[Localizable(true)]
		[Category("Appearance")]
		[Browsable(true)]
		public Point ImageRightOffset
		{
			get { return _imageRightOffset; }
			set
			{
				_imageRightOffset = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Padding for left text.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(typeof(Padding), "35, 2, 5, 2")]
		[Category("Appearance")]
		[Browsable(true)]
		public Padding TextPaddingLeft
		{
			get { return _textPaddingLeft; }
			set
			{
				_textPaddingLeft = value;
				// The left padding's horizontal total is added to the measured text width when
				// both button widths are computed, so it can widen both buttons.
				UpdateSizeButtons();
			}
		}

		/// <summary>
		/// Padding for right text.
		/// </summary>
		[DefaultValue(typeof(Padding), "5, 2, 35, 2")]
		[Category("Appearance")]
		[Browsable(true)]
		[Localizable(true)]
		public Padding TextPaddingRight
		{
			get { return _textPaddingRight; }
			set
			{
				_textPaddingRight = value;
				UpdateSizeButtons();
			}
		}

		/// <summary>
		/// If true, user can interact with the text background.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(false)]
		public bool IsBackgroundInteractive
		{
			get { return _isBackgroundInteractive; }
			set
			{
				_isBackgroundInteractive = value;
				// Repaint only matters when the mouse is over the text background, because that is
				// the only case where this flag changes the background state chosen in OnPaint.
				if (_hitArea == ETextSliderHitArea.TextBackground) Invalidate();
				OnIsBackgroundInteractiveChanged();
			}
		}

		/// <summary>
		/// The font used to display Text.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(Font), "Arial, 12pt, style=Bold")]
		public Font ContentFont
		{
			get { return _contentFont; }
			set
			{
				_contentFont = value;
				// With no ButtonsFont set the buttons are measured and drawn with ContentFont, so
				// the buttons must be remeasured; otherwise only the content text changes and a
				// repaint is enough when content is shown.
				if (ButtonsFont == null)
				{
					UpdateSizeButtons();
				}
				else
				{
					if (IsShowContent) Invalidate();
				}
				OnContentFontChanged();
			}
		}

		/// <summary>
		/// The font used to display Text.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(Font), "Arial, 12pt, style=Bold")]
		public Font ButtonsFont
		{
			get { return _buttonsFont; }
			set
			{
				_buttonsFont = value;
				// The button font drives the measured button widths, so both buttons and the
				// content area are resized.
				UpdateSizeButtons();
			}
		}

		/// <summary>
		/// The color used to display the control buttons.
		/// </summary>
		[DefaultValue(null)]
		[Category("Appearance")]
		public Color? ButtonsColor
		{
			get { return _buttonsColor; }
			set
			{
				_buttonsColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Buttons highlighted color for drawing text.
		/// </summary>
		[DefaultValue(null)]
		[Category("Appearance")]
		public Color? ButtonsHighlightedColor
		{
			get { return _buttonsHighlightedColor; }
			set
			{
				// Replaces the button text color only while the button state is MouseOver; a null
				// value keeps ButtonsColor or ForeColor.
				_buttonsHighlightedColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Buttons pressed color for drawing text.
		/// </summary>
		[DefaultValue(null)]
		[Category("Appearance")]
		public Color? ButtonsPressedColor
		{
			get { return _buttonsPressedColor; }
			set
			{
				_buttonsPressedColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Buttons disabled color for drawing text.
		/// </summary>
		[DefaultValue(null)]
		[Category("Appearance")]
		public Color? ButtonsDisabledColor
		{
			get { return _buttonsDisabledColor; }
			set
			{
				// When null, disabled button text falls back to DisabledColor in DrawButtonText.
				_buttonsDisabledColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Where in the editor to draw the content.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(ContentAlignment.MiddleCenter)]
		public ContentAlignment TextAlign
		{
			get { return _textAlign; }
			set
			{
				_textAlign = value;

				// A fresh typographic format is built on every change; the top row of alignments
				// maps to LineAlignment Near and the bottom row to Far, the left column to
				// Alignment Near and the right column to Far, and the middle row or column stays
				// Center.
				_textFormat = new StringFormat(StringFormat.GenericTypographic);
				StringAlignment horizontalAlignment = StringAlignment.Center;
				StringAlignment verticalAlignment = StringAlignment.Center;
				switch (TextAlign)
				{
					case ContentAlignment.TopLeft:
					case ContentAlignment.TopCenter:
					case ContentAlignment.TopRight:
				    horizontalAlignment = StringAlignment.Near;
					break;
					case ContentAlignment.BottomLeft:
					case ContentAlignment.BottomCenter:
					case ContentAlignment.BottomRight:
				    horizontalAlignment = StringAlignment.Far;
					break;
				}
				switch (TextAlign)
				{
					case ContentAlignment.TopLeft:
					case ContentAlignment.MiddleLeft:
					case ContentAlignment.BottomLeft:
				    verticalAlignment = StringAlignment.Near;
					break;
					case ContentAlignment.TopRight:
					case ContentAlignment.MiddleRight:
					case ContentAlignment.BottomRight:
				    verticalAlignment = StringAlignment.Far;
					break;
				}
			    _textFormat.LineAlignment = horizontalAlignment;
				_textFormat.Alignment = verticalAlignment;
				// Long item text is cut at a word boundary with an ellipsis instead of overflowing
				// the content area.
				_textFormat.Trimming = StringTrimming.EllipsisWord;

				Invalidate();
				OnTextAlignChanged();
			}
		}

		/// <summary>
		/// If true, content is showed.
		/// </summary>
		[DefaultValue(true)]
		[Category("Appearance")]
		public bool IsShowContent
		{
			get { return _isShowContent; }
			set
			{
				_isShowContent = value;
				Invalidate();
				OnIsShowContentChanged();
			}
		}

		/// <summary>
		/// If true, blocks vertical resizing.
		/// </summary>
		[NotifyParentProperty(true)]
		[Category("Appearance")]
		[DefaultValue(true)]
		public bool IsBlockVerticalResizing
		{
			get { return _isBlockVerticalResizing; }
			set
			{
				_isBlockVerticalResizing = value;
				// During a batch update the flag is only stored; EndInit does not reapply it, but
				// ApplySkin sets the height and the size limits itself.
				if (IsInit) return;
				// Snapping to DefaultSize takes the left renderer's image height when one exists,
				// otherwise 50.
				if (_isBlockVerticalResizing) Height = DefaultSize.Height;
				UpdateVerticalResizeBlock();
			}
		}

		/// <summary>
		/// If true, glass is showed.
		/// </summary>
		[DefaultValue(true)]
		[Category("Appearance")]
		public bool IsShowGlass
		{
			get { return _isShowGlass; }
			set
			{
				_isShowGlass = value;
				Invalidate();
				OnIsShowGlassChanged();
			}
		}

		/// <summary>
		/// Context menu for text slider.
		/// </summary>
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public ContextMenuStrip TextContextMenuStrip
		{
			get { return _textContextMenuStrip; }
			// Shown by OnMouseUp on a right click over the text background; ContextMenuStrip on
			// the base control is not involved.
			set { _textContextMenuStrip = value; }
		}

		/// <summary>
		/// Is use animation.
		/// </summary>
		[DefaultValue(true)]
		[Category("Appearance")]
		public bool IsUseAnimation
		{
			get { return _isUseAnimation; }
			// When false, AnimationStart raises the animated-changed event at once and
			// DrawAnimation draws only the selected item.
			set { _isUseAnimation = value; }
		}

		/// <summary>
		/// Type of animations.
		/// </summary>
		[DefaultValue(EAnimationType.Horizontal)]
		[Category("Appearance")]
		public EAnimationType AnimationType
		{
			get { return _animationType; }
			set { _animationType = value; }
		}
		
		/// <summary>
		/// Background color which removes if background is transparent.
		/// </summary>
		[DefaultValue(typeof(Color), "Transparent")]
		[Category("Appearance")]
		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
			}
		}

		/// <summary>
		/// Color showed at disabled state.
		/// </summary>
		[DefaultValue(typeof(Color), "DimGray")]
		[Category("Appearance")]
		public Color DisabledColor
		{
			get { return _disabledColor; }
			set
			{
				_disabledColor = value;
				// The disabled color is used only for text drawn while the control is disabled, so
				// an enabled control needs no repaint.
				if (!Enabled) Invalidate();
			}
		}

		#endregion

		#region Functional
		/// <summary>
		/// Selected item index.
		/// </summary>
		[Category("Data")]
		[DefaultValue(0)]
		public int SelectedIndex
		{
			get
			{
				// The getter clamps the stored index to the last position so removing items keeps
				// it in range; with an empty list this yields -1.
				if (_selectedIndex >= _items.Count) _selectedIndex = _items.Count - 1;
				return _selectedIndex;
			}
			set
			{
				// Out-of-range values are clamped instead of rejected: with 5 items, 9 becomes 4
				// and -3 becomes 0; with no items both clamps run and the result is -1.
				if (value < 0) value = 0;
				if (value >= _items.Count) value = _items.Count - 1;

				if (value == _selectedIndex) return;

				// The args carry the current index and the clamped target; whatever NewIndex holds
				// after the handlers run becomes the selection.
				var args = new SelectedIndexEventArgs(_selectedIndex, value);
				OnSelectedIndexChanging(args);
				if (args.Cancel) return;
				int oldIndex = _selectedIndex;
				_selectedIndex = args.NewIndex;
				
				// A negative old index means nothing was selected, so the previous index is set
				// equal to the new one; its setter then sees a difference of zero and starts no
				// slide.
				if (oldIndex >= 0)
				{
					PreviousIndex = oldIndex;
				} else
				{
					PreviousIndex = _selectedIndex;
				}

				// The change event fires before the repaint; the animated-changed event comes
				// later, when the slide finishes or at once when animation is off.
				OnSelectedIndexChanged();
				Invalidate();
			}
		}

		/// <summary>
		/// Returns selected item from <see cref="Items"/>.
		/// </summary>
		[Category("Data")]
		public object SelectedItem
		{
			get
			{
				return GetItemFromList(SelectedIndex);
			}
		}

		/// <summary>
		/// Returns selected item text.
		/// </summary>
		[Category("Data")]
		public string SelectedText
		{
			get
			{
				object m = SelectedItem;
				// An empty list or a null stored item yields an empty string rather than a null.
				if (m == null) return string.Empty;
				return m.ToString();
			}
		}

		/// <summary>
		/// Items list. Access to this property is only to init.
		/// </summary>
		[Category("Data")]
		[Description("Access to the Items only in Init appearance.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public List<object> Items
		{
			get { return _items; }
			set
			{
				// Assigning a list keeps the current index; the SelectedIndex getter clamps it to
				// the new count on the next read.
				if (value != null)
				{
					_items = value;
				} else
				{
					_items = new List<object>();
					// With the empty replacement list, -1 is clamped to 0 and then to Count - 1,
					// so the selection becomes -1.
					SelectedIndex = -1;
				}
				Invalidate();
				OnItemsReplaced();
			}
		}

		/// <summary>
		/// Text format with last item insertion.
		/// </summary>
		[Category("Data")]
		[DefaultValue("")]
		public string ItemFormat
		{
			get { return _itemFormat; }
			set
			{
				// Used as a composite format with the item text as argument {0}: "Item {0}" and
				// text "3" give "Item 3".
				_itemFormat = value;
				Invalidate();
				OnItemFormatChanged();
			}
		}

		/// <summary>
		/// Disables calling ToString on draw text item.
		/// </summary>
		[Category("Data")]
		[DefaultValue(false)]
		public bool IsCustomTextRepresentation
		{
			get { return _isCustomTextRepresentation; }
			set
			{
				// When true, the text starts empty instead of coming from IListMember.TextValue or
				// ToString; GetItemInfo handlers can still supply text.
				_isCustomTextRepresentation = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Disables showing teextshadow
		/// </summary>
		/// <returns></returns>
		[Category("Additional appearance")]
		[DefaultValue(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(true)]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		public bool TextShadowProviderDisabled
		{
			// Maps to IsDefault on the user provider; while true, GetCurrentShadowProvider ignores
			// that provider and uses the default one from the constructor or the applied skin.
			get { return _textShadowProvider.IsDefault; }
			set { _textShadowProvider.IsDefault = value; }
		}

		/// <summary>
		/// Returns default text shadow provider
		/// </summary>
		/// <returns></returns>
		[Category("Additional appearance")]
		[DefaultValue(typeof (TextShadowProvider), "Provider is empty")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		public TextShadowProvider TextShadowProvider
		{
			get { return _textShadowProvider; }
			set { _textShadowProvider = value; }
		}

		/// <summary>
		/// Previously selected item index.
		/// </summary>
		private int PreviousIndex
		{
			get { return _previousIndex; }
			set
			{
				// Setting this is what starts the slide: the sign of SelectedIndex minus the
				// stored value sets the direction, for example moving from 2 to 3 gives +1 and
				// from 3 to 2 gives -1.
				_previousIndex = value;

				int sign = Math.Sign(SelectedIndex - _previousIndex);
				if (sign != 0)
				{
					AnimationStart(sign);
				}
			}
		}

		private Size LeftButtonSize
		{
			// Button sizes come from the renderers' FinalSize, which UpdateSizeButtons sets; the
			// hit rectangles and the paint layout both rely on it.
			get { return _leftRenderer.FinalSize; }
		}

		private Size RightButtonSize
		{
			get { return _rightRenderer.FinalSize; }
		}

		private Rectangle LeftButtonRectangle
		{
			get
			{
				var rect = new Rectangle(Point.Empty, LeftButtonSize);
				return rect;
			}
		}

		private Rectangle RightButtonRectangle
		{
			get
			{
				// Right button is anchored to the right edge of the control: with Width 400 and a
				// button 90 wide it starts at x 310.
				const int RightEdge = 0;
				var m = RightButtonSize;
				var rect = new Rectangle(new Point(Width - m.Width - RightEdge, 0), m);
				return rect;
			}
		}

		private int TimerInterval
		{
			get { return _holdTimer.Interval; }
			set { _holdTimer.Interval = value; }
		}

		private bool IsPressed
		{
			// Pressed state is shared with hover state in one field; MouseDown here is what
			// OnMouseWheel and OnMouseDown check to suppress extra moves.
			get { return _hitAreaState == EButtonState.MouseDown;}
			set
			{
				if (value == IsPressed) return;
				if (value)
				{
					_hitAreaState = EButtonState.MouseDown;
					// The first move happens immediately on press; the hold timer then repeats it,
					// starting after the 500 ms initial interval.
					ProcessMouseClick();
					_lastClickTime = DateTime.Now;
					TimerInterval = TimerIntervalOnStart;
					_holdTimer.Start();
				}
				else
				{
					// On release the state returns to MouseOver if the mouse is still over some
					// region, otherwise to Normal, and auto-repeat stops.
					_hitAreaState = _hitArea == ETextSliderHitArea.None ? EButtonState.Normal : EButtonState.MouseOver;
					_holdTimer.Stop();
					Invalidate();
				}
			}
		}
		#endregion

		/// <summary>
		/// Clears list <see cref="Items"/>.
		/// </summary>
		public void ItemsClear()
		{
			// The stored index is left unchanged; the SelectedIndex getter clamps it to -1 on its
			// next read.
			_items.Clear();
			Invalidate();
		}

		/// <summary>
		/// Adds item to list <see cref="Items"/>.
		/// </summary>
		/// <param name="item"></param>
		public void ItemAdd(object item)
		{
			_items.Add(item);
			Invalidate();
		}

		/// <summary>
		/// Simulates click on control.
		/// </summary>
		public void PerformClickTextSlider()
		{
			if (!Enabled) return;
			throw new WarningException("This feature not implemented yet");
		}

		/// <summary>
		/// Moves control to the left (+1) or right (-1).
		/// </summary>
		/// <param name="sign"></param>
		public void PerformMove(int sign)
		{
			// Only the sign of the argument counts, so PerformMove(5) moves one step right; the
			// SelectedIndex setter clamps at both ends, so a move past the end leaves the index
			// where it was and raises nothing.
			SelectedIndex += Math.Sign(sign);
		}

		/// <summary>
		/// Simulates click on left button.
		/// </summary>
		public void PerformClickLeftButton()
		{
			if (!Enabled) return;
			PerformMove(-1);
		}

		/// <summary>
		/// Simulates click on right button.
		/// </summary>
		public void PerformClickRightButton()
		{
			if (!Enabled) return;
			PerformMove(1);
		}

		private void AnimationTimerOnTick(object sender, EventArgs args)
		{
			// Full travel distance is the content area's width for horizontal slides or its height
			// for vertical ones.
			int limit = _animationType == EAnimationType.Horizontal ? _textBackgroundRenderer.FinalSize.Width : _textBackgroundRenderer.FinalSize.Height;

			// Remaining ticks before the deadline, from the time left divided by the 10 ms timer
			// interval: 120 ms left gives 12 ticks.
			int estimatedSteps = (int)_animationEstimatedTime.Subtract(DateTime.Now).TotalMilliseconds/_animationTimer.Interval;

			if (estimatedSteps <= 0)
			{
				// Past the deadline the whole distance is added in one tick so the slide catches
				// up.
				_animationOffset += _animationSign*limit;
			}
			else
			{
				// Each tick covers an equal share of the distance still to go: with a 200 px area
				// and 12 ticks left, the offset moves by 16 px.
				_animationOffset += _animationSign*limit/estimatedSteps;
			}
			// Order is important
			if (Math.Abs(_animationOffset) > limit) AnimationStop();
			// Stopping first resets the offset to zero, so this repaint draws the final item in
			// place instead of one more shifted frame.
			Invalidate();
		}

		private void AnimationStart(int sign)
		{
			// No slide is run during a batch update or when animation is off; listeners still get
			// the animated-changed event at once.
			if (!IsUseAnimation || IsInit)
			{
				OnSelectedIndexAnimatedChanged();
				return;
			}
			_animationSign = sign;
			// A second change that arrives while a slide runs restarts the timing with the short
			// duration; the offset is not reset, so the slide continues from its current position.
			_animationEstimatedTime = DateTime.Now.AddMilliseconds(
				_needAnimation ? TimerAnimationShort : TimerAnimationLong);
			_needAnimation = true;
			_animationTimer.Start();
		}

		private void AnimationStop()
		{
			// The event is raised only if a slide was actually in progress, so the repeated calls
			// from DrawAnimation's early exit stay silent.
			bool needEvent = _needAnimation;
			_animationOffset = 0;
			_needAnimation = false;
			_animationTimer.Stop();
			if (needEvent) OnSelectedIndexAnimatedChanged();
		}

		private void DrawAnimation(Graphics graphics, Rectangle contentRectangle)
		{
			// Falls back to a still image when animation is off, nothing is moving, or either
			// index is out of range, such as before the first selection.
			if (!IsUseAnimation //animation not allowed of item position not changed
				|| (_animationOffset == 0 && !_needAnimation)

				|| SelectedIndex < 0
				|| PreviousIndex < 0 // not need animation at the beginning
				|| !(PreviousIndex < _items.Count)
				)
			{
				DrawItem(SelectedItem, contentRectangle, graphics);
				AnimationStop();
				return;
			}
			
			if (_animationType == EAnimationType.Horizontal)
			{
				// Old item moves against the direction of travel: at offset 50 in a horizontal
				// slide it is drawn 50 px to the left.
				graphics.TranslateTransform(-_animationOffset, 0);
			}
			else
			{
				graphics.TranslateTransform(0, -_animationOffset);
			}

			DrawItem(GetItemFromList(PreviousIndex), contentRectangle, graphics);

			// Draw current
			graphics.ResetTransform();
			if (_animationType == EAnimationType.Horizontal)
			{
				// New item starts one full area width away on the side it comes from: with sign
				// +1, width 200 and offset 50 it is drawn at +150, reaching 0 as the offset
				// reaches 200.
				graphics.TranslateTransform(-_animationOffset + _animationSign*_textBackgroundRenderer.FinalSize.Width, 0);
			}
			else
			{
				graphics.TranslateTransform(0, -_animationOffset + _animationSign*_textBackgroundRenderer.FinalSize.Height);
			}

			DrawItem(SelectedItem, contentRectangle, graphics);
			graphics.ResetTransform();
		}

		/// <summary>
		/// Skipped entirely when content is hidden or nothing is selected, so no slide frames are
		/// drawn then either.
		/// </summary>
		private void DrawContent(PaintEventArgs e, Rectangle contentRectangle)
		{
			if (!IsShowContent || SelectedItem == null) return;
			var area = contentRectangle;
            // Shrinks the area by 4 px on each side horizontally and 2 px vertically: a 220 by 40
            // area becomes 212 by 36.
            area.Inflate(-4, -2);
			// Clipping keeps the sliding items from drawing over the buttons while they move in
			// and out.
			e.Graphics.SetClip(area);
			DrawAnimation(e.Graphics, area);
			e.Graphics.ResetClip();
		}

	    private void DrawItem(object drawItem, Rectangle layoutRectangle, Graphics graphics)
	    {
	        // A PaintItemContent handler that sets Handled takes over drawing of this item
	        // entirely, skipping text, images and shadow.
	        var eventArgs = new AdvPaintEventArgs(drawItem, graphics, layoutRectangle);
			OnPaintItemContent(eventArgs);
			if (eventArgs.Handled) return;

		    // Items implementing IListMember supply their own text, image, padding and image
		    // offset; other objects contribute only their ToString text.
		    var listMember = drawItem as IListMember;

			string itemText = string.Empty;
			if (!IsCustomTextRepresentation)
				itemText = listMember != null ? listMember.TextValue : drawItem.ToString();
			
	        Image itemImage = null;
	        if (listMember != null) itemImage = listMember.ImageValue;
	        Padding padding = TextPadding;
	        if (listMember != null)
	            if (listMember.TextPadding.HasValue)
	                padding = listMember.TextPadding.Value;

	        var m = ImageOffset;
	        if (listMember != null)
	            if (listMember.ImageOffset.HasValue)
	                m = listMember.ImageOffset.Value;

			// GetItemInfo handlers receive the gathered values and can substitute text and image;
			// NewText and NewImage are read back afterwards.
			var e = new ListMemberEventArgs(drawItem, itemText, itemImage, padding, m);
			OnGetItemInfo(e);

		    itemText = e.NewText ?? string.Empty;
			if (!string.IsNullOrEmpty(ItemFormat))
				itemText = string.Format(ItemFormat, itemText);
			
			itemImage = e.NewImage;

			TextShadowProvider provider = GetCurrentShadowProvider();

			Font font = ContentFont ?? Font;
	        // Measured width is used only to place the images beside the centered text, not for
	        // the text layout itself.
	        var size = graphics.MeasureString(itemText, font, layoutRectangle.Width);

	        if (itemImage != null)
	        {

				//drawing of the image
				layoutRectangle.Location = new Point(layoutRectangle.X + itemImage.Width/2, layoutRectangle.Y);
				// Image sits 3 px left of the centered text: with layout X 110, width 200, text 60
				// wide and image 20 wide, x is 110 + 100 - 30 - 20 - 3 = 157 before the offset.
				var layoutImage =
					new Rectangle((int) (layoutRectangle.X + layoutRectangle.Width/2f - size.Width/2f - itemImage.Width - 3 + m.X),
					              (int) (layoutRectangle.Y + layoutRectangle.Height/2f - itemImage.Height/2f + m.Y),
					              itemImage.Width, itemImage.Height);
				graphics.DrawImage(itemImage, layoutImage,
					0, 0, itemImage.Width, itemImage.Height,
					GraphicsUnit.Pixel, GetNeededImageAttributes());
			}

	        var layoutText = new Rectangle(layoutRectangle.Left + padding.Left, layoutRectangle.Top + padding.Top,
				layoutRectangle.Width - padding.Horizontal, layoutRectangle.Height - padding.Vertical);

			bool isImageRightDisabled;
			var imageRight = GetNeededImageRight(out isImageRightDisabled);
			if (imageRight!=null)
			{
				// Narrowing by half the right image's width shifts the computed center left so the
				// text and right image are balanced; the text rectangle was built earlier and is
				// not affected.
				layoutRectangle.Size = new Size(layoutRectangle.Width - imageRight.Width/2, layoutRectangle.Height);
				// Right image sits 3 px to the right of the centered text, moved by
				// ImageRightOffset.
				var imageRightRect = new Rectangle((int) (layoutRectangle.X + layoutRectangle.Width/2f + size.Width/2f +
				                                          3 + _imageRightOffset.X),
				                                   layoutRectangle.Y + layoutRectangle.Height/2 - imageRight.Height/2 +
				                                   _imageRightOffset.Y,
				                                   imageRight.Width, imageRight.Height);
				graphics.DrawImage(imageRight, imageRightRect,
				                   0, 0, imageRight.Width, imageRight.Height,
				                   GraphicsUnit.Pixel, GetNeededImageAttributes(isImageRightDisabled));
			}

			if (provider != null && provider.UseShadow)
			{
				// Shadow is drawn first with the same font, rectangle and format so the text drawn
				// next lands on top of it.
				provider.DrawShadow(graphics, itemText, font, layoutText, _textFormat);
			}

			using (var brush = new SolidBrush(Enabled ? ForeColor : DisabledColor))
			{
				graphics.DrawString(itemText, font, brush, layoutText, _textFormat);
			}
		}

		private Image GetNeededImageRight(out bool isImageRightDisabled)
		{
			isImageRightDisabled = false;
			Image img = ImageRight;
			// The disabled variant replaces the normal image only when the control is disabled and
			// one was supplied; the out flag tells the caller not to gray it again.
			if (!Enabled && ImageRightDisabled!=null)
			{
				img = ImageRightDisabled;
				isImageRightDisabled = true;
			}
			return img;
		}

		private ImageAttributes GetNeededImageAttributes()
		{
			return GetNeededImageAttributes(false);
		}

		private ImageAttributes GetNeededImageAttributes(bool isImageAlreadyDisabled)
		{
			// Disabled images are grayed by a matrix in which each output color channel takes one
			// third of each input channel; the attributes are built once and cached in a static
			// field shared by all instances.
			if (!Enabled && !isImageAlreadyDisabled)
			{
				if (_imageAttributesDisabled == null)
				{
					_imageAttributesDisabled = new ImageAttributes();
					var colorMatrix = new ColorMatrix();
					colorMatrix.Matrix00 = 0.33333334f;
					colorMatrix.Matrix01 = 0.33333334f;
					colorMatrix.Matrix02 = 0.33333334f;
					colorMatrix.Matrix10 = 0.33333334f;
					colorMatrix.Matrix11 = 0.33333334f;
					colorMatrix.Matrix12 = 0.33333334f;
					colorMatrix.Matrix20 = 0.33333334f;
					colorMatrix.Matrix21 = 0.33333334f;
					colorMatrix.Matrix22 = 0.33333334f;
					_imageAttributesDisabled.SetColorMatrix(colorMatrix);
				}
				return _imageAttributesDisabled;
			}
			return _imageAttributesNormal;
		}

		private TextShadowProvider GetCurrentShadowProvider()
		{
			TextShadowProvider provider = null;
			// The user-configured provider wins unless it is flagged as default; otherwise the
			// skin's provider or the one built in the constructor is used.
			if (_textShadowProvider != null && !_textShadowProvider.IsDefault)
			{
				provider = _textShadowProvider;
			}
			else if (_defaultTextShadowProvider != null)
			{
				provider = _defaultTextShadowProvider;
			}

			return provider;
		}

		private object GetItemFromList(int index)
		{
			if (index < 0 || index > _items.Count) return null;
			return _items[index];
		}

		private void HoldTimerOnTick(object sender, EventArgs e)
		{
			// Each tick repeats the press; the interval then shrinks linearly from 500 ms toward
			// 40 ms over 1300 ms of holding: 650 ms after the press it is 500 + (40 - 500) * 0.5 =
			// 270 ms.
			ProcessMouseClick();
			// Once the fastest interval is reached it is kept until release, so the time
			// computation is skipped.
			if (TimerInterval == TimerIntervalOnLongPress) return;
			TimeSpan span = DateTime.Now.Subtract(_lastClickTime);
			if (span.TotalMilliseconds > TimerToLongPressMilliseconds)
			{
				TimerInterval = TimerIntervalOnLongPress;
			}
			else
			{
				TimerInterval = (int)(TimerIntervalOnStart + (TimerIntervalOnLongPress - TimerIntervalOnStart) * (span.TotalMilliseconds / TimerToLongPressMilliseconds));
			}
		}
		
		private void TextShadowProviderOnPropertyChanged(object sender, EventArgs e)
		{
			Invalidate();
		}

		private ETextSliderHitArea GetHitArea(Point mouseLocation)
		{
			ETextSliderHitArea hitArea = ETextSliderHitArea.None;
			// Left button is tested first, then the right button, so where the two rectangles
			// overlap on a narrow control the left button wins.
			Rectangle rect = LeftButtonRectangle;
			if (rect.Contains(mouseLocation))
			{
				hitArea = ETextSliderHitArea.LeftButton;
			}
			else
			{
				rect = RightButtonRectangle;
				if (rect.Contains(mouseLocation))
				{
					hitArea = ETextSliderHitArea.RightButton;

				}else if (ClientRectangle.Contains(mouseLocation))
				{
                    hitArea = ETextSliderHitArea.TextBackground;
				}
			}
			return hitArea;
		}

		private void ProcessMouseClick()
		{
			switch (_hitArea)
			{
				case ETextSliderHitArea.LeftButton:
					PerformMove(-1);
					break;
				case ETextSliderHitArea.RightButton:
					PerformMove(+1);
					break;
				case ETextSliderHitArea.TextBackground:
					// Background clicks only repaint, so the pressed background state becomes
					// visible when IsBackgroundInteractive is set.
					Invalidate();
					break;
			}
			// The click event is raised for every hit area, including None, and on every
			// hold-timer repeat.
			OnOwnMouseClick(new OwnMouseClickArgs(_hitArea));
		}

		private void UpdateSizeButtons()
		{
			if (IsInit) return;
			var gr = CreateGraphics();
			// Each button's text may wrap to at most half the control width when measured.
			int availableSize = Width/2;
			Font m = ButtonsFont ?? ContentFont;
			int leftWidth = (int) (gr.MeasureString(TextLeft, m, availableSize, _stringFormatDefault).Width + TextPaddingLeft.Horizontal);
			int rightWidth = (int) (gr.MeasureString(TextRight, m, availableSize, _stringFormatDefault).Width + TextPaddingRight.Horizontal);
			// Both buttons get the same width, the larger of the two measured texts plus padding,
			// and never less than the skin image width: texts of 40 and 30 px with 40 px padding
			// give 80, raised to 90 if the image is 90 wide.
			int width = Math.Max(leftWidth, rightWidth);

			_leftRenderer.FinalSize =
				new Size(Math.Max(width, _leftRenderer.StateSize.Width), Height);
			_rightRenderer.FinalSize =
				new Size(Math.Max(width, _rightRenderer.StateSize.Width), Height);

			UpdateSizes();
		}

		private void UpdateSizes()
		{
			if (IsInit) return;
			// Content area takes what the buttons leave: a 400 px control with two 90 px buttons
			// gets 220 px, and the glass overlay is kept the same size.
			_textBackgroundRenderer.FinalSize =
				new Size(Width - _leftRenderer.FinalSize.Width - _rightRenderer.FinalSize.Width, Height);
			if (_glassRenderer != null) _glassRenderer.FinalSize =
				_textBackgroundRenderer.FinalSize;
			Invalidate();
		}

		internal void ResetToDefaulHeight()
		{

		}

		private void UpdateVerticalResizeBlock()
		{
			int newSize = 0;
			// Locks the height to the skin image height taken from the left renderer, or from the
			// right renderer if there is no left one; width stays free between 30 and 10000 px.
			if (IsBlockVerticalResizing)
			{
				if (_leftRenderer != null)
				{
					newSize = _leftRenderer.StateSize.Height;
				}
				else
				{
					if (_rightRenderer != null)
					{
						newSize = _rightRenderer.StateSize.Height;
					}
				}
			}

			if (newSize != 0)
			{
				MaximumSize = new Size(10000, newSize);
				MinimumSize = new Size(30, newSize);
			}
			else
			{
				// Size.Empty removes both limits, so vertical resizing is allowed again.
				MaximumSize = Size.Empty;
				MinimumSize = Size.Empty;
			}
		}

		#region Overrides methods

	    protected override Size DefaultSize
	    {
		    get
			{
				int height = 50;
				// Falls back to 50 px while _leftRenderer is still null, which covers reads of
				// DefaultSize before the constructor has created the renderers.
				if (_leftRenderer != null) height = _leftRenderer.StateSize.Height;
				return new Size(400, height);
			} 
	    }

	    protected override void OnPaint(PaintEventArgs e)
		{
			// Nothing is drawn during a batch update, because sizes are recalculated only in
			// EndInit.
			if (IsInit) return;
			base.OnPaint(e);
			QualityManager.PrepareGraphics(e.Graphics);

			// this activates state of disabling
			var stateL = EButtonState.Normal;
			// stateRight drives the left button image and is disabled at index 0; stateMid drives
			// the right button and is disabled at the last index, so an empty list disables both.
			var stateRight = (SelectedIndex > 0) ? EButtonState.Normal : EButtonState.Disabled;
			var stateMid = (SelectedIndex < _items.Count - 1) ? EButtonState.Normal : EButtonState.Disabled;

			if (!Enabled)
			{
				const EButtonState disabled = EButtonState.Disabled;
				stateMid = disabled;
				stateRight = disabled;
				stateL = disabled;
			}
			else
			{
				// Hover and press states are applied only to buttons that are not disabled at a
				// list end, and to the background only when it is interactive.
				switch (_hitArea)
				{
					case ETextSliderHitArea.LeftButton:
						// order is important
						if (stateRight != EButtonState.Disabled) stateRight = _hitAreaState;
						break;
					case ETextSliderHitArea.RightButton:
						// order is important
						if (stateMid != EButtonState.Disabled) stateMid = _hitAreaState;
						break;
					case ETextSliderHitArea.TextBackground:
						// order is important

						if (IsBackgroundInteractive) stateL = _hitAreaState;
						break;
				}
			}

			Image textBck = _textBackgroundRenderer.GetFinalImage(stateL);
			Image left = _leftRenderer.GetFinalImage(stateRight);
			Image right = _rightRenderer.GetFinalImage(stateMid);

			// draw background
			var contentRectangle = new Rectangle(left.Width, 0, textBck.Width, textBck.Height);
			e.Graphics.DrawImage(textBck, contentRectangle);
			
			// draw left button
			var leftRectangle = new Rectangle(0, 0, left.Width, left.Height);
			e.Graphics.DrawImage(left, leftRectangle);
			DrawButtonText(e.Graphics, TextLeft, leftRectangle, TextPaddingLeft, stateRight);

			// draw right button
			var rightRect = new Rectangle(Width - right.Width, 0, right.Width, right.Height);
			e.Graphics.DrawImage(right, rightRect);
			DrawButtonText(e.Graphics, TextRight, rightRect, TextPaddingRight, stateMid);

			// draw content (image and text)
			DrawContent(e, contentRectangle);

			// draw glass
			if (IsShowGlass && _glassRenderer != null)
			{
				e.Graphics.DrawImage(_glassRenderer.GetFinalImage(), contentRectangle);
			}
		}

		private void DrawButtonText(Graphics graphics, string buttonText, Rectangle rectFit, Padding padding, EButtonState buttonState)
		{

			Font font = ButtonsFont;
			// Text color starts from ButtonsColor or ForeColor and is then overridden per state
			// when the matching state color is set; disabled always uses a disabled color.
			var color = ButtonsColor ?? ForeColor;
			if (font == null) font = ContentFont;


			switch (buttonState)
			{
				case EButtonState.MouseOver:
					if (ButtonsHighlightedColor != null) color = ButtonsHighlightedColor.Value;
					break;
				case EButtonState.MouseDown:
					if (ButtonsPressedColor != null) color = ButtonsPressedColor.Value;
					break;
				case EButtonState.Disabled:
					color = ButtonsDisabledColor != null ? ButtonsDisabledColor.Value : DisabledColor;
					break;
			}

			var textRect = new Rectangle(rectFit.Left + padding.Left, rectFit.Top + padding.Top, 
				rectFit.Width - padding.Horizontal, rectFit.Height - padding.Vertical);
			using (var brush = new SolidBrush(color))
			{
				graphics.DrawString(buttonText, font, brush, textRect, _stringFormatTypographic);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			ETextSliderHitArea oldHitArea = _hitArea;
			// Repaint only when the region under the mouse changes, so moving within one button
			// causes no extra painting.
			_hitArea = GetHitArea(e.Location);
			if (_hitArea != oldHitArea)
			{
                // While pressed, the state stays MouseDown, so dragging from one button onto the
                // other repeats moves for the region now under the mouse.
                if (!IsPressed) _hitAreaState = EButtonState.MouseOver;
                Invalidate();
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			// Entering with the left button already held counts as a press; otherwise any leftover
			// pressed state is cleared.
			if (Control.MouseButtons == MouseButtons.Left && Enabled)
			{
				_hitAreaState = EButtonState.MouseDown;
				IsPressed = true;
			}
			else
			{
				IsPressed = false;
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			// Performing mouse wheel move where allowed
			if (Enabled && _hitAreaState != EButtonState.MouseDown) PerformMove(-Math.Sign(e.Delta));
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Only a left press on some region starts pressing; a press outside all regions, or a
			// second press while one is held, is ignored.
			if (Enabled && _hitArea != ETextSliderHitArea.None && _hitAreaState != EButtonState.MouseDown && ((e.Button & MouseButtons.Left) != 0))
			{
				IsPressed = true;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (_hitAreaState == EButtonState.MouseDown && ((e.Button & MouseButtons.Left)!=0))
			{
				IsPressed = false;
			}

			// Right button release over the text background opens the text context menu at the
			// mouse position in screen coordinates.
			if (_hitArea == ETextSliderHitArea.TextBackground && ((e.Button & MouseButtons.Right)!=0) && TextContextMenuStrip!=null)
			{
				TextContextMenuStrip.Show(PointToScreen(e.Location));
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			// Leaving clears the hit region before IsPressed is reset, so the released state comes
			// out as Normal and auto-repeat stops.
			_hitArea = ETextSliderHitArea.None;
			IsPressed = false;
			Invalidate();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Content area and glass follow the new width; the button widths themselves are not
			// remeasured here.
			UpdateSizes();
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			Invalidate();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Base handlers run first; if one marks the key handled, the slider does not move.
			base.OnKeyDown(e);
			if (e.Handled || !Enabled) return;
			switch (e.KeyCode)
			{
				case Keys.Left:
					PerformClickLeftButton();
					break;

				case Keys.Right:
					PerformClickRightButton();
					break;
			}
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			Keys keyCode = keyData & Keys.KeyCode;
			// Returning false for the four arrow keys keeps them from being used for focus
			// navigation, so Left and Right reach OnKeyDown; other keys keep the default handling.
			if (keyCode != Keys.Left && keyCode != Keys.Right && keyCode != Keys.Up && keyCode != Keys.Down)
				return base.ProcessDialogKey(keyData);
		    return false;
		}
		#endregion

		#region Skinning support properties and methods

		/// <summary>
		/// Type which is using in serialization.
		/// </summary>
		[Category("Skin Properties")]
        [Browsable(true)]
        [DefaultValue(ESkinControlType.TextSlider)]
        public ESkinControlType SkinControlType
        {
            get { return _skinControlType; }
            set { _skinControlType = value; }
        }

		/// <summary>
		/// Custom type which is using when <see cref="SkinControlType"/> is <see cref="ESkinControlType.Custom"/>.
		/// </summary>
		[Category("Skin Properties")]
        [Browsable(true)]
        [DefaultValue("")]
        public string CustomSkinControlType
        {
            get { return _customSkinControlType; }
            set { _customSkinControlType = value; }
        }

		/// <summary>
		/// If true, we may apply skin to this control.
		/// </summary>
		[Browsable(true)]
        [DefaultValue(true)]
        [Category("Skin Properties")]
        public bool IsSkinAllowed
        {
            get { return _isSkinAllowed; }
            set { _isSkinAllowed = value; }
        }

		/// <summary>
		/// Applies skin <paramref name="skinControl"/> for this control.
		/// </summary>
		/// <param name="skinControl"></param>
		public void ApplySkin(AdvancedSkinControl skinControl)
		{
			// Any skin that is not a text-slider skin is ignored; otherwise every setting is
			// applied inside a batch update so painting and resizing wait until EndInit.
			var skin = skinControl as AdvancedSkinTextSlider;
			if (skin != null)
			{
				BeginInit();
				if (skin.TextBackgroundRenderer != null)
				{
					_textBackgroundRenderer.DefaultSkinImage = skin.TextBackgroundRenderer.DefaultSkinImage;
					_textBackgroundRenderer.ControlName = skin.ControlName;
					_textBackgroundRenderer.SetNotResizedItems(skin.TextBackgroundRenderer);
				}

				if (skin.LeftRenderer != null)
				{
					_leftRenderer.DefaultSkinImage = skin.LeftRenderer.DefaultSkinImage;
					// Suffixes L, R and G match the names given to the renderers in the
					// constructor.
					_leftRenderer.ControlName = skin.ControlName + "L";
					_leftRenderer.SetNotResizedItems(skin.LeftRenderer);
					_leftRenderer.ResetDefaultFinalSize();
					// With the height locked, the control takes the new left image's height and
					// the size limits follow it.
					if (IsBlockVerticalResizing) Height = _leftRenderer.StateSize.Height;
					UpdateVerticalResizeBlock();
				}

				if (skin.TextPaddingLeft != null) TextPaddingLeft = skin.TextPaddingLeft.Value;

				if (skin.RightRenderer != null)
				{
					_rightRenderer.DefaultSkinImage = skin.RightRenderer.DefaultSkinImage;
					_rightRenderer.ControlName = skin.ControlName + "R";
					_rightRenderer.SetNotResizedItems(skin.RightRenderer);
					_rightRenderer.ResetDefaultFinalSize();
				}
				if (skin.TextPaddingRight != null) TextPaddingRight = skin.TextPaddingRight.Value;

				if (skin.GlassRenderer != null)
				{
					_glassRenderer.DefaultSkinImage = skin.GlassRenderer.DefaultSkinImage;
					_glassRenderer.ControlName = skin.ControlName + "G";
					_glassRenderer.SetNotResizedItems(skin.GlassRenderer);
				}

				if (skin.TextShadowProvider != null)
				{
					_defaultTextShadowProvider = skin.TextShadowProvider;
				}

				if (skin.ForeColor != null) ForeColor = skin.ForeColor.Value;
				if (skin.BackColor != null) BackColor = skin.BackColor.Value;
				if (skin.DisabledColor != null) DisabledColor = skin.DisabledColor.Value;
				if (skin.ButtonsColor != null) ButtonsColor = skin.ButtonsColor.Value;
				if (skin.ButtonsHighlightedColor != null) ButtonsHighlightedColor = skin.ButtonsHighlightedColor.Value;
				if (skin.ButtonsPressedColor != null) ButtonsPressedColor = skin.ButtonsPressedColor.Value;
				if (skin.ButtonsDisabledColor != null) ButtonsDisabledColor = skin.ButtonsDisabledColor.Value;
				if (skin.ContentFont != null) ContentFont = skin.ContentFont;
				if (skin.ButtonsFont != null) ButtonsFont = skin.ButtonsFont;

				// Returns at once because the batch update is still open; the sizes are actually
				// recalculated by EndInit through UpdateSizeButtons.
				UpdateSizes();
				EndInit();
			}
		}

		#endregion
        
        #region IAdvancedControl implementation
		/// <summary>
		/// Starts batch update (enables <see cref="IsInit"/> check).
		/// </summary>
		public void BeginInit()
		{
			_isInit = true;
		}

		/// <summary>
		/// Ends batch update (disables <see cref="IsInit"/> check).
		/// </summary>
		public void EndInit()
		{
			_isInit = false;
			// When items exist but nothing is selected, index 0 is offered through the changing
			// event; if accepted it is set directly, skipping the slide, and the animated-changed
			// and changed events are raised in that order.
			if (_items.Count > 0 && SelectedIndex < 0)
			{
				var a = new SelectedIndexEventArgs(SelectedIndex, 0);
				OnSelectedIndexChanging(a);
				if (!a.Cancel)
				{
					_selectedIndex = a.NewIndex;
					OnSelectedIndexAnimatedChanged();
					OnSelectedIndexChanged();
				}
			}
			// Performs the measuring and sizing deferred during the batch update, then repaints.
			UpdateSizeButtons();
		}

		/// <summary>
		/// If true we are initializing this control (controls batch update in process).
		/// </summary>
		[Browsable(false)]
		public bool IsInit { get { return _isInit; } }
		#endregion

		#region Private fields and constants
		private const int TimerIntervalOnStart = 500;
		private const int TimerIntervalOnLongPress = 40;
		private const int TimerToLongPressMilliseconds = 1300;
		private static readonly ImageAttributes _imageAttributesNormal = new ImageAttributes();
		private EAnimationType _animationType;
		private bool _isBackgroundInteractive;
		private bool _isShowContent = true;
		private bool _isShowGlass = true;
		private bool _isBlockVerticalResizing = true;
		private ContentAlignment _textAlign = ContentAlignment.MiddleCenter;
		private Font _contentFont;
		private Font _buttonsFont;
		private Color? _buttonsColor;
		/// <summary>
		/// Highlighted and pressed button text default to black; the other button colors default to
		/// null and fall back as described in DrawButtonText.
		/// </summary>
		private Color? _buttonsHighlightedColor = Color.Black;
		private Color? _buttonsPressedColor = Color.Black;
		private Color? _buttonsDisabledColor;

		private List<object> _items = new List<object>();
		private int _selectedIndex;

		private bool _isCustomTextRepresentation;
		private Color _disabledColor = Color.DimGray;

		private string _itemFormat = string.Empty;
		private string _textLeft;
		private string _textRight;

		private Image _imageRight;
		private Image _imageRightDisabled;
		// Need not to serialize
		[NonSerialized]
		private ContextMenuStrip _textContextMenuStrip;

		private bool _isUseAnimation = true;

		private Padding _textPaddingLeft = new Padding(35, 2, 5, 2);
		private Padding _textPaddingRight = new Padding(5, 2, 35, 2);
		private Padding _textPadding = new Padding(0);
		private Point _imageOffset = Point.Empty;
		private Point _imageRightOffset = Point.Empty;
		private StringFormat _textFormat = new StringFormat(StringFormat.GenericDefault); // valid only under typographic
		private readonly AdvancedStatesImageRenderer _textBackgroundRenderer;
		private readonly AdvancedStatesImageRenderer _leftRenderer;
		private readonly AdvancedStatesImageRenderer _rightRenderer;
		private readonly AdvancedImageRenderer _glassRenderer;
		private TextShadowProvider _textShadowProvider;
		private TextShadowProvider _defaultTextShadowProvider;

		private string _customSkinControlType = string.Empty;
		private ESkinControlType _skinControlType = ESkinControlType.TextSlider;
		private bool _isSkinAllowed = true;

		/// <summary>
		/// Built lazily by GetNeededImageAttributes and shared by all instances, as is the normal
		/// attributes instance above.
		/// </summary>
		private static ImageAttributes _imageAttributesDisabled;
		private DateTime _lastClickTime;
		private bool _isInit;
		private ETextSliderHitArea _hitArea = ETextSliderHitArea.None;
		private EButtonState _hitAreaState = EButtonState.Normal;
		/// <summary>
		/// Drives auto-repeat while a button is held; its interval is changed on every tick by
		/// HoldTimerOnTick.
		/// </summary>
		private readonly Timer _holdTimer;
		private int _previousIndex;
		/// <summary>
		/// True while a slide is running; it selects the short duration for the next change and
		/// makes AnimationStop raise the finished event.
		/// </summary>
		private bool _needAnimation;
		private readonly Timer _animationTimer;
		private int _animationOffset; // [-W, W]
		private int _animationSign; // [-1, 1]
		private DateTime _animationEstimatedTime = DateTime.MinValue;

		// string format for common buttons
		private readonly StringFormat _stringFormatDefault;
		// string format for text in which space symbols are important
		private readonly StringFormat _stringFormatTypographic;

		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public AdvancedTextSlider()
		{
			// User painting with double buffering lets the whole control be drawn in OnPaint
			// without flicker; the second call makes it focusable for the arrow keys and allows a
			// transparent background.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
					 | ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor, true);
			// Runs the TextAlign setter so _textFormat gets its alignment and ellipsis trimming
			// before the first paint.
			TextAlign = ContentAlignment.MiddleCenter;

			_contentFont = new Font("Arial", 12, FontStyle.Bold);
			_buttonsFont = new Font("Arial", 12, FontStyle.Bold);

			_stringFormatDefault = new StringFormat(StringFormat.GenericDefault);
			_stringFormatDefault.Alignment = StringAlignment.Center;
			_stringFormatDefault.LineAlignment = StringAlignment.Center;
			_stringFormatDefault.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

			_stringFormatTypographic = new StringFormat(StringFormat.GenericTypographic);
			_stringFormatTypographic.Alignment = StringAlignment.Center;
			_stringFormatTypographic.LineAlignment = StringAlignment.Center;
			_stringFormatTypographic.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

			_textBackgroundRenderer = new AdvancedStatesImageRenderer
				{
					ControlName = ESkinControlType.TextSlider.ToString()
				};
			_leftRenderer = new AdvancedStatesImageRenderer
				{
					ControlName = ESkinControlType.TextSlider + "L"
				};
			_rightRenderer = new AdvancedStatesImageRenderer
				{
					ControlName = ESkinControlType.TextSlider + "R"
				};
			_glassRenderer = new AdvancedImageRenderer
				{
					ControlName = ESkinControlType.TextSlider + "G"
				};
			// Only in design mode are the built-in images loaded, each with fixed start and end
			// widths registered through NotResizedItem; at run time the images are expected to
			// arrive through ApplySkin.
			if (UIEnvironment.DesignMode)
			{
				_textBackgroundRenderer.DefaultSkinImage = Properties.Resources.TSBackground;
				_textBackgroundRenderer.NotResizedDefaultHorizontalItems.Add(new NotResizedItem(5, ENotResizedPart.Start));
				_textBackgroundRenderer.NotResizedDefaultHorizontalItems.Add(new NotResizedItem(5, ENotResizedPart.End));
				_leftRenderer.DefaultSkinImage = Properties.Resources.TSLeft;
				_leftRenderer.NotResizedDefaultHorizontalItems.Add(new NotResizedItem(44, ENotResizedPart.Start));
				_leftRenderer.NotResizedDefaultHorizontalItems.Add(new NotResizedItem(2, ENotResizedPart.End));
				_leftRenderer.ResetDefaultFinalSize();

				_rightRenderer.DefaultSkinImage = Properties.Resources.TSRight;
				_rightRenderer.NotResizedDefaultHorizontalItems.Add(new NotResizedItem(2, ENotResizedPart.Start));
				_rightRenderer.NotResizedDefaultHorizontalItems.Add(new NotResizedItem(44, ENotResizedPart.End));
				_rightRenderer.ResetDefaultFinalSize();
				_glassRenderer.DefaultSkinImage = Properties.Resources.TSBackgroundGlass;
				_glassRenderer.NotResizedDefaultHorizontalItems.Add(new NotResizedItem(15, ENotResizedPart.Start));
				_glassRenderer.NotResizedDefaultHorizontalItems.Add(new NotResizedItem(15, ENotResizedPart.End));
				UpdateSizes();
			}

			BackColor = Color.Transparent;
			UpdateVerticalResizeBlock();

			// Built-in shadow used when the skin supplies none and the user provider is flagged
			// default: gray, one pixel down and right.
			_defaultTextShadowProvider = new TextShadowProvider();
			_defaultTextShadowProvider.PropertyChanged += TextShadowProviderOnPropertyChanged;
			_defaultTextShadowProvider.UseShadow = true;
			_defaultTextShadowProvider.ShadowOpaque = 100;
			_defaultTextShadowProvider.ShadowColor = Color.DimGray;
			_defaultTextShadowProvider.ShadowOffset = new Point(1, 1);

			_textShadowProvider = new TextShadowProvider();
			// Changes to either provider repaint the control through the same handler.
			_textShadowProvider.PropertyChanged += TextShadowProviderOnPropertyChanged;

			_holdTimer = new Timer();
			_holdTimer.Tick += HoldTimerOnTick;
			TimerInterval = TimerIntervalOnStart;

			_animationTimer = new Timer();
			// Ten milliseconds per animation tick; AnimationTimerOnTick divides the remaining time
			// by this interval to get the number of steps left.
			_animationTimer.Interval = 10;
			_animationTimer.Tick += AnimationTimerOnTick;
		}
	}
}
