/*
 * A skinned dialog that stands in for the standard message box: the constructor sets the message,
 * the note and the checkbox visibility, and builds the button set. When the form is shown, OnShown
 * focuses the default button, may start a countdown, lays out the controls and wires Ctrl+C
 * copying to every control. The countdown ticks once a second and rewrites the chosen button's
 * caption through a mask. At zero it clicks that button; a mouse press on any non-button control
 * stops it and restores the caption. AutoCloseInterval, AutoCloseButton, SetDefaultButton and Icon
 * only take effect if set before the form is shown, because OnShown reads them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace NewUIControls
{

	public class MessageBoxEx : AdvancedForm
    {
		#region Implementation details

		/// <summary>
		/// Created only in PrepareAutoClose, so it stays null when AutoCloseInterval is 0;
		/// TimerAutoCloseStop checks for null for that reason.
		/// </summary>
		private System.Windows.Forms.Timer _timerAutoclose;
		/// <summary>
		/// Button the countdown clicks and whose caption shows the remaining seconds;
		/// PrepareAutoClose finds it by matching button Tags.
		/// </summary>
		private AdvancedButton _autoButton;
		/// <summary>
		/// Whole seconds left: AutoCloseInterval / 1000 with truncation, so 2500 ms gives 2.
		/// </summary>
		private int _secondsToClose;
		private int _autoCloseInterval;
		/// <summary>
		/// Requested by the caller, then replaced in PrepareAutoClose by the button actually
		/// chosen.
		/// </summary>
		private EMessageButton? _autoCloseButton;
		private MessageBoxExIcon _icon;
		/// <summary>
		/// Kept apart from showDialogBox.Visible because a WinForms control reports Visible as
		/// false while any parent is hidden, and layout needs the requested value.
		/// </summary>
		private bool _isShowCheckBox;
		/// <summary>
		/// Filled by the Buttons setter in left-to-right display order; layout, focus, auto-close
		/// lookup and clipboard text all walk this list.
		/// </summary>
		private readonly List<AdvancedButton> neededButtons = new List<AdvancedButton>();

		private const string StrDevider = "---------------------------------------";
		/// <summary>
		/// Horizontal gap in pixels between adjacent buttons, used in the centering maths in
		/// PerformControlsLayout.
		/// </summary>
		private const int DistanceBetweenButtons = 6;

		#endregion

		#region Designer code

		#region Initialization

		/// <summary>
		/// Builds the message label, note label, icon picture and checkbox and places them on the
		/// ContentPanel inherited from AdvancedForm; buttons are not created here but by the
		/// Buttons setter, and the sizes here are only starting values that PerformControlsLayout
		/// changes.
		/// </summary>
		private void InitializeComponent()
		{
			this.showDialogBox = new NewUIControls.AdvancedCheckBox();
			this.textLabel = new NewUIControls.AdvancedLabel();
			this.pictureIcon = new NewUIControls.AdvancedPicture();
			this.lblNote = new NewUIControls.AdvancedLabel();


			((System.ComponentModel.ISupportInitialize)(this.ContentPanel)).BeginInit();
			this.ContentPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.statusBarArea)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.advancedFormHeader)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.advancedSkinManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.showDialogBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();

			// ContentPanel
			this.ContentPanel.Controls.Add(this.lblNote);
			this.ContentPanel.Controls.Add(this.pictureIcon);
			this.ContentPanel.Controls.Add(this.showDialogBox);
			this.ContentPanel.Controls.Add(this.textLabel);
			this.ContentPanel.Location = new System.Drawing.Point(1, 24);
			this.ContentPanel.Size = new System.Drawing.Size(398, 128);
			this.ContentPanel.SkinControlType = ESkinControlType.FormBoxBackground;

			// statusBarArea
			this.statusBarArea.Size = new System.Drawing.Size(400, 1);

			// advancedFormHeader
			this.advancedFormHeader.Size = new System.Drawing.Size(400, 24);

			// showDialogBox
			this.showDialogBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.showDialogBox.BackColor = System.Drawing.Color.Transparent;
			this.showDialogBox.CustomSkinControlType = "CheckBoxMsessageBox";
			this.showDialogBox.DisabledColor = System.Drawing.Color.DarkGray;
			this.showDialogBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.showDialogBox.ForeColor = System.Drawing.Color.Black;
			this.showDialogBox.Location = new System.Drawing.Point(21, 78);
			this.showDialogBox.Name = "showDialogBox";
			this.showDialogBox.Size = new System.Drawing.Size(351, 17);
			this.showDialogBox.TabIndex = 6;
			this.showDialogBox.Text = "Never show this dialog again";

			// textLabel
			this.textLabel.AutoSize = true;
			this.textLabel.BackColor = System.Drawing.Color.Transparent;
			this.textLabel.CustomSkinControlType = "LabelMessageString";
			this.textLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.textLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.textLabel.FontSizeOffset = 0F;
			this.textLabel.ForeColor = System.Drawing.Color.Black;
			this.textLabel.Location = new System.Drawing.Point(75, 13);
			this.textLabel.MaximumSize = new System.Drawing.Size(328, 0);
			this.textLabel.MinimumSize = new System.Drawing.Size(317, 47);
			this.textLabel.Name = "textLabel";
			this.textLabel.Size = new System.Drawing.Size(317, 47);
			this.textLabel.TabIndex = 3;
			this.textLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			// pictureIcon
			this.pictureIcon.BackColor = System.Drawing.Color.Transparent;
			this.pictureIcon.CustomSkinControlType = null;
			this.pictureIcon.IsSkinAllowed = true;
			this.pictureIcon.Location = new System.Drawing.Point(21, 13);
			this.pictureIcon.Name = "pictureIcon";
			this.pictureIcon.Size = new System.Drawing.Size(48, 48);
			this.pictureIcon.TabIndex = 4;
			this.pictureIcon.TabStop = false;

			// lblNote
			this.lblNote.AutoSize = true;
			this.lblNote.BackColor = System.Drawing.Color.Transparent;
			this.lblNote.CustomSkinControlType = "LabelMessageNote";
			this.lblNote.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblNote.FontSizeOffset = 0F;
			this.lblNote.ForeColor = System.Drawing.Color.Black;
			this.lblNote.Location = new System.Drawing.Point(24, 64);
			this.lblNote.MaximumSize = new System.Drawing.Size(385, 0);
			this.lblNote.MinimumSize = new System.Drawing.Size(365, 13);
			this.lblNote.Name = "lblNote";
			this.lblNote.Size = new System.Drawing.Size(365, 13);
			this.lblNote.SkinControlType = ESkinControlType.LabelH5;
			this.lblNote.TabIndex = 5;
			this.lblNote.Visible = false;
			// 
			// MessageBoxEx
			// 
			this.AdvancedFormBorderStyle = NewUIControls.EAdvancedFormBorderStyle.FixedTool;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(400, 153);
			this.MinimumSize = new System.Drawing.Size(400, 0);
			this.Name = "MessageBoxEx";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Advanced Message Box";
			this.TopOpacityMask = null;
			((System.ComponentModel.ISupportInitialize)(this.ContentPanel)).EndInit();
			this.ContentPanel.ResumeLayout(false);
			this.ContentPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.statusBarArea)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.advancedFormHeader)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.advancedSkinManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.showDialogBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region Declaration

		private AdvancedPicture pictureIcon;
		public AdvancedLabel lblNote;
		private AdvancedCheckBox showDialogBox;
		private AdvancedLabel textLabel;

		#endregion

		#endregion

		#region private

		/// <summary>
		/// Inclusive range for AutoCloseInterval in milliseconds; 0 means no countdown, since
		/// OnShown only starts one for values above 0.
		/// </summary>
		private static readonly int MaxAutoCloseIterval = 60000;
		private static readonly int MinAutoCloseIterval = 0;
		#endregion

		#region Advanced Properties

		#region Static Advanced Properties

		/// <summary>
		/// Static, so one caption is shared by every instance; PerformControlsLayout copies it onto
		/// the checkbox and overwrites the designer text.
		/// </summary>
		private static string _checkBoxCaption = "Never show this dialog again"; 
		/// <summary>
		/// Gets or sets display checkbox Caption.
		/// </summary>
		public static string CheckBoxCaption
		{
			get { return _checkBoxCaption; }
			set { _checkBoxCaption = value; }
		}

		#region DefaultButtonSize

		/// <summary>
		/// Taken from the language options, so GetButton and the centering maths in
		/// PerformControlsLayout use the same size.
		/// </summary>
		private static Size DefaultButtonSize
		{
			get
			{
				return NewUIControls.Helpers.LanguageOptions.MessageBoxButtonSize;
			}
		}

		#endregion

		#endregion

		#region Private Advanced Properties

		/// <summary>
		/// Set the messageText property.
		/// </summary>
		private string MessageText
		{
			get { return textLabel.Text; }
			set { textLabel.Text = value; }
		}

		/// <summary>
		/// Set turn off check box visibility.
		/// </summary>
		private bool ShowTurnOffCheckBox
		{
			// Write-only; the value is also stored in _isShowCheckBox, which PerformControlsLayout
			// reads.
			set
			{
				showDialogBox.Visible = value;
				_isShowCheckBox = value;
			}

		}
		#endregion

		#region Public Advanced Properties

		public string Caption
		{
			get
			{
				return this.Text;
			}

			set
			{
				this.Text = value;
			}
		}

		/// <summary>
		/// Return TurnOffCheckBox.Checked value. True if checked
		/// </summary>
		public bool ShowDialogBox
		{
			// Reads and writes the checkbox's checked state, not its visibility.
			get { return showDialogBox.Checked; }
			set { showDialogBox.Checked = value; }
		}

		/// <summary>
		/// Show or not AutocloseMask in button during autoclose proccess.
		/// </summary>
		public bool IsAutocloseUIShow
		{
			get { return _isAutocloseUIShow; }
			set { _isAutocloseUIShow = value; }
		}
		private bool _isAutocloseUIShow = true;

		/// <summary>
		/// Set or retrive autoclose mask. { 0 } is button name, {1} is seconds.
		/// </summary>
		public string AutocloseMask
		{
			// Passed to String.Format with the plain button caption and the seconds left, so the
			// default mask with caption Yes and 5 seconds gives "Yes (5)".
			get { return this._autocloseMask; }
			set { this._autocloseMask = value; }
		}
		private string _autocloseMask = "{0} ({1})";

		/// <summary>
		/// Property AutoCloseInterval. Set the autoclose interval in millisec. The minimum value is 0. It means unlimited. Max value is 60000 ms.
		/// </summary>
		public int AutoCloseInterval
		{
			get { return _autoCloseInterval; }
			set
			{
				// 0 and 60000 are both accepted; 60001 or -1 throw before the field changes.
				if (value < MinAutoCloseIterval || value > MaxAutoCloseIterval)
				{
					throw new Exception(String.Format("Auto-close interval value {0} is invalid. Auto-close interval range: {1} - {2}", value, MinAutoCloseIterval, MaxAutoCloseIterval));
				}
				_autoCloseInterval = value;
			}
		}
		/// <summary>
		/// Define teh Button which press during Auto-Close proccess.
		/// </summary>
		public EMessageButton? AutoCloseButton
		{
			// Write-only and not checked here; CheckAutoCloseButton throws at show time if this
			// button is not in the current set.
			set
			{
				_autoCloseButton = value;
			}
		}





		/// <summary>
		/// Messageicon property.
		/// </summary>
		public MessageBoxExIcon Icon
		{
			get { return _icon; }
			set
			{
				// Also updates the picture right away through SetAppropriateIcon, so the icon can
				// be changed after construction.
				_icon = value;
				SetAppropriateIcon(_icon);
			}
		}

		/// <summary>
		/// Set whether messagebox will contain buttons.
		/// </summary>
		private MessageBoxButtons Buttons
		{
			// Rebuilds neededButtons for the chosen set, sets AcceptButton (Enter) and
			// CancelButton (Escape), and adds the new buttons to ContentPanel. A value not listed
			// in the switch leaves the list empty and both buttons null.
			set
			{
				AdvancedButton acceptButton = null;
				AdvancedButton cancelButton = null;
				neededButtons.Clear();

				switch (value)
				{
					case MessageBoxButtons.YesNoCancel:
						neededButtons.Add(GetButton(EMessageButton.Yes));
						neededButtons.Add(GetButton(EMessageButton.No));
						neededButtons.Add(GetButton(EMessageButton.Cancel));

						acceptButton = neededButtons[0];
						cancelButton = neededButtons[2];
						neededButtons[0].TabIndex = 1;
						neededButtons[1].TabIndex = 2;
						// Cancel is shown last but gets TabIndex 0, so it comes first in tab
						// order.
						neededButtons[2].TabIndex = 0;
						break;
					case MessageBoxButtons.AbortRetryIgnore:
						neededButtons.Add(GetButton(EMessageButton.Abort));
						neededButtons.Add(GetButton(EMessageButton.Retry));
						neededButtons.Add(GetButton(EMessageButton.Ignore));

						acceptButton = neededButtons[1];
						cancelButton = neededButtons[0];
						neededButtons[0].TabIndex = 1;
						// Retry is the accept button and first in tab order, although Abort is
						// shown first.
						neededButtons[1].TabIndex = 0;
						neededButtons[2].TabIndex = 2;
						break;
					case MessageBoxButtons.OK:
						neededButtons.Add(GetButton(EMessageButton.Ok));

						acceptButton = neededButtons[0];
						// With a single OK button, Escape also closes the dialog with
						// DialogResult.OK.
						cancelButton = neededButtons[0];
						neededButtons[0].TabIndex = 0;
						break;
					case MessageBoxButtons.OKCancel:
						neededButtons.Add(GetButton(EMessageButton.Ok));
						neededButtons.Add(GetButton(EMessageButton.Cancel));

						acceptButton = neededButtons[0];
						cancelButton = neededButtons[1];
						neededButtons[0].TabIndex = 0;
						neededButtons[1].TabIndex = 1;
						break;
					case MessageBoxButtons.YesNo:
						neededButtons.Add(GetButton(EMessageButton.Yes));
						neededButtons.Add(GetButton(EMessageButton.No));

						acceptButton = neededButtons[0];
						cancelButton = neededButtons[1];
						neededButtons[0].TabIndex = 0;
						neededButtons[1].TabIndex = 1;
						break;
					case MessageBoxButtons.RetryCancel:
						neededButtons.Add(GetButton(EMessageButton.Retry));
						neededButtons.Add(GetButton(EMessageButton.Cancel));

						acceptButton = neededButtons[0];
						cancelButton = neededButtons[1];
						neededButtons[0].TabIndex = 0;
						neededButtons[1].TabIndex = 1;
						break;
				}
				this.AcceptButton = acceptButton;
				this.CancelButton = cancelButton;
				ContentPanel.Controls.AddRange(neededButtons.ToArray());
			}

		}

		/// <summary>
		/// Makes a new button whose caption comes from the language table for that type. The
		/// DialogResult lets a click close a modal dialog with the matching result. The Tag keeps
		/// the EMessageButton value, which focus, auto-close and caption restore use to map a
		/// button back to its type.
		/// </summary>
		private static AdvancedButton GetButton(EMessageButton buttonType)
		{
			AdvancedButton result = new AdvancedButton();

			switch (buttonType)
			{
				case EMessageButton.Ok:
					result.Caption = NewUIControls.Helpers.LanguageOptions.MessageBoxExButtons[EMessageButton.Ok];
					result.DialogResult = DialogResult.OK;
					break;
				case EMessageButton.Cancel:
					result.Caption = NewUIControls.Helpers.LanguageOptions.MessageBoxExButtons[EMessageButton.Cancel];
					result.DialogResult = DialogResult.Cancel;
					break;
				case EMessageButton.Abort:
					result.Caption = NewUIControls.Helpers.LanguageOptions.MessageBoxExButtons[EMessageButton.Abort];
					result.DialogResult = DialogResult.Abort;
					break;
				case EMessageButton.Ignore:
					result.Caption = NewUIControls.Helpers.LanguageOptions.MessageBoxExButtons[EMessageButton.Ignore];
					result.DialogResult = DialogResult.Ignore;
					break;
				case EMessageButton.No:
					result.Caption = NewUIControls.Helpers.LanguageOptions.MessageBoxExButtons[EMessageButton.No];
					result.DialogResult = DialogResult.No;
					break;
				case EMessageButton.Retry:
					result.Caption = NewUIControls.Helpers.LanguageOptions.MessageBoxExButtons[EMessageButton.Retry];
					result.DialogResult = DialogResult.Retry;
					break;
				case EMessageButton.Yes:
					result.Caption = NewUIControls.Helpers.LanguageOptions.MessageBoxExButtons[EMessageButton.Yes];
					result.DialogResult = DialogResult.Yes;
					break;
			}
			result.Tag = buttonType;
			result.TabStop = true;
			result.TextAligment = ContentAlignment.MiddleCenter;
			result.Size = DefaultButtonSize;
			return result;
		}

		#region Button

		public enum EMessageButton
		{
			Ok,
			Cancel,
			No,
			Yes,
			Abort,
			Retry,
			Ignore

		}
		#endregion

		#endregion

		#endregion

		#region Initialize
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="MessageBoxEx"/> class.
		/// </summary>
		/// <param name="messageText">Text of the message.</param>
		public MessageBoxEx(string messageText)
			: this(messageText, MessageBoxButtons.OK)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MessageBoxEx"/> class.
		/// </summary>
		/// <param name="messageText">Text of the message.</param>
		/// <param name="buttons">The set of buttons that need to be present.</param>
		public MessageBoxEx(string messageText, MessageBoxButtons buttons)
			: this(messageText, buttons, String.Empty)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MessageBoxEx"/> class.
		/// </summary>
		/// <param name="messageText">Text of the message.</param>
		/// <param name="buttons">The set of buttons that need to be present.</param>
		/// <param name="noteMessage">Sets the note message below main</param>
		public MessageBoxEx(string messageText, MessageBoxButtons buttons, string noteMessage)
			: this(messageText, buttons, false, noteMessage)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MessageBoxEx"/> class.
		/// </summary>
		/// <param name="messageText">Text of the message.</param>
		/// <param name="buttons">The set of buttons that need to be present.</param>
		/// <param name="showTurnOffCheckBox">Specify whether the "Don't show this dialog again" checkbox should be available to user.</param>
		public MessageBoxEx(string messageText, MessageBoxButtons buttons, bool showTurnOffCheckBox)
			: this(messageText, buttons, showTurnOffCheckBox, String.Empty)
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="MessageBoxEx"/> class.
		/// </summary>
		/// <param name="messageText">Text of the message.</param>
		/// <param name="buttons">The set of buttons that need to be present.</param>
		/// <param name="showTurnOffCheckBox">Specify whether the "Don't show this dialog again" checkbox should be available to user.</param>
		/// <param name="noteMessage">Sets the note message below main</param>
		public MessageBoxEx(string messageText, MessageBoxButtons buttons, bool showTurnOffCheckBox, string noteMessage)
		{
			// Must run first, because the setters below write to controls that it creates.
			InitializeComponent();

			this.MessageText = messageText;
			this.ShowTurnOffCheckBox = showTurnOffCheckBox;
			this.Buttons = buttons;
			// The chained constructors pass String.Empty here; the setter trims, so a note of
			// spaces only counts as absent.
			this.NoteMessage = noteMessage;

		}
		#endregion		
		#endregion

		#region Program

		#region private string NoteMessage
		/// <summary>
		/// Gets or sets the note message shown below the main message.
		/// </summary>
		private string NoteMessage
		{
			get
			{
				return this.lblNote.Text;
			}
			set
			{
				// Trimming makes IsNoteMessageExist false for whitespace-only text.
				this.lblNote.Text = value.Trim();
			}
		}
		#endregion
		#region public bool IsNoteMessageExist
		/// <summary>
		/// Check is Note message exist and not empty.
		/// </summary>
		public bool IsNoteMessageExist
		{
			get
			{
				return !String.IsNullOrEmpty(this.NoteMessage);
			}
		}

		#endregion

		#region private bool IsShowCheckBox

		/// <summary>
		/// Get private member _isShowCheckBox value.
		/// </summary>
		private bool IsShowCheckBox
		{
			get { return _isShowCheckBox; }
		}
		#endregion

		#region SetDefaultButton

		/// <summary>
		/// Null means no button is focused by OnShown and auto-close falls back to AcceptButton.
		/// </summary>
		private EMessageButton? _defaultButton;

		/// <summary>
		/// Set default button property.
		/// </summary>
		/// <param name="defaultButton">Button to be selected during open.</param>
		public void SetDefaultButton(EMessageButton defaultButton)
		{
			_defaultButton = defaultButton;
		}

		#endregion

		#region PerformControlsLayout

		/// <summary>
		/// Method place all controls in accordance max message size and neede buttons collection.
		/// </summary>
		public void PerformControlsLayout()
		{
			// Stacks the note 10 px below the message, then the checkbox 13 px below whichever of
			// the two is last. The form height is taken from the lowest visible element. With the
			// designer values the message bottom is 13 + 47 = 60, so with no note and no checkbox
			// the height is 24 + 60 + 50 = 134.
			this.lblNote.Visible = IsNoteMessageExist;

			lblNote.Top = this.textLabel.Bottom + 10;
			if (IsNoteMessageExist)
			{
				this.showDialogBox.Top = lblNote.Bottom + 13;
			}
			else
			{
				this.showDialogBox.Top = textLabel.Bottom + 13;
			}

			this.Height = ContentPanel.Top + (IsShowCheckBox ? showDialogBox.Bottom + 40 : IsNoteMessageExist ? lblNote.Bottom + 50 : textLabel.Bottom + 50);
			// With no image, the message moves to the icon's X position and asks for the icon's
			// width as extra width, and the empty picture is hidden.
			if (pictureIcon.Image == null)
			{				
				this.textLabel.Location = new Point(pictureIcon.Location.X, textLabel.Location.Y);
				this.textLabel.Size = new System.Drawing.Size(this.textLabel.Size.Width + this.pictureIcon.Size.Width, textLabel.Size.Height);
				this.pictureIcon.Visible = false;
			}
			// The form width follows the message label's right edge plus a 10 px margin.
			this.Width = this.textLabel.Left + this.textLabel.Width + 10;
			
			// The block of buttons is centered in ContentPanel: its width is n·w + 6·(n−1). With
			// three buttons 75 px wide that is 237, so on a 398 px panel the first starts at 80
			// and the others at 161 and 242, all 12 px above the panel bottom.
			Size permutedButtonSize = new System.Drawing.Size(DefaultButtonSize.Width * neededButtons.Count + DistanceBetweenButtons * (neededButtons.Count - 1), DefaultButtonSize.Height);
			Point firstButtonLocation = new Point((ContentPanel.Width - permutedButtonSize.Width) / 2, ContentPanel.Height - DefaultButtonSize.Height - 12);

			int i = 0;
			foreach (AdvancedButton buttonn in neededButtons)
			{
				buttonn.Location = new Point(firstButtonLocation.X + DefaultButtonSize.Width * i + DistanceBetweenButtons * i, firstButtonLocation.Y);
				i++;
			}
			
			// Runs at every layout, so a change to CheckBoxCaption made before showing is applied.
			showDialogBox.Text = _checkBoxCaption;
		}
		#endregion

		#region private void SetAppropriateIcon()

		#region SetAppropriateIcon

		/// <summary>
		/// Method sets appropriate icon in accordance to MessageBoxIcon property.
		/// </summary>
		private void SetAppropriateIcon(MessageBoxExIcon icon)
		{
			// Hides the picture for None, maps the icon value to a skin type, then asks the skin
			// manager to apply it to the picture.
			this.pictureIcon.Visible = icon != MessageBoxExIcon.None;
			switch (icon)
			{
				case MessageBoxExIcon.Asterisk:
					pictureIcon.SkinControlType = ESkinControlType.MsgAsterisk;
					break;
				case MessageBoxExIcon.Error:
					pictureIcon.SkinControlType = ESkinControlType.MsgError;
					break;
				case MessageBoxExIcon.Exclamation:
					pictureIcon.SkinControlType = ESkinControlType.MsgExclamation;
					break;
				case MessageBoxExIcon.Hand:
					pictureIcon.SkinControlType = ESkinControlType.MsgHand;
					break;
				case MessageBoxExIcon.Information:
					pictureIcon.SkinControlType = ESkinControlType.MsgInformation;
					break;
				case MessageBoxExIcon.Question:
					pictureIcon.SkinControlType = ESkinControlType.MsgQuestion;
					break;
				case MessageBoxExIcon.Warning:
					pictureIcon.SkinControlType = ESkinControlType.MsgWarning;
					break;
				case MessageBoxExIcon.Trash:
					pictureIcon.SkinControlType = ESkinControlType.MsgTrash;
					break;
				case MessageBoxExIcon.Stop:
					pictureIcon.SkinControlType = ESkinControlType.MsgStop;
					break;
				case MessageBoxExIcon.None:
					pictureIcon.SkinControlType = ESkinControlType.MsgNone;
					break;
			}
			this.advancedSkinManager.SetSkinForControl(pictureIcon);
		}
		#endregion
		#endregion

		#region override protected void OnLoad(EventArgs e)
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}
		#endregion

		#region override protected void OnClosing(CancelEventArgs e)
		/// <summary>
		/// Stops the countdown however the dialog closes; after a countdown click the timer is
		/// already disabled, so this call does nothing.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			this.TimerAutoCloseStop();
		}
		#endregion

		#region override protected void OnShown(EventArgs e)
		/// <summary>
		/// Focuses the default button if it is in the set, starts the countdown when an interval is
		/// set, then runs layout. PrepareAutoClose can throw here if no valid auto-close button can
		/// be found.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (_defaultButton != null)
			{
				foreach (AdvancedButton button in neededButtons)
				{
					if ((EMessageButton)button.Tag == this._defaultButton)
					{
						button.Focus();
					}
				}
			}

			if (this._autoCloseInterval > 0)
			{
				this.PrepareAutoClose();
				// Only registered when a countdown runs, so mouse presses stop it without
				// affecting dialogs that have no countdown.
				this.AttachAutocloseStopEvent(this);
			}

			PerformControlsLayout();
			this.AttachKeyDownEvent(this);
		}

		/// <summary>
		/// Recurses through the whole control tree, buttons included, because key events go to the
		/// focused control. Controls added after OnShown do not get the handler.
		/// </summary>
		private void AttachKeyDownEvent(Control parent)
		{
			parent.KeyDown += new KeyEventHandler(KeyDown);
			if (parent.Controls.Count > 0)
			{
				foreach (Control child in parent.Controls)
				{
					AttachKeyDownEvent(child);
				}
			}
		}

		void KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Control && e.KeyCode == Keys.C)
			{
				CopyMessageBoxToClipBoard();
			}
		}

		/// <summary>
		/// Builds text with Caption, Message and Note sections, each followed by the divider line;
		/// empty sections are skipped. The buttons appear last, as in "Buttons:\t[Yes] [No] " with
		/// a trailing space after each bracket.
		/// </summary>
		private void CopyMessageBoxToClipBoard()
		{
			StringBuilder messageBox = new StringBuilder();
			string buttons = String.Empty;

			foreach (AdvancedButton button in this.neededButtons)
			{
				buttons = String.Format("{0}[{1}] ",buttons, button.Caption);
			}

			if (!String.IsNullOrEmpty(this.Caption))
			{
				messageBox.AppendLine(String.Format("{0}:\t{1}", "Caption", this.Caption));
				messageBox.AppendLine(StrDevider);
			}

			if (!String.IsNullOrEmpty(this.MessageText))
			{
				messageBox.AppendLine(String.Format("{0}:\t{1}", "Message", this.MessageText));
				messageBox.AppendLine(StrDevider);
			}

			if (!String.IsNullOrEmpty(this.NoteMessage))
			{
				messageBox.AppendLine(String.Format("{0}:\t\t{1}", "Note", this.NoteMessage));
				messageBox.AppendLine(StrDevider);
			}

			if (!String.IsNullOrEmpty(buttons))
			{
				messageBox.Append(String.Format("{0}:\t{1}", "Buttons", buttons));
			}

			Clipboard.Clear();
			Clipboard.SetText(messageBox.ToString());
		}

		#endregion

		#region Auto close controls events

		/// <summary>
		/// Method attaches the auto-close stop handler to the control and its non-button children.
		/// </summary>
		/// <param name="parent"></param>
		private void AttachAutocloseStopEvent(Control parent)
		{
			// Buttons and anything inside them are skipped, so pressing a dialog button goes
			// through its own click rather than this stop handler; the form, panel, labels,
			// picture and checkbox all get it.
			parent.MouseDown += new MouseEventHandler(AutoCloseStopOnMouseDown);
			if (parent.Controls.Count > 0)
			{
				foreach (Control child in parent.Controls)
				{
					if (!(child is AdvancedButton))
					{
						AttachAutocloseStopEvent(child);
					}
				}
			}
		}

		/// <summary>
		/// Stops the timer and puts the plain caption from the language table back on the
		/// auto-close button, removing the seconds counter.
		/// </summary>
		private void AutoCloseStopOnMouseDown(object sender, MouseEventArgs e)
		{
			TimerAutoCloseStop();
			if (this._autoButton.Caption != null && this._autoButton.Caption != NewUIControls.Helpers.LanguageOptions.MessageBoxExButtons[(EMessageButton)this._autoButton.Tag])
			{
				this._autoButton.Caption = NewUIControls.Helpers.LanguageOptions.MessageBoxExButtons[(EMessageButton)this._autoButton.Tag];
			}
		}

		/// <summary>
		/// Stop sets Enabled to false, so a second call after a stop does nothing; the field still
		/// refers to the disposed timer afterwards.
		/// </summary>
		private void TimerAutoCloseStop()
		{
			if (this._timerAutoclose != null && this._timerAutoclose.Enabled)
			{
				this._timerAutoclose.Stop();
				this._timerAutoclose.Dispose();
			}
		}

		/// <summary>
		/// Sets up a one-second timer and the starting count: 5000 ms gives 5, but 500 ms gives 0,
		/// which still clicks on the first tick. It then picks the button, throws if none is found
		/// or it is not in the set, writes the first caption and starts the timer.
		/// </summary>
		private void PrepareAutoClose()
		{
			//Initialize a timer.
			this._timerAutoclose = new Timer();
			this._timerAutoclose.Interval = 1000;
			this._timerAutoclose.Tick += new EventHandler(_timerAutoclose_Tick);
			// Define  seconds to close.
			this._secondsToClose = this._autoCloseInterval / 1000;
			//Define button for close.
			this._autoCloseButton = this.CheckAutoCloseButton();

			if (this._autoCloseButton != null)
			{
				// Button types are unique within one set, so at most one button matches.
				foreach (AdvancedButton button in neededButtons)
				{
					if ((EMessageButton)button.Tag == this._autoCloseButton)
					{
						this._autoButton = button;
					}
				}
			}
			else
			{
				throw new Exception("The button Auto-close not found");
			}
			// Reached when the chosen type, for example a default button set through
			// SetDefaultButton, is not among neededButtons.
			if (this._autoButton == null)
			{
				throw new Exception("The button Auto-close can't initialyse");
			}
			this.CheckAutoCloseText();
			//Run timer.
			this._timerAutoclose.Start();
		}

		/// <summary>
		/// Always formats from the plain caption in the language table, not the button's current
		/// caption, so the counter never stacks. A mask String.Format rejects, such as "{2}", is
		/// rethrown with the expected template.
		/// </summary>
		private void CheckAutoCloseText()
		{
			//Change close button Text if needed.
			if (this._isAutocloseUIShow)
			{
				string autocloseButtonText = NewUIControls.Helpers.LanguageOptions.MessageBoxExButtons[(EMessageButton)this._autoButton.Tag]; 
				try
				{
					autocloseButtonText = String.Format(this._autocloseMask, autocloseButtonText, this._secondsToClose);
				}
				catch
				{
					throw new Exception(String.Format("Invalid mask:{0}. Mask template {1}", this._autocloseMask, "{0} ({1}). Where 0 is a button name, 1 is seconds to perform click"));
				}
				this._autoButton.Caption = autocloseButtonText;
			}
		}

		/// <summary>
		/// Picks the button in priority order: an explicit AutoCloseButton, which must be in the
		/// set or this throws; then the default button, which is not checked here; then the
		/// AcceptButton's Tag. With YesNo and nothing set, the result is Yes.
		/// </summary>
		private EMessageButton? CheckAutoCloseButton()
		{
			EMessageButton? locAutoclosebutton = null;
			if (this._autoCloseButton != null)
			{
				if (IsValidAutoCloseButton((EMessageButton)this._autoCloseButton))
				{
					locAutoclosebutton = this._autoCloseButton;
				}
				else
				{
					throw new Exception("The property AutoCloseButton is invalid");
				}
			}
			else if (this._defaultButton != null)
			{
				locAutoclosebutton = this._defaultButton;
			}
			else
			{
				AdvancedButton button = this.AcceptButton as AdvancedButton;
				if (button != null)
				{
					locAutoclosebutton = (EMessageButton)button.Tag;
				}
			}
			return locAutoclosebutton;
		}

		private bool IsValidAutoCloseButton(EMessageButton button)
		{
			bool result = false;
			foreach (AdvancedButton advancetButton in neededButtons)
			{
				if ((EMessageButton)advancetButton.Tag == button)
				{
					result = true;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Decrements before comparing, so a start value of 3 shows "(2)" after one second and
		/// "(1)" after two, and clicks after three. The timer is stopped and disposed before the
		/// click, so the close that follows finds it disabled.
		/// </summary>
		private void _timerAutoclose_Tick(object sender, EventArgs e)
		{
			if ((this._secondsToClose = this._secondsToClose - 1) > 0)
			{
				this.CheckAutoCloseText();
			}
			else
			{
				_timerAutoclose.Stop();
				this._timerAutoclose.Dispose();
				this._autoButton.PerformClick();
			}
		}
		#endregion
		#endregion
	}
}
