/*
 * Holds the WinForms control that shows video and the zoom mode, and passes control events and
 * window messages to a subclass that drives the real video window. Assigning OutputControl resets
 * the video, moves the Resize and BackColorChanged handlers to the new control and calls
 * InitVideo. Setting ZoomMode re-lays the window. ProcessMessage drains the graph's event queue on
 * message 1037 and hands other messages, except 2, to NotifyOwnerMessage under the shared lock.
 */
namespace MediaPlayer.DirectShow
{
	#region usings ...

	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using DirectShowLib;

	#endregion

	/// <summary>
	/// Class for Video Playback Managing.
	/// </summary>
	public abstract class MediaPlayerVideoBase : IMediaPlayerVideo, IDisposable
	{
		#region private fields ...

		private Control _outputControl;
		private EZoomMode _zoomMode = EZoomMode.Original;
		private Point _sourceLocation;
		private Size _sourceSize;
		private bool _disposed;
		private readonly object _lock = new object();
		/// <summary>
		/// Set by subclasses; HandleGraphEvent does nothing while it is null.
		/// </summary>
		protected IMediaEventEx _mediaEventEx;
		private bool _isValid;

		#endregion

		protected MediaPlayerVideoBase(bool isValid)
		{
			_isValid = isValid;
		}

		#region properties ...

		public Size SourceSize
		{
			get { return _sourceSize; }
			protected set { _sourceSize = value; }
		}

		public Point SourceLocation
		{
			get { return _sourceLocation; }
			protected set { _sourceLocation = value; }
		}

		public Control OutputControl
		{
			get { return _outputControl; }
			set
			{
				// The old control is released from the video before the handlers move, and
				// InitVideo runs only after the new handlers are attached.
				ResetVideo();
				if (_outputControl != null)
				{
					_outputControl.Resize -= OutputControlOnResize;
					_outputControl.BackColorChanged -= OutputControlOnBackColorChanged;
				}
				_outputControl = value;
				if (_outputControl != null)
				{
					_outputControl.Resize += OutputControlOnResize;
					_outputControl.BackColorChanged += OutputControlOnBackColorChanged;
				}
				InitVideo();
			}
		}

		public EZoomMode ZoomMode
		{
			get { return _zoomMode; }
			set
			{
				_zoomMode = value;
				UpdateVideoWindow();
			}
		}

		public bool Disposed
		{
			get { return _disposed; }
		}

		#endregion

		#region IMediaEventEx members ...

		private void HandleGraphEvent()
		{
			lock (_lock)
			{
				if (_mediaEventEx == null)
					return;
				// Timeout 0 returns at once, so the loop ends when the queue is empty; every
				// event's parameters are freed and nothing else is done with them.
				while (_mediaEventEx.GetEvent(out var eventCode, out IntPtr param1, out IntPtr param2, 0) == 0)
				{
					_mediaEventEx.FreeEventParams(eventCode, param1, param2);
				}
			}
		}

		#endregion

		#region public methods ...

		public bool IsValid
		{
			get { return _isValid; }
			internal set { _isValid = value; }
		}

		public void Repaint()
		{
			if (OutputControl != null)
				OutputControl.Invalidate();
		}

		public void ProcessMessage(ref Message message)
		{
			switch (message.Msg)
			{
				// Message 2 is dropped without forwarding.
				case 2:
					break;
				case 1037:
					HandleGraphEvent();
					break;
				default:
					lock (_lock)
					{
						NotifyOwnerMessage(message);
					}
					break;
			}
		}

		#region video methods ...

		public abstract void InitVideo();
		public abstract void InitializeVideoWindow(object argument);
		public abstract void ResetVideo();
		public abstract void UpdateVideoWindow();

		#endregion

		#endregion

		#region protected methods ...

		protected abstract void NotifyOwnerMessage(Message message);
		protected abstract void OutputControlResize();
		protected abstract void OutputControlBackColorChanged();

		#endregion

		#region event handlers ...

		private void OutputControlOnBackColorChanged(object sender, EventArgs e)
		{
			OutputControlBackColorChanged();
		}

		private void OutputControlOnResize(object sender, EventArgs e)
		{
			OutputControlResize();
		}

		#endregion

		#region IDisposable Members

		public virtual void Dispose()
		{
			bool disposed;
			// Testing and setting the flag under the lock lets ResetVideo run at most once, even
			// with concurrent Dispose calls.
			lock (_lock)
			{
				disposed = _disposed;
				if (!disposed)
					_disposed = true;
			}
			if (disposed)
				return;

			ResetVideo();
		}

		#endregion

	}
}
