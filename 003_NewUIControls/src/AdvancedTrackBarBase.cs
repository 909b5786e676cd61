using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.ComponentModel.Design;
using NewUIControls;
using NewUIControls.Design;
using NewUIControls.SkinComponents;
using NewUIControls.SkinRenderers;

namespace NewUIControls
{
	/// <summary>
	/// Do not use this control. It is a base class for inheriting TrackBar skin support.
	/// </summary>
    [Designer(typeof(AdvancedTrackBarDesigner))]
    public abstract class AdvancedTrackBarBase : Control, ISupportInitialize, IAdvancedControl
	{
		#region Private Fields
		/// <summary>
		/// Not read in this class; derived classes may use it.
		/// </summary>
		const float TrackerSizeMultiplier = 0.75f;
		const float TickImageLengthMultiplier = 0.7f;

		#region TrackBar Properties

		private int _allowedMaximum = 10;
		private bool _isUseAllowedRegion = false;
		private bool _isUseMouseSnap = false;
		private int _allowedMinimum = 0;
		private int _maximum = 10;
		private int _minimum = 0;
		private int _value = 0;
		private int _tickFrequency = 1;
		private int _smallChange = 1;
		private int _largeChange = 5;
		
		#endregion
		#region TrackBar Appearance

		private float _ticksLengthMultiplier = 0.25f;
		private TickStyle _tickStyle = TickStyle.BottomRight;
		private Color _ticksColor = Color.FromArgb(109, 109, 109);
		private int _tickPositionOffset = 0;
		private bool _showTicksBaseLine = true;
		private bool _showTrackerWhenDisabled = true;
		private Padding _trackerPadding = new Padding(0);
		private Padding _trackBackgroundPadding = new Padding(2);

		#endregion
		#region Private variables

		protected readonly AdvancedImageRenderer _trackBackgroundRenderer;
		protected readonly AdvancedStatesImageRenderer _trackerRenderer;
		private enum ETrackBarHitArea
		{
			None, Tracker, BeforeTracker, AfterTracker
		}
		private Graphics _paintGraphics;
		/// <summary>
		/// While true, the hit test reports the tracker wherever the pointer is inside the client
		/// area, so the thumb keeps its pushed look even when the pointer moves faster than the
		/// thumb.
		/// </summary>
		private bool _isGriped = false;
		/// <summary>
		/// While true, OnPaint draws nothing; BeginInit and EndInit toggle it so that several
		/// property changes produce a single repaint.
		/// </summary>
		private bool _isInit = false;
		private ETrackBarHitArea _lastHitArea = ETrackBarHitArea.None;
		/// <summary>
		/// Last pointer coordinate along the track (X for horizontal, Y for vertical) that moved
		/// the thumb; repeated moves on the same coordinate are ignored while dragging.
		/// </summary>
		private int _lastMovingPosition;

		#endregion

		#endregion
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="NewUIControls.AdvancedTrackBarBase"/> class.
		/// </summary>
		public AdvancedTrackBarBase()
		{
			// UserPaint with double buffering avoids flicker, and Selectable lets the control take
			// focus for keyboard and wheel input.
			SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.Selectable, true);

			_trackBackgroundRenderer = new AdvancedImageRenderer();
			// Repaints when the track renderer asks for it.
			_trackBackgroundRenderer.RaisedForceRedraw += TrackBackgroundRendererOnRaisedForceRedraw;
			_trackerRenderer = new AdvancedStatesImageRenderer();
			BackColor = Color.Transparent;
		}
		#endregion

		#region Public events

		/// <summary>
		/// Raises when the Value property is changed.
		/// </summary>
		[Category("Advanced")]
		public event EventHandler ValueChanged;
		/// <summary>
		/// Raises when the Minimum property is changed.
		/// </summary>
		[Category("Advanced")]
		public event EventHandler MinimumChanged;
		/// <summary>
		/// Raises when the Maximum property is changed.
		/// </summary>
		[Category("Advanced")]
		public event EventHandler MaximumChanged;
		/// <summary>
		/// Raises when value change is not allowed because of AllowedMinimum and AllowedMaximum property values.
		/// </summary>
		[Category("Advanced")]
		public event EventHandler ValueInForbiddenRegion;
		#endregion
		#region Protected event raising methods
		/// <summary>
		/// Raises the <see cref="E:ValueInForbiddenRegion"/> event.
		/// </summary>
		protected virtual void OnValueInForbiddenRegion()
		{
			if (ValueInForbiddenRegion != null) ValueInForbiddenRegion(this, EventArgs.Empty);
		}
		/// <summary>
		/// Raises the <see cref="E:MaximumChanged"/> event.
		/// </summary>
		protected virtual void OnMaximumChanged()
		{
			if (MaximumChanged != null) MaximumChanged(this, EventArgs.Empty);
		}
		/// <summary>
		/// Raises the <see cref="E:MinimumChanged"/> event.
		/// </summary>
		protected virtual void OnMinimumChanged()
		{
			if (MinimumChanged != null) MinimumChanged(this, EventArgs.Empty);
		}
		/// <summary>
		/// Raises the <see cref="E:ValueChanged"/> event.
		/// </summary>
		protected virtual void OnValueChanged()
		{
			if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
		}
		#endregion

