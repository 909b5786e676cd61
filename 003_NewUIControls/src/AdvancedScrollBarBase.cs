namespace NewUIControls;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using NewUIControls.Design;
using NewUIControls.SkinComponents;
using NewUIControls.SkinRenderers;
using NewHelpers;

[Designer(typeof(AdvancedScrollBarBaseDesigner))]
public abstract class AdvancedScrollBarBase : Control, ISupportInitialize, IAdvancedControl
{
    #region Properties

    private Int32 _maximum = 10;
    private Int32 _minimum;
    private Int32 _smallChange = 1;
    private Int32 _largeChange = 5;
    private Int32 _value;
    private Single _trackersCount = 5f;
    private Int32 _minimumTrackerSize = 18;

    /// <summary>
    ///     The minimum tracker size
    /// </summary>
    [Category("Advanced"), DefaultValue(18)]
    public Int32 MinimumTrackerSize
    {
        get { return _minimumTrackerSize; }
        set
        {
            _minimumTrackerSize = value;
            // The tracker renderer's size is updated straight away, because painting uses its
            // FinalSize to choose between the normal and small tracker skins.
            RefreshTrackerSize();
            Invalidate();
        }
    }

    /// <summary>
    ///     The time interval between value changing if user click the scrollbar arrows.
    /// </summary>
    [Category("Advanced"), DefaultValue(100)]
    public Int32 LoopTimerInterval
    {
        get { return _valueTimer.Interval; }
        set
        {
            // Values outside 10..1000 ms are ignored without an exception, and the old interval
            // stays.
            if (value < 10 || value > 1000)
            {
                return;
            }

            _valueTimer.Interval = value;
        }
    }

    /// <summary>
    ///     Gets the upper left arrow button size. If you need to change the size, you should use
    ///     UpLeftRenderer.FinalSize
    /// </summary>
    private Size UpLeftButtonSize => _upLeftRenderer.FinalSize;

    /// <summary>
    ///     Gets the bottom right arrow button size. If you need to change the size, you should use
    ///     DownRightRenderer.FinalSize
    /// </summary>
    private Size DownRightButtonSize => _downRightRenderer.FinalSize;

    /// <summary>
    ///     Gets the rectangle that contains the upper left arrow button
    /// </summary>
    private Rectangle UpLeftButtonRectangle => new Rectangle(Point.Empty, UpLeftButtonSize);

    /// <summary>
    ///     Gets the rectangle that contains the bottom right arrow button
    /// </summary>
    private Rectangle DownRightButtonRectangle
    {
        get
        {
            Size buttonSize = DownRightButtonSize;
            Point buttonLocation =
                Orientation == ScrollOrientation.HorizontalScroll
                    ? new(Width - buttonSize.Width, 0)
                    : new Point(0, Height - buttonSize.Height);
            return new Rectangle(buttonLocation, buttonSize);
        }
    }

    /// <summary>
    ///     Gets the tracker size
    /// </summary>
    private Size TrackerSize
    {
        get
        {
            Size trackSize = TrackAreaSize;
            Size szTracker =
                Orientation == ScrollOrientation.HorizontalScroll
                    ? new(Math.Max((Int32)(trackSize.Width / TrackersCount), MinimumTrackerSize), trackSize.Height)
                    : new Size(trackSize.Width, Math.Max((Int32)(trackSize.Height / TrackersCount), MinimumTrackerSize));
            return szTracker;
        }
    }

    /// <summary>
    ///     Gets the tracker rectangle
    /// </summary>
    private Rectangle TrackerRectangle
    {
        get
        {
            Size trackerSize = TrackerSize;
            Point offset;
            Rectangle trackRect = TrackAreaRectangle;
            Int32 freeSpace =
                Orientation == ScrollOrientation.HorizontalScroll
                    ? trackRect.Width - trackerSize.Width
                    : trackRect.Height - trackerSize.Height;
            // Pixels per value unit: the free travel of the tracker divided by the value range.
            // For example, a 100 px track with a 20 px tracker and a range of 0..10 gives 80 / 10
            // = 8 px per unit, so a value of 5 puts the tracker 40 px into the track. A range of
            // zero keeps the tracker at the start of the track.
            Single pixStep = Range == 0 ? 0 : (Single)freeSpace / Range;
            Int32 finalMv = (Int32)((Value - Minimum) * pixStep);
            if (Orientation == ScrollOrientation.HorizontalScroll)
            {
                offset = new(trackRect.Left + finalMv, 0);
            }
            else
            {
                offset = new(0, trackRect.Top + finalMv);
            }

            Rectangle res = new(offset, TrackerSize);
            return res;
        }
    }

