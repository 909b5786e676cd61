using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NewHelpers;
using NewHelpers.Delegates;
using NewHelpers.Logging;
using NewHelpers.Taskbar;

namespace NewUIControls.Forms
{
	public sealed partial class LongOperationWorker : AdvancedForm
	{
		#region Constants

		private const string StrPercentage = "{0}%";

		#endregion

		#region Fields

		private TaskbarProgressBarState _currentState;
		private readonly BackgroundWorker _worker;
		private Dictionary<int, string> _informationDictionary;
		private EInformationType _informationType;
		private string _totalMessage;
		private string _currentMessage;
		/// <summary>
		/// Аргумент, подлежащий передаче в рабочий метод
		/// </summary>
		private object _argument;
		/// <summary>
		/// Результат исполнения рабочего метода
		/// </summary>
		private object _operationResult;
		/// <summary>
		/// Флаг, обозначает, выполняется ли текущая задача с известным состоянием готовности
		/// или какая то задача непонятной длительности
		/// </summary>
		private bool _infiniteCurrentProcess;

		private int _millisecondsOfHiddenWork;

		//Для реализации анимации верного ProgressBar
		private readonly Timer _animationTotalTimer;
		private DateTime _lastChangeTime;
		/// <summary>
		/// Определяет, насколько далеко продвинулся процесс исполнения на верхнем
		/// прогресс баре, не берется в расчет промежуточное значение в случае, если
		/// идет автоматическая анимация смены значения
		/// </summary>
		private int _currentProgressNumeric;
		/// <summary>
		/// Определяет, насколько далеко продвинулся процесс исполнения на нижнем
		/// прогресс баре, не берется в расчет промежуточное значение в случае, если
		/// идет автоматическая анимация смены значения
		/// </summary>
		private int _totalProgressNumeric;
		/// <summary>
		/// Определяет, насколько далеко мы должны (или уже) продвинулись на верхнем
		/// прогресс баре, может отличаться от _totalProgressNumeric только в момент
		/// срабатывания и до завершения работы анимации нижнего прогресс бара
		/// </summary>
		private int _inertialCurrentProgressNumeric;
		/// <summary>
		/// Определяет, насколько далеко мы должны (или уже) продвинулись на нижнем
		/// прогресс баре, может отличаться от _totalProgressNumeric только в момент
		/// срабатывания и до завершения работы анимации нижнего прогресс бара
		/// </summary>
		private int _inertialTotalProgressNumeric;
		/// <summary>
		/// Передает сообщения в этом типе воспринимается классом, как объединенное число
		/// сотен и единиц, которое представляет собой шаг процесса внутри шага нижнего прогресс бара
		/// </summary>
		private int _rawProgress;

		/// <summary>
		/// When false, the abort button and header close button are hidden on load, and closing is
		/// refused until the work ends.
		/// </summary>
		private bool _isSupportAbort = true;

		#endregion

		#region Ctor

		private LongOperationWorker()
		{
			InitializeComponent();
			_worker = new BackgroundWorker
			{WorkerSupportsCancellation = true, WorkerReportsProgress = true};
			_worker.RunWorkerCompleted += OperationCompleted;
			_worker.ProgressChanged += ProgressChanged;
			// The captions are static, so they must be assigned before a dialog is created; later
			// changes do not affect an open dialog.
			lblTProgress.Text = TotalProgressCaption;
			lblProgress.Text = CurrentProgressCaption;
			btnAbort.Caption = AbortCaption;
			_animationTotalTimer = new Timer();
			_animationTotalTimer.Tick += AnimationTotalTimerOnTick;
			_lastChangeTime = DateTime.Now;
		}

		#endregion

		private static string _totalProgress = string.Empty,  _currentProgress = string.Empty,
			 _currentProgressValue = string.Empty, _errorCaption = string.Empty,
			 _abortMessageCaption = string.Empty, _abortCaption = string.Empty;
		/// <summary>
		/// Прогресс процесса в целом
		/// </summary>
		public static string TotalProgressCaption
		{
			set { _totalProgress = value; }
			get { return _totalProgress; }
		}

		/// <summary>
		/// Текущий прогресс
		/// </summary>
		public static string CurrentProgressCaption
		{
			set { _currentProgress = value; }
			get { return _currentProgress; }
		}