		#region Calculated properties
		/// <summary>
		/// Area left for the track after TrackBackgroundPadding, in client coordinates. With the
		/// default padding of 2 and a 100x30 control this is (2,2,96,26).
		/// </summary>
		private Rectangle TrackRectangle
		{
			get
			{
				Padding trackerBackgroundPadding = TrackBackgroundPadding;
				return new Rectangle(trackerBackgroundPadding.Left, TrackBackgroundPadding.Top,
					   Width - TrackBackgroundPadding.Horizontal, Height - TrackBackgroundPadding.Vertical);
			}
		}

		/// <summary>
		/// Thumb bounds for the current Value. The thumb is centred on the value's position inside
		/// TicksRectangle. Horizontal: Left + (Value - Minimum) * width / range - thumbWidth / 2.
		/// Vertical: the same measure taken up from the bottom, so Minimum sits at the bottom. For
		/// example, a ticks width of 80, a range of 10, Value 5 and a thumb width of 10 give X =
		/// Left + 40 - 5. When Minimum equals Maximum the range is zero and the thumb is centred on
		/// the start.
		/// </summary>
		private Rectangle TrackerRectangle
		{
			get
			{
				int range = Range;
				Rectangle ticksRectangle = TicksRectangle;
				Size trackerSize = TrackerSize;
				Rectangle trackerRect;
				if (Orientation == Orientation.Horizontal)
				{
					float ticsSizeMultiplier = range == 0 ? 0 : ticksRectangle.Width / (float)range;
					trackerRect = new Rectangle(
						new Point((int)((ticksRectangle.Left) + ((Value - Minimum) * ticsSizeMultiplier) - (trackerSize.Width / 2f)),
						TrackBackgroundPadding.Top + TrackerPadding.Top),
						trackerSize);
				}
				else
				{
					float ticsSizeMultiplier = range == 0 ? 0 : ticksRectangle.Height / (float)range;

					Padding trackerBackgroundPadding = TrackBackgroundPadding;
					trackerRect = new Rectangle(
						new Point(trackerBackgroundPadding.Left + TrackerPadding.Left,
						          (int) (ticksRectangle.Bottom - ((Value - Minimum)*ticsSizeMultiplier) -
						                 (trackerSize.Height/2f))),
						trackerSize);
				}
				return trackerRect;
			}
		}
		/// <summary>
		/// Gets or sets the padding of the TrackBar background in the control.
		/// </summary>
		/// <value>The padding of the TrackBar background in the control.</value>
		private Padding TrackBackgroundPadding
		{
			get { return _trackBackgroundPadding; }
			set { _trackBackgroundPadding = value; }
		}
		#endregion
		#region Extra Appearance

