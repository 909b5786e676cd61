/*
 * A skinnable, owner-drawn check box that keeps a two-way bool/CheckState pair and raises
 * cancellable "changing" events before each change. Three state-image renderers hold the
 * unchecked, checked and indeterminate pictures, and painting picks one of them from CheckState.
 * Mouse-down and the Space key route through PerformCheckedChanged, which either toggles Checked
 * or cycles CheckState. ApplySkin and the ISupportInitialize pair bracket bulk updates, and
 * OnPaint draws nothing while IsInit is set. Text is drawn in a colour chosen from the
 * hover/press/disabled state, optionally after a shadow from one of two shadow providers.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using NewHelpers;
using NewUIControls.Design;
using NewUIControls.Helpers;
using NewUIControls.Properties;
using NewUIControls.SkinComponents;
using NewUIControls.SkinRenderers;

namespace NewUIControls
{
    /// <summary>
    /// Advanced CheckBox
    /// </summary>
    [ToolboxItem(true)]
    [DefaultEvent("CheckedChanged")]
    [ToolboxBitmap(typeof (CheckBox))]
    [Designer(typeof (AdvancedCheckBoxDesigner))]
    [DesignerCategory("NewUIControls")]
    public class AdvancedCheckBox : Control, IAdvancedControl, ISupportInitialize
    {
        /// <summary>
        /// Set only while the Checked setter pushes its value into CheckState, so that a CheckState
        /// setter reached from there cannot write back into Checked and recurse.
        /// </summary>
        private bool _loopCheckedShield;
        /// <summary>
        /// Set only while the CheckState setter pushes its value into Checked; the CheckState
        /// setter returns at once while it is true, which blocks the echo coming back from Checked.
        /// </summary>
        private bool _loopCheckStateShield;
        /// <summary>
        /// Fallback shadow used whenever the user-facing TextShadowProvider reports IsDefault;
        /// built in the constructor and replaced by ApplySkin when a skin supplies its own
        /// provider.
        /// </summary>
        private TextShadowProvider _defaultTextShadowProvider;
        readonly private static Size _defaultSize = new Size(150, 23);
        /// <summary>
        /// One renderer per check state: this one for Unchecked, the "X" one for Checked and the
        /// "I" one for Indeterminate, as selected in OnPaint.
        /// </summary>
        readonly private AdvancedStatesImageRenderer _advancedStateImageRenderer;
        readonly private AdvancedStatesImageRenderer _advancedStateXImageRenderer;
        readonly private AdvancedStatesImageRenderer _advancedStateIImageRenderer;

        private bool _IsRightAlign;

        #region Events

        /// <summary>
        /// The four events below use explicit add/remove accessors that store handlers in the
        /// private delegate fields declared in the Public Behavior region.
        /// </summary>
        [Category("Action")]
        public event EventHandler CheckedChanged
        {
            add { _onCheckedChanged += value; }
            remove { _onCheckedChanged -= value; }
        }

        /// <summary>
        /// Raised before Checked changes; a handler can set Cancel to keep the current value.
        /// </summary>
        [Category("Action")]
        public event EventHandler<CancelEventArgs> CheckedChanging
        {
            add { _onCheckedChanging += value; }
            remove { _onCheckedChanging -= value; }
        }

        [Category("Action")]
        public event EventHandler CheckStateChanged
        {
            add { _onCheckStateChanged += value; }
            remove { _onCheckStateChanged -= value; }
        }

        [Category("Action")]
        public event EventHandler<CancelEventArgs> CheckStateChanging
        {
            add { _onCheckStateChanging += value; }
            remove { _onCheckStateChanging -= value; }
        }

        #endregion

        #region Virtual methods

        /// <summary>
        /// The On* methods raise events only when a handler is attached; derived classes can
        /// override them to react before or instead of the subscribers.
        /// </summary>
        protected virtual void OnCheckStateChanging(CancelEventArgs eventArgs)
        {
            if (_onCheckStateChanging != null)
                _onCheckStateChanging(this, eventArgs);
        }

        protected virtual void OnCheckStateChanged()
        {
            if (_onCheckStateChanged != null)
                _onCheckStateChanged(this, EventArgs.Empty);
        }

        protected virtual void OnCheckedChanging(CancelEventArgs eventArgs)
        {
            if (_onCheckedChanging != null)
                _onCheckedChanging(this, eventArgs);
        }

        protected virtual void OnCheckedChanged()
        {
            if (_onCheckedChanged != null)
                _onCheckedChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Public Behavior

        /// <summary>
        /// Delegate fields behind the custom event accessors; they stay null until the first
        /// handler is added, which is why the On* methods test them.
        /// </summary>
        private EventHandler _onCheckedChanged;
        private EventHandler<CancelEventArgs> _onCheckedChanging;
        private EventHandler _onCheckStateChanged;
        private EventHandler<CancelEventArgs> _onCheckStateChanging;
        private bool _checked;
        private bool _checkChangeAdvanced;
        private CheckState _checkState;
        private RightToLeft _isRightToLeft = RightToLeft.Inherit;
        private bool _useTypographic;

        /// <summary>
        /// Sets up owner drawing and creates the three state renderers and the default shadow
        /// before any property is used.
        /// </summary>
        public AdvancedCheckBox()
        {
            // UserPaint plus AllPaintingInWmPaint make OnPaint the single drawing path;
            // SupportsTransparentBackColor lets BackColor be Color.Transparent, which
            // DrawBackground then leaves unfilled.
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.Selectable, true);

            // Double buffering is skipped when QualityManager reports slow performance, trading
            // flicker for lower drawing cost.
            if (!QualityManager.IsPerformanceSlow)
                SetStyle(ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
            _advancedStateImageRenderer = new AdvancedStatesImageRenderer();
            _advancedStateXImageRenderer = new AdvancedStatesImageRenderer();
            _advancedStateIImageRenderer = new AdvancedStatesImageRenderer();
            // Any renderer asking for a redraw simply invalidates the whole control.
            _advancedStateImageRenderer.RaisedForceRedraw += advancedCheckImageRenderer_OnRaisedForceRedraw;
            _advancedStateXImageRenderer.RaisedForceRedraw += advancedCheckImageRenderer_OnRaisedForceRedraw;
            _advancedStateIImageRenderer.RaisedForceRedraw += advancedCheckImageRenderer_OnRaisedForceRedraw;

            // Only when UIEnvironment.DesignMode is true are the built-in resource images
            // installed as defaults; at run time the defaults come from ApplySkin.
            if (UIEnvironment.DesignMode)
            {
                _advancedStateImageRenderer.DefaultSkinImage = DefaultStateImage;
                _advancedStateImageRenderer.ResetDefaultFinalSize();
                _advancedStateXImageRenderer.DefaultSkinImage = DefaultStateXImage;
                _advancedStateXImageRenderer.ResetDefaultFinalSize();
                _advancedStateIImageRenderer.DefaultSkinImage = DefaultStateIImage;
                _advancedStateIImageRenderer.ResetDefaultFinalSize();
            }
            // Default shadow: enabled, DimGray, offset one pixel right and one down.
            _defaultTextShadowProvider = new TextShadowProvider();
            _defaultTextShadowProvider.PropertyChanged += TextShadowProvider_OnPropertyChanged;
            _defaultTextShadowProvider.UseShadow = true;
            _defaultTextShadowProvider.ShadowColor = Color.DimGray;
            _defaultTextShadowProvider.ShadowOffset = new Point(1, 1);
            // The _textShadowProvider field initializer has already run, so the user provider is
            // non-null here and its changes also repaint the control.
            _textShadowProvider.PropertyChanged += TextShadowProvider_OnPropertyChanged;
        }

        private void advancedCheckImageRenderer_OnRaisedForceRedraw(object sender, EventArgs e)
        {
            Invalidate();
        }

        private void TextShadowProvider_OnPropertyChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        #region Public properties

        /// <summary>
        /// When this property is true the button will display the text in a string format that uses the default Generic
        /// Typographic settings, which improves the displayed formatting of some characters.
        /// </summary>
        /// <remarks>Setting this property causes the control to be invalidated.</remarks>
        [Browsable(true),
         DefaultValue(false),
         Category("Additional appearance")]
        public bool UseTypographic
        {
            get { return _useTypographic; }
            // Each appearance setter below stores the value and invalidates, so the next OnPaint
            // uses it.
            set
            {
                _useTypographic = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether control's elements are aligned to support locales using right-to-left fonts.
        /// </summary>
        /// <returns>One of the <see cref="T:System.Windows.Forms.RightToLeft"/> values. The default is <see cref="F:System.Windows.Forms.RightToLeft.Inherit"/>.</returns>
        [Category("Appearance"),
         DefaultValue(RightToLeft.Inherit),
         Browsable(true)]
        public RightToLeft IsRightToLeft
        {
            get { return _isRightToLeft; }
            set
            {
                _isRightToLeft = value;
                Invalidate(); // self-update control view  
            }
        }

        [DefaultValue(false),
         Localizable(true),
         Browsable(true),
         Category("Additional appearance")]
        public bool IsRightAlign
        {
            // When true, OnPaint puts the check image on the right edge and DrawText right-aligns
            // the text.
            get { return _IsRightAlign; }
            set
            {
                _IsRightAlign = value;
                Invalidate(); // self-update control view  
            }
        }

        [Localizable(true),
         Browsable(true),
         Category("Additional appearance"),
         DefaultValue(typeof(VerticalAlignment), "Center")]
        public VerticalAlignment AlignmentState
        {
            // Vertical placement of the check image alone; OnPaint uses it to compute the image
            // top, independent of AlignmentText.
            get { return _alignmentState; }
            set
            {
                _alignmentState = value;
                Invalidate(); // self-update control view  
            }
        }

        [Localizable(true),
         Browsable(true),
         Category("Additional appearance"),
         DefaultValue(typeof(VerticalAlignment), "Center")]
        public VerticalAlignment AlignmentText
        {
            get { return _alignmentText; }
            set
            {
                _alignmentText = value;
                Invalidate(); // self-update control view  
            }
        }

        [Browsable(true),
         Category("Additional appearance"),
         DefaultValue(3),
         Localizable(true)]
        public int TextOffset
        {
            // Horizontal gap in pixels between the check image and the text rectangle.
            get { return _textOffset; }
            set
            {
                _textOffset = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Свойство для меняния отступов. 
        /// Менять тщательно, сможет сломать дизайн
        /// </summary>
        [Browsable(true),
         Category("Additional appearance"),
         DefaultValue(typeof(Padding), "0,0,0,0"),
         Localizable(true)]
        public Padding TextPadding
        {
            // Applied in OnPaint after the two-pixel vertical shrink: Left/Top shift the text
            // rectangle and Horizontal/Vertical reduce its size.
            get { return _textPadding; }
            set
            {
                _textPadding = value;
                Invalidate();
            }
        }

        [DefaultValue(typeof(Color), "Black"),
         Category("Additional appearance"),
         Browsable(true)]
        public Color CheckedColor
        {
            get { return _checkedColor; }
            set
            {
                // Repaints only when the control is currently checked.
                _checkedColor = value;
                if (Checked)
                    Invalidate();
            }
        }

        [Category("Additional appearance"),
         DefaultValue(typeof(Color), "DimGray"),
         Browsable(true)]
        public Color DisabledColor
        {
            get { return _disabledColor; }
            set
            {
                _disabledColor = value;
                // Repaints only while disabled, since DrawText uses this colour only in the
                // Disabled state.
                if (!Enabled)
                    Invalidate();
            }
        }

        [DefaultValue(typeof(Color), "Black")]
        [Browsable(true)]
        [Category("Additional appearance")]
        public Color HighlightedColor
        {
            get { return _highlightedColor; }
            set
            {
                _highlightedColor = value;
                // Repaints only when the pointer is over the control, the one state in which
                // DrawText uses this colour.
                if (GetState() == EButtonState.MouseOver)
                    Invalidate();
            }
        }

        [Editor(typeof (MultilineStringEditor), typeof (System.Drawing.Design.UITypeEditor))]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                Invalidate();
            }
        }

        protected override Size DefaultSize
        {
            get { return _defaultSize; }
        }


        [Browsable(true)]
        [DefaultValue(typeof (Color), "Black")]
        [Category("Additional appearance")]
        public Color PressedColor
        {
            get { return _pressedColor; }
            set
            {
                _pressedColor = value;
                // Repaints only while the left button is down over the control, the state in which
                // DrawText uses PressedColor.
                if (GetState() == EButtonState.MouseDown)
                    Invalidate();
            }
        }

        [Category("Additional appearance"),
         DefaultValue(typeof(TextShadowProvider), "Provider is empty"),
         Browsable(true),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TextShadowProvider TextShadowProvider
        {
            // Replacing the provider takes effect at the next paint; the setter itself does not
            // invalidate.
            get { return _textShadowProvider; }
            set { _textShadowProvider = value; }
        }

        private TextShadowProvider _textShadowProvider = new TextShadowProvider();

        [RefreshProperties(RefreshProperties.All),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
         Browsable(true),
         Category("Additional appearance"),
         DefaultValue(true)]
        public bool TextShadowProviderDisabled
        {
            // Maps straight onto the provider's IsDefault flag; when true,
            // GetCurrentShadowProvider falls back to the default shadow.
            get { return _textShadowProvider.IsDefault; }
            set { _textShadowProvider.IsDefault = value; }
        }

        #endregion

        /// <summary>
        /// Checked property for AdvancedCheckBox
        /// </summary>
        [Category("Appearance"),
         DefaultValue(false),
         Browsable(true),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual bool Checked
        {
            get { return _checked; }
            set
            {
                // True only when reached from the CheckState setter's own sync step, in which case
                // this call does nothing.
                if (_loopCheckedShield)
                    return;

                // The setter has no equality test, so assigning the current value still raises
                // CheckedChanging and CheckedChanged.
                var eventArgs = new CancelEventArgs();

                OnCheckedChanging(eventArgs);

                // A cancelled change leaves both _checked and _checkState untouched.
                if (eventArgs.Cancel)
                    return;
                _checked = value;
                Invalidate();
                // CheckedChanged fires before CheckState is synced, so handlers still see the old
                // CheckState at this point.
                OnCheckedChanged();
                // Pushes the new bool into CheckState (true becomes Checked, false becomes
                // Unchecked) while the shield is set. When this setter was itself called from
                // CheckState, that shield returns at once, so an Indeterminate value set there is
                // kept rather than overwritten with Checked.
                _loopCheckedShield = true;
                // If a CheckStateChanging handler cancels this nested set, _checked keeps its new
                // value while _checkState stays as it was.
                CheckState = _checked ? CheckState.Checked : CheckState.Unchecked;
                _loopCheckedShield = false;
            }
        }

        [DefaultValue(typeof(CheckState), "Unchecked"),
         Browsable(true),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
         Category("Appearance")]
        public CheckState CheckState
        {
            get { return _checkState; }
            set
            {
                // Ignored while the Checked setter is being driven from here, so the two setters
                // call each other at most once.
                if (_loopCheckStateShield)
                    return;

                var eventArgs = new CancelEventArgs();

                // Cancelling CheckStateChanging keeps the previous state and raises nothing
                // further.
                OnCheckStateChanging(eventArgs);

                if (eventArgs.Cancel)
                    return;

                // Kept so the state can be rolled back if the matching Checked change is
                // cancelled.
                var previousState = _checkState;
                _checkState = value;

                // Any state other than Unchecked maps to true. Example: setting Indeterminate
                // while unchecked sets Checked to true, raising CheckedChanging/CheckedChanged;
                // Checked's own push back into CheckState is blocked by this shield, so
                // _checkState stays Indeterminate.
                _loopCheckStateShield = true;
                Checked = _checkState == CheckState.Unchecked ? false : true;
                _loopCheckStateShield = false;

                // The bool and the state disagree only when a CheckedChanging handler cancelled
                // the nested change; the state is then restored and CheckStateChanged is not
                // raised.
                if (_checked != (_checkState != CheckState.Unchecked))
                {
                    _checkState = previousState;
                    return;
                }
                OnCheckStateChanged();
            }
        }

        /// <summary>
        /// Means that will change state from Unchecked -> Indeterminate -> Checked -> Unchecked -> Indeterminate -> Checked ... 
        /// And so long.
        /// By default all checkboxes works in Unchecked -> Checked -> Unchecked -> Checked +...+ the same mode.
        /// </summary>
        [Browsable(true),
         Category("Appearance"),
         DefaultValue(false),
         ]
        public bool CheckChangeAdvanced
        {
            // Read only by PerformCheckedChanged to choose between the three-state cycle and a
            // plain bool toggle.
            get { return _checkChangeAdvanced; }
            set { _checkChangeAdvanced = value; }
        }

        [Category("Additional appearance"),
         DefaultValue(null),
         Browsable(true),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Image UncheckedImage
        {
            // The three image properties pass through to the renderers' SkinImage, so a user image
            // and a skin default image are kept apart by the renderer.
            get { return _advancedStateImageRenderer.SkinImage; }
            set { _advancedStateImageRenderer.SkinImage = value; }
        }

        [Category("Additional appearance"),
         DefaultValue(null),
         Browsable(true),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Image CheckedImage
        {
            get { return _advancedStateXImageRenderer.SkinImage; }
            set { _advancedStateXImageRenderer.SkinImage = value; }
        }

        [Category("Additional appearance"),
         DefaultValue(null),
         Browsable(true),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Image IndeterminateImage
        {
            get { return _advancedStateIImageRenderer.SkinImage; }
            set { _advancedStateIImageRenderer.SkinImage = value; }
        }

        /// <summary>
        /// Built-in resource images installed in design mode; derived controls can override them to
        /// supply other defaults.
        /// </summary>
        protected virtual Image DefaultStateIImage
        {
            get { return Resources.CheckboxI; }
        }

        protected virtual Image DefaultStateXImage
        {
            get { return Resources.CheckboxX; }
        }

        protected virtual Image DefaultStateImage
        {
            get { return Resources.Checkbox; }
        }

        #endregion

        #region Private implementation

        protected override void OnPaint(PaintEventArgs e)
        {
            // Nothing is drawn between BeginInit and EndInit, so a skin applied in several steps
            // is not painted half-done.
            if (IsInit)
                return;

            QualityManager.PrepareGraphicsForText(e.Graphics);

            DrawBackground(e);
            var currentState = GetState();
            AdvancedStatesImageRenderer checkboxStateRenderer;
            // Picks the renderer whose image matches the current check state; any value other than
            // Checked or Indeterminate uses the unchecked renderer.
            switch (CheckState)
            {
                case CheckState.Checked:
                    checkboxStateRenderer = _advancedStateXImageRenderer;
                    break;
                case CheckState.Indeterminate:
                    checkboxStateRenderer = _advancedStateIImageRenderer;
                    break;
                default:
                    checkboxStateRenderer = _advancedStateImageRenderer;
                    break;
            }
            Rectangle checkRect;
            Rectangle textRect;
            // The check rectangle is positioned using the renderer's StateSize but sized with its
            // FinalSize; the text rectangle takes the remaining width minus TextOffset.
            if (IsRightAlign)
            {
                // Example for a 150x23 control with a 16x16 state image and TextOffset 3: the
                // check starts at x=134, and the text rectangle is x=1, width 150-16-3=131.
                checkRect = new Rectangle(new Point(Width - checkboxStateRenderer.StateSize.Width, (Height - checkboxStateRenderer.StateSize.Height)/2), checkboxStateRenderer.FinalSize);
                textRect = new Rectangle(1, 0, Width - checkRect.Width - TextOffset, Height);
            }
            else
            {
                // Same example, left layout: the check sits at x=1 so its Right is 17, and the
                // text rectangle starts at 17+3=20 with width 150-17-3=130.
                checkRect = new Rectangle(new Point(1, (Height - checkboxStateRenderer.StateSize.Height)/2), checkboxStateRenderer.FinalSize);
                textRect = new Rectangle(checkRect.Right + TextOffset, 0, Width - checkRect.Right - TextOffset, Height);
            }
            // Shrinks the text area by two pixels at top and bottom; for height 23 it becomes y=2,
            // height 19.
            textRect.Inflate(0, -2);
            if (TextPadding != Padding.Empty)
            {
                textRect.Offset(TextPadding.Left, TextPadding.Top);
                textRect.Size = new Size(textRect.Width - TextPadding.Horizontal, textRect.Height - TextPadding.Vertical);
            }
            // The image is drawn only when the check area lies in the invalidated region; text and
            // focus rectangle are drawn on every paint.
            if (checkRect.IntersectsWith(e.ClipRectangle))
            {
                // The drawn top comes from AlignmentState rather than from checkRect.Y. For height
                // 23 and a 16-pixel image: Top gives 1, Center gives 3 and Bottom gives 7.
                var checkRectTop = 0;
                switch (AlignmentState)
                {
                    case VerticalAlignment.Bottom:
                        checkRectTop = Height - checkRect.Height;
                        break;
                    case VerticalAlignment.Center:
                        checkRectTop = (Height - checkRect.Height)/2;
                        break;
                    case VerticalAlignment.Top:
                        checkRectTop = 1;
                        break;
                }
                // An empty FinalSize means the renderer has no image to show, so drawing is
                // skipped.
                if (!checkboxStateRenderer.FinalSize.Equals(Size.Empty))
                {
                    // The renderer returns the picture for the hover/press/disabled state; it is
                    // locked during drawing and drawn at its own pixel size rather than stretched
                    // to checkRect.
                    var finalImage = checkboxStateRenderer.GetFinalImage(currentState);
                    if (finalImage != null)
                    lock (finalImage)
                        e.Graphics.DrawImage(finalImage, new Rectangle(checkRect.Left, checkRectTop, finalImage.Width, finalImage.Height));
                }
            }
            // Text and focus cue both use the padded text rectangle, so TextPadding moves the
            // focus frame too.
            DrawText(e, textRect, currentState);
            DrawFocusRectangle(e, textRect);
        }

        private EButtonState GetState()
        {
            // Disabled takes precedence; otherwise the live cursor position and button state
            // decide, not the mouse events themselves.
            var action = EButtonState.Normal;

            if (!Enabled)
                action = EButtonState.Disabled;
            else if (ClientRectangle.Contains(PointToClient(Control.MousePosition)) && !DesignMode)
                action = Control.MouseButtons == MouseButtons.Left ? EButtonState.MouseDown : EButtonState.MouseOver;
            return action;
        }

        [Category("Skin Properties"),
         DefaultValue(true),
         Browsable(true)]
        public bool IsAffectFont
        {
            get { return _isAffectFont; }
            set { _isAffectFont = value; }
        }

        [Browsable(true),
         Category("Skin Properties"),
         DefaultValue(true)]
        public bool IsSkinAllowed
        {
            get { return _isSkinAllowed; }
            set { _isSkinAllowed = value; }
        }

        [Browsable(true),
         Category("Skin Properties"),
         DefaultValue(ESkinControlType.CheckBox)]
        public virtual ESkinControlType SkinControlType
        {
            get { return _skinControlType; }
            set { _skinControlType = value; }
        }

        protected string _customSkinControlType = string.Empty;

        [Browsable(true),
         Category("Skin Properties"),
         DefaultValue("")]
        public virtual string CustomSkinControlType
        {
            get { return _customSkinControlType; }
            set { _customSkinControlType = value; }
        }


        protected ESkinControlType _skinControlType = ESkinControlType.CheckBox;
        private bool _isSkinAllowed = true;

        private void DrawText(PaintEventArgs e, Rectangle textRect, EButtonState currentState)
        {
            // The shadow is drawn first, then the text over it with the same StringFormat, so both
            // line up.
            var currentProvider = GetCurrentShadowProvider();
            using (var stringFormat = new StringFormat(UseTypographic ? StringFormat.GenericTypographic : StringFormat.GenericDefault))
            {
                // RightToLeft.No never flips the text; Yes always does; Inherit flips only when
                // LanguageOptions.IsRightToLeft is true.
                if (IsRightToLeft != RightToLeft.No)
                    if (IsRightToLeft == RightToLeft.Yes || LanguageOptions.IsRightToLeft)
                        stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                switch (AlignmentText)
                {
                    case VerticalAlignment.Bottom:
                        stringFormat.LineAlignment = StringAlignment.Far;
                        break;
                    case VerticalAlignment.Center:
                        stringFormat.LineAlignment = StringAlignment.Center;
                        break;
                    case VerticalAlignment.Top:
                        stringFormat.LineAlignment = StringAlignment.Near;
                        break;
                }
                // Horizontal alignment follows IsRightAlign so the text hugs the check image on
                // either side.
                stringFormat.Alignment = IsRightAlign ? StringAlignment.Far : StringAlignment.Near;
                // No shadow is drawn for a disabled control, even when the provider has UseShadow
                // set.
                if (currentProvider != null && (currentProvider.UseShadow && Enabled))
                {
                    currentProvider.DrawShadow(e.Graphics, Text, Font, textRect, stringFormat);
                }

                Color targetColor;

                // Colour chosen from the state returned by GetState; Normal falls back to the
                // control's ForeColor.
                switch (currentState)
                {
                    case EButtonState.MouseDown:
                        targetColor = PressedColor;
                        break;
                    case EButtonState.Disabled:
                        targetColor = DisabledColor;
                        break;
                    case EButtonState.MouseOver:
                        targetColor = HighlightedColor;
                        break;
                    default:
                        targetColor = ForeColor;
                        break;
                }
                using (var brush = new SolidBrush(targetColor))
                {
                    e.Graphics.DrawString(Text, Font, brush, textRect, stringFormat);
                }
            }
        }

        private void DrawFocusRectangle(PaintEventArgs e, Rectangle textRect)
        {
            // The focus frame is drawn only for a focused tab stop, and only when both width and
            // height exceed 10 pixels.
            if (!Focused || !TabStop || Width <= 10 || Height <= 10)
                return;
            // Measured with the default string format, not the typographic one used for drawing,
            // so widths can differ slightly when UseTypographic is on.
            var textSize = e.Graphics.MeasureString(Text, Font).ToSize();
            // Reproduces the text placement from DrawText: right-aligned text ends at
            // textRect.Right, otherwise it starts at textRect.Left.
            var left = IsRightAlign ? textRect.Right - textSize.Width : textRect.Left;
            int top;
            switch (AlignmentText)
            {
                case VerticalAlignment.Bottom:
                    top = textRect.Bottom - textSize.Height;
                    break;
                case VerticalAlignment.Center:
                    top = textRect.Top + ((textRect.Height - textSize.Height) / 2);
                    break;
                default:
                    top = textRect.Top;
                    break;
            }
            var focusRectangle = new Rectangle(new Point(left, top), textSize);
            // Grows the frame one pixel on every side so it does not touch the glyphs.
            focusRectangle.Inflate(1, 1);
            ControlPaint.DrawFocusRectangle(e.Graphics, focusRectangle);
        }
        
        private void DrawBackground(PaintEventArgs e)
        {
            // A transparent BackColor leaves the area unfilled so whatever lies behind the control
            // shows through.
            if (BackColor != Color.Transparent)
            {
                using (var backBrush = new SolidBrush(BackColor))
                {
                    e.Graphics.FillRectangle(backBrush, e.ClipRectangle);
                }
            }
        }

        private TextShadowProvider GetCurrentShadowProvider()
        {
            TextShadowProvider provider = null;
            // The user provider wins unless it is flagged IsDefault; otherwise the constructor's
            // or the skin's default shadow is used, and null only if both are missing.
            if (_textShadowProvider != null && !_textShadowProvider.IsDefault)
                provider = _textShadowProvider;
            else if (_defaultTextShadowProvider != null)
                provider = _defaultTextShadowProvider;
            return provider;
        }

        private Color _disabledColor = Color.DimGray;
        private Color _pressedColor = Color.Black;
        private Color _highlightedColor = Color.Black;
        private Color _checkedColor = Color.Black;
        private int _textOffset = 3;
        private Padding _textPadding = Padding.Empty;
        private VerticalAlignment _alignmentState = VerticalAlignment.Center;
        private VerticalAlignment _alignmentText = VerticalAlignment.Center;
        private bool _isAffectFont = true;

        #endregion

        #region Event handling

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Space toggles only when the control has focus, matching the mouse path through
            // PerformCheckedChanged.
            if (e.KeyCode == Keys.Space && Focused)
                PerformCheckedChanged();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Repaint so the text colour drops from the pressed colour once the button is
            // released.
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The state changes on press, not on release, and for any mouse button.
            PerformCheckedChanged();

            // Clicking also moves focus to the control so the focus frame and Space key then
            // apply.
            if (!Focused && Enabled)
                Focus();

            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            Invalidate();
            base.OnEnabledChanged(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }
        
        public virtual void PerformCheckedChanged()
        {
            // A disabled control ignores both clicks and Space.
            if (!Enabled)
                return;

            // Three-state cycle: Unchecked to Indeterminate to Checked and back to Unchecked, each
            // step going through the CheckState setter and its events.
            if (CheckChangeAdvanced)
            {
                switch (CheckState)
                {
                    case CheckState.Unchecked:
                        CheckState = CheckState.Indeterminate;
                        break;

                    case CheckState.Indeterminate:
                        CheckState = CheckState.Checked;
                        break;

                    case CheckState.Checked:
                        CheckState = CheckState.Unchecked;
                        break;
                }
                return;
            }
            // Two-state mode toggles the bool; the Checked setter then moves CheckState to Checked
            // or Unchecked.
            Checked = !Checked;
        }

        #endregion

        #region Implementation of IAdvancedControl

        public virtual void ApplySkin(AdvancedSkinControl skinControl)
        {
            // Skins of any other type are ignored and leave the control unchanged.
            var skinCheckBox = skinControl as AdvancedSkinCheckBox;
            if (skinCheckBox == null)
                return;

            // Painting is suspended while the properties below change, and EndInit triggers one
            // redraw at the end.
            BeginInit();
            // IsAffectFont lets a control keep its own font while still taking the skin's colours.
            if (IsAffectFont)
                Font = skinCheckBox.Font;
            ForeColor = skinCheckBox.ForeColor;
            BackColor = skinCheckBox.BackColor;

            CheckedColor = skinCheckBox.CheckedColor;
            PressedColor = skinCheckBox.PressedColor;
            HighlightedColor = skinCheckBox.HighlightedColor;
            DisabledColor = skinCheckBox.DisabledColor;

            // Each image is replaced only when the skin provides one, so missing skin images keep
            // the previous defaults.
            if (skinCheckBox.StateImage != null)
            {
                _advancedStateImageRenderer.DefaultSkinImage = skinCheckBox.StateImage;
                _advancedStateImageRenderer.ResetDefaultFinalSize();
                _advancedStateImageRenderer.ControlName = skinCheckBox.ControlName ?? "";

            }
            if (skinCheckBox.StateXImage != null)
            {
                _advancedStateXImageRenderer.DefaultSkinImage = skinCheckBox.StateXImage;
                _advancedStateXImageRenderer.ResetDefaultFinalSize();
                // The checked and indeterminate renderers get the skin's control name with an "X"
                // or "I" suffix, while the unchecked one uses the name itself or an empty string
                // when it is null.
                _advancedStateXImageRenderer.ControlName = skinCheckBox.ControlName + "X";
            }
            if (skinCheckBox.StateIImage != null)
            {
                _advancedStateIImageRenderer.DefaultSkinImage = skinCheckBox.StateIImage;
                _advancedStateIImageRenderer.ResetDefaultFinalSize();
                _advancedStateIImageRenderer.ControlName = skinCheckBox.ControlName + "I";
            }
            // A skin shadow replaces the fallback default only; a user provider not flagged
            // IsDefault still takes precedence when painting.
            if (skinCheckBox.TextShadowProvider != null)
                _defaultTextShadowProvider = skinCheckBox.TextShadowProvider;
            EndInit();
        }

        #endregion

        #region Implementation of ISupportInitialize

        /// <summary>
        /// Also called by the designer's ISupportInitialize handling and by ApplySkin; paired with
        /// EndInit.
        /// </summary>
        public void BeginInit()
        {
            IsInit = true;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
         Browsable(false)]
        public bool IsInit
        {
            // Reads the flag from the unchecked renderer, which OnPaint uses to decide whether to
            // skip drawing.
            get { return _advancedStateImageRenderer.IsInit; }
            set
            {
                // Forwards BeginInit or EndInit to the unchecked and checked renderers.
                if (value)
                {
                    _advancedStateImageRenderer.BeginInit();
                    _advancedStateXImageRenderer.BeginInit();
                }
                else
                {
                    _advancedStateImageRenderer.EndInit();
                    _advancedStateXImageRenderer.EndInit();
                }
            }
        }

        public void EndInit()
        {
            // Clearing the flag and then forcing the renderers to redraw makes the control repaint
            // with the final settings.
            IsInit = false;
            _advancedStateImageRenderer.ForceRedraw();
            _advancedStateXImageRenderer.ForceRedraw();
        }

        #endregion
    }
}