    /// <summary>
    ///     Gets the area size (area before tracker or area after tracker)
    /// </summary>
    private Size TrackAreaSize
    {
        get
        {
            Size sz =
                Orientation == ScrollOrientation.HorizontalScroll
                    ? new(Width - UpLeftButtonSize.Width - DownRightButtonSize.Width, Height)
                    : new Size(Width, Height - UpLeftButtonSize.Height - DownRightButtonSize.Height);
            return sz;
        }
    }

    /// <summary>
    ///     Gets the area rectangle (area before tracker or area after tracker)
    /// </summary>
    private Rectangle TrackAreaRectangle =>
        new(Orientation == ScrollOrientation.HorizontalScroll
            ? new(UpLeftButtonSize.Width, 0)
            : new Point(0, UpLeftButtonSize.Height), TrackAreaSize);

    /// <summary>
    ///     Gets the scroll bar orientation
    /// </summary>
    [Browsable(false)]
    public virtual ScrollOrientation Orientation => ScrollOrientation.HorizontalScroll;

    /// <summary>
    ///     Gets or sets the tracker size. The value means how many trackers can fit into the scrollbar.
    /// </summary>
    [Category("Advanced"), DefaultValue(5f)]
    public Single TrackersCount
    {
        get { return _trackersCount; }
        set
        {
            if (_trackersCount == value)
            {
                return;
            }

            _trackersCount = value;
            RefreshTrackerSize();
            Invalidate();
        }
    }

    /// <summary>
    ///     Gets if the control is in initialization
    /// </summary>
    [Browsable(false)]
    public Boolean IsInit => _isInit;

    /// <summary>
    ///     Gets or sets the maximum value of the scroll bar.
    /// </summary>
    [Category("Advanced"), DefaultValue(10)]
    public Int32 Maximum
    {
        get { return _maximum; }
        set
        {
            if (_maximum == value)
            {
                return;
            }

            // Equal values are allowed, which gives a range of zero. Value is pulled down to the
            // new maximum before MaximumChanged is raised, so handlers see a consistent value.
            if (value < _minimum)
            {
                throw new ArgumentOutOfRangeException("value", "The maximum value cannot be less then minimum value");
            }

            _maximum = value;
            if (_value > _maximum)
            {
                Value = _maximum;
            }

            OnMaximumChanged();
            Invalidate();
        }
    }

    /// <summary>
    ///     Gets the range of the scroll bar
    /// </summary>
    [Browsable(false)]
    public Int32 Range => Maximum - Minimum;

    /// <summary>
    ///     Gets or sets the minimum value of the scroll bar.
    /// </summary>
    [Category("Advanced"), DefaultValue(0)]
    public Int32 Minimum
    {
        get { return _minimum; }
        set
        {
            if (_minimum == value)
            {
                return;
            }

            // Value is raised to the new minimum before MinimumChanged is raised.
            if (value > _maximum)
            {
                throw new ArgumentOutOfRangeException("value", "The minimum value cannot be bigger then maximum value");
            }

            _minimum = value;
            if (_value < _minimum)
            {
                Value = _minimum;
            }

            OnMinimumChanged();
            Invalidate();
        }
    }

    /// <summary>
    ///     Gets or sets the value of the scrollbar.
    /// </summary>
    [Category("Advanced"), DefaultValue(0)]
    public Int32 Value
    {
        get { return _value; }
        set
        {
            // The value is clamped into Minimum..Maximum, and only an actual change raises
            // ValueChanged. Repeated clicks at an end are therefore silent.
            if (value > _maximum)
            {
                value = _maximum;
            }

            if (value < _minimum)
            {
                value = _minimum;
            }

            if (_value == value)
            {
                return;
            }

            _value = value;
            OnValueChanged();
            Invalidate();
        }
    }

    /// <summary>
    ///     Gets or sets a value indicating how much value changes if user press the left or the right scroll button.
    /// </summary>
    [Category("Advanced"), DefaultValue(1)]
    public Int32 SmallChange { get { return _smallChange; } set { _smallChange = value; } }

