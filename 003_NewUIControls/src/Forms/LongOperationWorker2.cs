/*
 * Modal progress dialog that runs a caller's DoWork handler on a BackgroundWorker and hands back
 * its result. A static DoOperation call builds the form, attaches the handler and blocks in
 * ShowDialog. The Load handler starts the worker and passes it the argument together with the
 * form, and the handler reports back through the IProgressHandler methods, which move themselves
 * onto the UI thread. One or two progress lines are shown, each with a caption, message, bar and
 * percent label, and line One also drives Windows 7 taskbar progress. When the worker ends,
 * OperationCompleted stores the result or shows the error, then closes the form, and DoOperation
 * returns the stored result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NewHelpers;
using NewHelpers.Taskbar;

namespace NewUIControls.Forms
{
    public sealed class LongOperationWorker2 : AdvancedForm, IProgressHandler
    {
        #region Delegates

        /// <summary>
        /// Format for the percent labels; SetProgress fills it with the truncated integer percent,
        /// e.g. 25%.
        /// </summary>
        private const string StrPercentage = "{0}%";

        /// <summary>
        /// These static captions are shared by all instances and start empty. ErrorCaption titles
        /// the error box, AbortMessageCaption replaces the line One message on abort, and
        /// AbortCaption labels the abort button.
        /// </summary>
        private static string _errorCaption = String.Empty;

        private static string _abortMessageCaption = String.Empty;

        private static string _abortCaption = String.Empty;

        /// <summary>
        /// Last taskbar state set through CurrentState; SetProgress pushes taskbar values only
        /// while this is Normal.
        /// </summary>
        private NewHelpers.Taskbar.TaskbarProgressBarState _currentState;

        /// <summary>
        /// Created once per form in the constructor; DoOperation attaches the caller's DoWork
        /// handler before the dialog is shown.
        /// </summary>
        private readonly BackgroundWorker _worker;

        /// <summary>
        /// Set by DoOperation and read by the Load handler, which shows or hides the abort and
        /// close buttons, and by OnFormClosing.
        /// </summary>
        private bool _isSupportAbort = true;

        /// <summary>
        /// Passed to the DoWork handler inside LongOperationWorkerArgs2 when the worker starts.
        /// </summary>
        private object _argument;

        /// <summary>
        /// Holds e.Result only after a run that neither failed nor was cancelled; otherwise
        /// DoOperation returns null.
        /// </summary>
        private object _operationResult;

        /// <summary>
        /// Number of progress lines in use, set by SetLineCount; when it is One, ValidateLine
        /// rejects calls for line Two.
        /// </summary>
        private EProgressLine _progressCount = EProgressLine.Two;

        #endregion Delegates

        #region Controls

        private AdvancedLabel lblTProgress;
        private ProgressBar pbSecond;
        private ProgressBar pbFirst;
        private AdvancedLabel lblSecondTaskPercent;
        private AdvancedLabel lblFirstTaskPercent;
        private AdvancedLabel lblProgress;
        private AdvancedLabel lblSecondMessage;
        private AdvancedLabel lblFirstMessage;
        private AdvancedButton btnAbort;
        private AdvancedLabel lbAttentionMessage;

        #endregion Controls

        #region .ctor

        /// <summary>
        /// Private, so forms are created only by DoOperation. The static captions are read here, so
        /// they must be set before DoOperation is called; they replace the designer texts of the
        /// two caption labels and the abort button.
        /// </summary>
        private LongOperationWorker2()
        {
            InitializeComponent();

            _worker = new BackgroundWorker();
            _worker.WorkerSupportsCancellation = true;
            _worker.WorkerReportsProgress = true;
            _worker.RunWorkerCompleted += OperationCompleted;
            _worker.ProgressChanged += ProgressChanged;

            lblTProgress.Text = TotalProgressCaption;
            lblProgress.Text = CurrentProgressCaption;
            btnAbort.Caption = AbortCaption;
        }

        #endregion .ctor

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.pbFirst = new System.Windows.Forms.ProgressBar();
            this.pbSecond = new System.Windows.Forms.ProgressBar();
            this.lblTProgress = new AdvancedLabel();
            this.lblFirstTaskPercent = new AdvancedLabel();
            this.lblSecondTaskPercent = new AdvancedLabel();
            this.lblProgress = new AdvancedLabel();
            this.lblFirstMessage = new AdvancedLabel();
            this.lblSecondMessage = new AdvancedLabel();
            this.btnAbort = new AdvancedButton();
            this.lbAttentionMessage = new AdvancedLabel();
            ((System.ComponentModel.ISupportInitialize)(this.ContentPanel)).BeginInit();
            this.ContentPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarArea)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.advancedFormHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.advancedSkinManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dimPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnAbort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // ContentPanel
            // 
            this.ContentPanel.Controls.Add(this.btnAbort);
            this.ContentPanel.Controls.Add(this.lblSecondTaskPercent);
            this.ContentPanel.Controls.Add(this.lblFirstTaskPercent);
            this.ContentPanel.Controls.Add(this.lblProgress);
            this.ContentPanel.Controls.Add(this.lblSecondMessage);
            this.ContentPanel.Controls.Add(this.lblFirstMessage);
            this.ContentPanel.Controls.Add(this.lblTProgress);
            this.ContentPanel.Controls.Add(this.pbSecond);
            this.ContentPanel.Controls.Add(this.pbFirst);
            this.ContentPanel.Controls.Add(this.lbAttentionMessage);
            this.ContentPanel.Location = new System.Drawing.Point(1, 24);
            this.ContentPanel.Size = new System.Drawing.Size(518, 149);
            // 
            // statusBarArea
            // 
            this.statusBarArea.Size = new System.Drawing.Size(520, 1);
            // 
            // advancedFormHeader
            // 
            this.advancedFormHeader.Size = new System.Drawing.Size(520, 24);
            // 
            // dimPanel
            // 
            this.dimPanel.Size = new System.Drawing.Size(785, 509);
            // 
            // pbFirst
            // 
            this.pbFirst.Location = new System.Drawing.Point(22, 35);
            this.pbFirst.Name = "pbFirst";
            this.pbFirst.Size = new System.Drawing.Size(445, 23);
            this.pbFirst.TabIndex = 0;
            // 
            // pbSecond
            // 
            this.pbSecond.Location = new System.Drawing.Point(22, 80);
            this.pbSecond.Name = "pbSecond";
            this.pbSecond.Size = new System.Drawing.Size(445, 23);
            this.pbSecond.TabIndex = 0;
            // 
            // lblTProgress
            // 
            this.lblTProgress.AutoSize = true;
            this.lblTProgress.BackColor = System.Drawing.Color.Transparent;
            this.lblTProgress.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblTProgress.FontSizeOffset = 0F;
            this.lblTProgress.ForeColor = System.Drawing.Color.Black;
            this.lblTProgress.Location = new System.Drawing.Point(24, 18);
            this.lblTProgress.Name = "lblTProgress";
            this.lblTProgress.Size = new System.Drawing.Size(79, 14);
            this.lblTProgress.TabIndex = 1;
            this.lblTProgress.Text = "Total progress:";
            // 
            // lblFirstTaskPercent
            // 
            this.lblFirstTaskPercent.AutoSize = true;
            this.lblFirstTaskPercent.BackColor = System.Drawing.Color.Transparent;
            this.lblFirstTaskPercent.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblFirstTaskPercent.FontSizeOffset = 0F;
            this.lblFirstTaskPercent.ForeColor = System.Drawing.Color.Black;
            this.lblFirstTaskPercent.Location = new System.Drawing.Point(477, 40);
            this.lblFirstTaskPercent.Name = "lblFirstTaskPercent";
            this.lblFirstTaskPercent.Size = new System.Drawing.Size(34, 14);
            this.lblFirstTaskPercent.TabIndex = 1;
            this.lblFirstTaskPercent.Text = "100%";
            // 
            // lblSecondTaskPercent
            // 
            this.lblSecondTaskPercent.AutoSize = true;
            this.lblSecondTaskPercent.BackColor = System.Drawing.Color.Transparent;
            this.lblSecondTaskPercent.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblSecondTaskPercent.FontSizeOffset = 0F;
            this.lblSecondTaskPercent.ForeColor = System.Drawing.Color.Black;
            this.lblSecondTaskPercent.Location = new System.Drawing.Point(477, 85);
            this.lblSecondTaskPercent.Name = "lblSecondTaskPercent";
            this.lblSecondTaskPercent.Size = new System.Drawing.Size(34, 14);
            this.lblSecondTaskPercent.TabIndex = 1;
            this.lblSecondTaskPercent.Text = "100%";
            // 
            // lblProgress
            // 
            this.lblProgress.AutoSize = true;
            this.lblProgress.BackColor = System.Drawing.Color.Transparent;
            this.lblProgress.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblProgress.FontSizeOffset = 0F;
            this.lblProgress.ForeColor = System.Drawing.Color.Black;
            this.lblProgress.Location = new System.Drawing.Point(24, 64);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(91, 14);
            this.lblProgress.TabIndex = 1;
            this.lblProgress.Text = "Current progress:";
            // 
            // lblFirstMessage
            // 
            this.lblFirstMessage.BackColor = System.Drawing.Color.Transparent;
            this.lblFirstMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblFirstMessage.FontSizeOffset = 0F;
            this.lblFirstMessage.ForeColor = System.Drawing.Color.Black;
            this.lblFirstMessage.Location = new System.Drawing.Point(121, 18);
            this.lblFirstMessage.Name = "lblFirstMessage";
            this.lblFirstMessage.Size = new System.Drawing.Size(386, 13);
            this.lblFirstMessage.TabIndex = 1;
            // 
            // lblSecondMessage
            // 
            this.lblSecondMessage.BackColor = System.Drawing.Color.Transparent;
            this.lblSecondMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblSecondMessage.FontSizeOffset = 0F;
            this.lblSecondMessage.ForeColor = System.Drawing.Color.Black;
            this.lblSecondMessage.Location = new System.Drawing.Point(114, 64);
            this.lblSecondMessage.Name = "lblSecondMessage";
            this.lblSecondMessage.Size = new System.Drawing.Size(397, 13);
            this.lblSecondMessage.TabIndex = 1;
            // 
            // btnAbort
            // 
            this.btnAbort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAbort.BackColor = System.Drawing.Color.Transparent;
            this.btnAbort.Caption = "ABORT";
            this.btnAbort.DisabledColor = System.Drawing.Color.DimGray;
            this.btnAbort.IsDefault = false;
            this.btnAbort.Location = new System.Drawing.Point(213, 116);
            this.btnAbort.Name = "btnAbort";
            this.btnAbort.Size = new System.Drawing.Size(93, 23);
            this.btnAbort.TabIndex = 2;
            this.btnAbort.Click += new System.EventHandler(this.BtnAbortClick);
            // 
            // lbAttentionMessage
            // 
            this.lbAttentionMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbAttentionMessage.AutoSize = true;
            this.lbAttentionMessage.BackColor = System.Drawing.Color.Transparent;
            this.lbAttentionMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbAttentionMessage.FontSizeOffset = 0F;
            this.lbAttentionMessage.ForeColor = System.Drawing.Color.Black;
            this.lbAttentionMessage.Location = new System.Drawing.Point(13, 113);
            this.lbAttentionMessage.MaximumSize = new System.Drawing.Size(493, 300);
            this.lbAttentionMessage.MinimumSize = new System.Drawing.Size(493, 0);
            this.lbAttentionMessage.Name = "lbAttentionMessage";
            this.lbAttentionMessage.Size = new System.Drawing.Size(493, 2);
            this.lbAttentionMessage.TabIndex = 3;
            this.lbAttentionMessage.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lbAttentionMessage.Visible = false;
            // 
            // LongOperationWorker2
            // 
            this.AdvancedFormBorderStyle = EAdvancedFormBorderStyle.FixedTool;
            this.ClientSize = new System.Drawing.Size(520, 174);
            this.Name = "LongOperationWorker2";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Processing...";
            this.Load += new System.EventHandler(this.LongOperationWorker_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ContentPanel)).EndInit();
            this.ContentPanel.ResumeLayout(false);
            this.ContentPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarArea)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.advancedFormHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.advancedSkinManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dimPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnAbort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Text for the line Two caption label; it starts as null, not empty.
        /// </summary>
        private static string _currentProgress;

        public static string CurrentProgressCaption
        {
            get { return _currentProgress; }
            set { _currentProgress = value; }
        }

        /// <summary>
        /// Text for the line One caption label; it starts as null, not empty.
        /// </summary>
        private static string _totalProgress;

        public static string TotalProgressCaption
        {
            get
            {
                return _totalProgress;
            }
            set
            {
                _totalProgress = value;
            }
        }

        public static string ErrorCaption
        {
            get { return _errorCaption; }
            set { _errorCaption = value; }
        }

        public static string AbortMessageCaption
        {
            get { return _abortMessageCaption; }
            set { _abortMessageCaption = value; }
        }

        public static string AbortCaption
        {
            get { return _abortCaption; }
            set { _abortCaption = value; }
        }

        /// <summary>
        /// Setting the state also pushes it to the taskbar on Windows 7. The call targets this form
        /// only when it has its own taskbar button and passes null otherwise. Any exception from
        /// that call is written to the console and swallowed, so the setter does not throw from it.
        /// </summary>
        private TaskbarProgressBarState CurrentState
        {
            get { return _currentState; }
            set
            {
                _currentState = value;
                if (NewHelpers.EnvironmentHelper.IsRunningOnWindows7)
                    try
                    {
                        TaskbarManager.Instance.SetProgressState(_currentState, ShowInTaskbar ? this : null);
                    }
                    catch (Exception guiApiException)
                    {
                        Console.WriteLine(guiApiException);
                    }
            }
        }

        /// <summary>
        /// The setter may be called from the worker thread. There it queues the change with
        /// BeginInvoke and returns at once, so a read right afterwards can still return the old
        /// value.
        /// </summary>
        public bool IsAbortVisible
        {
            get
            {
                return btnAbort.Visible;
            }

            set
            {
                NewHelpers.Delegates.VoidVoid _void = null;

                if (InvokeRequired)
                {
                    if (_void == null) _void = () =>
                    {
                        btnAbort.Visible = value;
                    };
                    BeginInvoke(_void);
                    return;
                }
                btnAbort.Visible = value;
            }
        }

        #endregion Public Properties

        #region IProgressHandler

        /// <summary>
        /// Sets a line's caption label: the total caption for line One and the current caption for
        /// line Two. Called off the UI thread, it re-posts itself with BeginInvoke and returns, so
        /// the worker never waits and an invalid line throws on the UI thread rather than in the
        /// handler.
        /// </summary>
        public void SetProgressCaption(EProgressLine line, string message)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new NewHelpers.Delegates.VoidGeneric<EProgressLine, string>(SetProgressCaption), line, message);
                return;
            }
            ValidateLine(line);
            GetLabelMessageCaption(line).Text = message;

        }

        /// <summary>
        /// Shorthand that runs the delegate without hiding this form.
        /// </summary>
        public object InvokeDelegate(Delegate method, params object[] args)
        {
            return InvokeDelegate(method, false, args);
        }

        /// <summary>
        /// Runs a delegate on the UI thread and returns its value. Off the UI thread it uses the
        /// synchronous Invoke, so the worker thread waits for the result.
        /// </summary>
        public object InvokeDelegate(Delegate method, bool isHideWorkerWindow, params object[] args)
        {
            if (InvokeRequired)
            {
                return Invoke(new NewHelpers.Delegates.Generic<object, Delegate, bool, object[]>(InvokeDelegate),
                              method, isHideWorkerWindow, args);
            }

            // With hiding on, the owner is activated before this form hides, so the owner becomes
            // the active window while the delegate runs.
            if (isHideWorkerWindow)
            {
                if (Owner != null)
                    Owner.Activate();
                Hide();
            }
            var result = method.DynamicInvoke(args);
            // The form is shown again with the same owner, but only if it is still hidden after
            // the call.
            if (isHideWorkerWindow && !Visible)
                Show(Owner);
            return result;
        }

        /// <summary>
        /// Sets the message text beside a line's caption, with the same thread hand-off and line
        /// check as SetProgressCaption.
        /// </summary>
        public void SetMessage(EProgressLine line, string message)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new NewHelpers.Delegates.VoidGeneric<EProgressLine, string>(SetMessage), line, message);
                return;
            }
            ValidateLine(line);
            GetLabelMessage(line).Text = message;
        }

        /// <summary>
        /// Switches the line to a determinate bar and shows its percent label. Calls from the
        /// worker are queued with BeginInvoke and run in order on the UI thread.
        /// </summary>
        public void SetProgress(EProgressLine line, int value, int max)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new NewHelpers.Delegates.VoidGeneric<EProgressLine, int, int>(SetProgress), line, value, max);
                return;
            }
            ValidateLine(line);
            var pb = GetProgressBar(line);
            var lbl = GetLabelPersent(line);
            lbl.Visible = true;
            if (pb.Style != ProgressBarStyle.Blocks)
            {
                pb.Style = ProgressBarStyle.Blocks;
            }
            // Maximum is set before Value because ProgressBar throws when Value lies outside
            // Minimum..Maximum; setting Value first could fail whenever the new value exceeds the
            // old maximum.
            pb.Maximum = max;
            pb.Value = value;

            // The percent is computed in float and truncated: value 2 with max 3 gives 66.67,
            // shown as 66%.
            var percent = (float)value / (float)max * 100;
            lbl.Text = String.Format(StrPercentage, (int)percent);
            // Only line One feeds the taskbar, and only while the state is Normal. Nothing in this
            // method sets the state back to Normal, so once line One has gone indeterminate the
            // taskbar keeps that state.
            if (line == EProgressLine.One &&
                EnvironmentHelper.IsRunningOnWindows7 &&
                CurrentState == TaskbarProgressBarState.Normal)
            {
                TaskbarManager.Instance.SetProgressValue(value, max, ShowInTaskbar ? this : null);
            }
        }

        /// <summary>
        /// Puts the line into marquee mode and hides its percent label. The taskbar switches to
        /// indeterminate only for line One with NotDeterminated.
        /// </summary>
        public void SetProgress(EProgressLine line, EProgressState progressState)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new NewHelpers.Delegates.VoidGeneric<EProgressLine, EProgressState>(SetProgress), line, progressState);
                return;
            }
            ValidateLine(line);
            GetProgressBar(line).Style = ProgressBarStyle.Marquee;
            GetLabelPersent(line).Visible = false;
            if (line == EProgressLine.One && progressState == EProgressState.NotDeterminated)
            {
                CurrentState = TaskbarProgressBarState.Indeterminate;
            }

        }
        #endregion IProgressHandler

        /// <summary>
        /// Shows, replaces or clears the attention label below the bars and resizes the form to
        /// fit. The height changes by the label height plus 5 only when going from empty to text or
        /// from text to empty. Null and empty count alike, and replacing one text with another
        /// leaves the size as it is.
        /// </summary>
        public void SetAttentionMessage(string message)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new NewHelpers.Delegates.VoidGeneric<string>(SetAttentionMessage), message);
                return;
            }
            var isLblAttensionMessageHadData = !String.IsNullOrEmpty(lbAttentionMessage.Text);
            var isNewMessageNotEmpty = !String.IsNullOrEmpty(message);
            lbAttentionMessage.Visible = isNewMessageNotEmpty;
            lbAttentionMessage.Text = message;
            if (!isLblAttensionMessageHadData && isNewMessageNotEmpty)
            {
                Height += lbAttentionMessage.Height + 5;
                return;
            }
            if (isLblAttensionMessageHadData && !isNewMessageNotEmpty)
            {
                Height -= lbAttentionMessage.Height + 5;
            }
        }


        /// <summary>
        /// Throws only when the form was set up with one line and line Two is requested. Enum
        /// values other than One and Two pass this check and are rejected by the label and bar
        /// lookups below.
        /// </summary>
        private void ValidateLine(EProgressLine line)
        {
            if (_progressCount == EProgressLine.One && line == EProgressLine.Two)
                throw (new ArgumentOutOfRangeException("line"));
        }

        /// <summary>
        /// Maps a line to its caption label; the three lookups that follow use the same One/Two
        /// mapping for message, percent label and bar.
        /// </summary>
        private AdvancedLabel GetLabelMessageCaption(EProgressLine line)
        {
            switch (line)
            {
                case EProgressLine.One:
                    return lblTProgress;
                case EProgressLine.Two:
                    return lblProgress;
                default:
                    throw (new ArgumentOutOfRangeException("line"));
            }
        }

        private AdvancedLabel GetLabelMessage(EProgressLine line)
        {
            switch (line)
            {
                case EProgressLine.One:
                    return lblFirstMessage;
                case EProgressLine.Two:
                    return lblSecondMessage;
                default:
                    throw (new ArgumentOutOfRangeException("line"));
            }
        }

        private AdvancedLabel GetLabelPersent(EProgressLine line)
        {
            switch (line)
            {
                case EProgressLine.One:
                    return lblFirstTaskPercent;
                case EProgressLine.Two:
                    return lblSecondTaskPercent;
                default:
                    throw (new ArgumentOutOfRangeException("line"));
            }
        }

        private ProgressBar GetProgressBar(EProgressLine line)
        {
            switch (line)
            {
                case EProgressLine.One:
                    return pbFirst;
                case EProgressLine.Two:
                    return pbSecond;
                default:
                    throw (new ArgumentOutOfRangeException("line"));
            }
        }

        /// <summary>
        /// Only a running worker gets the abort message and a cancellation request. CancelAsync
        /// only raises CancellationPending, so the DoWork handler must check it for the run to stop
        /// early. The taskbar is cleared in either case.
        /// </summary>
        public void CancelOperation()
        {
            if (_worker.IsBusy)
            {
                InformAboutAborting();
                _worker.CancelAsync();
            }
            CurrentState = TaskbarProgressBarState.NoProgress;
        }

        /// <summary>
        /// Called once from DoOperation before the form is shown. For one line it hides every line
        /// Two control, moves the attention label up and shrinks the form by the gap between the
        /// two bars: 80 - 35 = 45 pixels with the designer layout.
        /// </summary>
        private void SetLineCount(EProgressLine lines)
        {
            _progressCount = lines;
            if (_progressCount == EProgressLine.One)
            {
                var lShift = pbSecond.Top - pbFirst.Top;
                lbAttentionMessage.Top -= lShift;
                pbSecond.Visible = false;
                lblProgress.Visible = false;
                lblSecondMessage.Visible = false;
                lblSecondTaskPercent.Visible = false;
                Height -= lShift;
            }
        }

        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Reuses line One's message label to tell the user the abort is under way.
        /// </summary>
        private void InformAboutAborting()
        {
            lblFirstMessage.Text = AbortMessageCaption;
        }

        /// <summary>
        /// Runs on the UI thread after the operation ends. After an error the message is shown and
        /// the result stays null, as it does after an abort (a cancelled run has no e.Result).
        /// DialogResult is OK on all paths, so callers can only tell the outcome from the returned
        /// result.
        /// </summary>
        private void OperationCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The taskbar is cleared before any error box appears.
            CurrentState = TaskbarProgressBarState.NoProgress;
            if (e.Error != null)
            {
                var errorCaption = new MessageBoxEx(e.Error.Message, MessageBoxButtons.OK) { Icon = MessageBoxExIcon.Error, Caption = ErrorCaption };
                errorCaption.ShowDialog();
            }
            else if (!e.Cancelled)
            {
                _operationResult = e.Result;
            }
            DialogResult = DialogResult.OK;
            // The worker is no longer busy once its completed event runs, so this Close gets past
            // the busy check in OnFormClosing.
            Close();
        }

        #region events

        /// <summary>
        /// Starts the work when the dialog loads, so the run begins only once the modal form is
        /// coming up. Without abort support, the header close button is hidden as well as the abort
        /// button.
        /// </summary>
        private void LongOperationWorker_Load(object sender, EventArgs e)
        {
            btnAbort.Visible = _isSupportAbort;
            advancedFormHeader.IsVisibleClose = _isSupportAbort;
            StartExecution();
        }

        private void StartExecution()
        {
            StartWork();
        }

        /// <summary>
        /// The state is set to Normal first so that line One progress reaches the taskbar from the
        /// first report. The worker's argument bundles the caller's argument with this form.
        /// </summary>
        private void StartWork()
        {
            CurrentState = TaskbarProgressBarState.Normal;
            _worker.RunWorkerAsync(new LongOperationWorkerArgs2(_argument, this));
        }

        private void BtnAbortClick(object sender, EventArgs e)
        {
            CancelOperation();
        }

        /// <summary>
        /// While the worker runs, closing is always refused. With abort support the attempt also
        /// clicks Abort, and the form then closes from OperationCompleted once the worker stops.
        /// The taskbar state is cleared even when the close is refused.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (_worker.IsBusy)
            {
                if (_isSupportAbort) btnAbort.PerformClick();
                e.Cancel = true;
            }
            CurrentState = TaskbarProgressBarState.NoProgress;
            base.OnFormClosing(e);
        }
        #endregion events

        #region public methods

        /// <summary>
        /// The public overloads only fill in defaults for the private DoOperation: no owner means
        /// null, no showInTaskbar and icon mean false and null, no isSupportAbort means false, and
        /// no lines means two lines.
        /// </summary>
        public static object DoOperation(IWin32Window owner, bool showInTaskbar, Icon icon, string operationName,
                                         DoWorkEventHandler operationMethod,
                                         object argument, bool isSupportAbort)
        {
            return DoOperation(owner, operationName, operationMethod, argument, isSupportAbort, showInTaskbar, icon, EProgressLine.Two);
        }

        public static object DoOperation(bool showInTaskbar, Icon icon, string operationName,
                                         DoWorkEventHandler operationMethod,
                                         object argument, bool isSupportAbort)
        {
            return DoOperation(null, operationName, operationMethod, argument, isSupportAbort, showInTaskbar, icon, EProgressLine.Two);
        }

        public static object DoOperation(IWin32Window owner, bool showInTaskbar, Icon icon, string operationName,
                                         DoWorkEventHandler operationMethod,
                                         object argument)
        {
            return DoOperation(owner, operationName, operationMethod, argument, false, showInTaskbar, icon, EProgressLine.Two);
        }

        public static object DoOperation(bool showInTaskbar, Icon icon, string operationName,
                                         DoWorkEventHandler operationMethod,
                                         object argument)
        {
            return DoOperation(null, operationName, operationMethod, argument, false, showInTaskbar, icon, EProgressLine.Two);
        }

        public static object DoOperation(IWin32Window owner, string operationName, DoWorkEventHandler operationMethod,
                                    object argument, bool isSupportAbort)
        {
            return DoOperation(owner, operationName, operationMethod, argument, isSupportAbort, false, null, EProgressLine.Two);
        }

        public static object DoOperation(string operationName, DoWorkEventHandler operationMethod,
                                         object argument, bool isSupportAbort)
        {
            return DoOperation(null, operationName, operationMethod, argument, isSupportAbort, false, null, EProgressLine.Two);
        }


        public static object DoOperation(IWin32Window owner, string operationName, DoWorkEventHandler operationMethod,
                                         object argument)
        {
            return DoOperation(owner, operationName, operationMethod, argument, false, false, null, EProgressLine.Two);
        }

        public static object DoOperation(string operationName, DoWorkEventHandler operationMethod,
                                         object argument)
        {
            return DoOperation(null, operationName, operationMethod, argument, false, false, null, EProgressLine.Two);
        }



        public static object DoOperation(IWin32Window owner, bool showInTaskbar, Icon icon, string operationName,
                                         DoWorkEventHandler operationMethod, object argument, bool isSupportAbort, EProgressLine lines)
        {
            return DoOperation(owner, operationName, operationMethod, argument, isSupportAbort, showInTaskbar, icon, lines);
        }

        public static object DoOperation(bool showInTaskbar, Icon icon, string operationName,
                                         DoWorkEventHandler operationMethod, object argument, bool isSupportAbort, EProgressLine lines)
        {
            return DoOperation(null, operationName, operationMethod, argument, isSupportAbort, showInTaskbar, icon, lines);
        }

        public static object DoOperation(IWin32Window owner, bool showInTaskbar, Icon icon, string operationName,
                                         DoWorkEventHandler operationMethod, object argument, EProgressLine lines)
        {
            return DoOperation(owner, operationName, operationMethod, argument, false, showInTaskbar, icon, lines);
        }

        public static object DoOperation(bool showInTaskbar, Icon icon, string operationName,
                                         DoWorkEventHandler operationMethod, object argument, EProgressLine lines)
        {
            return DoOperation(null, operationName, operationMethod, argument, false, showInTaskbar, icon, lines);
        }

        public static object DoOperation(IWin32Window owner, string operationName, DoWorkEventHandler operationMethod,
                                         object argument, bool isSupportAbort, EProgressLine lines)
        {
            return DoOperation(owner, operationName, operationMethod, argument, isSupportAbort, false, null, lines);
        }

        public static object DoOperation(string operationName, DoWorkEventHandler operationMethod,
                                         object argument, bool isSupportAbort, EProgressLine lines)
        {
            return DoOperation(null, operationName, operationMethod, argument, isSupportAbort, false, null, lines);
        }


        public static object DoOperation(IWin32Window owner, string operationName, DoWorkEventHandler operationMethod,
                                         object argument, EProgressLine lines)
        {
            return DoOperation(owner, operationName, operationMethod, argument, false, false, null, lines);
        }

        public static object DoOperation(string operationName, DoWorkEventHandler operationMethod,
                                         object argument, EProgressLine lines)
        {
            return DoOperation(null, operationName, operationMethod, argument, false, false, null, lines);
        }

        /// <summary>
        /// Builds a new form for each call. The DoWork handler must be attached before ShowDialog
        /// because the Load handler starts the worker. ShowDialog blocks until OperationCompleted
        /// closes the form, and then the stored result is returned; it is null after an error or an
        /// abort.
        /// </summary>
        private static object DoOperation(IWin32Window owner, string operationName, DoWorkEventHandler operationMethod,
                                  object argument,
                                  bool isSupportAbort, bool showInTaskbar, Icon icon, EProgressLine lines)
        {
            var operation = new LongOperationWorker2();
            operation._worker.DoWork += operationMethod;
            operation._argument = argument;
            operation._isSupportAbort = isSupportAbort;
            operation.Text = operationName;
            operation.ShowInTaskbar = showInTaskbar;
            operation.SetLineCount(lines);
            // A null icon keeps the form's default icon.
            if (icon != null) operation.Icon = icon;

            operation.ShowDialog(owner);

            return operation._operationResult;
        }

        #endregion public methods
    }
}
