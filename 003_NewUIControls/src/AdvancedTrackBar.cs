using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using NewUIControls.Design;
using NewUIControls.Properties;
using NewUIControls.SkinComponents;
using NewUIControls.SkinRenderers;

namespace NewUIControls
{
	/// <summary>
	/// Slider skinned from a tracker image with five state frames over a stretched track
	/// background; Value stays in Minimum..Maximum and, when IsUseAllowedRegion is set, inside
	/// AllowedMinimum..AllowedMaximum.
	/// </summary>
	[ DefaultEvent( "ValueChanged" ), Designer( typeof( AdvancedTrackBarDesigner ) ) ]
	public class AdvancedTrackBar : Control, ISupportInitialize, IAdvancedControl
	{
		private const float TrackerHeightMultiplier = 0.75f;
		private const float TicksHeightMultiplier = 0.25f;
		private const float TickHeightMultiplier = 0.7f;

		private int _allowedMaximum = 10;
		private int _maximum = 10;
		private int _tickFrequency = 1;
		private int _smallChange = 1;
		private int _largeChange = 5;
		private bool _isUseAllowedRegion;
		private bool _isUseMouseSnap;
		private int _allowedMinimum;
		private int _minimum;
		private int _value;
		private int _lastMovingX;
		private bool _isInit;
		private Graphics _paintGraphics;
		private readonly AdvancedImageRenderer _trackBackgroundRenderer;
		private readonly AdvancedStatesImageRenderer _trackerRenderer;
		private bool _isSkinAllowed = true;
		private string _customSkinControlType = string.Empty;
		private ESkinControlType _skinControlType = ESkinControlType.TrackBar;
		private bool _isGriped;
		private bool _useTicks = true;
		private Rectangle _trackerRectangle;
		private Padding _trackerPadding = new Padding( 0 );
		private Padding _trackArea = new Padding( 2 );
		private bool _showTrackerWhenDisabled = true;
		private Color _ticksColor = Color.FromArgb( 109, 109, 109 );

		public AdvancedTrackBar()
		{
			_trackBackgroundRenderer = new AdvancedImageRenderer();
			_trackerRenderer = new AdvancedStatesImageRenderer();
			if ( UIEnvironment.DesignMode )
			{
				_trackBackgroundRenderer.DefaultSkinImage = Resources.trackBackground;
				_trackBackgroundRenderer.FinalSize = _trackBackgroundRenderer.DefaultSkinImage.Size;
				_trackBackgroundRenderer.RaisedForceRedraw += trackBackgroundRenderer_OnRaisedForceRedraw;
				_trackerRenderer.DefaultSkinImage = Resources.tracker;
				// The tracker image holds five equal frames side by side, so one frame is a fifth
				// of the width, e.g. 100 px wide gives 20 px frames.
				_trackerRenderer.FinalSize = new Size( _trackerRenderer.DefaultSkinImage.Width / 5, _trackerRenderer.DefaultSkinImage.Height );
				UpdateAllowedHeight();
			}
			// With SupportsTransparentBackColor set, a transparent BackColor is accepted and
			// DrawBackground skips the fill so the parent shows through.
			SetStyle( ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true );
			SetStyle( ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true );
			SetStyle( ControlStyles.Selectable, true );
			BackColor = Color.Transparent;
		}

		public bool ShowTrackerWhenDisabled
		{
			get
			{
				return _showTrackerWhenDisabled;
			}
			set
			{
				_showTrackerWhenDisabled = value;
				Invalidate();
			}
		}