    /// <summary>
    ///     Gets or sets a value indicating how much value changes if user click in the area before or after the tracker.
    /// </summary>
    [Category("Advanced"), DefaultValue(5)]
    public Int32 LargeChange { get { return _largeChange; } set { _largeChange = value; } }

    #endregion

    #region Fields

    /// <summary>
    ///     The current low level renderer that renders the left or the top button
    /// </summary>
    protected AdvancedStatesImageRenderer? _upLeftRenderer = new();

    /// <summary>
    ///     The current low level renderer that renders the right or the bottom button
    /// </summary>
    protected AdvancedStatesImageRenderer? _downRightRenderer = new();

    /// <summary>
    ///     The current low level renderer that renders the tracker
    /// </summary>
    protected AdvancedStatesImageRenderer _trackerRenderer;

    /// <summary>
    ///     The current low level renderer that renders the tracker
    /// </summary>
    protected AdvancedStatesImageRenderer? _trackerSmallRenderer;

    /// <summary>
    ///     The current low level renderer that renders the track area
    /// </summary>
    protected AdvancedStatesImageRenderer _trackAreaRenderer;

    private readonly Timer _valueTimer;
    private Boolean _isGriped;

    /// <summary>
    ///     Indicates if the control is in initialilzation
    /// </summary>
    private Boolean _isInit;

    /// <summary>
    ///     The graphics used while painting
    /// </summary>
    private Graphics _paintGraphics;

    private Point _trackerPixelOffset = Point.Empty;
    private String _customSkinControlType = String.Empty;

    /// <summary>
    ///     The current hit area
    /// </summary>
    private EScrollBarHitArea _scrollBarHitArea;

    /// <summary>
    ///     The current hit area state
    /// </summary>
    private EButtonState _scrollBarHitAreaState;

    private Boolean _isSkinAllowed = true;

    #endregion

    /// <summary>
    ///     Constructor
    /// </summary>
    protected AdvancedScrollBarBase()
    {
        _trackAreaRenderer = new AdvancedStatesImageRenderer();

        _trackerRenderer = new AdvancedStatesImageRenderer();
        // The tracker renderer can ask for a repaint by itself. The other renderers are not
        // subscribed here.
        _trackerRenderer.RaisedForceRedraw += StatesRendererOnRaisedForceRedraw;

        _upLeftRenderer = new AdvancedStatesImageRenderer();

        _downRightRenderer = new AdvancedStatesImageRenderer();

        // Double buffering with all painting in WM_PAINT avoids flicker when the control repaints
        // during drags and auto-repeat.
        SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        SetStyle(ControlStyles.SupportsTransparentBackColor, true);

        _valueTimer = new Timer {Interval = 100};

        _valueTimer.Tick += valueTimer_OnTick;
        // The timer stays off until an arrow or track-area press starts it in OnMouseDown.
        _valueTimer.Stop();
    }

    /// <summary>
    ///     The type of the skin thay is used for control identification. If a derived control has its own skin, you should
    ///     override it.
    /// </summary>
    protected abstract ESkinControlType EControlType { get; }

    /// <summary>
    ///     The skin control type. Every control with different skin type can be skinned differently.
    ///     This allows us to create very advanced skins, like Blue, Red, etc.
    /// </summary>
    public abstract ESkinControlType SkinControlType { get; set; }

    private void RefreshTrackerSize()
    {
        Size szTracker = TrackerSize;
        _trackerRenderer.FinalSize = szTracker;
        if (_trackerSmallRenderer != null)
        {
            _trackerSmallRenderer.FinalSize = szTracker;
        }
    }

    private void StatesRendererOnRaisedForceRedraw(Object sender, EventArgs e)
    {
        Invalidate();
    }

    protected void UpdateAllowedSize(Boolean preserveOldSizes)
    {
        // The cross-axis size is locked to the arrow button's thickness. The scroll-axis minimum
        // is three button lengths, enough for two arrows and a track of one button length.
        Size szMax = new(10000, 10000);
        Size szMin = Size.Empty;
        if (Orientation == ScrollOrientation.HorizontalScroll)
        {
            Size btnSize = UpLeftButtonSize;
            szMin.Height = szMax.Height = btnSize.Height;
            szMin.Width = UpLeftButtonSize.Width * 3;
        }
        else
        {
            Size btnSize = UpLeftButtonSize;
            szMin.Width = szMax.Width = btnSize.Width;
            szMin.Height = UpLeftButtonSize.Height * 3;
        }

        // When preserveOldSizes is false, the control is shrunk to that minimum size, as for a
        // newly created control.
        if (preserveOldSizes == false)
        {
            Size = szMin;
        }

        MinimumSize = szMin;
        MaximumSize = szMax;
    }

