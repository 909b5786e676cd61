/*
 * Provides a borderless Windows Forms window that draws its own header, side borders and status
 * bar, and redoes moving, resizing, maximizing, minimizing and the system menu on top of them.
 * Mouse events from the child controls built in InitializeComponent drive two things: a resize
 * routine polled by a timer, and a drag-to-move routine on the header. Window state is kept in a
 * private field and applied by setting Bounds directly. The corners are clipped by a cached
 * Region, built from skin opacity masks or arc sizes, and rebuilt only after the cache is cleared.
 * Skins, activation dimming and fade animations hang off ApplySkin, OnActivated and the closing
 * path.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using NewUIControls.Helpers;
using NewUIControls.Design;
using System.Drawing.Drawing2D;
using NewUIControls.SkinComponents;
using NewHelpers;
using NewHelpers.Logging;


namespace NewUIControls
{
    /// <summary>
    /// Implements ISupportInitialize so that its own setters and callers can batch property
    /// changes. While IsInit is true, OnPaint and SetRegion return early, and EndInit then rebuilds
    /// the region once.
    /// </summary>
    [Designer(typeof(AdvancedFormDesigner))]
    public class AdvancedForm : Form, ISupportInitialize, IAdvancedControl
    {
        #region Constants

        /// <summary>
        /// Interval in milliseconds of _resizeTimer, which polls the screen mouse position for as
        /// long as a resize drag lasts.
        /// </summary>
        private const int _resizeUpdateSpeed = 70;
        private const int AnimationFramesCount = 5;
        /// <summary>
        /// Upper bound for Opacity. The opening animation stops when its next step would pass this
        /// value, and it then sets the value exactly.
        /// </summary>
        private const double MaxOpacity = 1d;

        #endregion
        #region Fields

        /// <summary>
        /// Bounds saved before the form is maximized or minimized and put back when it returns to
        /// Normal. It is reset to Rectangle.Empty once restored, and RestoreBounds reads it only
        /// while the state is not Normal.
        /// </summary>
        private Rectangle _restoreBounds = Rectangle.Empty;
        private EAdvancedFormBorderStyle _advancedFormBorderStyle = EAdvancedFormBorderStyle.FixedWindow;
        private Color _borderColor = Color.FromArgb(37, 37, 37);
        /// <summary>
        /// _windowState backs the WindowState property of this class in place of the base one.
        /// _windowStatePrevious holds the state before the latest change and decides the target of
        /// a restore system command.
        /// </summary>
        private FormWindowState _windowState, _windowStatePrevious;
        private int _bottomCornerSideValue;
        private bool _isAnimateClosing;
        private bool _isAnimateOpening;
        private bool _isInit;
        private string _customSkinControlType = string.Empty;
        private ESkinControlType _skinControlType = ESkinControlType.Form;
        /// <summary>
        /// Only _isShowBottomLine is given true here. _isShowStatusbar keeps the default false, so
        /// the status bar starts with its minimal skin part.
        /// </summary>
        private bool _isShowStatusbar, _isShowBottomLine = true;
        private bool _isClosing, _isSkinAllowed = true, _isShowDim = true;
        private Image _topOpacityMask, _bottomOpacityMask;
        private Region _opacityUpperRight, _opacityUpperLeft, _opacityLowerLeft, _opacityLowerRight;
        private Control _activeControlLast;
        /// <summary>
        /// _allowResize is set only by UpdateAdvancedFormStyle, and SetResizeState refuses to
        /// choose a resize side while it is false.
        /// </summary>
        private bool _isDrawContentDuringResize = true, _allowResize;
        /// <summary>
        /// One-shot timer that delays hiding the dim overlay after reactivation. Its tick stops the
        /// timer and hides the panel.
        /// </summary>
        private readonly Timer _dimTimer;
        private Timer _animationTimer, _resizeTimer;
        /// <summary>
        /// While true, a resize drag moves a reversible outline (_resizeApproxFrame, in screen
        /// coordinates) instead of the real window. The window gets the outline's bounds only when
        /// the drag ends.
        /// </summary>
        private bool _resizeApprox;
        private Rectangle _resizeApproxFrame = Rectangle.Empty;
        private DialogResult _dialogResult;
        /// <summary>
        /// Cached window region. Null means SetRegion must rebuild it from the masks or corner
        /// sizes on its next call that is not skipped.
        /// </summary>
        private Region _formRegion;
        /// <summary>
        /// Side length in pixels of the square whose quarter-circle arc rounds each top corner. A
        /// value of 0 leaves that corner square.
        /// </summary>
        private int _topCornerLeftSideValue = 4, _topCornerRightSideValue = 4;
        protected AdvancedPanel ContentPanel;
        private AdvancedPanel statusBar;
        /// <summary>
        /// _movingPerformanceRange is how many header mouse-move events are skipped between two
        /// window moves, so with 1 only every second event moves the form. _animationSpeed is the
        /// fade timer interval in milliseconds.
        /// </summary>
        private int _movingPerformanceRange = 1, _animationSpeed = 45;
        private AdvancedPictureEx BorderRight;
        private AdvancedPictureEx BorderLeft;
        private AdvancedDummy bottomDummy;
        private AdvancedPicture resizer;
        protected AdvancedPanel statusBarArea;
        protected AdvancedFormHeader advancedFormHeader;
        private AdvancedPanel resizeGripHolder;
        public AdvancedSkinManager advancedSkinManager;
        protected AdvancedPanel dimPanel;
        /// <summary>
        /// Set around programmatic Location and Size changes during a resize so that OnPaint skips
        /// painting the half-updated window.
        /// </summary>
        private bool _isInProgress;
        private bool _isResizing;
        /// <summary>
        /// Last window state seen by OnSizeChanged. The WindowState setter also reads it to decide
        /// whether the current Bounds are worth saving as restore bounds.
        /// </summary>
        private FormWindowState _oldWindowState;
        private Point _oldMouseLocation;
        /// <summary>
        /// Edge chosen by the last MouseEnter on a resize element. _resizeOldFormSize and
        /// _resizeOldMouseLocation are the size and screen mouse position that each resize step
        /// measures its delta from.
        /// </summary>
        private EResizeSide _resizeBorderSide;
        private Size _resizeOldFormSize;
        private Point _resizeOldMouseLocation;
        /// <summary>
        /// Drag-to-move state. _formLocation is the form position being built up, and
        /// _movingLocation is the screen point of the last applied mouse position.
        /// </summary>
        private Point _formLocation;
        private bool _isMoving;
        private Point _movingLocation;
        private int _movingPerformanceIterator;

        #endregion

        #region Constructor

        /// <summary>
        /// The order of steps matters. InitializeComponent must create the child controls before
        /// the header delegate, SetPerformanceLayout and the border-style setter use them. Setting
        /// AdvancedFormBorderStyle here runs UpdateAdvancedFormStyle, which assigns the border
        /// skins and sets _allowResize.
        /// </summary>
        public AdvancedForm()
        {
            SetStyle(ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            InitializeComponent();

            // In the designer the resize grip gets its image from resources so that it is visible
            // while the form is being edited.
            if (UIEnvironment.DesignMode)
                resizer.Image = Properties.Resources.ResizeGrip;

            // The header does not own a skin manager. It hands each control it wants skinned to
            // this form's advancedSkinManager.
            advancedFormHeader.ApplySkinForControl = control => advancedSkinManager.ApplySkinForControl(control);

            SetPerformanceLayout();

            if (IsAnimateOpening)
                Opacity = 0;
            
            AdvancedFormBorderStyle = EAdvancedFormBorderStyle.SizeableWindow;

            // A 20 ms delay lets a short deactivate/activate flicker end without hiding the dim
            // overlay and then building it again.
            _dimTimer = new Timer {Interval = 20};
			_dimTimer.Tick += DimTimerOnTick;
        }

        /// <summary>
        /// Under slow quality mode the content panel's IsSimpleDrawBorder flag is turned off.
        /// SetRegion also skips region clipping in that mode.
        /// </summary>
        private void SetPerformanceLayout()
        {
            if (QualityManager.IsPerformanceSlow)
                ContentPanel.IsSimpleDrawBorder = false;
        }

        #endregion

        #region Additional properties

        [Browsable(false)]
        internal Control ActiveControlLast { get { return _activeControlLast; } set { _activeControlLast = value; } }

        [DefaultValue(true)]
        [Category("Visual appearance")]
        public bool IsDrawContentDuringResize { get { return _isDrawContentDuringResize; } set { _isDrawContentDuringResize = value; } }

        /// <summary>
        /// Combines the form's own setting with the system option for showing window contents while
        /// dragging. When this is false, IsResizing switches the drag to outline mode.
        /// </summary>
        public bool IsDrawContentDuringResizeFinal { get { return _isDrawContentDuringResize && SystemInformation.DragFullWindows; } }

        /// <summary>
        /// Setting a mask precomputes two exclusion regions from the image with RegionProcessor:
        /// one for the top-left pixel (0, 0) and one for the top-right pixel (Width - 1, 0).
        /// SetRegion later moves the right one to the form's right edge. Clearing the mask disposes
        /// both regions, and SetRegion then falls back to arcs. _formRegion is not reset here, so a
        /// new mask shows only once the cache is cleared, as ApplySkin does.
        /// </summary>
        [DefaultValue(null)]
        [Category("Visual appearance")]
        public Image TopOpacityMask
        {
            get { return _topOpacityMask; }
            set
            {
                _topOpacityMask = value;
                if (_topOpacityMask != null)
                {
                    _opacityUpperRight = RegionProcessor.GetCompositeExcludeRegion(TopOpacityMask, new Point(TopOpacityMask.Width - 1, 0));
                    _opacityUpperLeft = RegionProcessor.GetCompositeExcludeRegion(TopOpacityMask, Point.Empty);
                }
                else
                {
                    if (_opacityUpperRight != null)
                    {
                        _opacityUpperRight.Dispose();
                        _opacityUpperRight = null;
                    }
                    if (_opacityUpperLeft != null)
                    {
                        _opacityUpperLeft.Dispose();
                        _opacityUpperLeft = null;
                    }
                }
                SetRegion();
            }
        }

        /// <summary>
        /// Same as TopOpacityMask, for the bottom corners. The regions come from the bottom-left
        /// pixel (0, Height - 1) and the bottom-right pixel (Width - 1, Height - 1) of the mask,
        /// and SetRegion moves them to the form's bottom corners.
        /// </summary>
        [Category("Visual appearance")]
        [DefaultValue(null)]
        public Image BottomOpacityMask
        {
            get { return _bottomOpacityMask; }
            set
            {
                _bottomOpacityMask = value;
                if (_bottomOpacityMask != null)
                {
                    _opacityLowerLeft = RegionProcessor.GetCompositeExcludeRegion(BottomOpacityMask, new Point(0, BottomOpacityMask.Height - 1));
                    _opacityLowerRight = RegionProcessor.GetCompositeExcludeRegion(BottomOpacityMask, new Point(BottomOpacityMask.Width - 1, BottomOpacityMask.Height - 1));
                }
                else
                {
                    if (_opacityLowerLeft != null)
                    {
                        _opacityLowerLeft.Dispose();
                        _opacityLowerLeft = null;
                    }
                    if (_opacityLowerRight != null)
                    {
                        _opacityLowerRight.Dispose();
                        _opacityLowerRight = null;
                    }
                }
                SetRegion();
            }
        }

        #endregion

        #region Resize Updater

        /// <summary>
        /// A reversible frame inverts the screen pixels, so drawing the same rectangle twice erases
        /// it. Callers draw the old frame to remove it and then draw the new one.
        /// </summary>
        private void DrawResizeApproxRectangle()
        {
            if (_resizeApprox && !_resizeApproxFrame.Equals(Rectangle.Empty))
                ControlPaint.DrawReversibleFrame(_resizeApproxFrame, SystemColors.ActiveBorder, FrameStyle.Thick);
        }

        /// <summary>
        /// Only the two window styles show the caption image. Tool styles and None hide it.
        /// </summary>
        private void UpdateCaptionImage()
        {
            if (AdvancedFormBorderStyle == EAdvancedFormBorderStyle.FixedWindow || AdvancedFormBorderStyle == EAdvancedFormBorderStyle.SizeableWindow)
                advancedFormHeader.IsVisibleImageInternal = true;
            else
                advancedFormHeader.IsVisibleImageInternal = false;
        }

        /// <summary>
        /// Runs inside BeginInit/EndInit so that the many visibility and skin changes trigger one
        /// region rebuild at the end. Sizeable styles enable resizing, apply the thick border skins
        /// and hook the border MouseEnter handlers. Fixed styles disable resizing, apply the thin
        /// skins and unhook those handlers. Leaving None first makes the borders, header and status
        /// bar visible again.
        /// </summary>
        private void UpdateAdvancedFormStyle(EAdvancedFormBorderStyle oldValue)
        {
            BeginInit();

            if (oldValue == EAdvancedFormBorderStyle.None && _advancedFormBorderStyle != EAdvancedFormBorderStyle.None)
                BorderRight.Visible = BorderLeft.Visible = advancedFormHeader.Visible = statusBar.Visible = true;

            switch (_advancedFormBorderStyle)
            {
                case EAdvancedFormBorderStyle.None:
                    BorderRight.Visible = BorderLeft.Visible = advancedFormHeader.Visible = statusBar.Visible = false;
                    break;

                case EAdvancedFormBorderStyle.SizeableWindow:
                case EAdvancedFormBorderStyle.SizeableTool:
                    if (oldValue != EAdvancedFormBorderStyle.SizeableTool || oldValue != EAdvancedFormBorderStyle.SizeableWindow)
                    {
                        _allowResize = true;
                        BorderLeft.SkinControlType = ESkinControlType.FormBorderLeft;
                        advancedSkinManager.SetSkinForControl(BorderLeft);
                        BorderRight.SkinControlType = ESkinControlType.FormBorderRight;
                        advancedSkinManager.SetSkinForControl(BorderRight);
                        BorderLeft.MouseEnter += BorderLeft_MouseEnter;
                        BorderRight.MouseEnter += BorderRight_MouseEnter;
                    }

                    advancedFormHeader.IsEnabledMaximizeInternal = true;
                    break;

                case EAdvancedFormBorderStyle.FixedWindow:
                case EAdvancedFormBorderStyle.FixedTool:
                    if (oldValue != EAdvancedFormBorderStyle.FixedTool || oldValue != EAdvancedFormBorderStyle.FixedWindow)
                    {
                        _allowResize = false;
                        BorderLeft.SkinControlType = ESkinControlType.FormBorderLeftThin;
                        advancedSkinManager.SetSkinForControl(BorderLeft);
                        BorderRight.SkinControlType = ESkinControlType.FormBorderRightThin;
                        advancedSkinManager.SetSkinForControl(BorderRight);
                        BorderLeft.MouseEnter -= BorderLeft_MouseEnter;
                        BorderRight.MouseEnter -= BorderRight_MouseEnter;
                    }

                    advancedFormHeader.IsEnabledMaximizeInternal = false;
                    break;
            }

            // The resize grip and the bottom resize strip exist only to start drags, so they are
            // shown just when resizing is allowed. For None, _allowResize keeps whatever value it
            // had before.
            resizer.Visible = _allowResize;
            bottomDummy.Visible = _allowResize;

            // This switch has no case for None, so the header keeps its previous tool-header and
            // button visibility settings.
            switch (_advancedFormBorderStyle)
            {
                case EAdvancedFormBorderStyle.SizeableWindow:
                case EAdvancedFormBorderStyle.FixedWindow:
                    advancedFormHeader.IsToolHeader = false;
                    advancedFormHeader.IsVisibleMinimizeInternal = true;
                    advancedFormHeader.IsVisibleMaximizeInternal = true;
                    break;
                case EAdvancedFormBorderStyle.SizeableTool:
                case EAdvancedFormBorderStyle.FixedTool:
                    advancedFormHeader.IsToolHeader = true;
                    advancedFormHeader.IsVisibleMinimizeInternal = false;
                    advancedFormHeader.IsVisibleMaximizeInternal = false;
                    break;
            }

            EndInit();
        }

        #endregion

        #region Loading

        /// <summary>
        /// Both timers are created here, so before OnLoad _animationTimer and _resizeTimer are
        /// null. OnFormClosing checks the animation timer for null for this reason. The fade starts
        /// from opacity 0 and is advanced by animationTimer_OnTick.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            _animationTimer = new Timer();
            _animationTimer.Stop();
            _animationTimer.Interval = _animationSpeed;
            _animationTimer.Tick += animationTimer_OnTick;

            _resizeTimer = new Timer();
            _resizeTimer.Stop();
            _resizeTimer.Interval = _resizeUpdateSpeed;
            _resizeTimer.Tick += resizeTimer_OnTick;

            if (IsAnimateOpening)
            {
                Opacity = 0;
                _animationFormState = EAnimationState.Opening;
                _animationTimer.Start();
            }

            base.OnLoad(e);
        }

        #endregion

        #region Text property

        /// <summary>
        /// The header draws the title, so each new Text is copied to it unless the header has been
        /// given custom text of its own.
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                if (!advancedFormHeader.IsUseCustomText)
                    advancedFormHeader.Text = value;
            }
        }

        #endregion

        #region Skin properties

        [Category("Skin Properties")]
        [Browsable(true)]
        [DefaultValue(true)]
        public bool IsSkinAllowed { get { return _isSkinAllowed; } set { _isSkinAllowed = value; } }

        [Category("Skin Properties")]
        [Browsable(true)]
        [DefaultValue(ESkinControlType.Form)]
        public virtual ESkinControlType SkinControlType { get { return _skinControlType; } set { _skinControlType = value; } }

        [Category("Skin Properties")]
        [DefaultValue("")]
        [Browsable(true)]
        public virtual string CustomSkinControlType { get { return _customSkinControlType; } set { _customSkinControlType = value; } }

        #endregion

        #region Apply skins

        /// <summary>
        /// Ignores skin parts that are not AdvancedSkinForm. The corner values and masks are
        /// assigned first; the cached region is then disposed so that EndInit and SetRegion rebuild
        /// it from the new masks. A null IsShowBottomLine or IsShowDim in the skin means the
        /// current value is kept.
        /// </summary>
        public void ApplySkin(AdvancedSkinControl skinControl)
        {
            var skin = skinControl as AdvancedSkinForm;
            if (skin == null) return;
            BeginInit();
            TopCornerRightSideValue = skin.TopCornerRightSideValue;
            TopCornerLeftSideValue = skin.TopCornerLeftSideValue;
            BottomCornerSideValue = skin.BottomCornerSideValue;
            AnimationSpeed = skin.AnimationSpeed;
            TopOpacityMask = skin.TopOpacityMask;
            BottomOpacityMask = skin.BottomOpacityMask;

            if (_formRegion != null)
            {
                _formRegion.Dispose();
                _formRegion = null;
            }

            if (skin.IsShowBottomLine != null)
                IsShowBottomLine = skin.IsShowBottomLine.Value;

            if (skin.IsShowDim != null)
                IsShowDim = skin.IsShowDim.Value;
            EndInit();
            SetRegion();
        }

        #endregion

        #region Activation status

        /// <summary>
        /// When the form is enabled, or owns no forms, it shows the active appearance. When it is
        /// disabled and owns forms, for example while a child dialog is open, activation is passed
        /// to the first owned form instead.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            if ((IsHandleCreated && User32.IsWindowEnabled(Handle)) || OwnedForms.Length == 0)
            {
                ChangeActivationAppearance(true);
                return;
            }
            OwnedForms[0].Activate();
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            ChangeActivationAppearance(false);
        }

        /// <summary>
        /// Updates the header flag and, if the status bar is shown, swaps it to the active or
        /// inactive skin part, provided the skin defines that part. For dimming, an inactive,
        /// disabled, visible and not minimized window is dimmed at once, and any pending hide is
        /// stopped. An active window with a visible dim panel hides it through _dimTimer. In every
        /// other case the dim state is left as it is.
        /// </summary>
        protected virtual void ChangeActivationAppearance(bool isActive)
        {
            advancedFormHeader.IsActivated = isActive;
            if (IsShowStatusBar)
            {
                var type = isActive ? ESkinControlType.FormStatusBar : ESkinControlType.FormStatusBarInactive;
                if (advancedSkinManager.ContainsSkinPart(type))
                {
                    statusBar.SkinControlType = type;
                    advancedSkinManager.ApplySkinForControl(statusBar);
                }
            }

            if (UIEnvironment.IsAllowDim && IsShowDim)
            {
                bool? isDim = null;
                if (!isActive)
                {
                    if (!User32.IsWindowEnabled(Handle) && Visible && WindowState != FormWindowState.Minimized)
                        isDim = true;
                }
                else if (dimPanel.Visible)
                    isDim = false;

            	if (isDim != null)
            	{
            		bool result = isDim.Value;
            		if (result)
            		{
						_dimTimer.Stop();
						ProcessWithDim(result);
            		}
            		else
						_dimTimer.Start();
            	}
            }
        }

        /// <summary>
        /// The timer acts as a one-shot delay: it stops itself before hiding the overlay.
        /// </summary>
        private void DimTimerOnTick(object sender, EventArgs args)
        {
			_dimTimer.Stop();
			ProcessWithDim(false);
        }

        /// <summary>
        /// Showing the dim covers the whole form with dimPanel. The panel's image is a screenshot
        /// of the window with the dim skin image stretched over the client rectangle, so the
        /// content looks frozen and darkened. Hiding it disposes that screenshot and sends the
        /// panel back. Any exception is logged, and the panel is hidden and moved to the back.
        /// </summary>
        private void ProcessWithDim(bool isShow)
        {
            try
            {
                if (isShow && !dimPanel.Visible)
                {
                    // The panel is sized to the full form before the capture so that the dim layer
                    // lines up with the screenshot it is drawn over.
                    dimPanel.SetBounds(0, 0, Width, Height);
                    var img = CaptureWindow(Handle);
                    using (var gr = Graphics.FromImage(img))
                    {
                        var img1 = dimPanel.AdvancedImageRenderer.GetFinalImage();
                        gr.DrawImage(img1, ClientRectangle, 0, 0, img1.Width, img1.Height, GraphicsUnit.Pixel);
                    }

                    dimPanel.Image = img;
                    dimPanel.BringToFront();
                }
				
                dimPanel.Visible = isShow;
                if (!isShow)
                {
                    dimPanel.Image.Dispose();
                    dimPanel.Image = null;
                    dimPanel.SendToBack();
                }
            }
            catch (Exception e)
            {
                LogWriter.AddException(e, EMessageType.UnknownError);
                dimPanel.Visible = false;
                dimPanel.SendToBack();
            }
        }

        /// <summary>
        /// Copies the whole window, non-client area included, into a memory bitmap sized from
        /// GetWindowRect. The bitmap previously selected into the memory DC is restored before that
        /// DC is deleted, and the window DC is released. Image.FromHbitmap makes a managed copy, so
        /// the GDI bitmap can be deleted and the caller owns the returned Image.
        /// </summary>
        private Image CaptureWindow(IntPtr handle)
        {
            var hdcSrc = User32.GetWindowDC(handle);
            var windowRect = new Win32.RECT();
            User32.GetWindowRect(handle, ref windowRect);
            var width = windowRect.right - windowRect.left;
            var height = windowRect.bottom - windowRect.top;
            var hdcDest = Gdi32.CreateCompatibleDC(hdcSrc);
            var hBitmap = Gdi32.CreateCompatibleBitmap(hdcSrc, width, height);
            var hOld = Gdi32.SelectObject(hdcDest, hBitmap);
            Gdi32.BitBlt(hdcDest, 0, 0, width, height, hdcSrc, 0, 0, 0x00CC0020u);
            Gdi32.SelectObject(hdcDest, hOld);
            Gdi32.DeleteDC(hdcDest);
            User32.ReleaseDC(handle, hdcSrc);
            var img = Image.FromHbitmap(hBitmap);
            Gdi32.DeleteObject(hBitmap);
            return img;
        }

        #endregion

        #region Layout and Size

        /// <summary>
        /// The cached region is dropped when Size differs from the resize baseline
        /// _resizeOldFormSize, and always in design mode. It is then reapplied. Leaving Minimized
        /// forces a repaint, and leaving Maximized rebuilds the region, because SetRegion is
        /// skipped while minimized.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (_resizeOldFormSize != Size || UIEnvironment.DesignMode)
                _formRegion = null;

            SetRegion();
            base.OnSizeChanged(e);

            var changedWindowState = WindowState;

            if (_oldWindowState != changedWindowState)
            {
                if (_oldWindowState == FormWindowState.Minimized)
                    Refresh();

                if (_oldWindowState == FormWindowState.Maximized)
                {
                    _formRegion = null;
                    SetRegion();
                }
                _oldWindowState = changedWindowState;
            }
            UpdateMaximizeImage();
        }

        /// <summary>
        /// Each time a window handle is created, clears the bits of 0xCF0000 from the window style
        /// and sets the bits of 0xB0000.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style = cp.Style & ~0xCF0000;
                cp.Style |= 0xB0000;
                return cp;
            }
        }

        /// <summary>
        /// The LicenseManager check catches design-time construction, when no site has been
        /// assigned yet and GetService therefore returns null.
        /// </summary>
        public bool MyDesignMode { get { return GetService(typeof(System.ComponentModel.Design.IDesignerHost)) != null || LicenseManager.UsageMode == LicenseUsageMode.Designtime; } }

        /// <summary>
        /// Returns without changes during init, in the designer, while layout is suspended
        /// globally, when minimized, or in slow quality mode. Otherwise it starts from the
        /// full-size rectangle and removes the corner areas given either by the masks or by arc
        /// sizes. The result is cached in _formRegion and assigned to Region.
        /// </summary>
        private void SetRegion()
        {
            if (IsInit || MyDesignMode || UIInformer.IsSuspendLayout || WindowState == FormWindowState.Minimized || QualityManager.IsPerformanceSlow)
                return;

            if (_formRegion == null)
            {
                var region = new Region(new Rectangle(Point.Empty, Size));

                if (TopOpacityMask != null)
                {
                    // The cached mask regions stay anchored at the origin and are cloned before
                    // being moved. For example, with an 800 px wide form and a 10 px wide mask,
                    // the upper-right region is shifted 790 px to the right.
                    var upperRight = _opacityUpperRight.Clone();
                    upperRight.Translate(Size.Width - TopOpacityMask.Width, 0);
                    region.Exclude(_opacityUpperLeft);
                    region.Exclude(upperRight);
                    upperRight.Dispose();
                }
                else
                {
                    // Each corner is a figure between a quarter arc and the corner point. With
                    // TopCornerRightSideValue 4 and Width 800, the arc in (796, 0, 4, 4) runs from
                    // (798, 0) to (800, 2), and the line from (800, 2) to (800, 0) closes it. The
                    // sliver outside the rounding is excluded. An odd side length is halved with
                    // integer division.
                    var topPath = new GraphicsPath();
                    if (TopCornerRightSideValue != 0)
                    {
                        var rightCorner = new Rectangle(new Point(Width - TopCornerRightSideValue, 0), new Size(TopCornerRightSideValue, TopCornerRightSideValue));
                        topPath.StartFigure();
                        topPath.AddArc(rightCorner, 270f, 90f);
                        topPath.AddLine(Width, TopCornerRightSideValue / 2, Width, 0);
                        topPath.CloseFigure();
                    }

                    if (TopCornerLeftSideValue != 0)
                    {
                        var leftCorner = new Rectangle(Point.Empty, new Size(TopCornerLeftSideValue, TopCornerLeftSideValue));
                        topPath.StartFigure();
                        topPath.AddArc(leftCorner, 180f, 90f);
                        topPath.AddLine(TopCornerLeftSideValue / 2, 0, 0, 0);
                        topPath.CloseFigure();
                    }
                    region.Exclude(topPath);
                }

                if (BottomOpacityMask != null)
                {
                    var lowerLeft = _opacityLowerLeft.Clone();
                    lowerLeft.Translate(0, Size.Height - BottomOpacityMask.Height);
                    var lowerRight = _opacityLowerRight.Clone();
                    lowerRight.Translate(Size.Width - BottomOpacityMask.Width, Size.Height - BottomOpacityMask.Height);
                    region.Exclude(lowerLeft);
                    region.Exclude(lowerRight);
                    lowerRight.Dispose();
                    lowerLeft.Dispose();
                }
                else
                {
                    // Both bottom corners use BottomCornerSideValue. The left arc runs from the
                    // bottom point to the left point of its square, the right arc from the right
                    // point to the bottom point, and each is closed through the corner pixel.
                    var bottomPath = new GraphicsPath();
                    if (BottomCornerSideValue != 0)
                    {
                        var leftCorner = new Rectangle(new Point(0, Height - BottomCornerSideValue), new Size(BottomCornerSideValue, BottomCornerSideValue));
                        bottomPath.StartFigure();
                        bottomPath.AddArc(leftCorner, 90f, 90f);
                        bottomPath.AddLine(0, Height - BottomCornerSideValue / 2, 0, Height);
                        bottomPath.CloseFigure();

                        var rightCorner = new Rectangle(new Point(Width - BottomCornerSideValue, Height - BottomCornerSideValue), new Size(BottomCornerSideValue, BottomCornerSideValue));
                        bottomPath.StartFigure();
                        bottomPath.AddArc(rightCorner, 0f, 90f);
                        bottomPath.AddLine(Width - BottomCornerSideValue / 2, Height, Width, Height);
                        bottomPath.CloseFigure();
                    }
                    region.Exclude(bottomPath);
                }

                // The region is kept and assigned again on later calls until a size, corner or
                // skin change sets _formRegion back to null.
                _formRegion = region;
            }

            Region = _formRegion;
        }

        #endregion

        #region Paint

        /// <summary>
        /// Message 0xa1 is swallowed. A hit test over the header answers 2, the value
        /// OpenSystemCaptionMenu names htCaption, so the system treats that area as caption. System
        /// commands for maximize, minimize and restore go through this class's WindowState instead
        /// of the native state change. The system menu is shown through ShowSystemHeaderMenu so
        /// that its items follow PrepareSystemHeaderMenu.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            bool isHandled = false;

            if (m.Msg == 0xa1)
                return;

            if (m.Msg == 0x84)
            {
                int mouseX = (short)(m.LParam.ToInt64() & 0xFFFF);
                int mouseY = (short)((m.LParam.ToInt64() >> 16) & 0xFFFF);
                // Screen coordinates in LParam are signed 16-bit values, so each word is cast to
                // short to keep negative positions on monitors left of or above the primary one.
                Point cP = PointToClient(new Point(mouseX, mouseY));
                var ctrl = GetChildAtPoint(cP);
                if (ctrl == advancedFormHeader)
                {
                    m.Result = (IntPtr)2;
                    return;
                }
            }

            if (m.Msg == 0x112)
            {
                // This WParam is what WmNcrButtonUp calls the Alt+Space case. The menu then opens
                // near the form's top-left corner instead of at the mouse.
                if (m.WParam == ((IntPtr)0xF100) && (int)m.LParam == 0x20)
                {
                    ShowSystemHeaderMenu(m, true);
                    return;
                }

                // The low four bits of a system command value are masked off before the command is
                // compared, so variants of the same command match one case.
                switch (m.WParam.ToInt32() & 0xFFF0)
                {
                    case 0xF030:	
                        WindowState = FormWindowState.Maximized;
                        return;

                    case 0xF020:
                        WindowState = FormWindowState.Minimized;
                        return;

                    // The restore case matches SC_RESTORE in PrepareSystemHeaderMenu. If the
                    // native window still sits at the far-off position while the tracked state is
                    // not Minimized, the base class restores it and the form repaints. Otherwise
                    // the tracked state returns to Maximized when that was the previous state, and
                    // to Normal in other cases.
                    case 0xF120: 
                        if (CheckIfMovedToFarLeft())
                        {
                            base.WndProc(ref m);
                            Refresh();
                            return;
                        }

                        var wwstate = _windowStatePrevious;
                        if (wwstate == FormWindowState.Maximized)
                            WindowState = FormWindowState.Maximized;
                        else if (WindowState != FormWindowState.Normal)
                            WindowState = FormWindowState.Normal;
                        UpdateMaximizeImage();
                        return;
                }
            }

            if (m.Msg == (0x0313))
            {
                ShowSystemHeaderMenu(m, false);
                return;
            }
            if (m.Msg == (0x00a5) && !WmNcrButtonUp(ref m))
                return;

            if (!isHandled)
                base.WndProc(ref m);
        }

        /// <summary>
        /// Tests the tracked WindowState, not base.WindowState, so it is true only while the window
        /// sits at or beyond -32000 and this class does not consider it minimized.
        /// </summary>
        private bool CheckIfMovedToFarLeft()
        {
            return (Left <= -32000 || Top <= -32000) && WindowState != FormWindowState.Minimized;
        }

        /// <summary>
        /// WParam 2 matches the htCaption value sent by OpenSystemCaptionMenu, and 0xF100 is the
        /// Alt+Space form. The method returns true, so WndProc still passes the message on to the
        /// base class afterwards.
        /// </summary>
        private bool WmNcrButtonUp(ref Message msg)
        {
	        var isAltSpace = msg.WParam.ToInt32() == 0xF100;
            if (msg.WParam.ToInt32() == 2 || isAltSpace)
                ShowSystemHeaderMenu(msg, isAltSpace);

            return true;
        }

        /// <summary>
        /// Painting is skipped during init batches and during programmatic resize steps, so no
        /// frame is drawn with an outdated size.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (_isInit || _isInProgress)
                return;

            base.OnPaint(e);
            DrawBorder(e);
        }

        /// <summary>
        /// The side lines start below the header. With rounded bottom corners or a bottom mask,
        /// only the two sides are drawn, ending at Height - BottomCornerSideValue / 2 where the arc
        /// begins. For example, with Height 500 and a value of 8 they end at 496. Otherwise one
        /// path draws both sides and the bottom edge at Height - 1.
        /// </summary>
        private void DrawBorder(PaintEventArgs e)
        {
            using (var pen = new Pen(BorderColor))
            {
                var path = new GraphicsPath();
                if (BottomCornerSideValue != 0 || BottomOpacityMask != null)
                {
                    path.AddLine(0, advancedFormHeader.Height, 0, Height - BottomCornerSideValue / 2);
                    path.StartFigure();
                    path.AddLine(Width - 1, advancedFormHeader.Height, Width - 1, Height - BottomCornerSideValue / 2);
                }
                else
                    path.AddLines(new[] { new Point(0, advancedFormHeader.Height), new Point(0, Height - 1), new Point(Width - 1, Height - 1), new Point(Width - 1, advancedFormHeader.Height) });
                e.Graphics.DrawPath(pen, path);
            }
        }

        #endregion

        #region IsAnimateClosing

        /// <summary>
        /// Sets IsClosing first so that OnFormClosing does not cancel the close when the close
        /// button is hidden. This Close hides Form.Close and runs only when called through an
        /// AdvancedForm reference.
        /// </summary>
        public void Close()
        {
            IsClosing = true;
            base.Close();
        }

        /// <summary>
        /// Without isForce the flag is left as it is, so a user-initiated close can still be
        /// blocked by a hidden close button.
        /// </summary>
        public void Close(bool isForce)
        {
            if (isForce)
                IsClosing = true;
            base.Close();
        }

        /// <summary>
        /// Cancellation by the base handlers wins. A user close is then cancelled when close is
        /// disabled, either by the settings or, if those give null, by the header's close
        /// visibility, unless IsClosing is set. With closing animation on, the close is cancelled
        /// and a fade starts. The timer later marks the state Closed and calls Close again, which
        /// then passes through. DialogResult is saved before the cancel and reassigned just before
        /// that final Close.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.Cancel) return;

            var menuSettings = GetSystemMenuSettings();
            var value = menuSettings.IsEnableClose ?? advancedFormHeader.IsVisibleCloseResult;
            if (!value && e.CloseReason == CloseReason.UserClosing && !IsClosing)
            {
                e.Cancel = true;
                return; 
            }

            if (IsAnimateClosing && _animationFormState != EAnimationState.Closed)
            {
                _dialogResult = DialogResult;
                e.Cancel = true;
                _animationFormState = EAnimationState.Closing;
                if (_animationTimer != null)
                    _animationTimer.Start();
            }
        }
        #endregion

        #region IsAnimateOpening

        [Browsable(true)]
        [Category("Window Style")]
        [DefaultValue(false)]
        public bool IsAnimateOpening { get { return _isAnimateOpening; } set { _isAnimateOpening = value; } }

        /// <summary>
        /// Used only as the animation timer interval when OnLoad creates that timer. Changing it
        /// after load, including through ApplySkin, does not change a running form's fade speed.
        /// </summary>
        [Category("Window Style")]
        [Browsable(true)]
        [DefaultValue(45)]
		public int AnimationSpeed { get { return _animationSpeed; } set { _animationSpeed = value; } }

        [Category("Window Style")]
        [Browsable(true)]
        [DefaultValue(false)]
        public bool IsAnimateClosing { get { return _isAnimateClosing; } set { _isAnimateClosing = value; } }

        /// <summary>
        /// Set by Close() and Close(true). OnFormClosing uses it to let a code-initiated close
        /// through even when the close button is disabled.
        /// </summary>
        protected bool IsClosing { get { return _isClosing; } set { _isClosing = value; } }

        #endregion

        #region IsShowStatusBar

        /// <summary>
        /// Switches the status bar between the full skin part and the minimal one.
        /// ChangeActivationAppearance swaps active and inactive status bar skins only while this is
        /// true.
        /// </summary>
        [Category("Window Style")]
        [Browsable(true)]
        [DefaultValue(false)]
        public bool IsShowStatusBar 
		{
            get { return _isShowStatusbar; }
            set
            {
            	_isShowStatusbar = value; 
				if (value)
				{
                    statusBar.SkinControlType = ESkinControlType.FormStatusBar;
                    advancedSkinManager.SetSkinForControl(statusBar);
				}
				else
				{
                    statusBar.SkinControlType = ESkinControlType.FormStatusBarMin;
                    advancedSkinManager.SetSkinForControl(statusBar);
				}
            }
        }

        /// <summary>
        /// Hides or shows the whole statusBar panel, which also holds the resize grip and the
        /// bottom resize strip.
        /// </summary>
        [Browsable(true)]
        [Category("Window Style")]
        [DefaultValue(true)]
        public bool IsShowBottomLine
        {
            get { return _isShowBottomLine; }
            set 
			{
				if (_isShowBottomLine == value) return;
                _isShowBottomLine = value; 

				statusBar.Visible = _isShowBottomLine;
			}
        }

        /// <summary>
        /// Runs the activation logic again at once with the header's current activation flag, so a
        /// change takes effect without waiting for the next activation event.
        /// </summary>
        [Category("Window Style")]
        [Browsable(true)]
        [DefaultValue(true)]
        public bool IsShowDim { get { return _isShowDim; } set { _isShowDim = value; ChangeActivationAppearance(advancedFormHeader.IsActivated); } }

        #endregion

        [Browsable(false)]
        public bool IsInit { get { return _isInit; } }

        #region BorderColor

        /// <summary>
        /// A new color needs a repaint because DrawBorder reads it on every paint.
        /// </summary>
        [Category("Window Style")]
        [DefaultValue(typeof(Color), "37,37,37")]
        public Color BorderColor { get { return _borderColor; } set { _borderColor = value; Invalidate(); } }

        [Category("Window Style")]
        [DefaultValue(null)]
        public Image CaptionImage { get { return advancedFormHeader.CaptionImage; } set { advancedFormHeader.CaptionImage = value; } }

        #endregion

        #region Corner sides stuff

        /// <summary>
        /// Each change clears the cached region and rebuilds it right away, unless init or another
        /// condition in SetRegion postpones the rebuild.
        /// </summary>
        [Category("Visual appearance")]
        [Description("Size for double side of square, which restrict top form's corners")]
        [DefaultValue(4)]
        [Browsable(true)]
        public int TopCornerRightSideValue
        {
            get { return _topCornerRightSideValue; }
            set
            {
                if (_topCornerRightSideValue == value) return;

                _topCornerRightSideValue = value;
                _formRegion = null;
                SetRegion();
                Invalidate();
            }
        }

        [Category("Visual appearance")]
        [Description("Size for double side of square, which restrict top form's corners")]
        [DefaultValue(4)]
        [Browsable(true)]
        public int TopCornerLeftSideValue
        {
            get { return _topCornerLeftSideValue; }
            set
            {
                _topCornerLeftSideValue = value;
                _formRegion = null;
                SetRegion();
                Invalidate();
            }
        }

        /// <summary>
        /// One value serves both bottom corners, and it also shortens the side border lines drawn
        /// by DrawBorder.
        /// </summary>
        [Category("Visual appearance")]
        [Description("Size for double side of square, which restrict bottom form's corners")]
        [DefaultValue(0)]
        public int BottomCornerSideValue
        {
            get { return _bottomCornerSideValue; }
            set
            {
                if (_bottomCornerSideValue == value) return;
                _bottomCornerSideValue = value;
                _formRegion = null;
                SetRegion();
                Invalidate();
            }
        }
        #endregion

        #region AdvancedFormBorderStyle

        /// <summary>
        /// The previous style is passed to UpdateAdvancedFormStyle so that it can tell when the
        /// form is leaving None and must show its chrome again.
        /// </summary>
        [DefaultValue(EAdvancedFormBorderStyle.SizeableWindow)]
        [Category("Window Style")]
        [Browsable(true)]
        public EAdvancedFormBorderStyle AdvancedFormBorderStyle
        {
            get { return _advancedFormBorderStyle; }
            set
            {
                var tempValue = _advancedFormBorderStyle;
                _advancedFormBorderStyle = value;

                UpdateCaptionImage();
                UpdateAdvancedFormStyle(tempValue);
            }
        } 
        #endregion

        #region WindowState

        /// <summary>
        /// Hides Form.WindowState. Maximizing sets Bounds to the working area of the screen that
        /// holds the restore bounds, so the native state stays Normal and the taskbar stays
        /// visible. Restore bounds are saved unless the form is coming from the other non-normal
        /// state. For example, minimizing from Maximized keeps the bounds saved before maximizing.
        /// Only minimizing changes the native state; leaving Minimized sets it back to Normal.
        /// </summary>
        [Browsable(true)]
        [Category("Window Style")]
        public FormWindowState WindowState
        {
            get { return _windowState; }
            set
            {
                if (_windowState == value) return;
                var tempValue = _windowState;
                _windowState = value;

                switch (_windowState)
                {
                    case FormWindowState.Minimized:
                        if (_oldWindowState != FormWindowState.Maximized)
                            _restoreBounds = Bounds;
                        base.WindowState = FormWindowState.Minimized;
                        break;
                    case FormWindowState.Maximized:
                        if (_oldWindowState != FormWindowState.Minimized)
                            _restoreBounds = Bounds;
                        // Picking the screen from the saved bounds maximizes the form onto the
                        // monitor it was on, not onto the primary monitor.
                        var screen = Screen.FromRectangle(_restoreBounds);

                        Bounds = screen.WorkingArea;

                        if (tempValue == FormWindowState.Minimized)
                            base.WindowState = FormWindowState.Normal;
                        break;
                    case FormWindowState.Normal:
                        Bounds = _restoreBounds;
                        _restoreBounds = Rectangle.Empty;

                        if (tempValue == FormWindowState.Minimized)
                            base.WindowState = FormWindowState.Normal;
                        break;
                }
                // The maximize button image is refreshed, and the old state is kept so that a
                // later restore command knows whether to return to Maximized.
                UpdateMaximizeImage();
                _windowStatePrevious = tempValue;
            }
        }

        /// <summary>
        /// Hides Form.RestoreBounds. While the form is Normal, the current Bounds serve as the
        /// restore bounds.
        /// </summary>
        [Browsable(false)]
        public Rectangle RestoreBounds { get { return WindowState != FormWindowState.Normal ? _restoreBounds : Bounds; } }
        
        #endregion

        #region Custon ResizeEvents

        /// <summary>
        /// Raised by the header close button before closing. A handler that sets Cancel stops the
        /// button from closing the form.
        /// </summary>
        public event CancelEventHandler FormCloseClick;
        protected virtual bool OnFormCloseClick()
        {
            bool isHandled = false;
			if (FormCloseClick != null)
			{
				var e = new CancelEventArgs();
				FormCloseClick(this, e);
				isHandled = e.Cancel;
			}
            return isHandled;
        }
        #endregion

        #region Init methods

        /// <summary>
        /// The flag is a plain boolean, not a counter, so nested BeginInit calls end at the first
        /// EndInit.
        /// </summary>
        public void BeginInit()
        {
            _isInit = true;
        }

        /// <summary>
        /// Clearing the flag before SetRegion matters, because SetRegion returns early while IsInit
        /// is true.
        /// </summary>
        public void EndInit()
        {
            _isInit = false;
            SetRegion();
        }

        #endregion

        #region Resize by code

        /// <summary>
        /// Polls the screen mouse position every 70 ms, so the resize follows the cursor even when
        /// it leaves the thin border control.
        /// </summary>
        private void resizeTimer_OnTick(object sender, EventArgs e)
        {
            var newMouseLocation = MousePosition;
            UpdateResizePosition(newMouseLocation, false);
        }

        /// <summary>
        /// A drag starts only with the left button, with an edge already chosen by a MouseEnter,
        /// and when the form is not maximized. The current mouse position and size become the first
        /// baselines.
        /// </summary>
        protected void ResizeElements_MouseDown(object sender, MouseEventArgs e)
        {
            if (!IsResizing && _resizeBorderSide != EResizeSide.None && WindowState != FormWindowState.Maximized && (e.Button & MouseButtons.Left) != 0)
            {
                IsResizing = true;
                _resizeOldMouseLocation = MousePosition;
                _resizeOldFormSize = Size;
            }
        }

        /// <summary>
        /// The setter does the real work. Ending a resize stops the timer and applies a last
        /// update. In outline mode it also erases the outline and applies its location and size to
        /// the window once. Starting a resize picks outline or live mode, seeds the outline
        /// location and starts the timer.
        /// </summary>
        private bool IsResizing
        {
            get { return _isResizing; }
            set
            {
                if (_isResizing == value)
                    return;

                if (_isResizing)
                {
                    _resizeTimer.Stop();

                    if (_resizeApprox)
                    {
                        UpdateResizePosition(MousePosition, true);

                        // Drawing the current frame a second time erases it before the window is
                        // moved to its final bounds.
                        DrawResizeApproxRectangle();
                        if (!Location.Equals(_resizeApproxFrame.Location))
                        {
                            _isInProgress = true;
                            SuspendLayout();
                            Location = _resizeApproxFrame.Location;
                            ResumeLayout();
                            _isInProgress = false;
                        }
                        if (!Size.Equals(_resizeApproxFrame.Size))
                        {
                            _isInProgress = true;
                            SuspendLayout();
                            // The baseline is changed by one pixel while Size is assigned, so
                            // OnSizeChanged sees a mismatch and drops the cached region instead of
                            // keeping the one for the old size.
                            _resizeOldFormSize.Width -= 1;
                            Size = _resizeApproxFrame.Size;
                            _resizeOldFormSize.Width += 1;
                            ResumeLayout(true);
                            _isInProgress = false;
                        }

                        _resizeApproxFrame = Rectangle.Empty;
                        _resizeApprox = false;
                    }
                    else
                        UpdateResizePosition(MousePosition, true);
                }

                _isResizing = value;

                if (_isResizing)
                {
                    _resizeApprox = !IsDrawContentDuringResizeFinal;

                    if (_resizeApprox)
                        _resizeApproxFrame.Location = Location;

                    _resizeTimer.Start();
                }
            }
        }

        /// <summary>
        /// The cursor follows the chosen edge: horizontal for the sides, vertical for top and
        /// bottom, and the matching diagonal for corners. The grip uses the same diagonal as the
        /// bottom-right corner.
        /// </summary>
        private void UpdateResizeCursor()
        {
            switch (_resizeBorderSide)
            {
                case EResizeSide.Left:
                case EResizeSide.Right:
                    Cursor = Cursors.SizeWE;
                    break;

                case EResizeSide.Top:
                case EResizeSide.Bottom:
                    Cursor = Cursors.SizeNS;
                    break;

                case EResizeSide.BottomLeft:
                case EResizeSide.TopRight:
                    Cursor = Cursors.SizeNESW;
                    break;

                case EResizeSide.TopLeft:
                case EResizeSide.BottomRight:
                case EResizeSide.ResizeGrip:
                    Cursor = Cursors.SizeNWSE;
                    break;

                default:
                    Cursor = Cursors.Default;
                    break;
            }
        }

        /// <summary>
        /// Works from the mouse movement since the last baseline. Dragging the right edge by +30 px
        /// turns a baseline width of 800 into 830. Dragging the left edge by -30 px also gives 830,
        /// because the X delta is negated, and the form's X moves by -30. Right and bottom sizes
        /// are clamped to MinimumSize. Left and top changes below the minimum are skipped, so the
        /// opposite edge stays in place.
        /// </summary>
        private void UpdateResizePosition(Point newMouseLocation, bool updateAnyway)
        {
            if ((MouseButtons | MouseButtons.Left) == 0)
            {
                IsResizing = false;
                return;
            }

            var newF = _resizeApprox ? _resizeApproxFrame.Location : Location;
            var newS = _resizeOldFormSize;

            var mouseOffset = new Point(newMouseLocation.X - _resizeOldMouseLocation.X, newMouseLocation.Y - _resizeOldMouseLocation.Y);
            var sizeChange = new Point(mouseOffset.X, mouseOffset.Y);
            // Left is bit 2, so Left, BottomLeft and TopLeft all negate X: moving these edges
            // leftwards makes the form wider. Top is bit 8, so Top, TopRight and TopLeft negate Y.
            if ((_resizeBorderSide & EResizeSide.Left) != 0)
                sizeChange.X *= -1;
            if ((_resizeBorderSide & EResizeSide.Top) != 0)
                sizeChange.Y *= -1;
            var proposedSize = new Size(newS.Width + sizeChange.X, newS.Height + sizeChange.Y);

            bool resizeHeight = false, resizeWidth = false;
            switch (_resizeBorderSide)
            {
                case EResizeSide.Right:
                    newS.Width = proposedSize.Width < MinimumSize.Width ? MinimumSize.Width : proposedSize.Width;
                    resizeWidth = true;
                    break;

                case EResizeSide.Bottom:
                    newS.Height = proposedSize.Height < MinimumSize.Height ? MinimumSize.Height : proposedSize.Height;
                    resizeHeight = true;
                    break;

                // ResizeGrip is its own bit with no Left or Top bit, so it keeps both deltas
                // positive and acts like the bottom-right corner.
                case EResizeSide.BottomRight:
                case EResizeSide.ResizeGrip:
                    newS.Width = proposedSize.Width < MinimumSize.Width ? MinimumSize.Width : proposedSize.Width;
                    newS.Height = proposedSize.Height < MinimumSize.Height ? MinimumSize.Height : proposedSize.Height;
                    resizeWidth = resizeHeight = true;
                    break;

                case EResizeSide.Left:
                    if (proposedSize.Width >= MinimumSize.Width)
                    {
                        newS.Width = proposedSize.Width;
                        newF.X += mouseOffset.X;
                        resizeWidth = true;
                    }
                    break;

                case EResizeSide.Top:
                    if (proposedSize.Height >= MinimumSize.Height)
                    {
                        newS.Height = proposedSize.Height;
                        newF.Y += mouseOffset.Y;
                        resizeHeight = true;
                    }
                    break;

                case EResizeSide.TopLeft:
                    if (proposedSize.Width >= MinimumSize.Width)
                    {
                        newS.Width = proposedSize.Width;
                        newF.X += mouseOffset.X;
                        resizeWidth = true;
                    }

                    if (proposedSize.Height >= MinimumSize.Height)
                    {
                        newS.Height = proposedSize.Height;
                        newF.Y += mouseOffset.Y;
                        resizeHeight = true;
                    }
                    break;

                case EResizeSide.TopRight:
                    if (proposedSize.Height >= MinimumSize.Height)
                    {
                        newS.Height = proposedSize.Height;
                        newF.Y += mouseOffset.Y;
                        resizeHeight = true;
                    }
                    newS.Width = proposedSize.Width < MinimumSize.Width ? MinimumSize.Width : proposedSize.Width;
                    resizeWidth = true;
                    break;

                // These edge values change nothing: the size keeps the baseline and the location
                // stays where it is.
                case EResizeSide.Right | EResizeSide.Left:
                    break;
                case EResizeSide.BottomLeft:
                    break;
                case EResizeSide.Right | EResizeSide.Left | EResizeSide.Bottom:
                    break;
            }

            // In live mode, Location and Size are assigned separately, each with _isInProgress
            // set, so OnPaint skips the state between the two assignments.
            if (!_resizeApprox)
            {
                if (!Location.Equals(newF))
                {
                    _isInProgress = true;
                    Location = newF;
                    _isInProgress = false;
                }
                if (!Size.Equals(newS))
                {
                    _isInProgress = true;
                    Size = newS;
                    _isInProgress = false;
                }
            }
            else
            {
                // In outline mode, only a changed frame is redrawn. The old frame is drawn again
                // to erase it, and then the new one is drawn.
                if (_resizeApproxFrame.Location != newF || _resizeApproxFrame.Size != newS)
                {
                    DrawResizeApproxRectangle();
                    _resizeApproxFrame.Location = newF;
                    _resizeApproxFrame.Size = newS;
                    DrawResizeApproxRectangle();
                }
            }

            // On a resized axis, the new size baseline is the unclamped proposed size and the
            // mouse baseline is the current position, so each step measures only the new movement.
            // For example, with MinimumSize width 300 and a proposed width of 280, the window
            // stays at 300 but the baseline becomes 280. The mouse must then move 20 px back
            // before the window grows again.
            _resizeOldFormSize = new Size(resizeWidth ? proposedSize.Width : newS.Width, resizeHeight ? proposedSize.Height : newS.Height);
            _resizeOldMouseLocation = new Point(resizeWidth ? newMouseLocation.X : newF.X, resizeHeight ? newMouseLocation.Y : newF.Y);
        }

        /// <summary>
        /// Flags that combine into the corner values, for example BottomRight = Right | Bottom = 5
        /// and TopLeft = Left | Top = 10. UpdateResizePosition tests single bits to decide which
        /// deltas to negate.
        /// </summary>
        [Serializable]
        [Flags]
        protected enum EResizeSide
        {
            None = 0,

            Right = 1,
            Left = 2,
            Bottom = 4,
            Top = 8,

            BottomRight = 5,
            BottomLeft = 6,
            TopRight = 9,
            TopLeft = 10,

            ResizeGrip = 16
        }

        private void BorderLeft_MouseEnter(object sender, EventArgs e)
        {
            SetResizeState(EResizeSide.Left);
        }

        private void BorderRight_MouseEnter(object sender, EventArgs e)
        {
            SetResizeState(EResizeSide.Right);
        }

        /// <summary>
        /// Ignored when resizing is not allowed, while a drag is in progress (so the edge cannot
        /// change mid-drag), and when the form is maximized.
        /// </summary>
        protected void SetResizeState(EResizeSide borderSide)
        {
            if (_allowResize && !IsResizing && WindowState != FormWindowState.Maximized)
            {
                _resizeBorderSide = borderSide;
                UpdateResizeCursor();
            }
        }

        /// <summary>
        /// During a drag the edge is kept, because the cursor often leaves the few-pixel border
        /// while it is being dragged.
        /// </summary>
        protected void ResizeElements_MouseLeave(object sender, EventArgs e)
        {
            if (!IsResizing)
            {
                _resizeBorderSide = EResizeSide.None;
                UpdateResizeCursor();
            }
        }

        protected void ResizeElements_MouseUp(object sender, MouseEventArgs e)
        {
            if (IsResizing)
            {
                IsResizing = false;
                UpdateResizeCursor();
            }
        }

        /// <summary>
        /// Repeated events at the same screen position are dropped. A move seen without the left
        /// button ends a resize whose MouseUp never arrived.
        /// </summary>
        protected void ResizeElements_MouseMove(object sender, MouseEventArgs e)
        {
            var newMouseLocation = MousePosition;
            if (_oldMouseLocation.Equals(newMouseLocation)) return;
            _oldMouseLocation = newMouseLocation;
            if (IsResizing && (e.Button & MouseButtons.Left) == 0)
                IsResizing = false;
        }

        private void resizer_MouseEnter(object sender, EventArgs e) { SetResizeState(EResizeSide.ResizeGrip); }

        private void bottomDummy_MouseEnter(object sender, EventArgs e) { SetResizeState(EResizeSide.Bottom); }

        private void leftTopDummy_MouseEnter(object sender, EventArgs e) { SetResizeState(EResizeSide.TopLeft); }

        private void topDummy_MouseEnter(object sender, EventArgs e) { SetResizeState(EResizeSide.Top); }

        private void topRightDummy_MouseEnter(object sender, EventArgs e) { SetResizeState(EResizeSide.TopRight); }

        #endregion

        #region Header events

        private void btnMaximize_Click(object sender, EventArgs e)
        {
            WindowStateChanging();
        }

        /// <summary>
        /// Only SizeableWindow can be maximized or restored this way. A non-null value in the
        /// settings overrides the header's enabled-and-visible maximize state. Layout is suspended
        /// so the Bounds change is laid out once.
        /// </summary>
        private void WindowStateChanging()
        {
            if (AdvancedFormBorderStyle != EAdvancedFormBorderStyle.SizeableWindow) return;

            SuspendLayout();
            var settings = GetSystemMenuSettings();
            if (WindowState == FormWindowState.Normal)
            {
                var value = settings.IsEnableMaximize ?? (advancedFormHeader.IsEnabledMaximizeResult && advancedFormHeader.IsVisibleMaximizeResult);
                if (value)
                    WindowState = FormWindowState.Maximized;
            }
            else
            {
                var value = settings.IsEnableRestore ?? (advancedFormHeader.IsEnabledMaximizeResult && advancedFormHeader.IsVisibleMaximizeResult);
                if (value)
                    WindowState = FormWindowState.Normal;
            }

            ResumeLayout(true);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // The form closes only when no FormCloseClick handler cancelled the click.
            if (!OnFormCloseClick())
                Close();
        }

        private void btnMinimize_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        private void UpdateMaximizeImage()
        {
            advancedFormHeader.IsMaximized = WindowState == FormWindowState.Maximized;
        }

        /// <summary>
        /// Walks the chain of nested ContainerControl.ActiveControl values down to the innermost
        /// focused control. It is kept so that a header mouse-up or right-click can give focus back
        /// to that control.
        /// </summary>
        private void mainHeader_BeforeMouseDown(object sender, EventArgs args)
        {
            ContainerControl cc = this;
            Control c = null;

            while (cc != null && cc.ActiveControl != null)
            {
                c = cc.ActiveControl;
                cc = c as ContainerControl;
            }

            ActiveControlLast = c;
        }

        private void mainHeader_MouseDoubleClick(object sender, MouseEventArgs e)
        {
			if ((e.Button & MouseButtons.Left) != 0)
				WindowStateChanging();
        }

        #endregion
     
        #region Moving Form by Header

        /// <summary>
        /// Moves the form by the screen distance the mouse has moved since the last applied point.
        /// For example, a move from (500, 300) to (510, 295) shifts the form by (+10, -5). Move
        /// events are throttled by _movingPerformanceIterator, while updateAnyway forces the final
        /// move on mouse-up.
        /// </summary>
        private void UpdateMoving(Point mouseLocation, bool updateAnyway)
        {
            if (!updateAnyway && _movingPerformanceIterator < _movingPerformanceRange)
            {
                ++_movingPerformanceIterator;
                return;
            }

            _movingPerformanceIterator = 0;
            var temp = PointToScreen(mouseLocation);

            _formLocation.Offset(temp.X - _movingLocation.X, temp.Y - _movingLocation.Y);

            Location = _formLocation;
            _movingLocation = temp;
        }

        /// <summary>
        /// Left-button dragging starts only in Normal state and only when no drag is already
        /// running. A right click first gives focus back to the remembered control and then opens
        /// the system menu at the screen point.
        /// </summary>
        private void mainHeader_MouseDown(object sender, MouseEventArgs e)
        {
            var clientLocation = PointToScreen(e.Location);

			if ((e.Button & MouseButtons.Left) != 0 && WindowState == FormWindowState.Normal && !_isMoving)
			{
				_isMoving = true;
				_movingLocation = clientLocation;
				_formLocation = Location;
			}
			else if ((e.Button & MouseButtons.Right) != 0)
			{
				if (ActiveControlLast != null)
				{
					ActiveControlLast.Focus();
					ActiveControlLast = null;
				}

				OpenSystemCaptionMenu(clientLocation);
			}
        }

        /// <summary>
        /// The message sent here reaches WndProc, and WmNcrButtonUp sees WParam equal to htCaption.
        /// ShowSystemHeaderMenu then reads the menu position back from the packed coordinates.
        /// </summary>
        protected void OpenSystemCaptionMenu(Point menuLocation)
        {
            const uint wmSysMenu = 0xA5;
            const int htCaption = 0x2;
            var lParam = User32.MakeLong(menuLocation.X, menuLocation.Y);
            User32.SendMessage(Handle, wmSysMenu, htCaption, lParam);
        }

        private void mainHeader_MouseUp(object sender, MouseEventArgs e)
        {
        	if ((e.Button & MouseButtons.Left) != 0 && _isMoving)
			{
				_isMoving = false;
				UpdateMoving(e.Location, true);
			}
			if (ActiveControlLast != null)
			{
				ActiveControlLast.Focus();
				ActiveControlLast = null;
			}
        }

        private void mainHeader_MouseMove(object sender, MouseEventArgs e)
        {
        	if (_isMoving)
				UpdateMoving(e.Location, false);
        }

        #endregion

        #region WM_WndProc

        /// <summary>
        /// Override point for derived forms. Each null member leaves the decision to the default
        /// rule based on window state and header buttons.
        /// </summary>
        protected virtual SystemMenuSettings GetSystemMenuSettings()
        {
            return new SystemMenuSettings();
        }

        /// <summary>
        /// Each property is a tri-state override: true or false forces the matching system menu
        /// item or action, and null defers to the form's own rule.
        /// </summary>
        protected class SystemMenuSettings
        {
            private bool? _isEnableMove;

            public bool? IsEnableMove
            {
                get { return _isEnableMove; }
                set { _isEnableMove = value; }
            }

            private bool? _isEnableSize;

            public bool? IsEnableSize
            {
                get
                {
                    return _isEnableSize;
                }
                set
                {
                    _isEnableSize = value;
                }
            }

            private bool? _isEnableRestore;

            public bool? IsEnableRestore
            {
                get
                {
                    return _isEnableRestore;
                }
                set
                {
                    _isEnableRestore = value;
                }
            }

            private bool? _isEnableMaximize;

            public bool? IsEnableMaximize
            {
                get
                {
                    return _isEnableMaximize;
                }
                set
                {
                    _isEnableMaximize = value;
                }
            }

            private bool? _isEnableMinimize;

            public bool? IsEnableMinimize
            {
                get
                {
                    return _isEnableMinimize;
                }
                set
                {
                    _isEnableMinimize = value;
                }
            }

            private bool? _isEnableClose;

            public bool? IsEnableClose
            {
                get
                {
                    return _isEnableClose;
                }
                set
                {
                    _isEnableClose = value;
                }
            }
        }

        /// <summary>
        /// Item enabling is refreshed before the menu opens. The position comes from the signed low
        /// and high words of LParam, or 5 px inside the form's top-left corner in the Alt+Space
        /// case. With TPM_RETURNCMD the chosen command is returned instead of posted, and it is
        /// sent back as WM_SYSCOMMAND so that WndProc handles it like any other system command.
        /// </summary>
        private void ShowSystemHeaderMenu(Message msg, bool isAltSpaceHandle)
        {
            const uint TPM_LEFTALIGN = 0x0000;
            const uint TPM_TOPALIGN = 0x0000;
            const uint TPM_RETURNCMD = 0x0100;
            const uint WM_SYSCOMMAND = 0x0112;

            var hMenu = User32.GetSystemMenu(Handle, false);
            if (hMenu == IntPtr.Zero)
                return;

            PrepareSystemHeaderMenu();

            var rect = new Win32.RECT();
            short x, y;
            if (!isAltSpaceHandle)
            {
                x = (short)(0xFFFF & (int)msg.LParam);
                y = (short)((0xFFFF0000 & (int)msg.LParam) >> 0x10);
            }
            else
            {
                var bound = Bounds;
                x = (short) (bound.X + 5);
                y = (short) (Bounds.Y + 5);
            }

            var rv = User32.TrackPopupMenu(hMenu, TPM_LEFTALIGN | TPM_TOPALIGN | TPM_RETURNCMD, x, y, 0, Handle, ref rect);
            User32.SendMessage(Handle, WM_SYSCOMMAND, (IntPtr)rv, msg.LParam);
        }

        /// <summary>
        /// Default rules, each overridable by the settings: Restore only when not Normal; Size only
        /// in Normal with a sizeable style; Move only in Normal; Minimize only when not minimized,
        /// shown in the taskbar, and with the header minimize button enabled and visible; Maximize
        /// when not maximized and the header maximize button is enabled and visible; Close follows
        /// the visibility of the header close button.
        /// </summary>
        private void PrepareSystemHeaderMenu()
        {
            const uint MF_ENABLED = 0x0000;
            const uint MF_DISABLED = 0x0002;
            const uint SC_SIZE = 0xF000;
            const uint SC_MOVE = 0xF010;
            const uint SC_MINIMIZE = 0xF020;
            const uint SC_MAXIMIZE = 0xF030;
            const uint FullScreen = 0xF032;
            const uint SC_CLOSE = 0xF060;
            const uint SC_RESTORE = 0xF120;
            const uint RestoreNormalState = 0xF122;

            var hMenu = User32.GetSystemMenu(Handle, false);
            if (hMenu == IntPtr.Zero)
                return;

            uint uFlags;
            var sysMenuSettings = GetSystemMenuSettings();

            uFlags = (sysMenuSettings.IsEnableRestore ?? WindowState != FormWindowState.Normal) ? MF_ENABLED : MF_DISABLED;
            User32.EnableMenuItem(hMenu, SC_RESTORE, uFlags);
            User32.EnableMenuItem(hMenu, RestoreNormalState, uFlags);

            User32.EnableMenuItem(hMenu, SC_SIZE, (uint)((sysMenuSettings.IsEnableSize ?? WindowState != FormWindowState.Maximized && WindowState != FormWindowState.Minimized && (AdvancedFormBorderStyle == EAdvancedFormBorderStyle.SizeableTool || AdvancedFormBorderStyle == EAdvancedFormBorderStyle.SizeableWindow)) ? MF_ENABLED : MF_DISABLED));
            User32.EnableMenuItem(hMenu, SC_MOVE, (uint)((sysMenuSettings.IsEnableMove ?? WindowState != FormWindowState.Maximized && WindowState != FormWindowState.Minimized) ? MF_ENABLED : MF_DISABLED));
            User32.EnableMenuItem(hMenu, SC_MINIMIZE, (uint)((sysMenuSettings.IsEnableMinimize ?? WindowState != FormWindowState.Minimized && ShowInTaskbar && advancedFormHeader.IsEnabledMinimizeResult && advancedFormHeader.IsVisibleMinimizeResult) ? MF_ENABLED : MF_DISABLED));

            uFlags = (sysMenuSettings.IsEnableMaximize ?? WindowState != FormWindowState.Maximized && advancedFormHeader.IsEnabledMaximizeResult && advancedFormHeader.IsVisibleMaximizeResult) ? MF_ENABLED : MF_DISABLED;
            User32.EnableMenuItem(hMenu, SC_MAXIMIZE, uFlags);
            User32.EnableMenuItem(hMenu, FullScreen, uFlags);

            uFlags = (sysMenuSettings.IsEnableClose ?? advancedFormHeader.IsVisibleCloseResult) ? MF_ENABLED : MF_DISABLED;
            User32.EnableMenuItem(hMenu, SC_CLOSE, uFlags);
        }

        #endregion

        #region Opening/Closing Animation

        /// <summary>
        /// Opening returns to None when the fade-in completes. Closing moves to Closed, which lets
        /// the next close pass through OnFormClosing.
        /// </summary>
        private enum EAnimationState
        {
            None,
            Opening,
            Closing,
            Closed
        }

        private EAnimationState _animationFormState;

        /// <summary>
        /// Each tick changes Opacity by 0.2, upwards when opening and downwards when closing. A
        /// step that would pass 1 when opening, or drop below 0 when closing, is not applied and
        /// ends the animation instead. The state is set to Closed before Close is called so that
        /// OnFormClosing does not start another fade.
        /// </summary>
        private void animationTimer_OnTick(object sender, EventArgs e)
        {
            var speed =  0.2;
            if (_animationFormState == EAnimationState.Closing)
                speed *= -1;
            var newValue = Opacity + speed;
            if ((_animationFormState == EAnimationState.Opening && newValue > MaxOpacity) || (_animationFormState == EAnimationState.Closing && newValue < 0))
            {
                _animationTimer.Stop();
                if (_animationFormState == EAnimationState.Closing)
                {
                    _animationFormState = EAnimationState.Closed;
                    DialogResult = _dialogResult;
                    Close();
                }
                else
                {
                    _animationFormState = EAnimationState.None;
                    Opacity = MaxOpacity;
                    Activate();
                    if (ShowInTaskbar)
                        ShowInTaskbar = true;
                }
            }
            else
                Opacity = newValue;
        }
        #endregion

        /// <summary>
        /// The designer's components container holds the skin manager, so disposing it releases
        /// that manager along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        private IContainer components;

        /// <summary>
        /// Builds the child hierarchy: header on top, the two borders at the sides, a status bar
        /// holding the grip and the bottom resize strip, and the content panel filling the rest. It
        /// wires the mouse events of the borders, grip, strip and header to the resize and move
        /// handlers. dimPanel is added last, so it sits at the back until ProcessWithDim brings it
        /// to the front.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedForm));
            this.ContentPanel = new NewUIControls.AdvancedPanel();
            this.BorderRight = new NewUIControls.AdvancedPictureEx();
            this.BorderLeft = new NewUIControls.AdvancedPictureEx();
            this.statusBar = new NewUIControls.AdvancedPanel();
            this.resizeGripHolder = new NewUIControls.AdvancedPanel();
            this.resizer = new NewUIControls.AdvancedPicture();
            this.statusBarArea = new NewUIControls.AdvancedPanel();
            this.bottomDummy = new NewUIControls.AdvancedDummy();
            this.advancedFormHeader = new NewUIControls.AdvancedFormHeader();
            this.dimPanel = new NewUIControls.AdvancedPanel();
            this.advancedSkinManager = new NewUIControls.SkinComponents.AdvancedSkinManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ContentPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BorderRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BorderLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBar)).BeginInit();
            this.statusBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.resizeGripHolder)).BeginInit();
            this.resizeGripHolder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.resizer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarArea)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.advancedFormHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dimPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.advancedSkinManager)).BeginInit();
            this.SuspendLayout();
            // 
            // ContentPanel
            // 
            this.ContentPanel.BackColor = System.Drawing.SystemColors.Control;
            this.ContentPanel.BackgroundColor = System.Drawing.Color.Empty;
            this.ContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ContentPanel.IsSkinAllowed = true;
            this.ContentPanel.Location = new System.Drawing.Point(4, 26);
            this.ContentPanel.Name = "ContentPanel";
            this.ContentPanel.SimpleBackgroundColor = new System.Nullable<System.Drawing.Color>(System.Drawing.Color.Empty);
            this.ContentPanel.Size = new System.Drawing.Size(777, 474);
            this.ContentPanel.SkinControlType = NewUIControls.ESkinControlType.FormBackground;
            this.ContentPanel.TabIndex = 0;
            // 
            // BorderRight
            // 
            this.BorderRight.BackColor = System.Drawing.Color.Transparent;
            this.BorderRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.BorderRight.IsSkinAllowed = true;
            this.BorderRight.Location = new System.Drawing.Point(781, 26);
            this.BorderRight.Name = "BorderRight";
            this.BorderRight.SimpleBackgroundColor = new System.Nullable<System.Drawing.Color>(System.Drawing.Color.Empty);
            this.BorderRight.Size = new System.Drawing.Size(4, 474);
            this.BorderRight.SkinControlType = NewUIControls.ESkinControlType.FormBorderRight;
            this.BorderRight.TabIndex = 1;
            this.BorderRight.TabStop = false;
            this.BorderRight.MouseLeave += new System.EventHandler(this.ResizeElements_MouseLeave);
            this.BorderRight.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ResizeElements_MouseMove);
            this.BorderRight.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ResizeElements_MouseDown);
            this.BorderRight.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ResizeElements_MouseUp);
            this.BorderRight.MouseEnter += new System.EventHandler(this.BorderRight_MouseEnter);
            // 
            // BorderLeft
            // 
            this.BorderLeft.BackColor = System.Drawing.Color.Transparent;
            this.BorderLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.BorderLeft.IsSkinAllowed = true;
            this.BorderLeft.Location = new System.Drawing.Point(0, 26);
            this.BorderLeft.Name = "BorderLeft";
            this.BorderLeft.SimpleBackgroundColor = new System.Nullable<System.Drawing.Color>(System.Drawing.Color.Empty);
            this.BorderLeft.Size = new System.Drawing.Size(4, 474);
            this.BorderLeft.SkinControlType = NewUIControls.ESkinControlType.FormBorderLeft;
            this.BorderLeft.TabIndex = 2;
            this.BorderLeft.TabStop = false;
            this.BorderLeft.MouseLeave += new System.EventHandler(this.ResizeElements_MouseLeave);
            this.BorderLeft.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ResizeElements_MouseMove);
            this.BorderLeft.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ResizeElements_MouseDown);
            this.BorderLeft.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ResizeElements_MouseUp);
            this.BorderLeft.MouseEnter += new System.EventHandler(this.BorderLeft_MouseEnter);
            // 
            // statusBar
            // 
            this.statusBar.BackColor = System.Drawing.Color.Transparent;
            this.statusBar.BackgroundColor = System.Drawing.Color.Empty;
            this.statusBar.Controls.Add(this.resizeGripHolder);
            this.statusBar.Controls.Add(this.statusBarArea);
            this.statusBar.Controls.Add(this.bottomDummy);
            this.statusBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.statusBar.IsSkinAllowed = true;
            this.statusBar.Location = new System.Drawing.Point(0, 500);
            this.statusBar.Name = "statusBar";
            this.statusBar.SimpleBackgroundColor = new System.Nullable<System.Drawing.Color>(System.Drawing.Color.Empty);
            this.statusBar.Size = new System.Drawing.Size(785, 1);
            this.statusBar.SkinControlType = NewUIControls.ESkinControlType.FormStatusBarMin;
            this.statusBar.TabIndex = 3;
            this.statusBar.TabStop = false;
            // 
            // resizeGripHolder
            // 
            this.resizeGripHolder.BackColor = System.Drawing.Color.Transparent;
            this.resizeGripHolder.BackgroundColor = System.Drawing.Color.Empty;
            this.resizeGripHolder.Controls.Add(this.resizer);
            this.resizeGripHolder.Dock = System.Windows.Forms.DockStyle.Right;
            this.resizeGripHolder.Location = new System.Drawing.Point(765, 0);
            this.resizeGripHolder.Name = "resizeGripHolder";
            this.resizeGripHolder.SimpleBackgroundColor = new System.Nullable<System.Drawing.Color>(System.Drawing.Color.Empty);
            this.resizeGripHolder.Size = new System.Drawing.Size(20, 0);
            this.resizeGripHolder.TabIndex = 0;
            this.resizeGripHolder.TabStop = false;
            // 
            // resizer
            // 
            this.resizer.BackColor = System.Drawing.Color.Transparent;
            this.resizer.CustomSkinControlType = null;
            this.resizer.Image = ((System.Drawing.Image)(resources.GetObject("resizer.Image")));
            this.resizer.IsSkinAllowed = true;
            this.resizer.Location = new System.Drawing.Point(4, 5);
            this.resizer.Name = "resizer";
            this.resizer.Size = new System.Drawing.Size(15, 15);
            this.resizer.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.resizer.SkinControlType = NewUIControls.ESkinControlType.FormResizeGrip;
            this.resizer.TabIndex = 5;
            this.resizer.TabStop = false;
            this.resizer.MouseLeave += new System.EventHandler(this.ResizeElements_MouseLeave);
            this.resizer.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ResizeElements_MouseMove);
            this.resizer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ResizeElements_MouseDown);
            this.resizer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ResizeElements_MouseUp);
            this.resizer.MouseEnter += new System.EventHandler(this.resizer_MouseEnter);
            // 
            // statusBarArea
            // 
            this.statusBarArea.BackColor = System.Drawing.Color.Transparent;
            this.statusBarArea.BackgroundColor = System.Drawing.Color.Empty;
            this.statusBarArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statusBarArea.Location = new System.Drawing.Point(0, 0);
            this.statusBarArea.Name = "statusBarArea";
            this.statusBarArea.SimpleBackgroundColor = new System.Nullable<System.Drawing.Color>(System.Drawing.Color.Empty);
            this.statusBarArea.Size = new System.Drawing.Size(785, 0);
            this.statusBarArea.TabIndex = 0;
            this.statusBarArea.TabStop = false;
            // 
            // bottomDummy
            // 
            this.bottomDummy.BackColor = System.Drawing.Color.Transparent;
            this.bottomDummy.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomDummy.Location = new System.Drawing.Point(0, -3);
            this.bottomDummy.Name = "bottomDummy";
            this.bottomDummy.Size = new System.Drawing.Size(785, 4);
            this.bottomDummy.TabIndex = 3;
            this.bottomDummy.TabStop = false;
            this.bottomDummy.MouseLeave += new System.EventHandler(this.ResizeElements_MouseLeave);
            this.bottomDummy.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ResizeElements_MouseMove);
            this.bottomDummy.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ResizeElements_MouseDown);
            this.bottomDummy.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ResizeElements_MouseUp);
            this.bottomDummy.MouseEnter += new System.EventHandler(this.bottomDummy_MouseEnter);
            // 
            // advancedFormHeader
            // 
            this.advancedFormHeader.BackColor = System.Drawing.Color.Transparent;
            this.advancedFormHeader.CaptionImageLocation = new System.Drawing.Point(4, 0);
            this.advancedFormHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.advancedFormHeader.IsSkinAllowed = true;
            this.advancedFormHeader.Location = new System.Drawing.Point(0, 0);
            this.advancedFormHeader.Name = "advancedFormHeader";
            this.advancedFormHeader.Size = new System.Drawing.Size(785, 26);
            this.advancedFormHeader.TabIndex = 0;
            this.advancedFormHeader.TabStop = false;
            this.advancedFormHeader.TextLocationWithImage = new System.Drawing.Point(34, 4);
            this.advancedFormHeader.TextLocationWithoutImage = new System.Drawing.Point(7, 4);
            this.advancedFormHeader.TopResizeElementMouseEnter += new System.EventHandler(this.topDummy_MouseEnter);
            this.advancedFormHeader.HeaderMouseDown += new System.Windows.Forms.MouseEventHandler(this.mainHeader_MouseDown);
            this.advancedFormHeader.ResizeElementMouseDown += new System.Windows.Forms.MouseEventHandler(this.ResizeElements_MouseDown);
            this.advancedFormHeader.HeaderMouseUp += new System.Windows.Forms.MouseEventHandler(this.mainHeader_MouseUp);
            this.advancedFormHeader.HeaderMouseMove += new System.Windows.Forms.MouseEventHandler(this.mainHeader_MouseMove);
            this.advancedFormHeader.ResizeElementMouseUp += new System.Windows.Forms.MouseEventHandler(this.ResizeElements_MouseUp);
            this.advancedFormHeader.TopRightResizeElementMouseEnter += new System.EventHandler(this.topRightDummy_MouseEnter);
            this.advancedFormHeader.ResizeElementMouseMove += new System.Windows.Forms.MouseEventHandler(this.ResizeElements_MouseMove);
            this.advancedFormHeader.MinimizeClick += new System.EventHandler(this.btnMinimize_Click);
            this.advancedFormHeader.HeaderMouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.mainHeader_MouseDoubleClick);
            this.advancedFormHeader.TopLeftResizeElementMouseEnter += new System.EventHandler(this.leftTopDummy_MouseEnter);
            this.advancedFormHeader.ResizeElementMouseLeave += new System.EventHandler(this.ResizeElements_MouseLeave);
            this.advancedFormHeader.CloseClick += new System.EventHandler(this.btnClose_Click);
            this.advancedFormHeader.MaximizeRestoreClick += new System.EventHandler(this.btnMaximize_Click);
            // 
            // dimPanel
            // 
            this.dimPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dimPanel.BackColor = System.Drawing.Color.Transparent;
            this.dimPanel.BackgroundColor = System.Drawing.Color.Empty;
            this.dimPanel.IsSkinAllowed = true;
            this.dimPanel.Location = new System.Drawing.Point(0, 0);
            this.dimPanel.Name = "dimPanel";
            this.dimPanel.SimpleBackgroundColor = new System.Nullable<System.Drawing.Color>(System.Drawing.Color.Empty);
            this.dimPanel.Size = new System.Drawing.Size(785, 501);
            this.dimPanel.SkinControlType = NewUIControls.ESkinControlType.FormDim;
            this.dimPanel.TabIndex = 1;
            this.dimPanel.TabStop = false;
            this.dimPanel.Visible = false;
            // 
            // advancedSkinManager
            // 
            this.advancedSkinManager.ContainerControl = this;
            // 
            // AdvancedForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(785, 501);
            this.ControlBox = false;
            this.Controls.Add(this.ContentPanel);
            this.Controls.Add(this.BorderRight);
            this.Controls.Add(this.BorderLeft);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.advancedFormHeader);
            this.Controls.Add(this.dimPanel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdvancedForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Advanced Form";
            ((System.ComponentModel.ISupportInitialize)(this.ContentPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BorderRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BorderLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBar)).EndInit();
            this.statusBar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.resizeGripHolder)).EndInit();
            this.resizeGripHolder.ResumeLayout(false);
            this.resizeGripHolder.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.resizer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarArea)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.advancedFormHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dimPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.advancedSkinManager)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
