/*
 * Wraps an inner ComboBoxEx and an AdvancedButton into one skinnable control. Most properties,
 * methods and events are passed straight through to the inner combo, so callers work with it as if
 * it were the combo itself. A few values stay on this class: the fixed drop-down width, the
 * right-to-left choice and the modern draw-mode flag. These are applied to the inner combo when
 * the list opens, when the control is shown, or when Enabled changes. Key events raised by the
 * inner combo are raised again on this control. ApplySkin copies colours and button imagery from
 * an AdvancedSkinComboBox.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using NewUIControls.Design;
using NewUIControls.StandardControls;

namespace NewUIControls
{
    /// <summary>
    /// The control is a container: the inner combo fills it, and a button docked on the right opens
    /// and closes the list in place of the combo's own arrow.
    /// </summary>
    [Designer(typeof (AdvancedComboBoxDesigner))]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof (ComboBox))]
    [DefaultEvent("SelectedIndexChanged")]
    [DesignerCategory("NewUIControls")]
    public class AdvancedComboBox : AdvancedUserControl, IAdvancedControl, IAdvancedComboBox
    {
        /// <summary>
        /// Inherit means the direction is taken from Helpers.LanguageOptions each time
        /// UpdateRightToLeft runs. Any other value is passed to the inner combo as it is.
        /// </summary>
        private RightToLeft _isRightToLeft = RightToLeft.Inherit;
        /// <summary>
        /// This flag and _oldDrawMode let a draw mode that was set aside while the control was
        /// disabled be restored when it is enabled again. The flag is only read when
        /// IsDrawModeModern is true.
        /// </summary>
        private bool _wasDisabled;
        private DrawMode _oldDrawMode;
        /// <summary>
        /// Used only when DropDownWidthAuto is false. It reaches the inner combo only in
        /// PrepareToShow, when the list opens.
        /// </summary>
        private int _dropDownWidth = 100;
        private bool _isDrawModeModern;
        private AdvancedButton _dropDownButton;
        private Helpers.ComboBoxEx _realCombo;


        #region Properies

        [Category("Advanced")]
        [DefaultValue(null)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        public Object DataSource
        {
            get { return _realCombo.DataSource; }
            set { _realCombo.DataSource = value; }
        }

        [Category("Advanced")]
        [DefaultValue(AutoCompleteMode.None)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        public AutoCompleteMode AutoCompleteMode
        {
            get { return _realCombo.AutoCompleteMode; }
            set { _realCombo.AutoCompleteMode = value; }
        }

        [Category("Advanced")]
        [DefaultValue(AutoCompleteSource.None)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        public AutoCompleteSource AutoCompleteSource
        {
            get { return _realCombo.AutoCompleteSource; }
            set
            {
                _realCombo.AutoCompleteSource = value;
            }
        }

        [Category("Advanced")]
        [DefaultValue(null)]
        [Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor, " + "System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Localizable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(true)]
        public AutoCompleteStringCollection AutoCompleteCustomSource
        {
            get { return _realCombo.AutoCompleteCustomSource; }
            set { _realCombo.AutoCompleteCustomSource = value; }
        }

        #endregion

        #region Public Properies

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DroppedDown
        {
            get { return _realCombo.DroppedDown; }
            // Opening goes through ChangeDroppedDownState, so setting true also moves focus to the
            // inner combo.
            set { ChangeDroppedDownState(value); }
        }

        [Category("Advanced")]
        [Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor, " + "System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [MergableProperty(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Localizable(true)]
        public ComboBox.ObjectCollection Items
        {
            // Returns the inner combo's own collection, so adding to it changes the list directly.
            get { return _realCombo.Items; }
        }

        [Category("Advanced")]
        [DefaultValue(8)]
        [Localizable(true)]
        public int MaxDropDownItems
        {
            get { return _realCombo.MaxDropDownItems; }
            set { _realCombo.MaxDropDownItems = value; }
        }

        [Category("Advanced")]
        [DefaultValue(0)]
        [Localizable(true)]
        public int MaxLength
        {
            get { return _realCombo.MaxLength; }
            set { _realCombo.MaxLength = value; }
        }

        [Category("Advanced")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
        {
            get { return _realCombo.SelectedIndex; }
            set { _realCombo.SelectedIndex = value; }
        }

        [Bindable(true)]
        [Category("Advanced")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Object SelectedItem
        {
            get { return _realCombo.SelectedItem; }
            set { _realCombo.SelectedItem = value; }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue(typeof(SystemColors), "ControlText")]
        public Color ForeColor
        {
            get { return _realCombo.ForeColor; }
            set { _realCombo.ForeColor = value; }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue(typeof(SystemColors), "Window")]
        public Color BackWindowColor
        {
            get { return _realCombo.BackColor; }
            set { _realCombo.BackColor = value; }
        }

        [Category("Advanced")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedText
        {
            get { return _realCombo.SelectedText; }
            set { _realCombo.SelectedText = value; }
        }

        [Category("Advanced")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionLength
        {
            get { return _realCombo.SelectionLength; }
            set { _realCombo.SelectionLength = value; }
        }

        [Category("Advanced")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionStart
        {
            get { return _realCombo.SelectionStart; }
            set { _realCombo.SelectionStart = value; }
        }

        [Category("Advanced")]
        [DefaultValue(false)]
        public bool Sorted
        {
            get { return _realCombo.Sorted; }
            set { _realCombo.Sorted = value; }
        }

        [Category("Advanced")]
        [DefaultValue(DrawMode.Normal)]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual DrawMode DrawMode
        {
            get { return _realCombo.DrawMode; }
            set
            {
                // While disabled in modern mode, the inner combo is held at Normal, so the value
                // is stored and applied on re-enable. For example, setting OwnerDrawFixed while
                // disabled leaves the getter returning Normal until Enabled becomes true.
                if (Enabled || !IsDrawModeModern)
                {
                    _realCombo.DrawMode = value;
                }
                else
                {
                    _oldDrawMode = value;
                    _wasDisabled = true;
                }
            }
        }

        [Browsable(false)]
        public int ItemHeight
        {
            // Read-only here. It reflects the inner combo's item height, which follows its font
            // and draw mode.
            get { return _realCombo.ItemHeight; }
        }

        [Category("Advanced")]
        [DefaultValue(100)]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public int DropDownWidth
        {
            // Setting this has no visible effect until the list is next opened with
            // DropDownWidthAuto turned off.
            get { return _dropDownWidth; }
            set { _dropDownWidth = value; }
        }

        [Category("Advanced")]
        [DefaultValue(106)]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public int DropDownHeight
        {
            get { return _realCombo.DropDownHeight; }
            set { _realCombo.DropDownHeight = value; }
        }

        [Category("Advanced")]
        [DefaultValue(ComboBoxStyle.DropDownList)]
        public ComboBoxStyle DropDownStyle
        {
            get { return _realCombo.DropDownStyle; }
            set
            {
                _realCombo.DropDownStyle = value;
                // The Simple style shows the list permanently, so the button that opens and closes
                // it is hidden.
                _dropDownButton.Visible = _realCombo.DropDownStyle != ComboBoxStyle.Simple;
            }
        }

        [Category("Advanced")]
        [Editor("System.Windows.Forms.Design.DataMemberFieldEditor, " + "System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [DefaultValue("")]
        [TypeConverterAttribute("System.Windows.Forms.Design.DataMemberFieldConverter, " + "System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public string DisplayMember
        {
            get { return _realCombo.DisplayMember; }
            set { _realCombo.DisplayMember = value; }
        }


        [Category("Advanced")]
        [Editor("System.Windows.Forms.Design.DataMemberFieldEditor, " + "System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [DefaultValue("")]
        public string ValueMember
        {
            get { return _realCombo.ValueMember; }
            set { _realCombo.ValueMember = value; }
        }

        #endregion


        #region Public Methods

        public int FindString(string s)
        {
            return _realCombo.FindString(s);
        }

        public int FindString(string s, int startIndex)
        {
            return _realCombo.FindString(s, startIndex);
        }

        public int FindStringExact(string s)
        {
            return _realCombo.FindStringExact(s);
        }

        public int FindStringExact(string s, int startIndex)
        {
            return _realCombo.FindStringExact(s, startIndex);
        }

        public int GetItemHeight(int index)
        {
            return _realCombo.GetItemHeight(index);
        }

        public void Select(int start, int length)
        {
            _realCombo.Select(start, length);
        }

        public void SelectAll()
        {
            _realCombo.SelectAll();
        }

        public void ResetText()
        {
            _realCombo.ResetText();
        }

        #endregion

        #region Public Events

        [Category("Advanced")]
        public event EventHandler SelectedIndexChanged
        {
            // Handlers are attached directly to the inner combo. The sender they receive is
            // whatever that combo passes, not this control.
            add { _realCombo.SelectedIndexChanged += value; }
            remove { _realCombo.SelectedIndexChanged -= value; }
        }

        [Category("Advanced")]
        public event EventHandler SelectedIndexChanging
        {
            add { _realCombo.SelectedIndexChanging += value; }
            remove { _realCombo.SelectedIndexChanging -= value; }
        }

        [Category("Advanced")]
        public event EventHandler DropDownStyleChanged
        {
            add { _realCombo.DropDownStyleChanged += value; }
            remove { _realCombo.DropDownStyleChanged -= value; }
        }

        [Category("Advanced")]
        [Description("Occurs when a visual aspect of an owner-drawn ComboBox changes.")]
        public event DrawItemEventHandler DrawItem
        {
            add { _realCombo.DrawItem += value; }
            remove { _realCombo.DrawItem -= value; }
        }

        [Category("Advanced")]
        public event EventHandler DropDown
        {
            add { _realCombo.DropDown += value; }
            remove { _realCombo.DropDown -= value; }
        }

        [Category("Advanced")]
        public event MeasureItemEventHandler MeasureItem
        {
            add { _realCombo.MeasureItem += value; }
            remove { _realCombo.MeasureItem -= value; }
        }

        [Category("Advanced")]
        public event EventHandler DropDownClosed
        {
            add { _realCombo.DropDownClosed += value; }
            remove { _realCombo.DropDownClosed -= value; }
        }

        [Category("Advanced")]
        public event EventHandler SelectedValueChanged
        {
            add { _realCombo.SelectedValueChanged += value; }
            remove { _realCombo.SelectedValueChanged -= value; }
        }

        /// <summary>
        /// Exposes the inner combo's TextChanged under a separate name, because Text on this class
        /// reads and writes the inner combo rather than the container.
        /// </summary>
        public event EventHandler ComboTextChanged
        {
            add { _realCombo.TextChanged += value; }
            remove { _realCombo.TextChanged -= value; }
        }


        #endregion

        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue(RightToLeft.Inherit)]
        public RightToLeft IsRightToLeft
        {
            get { return _isRightToLeft; }
            set
            {
                // Assigning the current value does nothing. A real change re-resolves the
                // direction and repaints this control and its children.
                if (_isRightToLeft != value)
                {
                    _isRightToLeft = value;
                    UpdateRightToLeft();
                    Invalidate(true);
                }
            }
        }

        [Category("Advanced Behavior")]
        [Description("If True then if AdvancedComboBox2 is disabled then DrawMode will be temporary setted to Normal due to save system visual lookup")]
        [DefaultValue(false)]
        public bool IsDrawModeModern
        {
            // Changing this flag does not touch the current draw mode. It only changes how the
            // DrawMode setter and OnEnabledChanged behave afterwards.
            get { return _isDrawModeModern; }
            set { _isDrawModeModern = value; }
        }

        #region Constructor

        public AdvancedComboBox()
            : base()
        {
            // User painting, transparent back colour and double buffering let the container draw
            // behind its children without flicker.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.DoubleBuffer, true);

            // Must run before UpdateRightToLeft, which reads _realCombo.
            InitializeComponent();

            UpdateRightToLeft();
            // These base-class skin fields mark the control as skinnable and give it the ComboBox
            // defaults that SkinControlType and IsSkinAllowed report.
            _isSkinAllowed = true;
            _skinControlType = ESkinControlType.ComboBox;
            AutoScaleMode = AutoScaleMode.None;
        }

        /// <summary>
        /// The combo is 98 pixels wide and anchored on all sides. The button is 20 pixels wide and
        /// docked right, covering x 80 to 100 of the 100-pixel control. Because the button is added
        /// first, it sits at the front of the z-order over the combo's right end. Key events, the
        /// font change and the DropDown event are hooked here so they can be re-raised or handled
        /// by this class.
        /// </summary>
        private void InitializeComponent()
        {
            _realCombo = new Helpers.ComboBoxEx();
            _dropDownButton = new AdvancedButton();
            ((System.ComponentModel.ISupportInitialize)(_dropDownButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            SuspendLayout();

            _realCombo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _realCombo.DropDownHeight = 150;
            _realCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            _realCombo.FormattingEnabled = true;
            _realCombo.IntegralHeight = false;
            _realCombo.Location = new Point(0, 0);
            _realCombo.MaxDropDownItems = 10;
            _realCombo.Name = "_realCombo";
            _realCombo.Size = new Size(98, 21);
            _realCombo.TabIndex = 2;
            _realCombo.PreviewKeyDown += realCombo_PreviewKeyDown;
            _realCombo.KeyPress += realCombo_KeyPress;
            _realCombo.KeyUp += realCombo_KeyUp;
            _realCombo.KeyDown += realCombo_KeyDown;
            _realCombo.FontChanged += realCombo_FontChanged;
            _realCombo.DropDown += _realCombo_DropDown;

            _dropDownButton.BackColor = Color.Transparent;
            _dropDownButton.ContentPadding = new Padding(2);
            _dropDownButton.DisabledColor = Color.DimGray;
            _dropDownButton.Dock = DockStyle.Right;
            _dropDownButton.IsDefault = false;
            _dropDownButton.IsSkinAllowed = false;
            _dropDownButton.Location = new Point(80, 0);
            _dropDownButton.Name = "_dropDownButton";
            _dropDownButton.ScalePadding = new Padding(2);
            _dropDownButton.Size = new Size(20, 21);
            _dropDownButton.TabIndex = 1;
            _dropDownButton.TabStop = false;
            _dropDownButton.Click += DropDownButtonClick;

            BackColor = Color.Transparent;
            Controls.Add(_dropDownButton);
            Controls.Add(_realCombo);
            Name = "AdvancedComboBox2";
            Size = new Size(100, 21);
            ((System.ComponentModel.ISupportInitialize)(_dropDownButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            ResumeLayout(false);
        }
        #endregion Constructor

        private void UpdateRightToLeft()
        {
            // With Inherit and LanguageOptions.IsRightToLeft true, the combo gets Yes. With an
            // explicit No, it gets No whatever LanguageOptions says.
            _realCombo.RightToLeft = _isRightToLeft == RightToLeft.Inherit
                                      ? (Helpers.LanguageOptions.IsRightToLeft ? RightToLeft.Yes : RightToLeft.No)
                                      : _isRightToLeft;
        }

        private void _realCombo_DropDown(object sender, EventArgs e)
        {
            // The width is recomputed every time the list opens, so items added since the last
            // opening are measured.
            PrepareToShow();
        }

        private void DropDownButtonClick(object sender, EventArgs e)
        {
            // Toggles from the inner combo's actual state, so a list opened by keyboard or by the
            // combo itself is closed by the next click.
            ChangeDroppedDownState(!_realCombo.DroppedDown);
        }

        private void PrepareToShow()
        {
            int desiredWidth;
            // Auto width is the widest item's text plus a scroll bar allowance. For example, three
            // items with the widest at 140 pixels give 140. Twelve items with MaxDropDownItems 10
            // and a 17-pixel scroll bar give 157.
            if (DropDownWidthAuto)
            {
                // An empty list falls back to the control's width. With items, only the measured
                // widths count, so the result can be narrower than the control.
                desiredWidth = Items.Count == 0 ? Width : 0;
                Font itemFont = Font;
                // The scroll bar allowance is added only when there are more items than
                // MaxDropDownItems.
                int scrollBarWidth = Items.Count > MaxDropDownItems ? SystemInformation.VerticalScrollBarWidth : 0;
                int itemWidth;
                foreach (var item in Items)
                {
                    // Measured with this control's Font, by the text the list shows, so bound
                    // objects are sized by their DisplayMember.
                    itemWidth = TextRenderer.MeasureText(_realCombo.GetItemText(item), itemFont).Width + scrollBarWidth;
                    desiredWidth = Math.Max(itemWidth, desiredWidth);
                }
            }
            else
            {
                desiredWidth = DropDownWidth;
            }
            // The computed or fixed width is written to the inner combo just before it shows the
            // list.
            _realCombo.DropDownWidth = desiredWidth;
        }

        private void ChangeDroppedDownState(bool isOpen)
        {
            _realCombo.DroppedDown = isOpen;
            // Reads DroppedDown back instead of using isOpen, so focus moves only if the list
            // really opened.
            if (_realCombo.DroppedDown)
            {
                _realCombo.Focus();
            }
        }
        
        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue(typeof (Size), "0, 0")]
        public override Size MaximumSize
        {
            // Overridden only to expose the property in the designer with a 0, 0 default.
            get { return base.MaximumSize; }
            set { base.MaximumSize = value; }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue(typeof(Size), "0, 0")]
        public override Size MinimumSize
        {
            get { return base.MinimumSize; }
            set { base.MinimumSize = value; }
        }


        /// <summary>
        /// Reports the inner combo's focus, because OnGotFocus always hands focus to it.
        /// </summary>
        public bool Focused
        {
            get { return _realCombo.Focused; }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue("")]
        public string Text
        {
            // Reads and writes the inner combo's text, not the container's own Text.
            get { return _realCombo.Text; }
            set { _realCombo.Text = value; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Focus arriving at the container is passed on, so typing and arrow keys reach the
            // inner combo.
            _realCombo.Focus();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            bool enabled = Enabled;

            // In modern mode, disabling saves the draw mode and forces Normal, and enabling
            // restores it. For example, OwnerDrawFixed becomes Normal while disabled and
            // OwnerDrawFixed again afterwards.
            if (_isDrawModeModern)
            {
                if (enabled)
                {
                    if (_wasDisabled)
                    {
                        _realCombo.DrawMode = _oldDrawMode;
                    }
                }
                else
                {
                    _wasDisabled = true;
                    _oldDrawMode = _realCombo.DrawMode;
                    _realCombo.DrawMode = DrawMode.Normal;
                }
            }

            // The children follow the container's state, because the container itself has no input
            // of its own.
            _realCombo.Enabled = enabled;
            _dropDownButton.Enabled = enabled;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Visibility is mirrored to both children. Showing the control also re-resolves the
            // direction, so a LanguageOptions change made while it was hidden takes effect.
            _realCombo.Visible = Visible;
            _dropDownButton.Visible = Visible;
            if (Visible)
            {
                UpdateRightToLeft();
            }
        }

        protected override void OnTabStopChanged(EventArgs e)
        {
            // Tab navigation is decided by the inner combo, which is the part that takes focus.
            _realCombo.TabStop = TabStop;
        }
        
        #region IAdvancedControl

        [Browsable(true)]
        [Category("Skin Properties")]
        [DefaultValue(ESkinControlType.ComboBox)]
        public virtual ESkinControlType SkinControlType
        {
            // Defaults to ComboBox, the value set in the constructor.
            get { return _skinControlType; }
            set { _skinControlType = value; }
        }

        [Browsable(true)]
        [Category("Skin Properties")]
        [DefaultValue(true)]
        public bool IsSkinAllowed
	    {
            get { return _isSkinAllowed; }
            set { _isSkinAllowed = value; }
	    }

        /// <summary>
        /// True by default, so the list is sized to its content unless a fixed width is chosen.
        /// </summary>
        private bool _dropDownWidthAuto = true;

        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue(true)]
        [Category("Advanced")]
        [Browsable(true)]
        public bool DropDownWidthAuto
        {
            get { return _dropDownWidthAuto; }
            set { _dropDownWidthAuto = value; }
        }

        public override void ApplySkin(SkinComponents.AdvancedSkinControl skinControl)
        {
            // The base skin is applied first. The combo-specific values below then overwrite what
            // they share with it.
            base.ApplySkin(skinControl);

            // Skins of any other type get only the base treatment.
            SkinComponents.AdvancedSkinComboBox skinComboBox = skinControl as SkinComponents.AdvancedSkinComboBox;
            if (skinComboBox != null)
            {
                ForeColor = skinComboBox.ForeColor;
                // ForeColor here is this class's property and goes to the inner combo. BackColor
                // is the container's own, while the combo's window colour is BackWindowColor.
                BackColor = skinComboBox.BackColor;

                if (skinComboBox.DropDownButton != null)
                {
                    // BeginInit and EndInit group the button changes so they are applied together.
                    _dropDownButton.BeginInit();

                    _dropDownButton.ScalePadding = skinComboBox.DropDownButton.DefaultScalePadding;
                    _dropDownButton.DefaultSkinImage = skinComboBox.DropDownButton.DefaultSkinImage;
                    _dropDownButton.ControlName = skinComboBox.ControlName + "Button";
                    // The button takes the size of its skin state image and is then moved flush to
                    // the control's right edge.
                    _dropDownButton.Size = _dropDownButton.StateSize;
                    _dropDownButton.Left = Width - _dropDownButton.Width;
                    _dropDownButton.IsAllowSimpleOptimization = skinComboBox.IsAllowSimpleOptimization;
                    _dropDownButton.SimpleColors = skinComboBox.SimpleColors;
                    
                    _dropDownButton.EndInit();
                }
            }
        }
	
        #endregion 

        private void realCombo_FontChanged(object sender, EventArgs args)
        {

            // The inner combo sets its own height from its font, and the container adopts that
            // height. Because the combo is anchored top and bottom, resizing the container also
            // changes the combo's height. Writing the value back restores the font-derived height.
            int height = _realCombo.Height;
            Height = height;
            _realCombo.Height = height;
        }

        private void realCombo_KeyDown(object sender, KeyEventArgs e)
        {
            // Space toggles the list only in DropDownList style, where there is no editable text
            // for the space to go into.
            if (e.KeyCode == Keys.Space && (DropDownStyle == ComboBoxStyle.DropDownList))
            {
                _realCombo.DroppedDown = !_realCombo.DroppedDown;
            }
            // Re-raised so handlers on this control see keys that were actually delivered to the
            // inner combo.
            OnKeyDown(e);
        }

        private void realCombo_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Each of these handlers forwards the inner combo's key event to the container's
            // matching event.
            OnKeyPress(e);
        }

        private void realCombo_KeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        private void realCombo_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            OnPreviewKeyDown(e);
        }

    }
}