    private void DrawTracker(Rectangle clipRectangle)
    {
        Rectangle rect = TrackerRectangle;
        if (clipRectangle.IntersectsWith(rect) == false)
        {
            return;
        }

        EButtonState state = EButtonState.Normal;
        if (Enabled)
        {
            if (_scrollBarHitArea == EScrollBarHitArea.Tracker)
            {
                state = _scrollBarHitAreaState;
            }
        }
        else
        {
            state = EButtonState.Disabled;
        }

        Image image = GetCurrentTrackerRenderer().GetFinalImage(state);
        if (image != null)
        {
            _paintGraphics.DrawImage(image, rect);
        }
    }

    /// <summary>
    /// This switches to the small tracker skin when the tracker is shorter than the parts of the
    /// normal skin that cannot be stretched. Without that, those parts would not fit.
    /// </summary>
    private AdvancedStatesImageRenderer GetCurrentTrackerRenderer()
    {
        AdvancedStatesImageRenderer statesImageRenderer = _trackerRenderer;
        if (_trackerSmallRenderer == null)
        {
            return statesImageRenderer;
        }
        Boolean shouldUseSmallRenderer;

            if (Orientation == ScrollOrientation.HorizontalScroll)
            {
                shouldUseSmallRenderer =
                    statesImageRenderer.GetNotResizedPartsHorSize() > statesImageRenderer.FinalSize.Width;
            }
            else
            {
                shouldUseSmallRenderer =
                    statesImageRenderer.GetNotResizedPartsVertSize() > statesImageRenderer.FinalSize.Height;
            }

            if (shouldUseSmallRenderer)
            {
                statesImageRenderer = _trackerSmallRenderer;
            }

        return statesImageRenderer;
    }

    private void DrawTrackArea(Rectangle clipRectangle)
    {
        Rectangle rect = TrackAreaRectangle;
        if (clipRectangle.IntersectsWith(rect) == false)
        {
            return;
        }

        EButtonState state = EButtonState.Normal;
        if (Enabled)
        {
            if (_scrollBarHitArea == EScrollBarHitArea.BeforeTracker ||
                _scrollBarHitArea == EScrollBarHitArea.AfterTracker)
            {
                state = _scrollBarHitAreaState;
            }
        }
        else
        {
            state = EButtonState.Disabled;
        }

        Image? image = _trackAreaRenderer.GetFinalImage(state);
        if (image != null)
        {
            lock (image)
            {
                // The track image is drawn at its own size. Its size follows the control through
                // OnResize setting FinalSize to TrackAreaSize.
                _paintGraphics.DrawImage(image, rect.X, rect.Y, image.Width, image.Height);
            }
        }
    }

    private void DrawButtons(Rectangle clipRectangle)
    {
        Rectangle leftButtonRectangle = UpLeftButtonRectangle;
        if (clipRectangle.IntersectsWith(leftButtonRectangle))
        {
            EButtonState state = EButtonState.Normal;
            if (Enabled)
            {
                if (_scrollBarHitArea == EScrollBarHitArea.UpLeftButton)
                {
                    state = _scrollBarHitAreaState;
                }
            }
            else
            {
                state = EButtonState.Disabled;
            }

            Image image = _upLeftRenderer.GetFinalImage(state);
            if (image != null)
            {
                lock (image)
                {
                    _paintGraphics.DrawImage(image, leftButtonRectangle);
                }
            }
        }

        Rectangle rightButtonRectangle = DownRightButtonRectangle;
        if (clipRectangle.IntersectsWith(rightButtonRectangle))
        {
            EButtonState state = EButtonState.Normal;
            if (Enabled)
            {
                if (_scrollBarHitArea == EScrollBarHitArea.DownRightButton)
                {
                    state = _scrollBarHitAreaState;
                }
            }
            else
            {
                state = EButtonState.Disabled;
            }

            Image image = _downRightRenderer.GetFinalImage(state);
            if (image != null)
            {
                lock (image)
                {
                    _paintGraphics.DrawImage(image, rightButtonRectangle);
                }
            }
        }
    }