		/// <summary>
		/// Текст текущего прогресса
		/// </summary>
		public static string CurrentProgressValueCaption
		{
			set { _currentProgressValue = value; }
			get { return _currentProgressValue; }
		}

		/// <summary>
		/// Текст ошибки
		/// </summary>
		public static string ErrorCaption
		{
			set { _errorCaption = value; }
			get { return _errorCaption; }
		}

		/// <summary>
		/// Сообщение при прерывании
		/// </summary>
		public static string AbortMessageCaption
		{
			set { _abortMessageCaption = value; }
			get { return _abortMessageCaption; }
		}

		/// <summary>
		/// Caption кнопки для прерывания
		/// </summary>
		public static string AbortCaption
		{
			set { _abortCaption = value; }
			get { return _abortCaption; }
		}


		private int _totalStep = 1;
		/// <summary>
		/// Для реализации анимации верного ProgressBar
		/// </summary>
		private void AnimationTotalTimerOnTick(object sender, EventArgs args)
		{
			bool wasChanged = false;
			// Each tick moves the shown total by _totalStep toward the target; the second check
			// snaps to the target, shows the current value that came with it and stops the timer,
			// so overshoot is never displayed.
			if (_inertialTotalProgressNumeric > _totalProgressNumeric)
			{
				_totalProgressNumeric += _totalStep;
				wasChanged = true;
			}
			if (_inertialTotalProgressNumeric <= _totalProgressNumeric)
			{
				_totalProgressNumeric = _inertialTotalProgressNumeric;
				_currentProgressNumeric = _inertialCurrentProgressNumeric;
				_animationTotalTimer.Stop();
				wasChanged = true;
			}
			if (wasChanged)
				InformAboutProgress();
		}

		/// <summary>
		/// Передает сообщения в этом типе воспринимается классом, как объединенное число
		/// сотен и единиц, которое представляет собой шаг процесса внутри шага нижнего прогресс бара
		/// </summary>
		public int RawProgress
		{
			set { _rawProgress = value; }
			get { return _rawProgress; }
		}

		/// <summary>
		/// Определяет, насколько далеко мы должны (или уже) продвинулись на верхнем
		/// прогресс баре
		/// </summary>
		public int CurrentProgress
		{
			set { _inertialCurrentProgressNumeric = value; }
			get { return _inertialCurrentProgressNumeric; }
		}

		/// <summary>
		/// Определяет, насколько далеко мы должны (или уже) продвинулись на нижнем
		/// прогресс баре
		/// </summary>
		public int TotalProgress
		{
			set { _inertialTotalProgressNumeric = value; }
			get { return _inertialTotalProgressNumeric; }
		}

		private TaskbarProgressBarState CurrentState
		{
			set
			{
				_currentState = value;
				if (EnvironmentHelper.IsRunningOnWindows7)
				{
					TaskbarManager.Instance.SetProgressState
						(_currentState, ShowInTaskbar ? this : null);
				}
			}
			get
			{
				return _currentState;
			}
		}

		/// <summary>
		/// Когда из рабочего потока поступает сообщение о прогрессе, по номеру сообщения
		/// определяется какой прогресс надо обновить - верхний или нижний
		/// </summary>
		/// <param name="sender">Рабочий поток</param>
		/// <param name="e">Объект с переданными составными данными о значении обоих ProgressBar</param>
		private void ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// ProgressPercentage packs both bars into one number: hundreds are the total step
			// (0..10), the remainder is the current percent. Example: 347 gives total 3 (shown as
			// 30%) and current 47. Values -1 and -2 switch the current bar between Marquee and
			// Blocks; 0 and anything outside these ranges is ignored.
			_rawProgress = e.ProgressPercentage;
			//Если интерпретировать ProgressPercentage = сумма верхний прогресс*100 + нижний прогресс
			//(т.о. итоговое число не должно превышать 1 000)
			if (e.ProgressPercentage > 0 && e.ProgressPercentage <= 1000)
			{
				// For 1000 the quotient is 10 and the remainder 0, so the next check forces the
				// current bar to 100 instead of 0 when the total reaches 100%.
				var totalProgress = Math.DivRem(e.ProgressPercentage, 100, out int currentProgress);
				//Это условие есть в случае достижения верхнего ProgressBar в 100%
				//Чтобы выводилось корректное значение
				if (totalProgress == 10)
					currentProgress = 100;
				ChangeProgress(totalProgress, currentProgress);
			}
			//Если dProgressPercentage равняется -1, 1 ProgressBar устанавливается в режим Style = Marquee
			else if (e.ProgressPercentage == -1)
				SetStyleForCurrentProcess(true);
			//Если dProgressPercentage равняется -2, 1 ProgressBar устанавливается в режим Style = Blocks
			else if (e.ProgressPercentage == -2)
				SetStyleForCurrentProcess(false);
		}

