/*
 * Drives a DirectShow IVideoWindow for the default renderers. One graph object is cast to the
 * window, event and basic-video interfaces, and the window is made a child of the output control.
 * Its position follows the control's size and the zoom mode. InitializeVideoWindow first resets
 * any previous window, then stores the new interfaces and runs InitVideo, which does nothing until
 * both a window and a control exist. ResetVideo hides the window, detaches it from its owner and
 * drops all three references.
 */
namespace MediaPlayer.DirectShow
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using DirectShowLib;

	/// <summary>
	/// Class for Video Playback Managing.
	/// </summary>
	public class MediaPlayerVideoDefault : MediaPlayerVideoBase
	{
		#region private fields ...

		private IVideoWindow _videoWindow;
		private IBasicVideo2 _basicVideo;

		#endregion

		public MediaPlayerVideoDefault(IVideoWindow videoWindow, bool isValid)
			: base(isValid)
		{
			InitializeVideoWindow(videoWindow);
		}

		private void InitializeVideoWindow(IVideoWindow videoWindow)
		{
			ResetVideo();
			_videoWindow = videoWindow;
			// All three interfaces are casts of the same graph object; a null window leaves them
			// all null.
			_mediaEventEx = (IMediaEventEx)_videoWindow;
			_basicVideo = (IBasicVideo2)_videoWindow;

			InitVideo();
		}

		#region public methods ...

		#region video methods ...

		public override void ResetVideo()
		{
			if (_videoWindow != null)
			{
				// Hidden and detached from its owner before the reference is dropped.
				_videoWindow.put_Visible(OABool.False);
				_videoWindow.put_Owner(IntPtr.Zero);
				_videoWindow = null;
			}
			if (_mediaEventEx != null)
				_mediaEventEx = null;
			if (_basicVideo != null)
				_basicVideo = null;
		}

		protected override void NotifyOwnerMessage(Message message)
		{
			if (_videoWindow == null)
				return;
			// Forwards the owner's message to the video window with its original handle and
			// parameters.
			_videoWindow.NotifyOwnerMessage(message.HWnd, message.Msg, message.WParam, message.LParam);
		}

		public override void InitVideo()
		{
			if ((_videoWindow == null) || (OutputControl == null) || (OutputControl.Handle == IntPtr.Zero))
				return;

			// 1037 is the message that ProcessMessage in the base class sends to HandleGraphEvent.
			var result = _mediaEventEx.SetNotifyWindow(OutputControl.Handle, 1037, IntPtr.Zero);
			ErrorHandler.Check(result);

			result = _videoWindow.put_Owner(OutputControl.Handle);
			ErrorHandler.Check(result);

			// Child with ClipSiblings embeds the window in the control instead of leaving it as a
			// separate top-level window.
			_videoWindow.put_WindowStyle(WindowStyle.Child | WindowStyle.ClipSiblings);
			_videoWindow.SetWindowForeground(OABool.True);

			if (OutputControl.Parent != null)
			{
				// Mouse and keyboard messages reaching the video window are passed on to the
				// parent's window.
				result = _videoWindow.put_MessageDrain(OutputControl.Parent.Handle);
				ErrorHandler.Check(result);
			}

			UpdateVideoWindow();
			UpdateBorderColor();
		}

		public override void InitializeVideoWindow(object argument)
		{
			var videoWindow = argument as IVideoWindow;
			if (videoWindow == null)
				return;
			InitializeVideoWindow(videoWindow);
		}

		protected override void OutputControlResize()
		{
			UpdateVideoWindow();
		}

		protected override void OutputControlBackColorChanged()
		{
			UpdateBorderColor();
		}

		private void UpdateBorderColor()
		{
			if ((_videoWindow == null) || (OutputControl == null))
				return;
			_videoWindow.put_BorderColor(OutputControl.BackColor.ToArgb());
		}

		public override void UpdateVideoWindow()
		{
			if ((_videoWindow == null) || (_basicVideo == null) || (OutputControl == null))
				return;
			// Read the default video size ( we know that BasicVideo is valid )
			_basicVideo.get_VideoWidth(out var nativeWidth);
			_basicVideo.get_VideoHeight(out var nativeHeight);
			SourceSize = new Size(nativeWidth, nativeHeight);
			// Aspect ratio of the video, compared below with the control's to pick which side to
			// fill.
			var nativeRatio = (float)nativeWidth / (float)nativeHeight;

			var location = new Rectangle();

			var frameRatio = (float)OutputControl.Width / (float)OutputControl.Height;

			switch (ZoomMode)
			{
				case EZoomMode.Fit:
					// Fit stretches the video to the whole control and ignores the aspect ratio.
					location.Width = OutputControl.Width;
					location.Height = OutputControl.Height;
					location.Location = new Point(0);
					break;

				// FitIfBig scales down only when the video is larger than the control, and
				// otherwise centres at native size. Example: 1280x720 in 640x480 gives 640x360 at
				// y 60.
				case EZoomMode.FitIfBig:
					if ((OutputControl.Height < nativeHeight) || (OutputControl.Width < nativeWidth))
					{
						if (frameRatio < nativeRatio)
						{
							location.Width = OutputControl.Width;
							location.Height = (int)(location.Width / nativeRatio);
							location.Location = new Point(0, (OutputControl.Height - location.Height) / 2);
						}
						else
						{
							location.Height = OutputControl.Height;
							location.Width = (int)(location.Height * nativeRatio);
							location.Location = new Point((OutputControl.Width - location.Width) / 2, 0);
						}
						break;
					}
					location.Width = nativeWidth;
					location.Height = nativeHeight;
					location.Location = new Point((OutputControl.Width - location.Width) / 2, (OutputControl.Height - location.Height) / 2);
					break;

				case EZoomMode.Original:
					location.Width = nativeWidth;
					location.Height = nativeHeight;
					// Original keeps the native size centred; a negative offset crops the video when
					// the control is smaller.
					location.Location = new Point((OutputControl.Width - location.Width) / 2, (OutputControl.Height - location.Height) / 2);
					break;

				default:
					// Any other mode fills the side that limits first and centres the other:
					// 1280x720 in 800x800 gives 800x450 at y 175, and in 1000x400 it gives 711x400
					// at x 144.
					if (frameRatio < nativeRatio)
					{
						location.Width = OutputControl.Width;
						location.Height = (int)(OutputControl.Width / nativeRatio);
						location.Location = new Point(0, (OutputControl.Height - location.Height) / 2);
					}
					else
					{
						location.Height = OutputControl.Height;
						location.Width = (int)(OutputControl.Height * nativeRatio);
						location.Location = new Point((OutputControl.Width - location.Width) / 2, 0);
					}
					break;
			}

			// A rejected position is logged, not thrown, so a resize or zoom change does not throw
			// from here.
			try
			{
				var result = _videoWindow.SetWindowPosition(location.X, location.Y, location.Width, location.Height);
				DsError.ThrowExceptionForHR(result);
			}
			catch (Exception e)
			{
				NewHelpers.Logging.LogWriter.AddException(e);
			}
		}

		#endregion

		#endregion

	}
}
