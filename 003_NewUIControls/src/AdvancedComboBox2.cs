using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using NewHelpers;
using NewHelpers.Delegates;
using NewUIControls.Design;
using NewUIControls.Helpers;

namespace NewUIControls
{
	[DesignerCategory("NewUIControls")]
	[Designer(typeof(AdvancedComboBoxDesigner))]
	[ToolboxItem(true)]
	[DefaultEvent("SelectedIndexChanged")]
	[ToolboxBitmap(typeof(ComboBox))]
	public class AdvancedComboBox2 : AdvancedUserControl, IAdvancedControl,
	  NewUIControls.StandardControls.IAdvancedComboBox
	{
		#region Fields

		private bool _wasDisabled;
		private DrawMode _oldDrawMode;
		private int _dropDownWidth = 100;
		private RightToLeft _isRightToLeft = RightToLeft.Inherit;
		private bool _isDrawModeModern;
		private StringTrimming _textTrimming;
		private StringAlignment _textVerticalAlignment;
		private StringAlignment _textHorizontalAlignment;
		private Color? _selectedForeColor;
		private Color? _selectedItemColorStart;
		private Color? _selectedItemColorEnd;
		private bool _dropDownWidthAuto = true;

		private AdvancedButton _dropDownButton;
		private NewUIControls.Helpers.ComboBoxEx _realCombo;
		private bool _useTypographic;

		#endregion

		#region "C'tor"

		/// <summary>
		/// The owner-drawn mode is set here after InitializeComponent, because the inner box it
		/// applies to does not exist before then.
		/// </summary>
		public AdvancedComboBox2()
		{
			SetStyle(ControlStyles.UserPaint |
			  ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			SetStyle(ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
			InitializeComponent();
			_isSkinAllowed = true;
			_skinControlType = ESkinControlType.ComboBox2;
			AutoScaleMode = AutoScaleMode.None;
			DrawMode = DrawMode.OwnerDrawFixed;
			_textTrimming = StringTrimming.EllipsisCharacter;
			_textVerticalAlignment = StringAlignment.Center;
			_textHorizontalAlignment = StringAlignment.Near;
			DrawItem += OnDrawItem;
		}

		private void InitializeComponent()
		{
			_realCombo = new NewUIControls.Helpers.ComboBoxEx();
			_dropDownButton = new AdvancedButton();
			((System.ComponentModel.ISupportInitialize)(_dropDownButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			SuspendLayout();
			// 
			// realCombo
			// 
			_realCombo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			_realCombo.DropDownHeight = 150;
			_realCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			_realCombo.FormattingEnabled = true;
			_realCombo.IntegralHeight = false;
			_realCombo.Location = new Point(0, 0);
			_realCombo.MaxDropDownItems = 10;
			_realCombo.Name = "_realCombo";
			_realCombo.Size = new Size(98, 21);
			_realCombo.TabIndex = 0;
			_realCombo.PreviewKeyDown += realCombo_PreviewKeyDown;
			_realCombo.KeyPress += realCombo_KeyPress;
			_realCombo.KeyUp += realCombo_KeyUp;
			_realCombo.KeyDown += realCombo_KeyDown;
			_realCombo.FontChanged += realCombo_FontChanged;

			_realCombo.DropDown += _realCombo_DropDown;

			// 
			// dropDownButton
			// 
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
			// 
			// AdvancedComboBox2
			// 
			BackColor = Color.Transparent;
			Controls.Add(_dropDownButton);
			Controls.Add(_realCombo);
			Name = "AdvancedComboBox2";
			Size = new Size(100, 21);
			((System.ComponentModel.ISupportInitialize)(_dropDownButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			ResumeLayout(false);
		}

		private void _realCombo_DropDown(object sender, EventArgs e)
		{
			PrepareToShow();
		}

		#endregion

		#region Code of Button v2
		private void DropDownButtonClick(object sender, EventArgs e)
		{
			ChangeDroppedDownState(!_realCombo.DroppedDown);
		}

		/// <summary>
		/// Sets the width of the list just before it opens. In auto mode this is the widest item
		/// text plus a scrollbar allowance. For example, with MaxDropDownItems 8, ten items and a
		/// widest text of 120 px, the width is 120 + VerticalScrollBarWidth. Otherwise the fixed
		/// DropDownWidth is used.
		/// </summary>
		private void PrepareToShow()
		{
			int widest;
			if (DropDownWidthAuto) {
				// An empty list falls back to the control width. With items the width starts at 0,
				// so the list may come out narrower than the control when every item is short.
				if (Items.Count == 0) {
					widest = Width;
				} else {
					widest = 0;
				}
				Font curFont = Font;
				// The scrollbar is allowed for only when there are more items than fit in the
				// list, which is the only case where a vertical scrollbar can appear.
				int scrollbarWidth = Items.Count > MaxDropDownItems ? SystemInformation.VerticalScrollBarWidth : 0;
				int width;

				foreach (object item in Items) {
					width = TextRenderer.MeasureText(_realCombo.GetItemText(item), curFont).Width + scrollbarWidth;
					widest = Math.Max(width, widest);
				}
			}
			else {
				widest = DropDownWidth;
			}

			_realCombo.DropDownWidth = widest;
		}

		/// <summary>
		/// The inner box takes focus first so that the opened list belongs to the focused control
		/// and keyboard input goes to it.
		/// </summary>
		private void ChangeDroppedDownState(bool isOpen)
		{
			_realCombo.Focus();
			_realCombo.DroppedDown = isOpen;
		}
		#endregion

		#region Properties

		#region High priority

		/// <summary>
		/// Gets or sets the current data source.
		/// </summary>
		[Browsable(true)]
		[Category("Advanced")]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DefaultValue(null)]
		public object DataSource
		{
			get {
				return _realCombo.DataSource;
			}
			set {
				_realCombo.DataSource = value;
			}
		}

		/// <summary>
		/// Indicates whether AutoComplete is enabled for the TextBox and 
		/// ComboBox controls.
		/// </summary>
		[DefaultValue(AutoCompleteMode.None)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Browsable(true)]
		[Category("Advanced")]
		public AutoCompleteMode AutoCompleteMode
		{
			get {
				return _realCombo.AutoCompleteMode;
			}
			set {
				_realCombo.AutoCompleteMode = value;
			}
		}

		/// <summary>
		/// Indicates that the sources used for AutoCompleteString list, 
		/// in particular AllUrl, FileSystem, etc.
		/// </summary>
		[DefaultValue(AutoCompleteSource.None)]
		[Category("Advanced")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public AutoCompleteSource AutoCompleteSource
		{
			get {
				return _realCombo.AutoCompleteSource;
			}
			set {
				_realCombo.AutoCompleteSource = value;
			}
		}

		/// <summary>
		/// Represent only CustomSource list for AutoCompleteString.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(null)]
		[Category("Advanced")]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Localizable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		public AutoCompleteStringCollection AutoCompleteCustomSource
		{
			get {
				return _realCombo.AutoCompleteCustomSource;
			}
			set {
				_realCombo.AutoCompleteCustomSource = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DroppedDown
		{
			get {
				return _realCombo.DroppedDown;
			}
			set {
				ChangeDroppedDownState(value);
			}
		}

		[Category("Advanced")]
		[Localizable(true)]
		[MergableProperty(false)]
		[Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ComboBox.ObjectCollection Items
		{
			get {
				return _realCombo.Items;
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of items to be shown in the drop-down portion of the ComboBox.
		/// </summary>
		[Category("Advanced")]
		[Localizable(true)]
		[DefaultValue(8)]
		public int MaxDropDownItems
		{
			get {
				return _realCombo.MaxDropDownItems;
			}
			set {
				_realCombo.MaxDropDownItems = value;
			}
		}


		/// <summary>
		/// Gets or sets the maximum number of characters the user can type or paste into the TextBox control. (Overrides TextBoxBase.MaxLength.)
		/// </summary>
		[Category("Advanced")]
		[Localizable(true)]
		[DefaultValue(0)]
		public int MaxLength
		{
			get {
				return _realCombo.MaxLength;
			}
			set {
				_realCombo.MaxLength = value;
			}
		}

		/// <summary>
		/// Gets or sets the index specifying the currently selected item.
		/// </summary>
		[Category("Advanced")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedIndex
		{
			get {
				return _realCombo.SelectedIndex;
			}
			set {
				_realCombo.SelectedIndex = value;
			}
		}

		/// <summary>
		/// Gets or sets currently selected item in the ComboBox.
		/// </summary>
		[Category("Advanced")]
		[Bindable(true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object SelectedItem
		{
			get {
				return _realCombo.SelectedItem;
			}
			set {
				_realCombo.SelectedItem = value;
			}
		}

		#endregion

		#region Not important

		[Category("Appearance")]
		[DefaultValue(typeof(SystemColors), "ControlText")]
		[Browsable(true)]
		public Color ForeColor
		{
			get {
				return _realCombo.ForeColor;
			}
			set {
				_realCombo.ForeColor = value;
			}
		}

		[Category("Appearance")]
		[DefaultValue(typeof(SystemColors), "Window")]
		[Browsable(true)]
		public Color BackWindowColor
		{
			get {
				return _realCombo.BackColor;
			}
			set {
				_realCombo.BackColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the text that is selected in the editable portion of a 
		/// ComboBox.
		/// </summary>
		[Category("Advanced")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SelectedText
		{
			get {
				return _realCombo.SelectedText;
			}
			set {
				_realCombo.SelectedText = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of characters selected in the editable portion 
		/// of the combo box. (Overrides TextBoxBase.SelectionLength.)
		/// </summary>
		[Category("Advanced")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionLength
		{
			get {
				return _realCombo.SelectionLength;
			}
			set {
				_realCombo.SelectionLength = value;
			}
		}

		/// <summary>
		/// Gets or sets the starting index of text selected in the combo box.
		/// </summary>
		[Category("Advanced")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionStart
		{
			get {
				return _realCombo.SelectionStart;
			}
			set {
				_realCombo.SelectionStart = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the items in the ComboBox are sorted.
		/// </summary>
		[Category("Advanced")]
		[DefaultValue(false)]
		public bool Sorted
		{
			get {
				return _realCombo.Sorted;
			}
			set {
				_realCombo.Sorted = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether you are responsible for drawing the elements of the control or whether the operating system handles drawing.
		/// </summary>
		[Category("Advanced")]
		[DefaultValue(DrawMode.OwnerDrawFixed)]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public virtual DrawMode DrawMode
		{
			get {
				return _realCombo.DrawMode;
			}
			set {
				// While disabled in modern mode the inner box must stay Normal, so the requested
				// mode is only stored, and OnEnabledChanged applies it on re-enable.
				if (Enabled || !IsDrawModeModern) {
					_realCombo.DrawMode = value;
				}
				else {
					_oldDrawMode = value;
					_wasDisabled = true;
				}
			}
		}



		/// <summary>
		/// Gets the height of an item in the ComboBox.
		/// </summary>
		[Browsable(false)]
		public int ItemHeight
		{
			get {
				return _realCombo.ItemHeight;
			}
		}

		[Browsable(true)]
		[Category("Advanced")]
		[DefaultValue(100)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public int DropDownWidth
		{
			get {
				return _dropDownWidth;
			}
			// Used only when DropDownWidthAuto is false or after AdjustAutoDropDownWidth. It is
			// not clamped, so zero or a negative value goes straight to the inner box.
			set {
				_dropDownWidth = value;
			}
		}

		[Browsable(true)]
		[Category("Advanced")]
		[DefaultValue(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public bool DropDownWidthAuto
		{
			get {
				return _dropDownWidthAuto;
			}
			set {
				_dropDownWidthAuto = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum height of the drop-down portion of the ComboBox. (Overrides Control.Height.)
		/// </summary>

		[Browsable(true)]
		[Category("Advanced")]
		[DefaultValue(106)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public int DropDownHeight
		{
			get {
				return _realCombo.DropDownHeight;
			}
			set {
				_realCombo.DropDownHeight = value;
			}
		}

		/// <summary>
		/// Gets or sets a value specifying the style of the ComboBox.
		/// </summary>
		[Category("Advanced")]
		[DefaultValue(ComboBoxStyle.DropDownList)]
		public ComboBoxStyle DropDownStyle
		{
			get {
				return _realCombo.DropDownStyle;
			}
			set {
				_realCombo.DropDownStyle = value;
				// The open button is hidden in Simple style, where the list is always shown.
				_dropDownButton.Visible = !(_realCombo.DropDownStyle == ComboBoxStyle.Simple);
			}
		}

		[Category("Advanced")]
		[DefaultValue("")]
		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		[TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string DisplayMember
		{
			get {
				return _realCombo.DisplayMember;
			}
			set {
				_realCombo.DisplayMember = value;
			}
		}

		/// <summary>
		/// Gets or sets the property to use as the actual value for the items in the ComboBox.
		/// </summary>
		[Category("Advanced")]
		[DefaultValue("")]
		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		public string ValueMember
		{
			get {
				return _realCombo.ValueMember;
			}
			set {
				_realCombo.ValueMember = value;
			}
		}

		#endregion

		#endregion

		#region Methods

		/// <summary>
		/// Finds the first item in the combo box that starts with the specified string.
		/// </summary>
		/// <param name="s">The String to search for.</param>
		/// <returns>The zero-based index of the first item found; returns ListBox.NoMatches if no match is found.</returns>
		public int FindString(string s)
		{
			return _realCombo.FindString(s);
		}

		/// <summary>
		/// Finds the first item after the given index which starts with the given string. The search is not case sensitive.
		/// </summary>
		/// <param name="s">The String to search for.</param>
		/// <param name="startIndex">The zero-based index of the item before the first item to be searched. Set to -1 to search from the beginning of the control.</param>
		/// <returns>The zero-based index of the first item found; returns System.Windows.Forms.ListBox.NoMatches if no match is found.</returns>
		public int FindString(string s, int startIndex)
		{
			return _realCombo.FindString(s, startIndex);
		}

		/// <summary>
		/// Finds the first item in the combo box that exactly matches the specified string.
		/// </summary>
		/// <param name="s">The String to search for.</param>
		/// <returns>The zero-based index of the first item found; returns ListBox.NoMatches if no match is found.</returns>
		public int FindStringExact(string s)
		{
			return _realCombo.FindStringExact(s);
		}

		/// <summary>
		/// Finds the first item after the given index that matches the specified string.
		/// </summary>
		/// <param name="s">The String to search for.</param>
		/// <param name="startIndex">The zero-based index of the item before the first item to be searched. Set to -1 to search from the beginning of the control.</param>
		/// <returns>The zero-based index of the first item found; returns System.Windows.Forms.ListBox.NoMatches if no match is found.</returns>
		public int FindStringExact(string s, int startIndex)
		{
			return _realCombo.FindStringExact(s, startIndex);
		}

		/// <summary>
		/// Returns the height of an item in the ComboBox.
		/// </summary>
		/// <param name="index">The index of the item whose height is to be returned.</param>
		/// <returns>The height, in pixels, of the requested item.</returns>
		public int GetItemHeight(int index)
		{
			return _realCombo.GetItemHeight(index);
		}

		/// <summary>
		/// Selects a range of text in the editable portion of the ComboBox.
		/// </summary>
		/// <param name="start">The position of the first character in the current text selection within the text box. </param>
		/// <param name="length">The number of characters to select.</param>
		public void Select(int start, int length)
		{
			_realCombo.Select(start, length);
		}

		/// <summary>
		/// Selects all the text in the editable portion of a ComboBox.
		/// </summary>
		public void SelectAll()
		{
			_realCombo.SelectAll();
		}

		/// <summary>
		/// Sets the Text property to String.Empty, which causes the text control to display the PromptText immediately.
		/// </summary>
		public void ResetText()
		{
			_realCombo.ResetText();
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the SelectedIndex property has changed.
		/// </summary>
		[Category("Advanced")]
		public new event EventHandler SelectedIndexChanged
		{
			add {
				_realCombo.SelectedIndexChanged += value;
			}
			// Handlers are attached to the inner box, so the sender they receive is the inner box,
			// not this control.
			remove {
				_realCombo.SelectedIndexChanged -= value;
			}
		}

		/// <summary>
		/// Occurs when when the SelectedIndex property has changing.
		/// </summary>
		[Category("Advanced")]
		public event EventHandler SelectedIndexChanging
		{
			add {
				_realCombo.SelectedIndexChanging += value;
			}
			remove {
				_realCombo.SelectedIndexChanging -= value;
			}
		}

		/// <summary>
		/// Occurs when the DropDownStyle has changed.
		/// </summary>
		[Category("Advanced")]
		public event EventHandler DropDownStyleChanged
		{
			add {
				_realCombo.DropDownStyleChanged += value;
			}
			remove {
				_realCombo.DropDownStyleChanged -= value;
			}
		}

		/// <summary>
		/// Occurs when a visual aspect of an owner-drawn ComboBox changes.
		/// </summary>
		[Category("Advanced")]
		[Description("Occurs when a visual aspect of an owner-drawn ComboBox changes.")]
		protected event DrawItemEventHandler DrawItem
		{
			// The constructor subscribes OnDrawItem through this event, so custom drawing runs on
			// the inner box.
			add {
				_realCombo.DrawItem += value;
			}
			remove {
				_realCombo.DrawItem -= value;
			}
		}

		/// <summary>
		/// Occurs when the list portion of the ComboBox is displayed for the ComboBoxStyle.Simple and ComboBoxStyle.DropDown styles.
		/// </summary>
		[Category("Advanced")]
		public event EventHandler DropDown
		{
			add {
				_realCombo.DropDown += value;
			}
			remove {
				_realCombo.DropDown -= value;
			}
		}

		/// <summary>
		/// Occurs when an owner-drawn ComboBox is created and the sizes of the list items are determined.
		/// </summary>
		[Category("Advanced")]
		public event MeasureItemEventHandler MeasureItem
		{
			add {
				_realCombo.MeasureItem += value;
			}
			remove {
				_realCombo.MeasureItem -= value;
			}
		}

		/// <summary>
		/// Occurs when the drop-down portion of a ComboBox is no longer visible.
		/// </summary>
		[Category("Advanced")]
		public event EventHandler DropDownClosed
		{
			add {
				_realCombo.DropDownClosed += value;
			}
			remove {
				_realCombo.DropDownClosed -= value;
			}
		}

		/// <summary>
		/// Occurs when the value of the SelectedValue property has changed.
		/// </summary>
		[Category("Advanced")]
		public event EventHandler SelectedValueChanged
		{
			add {
				_realCombo.SelectedValueChanged += value;
			}
			remove {
				_realCombo.SelectedValueChanged -= value;
			}
		}

		/// <summary>
		/// Fires when Combo's Text changed.
		/// </summary>
		public event EventHandler ComboTextChanged
		{
			add {
				_realCombo.TextChanged += value;
			}
			remove {
				_realCombo.TextChanged -= value;
			}
		}

		#endregion


		#region Text property selector

		#region Focused
		public bool Focused
		{
			get {
				return _realCombo.Focused;
			}
		}
		#endregion

		[DefaultValue("")]
		[Browsable(true)]
		[Category("Appearance")]
		public string Text
		{
			get {
				return _realCombo.Text;
			}
			set {
				_realCombo.Text = value;
			}
		}

		#endregion

		#region Methods override

		#region OnPaint
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
		}
		#endregion

		#region OnGotFocus
		/// <summary>
		/// Focus given to the wrapper is passed on to the inner box, which handles the input.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			_realCombo.Focus();
		}
		#endregion

		#region OnLostFocus
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
		}
		#endregion

		#region OnEnabledChanged
		/// <summary>
		/// With IsDrawModeModern on, a disabled control falls back to DrawMode.Normal so the system
		/// paints its disabled look. The previous mode is saved first and restored on re-enable.
		/// The inner box and button are enabled or disabled after the draw mode has been switched.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			bool isEnabled = Enabled;
			if (IsDrawModeModern) {
				if (isEnabled) {
					// _wasDisabled is never cleared, so a later enable restores _oldDrawMode again
					// even if DrawMode was changed in between.
					if (_wasDisabled) {
						_realCombo.DrawMode = _oldDrawMode;
					}
				}
				else {
					_wasDisabled = true;
					_oldDrawMode = _realCombo.DrawMode;
					_realCombo.DrawMode = DrawMode.Normal;
				}
			}
			_realCombo.Enabled = isEnabled;
			_dropDownButton.Enabled = isEnabled;
		}
		#endregion

		#region OnVisibleChanged
		/// <summary>
		/// Visibility is mirrored onto both children, so the button reappears even in Simple style
		/// when the control is shown again.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			_realCombo.Visible = Visible;
			_dropDownButton.Visible = Visible;
		}
		#endregion
		#endregion

		#region DrawItem

		[Category("Advanced")]
		public event VoidGeneric<DrawCustomItemEventArgs> DrawCustomItem;

		/// <summary>
		/// The base handler is not called, so only the inner box's TabStop is kept in step.
		/// </summary>
		protected override void OnTabStopChanged(EventArgs e)
		{
			_realCombo.TabStop = TabStop;
		}

		#endregion

		#region Skin

		#region Control's specific properties

		#region SkinControlType
		/// <summary>
		/// Got type of current skinned control. See enum
		/// </summary>
		[Category("Skin Properties")]
		[Browsable(true)]
		[DefaultValue(ESkinControlType.ComboBox2)]
		public virtual ESkinControlType SkinControlType
		{
			get {
				return _skinControlType;
			}
			set {
				_skinControlType = value;
			}
		}
		#endregion

		#region IsSkinAllowed
		/// <summary>
		/// If we want to get control's image and additional info from skin then we're setting this property to true.
		/// </summary>
		[Category("Skin Properties")]
		[Browsable(true)]
		[DefaultValue(true)]
		public bool IsSkinAllowed
		{
			get {
				return _isSkinAllowed;
			}
			set {
				_isSkinAllowed = value;
			}
		}
		#endregion

		#endregion

		#region ApplySkin
		/// <summary>
		/// Colours are taken only from a ComboBox2 skin. The button is reconfigured between
		/// BeginInit and EndInit so it updates once. It is then sized to its skin state and kept on
		/// the right edge.
		/// </summary>
		public override void ApplySkin(NewUIControls.SkinComponents.AdvancedSkinControl skinControl)
		{
			base.ApplySkin(skinControl);
			NewUIControls.SkinComponents.AdvancedSkinComboBox2 skinComboBox2 = skinControl as NewUIControls.SkinComponents.AdvancedSkinComboBox2;
			if (skinComboBox2 != null) {
				ForeColor = skinComboBox2.ForeColor;
				BackColor = skinComboBox2.BackColor;
				SelectedForeColor = skinComboBox2.SelectedForeColor;
				SelectedItemColorStart = skinComboBox2.SelectedItemColorStart;
				SelectedItemColorEnd = skinComboBox2.SelectedItemColorEnd;
				if (skinComboBox2.DropDownButton != null) {
					_dropDownButton.BeginInit();
					_dropDownButton.ScalePadding = skinComboBox2.DropDownButton.DefaultScalePadding;
					_dropDownButton.DefaultSkinImage = skinComboBox2.DropDownButton.DefaultSkinImage;
					_dropDownButton.ControlName = skinComboBox2.ControlName + "Button";
					_dropDownButton.Size = _dropDownButton.StateSize;
					_dropDownButton.Left = Width - _dropDownButton.Width;
					_dropDownButton.IsAllowSimpleOptimization = skinComboBox2.IsAllowSimpleOptimization;
					_dropDownButton.SimpleColors = skinComboBox2.SimpleColors;
					_dropDownButton.EndInit();
				}
			}
		}
		#endregion

		#endregion

		/// <summary>
		/// A font change resizes the inner box to the height it chooses. The outer control adopts
		/// that height, then the inner height is set again, because anchoring may have stretched
		/// the inner box when the outer height changed.
		/// </summary>
		private void realCombo_FontChanged(object sender, EventArgs args)
		{
			int height = _realCombo.Height;
			Height = height;
			_realCombo.Height = height;
		}


		#region Keys fires

		#region Additional

		[DefaultValue(false)]
		[Browsable(true)]
		[Category("Additional appearance")]
		public bool UseTypographic
		{
			get {
				return _useTypographic;
			}
			set {
				_useTypographic = value;
				Invalidate();
			}
		}

		[DefaultValue(RightToLeft.Inherit)]
		[Browsable(true)]
		[Category("Appearance")]
		public RightToLeft IsRightToLeft
		{
			get {
				return _isRightToLeft;
			}
			set {
				_isRightToLeft = value;
				Invalidate();
			}
		}

		[DefaultValue(false)]
		[Category("Advanced Behavior")]
		[Description("If True then if AdvancedComboBox2 is disabled then DrawMode will be temporary setted to Normal due to save system visual lookup")]
		public bool IsDrawModeModern
		{
			get {
				return _isDrawModeModern;
			}
			set {
				_isDrawModeModern = value;
			}
		}

		[DefaultValue(StringTrimming.EllipsisCharacter)]
		[Category("Advanced Behavior")]
		public StringTrimming TextTrimming
		{
			get {
				return _textTrimming;
			}
			set {
				_textTrimming = value;
			}
		}

		[DefaultValue(StringAlignment.Center)]
		[Category("Advanced Behavior")]
		public StringAlignment TextVerticalAlignment
		{
			get {
				return _textVerticalAlignment;
			}
			set {
				_textVerticalAlignment = value;
			}
		}

		[DefaultValue(StringAlignment.Near)]
		[Category("Advanced Behavior")]
		public StringAlignment TextHorizontalAlignment
		{
			get {
				return _textHorizontalAlignment;
			}
			set {
				_textHorizontalAlignment = value;
			}
		}

		[DefaultValue(null)]
		[Category("Advanced Behavior")]
		public Color? SelectedForeColor
		{
			get {
				return _selectedForeColor;
			}
			set {
				_selectedForeColor = value;
			}
		}

		[DefaultValue(null)]
		[Category("Advanced Behavior")]
		public Color? SelectedItemColorStart
		{
			get {
				return _selectedItemColorStart;
			}
			set {
				_selectedItemColorStart = value;
			}
		}

		[DefaultValue(null)]
		[Category("Advanced Behavior")]
		public Color? SelectedItemColorEnd
		{
			get {
				return _selectedItemColorEnd;
			}
			set {
				_selectedItemColorEnd = value;
			}
		}

		#endregion

		[DefaultValue(typeof(Size), "0, 0")]
		[Category("Appearance")]
		[Browsable(true)]
		public override Size MaximumSize
		{
			get {
				return base.MaximumSize;
			}
			set {
				base.MaximumSize = value;
			}
		}

		[Browsable(true)]
		[DefaultValue(typeof(Size), "0, 0")]
		[Category("Appearance")]
		public override Size MinimumSize
		{
			get {
				return base.MinimumSize;
			}
			set {
				base.MinimumSize = value;
			}
		}

		#region Fire
		#region KeyDown
		private void realCombo_KeyDown(object sender, KeyEventArgs e)
		{
			// In DropDownList style, Space toggles the list explicitly. Key handling is then
			// forwarded to this control's own KeyDown so that subscribers see keys typed into the
			// inner box.
			if (e.KeyCode == Keys.Space && DropDownStyle == ComboBoxStyle.DropDownList) {
				// very strange bug fix
				_realCombo.DroppedDown = !_realCombo.DroppedDown;
			}
			OnKeyDown(e);
		}
		#endregion
		#region KeyPress
		private void realCombo_KeyPress(object sender, KeyPressEventArgs e)
		{
			OnKeyPress(e);
		}
		#endregion

		#region KeyUp
		private void realCombo_KeyUp(object sender, KeyEventArgs e)
		{
			OnKeyUp(e);
		}
		#endregion

		#region PreviewKeyDown
		private void realCombo_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			OnPreviewKeyDown(e);
		}
		#endregion
		#endregion
		#endregion

		#region Additional DrawItems

		#region OnDrawItem

		protected virtual void OnDrawItem(object sender, DrawItemEventArgs args)
		{
			// The list raises DrawItem with index -1 when it has no selection to paint, and
			// indexing Items with it would throw, so nothing is drawn.
			if (args.Index < 0) {
				return;
			}
			// When DrawCustomItem has subscribers, they draw the whole item. They receive the
			// background and text painters so they can reuse them, and the focus rectangle is left
			// to them.
			if (DrawCustomItem != null) {
				DrawCustomItem(new DrawCustomItemEventArgs(args,
				                                                               DrawItemBackground,
				                                                               DrawItemText
					                                                           ));
			}
			else {
				// A null item is skipped entirely, including its background and focus rectangle.
				object item = Items[args.Index];
				if (item == null) {
					return;
				}
				DrawItemBackground(args);
				DrawItemText(args, _realCombo.GetItemText(item));
				args.DrawFocusRectangle();
			}
		}
		#endregion

		#region DrawItemText
		private void DrawItemText(DrawItemEventArgs args, string text)
		{
			// A copy of the generic format is used, because the shared instances must not be
			// modified. With Inherit, right-to-left is used only when the application language is
			// right-to-left.
			using (StringFormat format = new StringFormat(UseTypographic ? StringFormat.GenericTypographic : StringFormat.GenericDefault)) 
			{
				if (IsRightToLeft != RightToLeft.No) {
					if (IsRightToLeft == RightToLeft.Yes || LanguageOptions.IsRightToLeft) {
						format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
					}
				}
				format.Trimming = TextTrimming;
				format.Alignment = TextHorizontalAlignment;
				format.LineAlignment = TextVerticalAlignment;
				Color color = args.ForeColor;
				bool isSelected = ((args.State & DrawItemState.Selected) != DrawItemState.None);
				// The edit portion of the closed box is painted with the selected foreground too,
				// so the shown value matches the highlighted entry in the list. The colour is
				// greyed while the control is disabled.
				if (isSelected || (args.State & DrawItemState.ComboBoxEdit) != DrawItemState.None) {
					if (SelectedForeColor != null) {
						color = Enabled ? SelectedForeColor.Value : DrawingHelper.GetGrayedColor(SelectedForeColor.Value);
					}
				}
				// The brush is created per item and disposed in the finally block, so an exception
				// while drawing does not leak it.
				Brush brush = new SolidBrush(color);
				try {
					NewHelpers.QualityManager.PrepareGraphicsForText(args.Graphics);
					args.Graphics.DrawString(text, args.Font, brush, args.Bounds, format);
				}
				finally {
					if (brush != null) 
						((IDisposable)brush).Dispose();
				}
			}
		}
		#endregion

		#region DrawItemBackground

		private void DrawItemBackground(DrawItemEventArgs args)
		{
			if ((args.State & DrawItemState.Selected) != DrawItemState.None) {
				if (SelectedItemColorStart != null) {
					Color colorStart = Enabled ? SelectedItemColorStart.Value : DrawingHelper.GetGrayedColor(SelectedItemColorStart.Value);
					// The gradient is drawn only when an end colour is set and
					// QualityManager.IsPerformanceFast allows it. Otherwise the start colour is
					// used as a solid fill.
					if (SelectedItemColorEnd != null && QualityManager.IsPerformanceFast) {
						Color colorEnd = Enabled ? SelectedItemColorEnd.Value : DrawingHelper.GetGrayedColor(SelectedItemColorEnd.Value);
						using (LinearGradientBrush brush = new LinearGradientBrush(args.Bounds, colorStart, colorEnd, LinearGradientMode.Horizontal)) {
							args.Graphics.FillRectangle(brush, args.Bounds);
						}
					}
					else {
						using (SolidBrush brush = new SolidBrush(colorStart)) {
							args.Graphics.FillRectangle(brush, args.Bounds);
						}
					}
				}
				else {
					// With no custom selection colour, the system highlight background is drawn.
					args.DrawBackground();
				}
			}
			else {
				args.DrawBackground();
			}
		}
		#endregion

		#endregion

		#region AdjustAutoDropDownWidth

		public void AdjustAutoDropDownWidth()
		{
			AdjustAutoDropDownWidth(true);
		}

		/// <summary>
		/// Measures every item once and stores the result as the fixed DropDownWidth. Auto mode is
		/// switched off so that PrepareToShow stops measuring on every open. With onlyGrow set, the
		/// current DropDownWidth is a lower bound. Otherwise the control width is.
		/// </summary>
		public void AdjustAutoDropDownWidth(bool onlyGrow)
		{
			DropDownWidthAuto = false; // to improve performance
			int newWidth = onlyGrow ? DropDownWidth : Width;
			int scrollbarWidth = Items.Count > MaxDropDownItems ? SystemInformation.VerticalScrollBarWidth : 0;
			// CreateGraphics needs a window handle, so calling this before the control is created
			// forces handle creation.
			using(Graphics graphics = CreateGraphics()) {
				float width;
				foreach(object item in Items) {
					if(item == null) {
						continue;
					}
					width = graphics.MeasureString(_realCombo.GetItemText(item), Font).Width + scrollbarWidth;

					if(newWidth < width) {
						// The float measure is truncated and 5 px of margin is added. A measure of
						// 130.6 gives 135. The margin is only added when the width grows past the
						// running value.
						newWidth = (int) width + 5;
					}
				}
				DropDownWidth = newWidth;
			}
		}
		#endregion
	}
}