		/// <summary>
		/// Устанавливает верхний <see cref="ProgressBar" /> в режим
		/// бесконечной задачи или обычной задачи
		/// </summary>
		/// <param name="isInfinite">Необходимо сделать верхний ProgressBar бесконечным?</param>
		private void SetStyleForCurrentProcess(bool isInfinite)
		{
			//Если надо сделать бесконечным
			if (isInfinite)
			{
				//Если он бесконечный уже - не делаем ничего
				if (pbCurrent.Style != ProgressBarStyle.Marquee)
				{
					//Иначе делаем его бесконечным
					pbCurrent.Style = ProgressBarStyle.Marquee;
					lblCurrentTaskPercent.Visible = false;
					lblCurrentProgress.Text = _currentProgressValue;
				}
			}
			//Если надо сделать норм
			else
			{
				//Если он норм уже - не делаем ничего
				if (pbCurrent.Style != ProgressBarStyle.Blocks)
				{
					//Иначе делаем ee нормальным
					pbCurrent.Style = ProgressBarStyle.Blocks;
					lblCurrentTaskPercent.Visible = true;
					lblCurrentProgress.Text = String.Empty;
				}
			}
		}

		private void InformAboutAborting()
		{
			lblTotalProgress.Text = _abortMessageCaption;
			lblCurrentProgress.Text = String.Empty;
		}

		private void ForceInertialsToBeEqual()
		{
			if (_inertialTotalProgressNumeric != _totalProgressNumeric)
			{
				_currentProgressNumeric = _inertialCurrentProgressNumeric;
				_totalProgressNumeric = _inertialTotalProgressNumeric;
				InformAboutProgress();
			}
		}

		private bool _isShowAnimation = true;
		/// <summary>
		/// Делает progress bar'ы основанными на прямом отображении (моментально) или с анимацией
		/// </summary>
		public bool IsShowAnimation
		{
			get { return _isShowAnimation; }
			set { _isShowAnimation = value; }
		}

		private void ChangeProgress(int totalProgress, int currentProgress)
		{
			//Входные данные верхнего значения приходят в диапазоне 0..10,
			//переводим их в диапазон 0..100
			totalProgress *= 10;

			if (IsShowAnimation)
			{
				//Если требуемое значение totalProgress не равно фактическому
				if (_inertialTotalProgressNumeric != totalProgress)
				{
					//Выравниваем значения в случае, если они не равны (чтобы пропорция шагов была верна)
					ForceInertialsToBeEqual();
				}
				//Устанавливаем инерциальное значение прокручивания
				_inertialTotalProgressNumeric = totalProgress;
				//Устанавливаем инерциальное значение прокручивания
				_inertialCurrentProgressNumeric = currentProgress;
				//Если прокручивание имеет место, запускаем таймер анимации
				if (_inertialTotalProgressNumeric != _totalProgressNumeric)
				{
					var currentTime = DateTime.Now;
					var deltaTime = currentTime.Subtract(_lastChangeTime);
					// The interval spreads the remaining distance over the time the previous
					// change took, so the animation lasts roughly as long as the last step.
					// Example: 900 ms since the last change, moving from 20 to 30 with step 1
					// gives 900 / (10 - 3) = 128 ms per tick. When the difference is exactly 3 the
					// divisor is zero and the double division yields infinity or NaN, which the
					// cast turns into a value the next check clamps to 1.
					int newInterval = (int)(deltaTime.TotalMilliseconds / (_inertialTotalProgressNumeric - _totalProgressNumeric - 3) * _totalStep);
					// Timer.Interval rejects values below 1, so short or negative results are
					// clamped.
					if (newInterval <= 0)
						newInterval = 1;
					_animationTotalTimer.Interval = newInterval;
					_animationTotalTimer.Start();
					_lastChangeTime = DateTime.Now;
				}
				else
				{
					// Only the total bar is animated: within the same total step the current value
					// is shown at once.
					_currentProgressNumeric = currentProgress;
					InformAboutProgress();
				}
			}
			else
			{
				//Устанавливаем верхнее значение
				_totalProgressNumeric = totalProgress;
				//Устанавливаем нижнее значение
				_currentProgressNumeric = currentProgress;
				InformAboutProgress();
			}
		}