		/// <summary>
		/// Gets or sets the multiplier for the ticks length.
		/// </summary>
		/// <value>The ticks length multiplier.</value>
		[DefaultValue(0.25f)]
		[Category("Additional appearance")]
		[Browsable(true)]
		public float TicksLengthMultiplier
		{
			get { return _ticksLengthMultiplier; }
			set
			{
				_ticksLengthMultiplier = value;
				Invalidate();
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether to show relative area when the TrackBar is disabled.
		/// </summary>
		/// <value><c>true</c> if to show the tracker when disabled; otherwise, <c>false</c>.</value>
		[DefaultValue(true)]
		[Category("Additional appearance")]
		[Browsable(true)]
		public bool ShowTrackerWhenDisabled
		{
			get { return _showTrackerWhenDisabled; }
			set
			{
				_showTrackerWhenDisabled = value; 
				Invalidate();
			}
		}
		/// <summary>
		/// Gets or sets the padding of the tracker.
		/// </summary>
		/// <value>The padding of the tracker.</value>
		[DefaultValue(typeof(Padding), "0, 0, 0, 0")]
		[Category("Additional appearance")]
		[Browsable(true)]
		public Padding TrackerPadding
		{
			get { return _trackerPadding; }
			set
			{
				_trackerPadding = value; 
				Invalidate();
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether to use allowed region.
		/// </summary>
		/// <value><c>true</c> if to use allowed region; otherwise, <c>false</c>.</value>
		[Browsable(true)]
		[Category("Additional appearance")]
		[DefaultValue(false)]
		public bool IsUseAllowedRegion
		{
			get { return _isUseAllowedRegion; }
			set { _isUseAllowedRegion = value; Invalidate(); }
		}
		/// <summary>
		/// Gets or sets a value indicating whether to check and change value while mouse moving. 
		/// Very similar to "Snap to ticks" property of the default TrackBar control for Windows Forms.
		/// </summary>
		/// <value><c>true</c> to use snap while mouse moving; otherwise, <c>false</c>.</value>
		[Browsable(true)]
		[Category("Additional appearance")]
		[DefaultValue(false)]
		public bool IsUseMouseSnap
		{
			get { return _isUseMouseSnap; }
			set
			{ 
				_isUseMouseSnap = value;
				if (_isUseMouseSnap)
					Value = CalculateClosestSnapValue(Value);
			}
		}
		/// <summary>
		/// Gets or sets the drawing mode of the ticks.
		/// </summary>
		/// <value>The drawing mode of the ticks.</value>
		[Browsable(true)]
		[Category("Additional appearance")]
		[DefaultValue(TickStyle.BottomRight)]
		public TickStyle TickStyle
		{
			get { return _tickStyle; }
			set { _tickStyle = value; Invalidate(); }
		}
		/// <summary>
		/// Gets or sets a value indicating whether to show ticks base line. If false the are drawn only tick lines.
		/// </summary>
		/// <value><c>true</c> to show ticks base line; otherwise, <c>false</c>.</value>
		[Browsable(true)]
		[Category("Additional appearance")]
		[DefaultValue(true)]
		public bool ShowTicksBaseLine
		{
			get { return _showTicksBaseLine; }
			set { _showTicksBaseLine = value; Invalidate(); }
		}
		/// <summary>
		/// Gets or sets the tick position offset.
		/// </summary>
		/// <value>The tick position offset.</value>
		[Category("Additional appearance")]
		[DefaultValue(0)]
		[Browsable(true)]
		public int TickPositionOffset
		{
			get { return _tickPositionOffset; }
			set { _tickPositionOffset = value; Invalidate(); }
		}
		/// <summary>
		/// Gets or sets the ticks colors.
		/// </summary>
		/// <value>The ticks color.</value>
		[Category("Additional appearance")]
		[DefaultValue(typeof(Color), "109; 109; 109")]
		[Browsable(true)]
		public Color TicksColor
		{
			get { return _ticksColor; }
			set { _ticksColor = value; Invalidate(); }
		}
		/// <summary>
		/// Gets or sets the image.
		/// </summary>
		/// <value>The image.</value>
		[Browsable(true)]
		[Category("Additional appearance")]
		[DefaultValue(null)]
		public Image TrackerImage
		{
			get { return _trackerRenderer.SkinImage; }
			set
			{
				_trackerRenderer.SkinImage = value;
				Invalidate();
			}
		}

		private Size TrackerSize
		{
			get { return _trackerRenderer.StateSize; }
		}
		[Browsable(false)]
		public  bool IsInit
		{
			get { return _isInit; }
		}
		#endregion
		#region TrackBar Properties
		/// <summary>
		/// Gets or sets a value indicating the allowed range. The value itself is within
		/// the range of the <see cref="P:NewUIControls.AdvancedTrackBarBase.Maximum"/> and <see cref="P:NewUIControls.AdvancedTrackBarBase.Minimum"/>;
		/// but when the <see cref="P:NewUIControls.AdvancedTrackBarBase.IsUseAllowedRegion"/> property is true then value will not allowed outside the
		/// <see cref="P:NewUIControls.AdvancedTrackBarBase.AllowedMaximum"/> and <see cref="P:NewUIControls.AdvancedTrackBarBase.AllowedMinimum"/> range.
		/// </summary>
		/// <value>The high end of the allowed range of this control's value.</value>
		[DefaultValue(10)]
		[Category("Advanced")]
		[Browsable(true)]
		public int AllowedMaximum
		{
			get { return _allowedMaximum; }
			set
			{
				if (_allowedMaximum == value) return;
				if (value > Maximum) value = Maximum;

				if (value < _allowedMinimum)
					throw new ArgumentOutOfRangeException("value", "The allowed maximum value cannot be less then allowed minimum value");
				_allowedMaximum = value;
				if (Value > _allowedMaximum)
				{
					_value = _allowedMaximum;
					OnValueInForbiddenRegion();
				}

				Invalidate();
			}
		}
		/// <summary>
		/// Gets or sets a value indicating the allowed range. The value itself is within
		/// the range of the <see cref="P:NewUIControls.AdvancedTrackBarBase.Maximum"/> and <see cref="P:NewUIControls.AdvancedTrackBarBase.Minimum"/>;
		/// but when the <see cref="P:NewUIControls.AdvancedTrackBarBase.IsUseAllowedRegion"/> property is true then value will not allowed outside the
		/// <see cref="P:NewUIControls.AdvancedTrackBarBase.AllowedMaximum"/> and <see cref="P:NewUIControls.AdvancedTrackBarBase.AllowedMinimum"/> range.
		/// </summary>
		/// <value>The low end of the allowed range of this control's value.</value>
		[Browsable(true)]
		[Category("Advanced")]
		[DefaultValue(0)]
		public int AllowedMinimum
		{
			get { return _allowedMinimum; }
			set
			{ 
				if (_allowedMinimum == value) return;
				if (value < Minimum) value = Minimum;
				if (value > _allowedMaximum)
					throw new ArgumentOutOfRangeException("value", "The allowed minimum value cannot be greater then allowed maximum value");
				_allowedMinimum = value;
				if (Value < _allowedMinimum)
				{
					_value = _allowedMinimum;
					OnValueInForbiddenRegion();
				}

				Invalidate();
			}
		}
		/// <summary>
		/// Gets or sets a numeric value representing the upper limit of the range of this <see cref="T:NewUIControls.AdvancedTrackBarBase"/> control.
		/// </summary>
		/// <value>The maximum.</value>
		[DefaultValue(10)]
		[Category("Advanced")]
		public int Maximum
		{
			get { return _maximum; }
			set
			{
				if (_maximum == value) return;

				// Equal minimum and maximum are accepted, which makes Range zero.
				if (value < _minimum) throw new ArgumentOutOfRangeException("value", "The maximum value cannot be less then minimum value");
				_maximum = value;
				// Goes through the Value setter, so with the allowed region in use the clamp may
				// be refused and only ValueInForbiddenRegion fires.
				if (_value > _maximum) Value = _maximum;
				
				OnMaximumChanged();
				Invalidate();
			}
		}
		/// <summary>
		/// Gets the range between <see cref="P:NewUIControls.AdvancedTrackBarBase.Maximum"/> and <see cref="P:NewUIControls.AdvancedTrackBarBase.Minimum"/>.
		/// </summary>
		/// <value>The range.</value>
		private int Range
		{
			get { return Maximum - Minimum;}
		}
		/// <summary>
		/// Gets or sets a numeric value representing the low limit of the range of this <see cref="T:NewUIControls.AdvancedTrackBarBase"/> control.
		/// </summary>
		/// <value>The minimum.</value>
		[Category("Advanced")]
		[DefaultValue(0)]
		public int Minimum
		{
			get { return _minimum; }
			set
			{ 
				if (_minimum == value) return;
				// Equal minimum and maximum are accepted, which makes Range zero.
				if (value > _maximum) throw new ArgumentOutOfRangeException("value", "The minimum value cannot be bigger then maximum value");
				_minimum = value;
				if (_value < _minimum) Value = _minimum;

				OnMinimumChanged();
				Invalidate();
			}
		}
		/// <summary>
		/// Gets or sets a numeric value that represents the current position of the slider on the <see cref="T:NewUIControls.AdvancedTrackBarBase"/> control.
		/// </summary>
		/// <value>The value.</value>
		[Category("Advanced")]
		[DefaultValue(0)]
		public int Value
		{
			get { return _value; }
			set
			{ 
				if (IsUseAllowedRegion)
				{
					if (value < _allowedMinimum || value > _allowedMaximum)
					{
						OnValueInForbiddenRegion();
						return;
					}
				}
				if (value > _maximum)
					value = _maximum;
				if (value < _minimum)
					value = _minimum;
				_value = value;

				OnValueChanged();
				Invalidate();
			}
		}
		/// <summary>
		/// Gets or sets a value for manipulating the spacing between tick marks on a <see cref="T:NewUIControls.AdvancedTrackBarBase"/> control.
		/// </summary>
		/// <value>The tick frequency.</value>
		[Category("Advanced")]
		[DefaultValue(1)]
		public int TickFrequency
		{
			get { return _tickFrequency; }
			set { _tickFrequency = value; Invalidate(); }
		}
		/// <summary>
		/// Gets or sets a value to be added to or subtracted from the <see cref="P:NewUIControls.AdvancedTrackBarBase.Value"/> property when the slider is moved a small distance.
		/// </summary>
		/// <value>The small change.</value>
		[Category("Advanced")]
		[DefaultValue(1)]
		public int SmallChange
		{
			get { return _smallChange; }
			set { _smallChange = value; }
		}
		/// <summary>
		/// Gets or sets a value to be added to or subtracted from the <see cref="P:NewUIControls.AdvancedTrackBarBase.Value"/> property when the slider is moved a large distance.
		/// </summary>
		/// <value>The large change.</value>
		[Category("Advanced")]
		[DefaultValue(5)]
		public int LargeChange
		{
			get { return _largeChange; }
			set { _largeChange = value; }
		}

		[Browsable(false)]
        [Localizable(false)]
		public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}

		/// <summary>
		/// Gets the orientation of the TrackBar.
		/// </summary>
		/// <value>The orientation.</value>
		[Browsable(false)]
		public abstract Orientation Orientation
		{
			get;
		}

		#endregion

		#region Event processing
		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.KeyDown"/> event
		/// and performs keyboard processing on the <see cref="T:NewUIControls.AdvancedTrackBarBase"/>.
		/// </summary>
		/// <param name="e"><see cref="T:System.Windows.Forms.KeyEventArgs"/> that contains event data.</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			int step = 0;
			if (Orientation == Orientation.Horizontal)
			{
				if (e.KeyCode == Keys.Left)
				{
					step = -(e.Shift ? LargeChange : SmallChange);
				}
				if (e.KeyCode == Keys.Right)
				{
					step = (e.Shift ? LargeChange : SmallChange);
				}
			}
			else
			{
				if (e.KeyCode == Keys.Down)
				{
					step = -(e.Shift ? LargeChange : SmallChange);
				}
				if (e.KeyCode == Keys.Up)
				{
					step = (e.Shift ? LargeChange : SmallChange);
				}
			}
			if (step != 0)
				Value += step;
		}
		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.GotFocus"/> event.
		/// </summary>
		/// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}
		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.LostFocus"/> event.
		/// </summary>
		/// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}
		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.MouseDown"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			bool focused = false;
			BeginInit();
			if (!Focused && Enabled)
			{
				Focus();
				focused = true;
			}
			if (!_isGriped && (e.Button & MouseButtons.Left) != 0 && Enabled)
			{
				ETrackBarHitArea hitArea = GetHitArea(e.Location);
				if (hitArea == ETrackBarHitArea.Tracker)
				{
					_lastHitArea = hitArea;
					_isGriped = true; 
					focused = true;
				}
				else if (hitArea == ETrackBarHitArea.BeforeTracker ||
						 hitArea == ETrackBarHitArea.AfterTracker)
				{
					Value = GetTrackValue(e.Location);
					_lastHitArea = GetHitArea(e.Location);
				}
			}
			EndInit();
			if (focused) Invalidate();
		}
		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.MouseEnter"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnMouseEnter(EventArgs e)
		{
			if (_isGriped && MouseButtons != MouseButtons.Left) 
				_isGriped = false;
		}
		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.MouseMove"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			bool needUpdate = false;

			if (_isGriped)
			{
				if (_lastMovingPosition != (Orientation == Orientation.Horizontal ? e.X : e.Y))
				{
					if ((e.Button & MouseButtons.Left) == 0)
					{
						_isGriped = false;
						Invalidate();
						return;
					}

					Value = GetTrackValue(e.Location);
					_lastMovingPosition = Orientation == Orientation.Horizontal ? e.X : e.Y;
					return;
				}
			}
			ETrackBarHitArea ha = GetHitArea(e.Location);
			if (_lastHitArea != ha)
			{
				_lastHitArea = ha;
				needUpdate = true;
			}
			if (needUpdate) Invalidate();
		}
		/// <summary>
		/// Raises the <see cref="E:MouseUp"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains
		///  the event data.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (_isGriped && (e.Button & MouseButtons.Left) != 0)
			{
				_isGriped = false;
				Invalidate();
			}
		}
		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.MouseWheel"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (Enabled && Focused && !_isGriped)
				PerformLargeChange(Math.Sign(e.Delta));
		}
        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Resize"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			UpdateTrackBackgroundSize();
		}
		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.Paint"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (IsInit) return;

			_paintGraphics = e.Graphics;
			DrawBackground(e.ClipRectangle);
			
			DrawTrackerBackground(e.ClipRectangle);
			DrawTicks();
			DrawTracker(e.ClipRectangle);
			if (TabStop && Focused)
			{
				ControlPaint.DrawFocusRectangle(_paintGraphics, ClientRectangle, _ticksColor, BackColor);
			}
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.EnabledChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			Invalidate();
		}
		/// <summary>
		/// Processes a dialog key.
		/// </summary>
		/// <param name="keyData">One of the <see cref="T:System.Windows.Forms.Keys"/> values that represents the key to process.</param>
		/// <returns>
		/// true if the key was processed by the control; otherwise, false.
		/// </returns>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// The arrow keys, with or without modifiers, are kept from dialog navigation; Enter,
			// Escape and the rest go on to the dialog.
			Keys keyCode = keyData & Keys.KeyCode;
			if ((keyCode == Keys.Left) || (keyCode == Keys.Right) || (keyCode == Keys.Up) || (keyCode == Keys.Down))
				return false;
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Stretches the track image along the track length and keeps its native thickness across
		/// it. Called on resize and when a skin is applied.
		/// </summary>
		protected void UpdateTrackBackgroundSize()
		{
			Rectangle trackRect = TrackRectangle;
			_trackBackgroundRenderer.FinalSize = 
                Orientation == Orientation.Horizontal
                    ? new Size(trackRect.Width, _trackBackgroundRenderer.StateSize.Height)
                    : new Size(_trackBackgroundRenderer.StateSize.Width, trackRect.Height);
			Invalidate();
		}
		#endregion

		#region Skins
		
		private void DrawTracker(Rectangle clipRectangle)
		{
			if (!ShowTrackerWhenDisabled && !Enabled)
				return;
			Rectangle trackerRectangle = TrackerRectangle;

			if (clipRectangle.IntersectsWith(trackerRectangle))
			{
				Image image = _trackerRenderer.GetFinalImage(GetTrackerState());
				if (image != null)
					lock (image)
					{
						_paintGraphics.DrawImage(image, trackerRectangle);
					}
			}
		}

		/// <summary>
		/// Disabled overrides everything. The pushed look needs the thumb hovered or dragged and
		/// the left button down.
		/// </summary>
		private EButtonState GetTrackerState()
		{
			EButtonState trackerState = EButtonState.Normal;
			if (!Enabled)
				trackerState = EButtonState.Disabled;
			else if (_lastHitArea == ETrackBarHitArea.Tracker)
			{
				trackerState = MouseButtons == MouseButtons.Left
				               	? EButtonState.MouseDown
				               	: EButtonState.MouseOver;
			}
			return trackerState;
		}

		/// <summary>
		/// Tick length is TicksLengthMultiplier times the ticks-area thickness, and the ticks sit
		/// against the top or left edge, the bottom or right edge, or both, as TickStyle says.
		/// </summary>
		private void DrawTicks()
		{
			if (TickStyle != TickStyle.None)
			{
				Rectangle ticksRectangle = TicksRectangle;
			
				int ticsLength;
				Rectangle ticksRealRect;
				if (Orientation == Orientation.Horizontal)
				{
					ticsLength = (int)(ticksRectangle.Height * TicksLengthMultiplier);
					if (TickStyle == TickStyle.TopLeft || TickStyle == TickStyle.Both)
					{
						ticksRealRect = new Rectangle(ticksRectangle.Left, ticksRectangle.Top, ticksRectangle.Width, ticsLength);
						DrawTickItems(ticksRealRect, true);
					}
					if (TickStyle == TickStyle.BottomRight || TickStyle == TickStyle.Both)
					{
						ticksRealRect = new Rectangle(ticksRectangle.Left, ticksRectangle.Bottom - ticsLength, ticksRectangle.Width, ticsLength);
						DrawTickItems(ticksRealRect, false);
					}
				}
				else
				{
					ticsLength = (int)(ticksRectangle.Width * TicksLengthMultiplier);
					if (TickStyle == TickStyle.TopLeft || TickStyle == TickStyle.Both)
					{
						ticksRealRect = new Rectangle(ticksRectangle.Left, ticksRectangle.Top, ticsLength, ticksRectangle.Height);
						DrawTickItems(ticksRealRect, true);
					}
					if (TickStyle == TickStyle.BottomRight || TickStyle == TickStyle.Both)
					{
						ticksRealRect = new Rectangle(ticksRectangle.Right - ticsLength, ticksRectangle.Top, ticsLength, ticksRectangle.Height);
						DrawTickItems(ticksRealRect, false);
					}
				}
			}            			
		}

		/// <summary>
		/// Draws an optional base line along the outer edge, one tick every TickFrequency value
		/// units, and a tick at each end. Value 0 and value Range are drawn separately from the
		/// loop so the end ticks always appear. With a TickFrequency below 1 only the end ticks are
		/// drawn. Ticks are shifted by TickPositionOffset pixels along the track.
		/// </summary>
		private void DrawTickItems(Rectangle boundRectangle, bool isTopLeft)
		{
			// Disabled ticks use a much lighter shade of the same colour.
			using (Pen pen = new Pen(Enabled ? _ticksColor : ControlPaint.LightLight(_ticksColor)))
			{
				bool isHor = Orientation == Orientation.Horizontal;

				if (ShowTicksBaseLine)
				{
					if (isHor)
					{
						if (isTopLeft)
							_paintGraphics.DrawLine(pen, boundRectangle.Left, boundRectangle.Top, boundRectangle.Right, boundRectangle.Top);
						else
							_paintGraphics.DrawLine(pen, boundRectangle.Left, boundRectangle.Bottom, boundRectangle.Right, boundRectangle.Bottom);
					}
					else if (isTopLeft)
					{
						_paintGraphics.DrawLine(pen, boundRectangle.Left, boundRectangle.Top, boundRectangle.Left, boundRectangle.Bottom);
					}
					else
					{
						_paintGraphics.DrawLine(pen, boundRectangle.Right, boundRectangle.Top, boundRectangle.Right, boundRectangle.Bottom);
					}
				}

				int range = Range;
				// Pixels per value unit. For example, a width of 86 and a range of 10 give 8.6, so
				// the tick for value 3 lies 25 pixels in (25.8 truncated).
				float sizeMultiplier = (isHor ? boundRectangle.Width : boundRectangle.Height) / (float)range;

				int tickOffset = TickPositionOffset;
				if (isHor)
				{
					int i;
					int pos;
					for (i = TickFrequency; (TickFrequency > 0) && (i < range); i += TickFrequency)
					{
						pos = (int) (boundRectangle.Left + sizeMultiplier*i) + tickOffset;
						_paintGraphics.DrawLine(pen, pos, boundRectangle.Top, pos, boundRectangle.Bottom);
					}
					pos = boundRectangle.Left + tickOffset;
					_paintGraphics.DrawLine(pen, pos, boundRectangle.Top, pos, boundRectangle.Bottom);
					pos = boundRectangle.Right + tickOffset;
					_paintGraphics.DrawLine(pen, pos, boundRectangle.Top, pos, boundRectangle.Bottom);
				}
				else
				{
					int i;
					int pos;
					for (i = TickFrequency; (TickFrequency > 0) && (i < range); i += TickFrequency)
					{
						pos = (int) (boundRectangle.Top + sizeMultiplier*i) + tickOffset;
						_paintGraphics.DrawLine(pen, boundRectangle.Left, pos, boundRectangle.Right, pos);
					}
					pos = boundRectangle.Top + tickOffset;
					_paintGraphics.DrawLine(pen, boundRectangle.Left, pos, boundRectangle.Right, pos);
					pos = boundRectangle.Bottom + tickOffset;
					_paintGraphics.DrawLine(pen, boundRectangle.Left, pos, boundRectangle.Right, pos);
				}
			}		
		}

		/// <summary>
		/// Ticks span the track minus half a thumb at each end and minus TrackerPadding, so the
		/// thumb centre can reach both ends without leaving the track. For example, a track width
		/// of 96 with a thumb width of 10 and no padding gives Left + 5 and width 86.
		/// </summary>
		private Rectangle TicksRectangle
		{
			get
			{
				Rectangle trackRect = TrackRectangle;
				Size trackerSize = TrackerSize;
				Padding trackerPadding = TrackerPadding;
				if (Orientation == Orientation.Horizontal)
				{
					int trackerHalfSizeWidth = (trackerSize.Width / 2);
					return new Rectangle(trackRect.Left + trackerPadding.Left + trackerHalfSizeWidth, trackRect.Top + trackerPadding.Top,
					                     trackRect.Width - trackerSize.Width - trackerPadding.Horizontal,
					                     trackRect.Height - trackerPadding.Vertical);
				}

				int trackerHalfSizeHeight = (trackerSize.Height / 2);
				return new Rectangle(trackRect.Left + trackerPadding.Left, trackRect.Top + trackerPadding.Top + trackerHalfSizeHeight,
				                     trackRect.Width - trackerPadding.Horizontal,
				                     trackRect.Height - trackerPadding.Vertical - trackerSize.Height);
			}
		}

		/// <summary>
		/// The track image is centred across the track and copied only within the clipped part,
		/// using source offsets that match the destination.
		/// </summary>
		private void DrawTrackerBackground(Rectangle clipRectangle)
		{
			Rectangle bgRect;
			Rectangle trackRect = TrackRectangle;
			if (Orientation == Orientation.Horizontal)
			{
				Padding trackerBackgroundPadding = TrackBackgroundPadding;
				bgRect = new Rectangle(new Point(trackerBackgroundPadding.Left,
					 trackRect.Top + (trackRect.Height - _trackBackgroundRenderer.StateSize.Height) / 2),
					 _trackBackgroundRenderer.FinalSize);
			}
			else
			{
				bgRect = new Rectangle(new Point(trackRect.Left + (trackRect.Width - _trackBackgroundRenderer.StateSize.Width) / 2,
					 TrackBackgroundPadding.Top), _trackBackgroundRenderer.FinalSize);
			}
			if (bgRect.IntersectsWith(clipRectangle))
			{
				Rectangle destRect = Rectangle.Intersect(bgRect, clipRectangle);
				Rectangle srcRect = new Rectangle(
					new Point(destRect.Left - bgRect.Left, destRect.Top - bgRect.Top), destRect.Size);
				Image finalImage = _trackBackgroundRenderer.GetFinalImage();
				// Locks the image because renderers may hand out a shared image instance.
				lock (finalImage)
				{
					_paintGraphics.DrawImage(finalImage, destRect, srcRect, GraphicsUnit.Pixel);
				}
			}
		}

		/// <summary>
		/// With a transparent BackColor nothing is filled, so the parent shows through via
		/// SupportsTransparentBackColor.
		/// </summary>
		private void DrawBackground(Rectangle clipRectangle)
		{
			if (BackColor != Color.Transparent)
				using (SolidBrush solidBrush = new SolidBrush(BackColor))
				{
					_paintGraphics.FillRectangle(solidBrush, clipRectangle);
				}
		}

		#endregion

		#region Tracking

		private void PerformLargeChange(int sign)
		{
			Value += sign * LargeChange;
		}

		/// <summary>
		/// Gets the value by the specified coordinate relative to this control.
		/// </summary>
		/// <param name="mouseLocation">The mouse location.</param>
		/// <returns>The value of the TrackBar under specified coordinates.</returns>
		private int GetTrackValue(Point mouseLocation)
		{
			Rectangle ticksRect = TicksRectangle;
			bool isHor = Orientation == Orientation.Horizontal;
			float sizeMultiplier = (isHor ? ticksRect.Width : ticksRect.Height) / (float)Range;
			int changingCoord = isHor ? (mouseLocation.X - ticksRect.Left) : (ticksRect.Bottom - mouseLocation.Y);
			int value = Minimum + (int)Math.Round(changingCoord / sizeMultiplier);

			if (IsUseMouseSnap)
				value = CalculateClosestSnapValue(value);

			return value;
		}

		/// <summary>
		/// Rounds to the nearest multiple of SmallChange, counted from zero rather than from
		/// Minimum. For example, 7 with a SmallChange of 5 gives 5, and 8 gives 10. Math.Round uses
		/// banker's rounding, so 2.5 becomes 2. A SmallChange of zero makes the float division
		/// produce NaN or infinity.
		/// </summary>
		private int CalculateClosestSnapValue(int value)
		{
			float val = value/(float) SmallChange;
			return (int) (Math.Round(val)*SmallChange);
		}

		/// <summary>
		/// Classifies the pointer for drawing the thumb state and for click handling. Vertical
		/// "before" means below the thumb, which is the lower-value side, matching horizontal
		/// "before" on the left. Points outside the client area return None.
		/// </summary>
		private ETrackBarHitArea GetHitArea(Point mouseLocation)
		{
			ETrackBarHitArea hitArea = ETrackBarHitArea.None;
			if (ClientRectangle.Contains(mouseLocation))
			{
				Rectangle trackerRect = TrackerRectangle;
				if (_isGriped || trackerRect.Contains(mouseLocation))
					hitArea = ETrackBarHitArea.Tracker;
				else if (Orientation == Orientation.Horizontal)
					hitArea = mouseLocation.X < trackerRect.Left
					          	? ETrackBarHitArea.BeforeTracker
					          	: ETrackBarHitArea.AfterTracker;
				else
					hitArea = mouseLocation.Y > trackerRect.Bottom
					          	? ETrackBarHitArea.BeforeTracker
					          	: ETrackBarHitArea.AfterTracker;

			}
			return hitArea;
		}
		#endregion

		private void TrackBackgroundRendererOnRaisedForceRedraw(object sender, EventArgs e)
		{
			Invalidate();
		}

		[DefaultValue(true)]
		[Category("Skin Properties")]
		[Browsable(true)]
		public bool IsSkinAllowed
		{
			get { return _isSkinAllowed; }
			set
			{
				_isSkinAllowed = value;
			}
		}
		private bool _isSkinAllowed = true;

		[Browsable(true)]
		[DefaultValue(ESkinControlType.TrackBar)]
		[Category("Skin Properties")]
		public abstract ESkinControlType SkinControlType
		{
			get; set;
		}
		private string _customSkinControlType = string.Empty;
		[Browsable(true)]
		[DefaultValue("")]
		[Category("Skin Properties")]
		public virtual string CustomSkinControlType
		{
			get
			{
				return _customSkinControlType;
			}
			set
			{
				_customSkinControlType = value;
			}
		}
		/// <summary>
		/// Only AdvancedSkinTrackBar skins apply; others are ignored. Nullable skin settings are
		/// copied only when present. Both renderers are held in init mode while images and sizes
		/// change, and the thickness across the track is set from the skin image sizes before the
		/// track is resized.
		/// </summary>
		public void ApplySkin(AdvancedSkinControl skinControl)
		{
			AdvancedSkinTrackBar skinTrackBar = skinControl as AdvancedSkinTrackBar;
			if (skinTrackBar != null)
			{
                BeginInit();
				TicksColor = skinTrackBar.TicksColor;
				if (skinTrackBar.TickStyle != null) TickStyle = (TickStyle)skinTrackBar.TickStyle;
				if (skinTrackBar.TickPositionOffset != null) 
                    TickPositionOffset = (int) skinTrackBar.TickPositionOffset;
				if (skinTrackBar.TrackerPadding != null) 
                    _trackerPadding = (Padding) skinTrackBar.TrackerPadding;
				if (skinTrackBar.TrackBackgroundPadding != null) 
                    TrackBackgroundPadding = (Padding) skinTrackBar.TrackBackgroundPadding;
                if (skinTrackBar.ShowTickBaseLine != null) 
                    ShowTicksBaseLine = (bool) skinTrackBar.ShowTickBaseLine;

				// ResetDefaultFinalSize comes after the default image so the thumb size follows
				// the new image.
				_trackerRenderer.BeginInit();
				_trackerRenderer.DefaultSkinImage = skinTrackBar.TrackerRenderer.DefaultSkinImage;
				_trackerRenderer.ResetDefaultFinalSize();
				_trackerRenderer.SetNotResizedItems(skinTrackBar.TrackerRenderer);
				
				_trackBackgroundRenderer.BeginInit();
				_trackBackgroundRenderer.DefaultSkinImage = skinTrackBar.TrackBackground.DefaultSkinImage;
				// The suffixes give the two renderers distinct names under one skin control name.
				_trackerRenderer.ControlName = skinTrackBar.ControlName + "1";
				_trackBackgroundRenderer.ControlName = skinTrackBar.ControlName + "2";
				_trackBackgroundRenderer.SetNotResizedItems(skinTrackBar.TrackBackground);
				if (Orientation == Orientation.Horizontal)
				{
					Height = Math.Max(_trackBackgroundRenderer.StateSize.Height +
						TrackBackgroundPadding.Vertical, _trackerRenderer.StateSize.Height);
				}
				else
				{
					Width = Math.Max(_trackBackgroundRenderer.StateSize.Width +
						TrackBackgroundPadding.Horizontal, _trackerRenderer.StateSize.Width);
				}
				UpdateTrackBackgroundSize();

				_trackerRenderer.EndInit();
				_trackBackgroundRenderer.EndInit();
                EndInit();
			}
		}

		#region ISupportInitialize Members

		public void BeginInit()
		{
			_isInit = true;
		}

		public void EndInit()
		{
			_isInit = false;
		}

		#endregion
	}
}