		[ Browsable( true ), DefaultValue( typeof( Padding ), "0, 0, 0, 0" ), Category( "Additional appearance" ) ]
		public Padding TrackerPadding
		{
			get
			{
				return _trackerPadding;
			}
			set
			{
				_trackerPadding = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Indicates whether the trackbar using the allowed area or not
		/// </summary>
		[ DefaultValue( false ), Browsable( true ), Category( "Additional appearance" ) ]
		public bool IsUseAllowedRegion
		{
			get
			{
				return _isUseAllowedRegion;
			}
			set
			{
				_isUseAllowedRegion = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Indicates whether the trackbar using snap between location but it is not affect to the value/allowedMinimum/allowedMaximum, 
		/// jusst to the trackbar appearance when it is changed by mouse.
		/// </summary>
		[ DefaultValue( false ), Category( "Additional appearance" ), Browsable( true ) ]
		public bool IsUseMouseSnap
		{
			get
			{
				return _isUseMouseSnap;
			}
			set
			{
				_isUseMouseSnap = value;
				//Recalculate value to the closest snap location
				if ( _isUseMouseSnap )
				{
					// Snapping rounds to a multiple of SmallChange counted from zero, not from
					// Minimum; with SmallChange 3 a value of 5 becomes 6.
					Value = CalculateClosestSnapValue( Value );
				}
			}
		}

		/// <summary>
		/// Indicates whether the trackbar use ticks and ticks area
		/// </summary>
		[ Browsable( true ), DefaultValue( true ), Category( "Additional appearance" ) ]
		public bool UseTicks
		{
			get
			{
				return _useTicks;
			}
			set
			{
				_useTicks = value;
				Invalidate();
			}
		}

		[ Category( "Additional appearance" ), DefaultValue( typeof( Color ), "109; 109; 109" ), Browsable( true ) ]
		public Color TicksColor
		{
			get
			{
				return _ticksColor;
			}
			set
			{
				_ticksColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the tracker image
		/// </summary>
		[ Browsable( true ), Category( "Additional appearance" ), DefaultValue( null ) ]
		public Image TrackerImage
		{
			get
			{
				return _trackerRenderer.SkinImage;
			}
			set
			{
				_trackerRenderer.SkinImage = value;
				UpdateAllowedHeight();
			}
		}

		private Size TrackerSize
		{
			get
			{
				return _trackerRenderer.StateSize;
			}
		}

		[ Browsable( false ) ]
		public bool IsInit
		{
			get
			{
				return _isInit;
			}
		}

		/// <summary>
		/// Gets or sets the allowed maximum.
		/// </summary>
		/// <value>The allowed maximum.</value>
		[ DefaultValue( 10 ), Browsable( true ), Category( "Advanced" ) ]
		public int AllowedMaximum
		{
			get
			{
				return _allowedMaximum;
			}
			set
			{
				if ( _allowedMaximum == value )
				{
					return;
				}
				if ( value > Maximum )
				{
					value = Maximum;
				}
				if ( value < _allowedMinimum )
				{
					throw new ArgumentOutOfRangeException( "value", "The allowed maximum value cannot be less then allowed minimum value" );
				}
				_allowedMaximum = value;
				//Value land into allowed region, move it to allowed maximum
				if ( Value > _allowedMaximum )
				{
					_value = _allowedMaximum;
					//Notify that the value is not only not valid, but using an default value
					OnValueInForbiddenRegion();
				}
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the allowed minimum. Related to AllowedRegion.
		/// </summary>
		/// <value>The allowed minimum.</value>
		[ Category( "Advanced" ), Browsable( true ), DefaultValue( 0 ) ]
		public int AllowedMinimum
		{
			get
			{
				return _allowedMinimum;
			}
			set
			{
				if ( _allowedMinimum == value )
				{
					return;
				}
				if ( value < Minimum )
				{
					value = Minimum;
				}
				if ( value > _allowedMaximum )
				{
					throw new ArgumentOutOfRangeException( "value", "The allowed minimum value cannot be greater then allowed maximum value" );
				}
				_allowedMinimum = value;
				//Value land into allowed region, move it to allowed minimum
				if ( Value < _allowedMinimum )
				{
					_value = _allowedMinimum;
					//Notify that the value is not only not valid, but using an default value'
					OnValueInForbiddenRegion();
				}
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the max value
		/// </summary>
		/// <value>The maximum.</value>
		[ Category( "Advanced" ), DefaultValue( 10 ) ]
		public int Maximum
		{
			get
			{
				return _maximum;
			}
			set
			{
				//No changes needed
				if ( _maximum == value )
				{
					return;
				}
				if ( value < _minimum )
				{
					throw new ArgumentOutOfRangeException( "value", "The maximum value cannot be less then minimum value" );
				}
				_maximum = value;
				//Value exceeds the maximum, recalculate it
				if ( _value > _maximum )
				{
					// Assigning through Value raises ValueChanged, but if the allowed region is on
					// and excludes the new maximum the value stays above Maximum.
					Value = _maximum;
				}
				OnMaximumChanged();
				Invalidate();
			}
		}

		/// <summary>
		/// Zero when Minimum equals Maximum; the tracker, tick and mouse mapping divide by it,
		/// giving an infinite or NaN scale.
		/// </summary>
		private int Range
		{
			get
			{
				return Maximum - Minimum;
			}
		}

		/// <summary>
		/// Gets or sets the min value
		/// </summary>
		/// <value>The minimum.</value>
		[ Category( "Advanced" ), DefaultValue( 0 ) ]
		public int Minimum
		{
			get
			{
				return _minimum;
			}
			set
			{
				//No changes needed
				if ( _minimum == value )
				{
					return;
				}
				if ( value > _maximum )
				{
					throw new ArgumentOutOfRangeException( "value", "The minimum value cannot be bigger then maximum value" );
				}
				_minimum = value;
				//Value exceed the minimum, recalculate it
				if ( _value < _minimum )
				{
					Value = _minimum;
				}
				OnMinimumChanged();
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the value
		/// </summary>
		/// <value>The value.</value>
		[ Category( "Advanced" ), DefaultValue( 0 ) ]
		public int Value
		{
			get
			{
				return _value;
			}
			set
			{
				//Check allowed region
				if ( IsUseAllowedRegion && ( value < _allowedMinimum || value > _allowedMaximum ) )
				{
					OnValueInForbiddenRegion();
					return;
				}
				if ( value > _maximum )
				{
					value = _maximum;
				}
				if ( value < _minimum )
				{
					value = _minimum;
				}
				_value = value;
				// Raised on every assignment, including one that leaves the value as it was.
				OnValueChanged();
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the tick frequency
		/// </summary>
		/// <value>The tick frequency.</value>
		[ Category( "Advanced" ), DefaultValue( 1 ) ]
		public int TickFrequency
		{
			get
			{
				return _tickFrequency;
			}
			set
			{
				_tickFrequency = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Sets the value that defines the step for small changes
		/// </summary>
		[ Category( "Advanced" ), DefaultValue( 1 ) ]
		public int SmallChange
		{
			get
			{
				return _smallChange;
			}
			set
			{
				_smallChange = value;
			}
		}

		/// <summary>
		/// Sets the value that defines the step for large changes
		/// </summary>
		[ Category( "Advanced" ), DefaultValue( 5 ) ]
		public int LargeChange
		{
			get
			{
				return _largeChange;
			}
			set
			{
				_largeChange = value;
			}
		}

		#region Overriden properties
		/// <summary>
		/// Gets or sets the text of control.
		/// </summary>
		[ Localizable( false ), Browsable( false ) ]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}
		#endregion

		#region Event handling
		protected override void OnKeyDown( KeyEventArgs e )
		{
			base.OnKeyDown( e );
			int offset = 0;
			if ( e.KeyCode == Keys.Left || e.KeyCode == Keys.Down )
			{
				// Shift chooses LargeChange; Left and Down decrease, Right and Up increase.
				offset = -( e.Shift ? LargeChange : SmallChange );
			}
			if ( e.KeyCode == Keys.Right || e.KeyCode == Keys.Up )
			{
				offset = e.Shift ? LargeChange : SmallChange;
			}
			if ( offset != 0 )
			{
				Value += offset;
			}
		}

		protected override void OnGotFocus( EventArgs e )
		{
			base.OnGotFocus( e );
			Invalidate();
		}

		protected override void OnLostFocus( EventArgs e )
		{
			base.OnLostFocus( e );
			Invalidate();
		}

		protected override void OnMouseDown( MouseEventArgs e )
		{
			base.OnMouseDown( e );
			bool invalidate = false;
			// Painting is suppressed between BeginInit and EndInit, so setting Value and grabbing
			// the tracker repaint only once afterwards.
			BeginInit();
			if ( !Focused && Enabled )
			{
				Focus();
				invalidate = true;
			}
			if ( !_isGriped && ( e.Button & MouseButtons.Left ) != 0 && Enabled )
			{
				// Hit testing uses the rectangle from the last paint, so it matches what the user
				// sees.
				ETrackBarHitArea _eHitArea = GetHitArea( e.Location );
				//Snap to tracker
				if ( _eHitArea == ETrackBarHitArea.Tracker )
				{
					_isGriped = true;
					invalidate = true;
				}
				else if ( _eHitArea == ETrackBarHitArea.BeforeTracker ||
				          _eHitArea == ETrackBarHitArea.AfterTracker )
				{
					//Snap the tracker to mouse click location
					Value = GetTrackValue( e.Location );
				}
			}
			EndInit();
			if ( invalidate )
				Invalidate();
		}

		protected override void OnMouseMove( MouseEventArgs e )
		{
			base.OnMouseMove( e );
			// Skipping moves with an unchanged X avoids recomputing Value on vertical-only
			// movement.
			if ( _isGriped && _lastMovingX != e.X )
			{
				// The button was released outside the control and no MouseUp arrived, so the grab
				// ends here.
				if ( ( e.Button & MouseButtons.Left ) == 0 )
				{
					_isGriped = false;
					Invalidate();
				}
				else
				{
					Value = GetTrackValue( e.Location );
					_lastMovingX = e.X;
				}
			}
		}

		protected override void OnMouseUp( MouseEventArgs e )
		{
			base.OnMouseUp( e );
			if ( _isGriped && ( e.Button & MouseButtons.Left ) != 0 )
			{
				_isGriped = false;
				Invalidate();
			}
		}

		protected override void OnMouseWheel( MouseEventArgs e )
		{
			base.OnMouseWheel( e );
			if ( Enabled && Focused && !_isGriped )
			{
				// Only the sign of Delta is used, so a single wheel event moves by exactly one
				// LargeChange, whatever the notch count.
				PerformLargeChange( Math.Sign( e.Delta ) );
			}
		}

		protected override void OnResize( EventArgs e )
		{
			base.OnResize( e );
			UpdateTrackBackgroundSize();
		}

		protected override void OnPaint( PaintEventArgs e )
		{
			// Skips painting while IsInit is set, so batched updates do not show half-applied
			// state.
			if ( IsInit )
				return;

			_paintGraphics = e.Graphics;
			DrawBackground( e.ClipRectangle );
			DrawTrackerBackground( e.ClipRectangle );
			DrawTicks();
			DrawTracker( e.ClipRectangle );
			if ( TabStop && Focused )
			{
				ControlPaint.DrawFocusRectangle( _paintGraphics, ClientRectangle, _ticksColor, BackColor );
			}
		}

		protected override bool ProcessDialogKey( Keys keyData )
		{
			// The arrow keys, with or without modifiers, are kept from dialog navigation and
			// reach OnKeyDown; Tab, Enter, Escape and the rest go on to the dialog.
			Keys keyCode = keyData & Keys.KeyCode;
			if ( keyCode == Keys.Left || keyCode == Keys.Right || keyCode == Keys.Up || keyCode == Keys.Down )
			{
				return false;
			}
			return base.ProcessDialogKey( keyData );
		}
		#endregion

		#region Events
		/// <summary>
		/// Raised when the value is changed.
		/// </summary>
		[ Category( "Advanced" ) ]
		public event EventHandler ValueChanged;

		/// <summary>
		/// Raised when the minimum is changed.
		/// </summary>
		[ Category( "Advanced" ) ]
		public event EventHandler MinimumChanged;

		/// <summary>
		/// Raised when the maximum is chaned.
		/// </summary>
		[ Category( "Advanced" ) ]
		public event EventHandler MaximumChanged;

		/// <summary>
		/// Raised when a value set is forbidden
		/// (When UseAllowedRegion == true and the value is outside the allowed region)
		/// </summary>
		[ Category( "Advanced" ) ]
		public event EventHandler ValueInForbiddenRegion;

		protected virtual void OnValueInForbiddenRegion()
		{
			if ( ValueInForbiddenRegion != null )
				ValueInForbiddenRegion( this, EventArgs.Empty );
		}

		protected virtual void OnMaximumChanged()
		{
			if ( MaximumChanged != null )
				MaximumChanged( this, EventArgs.Empty );
		}

		protected virtual void OnMinimumChanged()
		{
			if ( MinimumChanged != null )
				MinimumChanged( this, EventArgs.Empty );
		}

		protected virtual void OnValueChanged()
		{
			if ( ValueChanged != null )
				ValueChanged( this, EventArgs.Empty );
		}
		#endregion

		#region Rendering
		private void trackBackgroundRenderer_OnRaisedForceRedraw( object sender, EventArgs e )
		{
			Invalidate();
		}

		private void UpdateAllowedHeight()
		{
			if ( _trackerRenderer != null )
			{
				Size stateSize = _trackerRenderer.StateSize;
				// Height is one tracker frame plus a quarter of it for ticks plus the track
				// padding, e.g. a 20 px frame with padding 2 gives 20 + 5 + 4 = 29.
				Int32 height = (Int32)( stateSize.Height + _trackerRenderer.StateSize.Height * TicksHeightMultiplier ) + _trackArea.Vertical;
				Height = height;
				MinimumSize = new Size( _trackArea.Horizontal + 5, height );
				// Minimum and maximum heights are equal, which locks the height to that value.
				MaximumSize = new Size( 4000, height );
			}
		}

		private void UpdateTrackBackgroundSize()
		{
			// Without a default skin image the background is stretched to the full control height.
			Int32 height = _trackBackgroundRenderer.DefaultSkinImage == null ? Height : _trackBackgroundRenderer.DefaultSkinImage.Height;
			_trackBackgroundRenderer.FinalSize = new Size( GetTrackRectangle().Width, height );
		}

		private void DrawTracker( Rectangle clipRectangle )
		{
			//If the control is disabled and it is not allowed to show the tracker, return and skip the drawing
			if ( !ShowTrackerWhenDisabled && !Enabled )
			{
				return;
			}

			_trackerRectangle = GetTrackerRectangle();
			//If the trackbar is not needed to be redrawn, skip the drawing
			if ( !clipRectangle.IntersectsWith( _trackerRectangle ) )
			{
				return;
			}

			Image trackerImage = _trackerRenderer.GetFinalImage( GetTrackerState() );
			if ( null == trackerImage )
			{
				return;
			}

			//The resource is locked while painting with it
			lock ( trackerImage )
				_paintGraphics.DrawImage( trackerImage, _trackerRectangle );
		}

		public Rectangle GetTrackerRectangle()
		{
			Rectangle trackRectangle = GetTicksRectangle();
			Single multiplier = Range == 0 ? 0 : (Single)trackRectangle.Width / (Single)Range;
			// Centres the tracker on the value: with a 200 px ticks area, range 10 and Value 5,
			// the centre lies 100 px in, and the left edge is half a frame before it. A range of
			// zero centres it on the start.
			return new Rectangle( (Int32)( trackRectangle.Left + ( Value - Minimum ) * multiplier ) - TrackerSize.Width / 2, _trackArea.Top + TrackerPadding.Top, TrackerSize.Width, TrackerSize.Height );
		}

		private EButtonState GetTrackerState()
		{
			EButtonState state = EButtonState.Normal;
			//The trackbar is disabled
			if ( !Enabled )
			{
				state = EButtonState.Disabled;
			}
			//The trackbar is being grapped - using the mouse left click
			else if ( _isGriped )
			{
				// MouseDown while the left button is held, MouseOver while still grabbed after it is
				// released.
				state = MouseButtons == MouseButtons.Left ? EButtonState.MouseDown : EButtonState.MouseOver;
			}
			return state;
		}

		private Rectangle GetTicksRectangle()
		{
			Size trackerSize = TrackerSize;
			Int32 halfTrackerWidth = trackerSize.Width / 2;
			Rectangle trackRectangle = GetTrackRectangle();
			Int32 ticksHeight = (Int32)( ( trackRectangle.Height - TrackerPadding.Vertical ) * TicksHeightMultiplier );
			// The ticks area is inset by half a tracker width on each side so the tracker never
			// overhangs the track at Minimum or Maximum.
			return new Rectangle( _trackArea.Left + TrackerPadding.Left + halfTrackerWidth, trackRectangle.Bottom - ticksHeight - TrackerPadding.Bottom, trackRectangle.Width - TrackerSize.Width - TrackerPadding.Horizontal, ticksHeight );
		}

		private void DrawTicks()
		{
			if ( !UseTicks )
			{
				return;
			}
			Rectangle ticksRect = GetTicksRectangle();
			using ( Pen pen = new Pen( Enabled ? _ticksColor : ControlPaint.LightLight( _ticksColor ) ) )
			{
				//Draw the ticks range
				_paintGraphics.DrawLine( pen, ticksRect.Left, ticksRect.Bottom, ticksRect.Right, ticksRect.Bottom );
				//Calculate the ticks offset
				Int32 range = Range;
				Single offsrt = (Single)ticksRect.Width / (Single)range;
				//Calculate the tick height
				Int32 tickY = (Int32)( ticksRect.Height * TickHeightMultiplier );
				//Calculate the ticks Y coordinate
				Int32 startTickY = ticksRect.Bottom - tickY;
				//Draw all segments; with a frequency below 1 only the start and the end
				for ( Int32 i = TickFrequency; TickFrequency > 0 && i < Range; i += TickFrequency )
				{
					Int32 tickX = (Int32)( ticksRect.Left + offsrt * i );
					_paintGraphics.DrawLine( pen, tickX, startTickY, tickX, ticksRect.Bottom );
				}
				//Draw the start
				_paintGraphics.DrawLine( pen, ticksRect.Left, ticksRect.Top, ticksRect.Left, ticksRect.Bottom );
				//Draw the end
				_paintGraphics.DrawLine( pen, ticksRect.Right, ticksRect.Top, ticksRect.Right, ticksRect.Bottom );
			}
		}

		private void DrawTrackerBackground( Rectangle clipRectangle )
		{
			// The background is centred vertically within the track rectangle.
			Rectangle trackerBackgroundRect = new Rectangle( new Point( _trackArea.Left, ( GetTrackRectangle().Height - _trackBackgroundRenderer.StateSize.Height ) / 2 ), _trackBackgroundRenderer.FinalSize );

			//If the trackbar is not needed to be redrawn, skip the drawing
			if ( !trackerBackgroundRect.IntersectsWith( clipRectangle ) )
			{
				return;
			}
			Rectangle r = Rectangle.Intersect( trackerBackgroundRect, clipRectangle );
			// Source rectangle: the clipped area shifted into image coordinates so only the
			// invalid part is copied.
			Rectangle dr = new Rectangle( new Point( r.Left - trackerBackgroundRect.Left,
				r.Top - trackerBackgroundRect.Top ), r.Size );

			Image backgroundImage = _trackBackgroundRenderer.GetFinalImage();

			//Lock the resource while painting with it
			lock ( backgroundImage )
				_paintGraphics.DrawImage( backgroundImage, r, dr, GraphicsUnit.Pixel );
		}

		private void DrawBackground( Rectangle clipRectangle )
		{
			//Fill background
			if ( BackColor != Color.Transparent )
			{
				using ( SolidBrush b = new SolidBrush( BackColor ) )
				{
					_paintGraphics.FillRectangle( b, clipRectangle );
				}
			}
		}
		#endregion

		private Rectangle GetTrackRectangle()
		{
			return new Rectangle( _trackArea.Left, _trackArea.Top, Width - _trackArea.Horizontal, Height - _trackArea.Vertical );
		}

		private ETrackBarHitArea GetHitArea( Point mouseLocation )
		{
			ETrackBarHitArea eHitArea = ETrackBarHitArea.None;
			if ( _trackerRectangle.Contains( mouseLocation ) )
			{
				eHitArea = ETrackBarHitArea.Tracker;
			}
			else if ( mouseLocation.Y <= _trackerRectangle.Bottom )
			{
				eHitArea = mouseLocation.X < _trackerRectangle.Left ? ETrackBarHitArea.BeforeTracker : ETrackBarHitArea.AfterTracker;
			}
			return eHitArea;
		}

		private void PerformLargeChange( Int32 sign )
		{
			Value += sign * LargeChange;
		}

		public Int32 GetTrackValue( Point mouseLocation )
		{
			Rectangle trackerRect = GetTicksRectangle();
			Single multiplier = (Single)trackerRect.Width / (Single)Range;
			Int32 mouseValue = mouseLocation.X - trackerRect.Left;
			// Maps pixels back to a value: 200 px over range 10 gives 20 px per step, so x = 50 px
			// into the area gives Minimum + round(2.5) = Minimum + 2 under banker's rounding.
			Int32 value = Minimum + (Int32)Math.Round( mouseValue / multiplier );
			if ( IsUseMouseSnap )
			{
				value = CalculateClosestSnapValue( value );
			}
			return value;
		}

		private Int32 CalculateClosestSnapValue( Int32 value )
		{
			// Dividing by SmallChange yields infinity or NaN when SmallChange is zero.
			Single toSnap = (Single)value / (Single)SmallChange;
			return (Int32)( Math.Round( toSnap ) * SmallChange );
		}

		private enum ETrackBarHitArea
		{
			None,
			Tracker,
			BeforeTracker,
			AfterTracker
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

		#region Skin support
		/// <summary>
		/// Gets or sets a value indicating whether the control is skinnable.
		/// </summary>
		[ Browsable( true ), DefaultValue( true ), Category( "Skin Properties" ) ]
		public bool IsSkinAllowed
		{
			get
			{
				return _isSkinAllowed;
			}
			set
			{
				_isSkinAllowed = value;
			}
		}

		/// <summary>
		/// Gets or sets the type of the custom skin control.
		/// </summary>
		[ DefaultValue( "" ), Browsable( true ), Category( "Skin Properties" ) ]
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
		/// Gets a value indicating which base control will be skinned.
		/// </summary>
		/// <value>The type of the skin control.</value>
		[ Browsable( true ), Category( "Skin Properties" ), DefaultValue( ESkinControlType.TrackBar ) ]
		public virtual ESkinControlType SkinControlType
		{
			get
			{
				return _skinControlType;
			}
			set
			{
				_skinControlType = value;
			}
		}
		public void ApplySkin( AdvancedSkinControl skinControl )
		{
			AdvancedSkinTrackBar skinTrackBar = skinControl as AdvancedSkinTrackBar;
			if ( null != skinTrackBar )
			{
				BeginInit();
				TicksColor = skinTrackBar.TicksColor;
				//Apply UseTicks
				if ( skinTrackBar.TickStyle != null )
					UseTicks = skinTrackBar.TickStyle.Value != TickStyle.None;
				//Update tracker renderer
				_trackerRenderer.BeginInit();
				// Throws if the skin has no default tracker or background image, since their sizes
				// are read right after.
				_trackerRenderer.DefaultSkinImage = skinTrackBar.TrackerRenderer.DefaultSkinImage;
				_trackerRenderer.FinalSize = new Size( _trackerRenderer.DefaultSkinImage.Width / 5, _trackerRenderer.DefaultSkinImage.Height );
				_trackerRenderer.SetNotResizedItems( skinTrackBar.TrackerRenderer );
				//Update track background renderer
				_trackBackgroundRenderer.BeginInit();
				_trackBackgroundRenderer.DefaultSkinImage = skinTrackBar.TrackBackground.DefaultSkinImage;
				// The suffix keeps the background renderer's name distinct from the skin control's
				// own name.
				_trackBackgroundRenderer.ControlName = skinTrackBar.ControlName + "2";
				_trackBackgroundRenderer.FinalSize = new Size( GetTrackRectangle().Width, _trackBackgroundRenderer.DefaultSkinImage.Height );
				_trackBackgroundRenderer.SetNotResizedItems( skinTrackBar.TrackBackground );

				//Update tracker padding
				if ( skinTrackBar.TrackerPadding != null )
				{
					_trackerPadding = skinTrackBar.TrackerPadding.Value;
				}
				//Update track background padding - track area
				if ( skinTrackBar.TrackBackgroundPadding != null )
				{
					_trackArea = skinTrackBar.TrackBackgroundPadding.Value;
				}
				_trackerRenderer.EndInit();
				_trackBackgroundRenderer.EndInit();
				// Recomputes height and background width after the padding and images change; both
				// depend on them.
				UpdateAllowedHeight();
				UpdateTrackBackgroundSize();
				EndInit();
				//Repaint the control
				Refresh();
			}
		}
		#endregion
	}
}