		private void InformAboutProgress()
		{
			InformAboutProgress(_totalProgressNumeric, _currentProgressNumeric);
		}

		/// <summary>
		/// Отображает состояние прогресса на форме
		/// </summary>
		private void InformAboutProgress(int totalProgress, int currentProgress)
		{
			//Устанавливаем стиль текущей задачи
			SetStyleForCurrentProcess(_infiniteCurrentProcess);

			//If задачи с информацией
			if (_informationType != EInformationType.None)
			{
				int totalProgressReal = totalProgress;
				//Если она подробная
				if (_informationType == EInformationType.Details)
				{
					//Если в словаре есть сообщение для верхнего значения
					if (_informationDictionary.ContainsKey(totalProgressReal))
						lblTotalProgress.Text = _informationDictionary[totalProgressReal];
					//Если в словаре есть сообщение для текущего значения
					var dict_index = totalProgressReal * 100 + currentProgress;
					if (_informationDictionary.ContainsKey(dict_index))
						//Получить это сложенное сообщение по двойному индексу
						lblCurrentProgress.Text = _informationDictionary[dict_index];
				}
				//Если задача простая (без подробностей)
				else
				{
					//Если задача не бесконечная, выводим текст текущей задачи
					if ((!_infiniteCurrentProcess) && (!lblCurrentProgress.Text.Equals(_currentMessage)))
						lblCurrentProgress.Text = _currentMessage;
					//Выводим сообщения общей задачи
					if (!lblTotalProgress.Text.Equals(_totalMessage))
						lblTotalProgress.Text = _totalMessage;
				}
			}
			// currentProgress goes straight into pbCurrent.Value, whose default range is 0..100;
			// ProgressChanged keeps the remainder within 0..99 or forces 100.
			lblCurrentTaskPercent.Text = String.Format(StrPercentage, currentProgress);

			pbCurrent.Value = currentProgress;

			var sTotalProgress = String.Format(StrPercentage, totalProgress);
			// The total bar and taskbar are only touched when the percent text changes, which
			// avoids repeated taskbar calls on every current-step update.
			if (!lblTotalTaskPercent.Text.Equals(sTotalProgress))
			{
				try
				{//Не всегда можно получить доступ к таскбару
					// The taskbar value is only pushed forward and only in the Normal state, so it
					// is not overwritten after NoProgress is set on completion or abort.
					if (pbTotal.Value < totalProgress &&
					EnvironmentHelper.IsRunningOnWindows7 &&
					_currentState == TaskbarProgressBarState.Normal)
					TaskbarManager.Instance.SetProgressValue(totalProgress,
						pbTotal.Maximum, ShowInTaskbar ? this : null);
				}
				catch (Exception e)
				{
					Console.WriteLine(e);
				}

				pbTotal.Value = totalProgress;
				lblTotalTaskPercent.Text = sTotalProgress;
			}
		}

		/// <summary>
		/// Данный метод вызывается, когда рабочий метод заканчивает работу:
		/// 1. Все данные о работе успешно получены и хранятся в локальных переменных
		/// </summary>
		/// <param name="sender">Рабочий поток</param>
		/// <param name="e">Параметры ошибки в случае ошибки в рабочем методе</param>
		private void OperationCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Taskbar progress is cleared before any error box is shown so the taskbar does not
			// keep showing progress behind the message.
			CurrentState = TaskbarProgressBarState.NoProgress;