    private void DrawBackground(Rectangle clipRectangle)
    {
        using (SolidBrush brush = new(BackColor))
        {
            _paintGraphics.FillRectangle(brush, clipRectangle);
        }
    }

    public void PerformLargeChange(Int32 sign)
    {
        // The sign picks the direction (-1 or 1). Out-of-range results are clamped by the Value
        // setter.
        Value += sign * LargeChange;
    }

    public void PerformSmallChange(Int32 sign)
    {
        Value += sign * SmallChange;
    }

    private EScrollBarHitArea GetHitArea(Point mouseLocation)
    {
        Rectangle tracker = TrackerRectangle;
        // The buttons are tested before the tracker, so they win where they overlap. Anything left
        // is split by the tracker's leading edge into the areas before and after it.
        if (UpLeftButtonRectangle.Contains(mouseLocation))
        {
            return EScrollBarHitArea.UpLeftButton;
        }

        if (DownRightButtonRectangle.Contains(mouseLocation))
        {
            return EScrollBarHitArea.DownRightButton;
        }

        if (tracker.Contains(mouseLocation))
        {
            return EScrollBarHitArea.Tracker;
        }

        // This compares along the scroll axis only. The cross-axis coordinate does not affect
        // which side of the tracker is chosen.
        Int32 pos = Orientation == ScrollOrientation.HorizontalScroll ? tracker.Left : tracker.Top;
        Int32 mousePos = Orientation == ScrollOrientation.HorizontalScroll ? mouseLocation.X : mouseLocation.Y;
        if (mousePos < pos)
        {
            return EScrollBarHitArea.BeforeTracker;
        }

        return EScrollBarHitArea.AfterTracker;
    }

    private void ProcessMouseClick()
    {
        // The cursor is read again rather than taken from an event, because this also runs from
        // the repeat timer. On a timer tick there are no mouse event arguments.
        Point mouseLocation = PointToClient(MousePosition);
        EScrollBarHitArea hitArea = GetHitArea(mouseLocation);
        // While a button or track area is held, the hit area is frozen. If the cursor has moved
        // elsewhere, a repeat tick does nothing until the cursor comes back.
        if (hitArea != _scrollBarHitArea)
        {
            return; //no longer in the same hit area
        }

        switch (_scrollBarHitArea)
        {
            case EScrollBarHitArea.AfterTracker:
                PerformLargeChange(1);
                break;
            case EScrollBarHitArea.BeforeTracker:
                PerformLargeChange(-1);
                break;
            case EScrollBarHitArea.UpLeftButton:
                PerformSmallChange(-1);
                break;
            case EScrollBarHitArea.DownRightButton:
                PerformSmallChange(1);
                break;
        }
    }

    #region Events override

