// Stand-in for DirectShow (DirectShowLib), which this machine lacks: one filter graph object that
// reads the length and video size of a file through TagLibSharp, plays it on a clock, queues the
// graph events and keeps what the player sets. It decodes, shows and sounds nothing.
namespace DirectShowLib
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Threading;
	using System.Windows.Forms;

	public class FilterGraph : IGraphBuilder, IMediaControl, IMediaSeeking, IMediaEventEx, IMediaEventSink, IBasicAudio, IBasicVideo2, IVideoWindow
	{
		#region private fields ...

		private const int S_OK = 0;
		private const int E_NOTIMPL = unchecked((int)0x80004001);
		private const int E_NOINTERFACE = unchecked((int)0x80004002);
		private const int E_ABORT = unchecked((int)0x80004004);
		private const int E_INVALIDARG = unchecked((int)0x80070057);
		private const int VFW_E_UNSUPPORTED_STREAM = unchecked((int)0x80040265);

		/// <summary>
		/// TIME_FORMAT_MEDIA_TIME: positions in units of 100 ns, the unit of TimeSpan ticks.
		/// </summary>
		private static readonly Guid TimeFormatMediaTime = new Guid(0x7b785574, 0x8c82, 0x11cf, 0xbc, 0x0c, 0x00, 0xaa, 0x00, 0xac, 0x74, 0xf6);

		private readonly object _lock = new object();
		private readonly Stopwatch _clock = new Stopwatch();
		private readonly System.Threading.Timer _completeTimer;
		private readonly Queue<KeyValuePair<EventCode, IntPtr[]>> _events = new Queue<KeyValuePair<EventCode, IntPtr[]>>();

		private long _duration;
		private long _startPosition;
		private bool _hasVideo;
		private int _videoWidth;
		private int _videoHeight;
		private int _volume;

		private IntPtr _notifyWindow;
		private int _notifyMessage;
		private IntPtr _notifyInstanceData;

		private OABool _visible;
		private IntPtr _owner;
		private WindowStyle _windowStyle;
		private OABool _foreground;
		private IntPtr _messageDrain;
		private int _borderColor;
		private int[] _windowPosition = new int[4];

		#endregion

		public FilterGraph()
		{
			_completeTimer = new System.Threading.Timer(CompleteTimerElapsed);
		}

		#region IGraphBuilder

		/// <summary>
		/// Reads the duration and the video size of the file; a file TagLibSharp can't read gives
		/// VFW_E_UNSUPPORTED_STREAM.
		/// </summary>
		public int RenderFile(string lpcwstrFile, string lpcwstrPlayList)
		{
			try
			{
				using (TagLib.File media = TagLib.File.Create(lpcwstrFile))
				{
					lock (_lock)
					{
						_duration = media.Properties.Duration.Ticks;
						_hasVideo = (media.Properties.MediaTypes & TagLib.MediaTypes.Video) != 0;
						_videoWidth = media.Properties.VideoWidth;
						_videoHeight = media.Properties.VideoHeight;
					}
				}
			}
			catch (Exception)
			{
				return VFW_E_UNSUPPORTED_STREAM;
			}

			return S_OK;
		}

		public int AddSourceFilter(string lpcwstrFileName, string lpcwstrFilterName, out IBaseFilter ppFilter)
		{
			ppFilter = null;
			return E_NOTIMPL;
		}

		public int AddFilter(IBaseFilter pFilter, string pName)
		{
			return E_NOTIMPL;
		}

		#endregion

		#region IMediaControl

		/// <summary>
		/// Starts the clock from the held position; EC_COMPLETE is queued when it reaches the end.
		/// </summary>
		public int Run()
		{
			lock (_lock)
			{
				if (!_clock.IsRunning)
				{
					_clock.Restart();
					ScheduleComplete();
				}
			}
			return S_OK;
		}

		public int Pause()
		{
			HoldClock();
			return S_OK;
		}

		public int Stop()
		{
			HoldClock();
			return S_OK;
		}

		#endregion

		#region IMediaSeeking

		public int GetTimeFormat(out Guid pFormat)
		{
			pFormat = TimeFormatMediaTime;
			return S_OK;
		}

		public int GetDuration(out long pDuration)
		{
			pDuration = _duration;
			return S_OK;
		}

		public int GetPositions(out long pCurrent, out long pStop)
		{
			lock (_lock)
			{
				pCurrent = CurrentPosition();
			}
			pStop = _duration;
			return S_OK;
		}

		/// <summary>
		/// Only AbsolutePositioning of the current position moves the clock; the stop position stays
		/// the end of the media.
		/// </summary>
		public int SetPositions(DsLong pCurrent, AMSeekingSeekingFlags dwCurrentFlags, DsLong pStop, AMSeekingSeekingFlags dwStopFlags)
		{
			if ((dwCurrentFlags & AMSeekingSeekingFlags.AbsolutePositioning) == 0)
				return S_OK;

			lock (_lock)
			{
				_startPosition = Math.Max(0, Math.Min(pCurrent.ToInt64(), _duration));
				if (_clock.IsRunning)
				{
					_clock.Restart();
					ScheduleComplete();
				}
			}
			return S_OK;
		}

		/// <summary>
		/// The graph knows media time alone, so a conversion hands the value back unchanged.
		/// </summary>
		public int ConvertTimeFormat(out long pTarget, DsGuid pTargetFormat, long source, DsGuid pSourceFormat)
		{
			pTarget = source;
			return S_OK;
		}

		#endregion

		#region IMediaEventEx, IMediaEventSink

		/// <summary>
		/// Hands out the oldest queued event, waiting up to msTimeout for one; E_ABORT when none is
		/// left.
		/// </summary>
		public int GetEvent(out EventCode lEventCode, out IntPtr lParam1, out IntPtr lParam2, int msTimeout)
		{
			lock (_lock)
			{
				if ((_events.Count == 0) && (msTimeout != 0))
					Monitor.Wait(_lock, msTimeout);

				if (_events.Count == 0)
				{
					lEventCode = 0;
					lParam1 = lParam2 = IntPtr.Zero;
					return E_ABORT;
				}

				var graphEvent = _events.Dequeue();
				lEventCode = graphEvent.Key;
				lParam1 = graphEvent.Value[0];
				lParam2 = graphEvent.Value[1];
			}
			return S_OK;
		}

		public int FreeEventParams(EventCode lEvCode, IntPtr lParam1, IntPtr lParam2)
		{
			return S_OK;
		}

		/// <summary>
		/// Each queued event posts lMsg to hwnd, with lInstanceData as its lParam; IntPtr.Zero stops
		/// the posting.
		/// </summary>
		public int SetNotifyWindow(IntPtr hwnd, int lMsg, IntPtr lInstanceData)
		{
			lock (_lock)
			{
				_notifyWindow = hwnd;
				_notifyMessage = lMsg;
				_notifyInstanceData = lInstanceData;
			}
			return S_OK;
		}

		public int Notify(EventCode evCode, IntPtr EventParam1, IntPtr EventParam2)
		{
			QueueEvent(evCode, EventParam1, EventParam2);
			return S_OK;
		}

		#endregion

		#region IBasicAudio

		/// <summary>
		/// Takes an attenuation from -10000 (silence) to 0 (full volume); other values give
		/// E_INVALIDARG and leave the volume unchanged.
		/// </summary>
		public int put_Volume(int lVolume)
		{
			if ((lVolume < -10000) || (lVolume > 0))
				return E_INVALIDARG;

			_volume = lVolume;
			return S_OK;
		}

		public int get_Volume(out int plVolume)
		{
			plVolume = _volume;
			return S_OK;
		}

		#endregion

		#region IBasicVideo2

		public int get_VideoWidth(out int pVideoWidth)
		{
			pVideoWidth = _videoWidth;
			return _hasVideo ? S_OK : E_NOINTERFACE;
		}

		public int get_VideoHeight(out int pVideoHeight)
		{
			pVideoHeight = _videoHeight;
			return _hasVideo ? S_OK : E_NOINTERFACE;
		}

		#endregion

		#region IVideoWindow

		public int put_Visible(OABool Visible)
		{
			_visible = Visible;
			return S_OK;
		}

		public int get_Visible(out OABool pVisible)
		{
			pVisible = _visible;
			return S_OK;
		}

		public int put_Owner(IntPtr Owner)
		{
			_owner = Owner;
			return S_OK;
		}

		public int put_WindowStyle(WindowStyle WindowStyle)
		{
			_windowStyle = WindowStyle;
			return S_OK;
		}

		public int SetWindowForeground(OABool Focus)
		{
			_foreground = Focus;
			return S_OK;
		}

		public int put_MessageDrain(IntPtr Drain)
		{
			_messageDrain = Drain;
			return S_OK;
		}

		public int put_BorderColor(int Color)
		{
			_borderColor = Color;
			return S_OK;
		}

		/// <summary>
		/// The stand-in has no window of its own that an owner message could change.
		/// </summary>
		public int NotifyOwnerMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
		{
			return S_OK;
		}

		public int SetWindowPosition(int Left, int Top, int Width, int Height)
		{
			_windowPosition = new[] { Left, Top, Width, Height };
			return S_OK;
		}

		public int GetWindowPosition(out int pLeft, out int pTop, out int pWidth, out int pHeight)
		{
			int[] position = _windowPosition;
			pLeft = position[0];
			pTop = position[1];
			pWidth = position[2];
			pHeight = position[3];
			return S_OK;
		}

		#endregion

		#region private methods ...

		/// <summary>
		/// The clock's time since the last start or seek, added to the position it started from,
		/// never past the duration. Called under the lock.
		/// </summary>
		private long CurrentPosition()
		{
			return Math.Min(_startPosition + _clock.Elapsed.Ticks, _duration);
		}

		private void HoldClock()
		{
			lock (_lock)
			{
				_startPosition = CurrentPosition();
				_clock.Reset();
				_completeTimer.Change(Timeout.Infinite, Timeout.Infinite);
			}
		}

		/// <summary>
		/// Sets the timer to the time left to the end. Called under the lock.
		/// </summary>
		private void ScheduleComplete()
		{
			_completeTimer.Change(TimeSpan.FromTicks(_duration - CurrentPosition()), Timeout.InfiniteTimeSpan);
		}

		private void CompleteTimerElapsed(object state)
		{
			lock (_lock)
			{
				if (!_clock.IsRunning)
					return;
				// The timer may run a little ahead of the clock; then it waits for the rest.
				if (CurrentPosition() < _duration)
				{
					ScheduleComplete();
					return;
				}
			}
			QueueEvent(EventCode.Complete, IntPtr.Zero, IntPtr.Zero);
		}

		/// <summary>
		/// Queues the event and, as DirectShow posts its notify message, has the notify window's
		/// message handling receive that message on the window's own thread.
		/// </summary>
		private void QueueEvent(EventCode code, IntPtr param1, IntPtr param2)
		{
			Message message;
			lock (_lock)
			{
				_events.Enqueue(new KeyValuePair<EventCode, IntPtr[]>(code, new[] { param1, param2 }));
				Monitor.PulseAll(_lock);
				message = Message.Create(_notifyWindow, _notifyMessage, IntPtr.Zero, _notifyInstanceData);
			}

			Control window = (message.HWnd == IntPtr.Zero) ? null : Control.FromHandle(message.HWnd);
			if ((window == null) || !window.IsHandleCreated)
				return;
			window.BeginInvoke(new MethodInvoker(() => window.WindowTarget.OnMessage(ref message)));
		}

		#endregion
	}
}