			// On error or abort the result stays null (a cancelled run has no e.Result to read), and
			// the dialog still closes with OK, so callers see null for these and a null result.
			if (e.Error != null)
			{
				new MessageBoxEx(e.Error.Message, MessageBoxButtons.OK)
				{
					Icon = MessageBoxExIcon.Error, Caption =
						ErrorCaption
				}.ShowDialog();
			}
			else if (!e.Cancelled)
			{
				_operationResult = e.Result;
			}
			// Closing here passes through OnFormClosing; the worker is no longer busy at this
			// point, so the close is not cancelled.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void LongOperationWorker_Load(object sender, EventArgs e)
		{
			btnAbort.Visible = _isSupportAbort;
			advancedFormHeader.IsVisibleClose = _isSupportAbort;
			StartExecution();
		}

		/// <summary>
		/// Производит запуск исполнения заданного метода
		/// </summary>
		private void StartExecution()
		{
			// ChangeProgress(0, 0) with animation sets targets to zero without starting the timer,
			// so the explicit InformAboutProgress call is needed to draw the initial state.
			ChangeProgress(0, 0);
			InformAboutProgress();
			StartWork();
		}

		private void StartWork()
		{
			CurrentState = TaskbarProgressBarState.Normal;
			// The worker receives this form in its argument so the work method can call
			// SendProgress, SendMessage* and InvokeDelegate on it.
			_worker.RunWorkerAsync(new LongOperationWorkerArgs(_argument, this));
		}

		/// <summary>
		/// Abort current operation (if it is exists)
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

		private void btnAbort_Click(object sender, EventArgs e)
		{
			CancelOperation();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// While the worker runs, closing is always refused; with abort allowed it also
			// requests cancellation, and the form then closes from OperationCompleted.
			if (_worker.IsBusy)
			{
				if (_isSupportAbort)
					btnAbort.PerformClick();
				e.Cancel = true;
			}

			CurrentState = TaskbarProgressBarState.NoProgress;

			base.OnFormClosing(e);
		}

		public object InvokeDelegate(Delegate method, params object[] args)
		{
			return InvokeDelegate(method, false, args);
		}

		public object InvokeDelegate(Delegate method, bool isHideWorkerWindow, params object[] args)
		{
			// Called from the worker thread, the delegate is marshalled to the UI thread and the
			// worker blocks until it returns, so the method may show its own UI.
			if (InvokeRequired)
				return Invoke(new Generic<object, Delegate, bool, object[]>(InvokeDelegate), method, isHideWorkerWindow, args);

			// Hiding lets the invoked method show windows without the modal progress dialog
			// covering them; activating the owner first keeps focus from leaving the application.
			if (isHideWorkerWindow)
			{
				if (Owner != null)
					Owner.Activate();
				Hide();
			}
			//Running action
			var operationResult = method.DynamicInvoke(args);
			// The form is shown again only if it is still hidden, in case the invoked method
			// already made it visible.
			if (isHideWorkerWindow && (!Visible))
				Show(Owner);
			return operationResult;
		}
		private delegate void InvokeProgressCurrent(int currentValue, int currentMaxValue);

		public void SendProgress(int currentValue, int currentMaxValue)
		{
			if (InvokeRequired)
				Invoke(new InvokeProgressCurrent(SendProgress), new object[] { currentValue, currentMaxValue });
			else
				SendProgress(pbTotal.Value, pbTotal.Maximum, currentValue, currentMaxValue);
		}

		private delegate void InvokeProgressTotal(int totalValue, int totalMaxValue, int currentValue,
											   int currentMaxValue);

