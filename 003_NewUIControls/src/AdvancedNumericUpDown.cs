namespace NewUIControls
{
    using System;

    using Helpers;
    using Design;

    using NewHelpers;
    using NewHelpers.Logging;

    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;

    using SkinComponents;


    /// <summary>
    /// Allows the user to enter and select numeric values by using the mouse
    /// or keyboard.
    /// </summary>
    [Designer(typeof(AdvancedNumericUpDownDesigner))]
    [DefaultEvent("ValueChanged")]
    public class AdvancedNumericUpDown : AdvancedUserControl, IAdvancedControl
    {
        #region Constructor

        /// <summary>
        /// Constructor of class.
        /// </summary>
        public AdvancedNumericUpDown()
        {
            InitializeComponent();

            // The timer drives auto-repeat while an arrow button is held; it starts at the slow
            // interval and speeds up in ValueTimerOnTick.
            this._valueTimer = new Timer();
            this._valueTimer.Tick += ValueTimerOnTick;
            this.TimerInterval = TimerIntervalOnStart;

            // Set directly on the fields so the defaults match the DefaultValue attributes on
            // SkinControlType and IsSkinAllowed.
            _skinControlType = ESkinControlType.NumericUpDown;
            _isSkinAllowed = true;
        }

        #endregion Constructor

        #region Private Methods

        private void InitializeComponent()
        {
            _realNud = new System.Windows.Forms.NumericUpDown();
            _upButton = new AdvancedButton();
            _downButton = new AdvancedButton();
            ((System.ComponentModel.ISupportInitialize)(_realNud)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_upButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_downButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // _realNud
            // 
            _realNud.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right));
            _realNud.Location = new System.Drawing.Point(0, 0);
            _realNud.Name = "_realNud";
            _realNud.Size = new System.Drawing.Size(145, 20);
            _realNud.TabIndex = 0;
            // 
            // _upButton
            // 
            _upButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            _upButton.BackColor = System.Drawing.Color.Transparent;
            _upButton.DisabledColor = System.Drawing.Color.DimGray;
            _upButton.IsDefault = false;
            _upButton.IsSkinAllowed = false;
            _upButton.Location = new System.Drawing.Point(129, 0);
            _upButton.Name = "_upButton";
            _upButton.ScalePadding = new Padding(1);
            _upButton.Size = new System.Drawing.Size(21, 10);
            _upButton.TabIndex = 1;
            _upButton.TabStop = false;
            _upButton.Tag = 1;
            _upButton.MouseLeave += ButtonMouseLeave;
            _upButton.MouseDown += ButtonMouseDown;
            _upButton.MouseUp += ButtonMouseUp;
            _upButton.MouseEnter += UpButtonMouseEnter;
            // 
            // _downButton
            // 
            _downButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            _downButton.BackColor = System.Drawing.Color.Transparent;
            _downButton.DisabledColor = System.Drawing.Color.DimGray;
            _downButton.IsDefault = false;
            _downButton.IsSkinAllowed = false;
            _downButton.Location = new System.Drawing.Point(129, 10);
            _downButton.Name = "_downButton";
            _downButton.ScalePadding = new Padding(1);
            _downButton.Size = new System.Drawing.Size(21, 10);
            _downButton.TabIndex = 1;
            _downButton.TabStop = false;
            _downButton.Tag = 2;
            _downButton.MouseLeave += ButtonMouseLeave;
            _downButton.MouseDown += ButtonMouseDown;
            _downButton.MouseUp += ButtonMouseUp;
            _downButton.MouseEnter += DownButtonMouseEnter;
            // 
            // AdvancedNumericUpDown
            // 
            this.Controls.Add(_downButton);
            this.Controls.Add(_upButton);
            this.Controls.Add(_realNud);
            this.MaximumSize = new System.Drawing.Size(1000, 20);
            this.MinimumSize = new System.Drawing.Size(0, 20);
            this.Name = "AdvancedNumericUpDown";
            this.Size = new System.Drawing.Size(150, 20);
            ((System.ComponentModel.ISupportInitialize)(_realNud)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_upButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_downButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// If IsPressed then increments or decrements value of NumericUpDown.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void ValueTimerOnTick(object sender, EventArgs e)
        {
            // Steps first, then shortens the interval, so each tick applies one step at the
            // interval just used.
            this.ProcessMouseClick();

            // The fastest interval has been reached, so there is nothing left to shorten.
            if (TimerInterval == TimerIntervalOnLongPress)
                return;

            // Time since the press began. IsPressed resets _lastClickTime, so re-entering a button
            // while held restarts the acceleration.
            double totalMilliseconds =
                DateTime.Now.Subtract(_lastClickTime).TotalMilliseconds;

            int milliseconds;

            if (totalMilliseconds > TimerToLongPressMilliseconds)
            {
                milliseconds = TimerIntervalOnLongPress;
            }
            else
            {
                // Linear ramp from 500 ms down to 40 ms across 1300 ms of holding. For example, at
                // 650 ms: 500 + (40 - 500) * 650 / 1300 = 270 ms.
                milliseconds =
                    (int)(TimerIntervalOnStart
                        +
                        (double)(TimerIntervalOnLongPress - TimerIntervalOnStart) * totalMilliseconds /
                                   (double)TimerToLongPressMilliseconds);
            }

            this.TimerInterval = milliseconds;
        }

        /// <summary>
        /// Increments or decrements realNud.
        /// </summary>
        private void ProcessMouseClick()
        {
            // Ticks can still arrive after release, so a step is taken only while the button is
            // pressed.
            if (!IsPressed)
                return;

            switch (this._nudHitArea)
            {
                case ENudHitArea.DownButton:
                    this.DownButton();
                    break;

                case ENudHitArea.UpButton:
                    this.UpButton();
                    break;

                // Reached when the hit area is None, for example after the mouse leaves a button.
                default:
                    Console.WriteLine("Problem");
                    break;
            }
        }

        /// <summary>
        /// Repeats incrementing or decrementing value of NumericUpDown when mouse donw.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void ButtonMouseDown(object sender, MouseEventArgs e)
        {
            // Ignores a second mouse down while repeating is already active.
            if (IsPressed)
                return;

            var button = (AdvancedButton)sender;
            // Mouse capture is released so that MouseLeave and MouseEnter still fire while the
            // button is held. This lets dragging from one arrow to the other switch the direction.
            button.Capture = false;

            // Relies on Tag holding 1 or 2; any other Tag value gives a hit area that
            // ProcessMouseClick does not step on.
            _nudHitArea = (ENudHitArea)button.Tag;
            this.IsPressed = true;
        }

        /// <summary>
        /// Stops nd setting isPressed to false when mouse up.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void ButtonMouseUp(object sender, MouseEventArgs e)
        {
            if (!IsPressed)
                return;

            this.IsPressed = false;
        }

        /// <summary>
        /// Setting isPressed to false when mouse leave.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void ButtonMouseLeave(object sender, EventArgs e)
        {
            // Leaving a button stops repeating; a matching MouseEnter resumes it if the left
            // button is still down.
            _nudHitArea = ENudHitArea.None;
            IsPressed = false;
        }

        /// <summary>
        /// Restores the displayed text of realNud from its current value.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void RealNudLeave(object sender, EventArgs e)
        {
            this._realNud.Text = this._realNud.Value.ToString();
        }

        private void UpButtonMouseEnter(object sender, EventArgs e)
        {
            _nudHitArea = ENudHitArea.UpButton;
            // Resumes repeating only when the left mouse button is still held while the pointer
            // re-enters.
            IsPressed = (Control.MouseButtons & MouseButtons.Left) != 0;
        }

        private void DownButtonMouseEnter(object sender, EventArgs e)
        {
            _nudHitArea = ENudHitArea.DownButton;
            IsPressed = (Control.MouseButtons & MouseButtons.Left) != 0;
        }

        #endregion Private Methods

        #region Overrides

        /// <summary>
        /// Overriden to propagate the Enabled property change to the inner controls.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);

            // The inner controls are set explicitly, so the spin box and both arrows always follow
            // this control's Enabled state.
            this._realNud.Enabled = this.Enabled;
            this._upButton.Enabled = this.Enabled;
            this._downButton.Enabled = this.Enabled;
        }

        /// <summary>
        /// Overriden to focus the component when the upDown gets focus.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Passes focus on to the inner NumericUpDown, which holds the editable text.
            this._realNud.Focus();
        }

        /// <summary>
        /// Overriden to propagate the Visible property change to the inner controls.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            this._realNud.Visible = this.Visible;
            this._upButton.Visible = this.Visible;
            this._downButton.Visible = this.Visible;
        }

        #endregion

        #region Properties

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Size MaximumSize
        {
            get
            {
                return base.MaximumSize;
            }
            set
            {
                base.MaximumSize = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Size MinimumSize
        {
            get
            {
                return base.MinimumSize;
            }

            set
            {
                base.MinimumSize = value;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the controlled value has changed.
        /// </summary>
        [Category("Advanced")]
        public event EventHandler ValueChanged
        {
            add
            {
                // Handlers are attached to the inner NumericUpDown, so the sender they receive is
                // that control rather than this one.
                _realNud.ValueChanged += value;
            }
            remove
            {
                _realNud.ValueChanged -= value;
            }
        }

        #region KeyEvent

        public event KeyEventHandler KeyDown
        {
            add
            {
                // Key events come from the inner NumericUpDown, which is the control that holds
                // keyboard focus.
                _realNud.KeyDown += value;
            }
            remove
            {
                _realNud.KeyDown -= value;
            }
        }

        public event KeyEventHandler KeyUp
        {
            add
            {
                _realNud.KeyUp += value;
            }
            remove
            {
                _realNud.KeyUp -= value;
            }
        }

        #endregion

        #endregion

        #region Properties

        #region NumericUpDown

        /// <summary>
        /// Gets or sets the number of decimal places to display.
        /// </summary>
        [Category("Advanced"), DefaultValue(0)]
        public int DecimalPlaces
        {
            get
            {
                return _realNud.DecimalPlaces;
            }
            set
            {
                _realNud.DecimalPlaces = value;
            }
        }

        /// <summary>
        /// Gets or sets the value to increment or decrement the up-down control when the up or down buttons are clicked.
        /// </summary>
        [Category("Advanced"), DefaultValue(typeof(decimal), "1")]
        public decimal Increment
        {
            get
            {
                return _realNud.Increment;
            }
            set
            {
                _realNud.Increment = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum allowed value for the up-down control.
        /// </summary>
        [Category("Advanced"), RefreshProperties(RefreshProperties.All), DefaultValue(typeof(decimal), "100")]
        public decimal Maximum
        {
            get
            {
                return _realNud.Maximum;
            }
            set
            {
                _realNud.Maximum = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum allowed value for the up-down control.
        /// </summary>
        [Category("Advanced"), RefreshProperties(RefreshProperties.All), DefaultValue(typeof(decimal), "0")]
        public decimal Minimum
        {
            get
            {
                return _realNud.Minimum;
            }
            set
            {
                _realNud.Minimum = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display the thousands separator
        /// in the up-down control when appropriate.
        /// </summary>
        [Category("Advanced"), Localizable(true), DefaultValue(false)]
        public bool ThousandsSeparator
        {
            get
            {
                return _realNud.ThousandsSeparator;
            }
            set
            {
                _realNud.ThousandsSeparator = value;
            }
        }

        /// <summary>
        /// Gets or sets the value assigned to the up-down control.
        /// </summary>
        [Category("Advanced"), DefaultValue(typeof(decimal), "0"), Bindable(true)]
        public decimal Value
        {
            get
            {
                return _realNud.Value;
            }
            set
            {
                // NumericUpDown throws when the value lies outside Minimum..Maximum. Here the
                // error is logged instead, and the previous value is kept.
                try
                {
                    _realNud.Value = value;
                }
                catch (Exception ex)
                {
                    LogWriter.AddMessage(ex.Message, EMessageType.Error);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the control has input focus.
        /// </summary>
        [Browsable(false)]
        public bool Focused
        {
            get
            {
                return _realNud.Focused;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether pressing the up or down arrow
        /// keys on the keyboard changes the value of the spinner control.
        /// </summary>
        [Category("Advanced"), DefaultValue(true)]
        public bool InterceptArrowKeys
        {
            get
            {
                return _realNud.InterceptArrowKeys;
            }
            set
            {
                _realNud.InterceptArrowKeys = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether editing is allowed only
        /// with the Up and Down buttons.
        /// </summary>
        [Category("Advanced"), DefaultValue(false)]
        public bool ReadOnly
        {
            get
            {
                return _realNud.ReadOnly;
            }
            set
            {
                _realNud.ReadOnly = value;
            }
        }

        [Category("Advanced"), Localizable(true), DefaultValue(HorizontalAlignment.Left)]
        public HorizontalAlignment TextAlign
        {
            get
            {
                return _realNud.TextAlign;
            }
            set
            {
                _realNud.TextAlign = value;
            }
        }

        #endregion

        #endregion

        #region Methods

        #region NumericUpDown

        /// <summary>
        /// Decrements the value of the spin box (also known as an up-down 
        /// control) by one increment.
        /// </summary>
        public void DownButton()
        {
            _realNud.DownButton();
        }

        /// <summary>
        /// Increments the value of the spin box (also known as an up-down 
        /// control) by one increment.
        /// </summary>
        public void UpButton()
        {
            _realNud.UpButton();
        }

        #endregion

        #endregion


        #region Implementation interface


        [DefaultValue(ESkinControlType.NumericUpDown), Browsable(true), Category("Skin Properties")]
        public virtual ESkinControlType SkinControlType
        {
            get
            {
                return this._skinControlType;
            }
            set
            {
                this._skinControlType = value;
            }
        }

        [DefaultValue(true), Browsable(true), Category("Skin Properties")]
        public bool IsSkinAllowed
        {
            get
            {
                return this._isSkinAllowed;
            }
            set
            {
                this._isSkinAllowed = value;
            }
        }

        public override void ApplySkin(AdvancedSkinControl skinControl)
        {
            base.ApplySkin(skinControl);

            // Skins of any other type get only the base handling; the arrow buttons are left
            // unchanged.
            AdvancedSkinNumericUpDown skinNumericUpDown = skinControl as AdvancedSkinNumericUpDown;

            if (skinNumericUpDown != null)
            {
                // BeginInit/EndInit group the property changes so that each arrow button applies
                // them together.
                _upButton.BeginInit();
                _upButton.DefaultSkinImage = skinNumericUpDown.UpButton.DefaultSkinImage;
                // Each arrow gets its own name, derived from the skin's control name with an "Up"
                // or "Down" suffix.
                _upButton.ControlName = skinNumericUpDown.ControlName + "Up";
                _upButton.ScalePadding = skinNumericUpDown.UpButton.DefaultScalePadding;
                _upButton.IsAllowSimpleOptimization = skinNumericUpDown.IsAllowSimpleOptimizationUp;
                _upButton.SimpleColors = skinNumericUpDown.SimpleColorsUp;
                _upButton.EndInit();

                _downButton.BeginInit();
                _downButton.DefaultSkinImage = skinNumericUpDown.DownButton.DefaultSkinImage;
                _downButton.ControlName = skinNumericUpDown.ControlName + "Down";
                _downButton.IsAllowSimpleOptimization = skinNumericUpDown.IsAllowSimpleOptimizationDown;
                _downButton.SimpleColors = skinNumericUpDown.SimpleColorsDown;
                _downButton.ScalePadding = skinNumericUpDown.DownButton.DefaultScalePadding;
                _downButton.EndInit();
            }
        }

        #endregion


        #region NumericUpDown Fields

        #region ENudHitArea enum

        /// <summary>
        /// The order defines the numeric values used by the arrow buttons' Tag: None = 0, UpButton
        /// = 1, DownButton = 2.
        /// </summary>
        private enum ENudHitArea
        {
            None,
            UpButton,
            DownButton
        }

        #endregion ENudHitArea enum

        #endregion NumericUpDown Fields

        #region Fields

        private AdvancedButton _downButton;

        private System.Windows.Forms.NumericUpDown _realNud;

        private AdvancedButton _upButton;

        private DateTime _lastClickTime;

        private readonly Timer _valueTimer;

        private ENudHitArea _nudHitArea;

        /// <summary>
        /// If IsPressed then automatic incrementation or decrementation of value.
        /// </summary>
        private bool _isPressed;

        #endregion Fields

        #region NumericUpDown Properties

        private int TimerInterval
        {
            get
            {
                return this._valueTimer.Interval;
            }
            set
            {
                this._valueTimer.Interval = value;
            }
        }

        #endregion NumericUpDown Properties

        #region Controls' Properties

        private bool IsPressed
        {
            get
            {
                return this._isPressed;
            }
            set
            {
                // Ignoring repeated assignments keeps a held button from restarting its timer or
                // taking an extra step.
                if (value == this._isPressed)
                    return;

                this._isPressed = value;

                if (this._isPressed)
                {
                    // The step is taken at once on press, before the timer starts, so a single
                    // click changes the value without waiting 500 ms. _isPressed must already be
                    // true here, or ProcessMouseClick would return early.
                    this.ProcessMouseClick();
                    this._lastClickTime = DateTime.Now;
                    this.TimerInterval = TimerIntervalOnStart;
                    this._valueTimer.Start();
                }
                else
                {
                    // Stopping the timer leaves the interval as it was; the next press resets it
                    // to the start value.
                    this._valueTimer.Stop();
                }
            }
        }

        #endregion Controls' Properties

        #region NumericUpDown Const's

        /// <summary>
        /// Specifies time interval in milliseconds for incrementing/decrementing value
        /// when timer starts.
        /// </summary>
        private const int TimerIntervalOnStart = 500;

        /// <summary>
        /// Specifies time interval in milliseconds for incrementing/decrementing value
        /// when long press was started.
        /// </summary>
        private const int TimerIntervalOnLongPress = 40;

        /// <summary>
        /// Specifies time interval in milliseconds which probably has to equal
        /// double click time for long press starting.
        /// </summary>
        private const int TimerToLongPressMilliseconds = 1300;
        #endregion NumericUpDown Const's
    }
}