    private void valueTimer_OnTick(Object sender, EventArgs e)
    {
        ProcessMouseClick();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        // A press is taken only over a known hit area, and only when no press is already active,
        // so a second button going down does not restart the repeat.
        if (Enabled &&
            _scrollBarHitArea != EScrollBarHitArea.None &&
            _scrollBarHitAreaState != EButtonState.MouseDown &&
            (e.Button & MouseButtons.Left) != 0)
        {
            _scrollBarHitAreaState = EButtonState.MouseDown;
            // Arrows and track areas act once at once, then repeat at LoopTimerInterval until the
            // mouse is released. The tracker is dragged instead.
            if (_scrollBarHitArea != EScrollBarHitArea.Tracker)
            {
                ProcessMouseClick();
                _valueTimer.Start();
            }
            else
            {
                //we are on the tracker
                if (Orientation == ScrollOrientation.HorizontalScroll)
                {
                    // This stores where inside the tracker the press landed. OnMouseMove uses it
                    // to keep that point under the cursor while dragging.
                    _trackerPixelOffset = new Point(e.X - TrackerRectangle.Left, 0);
                }
                else
                {
                    _trackerPixelOffset = new Point(0, e.Y - TrackerRectangle.Top);
                }

                _isGriped = true;
            }
        }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        if (_scrollBarHitAreaState == EButtonState.MouseDown && (e.Button & MouseButtons.Left) != 0)
        {
            // After release the state goes back to hover if the cursor is still over a part.
            // Otherwise it goes back to normal.
            _scrollBarHitAreaState = _scrollBarHitArea == EScrollBarHitArea.None
                ? EButtonState.Normal
                : EButtonState.MouseOver;
            _isGriped = false;
            _valueTimer.Stop();
            Invalidate();
        }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (_isGriped)
        {
            Size trackerSize = TrackerSize;
            Rectangle trackAreaRect = TrackAreaRectangle;
            Int32 freeSpace;
            Int32 areaPos;
            Int32 pixValue;
            if (Orientation == ScrollOrientation.HorizontalScroll)
            {
                freeSpace = trackAreaRect.Width - trackerSize.Width;
                areaPos = trackAreaRect.Left;
                // The grip offset recorded on mouse down is subtracted so the tracker keeps the
                // same point under the cursor and does not jump so its edge meets the mouse.
                pixValue = e.X - _trackerPixelOffset.X - areaPos;
            }
            else
            {
                freeSpace = trackAreaRect.Height - trackerSize.Height;
                areaPos = trackAreaRect.Top;
                pixValue = e.Y - _trackerPixelOffset.Y - areaPos;
            }

            // This inverts the mapping in TrackerRectangle. With 8 px per unit and the tracker's
            // leading edge dragged 43 px into the track, the value is Minimum + round(43 / 8) =
            // Minimum + 5. The Value setter clamps drags past either end.
            Single pixStep = (Single)freeSpace / Range;
            Value = Minimum + (Int32)Math.Round(pixValue / pixStep);
        }
        else
        {
            // While a button is held, hover tracking is paused so the pressed part stays
            // highlighted even if the cursor leaves it.
            if (_scrollBarHitAreaState != EButtonState.MouseDown)
            {
                if (Enabled)
                {
                    EScrollBarHitArea newHitArea = GetHitArea(e.Location);
                    _scrollBarHitAreaState = EButtonState.MouseOver;
                    if (newHitArea != _scrollBarHitArea)
                    {
                        _scrollBarHitArea = newHitArea;
                        Invalidate();
                    }
                }
            }
        }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        // Leaving during a press keeps the hit area, so the pressed look and repeat logic survive
        // until mouse up.
        if (_scrollBarHitAreaState != EButtonState.MouseDown)
        {
            _scrollBarHitArea = EScrollBarHitArea.None;
            Invalidate();
        }
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
        base.OnMouseWheel(e);
        if (Enabled)
        {
            if (!_isGriped)
            {
                if (_scrollBarHitAreaState != EButtonState.MouseDown)
                {
                    // Each wheel notch moves by one LargeChange against the wheel delta's sign
                    // (wheel up scrolls up), however large the delta is. Wheel input is ignored
                    // while dragging or holding.
                    PerformLargeChange(Math.Sign(-e.Delta));
                }
            }
        }
    }

    /// <summary>
    /// The tracker and track-area renderers are resized here. Their images are prepared at
    /// FinalSize, so the sizes must follow the control's size.
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        RefreshTrackerSize();
        _trackAreaRenderer.FinalSize = TrackAreaSize;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        // Painting is skipped between BeginInit and EndInit, while renderers and sizes may be half
        // set up.
        if (IsInit)
        {
            return;
        }

        // The draw helpers read this field, so it must be set before any of them run in this paint
        // pass.
        _paintGraphics = e.Graphics;