		public void SendProgress(int totalValue, int totalMaxValue, int currentValue, int currentMaxValue)
		{
			if (InvokeRequired)
				Invoke(new InvokeProgressTotal(SendProgress),
					   new object[] { totalValue, totalMaxValue, currentValue, currentMaxValue });
			else
			{
				// Values above their maximum throw only in debug mode; otherwise they are clamped
				// so the ProgressBar does not throw. A maximum of zero makes the percent division
				// produce NaN or infinity.
				if (totalValue > totalMaxValue)
				{
					if (LogWriter.IsDebugMode)
						throw new ArgumentOutOfRangeException("totalValue");

					totalValue = totalMaxValue;
				}

				if (currentValue > currentMaxValue)
				{
					if (LogWriter.IsDebugMode)
						throw new ArgumentOutOfRangeException("currentValue");

					currentValue = currentMaxValue;
				}

				// Maximum is set before Value, because setting a Value above the old Maximum would
				// throw.
				pbTotal.Maximum = totalMaxValue;
				pbTotal.Value = totalValue;
				lblTotalTaskPercent.Text = String.Format(StrPercentage, (int)((float)totalValue / totalMaxValue * 100));

				if (EnvironmentHelper.IsRunningOnWindows7 && _currentState == TaskbarProgressBarState.Normal)
					TaskbarManager.Instance.SetProgressValue(totalValue, totalMaxValue, ShowInTaskbar ? this : null);

				pbCurrent.Maximum = currentMaxValue;
				pbCurrent.Value = currentValue;
				lblCurrentTaskPercent.Text = String.Format(StrPercentage, (int)((float)currentValue / currentMaxValue * 100));
			}
		}

		/// <summary>
		/// Показывать/прятать кнопку прерывания
		/// </summary>
		public bool IsAbortVisible
		{
			get { return btnAbort.Visible; }
			set
			{
				if (InvokeRequired)
				{
					BeginInvoke(new VoidVoid(() => btnAbort.Visible = value));
				}
				else
					btnAbort.Visible = value;
			}
		}

		public int TotalProgressCurrent { get { return pbTotal.Value; } }
		public int TotalProgressMaximum { get { return pbTotal.Maximum; } }
		public int CurrentProgressCurrent { get { return pbCurrent.Value; } }
		public int CurrentProgressMaximum { get { return pbCurrent.Maximum; } }

		private delegate void InvokeMessage(string message);
		/// <summary>
		/// Показывает/убирает дополнительное внимательное сообщение
		/// </summary>
		/// <param name="message">Сообщение или <see cref="String.Empty"/> если мы не хотим этого сообщения</param>
		public void SendAttentionMessage(string message)
		{
			if (InvokeRequired)
			{
				Invoke(new InvokeMessage(SendAttentionMessage), new object[] { message });
			}
			else
			{
				// Null or empty hides the attention line; the form grows by 26 pixels (166 to 192)
				// and the abort button moves down by the same amount so the message fits above it.
				if (String.IsNullOrEmpty(message))
				{
					if (lbAttentionMessage.Visible)
					{
						lbAttentionMessage.Visible = false;
						Size = new Size(Size.Width, 166);
						btnAbort.Location = new Point(btnAbort.Location.X, 110);
					}
				}
				else
				{
					// Resizing happens only on a visibility change, so repeated messages just
					// replace the text.
					if (!lbAttentionMessage.Visible)
					{
						btnAbort.Location = new Point(btnAbort.Location.X, 136);
						Size = new Size(Size.Width, 192);
						lbAttentionMessage.Visible = true;
					}
					lbAttentionMessage.Text = message;
				}
			}
		}

		public void SendMessageTotal(string message)
		{
			if (InvokeRequired)
			{
				Invoke(new InvokeMessage(SendMessageTotal), new object[] { message });
			}
			else
			{
				lblTotalProgress.Text = message;
				// An empty message here switches the current bar to Marquee, and any text switches
				// it back to Blocks.
				if (String.IsNullOrEmpty(message))
					pbCurrent.Style = ProgressBarStyle.Marquee;
				else
					pbCurrent.Style = ProgressBarStyle.Blocks;
			}
		}

		public void SendMessageCurrent(string message)
		{
			if (InvokeRequired)
			{
				Invoke(new InvokeMessage(SendMessageCurrent), new object[] { message });
			}
			else
			{
				lblCurrentProgress.Text = message;
				if (String.IsNullOrEmpty(message))
					pbCurrent.Style = ProgressBarStyle.Marquee;
				else
					pbCurrent.Style = ProgressBarStyle.Blocks;
			}
		}


		#region static

		/// <summary>
		/// Представляет собой объект, передающийся в рабочий поток.
		/// </summary>
		public class LongOperationWorkerArgs
		{
			private readonly object _arguments;
			private readonly LongOperationWorker _owner;

			public LongOperationWorkerArgs(object arguments, LongOperationWorker owner)
			{
				_arguments = arguments;
				_owner = owner;
			}

			public object Arguments
			{
				get { return _arguments; }
			}

