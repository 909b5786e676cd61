/*
 * A modal message box that shows a text, an optional note, an optional turn-off checkbox and up to
 * four caller-named buttons, and returns the index of the clicked button. The constructor builds
 * the labels and buttons; callers then set Icon and the default-button or auto-close options and
 * call ShowDialog. OnShown focuses the default button and starts an optional one-second countdown
 * that rewrites one button's caption and clicks it at zero. It then hooks Ctrl+C copying and
 * countdown-cancelling mouse-downs onto the controls and sizes everything in
 * PerformControlsLayout. Each button's Tag holds its index, which links ButtonClick, _result and
 * _buttonNames.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace NewUIControls.Forms
{
    public class MessageBoxEx2 : AdvancedForm
    {
        private AdvancedLabel textLabel;
        private AdvancedCheckBox showDialogBox;

        /// <summary>
        /// Format for the countdown caption: {0} gets the button's original caption and {1} the
        /// seconds left, so "OK" with 5 seconds gives "OK (5)".
        /// </summary>
        private string _autocloseMask = "{0} ({1})";
        private bool _isAutocloseUIShow = true;
        /// <summary>
        /// Maps each button index, also kept in the button's Tag, to the caption it was created
        /// with, so a caption rewritten by the countdown can be restored or formatted again.
        /// </summary>
        private Dictionary<int, string> _buttonNames = new Dictionary<int, string>();

        /// <summary>
        /// Buttons in the order the constructor received them; the position in this list equals
        /// each button's Tag and TabIndex.
        /// </summary>
        private readonly List<AdvancedButton> neededButtons = new List<AdvancedButton>();
        /// <summary>
        /// Static, so one caption is shared by every instance; PerformControlsLayout uses it unless
        /// CheckBoxCaptionCustom is non-empty.
        /// </summary>
        private static string _checkBoxCaption = "Never show this dialog again";
        private string _defaultStringButton;
        private string _checkBoxCaptionCustom = string.Empty;
        /// <summary>
        /// Inclusive auto-close range in milliseconds, checked by AutoCloseInterval; 0 leaves
        /// auto-close off.
        /// </summary>
        private static readonly int MaxAutoCloseIterval = 60000;
        private static readonly int MinAutoCloseIterval = 0;
        private const string StrDevider = "---------------------------------------";
        /// <summary>
        /// Extra width added to a button's measured caption text.
        /// </summary>
        private const int SpaceInButton = 24;
        /// <summary>
        /// Extra width reserved for the auto-close button's countdown text.
        /// </summary>
        private const int SpaceForCounter = 4;
        /// <summary>
        /// Gap counted between buttons when their own widths are summed; placement itself steps by
        /// DistanceBetweenButtons, which is also 6.
        /// </summary>
        private const int IntervalButton = 6;
        private const int DistanceBetweenButtons = 6;
        /// <summary>
        /// Index of the clicked button. It stays null when the form closes without a button click,
        /// and ShowDialog turns that into -1.
        /// </summary>
        private int? _result;
        private AdvancedPicture pictureIcon;
        private bool _isClickedSomeButton;
        private System.Windows.Forms.Timer _timerAutoclose;
        private AdvancedButton _autoButton;
        private int _secondsToClose;
        /// <summary>
        /// Milliseconds from 0 to 60000; OnShown starts the countdown only for a value above 0.
        /// </summary>
        private int _autoCloseInterval;
        private MessageBoxExIcon _icon;
        private bool _isShowCheckBox;
        public AdvancedLabel lblNote;
        private string _autoCloseStringButton;

        /// <summary>
        /// Builds the initial layout: the message label starts at (75,13) beside a 48x48 icon at
        /// (21,13), the hidden note label and the checkbox sit below, and the form is 400 wide with
        /// a fixed tool border. PerformControlsLayout later moves and resizes most of these
        /// controls and replaces the checkbox text set here.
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
            // 
            // ContentPanel
            // 
            this.ContentPanel.Controls.Add(this.lblNote);
            this.ContentPanel.Controls.Add(this.pictureIcon);
            this.ContentPanel.Controls.Add(this.showDialogBox);
            this.ContentPanel.Controls.Add(this.textLabel);
            this.ContentPanel.Location = new System.Drawing.Point(1, 24);
            this.ContentPanel.Size = new System.Drawing.Size(398, 128);
            this.ContentPanel.SkinControlType = NewUIControls.ESkinControlType.FormBoxBackground;
            // 
            // statusBarArea
            // 
            this.statusBarArea.Size = new System.Drawing.Size(400, 1);
            // 
            // advancedFormHeader
            // 
            this.advancedFormHeader.Size = new System.Drawing.Size(400, 24);
            // 
            // showDialogBox
            // 
            this.showDialogBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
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
            // 
            // textLabel
            // 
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
            // 
            // pictureIcon
            // 
            this.pictureIcon.BackColor = System.Drawing.Color.Transparent;
            this.pictureIcon.CustomSkinControlType = null;
            this.pictureIcon.IsSkinAllowed = true;
            this.pictureIcon.Location = new System.Drawing.Point(21, 13);
            this.pictureIcon.Name = "pictureIcon";
            this.pictureIcon.Size = new System.Drawing.Size(48, 48);
            this.pictureIcon.TabIndex = 4;
            this.pictureIcon.TabStop = false;
            // 
            // lblNote
            // 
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
            this.lblNote.SkinControlType = NewUIControls.ESkinControlType.LabelH5;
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

        /// <summary>
        /// Changing this affects every message box laid out afterwards, not only one instance.
        /// </summary>
        public static string CheckBoxCaption
        {
            get { return _checkBoxCaption; }
            set { _checkBoxCaption = value; }
        }

        public string CheckBoxCaptionCustom
        {
            get { return _checkBoxCaptionCustom; }
            set { _checkBoxCaptionCustom = value; }
        }

        private static System.Drawing.Size DefaultButtonSize
        {
            get { return Helpers.LanguageOptions.MessageBoxButtonSize; }
        }

        private string MessageText
        {
            get { return textLabel.Text; }
            set { textLabel.Text = value; }
        }

        /// <summary>
        /// The flag is also kept in _isShowCheckBox because a child control's Visible reads false
        /// while the form is not shown, and the layout needs the requested value.
        /// </summary>
        private bool ShowTurnOffCheckBox
        {
            set
            {
                showDialogBox.Visible = value;
                _isShowCheckBox = value;
            }
        }

        public string Caption
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>
        /// Checked state of the turn-off checkbox; read it after ShowDialog returns.
        /// </summary>
        public bool ShowDialogBox
        {
            get { return showDialogBox.Checked; }
            set { showDialogBox.Checked = value; }
        }

        /// <summary>
        /// Show only Autoclose button or show and text and autoclose button
        /// </summary>
        public bool IsAutocloseUIShow
        {
            get { return _isAutocloseUIShow; }
            set { _isAutocloseUIShow = value; }
        }

        /// <summary>
        /// User can set own mask and the utility will change them to {Button[Seconds]}
        /// [0]={Button} [1]={Seconds}
        /// </summary>
        public string AutocloseMask
        {
            get { return _autocloseMask; }
            set { _autocloseMask = value; }
        }

        /// <summary>
        /// Values outside 0 to 60000 are rejected with a plain Exception. Set the interval before
        /// showing the form, because OnShown reads it once.
        /// </summary>
        public int AutoCloseInterval
        {
            get { return _autoCloseInterval; }
            set
            {
                if (value < MinAutoCloseIterval || value > MaxAutoCloseIterval)
                {
                    throw new Exception(string.Format("Auto-close interval value {0} is invalid. Auto-close interval range: {1} - {2}", value, MinAutoCloseIterval, MaxAutoCloseIterval));
                }

                _autoCloseInterval = value;
            }
        }

        /// <summary>
        /// Caption of the button to click when the countdown ends. It is matched against the button
        /// captions only in PrepareAutoClose, which throws if no button matches.
        /// </summary>
        public string AutoCloseButton
        {
            set { _autoCloseStringButton = value; }
        }

        /// <summary>
        /// Setting the icon applies its skin type at once; PerformControlsLayout still hides the
        /// picture if it has no Image.
        /// </summary>
        public MessageBoxExIcon Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                this.SetAppropriateIcon(_icon);
            }
        }

        private Dictionary<int, string> ButtonNames
        {
            get { return _buttonNames; }
        }

        /// <summary>
        /// Builds one button per caption, up to four; more than four throws. A null array throws on
        /// Length, and an empty array fails at neededButtons[0]. Enter maps to the first button and
        /// Esc to the last, which is the same button when only one is given. The first caption is
        /// the default focus until SetDefaultButton changes it.
        /// </summary>
        private string[] Buttons
        {
            set
            {
                if (value.Length > 4)
                {
                    throw new Exception("Lot of buttons exception.");
                }
                neededButtons.Clear();

                for (int i = 0; i < value.Length; i++)
                {
                    _buttonNames.Add(i, value[i]);
                    neededButtons.Add(GetButton(value[i], i)); neededButtons[i].TabIndex = i;
                    neededButtons[i].Click += ButtonClick;
                }
                _defaultStringButton = neededButtons[0].Caption;
                this.AcceptButton = neededButtons[0];
                this.CancelButton = neededButtons[value.Length - 1];
                this.ContentPanel.Controls.AddRange(neededButtons.ToArray());
            }
        }

        /// <summary>
        /// The result is the index stored in the button's Tag, for example 1 for the second caption
        /// passed in.
        /// </summary>
        private void ButtonClick(object sender, EventArgs e)
        {
            if (sender is AdvancedButton)
            {
                _result = (int)((sender as AdvancedButton).Tag);
            }
            Close(true);
        }

        /// <param name="messageText">Text that will be displayed in message box</param>
        /// <param name="buttons">Any list of buttons</param>
        public MessageBoxEx2(string messageText, string[] buttons) : this(messageText, buttons, string.Empty) { }

        /// <param name="messageText">Text that will be diplayed in message box</param>
        /// <param name="buttons">Any list of button</param>
        /// <param name="noteMessage">Message in notation</param>
        public MessageBoxEx2(string messageText, string[] buttons, string noteMessage)
            : this(messageText, buttons, false, noteMessage) { }

        /// <param name="messageText">Text that will be diplayed in message box</param>
        /// <param name="buttons">Any list of button</param>
        /// <param name="showTurnOffCheckBox">Show checkbox for displaying dialog</param>
        public MessageBoxEx2(string messageText, string[] buttons, bool showTurnOffCheckBox) : this(messageText, buttons, showTurnOffCheckBox, string.Empty) { }

        /// <summary>
        /// InitializeComponent must run first, because each setter writes to the controls it
        /// creates. A null noteMessage throws on Trim in the NoteMessage setter, which is why the
        /// shorter overloads pass string.Empty.
        /// </summary>
        public MessageBoxEx2(string messageText, string[] buttons, bool showTurnOffCheckBox, string noteMessage)
        {
            InitializeComponent();
            MessageText = messageText;
            ShowTurnOffCheckBox = showTurnOffCheckBox;
            Buttons = buttons;
            NoteMessage = noteMessage;
        }

        /// <summary>
        /// Tag carries the index that ButtonClick and ButtonNames use. The size starts at the
        /// default from LanguageOptions and is replaced in PerformControlsLayout.
        /// </summary>
        private static AdvancedButton GetButton(string buttonCaption, int index)
        {
            return new AdvancedButton
            {
                ContentPadding = new Padding(0, 0, 0, 0),
                Caption = buttonCaption,
                Tag = index,
                TabStop = true,
                TextAligment = ContentAlignment.MiddleCenter,
                Size = DefaultButtonSize
            };
        }

        /// <summary>
        /// Trimming makes a whitespace-only note count as absent for IsNoteMessageExist, so the
        /// note label stays hidden.
        /// </summary>
        private string NoteMessage
        {
            get { return this.lblNote.Text; }
            set { this.lblNote.Text = value.Trim(); }
        }

        public bool IsNoteMessageExist
        {
            get { return !string.IsNullOrEmpty(NoteMessage); }
        }

        private bool IsShowCheckBox
        {
            get { return _isShowCheckBox; }
        }

        /// <summary>
        /// Replaces the first button as the one focused on show and as the auto-close fallback. The
        /// caption must match a button exactly, or PrepareAutoClose throws.
        /// </summary>
        public void SetDefaultButton(string buttonCaption)
        {
            _defaultStringButton = buttonCaption;
        }

        /// <summary>
        /// Stacks the text, note and checkbox vertically, sizes the form to them, then places the
        /// buttons in one row near the bottom. The height adds a margin below the lowest visible
        /// element: with the designer's ContentPanel.Top of 24 and a text label ending at 60, with
        /// no note and no checkbox, the height is 24 + 60 + 50 = 134. This runs in OnShown after
        /// the countdown caption is set, so the auto-close button is measured with it.
        /// </summary>
        public void PerformControlsLayout()
        {
            this.lblNote.Visible = this.IsNoteMessageExist;
            this.lblNote.Top = this.textLabel.Bottom + 10;

            if (this.IsNoteMessageExist)
                this.showDialogBox.Top = this.lblNote.Bottom + 13;
            else
                this.showDialogBox.Top = this.textLabel.Bottom + 13;


            this.Height = ContentPanel.Top + (IsShowCheckBox
                                                  ? showDialogBox.Bottom + 40
                                                  : IsNoteMessageExist
                                                        ? lblNote.Bottom + 50
                                                        : textLabel.Bottom + 50);
            // Without an image the text takes the icon's place: it moves to the icon's X and
            // widens by the icon's width, for example from 317 to 317 + 48 = 365, starting at 21.
            if(pictureIcon.Image == null)
            {
                textLabel.Location = new Point(pictureIcon.Location.X, textLabel.Location.Y);
                textLabel.Size = new Size(textLabel.Size.Width + pictureIcon.Size.Width, textLabel.Size.Height );
                pictureIcon.Visible = false;
            }
            // The form width follows the text label's right edge plus 10, for example 75 + 317 +
            // 10 = 402 with the designer sizes.
            this.Width =   textLabel.Left + textLabel.Width + 10;

            // First try equal-width buttons: for example, three buttons 80 wide need 3*80 + 2*6 =
            // 252.
            var maxButtonWidth = GetMaxWidth(neededButtons);
            var totalWidth = maxButtonWidth * neededButtons.Count;
            var padding = (neededButtons.Count - 1) * DistanceBetweenButtons;
            var total = totalWidth + padding;

            int buttonLeftCoordinates;
            const int intervalFromLeftBottomSide = 12;
            var topCoordinate = ContentPanel.Height - DefaultButtonSize.Height - intervalFromLeftBottomSide;

            // When the buttons fit, they are centred: (402 - 252) / 2 = 75, so their left edges
            // are at 75, 161 and 247.
            if ((this.Width - total) >= 0)
            {
                buttonLeftCoordinates = (this.Width - total) / 2;

                foreach (var button in neededButtons)
                {
                    button.Size = new Size(maxButtonWidth, DefaultButtonSize.Height);
                    button.Location = new Point(buttonLeftCoordinates, topCoordinate);
                    buttonLeftCoordinates = buttonLeftCoordinates + maxButtonWidth + DistanceBetweenButtons;
                }
            }
            else
            {
                // Otherwise each button shrinks to its own text plus padding, and the row width is
                // summed again, starting at SpaceForCounter when an auto-close button exists.
                total = _autoButton != null ? SpaceForCounter : 0;

                foreach (AdvancedButton control in neededButtons)
                {
                    if (_autoButton == control)
                    {
                        control.Size = new Size(TextRenderer.MeasureText(control.Caption, control.Font).Width + SpaceInButton + SpaceForCounter, DefaultButtonSize.Height);
                    }
                    else
                    {
                        control.Size = new Size(TextRenderer.MeasureText(control.Caption, control.Font).Width + SpaceInButton, DefaultButtonSize.Height);
                    }

                    total += control.Size.Width + ((neededButtons.IndexOf(control) == neededButtons.Count - 1) ? 0 : IntervalButton);
                }

                // If even that row is wider than the form, it starts at the left edge and can run
                // past the right edge.
                if ((this.Width - total) < 0)
                {
                    buttonLeftCoordinates = 0;
                }
                else
                {
                    buttonLeftCoordinates = (this.Width - total) / 2;
                }

                foreach (var control in neededButtons)
                {
                    control.Location = new Point(buttonLeftCoordinates, topCoordinate);
                    buttonLeftCoordinates = buttonLeftCoordinates + control.Width + DistanceBetweenButtons;
                }
            }

            // The checkbox caption is applied here, so changes to CheckBoxCaption or
            // CheckBoxCaptionCustom made before showing take effect.
            showDialogBox.Text = string.IsNullOrEmpty(_checkBoxCaptionCustom) ? _checkBoxCaption : _checkBoxCaptionCustom;
        }

        /// <summary>
        /// Returns the widest caption text plus SpaceInButton, plus SpaceForCounter when auto-close
        /// is active, but never less than the default width. With a default of 75, widest text of
        /// 40 gives 64 and so 75, while widest text of 60 gives 84.
        /// </summary>
        private int GetMaxWidth(IList<AdvancedButton> buttons)
        {
            int retValue = 0;
            int secButton = _autoButton != null ? SpaceForCounter : 0;

            foreach (var button in buttons)
            {
                retValue = Math.Max(retValue, TextRenderer.MeasureText(button.Caption, button.Font).Width);
            }
            if ((retValue + secButton + SpaceInButton) < DefaultButtonSize.Width)
            {
                retValue = DefaultButtonSize.Width;
            }
            else
            {
                retValue = retValue + secButton + SpaceInButton;
            }

            return retValue;
        }

        /// <summary>
        /// Hides the picture only for None, maps each icon to its skin type, then asks the skin
        /// manager to apply it. An icon value outside the switch keeps the previous skin type.
        /// </summary>
        private void SetAppropriateIcon(MessageBoxExIcon icon)
        {
            this.pictureIcon.Visible = icon != MessageBoxExIcon.None;

            switch (icon)
            {
                case MessageBoxExIcon.Asterisk:
                {
                    this.pictureIcon.SkinControlType = ESkinControlType.MsgAsterisk;
                    break;
                }
                case MessageBoxExIcon.Error:
                {
                    this.pictureIcon.SkinControlType = ESkinControlType.MsgError;
                    break;
                }
                case MessageBoxExIcon.Exclamation:
                {
                    this.pictureIcon.SkinControlType = ESkinControlType.MsgExclamation;
                    break;
                }
                case MessageBoxExIcon.Hand:
                {
                    this.pictureIcon.SkinControlType = ESkinControlType.MsgHand;
                    break;
                }
                case MessageBoxExIcon.Information:
                {
                    this.pictureIcon.SkinControlType = ESkinControlType.MsgInformation;
                    break;
                }
                case MessageBoxExIcon.Question:
                {
                    this.pictureIcon.SkinControlType =  ESkinControlType.MsgQuestion;
                    break;
                }
                case MessageBoxExIcon.Warning:
                {
                    this.pictureIcon.SkinControlType =  ESkinControlType.MsgWarning;
                    break;
                }
                case MessageBoxExIcon.Trash:
                {
                    this.pictureIcon.SkinControlType =  ESkinControlType.MsgTrash;
                    break;
                }
                case MessageBoxExIcon.Stop:
                    {
                        this.pictureIcon.SkinControlType = ESkinControlType.MsgStop;
                        break;
                    }
                case MessageBoxExIcon.None:
                {
                    this.pictureIcon.SkinControlType = ESkinControlType.MsgNone;
                    break;
                }
            }
            this.advancedSkinManager.SetSkinForControl(this.pictureIcon);
        }

        /// <summary>
        /// Blocks until the form closes, then returns the clicked button's index, or -1 when no
        /// button closed the form.
        /// </summary>
        public int ShowDialog(IWin32Window owner)
        {
            base.ShowDialog(owner);

            if (!_result.HasValue)
            {
                _result = (int)-1;
            }

            return _result.Value;
        }

        /// <summary>
        /// Stops the countdown so no tick fires on a closing form.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            TimerAutoCloseStop();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// The order matters: focus the default button while the captions are still original,
        /// prepare auto-close (which rewrites one caption), hook the events, then lay out with the
        /// final captions. When several buttons share the default caption, the last one ends up
        /// focused.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (!string.IsNullOrEmpty(_defaultStringButton))
            {
                foreach (var button in neededButtons)
                {
                    if (button.Caption == _defaultStringButton)
                        button.Focus();
                }
            }

            if (_autoCloseInterval > 0)
            {
                PrepareAutoClose();
                AttachAutocloseStopEvent(this);
            }

            AttachKeyDownEvent(this);
            PerformControlsLayout();
        }

        /// <summary>
        /// Hooks every descendant recursively, so Ctrl+C works whichever control has focus.
        /// </summary>
        private void AttachKeyDownEvent(Control parent)
        {
            parent.KeyDown += KeyDown;
            if (parent.Controls.Count > 0)
            {
                foreach (Control control in parent.Controls)
                {
                    AttachKeyDownEvent(control);
                }
            }
        }

        private void KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.C)
            {
                CopyMessageBoxToClipBoard();
            }
        }

        /// <summary>
        /// Copy messages, title and buttons
        /// </summary>
        private void CopyMessageBoxToClipBoard()
        {
            // Builds Caption, Message and Note lines, each followed by the divider, then a line
            // like "Buttons: [Yes] [No] ". Empty parts are left out, and captions are copied as
            // shown, countdown included.
            var builder = new StringBuilder();
            string buttons = string.Empty;
            foreach (var button in neededButtons)
            {
                buttons = string.Format("{0}[{1}] ", buttons, button.Caption);
            }

            if (!string.IsNullOrEmpty(Caption))
            {
                builder.AppendLine(string.Format("{0}:\t{1}", "Caption", Caption));
                builder.AppendLine(StrDevider);
            }

            if (!string.IsNullOrEmpty(MessageText))
            {
                builder.AppendLine(string.Format("{0}:\t{1}", "Message", MessageText));
                builder.AppendLine(StrDevider);
            }

            if (!string.IsNullOrEmpty(NoteMessage))
            {
                builder.AppendLine(string.Format("{0}:\t\t{1}", "Note", NoteMessage));
                builder.AppendLine(StrDevider);
            }

            if (!string.IsNullOrEmpty(buttons))
            {
                builder.Append(string.Format("{0}:\t{1}", "Buttons", buttons));
            }

            Clipboard.Clear();
            Clipboard.SetText(builder.ToString());
        }
        /// <summary>
        /// A mouse-down on the form or on any non-button control cancels the countdown. Buttons and
        /// their children are skipped, so pressing a button acts as a normal click.
        /// </summary>
        private void AttachAutocloseStopEvent(Control parent)
        {
            parent.MouseDown += AutoCloseStopOnMouseDown;
            if (parent.Controls.Count > 0)
            {
                foreach (Control control in parent.Controls)
                {
                    if (!(control is AdvancedButton))
                    {
                        AttachAutocloseStopEvent(control);
                    }
                }
            }
        }

        /// <summary>
        /// Stops the timer and puts back the caption from ButtonNames. This handler is attached
        /// only after PrepareAutoClose has set _autoButton.
        /// </summary>
        private void AutoCloseStopOnMouseDown(object sender, MouseEventArgs e)
        {
            TimerAutoCloseStop();
            if (_autoButton.Caption != null && _autoButton.Caption != ButtonNames[(int)_autoButton.Tag])
            {
                _autoButton.Caption = ButtonNames[(int)_autoButton.Tag];
            }
        }

        /// <summary>
        /// Stop sets Enabled to false, so a later call, for example from OnClosing after a
        /// mouse-down, skips the already stopped timer.
        /// </summary>
        private void TimerAutoCloseStop()
        {
            if (_timerAutoclose != null && _timerAutoclose.Enabled)
            {
                _timerAutoclose.Stop();
                _timerAutoclose.Dispose();
            }
        }

        /// <summary>
        /// The timer ticks every second. The seconds use integer division, so 5500 ms gives 5 and
        /// 500 ms gives 0. The button comes from CheckAutoCloseButton, and the last button whose
        /// caption matches is kept. If there is no candidate caption or no match, this throws, and
        /// the exception comes out of OnShown.
        /// </summary>
        private void PrepareAutoClose()
        {
            _timerAutoclose = new System.Windows.Forms.Timer();
            _timerAutoclose.Interval = 1000;
            _timerAutoclose.Tick += new EventHandler(_timerAutoclose_Tick);
            _secondsToClose = _autoCloseInterval / 1000;
            _autoCloseStringButton = CheckAutoCloseButton();
            if (!string.IsNullOrEmpty(_autoCloseStringButton))
            {
                foreach (var button in neededButtons)
                {
                    if (button.Caption == _autoCloseStringButton)
                        _autoButton = button;
                }
            }
            else
                throw new Exception("The button Auto-close not found");

            if (_autoButton == null)
                throw new Exception("The button Auto-close can't initialyse");
            
            CheckAutoCloseText();
            _timerAutoclose.Start();
        }

        /// <summary>
        /// Acts only when IsAutocloseUIShow is set. It formats from the stored original name, so
        /// repeated ticks don't stack counters. A mask that string.Format rejects, such as one
        /// using {2}, is rethrown with the expected template.
        /// </summary>
        private void CheckAutoCloseText()
        {
            if (_isAutocloseUIShow)
            {
                var text = ButtonNames[(int) _autoButton.Tag];
                try
                {
                    text = string.Format(_autocloseMask, text, _secondsToClose);
                }
                catch
                {
                    throw new Exception(string.Format("Invalid mask:{0}. Mask template {1}", _autocloseMask, "{0} ({1}). Where 0 is a button name, 1 is seconds to perform click"));
                }
                _autoButton.Caption = text;
            }
        }

        /// <summary>
        /// Priority order: AutoCloseButton (which must match a caption or this throws), then the
        /// default caption, then the caption of AcceptButton. Returns null if none of these
        /// applies.
        /// </summary>
        private string CheckAutoCloseButton()
        {
            string result = null;
            if (!string.IsNullOrEmpty(_autoCloseStringButton))
            {
                if (IsValidAutoCloseButton(_autoCloseStringButton))
                {
                    result = _autoCloseStringButton;
                }
                else
                {
                    throw new Exception("The property AutoCloseButton is invalid");
                }
            }
            else if(!string.IsNullOrEmpty(_defaultStringButton))
            {
                result = _defaultStringButton;
            }
            else
            {
                var defButton = AcceptButton as AdvancedButton;
                if (defButton != null)
                {
                    result = defButton.Caption;
                }
            }
            return result;
        }

        /// <summary>
        /// Exact, case-sensitive match of the caption against the created buttons.
        /// </summary>
        private bool IsValidAutoCloseButton(string buttonCaption)
        {
            var retValue = false;
            foreach (var button in neededButtons)
            {
                if (button.Caption == buttonCaption)
                {
                    retValue = true;
                    break;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Decrements before comparing. Starting from 5, the caption reads 4, 3, 2 and 1 on the
        /// first four ticks, and the fifth tick clicks. A start of 0 goes to -1 and clicks on the
        /// first tick.
        /// </summary>
        private void _timerAutoclose_Tick(object sender, EventArgs e)
        {
            if ((_secondsToClose = (_secondsToClose - 1)) > 0)
            {
                CheckAutoCloseText();
            }
            else
            {
                _timerAutoclose.Stop();
                _timerAutoclose.Dispose();
                _autoButton.PerformClick();
            }
        }
    }
}