        // The draw order is background, buttons, track area, then tracker, so the tracker ends up
        // on top of the track.
        DrawBackground(e.ClipRectangle);
        DrawButtons(e.ClipRectangle);
        DrawTrackArea(e.ClipRectangle);
        DrawTracker(e.ClipRectangle);
    }

    #endregion

    #region Events that must be fired

    [Category("Advanced")]
    public event EventHandler? ValueChanged;

    [Category("Advanced")]
    public event EventHandler? MinimumChanged;

    [Category("Advanced")]
    public event EventHandler? MaximumChanged;

    protected void OnMaximumChanged()
    {
        MaximumChanged?.Invoke(this, EventArgs.Empty);
    }

    protected void OnMinimumChanged()
    {
        MinimumChanged?.Invoke(this, EventArgs.Empty);
    }

    protected void OnValueChanged()
    {
        ValueChanged?.Invoke(this, EventArgs.Empty);
    }

    #endregion

    #region IAdvancedControl Members

    /// <summary>
    ///     Begins the initialization of the control. This method is called when the Visual
    ///     Studio Designer adds the control to the designer.
    /// </summary>
    public void BeginInit()
    {
        _isInit = true;
    }

    /// <summary>
    ///     Ends the initialization of the control. This method is called after the control
    ///     is added to the designer.
    /// </summary>
    public void EndInit()
    {
        _isInit = false;
    }

    /// <summary>
    ///     Gets or sets if a control is allowed to be skinned
    /// </summary>
    [Category("Skin Properties"), DefaultValue(true), Browsable(true)]
    public Boolean IsSkinAllowed { get { return _isSkinAllowed; } set { _isSkinAllowed = value; } }

    /// <summary>
    ///     Returns the type of control that can be used to soft-identify controls based on the same control
    ///     Really useful for derived controls. This one is used if the control does not have its own skin
    /// </summary>
    [Category("Skin Properties"), DefaultValue(""), Browsable(true)]
    public virtual String CustomSkinControlType { get { return _customSkinControlType; } set { _customSkinControlType = value; } }

    /// <summary>
    ///     Applies skins to the control
    /// </summary>
    public void ApplySkin(AdvancedSkinControl skinControl)
    {
        AdvancedSkinScrollBarHor skin = skinControl as AdvancedSkinScrollBarHor;
        if (skin != null)
        {
            // Painting is held off while the renderers are replaced piece by piece. It resumes in
            // EndInit.
            BeginInit();

            _trackAreaRenderer.DefaultSkinImage = skin.TrackAreaRenderer.DefaultSkinImage;
            // Each renderer gets the skin's control name with a numeric suffix to tell its parts
            // apart.
            _trackAreaRenderer.ControlName = skin.ControlName + "1";
            _trackerRenderer.DefaultSkinImage = skin.TrackerRenderer.DefaultSkinImage;
            _trackerRenderer.ControlName = skin.ControlName + "2";
            // A small tracker renderer is created only when the skin supplies one. Otherwise any
            // earlier one is kept as it is.
            Boolean useSmallRenderer = skin.TrackerSmallRenderer != null;
            if (useSmallRenderer == true)
            {
                if (_trackerSmallRenderer != null)
                {
                    GC.SuppressFinalize(_trackerSmallRenderer);
                }

                _trackerSmallRenderer = new AdvancedStatesImageRenderer();
                _trackerSmallRenderer.DefaultSkinImage = skin.TrackerSmallRenderer.DefaultSkinImage;
                _trackerSmallRenderer.ControlName = skin.ControlName + "3";
            }

            _trackAreaRenderer.SetNotResizedItems(skin.TrackAreaRenderer);
            _trackerRenderer.SetNotResizedItems(skin.TrackerRenderer);

            if (useSmallRenderer == true)
            {
                _trackerSmallRenderer.SetNotResizedItems(skin.TrackerSmallRenderer);
            }

            _upLeftRenderer.DefaultSkinImage = skin.UpLeftRenderer.DefaultSkinImage;
            _upLeftRenderer.ResetDefaultFinalSize();
            _upLeftRenderer.ControlName = skin.ControlName + "3";
            _downRightRenderer.DefaultSkinImage = skin.DownRightRenderer.DefaultSkinImage;
            _downRightRenderer.ResetDefaultFinalSize();
            _downRightRenderer.ControlName = skin.ControlName + "4";
            // A skin minimum of zero or less leaves the current MinimumTrackerSize in place.
            if (skin.TrackerMinimumSize > 0)
            {
                MinimumTrackerSize = skin.TrackerMinimumSize;
            }

            EndInit();

            // The layout limits are recomputed from the new button sizes, but the size the user
            // set is kept. The track and tracker images follow the new button sizes, as on resize.
            UpdateAllowedSize(true);
            RefreshTrackerSize();
            _trackAreaRenderer.FinalSize = TrackAreaSize;
        }
    }

    #endregion

    #region Hit area enum

    private enum EScrollBarHitArea
    {
        None,
        UpLeftButton,
        DownRightButton,
        Tracker,
        BeforeTracker,
        AfterTracker
    }

    #endregion
}