			public LongOperationWorker Owner
			{
				get { return _owner; }
			}
		}

		private enum EInformationType
		{
			None,
			OnlyCommon,
			Details
		}


		public static object DoOperation(IWin32Window owner, bool showInTaskbar, Icon icon, string operationName, DoWorkEventHandler operationMethod, object argument, bool isSupportAbort, string totalMessage, string currentMessage)
		{
			// With an empty currentMessage the current bar starts in Marquee mode.
			return DoOperation(owner, operationName, operationMethod, argument, isSupportAbort,
							   EInformationType.OnlyCommon, new Dictionary<int, string>(),
							   totalMessage, currentMessage, String.IsNullOrEmpty(currentMessage),
							   showInTaskbar, icon);
		}

		public static object DoOperation(bool showInTaskbar, Icon icon, string operationName, DoWorkEventHandler operationMethod, object argument, bool isSupportAbort, string totalMessage, string currentMessage)
		{
			return DoOperation(null, operationName, operationMethod, argument, isSupportAbort, EInformationType.OnlyCommon, new Dictionary<int, string>(),
							   totalMessage, currentMessage, String.IsNullOrEmpty(currentMessage), showInTaskbar, icon);
		}

		public static object DoOperation(IWin32Window owner, bool showInTaskbar, Icon icon, string operationName, DoWorkEventHandler operationMethod, object argument, bool isSupportAbort, Dictionary<int, string> informationDictionary)
		{
			return DoOperation(owner, operationName, operationMethod, argument, isSupportAbort, EInformationType.Details, informationDictionary,
							   String.Empty, String.Empty, false, showInTaskbar, icon);
		}

		public static object DoOperation(bool showInTaskbar, Icon icon, string operationName, DoWorkEventHandler operationMethod, object argument, bool isSupportAbort, Dictionary<int, string> informationDictionary)
		{
			return DoOperation(null, operationName, operationMethod, argument, isSupportAbort, EInformationType.Details, informationDictionary,
							   String.Empty, String.Empty, false, showInTaskbar, icon);
		}

		public static object DoOperation(IWin32Window owner, bool showInTaskbar, Icon icon, string operationName, DoWorkEventHandler operationMethod, object argument, bool isSupportAbort)
		{
			return DoOperation(owner, operationName, operationMethod, argument, isSupportAbort, EInformationType.None,
							   new Dictionary<int, string>(), String.Empty, String.Empty, false,
							   showInTaskbar, icon);
		}

		public static object DoOperation(bool showInTaskbar, Icon icon, string operationName, DoWorkEventHandler operationMethod, object argument, bool isSupportAbort)
		{
			return DoOperation(null, operationName, operationMethod, argument, isSupportAbort, EInformationType.None,
							   new Dictionary<int, string>(), String.Empty, String.Empty, false,
							   showInTaskbar, icon);
		}

		public static object DoOperation(IWin32Window owner, bool showInTaskbar, Icon icon, string operationName, DoWorkEventHandler operationMethod, object argument)
		{
			return DoOperation(owner, operationName, operationMethod, argument, false, EInformationType.None,
							   new Dictionary<int, string>(), String.Empty, String.Empty, false,
							   showInTaskbar, icon);
		}

		public static object DoOperation(bool showInTaskbar, Icon icon, string operationName, DoWorkEventHandler operationMethod, object argument)
		{
			return DoOperation(null, operationName, operationMethod, argument, false, EInformationType.None,
							   new Dictionary<int, string>(), String.Empty, String.Empty, false,
							   showInTaskbar, icon);
		}

		public static object DoOperation(IWin32Window owner, string operationName, DoWorkEventHandler operationMethod, object argument, bool isSupportAbort, string totalMessage, string currentMessage)
		{
			return DoOperation(owner, operationName, operationMethod, argument, isSupportAbort,
							   EInformationType.OnlyCommon, new Dictionary<int, string>(),
							   totalMessage, currentMessage, String.IsNullOrEmpty(currentMessage),
							   false, null);
		}

		public static object DoOperation(string operationName, DoWorkEventHandler operationMethod, object argument, bool isSupportAbort, string totalMessage, string currentMessage)
		{
			return DoOperation(null, operationName, operationMethod, argument, isSupportAbort, EInformationType.OnlyCommon, new Dictionary<int, string>(),
							   totalMessage, currentMessage, String.IsNullOrEmpty(currentMessage), false, null);
		}

