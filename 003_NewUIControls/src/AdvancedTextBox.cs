/*
 * Wraps a borderless TextBox inside a UserControl that paints its own rounded border and fill
 * through a BackgroundRenderer drawn behind the text box. The inner box is docked to fill the
 * padded client area. Most properties, methods and events forward directly to the inner box.
 * Border and fill properties forward to the renderer and repaint. The control's height is always
 * recomputed as the inner box height plus vertical padding. BeginInit/EndInit let ApplySkin change
 * many properties while painting is held back, with any skipped paint redone once in EndInit.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using NewUIControls.Helpers;
using NewHelpers;
using NewUIControls.SkinRenderers;
using NewUIControls.Design;
using System.ComponentModel;
using NewUIControls.SkinComponents;
namespace NewUIControls
{
	/// <summary>
	/// Advanced <see cref="TextBox"/> with border customization.
	/// </summary>
	[ToolboxBitmap(typeof(TextBox))]
	[DefaultEvent("TextChanged")]
	[Designer(typeof(AdvancedTextBoxDesigner))]
	[DefaultValue("Text")]
	public class AdvancedTextBox : UserControl, IAdvancedControl, ISupportInitialize
	{
		/// <summary>
		/// Applied to the inner text box, not to this control's own RightToLeft; Inherit means the
		/// value comes from LanguageOptions.IsRightToLeft rather than from the parent control.
		/// </summary>
		RightToLeft _isRightToLeft = RightToLeft.Inherit;
		/// <summary>
		/// The renderer must exist before InitializeComponent, because setting Size there raises
		/// OnResize, which writes the renderer's ClientRectangle; UpdateRightToLeft must come after
		/// it, because it needs _textBox.
		/// </summary>
		public AdvancedTextBox()
		{
			AutoScaleMode = AutoScaleMode.None;
			_backgroundRenderer = new BackgroundRenderer();
			InitializeComponent();
			UpdateRightToLeft();
			
			// Fill colors start equal to the inner box's back color so the painted area around the
			// text matches the text area itself.
			_backgroundRenderer.FillColor = TextBackColor;
			_backgroundRenderer.FillDisabledColor = TextBackColor;

			// Painting is done entirely in OnPaint by the renderer, double-buffered to avoid
			// flicker while resizing.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.Selectable, true);
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);

			// Replaces the designer height of 19 with one derived from the actual inner box height
			// and padding.
			CalculateControlSize();
		}
		[Category("Appearance")]
		[DefaultValue(RightToLeft.Inherit)]
		[Browsable(true)]
		public RightToLeft IsRightToLeft
		{
			get { return _isRightToLeft; }
			set
			{
				// Skipping equal values avoids a needless full repaint of the control and its
				// child.
				if (_isRightToLeft != value)
				{
					_isRightToLeft = value;
					UpdateRightToLeft();
					Invalidate(true);
				}
			}
		}
		/// <summary>
		/// Resolves Inherit against the global language option, otherwise copies the explicit
		/// value; called again when the control becomes visible so a language change made after
		/// construction is picked up.
		/// </summary>
		private void UpdateRightToLeft()
		{
			if (_isRightToLeft == RightToLeft.Inherit)
			{
				_textBox.RightToLeft = LanguageOptions.IsRightToLeft ? RightToLeft.Yes : RightToLeft.No;
			}
			else
			{
				_textBox.RightToLeft = _isRightToLeft;
			}
		}
		/// <summary>
		/// The inner box has no border of its own and fills the area inside Padding, leaving room
		/// for the drawn border; TabStop is off so focus arrives at this Selectable control and
		/// OnGotFocus passes it on; AutoSize lets the inner height follow its font, which
		/// CalculateControlSize reads.
		/// </summary>
		private void InitializeComponent()
		{
            this._textBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _textBox
            // 
            this._textBox.AutoSize = true;
            this._textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._textBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._textBox.Location = new System.Drawing.Point(3, 3);
            this._textBox.Name = "_textBox";
            this._textBox.Size = new System.Drawing.Size(94, 13);
            this._textBox.TabIndex = 0;
            this._textBox.TabStop = false;
            // 
            // AdvancedTextBox
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this._textBox);
            this.Name = "AdvancedTextBox";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(100, 19);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		///<summary>
		/// Inner <see cref="TextBox"/> hosted by the control.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TextBox TextBox
		{
			get
			{
				return _textBox;
			}
		}
		///<summary>
		/// Backcolor for the area of the control outside of the rounded border
		///</summary>
		[DefaultValue(typeof(Color), "Transparent")]
		[Category("Background And Border")]
		public Color BackgroundBackColor
		{
			get { return ((BackgroundRenderer)_backgroundRenderer).BackColor; }
			set
			{
				((BackgroundRenderer)_backgroundRenderer).BackColor = value;
				Invalidate();
			}
		}
		[Category("Background And Border")]
		[DefaultValue(RoundedRectangle.RectangleCorners.All)]
		public RoundedRectangle.RectangleCorners RoundedCorners
		{
			get { return ((BackgroundRenderer)_backgroundRenderer).RoundedCorners; }
			set
			{
				((BackgroundRenderer)_backgroundRenderer).RoundedCorners = value;
				Invalidate();
			}
		}
		/// <summary>
		/// Padding is set equal to the radius so the text stays clear of the curved corners; for
		/// example, radius 6 gives padding 6 on each side and a height of the inner height plus 12.
		/// CalculateControlSize also invalidates, so no separate repaint is needed.
		/// </summary>
		[Category("Background And Border")]
		[DefaultValue(3)]
		public int Radius
		{
			get { return ((BackgroundRenderer)_backgroundRenderer).Radius; }
			set
			{
				((BackgroundRenderer)_backgroundRenderer).Radius = value;
				Padding = new System.Windows.Forms.Padding(value);
				CalculateControlSize();
			}
		}
		[DefaultValue(DashStyle.Solid)]
		[Category("Background And Border")]
		public DashStyle LineStyle
		{
			get { return ((BackgroundRenderer)_backgroundRenderer).LineStyle; }
			set
			{
				((BackgroundRenderer)_backgroundRenderer).LineStyle = (DashStyle)value;
				Invalidate();
			}
		}

		[Category("Background And Border")]
		[DefaultValue(typeof(Color), "LightSteelBlue")]
		public Color LineDisabledColor {
			get { return ((BackgroundRenderer)_backgroundRenderer) .LineDisabledColor; }
			set
			{
				((BackgroundRenderer)_backgroundRenderer).LineDisabledColor = value;
				Invalidate();
			}
		}
		  		
		[DefaultValue(typeof(Color), "Window")]
		[Category("Background And Border")]
		public Color FillDisabledColor
		{
			get { return ((BackgroundRenderer)_backgroundRenderer).FillDisabledColor; }
			set
			{
				((BackgroundRenderer)_backgroundRenderer).FillDisabledColor = value;
				Invalidate();
			}
		}
		/// <summary>
		/// Also overwritten by TextBackColor, which copies the inner box color into both fill
		/// colors.
		/// </summary>
		[DefaultValue(typeof(Color), "Window")]
		[Category("Background And Border")]
		public Color FillColor
		{
			get { return ((BackgroundRenderer)_backgroundRenderer).FillColor; }
			set
			{
				((BackgroundRenderer)_backgroundRenderer).FillColor = value;					
				Invalidate();
			}
		}
		[DefaultValue(typeof(Color), "LightSteelBlue")]
		[Category("Background And Border")]
		public Color LineColor
		{
			get { return ((BackgroundRenderer)_backgroundRenderer).LineColor; }
			set
			{
				((BackgroundRenderer)_backgroundRenderer).LineColor = value;
				Invalidate();
			}
		}

		[Category("Background And Border")]
		[DefaultValue(1)]
		public int LineWidth
		{
			get { return ((BackgroundRenderer)_backgroundRenderer).LineWidth; }
			set
			{
				((BackgroundRenderer)_backgroundRenderer).LineWidth = value;
				Invalidate();
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string SelectedText
		{
			get { return _textBox.SelectedText; }
			set { _textBox.SelectedText = value; }
		}
		[Category("Behavior")]
		[DefaultValue(32767)]
		public int MaxLength
		{
			get { return _textBox.MaxLength; }
			set { _textBox.MaxLength = value; }
		}
		[Browsable(false)]
		public bool CanUndo
		{
			get { return _textBox.CanUndo; }
		}
		[Category("Behavior")]
		[DefaultValue(false)]
		public bool AcceptsTab
		{
			get { return _textBox.AcceptsTab; }
			set { _textBox.AcceptsTab = value; }
		}
		[Category("Behavior")]
		[DefaultValue(true)]
		public bool ShortcutsEnabled
		{
			get { return _textBox.ShortcutsEnabled; }
			set { _textBox.ShortcutsEnabled = value; }
		}
		/// <summary>
		/// Setting this resets FillColor and FillDisabledColor to the same color, discarding any
		/// separate values set for them before.
		/// </summary>
		[DefaultValue(typeof(Color), "Window")]
		[Category("Appearance")]
		public Color TextBackColor
		{
			get { return _textBox.BackColor; }
			set
			{
				_textBox.BackColor = value;
				((BackgroundRenderer) _backgroundRenderer).FillColor = TextBackColor;
				((BackgroundRenderer) _backgroundRenderer).FillDisabledColor = TextBackColor;
			}
		}
		/// <summary>
		/// Hides Control.ForeColor; only the inner box's color changes, not this control's own.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "WindowText")]
		public new Color ForeColor
		{
			get { return _textBox.ForeColor; }
			set { _textBox.ForeColor = value; }
		}
		[Category("Behavior")]
		[DefaultValue(true)]
		public bool HideSelection
		{
			get { return _textBox.HideSelection; }
			set { _textBox.HideSelection = value; }
		}
		[Category("Behavior")]
		public string[] Lines
		{
			get { return _textBox.Lines; }
			set { _textBox.Lines = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool Modified
		{
			get { return _textBox.Modified; }
			set { _textBox.Modified = value; }
		}
		[Category("Behavior")]
		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return _textBox.ReadOnly; }
			set { _textBox.ReadOnly = value; }
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionLength
		{
			get { return _textBox.SelectionLength; }
			set { _textBox.SelectionLength = value; }
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionStart
		{
			get { return _textBox.SelectionStart; }
			set { _textBox.SelectionStart = value; }
		}
		[Browsable(false)]
		public int TextLength
		{
			get { return _textBox.TextLength; }
		}

		[Category("Behavior")]
		[DefaultValue(true)]
		public bool WordWrap
		{
			get { return _textBox.WordWrap; }
			set { _textBox.WordWrap = value; }
		}
		[Category("Behavior")]
		[DefaultValue(false)]
		public bool UseSystemPasswordChar
		{
			get { return _textBox.UseSystemPasswordChar; }
			set { _textBox.UseSystemPasswordChar = value; }
		}
		[Category("Behavior")]
		[DefaultValue(HorizontalAlignment.Left)]
		public HorizontalAlignment TextAlign
		{
			get { return _textBox.TextAlign; }
			set { _textBox.TextAlign = value; }
		}
		/// <summary>
		/// Hides Control.Text, so reads and writes go to the inner box and this control's own Text
		/// is left unused.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue("")]
		public new string Text
		{
			get { return _textBox.Text; }
			set { _textBox.Text = value; }
		}
		[Category("Behavior")]
		[DefaultValue(ScrollBars.None)]
		public ScrollBars ScrollBars
		{
			get { return _textBox.ScrollBars; }
			set { _textBox.ScrollBars = value; }
		}
		[Category("Behavior")]
		[DefaultValue("")]
		public char PasswordChar
		{
			get { return _textBox.PasswordChar; }
			set { _textBox.PasswordChar = value; }
		}
		[Category("Behavior")]
		[DefaultValue(false)]
		public bool Multiline
		{
			// Switching between single-line and multiline can change the inner box height, so the
			// outer height is recomputed from it.
			get { return _textBox.Multiline; }
			set {
				_textBox.Multiline = value;
				CalculateControlSize();
			}
		}
		[Category("Behavior")]
		[DefaultValue(CharacterCasing.Normal)]
		public CharacterCasing CharacterCasing
		{
			get { return _textBox.CharacterCasing; }
			set { _textBox.CharacterCasing = value; }
		}
		[Category("Behavior")]
		[DefaultValue(AutoCompleteMode.None)]
		public AutoCompleteMode AutoCompleteMode
		{
			get { return _textBox.AutoCompleteMode; }
			set { _textBox.AutoCompleteMode = value; }
		}
		[Category("Behavior")]
		[DefaultValue(AutoCompleteSource.None)]
		public AutoCompleteSource AutoCompleteSource
		{
			get { return _textBox.AutoCompleteSource; }
			set { _textBox.AutoCompleteSource = value; }
		}
		[Category("Behavior")]
		[DefaultValue((string)null)]
		public AutoCompleteStringCollection AutoCompleteCustomSource
		{
			get { return _textBox.AutoCompleteCustomSource; }
			set { _textBox.AutoCompleteCustomSource = value; }
		}
		[Category("Behavior")]
		[DefaultValue(false)]
		public bool AcceptsReturn
		{
			get { return _textBox.AcceptsReturn; }
			set { _textBox.AcceptsReturn = value; }
		}
		/// <summary>
		/// The methods below act on the inner box directly, so coordinates and indexes are relative
		/// to the inner box, not to this control's padded area.
		/// </summary>
		public void Clear()
		{
			_textBox.Clear();
		}
		public void ClearUndo()
		{
			_textBox.ClearUndo();
		}
		public void Copy()
		{
			_textBox.Copy();
		}
		public void Cut()
		{
			_textBox.Cut();
		}
		public void Paste()
		{
			_textBox.Paste();
		}
		public char GetCharFromPosition(Point pt)
		{
			return _textBox.GetCharFromPosition(pt);
		}
		public void AppendText(string text)
		{
			_textBox.AppendText(text);
		}
		public int GetCharIndexFromPosition(Point pt)
		{
			return _textBox.GetCharIndexFromPosition(pt);
		}
		public int GetLineFromCharIndex(int index)
		{
			return _textBox.GetLineFromCharIndex(index);
		}
		public Point GetPositionFromCharIndex(int index)
		{
			return _textBox.GetPositionFromCharIndex(index);
		}
		public int GetFirstCharIndexFromLine(int lineNumber)
		{
			return _textBox.GetFirstCharIndexFromLine(lineNumber);
		}
		public int GetFirstCharIndexOfCurrentLine()
		{
			return _textBox.GetFirstCharIndexOfCurrentLine();
		}
		public void ScrollToCaret()
		{
			_textBox.ScrollToCaret();
		}
		public void DeselectAll()
		{
			_textBox.DeselectAll();
		}
		public void Select(int start, int length)
		{
			_textBox.Select(start, length);
		}
		public void SelectAll()
		{
			_textBox.SelectAll();
		}
		public void Undo()
		{
			_textBox.Undo();
		}
		public void Paste(string text)
		{
			_textBox.Paste(text);
		}
		/// <summary>
		/// Handlers are attached to the inner box, so the sender they receive is the inner TextBox,
		/// not this control, and this control's own events of the same name are not raised to them.
		/// </summary>
		public new event EventHandler BackColorChanged
		{
			add { _textBox.BackColorChanged += value; }
			remove { _textBox.BackColorChanged -= value; }
		}
		public new event EventHandler TextChanged
		{
			add { _textBox.TextChanged += value; }
			remove { _textBox.TextChanged -= value; }
		}
		public new event CancelEventHandler Validating
		{
			add { _textBox.Validating += value; }
			remove { _textBox.Validating -= value; }
		}
		public new event EventHandler Validated
		{
			add { _textBox.Validated += value; }
			remove { _textBox.Validated -= value; }
		}
		public new event PreviewKeyDownEventHandler PreviewKeyDown
		{
			add { _textBox.PreviewKeyDown += value; }
			remove { _textBox.PreviewKeyDown -= value; }
		}
		public event EventHandler MultilineChanged
		{
			add { _textBox.MultilineChanged += value; }
			remove { _textBox.MultilineChanged -= value; }
		}
		public new event EventHandler MouseEnter
		{
			add { _textBox.MouseEnter += value; }
			remove { _textBox.MouseEnter -= value; }
		}
		public new event EventHandler MouseHover
		{
			add { _textBox.MouseHover += value; }
			remove { _textBox.MouseHover -= value; }
		}
		public new event EventHandler MouseLeave
		{
			add { _textBox.MouseLeave += value; }
			remove { _textBox.MouseLeave -= value; }
		}
		public new event MouseEventHandler MouseMove
		{
			add { _textBox.MouseMove += value; }
			remove { _textBox.MouseMove -= value; }
		}
		public new event MouseEventHandler MouseUp
		{
			add { _textBox.MouseUp += value; }
			remove { _textBox.MouseUp -= value; }
		}
		public new event MouseEventHandler MouseWheel
		{
			add { _textBox.MouseWheel += value; }
			remove { _textBox.MouseWheel -= value; }
		}
		public new event MouseEventHandler MouseDown
		{
			add { _textBox.MouseDown += value; }
			remove { _textBox.MouseDown -= value; }
		}
		public new event MouseEventHandler MouseDoubleClick
		{
			add { _textBox.MouseDoubleClick += value; }
			remove { _textBox.MouseDoubleClick -= value; }
		}
		public new event MouseEventHandler MouseClick
		{
			add { _textBox.MouseClick += value; }
			remove { _textBox.MouseClick -= value; }
		}
		public new event EventHandler MouseCaptureChanged
		{
			add { _textBox.MouseCaptureChanged += value; }
			remove { _textBox.MouseCaptureChanged -= value; }
		}
		public event EventHandler ModifiedChanged
		{
			add { _textBox.ModifiedChanged += value; }
			remove { _textBox.ModifiedChanged -= value; }
		}
		/// <summary>
		/// Goes through the IDropTarget interface because Control implements OnDragOver explicitly
		/// for it.
		/// </summary>
		public new void OnDragOver(DragEventArgs e)
		{
			((IDropTarget)_textBox).OnDragOver(e);
		}
		/// <summary>
		/// Subscribers see focus changes of the inner box, while OnGotFocus below still runs for
		/// this control.
		/// </summary>
		public new event EventHandler GotFocus
		{
			add { _textBox.GotFocus += value; }
			remove { _textBox.GotFocus -= value; }
		}
		public new event EventHandler LostFocus
		{
			add { _textBox.LostFocus += value; }
			remove { _textBox.LostFocus -= value; }
		}
		public new event EventHandler Leave
		{
			add { _textBox.Leave += value; }
			remove { _textBox.Leave -= value; }
		}
		public new event KeyEventHandler KeyUp
		{
			add { _textBox.KeyUp += value; }
			remove { _textBox.KeyUp -= value; }
		}
		public new event KeyPressEventHandler KeyPress
		{
			add { _textBox.KeyPress += value; }
			remove { _textBox.KeyPress -= value; }
		}
		public new event KeyEventHandler KeyDown
		{
			add { _textBox.KeyDown += value; }
			remove { _textBox.KeyDown -= value; }
		}
		/// <summary>
		/// The drag operation is started from the inner box.
		/// </summary>
		public new DragDropEffects DoDragDrop(object data, DragDropEffects allowedEffects)
		{
			return _textBox.DoDragDrop(data, allowedEffects);
		}
		/// <summary>
		/// Assigning a temporary 5-point font first guarantees the inner box sees a real font
		/// change, so its auto-sized height is recalculated even when Font already equals its
		/// current font; CalculateControlSize then reads that new height. The temporary font is
		/// disposed only after the inner box has switched to Font.
		/// </summary>
		protected override void OnFontChanged(EventArgs e)
		{
			System.Drawing.Font newFont = new System.Drawing.Font(_textBox.Font.FontFamily, 5, System.Drawing.FontStyle.Regular);
			_textBox.Font = newFont;
			_textBox.Font = Font;
			CalculateControlSize();
			newFont.Dispose();

		}
		/// <summary>
		/// Keeps the renderer's drawing area equal to the current client area before the full
		/// repaint.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			((BackgroundRenderer) _backgroundRenderer).ClientRectangle = ClientRectangle;
			Invalidate();
		}
		/// <summary>
		/// Focus given to this control, for example by tabbing, is passed straight to the inner box
		/// so typing works.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			_textBox.Focus();
		}
		/// <summary>
		/// While between BeginInit and EndInit, painting is skipped and only recorded, so EndInit
		/// can repaint once with all changes applied.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (IsInit)
			{
				_isDefferedPaint = true;
				return;
			}
			base.OnPaint(e);
			((BackgroundRenderer)_backgroundRenderer).Paint(e.Graphics, e.ClipRectangle);
		}

		/// <summary>
		/// Rechecks right-to-left on becoming visible only; hiding the control does nothing here.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible)
			{
				UpdateRightToLeft();
			}
		}
		/// <summary>
		/// For example, an inner height of 13 with the default padding of 3 gives 13 + 6 = 19, the
		/// designer size; setting Height raises OnResize when it changes, which updates the
		/// renderer.
		/// </summary>
		private void CalculateControlSize()
		{
			Height = _textBox.Height + Padding.Vertical;
			Invalidate();
		}
		#region IAdvancedSkin Members
		/// <summary>
		/// Identifies the <see cref="AdvancedTextBox"/> with a specific skin section.
		/// </summary>
		[Category("Skin Properties")]
		[Browsable(true)]
		[DefaultValue(ESkinControlType.TextBox)]
		public virtual ESkinControlType SkinControlType
		{
			get { return _skinControlType; }
			set { _skinControlType = value; }
		}
		/// <summary>
		/// Identifies the <see cref="AdvancedTextBox"/> with a specific skin section.
		/// Identification - <see cref="CustomSkinControlType"/> and <see cref="Category"/>
		/// </summary>
		[Category("Skin Properties")]
		[Browsable(true)]
		[DefaultValue("")]
		public virtual string CustomSkinControlType
		{
			get { return _customSkinControlType; }
			set { _customSkinControlType = value; }
		}
		/// <summary>
		/// Identifies if skin can be applied the <see cref="AdvancedTextBox"/>.
		/// </summary>
		[Category("Skin Properties")]
		[Browsable(true)]
		[DefaultValue(true)]
		public bool IsSkinAllowed
		{
			get { return _isSkinAllowed; }
			set { _isSkinAllowed = value; }
		}
		/// <summary>
		/// Applies the given skin.
		/// </summary>
		/// <param name="skinControl"> Skin to apply. </param>
		public void ApplySkin(AdvancedSkinControl skinControl)
		{
			AdvancedSkinTextBox ctrl = skinControl as AdvancedSkinTextBox;
			if (ctrl != null)
			{
				// Holds back painting while the many setters below each invalidate.
				BeginInit();

				LineWidth = ctrl.LineWidth;

				// A negative radius in the skin means the current radius and padding are kept.
				if (ctrl.Radius >= 0)
				{
					Radius = ctrl.Radius;
				}

				LineColor = ctrl.LineColor;
				LineDisabledColor = ctrl.LineDisabledColor;
				FillDisabledColor = ctrl.FillDisabledColor;
				LineStyle = ctrl.LineStyle;

				// NotDefined leaves the current corner setting unchanged.
				if (ctrl.RoundedCorners != RoundedRectangle.RectangleCorners.NotDefined)
				{
					RoundedCorners = ctrl.RoundedCorners;
				}

				// Text colors are taken from the skin only when its flags ask for it.
				if (ctrl.InflueOnForeColor)
				{
					ForeColor = ctrl.ForeColor;
				}
				if (ctrl.InflueOnTextBackColor)
				{
					// This also overwrites FillColor and FillDisabledColor, including the
					// FillDisabledColor applied a few lines above.
					TextBackColor = ctrl.TextBackColor;
				}

				EndInit();
			}
		}
		#endregion
		#region ISupportInitialize Members
		


		/// <summary>
		/// Not counted: a single EndInit ends the init state however many times BeginInit was
		/// called.
		/// </summary>
		public void BeginInit()
		{
			_isInit = true;
		}
		/// <summary>
		/// Recomputes the size unconditionally, but repaints only if a paint was skipped during
		/// init, and then clears the flag.
		/// </summary>
		public void EndInit()
		{
			_isInit = false;
			CalculateControlSize();
			if (_isDefferedPaint)
			{
				Invalidate();
				_isDefferedPaint = false;
			}
		}

		

		/// <summary>
		/// Read by OnPaint to decide whether to defer painting.
		/// </summary>
		[Browsable(false)]
		public bool IsInit
		{
			get { return _isInit; }
		}


		/// <summary>
		/// Skin identification fields start as an empty custom type, the TextBox section and
		/// skinning allowed, matching the DefaultValue attributes above.
		/// </summary>
		private string _customSkinControlType = string.Empty;
		private ESkinControlType _skinControlType = ESkinControlType.TextBox;
		private bool _isSkinAllowed = true;

		/// <summary>
		/// Created in the constructor before InitializeComponent, because resizing during that call
		/// already uses it.
		/// </summary>
		private readonly BackgroundRenderer _backgroundRenderer;
		private TextBox _textBox;
		private bool _isInit;
		/// <summary>
		/// Set by OnPaint when a paint was skipped during init; cleared by EndInit after it
		/// repaints.
		/// </summary>
		private bool _isDefferedPaint;
		#endregion
	}
}