		public static object DoOperation(IWin32Window owner, string operationName, DoWorkEventHandler operationMethod, object argument, bool isSupportAbort, Dictionary<int, string> informationDictionary)
		{
			return DoOperation(owner, operationName, operationMethod, argument, isSupportAbort, EInformationType.Details, informationDictionary,
							   String.Empty, String.Empty, false, false, null);
		}

		public static object DoOperation(string operationName, DoWorkEventHandler operationMethod, object argument, bool isSupportAbort, Dictionary<int, string> informationDictionary)
		{
			return DoOperation(null, operationName, operationMethod, argument, isSupportAbort, EInformationType.Details, informationDictionary,
							   String.Empty, String.Empty, false, false, null);
		}

		public static object DoOperation(IWin32Window owner, string operationName, DoWorkEventHandler operationMethod, object argument, bool isSupportAbort)
		{
			return DoOperation(owner, operationName, operationMethod, argument, isSupportAbort, EInformationType.None,
							   new Dictionary<int, string>(), String.Empty, String.Empty, false,
							   false, null);
		}

		public static object DoOperation(string operationName, DoWorkEventHandler operationMethod, object argument, bool isSupportAbort)
		{
			return DoOperation(null, operationName, operationMethod, argument, isSupportAbort, EInformationType.None,
							   new Dictionary<int, string>(), String.Empty, String.Empty, false,
							   false, null);
		}

		public static object DoOperation(IWin32Window owner, string operationName, DoWorkEventHandler operationMethod, object argument)
		{
			return DoOperation(owner, operationName, operationMethod, argument, false, EInformationType.None,
							   new Dictionary<int, string>(), String.Empty, String.Empty, false,
							   false, null);
		}

		public static object DoOperation(string operationName, DoWorkEventHandler operationMethod, object argument)
		{
			return DoOperation(null, operationName, operationMethod, argument, false, EInformationType.None,
							   new Dictionary<int, string>(), String.Empty, String.Empty, false,
							   false, null);
		}

		private static object DoOperation(IWin32Window owner, string operationName, DoWorkEventHandler operationMethod,
										  object argument, bool isSupportAbort, EInformationType infoType, Dictionary<int, string> informationDictionary,
										  string totalMessage, string currentMessage, bool infiniteCurrentProcess, bool showInTaskbar, Icon icon)
		{
			return DoOperation(owner, operationName, operationMethod, argument, isSupportAbort, infoType, informationDictionary, totalMessage, currentMessage, infiniteCurrentProcess, 0,
				showInTaskbar, icon);
		}

		/// <summary>
		/// Every public overload ends here. The dialog is modal and its result is returned only
		/// after the worker has finished and the form has closed; a cancelled or failed run returns
		/// null.
		/// </summary>
		private static object DoOperation(IWin32Window owner, string operationName, DoWorkEventHandler operationMethod, object argument, bool isSupportAbort, EInformationType infoType, Dictionary<int, string> informationDictionary,
										  string totalMessage, string currentMessage, bool infiniteCurrentProcess, int millisecondsOfHiddenWork, bool showInTaskbar, Icon icon)
		{
			var worker = new LongOperationWorker();
			// The caller's method runs on the BackgroundWorker thread; its e.Argument is a
			// LongOperationWorkerArgs wrapping the argument and this form, and e.Result becomes
			// the return value.
			worker._worker.DoWork += operationMethod;
			worker._informationDictionary = informationDictionary;
			worker._informationType = infoType;
			worker._totalMessage = totalMessage;
			worker._currentMessage = currentMessage;
			worker._argument = argument;
			worker._isSupportAbort = isSupportAbort;
			worker._infiniteCurrentProcess = infiniteCurrentProcess;
			worker.Text = operationName;
			worker._millisecondsOfHiddenWork = millisecondsOfHiddenWork;
			worker.ShowInTaskbar = showInTaskbar;

			if (icon != null)
				worker.Icon = icon;

			worker.ShowDialog(owner);

			return worker._operationResult;
		}
		#endregion
	}
}
