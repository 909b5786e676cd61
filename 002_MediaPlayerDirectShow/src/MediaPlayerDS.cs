/*
 * Plays a media item through a DirectShow filter graph. OpenMediaItem builds a new FilterGraph
 * with a creator from GraphCreatorFactory, then reads content type, video window and duration from
 * it. Later volume, seek and play-state calls reach the same graph by casting it to the DirectShow
 * interface each one needs. One lock guards the graph in these paths and in Close, which releases
 * the COM graph and clears the field.
 */
namespace MediaPlayer.DirectShow
{
	#region usings ...

	using System;
	using System.Runtime.InteropServices;
	using System.Threading;

	using DirectShowLib;
	using MediaPlayer.DirectShow.GraphBuilder.Create;
	using MediaPlayer.DirectShow.Helpers;
	using MediaPlayer.Exceptions;
	using MediaPlayer.Helpers;

	using NewHelpers.Helpers;
	using NewHelpers.Logging;

	#endregion

	public class MediaPlayerDS : MediaPlayerBase
	{ 
		#region private fields ...

		/// <summary>
		/// Null before the first open and after Close; every interface property below is a cast of
		/// this one object, so each returns null while it is null.
		/// </summary>
		private IGraphBuilder _graphBuilder;
		private readonly object _lock = new object();

		#endregion

		public MediaPlayerDS()
		{
			// No graph exists yet, so VideoWindow is null and the holder starts without a window;
			// OpenMediaItem later gives it the graph's window.
			Video = GetNeededVideoHolder(EGraphVideoRenderer.Default, null);
		}

		public MediaPlayerDS(bool isAsync)
			: this()
		{
			BeginInitInternal();
			IsAsynchronous = isAsync;
			EndInitInternal();
		}

		public MediaPlayerDS(string mediaPath)
			: this(mediaPath, false)
		{
		}

		public MediaPlayerDS(string mediaPath, bool isAsync)
			: this (isAsync)
		{
			Open(mediaPath);
		}

		public MediaPlayerDS(IMediaItem mediaItem)
			: this (mediaItem, false)
		{
		}

		public MediaPlayerDS(IMediaItem mediaItem, bool isAsync)
			: this(isAsync)
		{
			Open(mediaItem);
		}

		#region public properties ...

		private IGraphBuilder GraphBuilder
		{
			get 
			{ 
				// Runs on every read, including each interface cast made through the parameterless
				// CastGraphBuilderToInterface.
				ThrowIfDisposed();
				return _graphBuilder;
			}
		}

		protected IMediaControl MediaControl
		{
			get { return CastGraphBuilderToInterface<IMediaControl>(); }
		}

		protected IVideoWindow VideoWindow
		{
			get { return CastGraphBuilderToInterface<IVideoWindow>();  }
		}

		protected IBasicAudio BasicAudio
		{
			get { return CastGraphBuilderToInterface<IBasicAudio>(); }
		}

		public IBasicVideo2 BasicVideo
		{
			get
			{
				if (!HasVideoStream)
					throw new VideoNotSupportedException("Can't access to video properties. Current MediaItem does not have Video stream. For preventive conditions look to HasVideoStream property");
				
				return CastGraphBuilderToInterface<IBasicVideo2>();
			}
		}

		public IMediaSeeking MediaSeeking
		{
			get
			{
				return CastGraphBuilderToInterface<IMediaSeeking>();
			}
		}

		public IMediaEventEx MediaEventEx
		{
			get { return CastGraphBuilderToInterface<IMediaEventEx>();  }
		}

		public override long PositionMilliseconds
		{
			get { return Position; }
			set { Position = value; }
		}

		public override long DurationMilliseconds
		{
			get { return Duration; }
		}

		private MediaPlayerVideoBase VideoInternal
		{
			get { return (MediaPlayerVideoBase) Video; }
		}

		#endregion

		#region public methods ...

		public override void Close()
		{
			base.Close();
			Stop();
			
			lock (_lock)
			{
				// With no graph the cast returns null, so a repeated Close skips both blocks.
				if (MediaEventEx != null)
					MediaEventEx.SetNotifyWindow(IntPtr.Zero, 1037, IntPtr.Zero);

				if (GraphBuilder != null)
				{
					// UserAbort goes into the graph's own event queue before the graph is
					// released.
					CastGraphBuilderToInterface<IMediaEventSink>().Notify(EventCode.UserAbort, IntPtr.Zero, IntPtr.Zero);
					// For a COM graph, release repeats until the runtime callable wrapper's count
					// reaches zero, pausing 10 ms between tries, so the graph is fully freed before
					// the field is cleared. A graph that is not COM is only dropped.
					int referenceCounter = Marshal.IsComObject(_graphBuilder) ? Marshal.ReleaseComObject(_graphBuilder) : 0;
					while (referenceCounter > 0)
					{
						Thread.Sleep(10);
						referenceCounter = Marshal.ReleaseComObject(_graphBuilder);
					}

					_graphBuilder = null;
				}
			}
		}

		#endregion

		#region protected methods ...

		#region Open/Close

		protected override bool OpenMediaItem(IMediaItem mediaItem)
		{
			GraphCreatorBase graphCreator;
			GraphCreatorResult graphCreatorResult;

			lock (_lock)
			{
				var temp = new FilterGraph();
				_graphBuilder = (IGraphBuilder)temp;

				graphCreator = GraphCreatorFactory.Get(mediaItem, true);
				try
				{
					graphCreatorResult = graphCreator.Create(GraphBuilder, mediaItem);
					// Set only when the first attempt succeeds.
					this.TimerUpdatePositionInterval = 40;
				}
				catch (CreateErrorsException e)
				{
					LogWriter.AddException(e, EMessageType.Warning);
					// On CreateErrorsException the warning is logged and Create runs once more on
					// the same graph, with a creator from the same factory call.
					graphCreator = GraphCreatorFactory.Get(mediaItem, true);
					graphCreatorResult = graphCreator.Create(GraphBuilder, mediaItem);
				}
				catch (Exception ex)
				{
					// Any other failure marks the open state as Error and is wrapped together with
					// the media item.
					OpenState = EOpenState.Error;

					throw new MediaItemLoadException(mediaItem, ex);
				}

				// A creator may return without throwing yet report failure; both paths set
				// Error before throwing.
				if (!graphCreatorResult.IsSuccess)
				{
					OpenState = EOpenState.Error;

					throw new MediaItemLoadException(mediaItem);
				}

				// These three reads need the finished graph, so they run only after a successful
				// build.
				ContentType = GetContentType(GraphBuilder);

				// A graph without a video stream hands the holder null, which
				// MediaPlayerVideoDefault ignores.
				VideoInternal.InitializeVideoWindow(HasVideoStream ? VideoWindow : null);

				// Falls back to 1 ms when seeking is unavailable or GetDuration fails.
				Duration = MediaSeekingHelper.GetDuration(MediaSeeking);
			}

			return true;
		}

		#endregion

		protected override void UpdateVolume(int volume)
		{
			IBasicAudio basicAudio;

			lock (_lock)
			{
				basicAudio = BasicAudio;
				if (basicAudio == null)
					return;

				// The volume is bent through a quartic curve into the attenuation put_Volume
				// takes; volume 0 gives scaled 0 and so exactly -10000, the quietest setting.
				float scaled = (float)volume / 10.83F;
				int attenuation = Convert.ToInt32(-0.0004 * Math.Pow(scaled, 4) + 0.1107 * Math.Pow(scaled, 3) - 11.334 * scaled * scaled + 525.95 * scaled - 10000);
				
				// The top of the range maps a little above 0, which IBasicAudio refuses.
				basicAudio.put_Volume(Math.Min(attenuation, 0));
			}
		}

		protected override long GetPosition()
		{
			long pos;
			lock (_lock)
			{
				pos = MediaSeekingHelper.GetCurrentPosition(MediaSeeking);
			}
			return pos;
		}

		protected override void UpdatePosition(long position)
		{
			lock (_lock)
			{
				MediaSeekingHelper.SetCurrentPosition(MediaSeeking, position);
			}
		}

		public override bool CheckPlayerState(out string info)
		{
			info = string.Empty;

			return true;
		}

		protected override bool UpdatePlayState(EPlayState playState)
		{
			bool result = true;
			
			// Returns false only when the graph offers no IMediaControl, as before opening or
			// after Close; the HRESULTs of Run, Pause and Stop are not checked.
			if (MediaControl != null)
			{
				lock (_lock)
				{
					switch (playState)
					{
						case EPlayState.Playing:
							MediaControl.Run();
							break;
						case EPlayState.Paused:
							MediaControl.Pause();
							break;
						// Every state other than Playing and Paused stops the graph.
						default:
							MediaControl.Stop();
							break;
					}
				}
			}
			else
			{
				result = false;
			}

			return result;
		}

		#region Video ...
		
		private IMediaPlayerVideo GetNeededVideoHolder(EGraphVideoRenderer rendererType, IBaseFilter rendererFilter)
		{
			switch (rendererType)
			{
				// All three renderer types share the IVideoWindow-based holder; any other type
				// gets no holder.
				case EGraphVideoRenderer.Default:
				case EGraphVideoRenderer.Vmr7:
				case EGraphVideoRenderer.Vmr9:
					return new MediaPlayerVideoDefault(VideoWindow, true);
				default:
					return null;
			}
		}

		#endregion

		#region Other stuff ...

		private EContentType GetContentType(IGraphBuilder graphBuilder)
		{
			EContentType result = EContentType.Audio;

			lock (_lock)
			{
				// Uses the passed graph rather than the field. The lock is already held when
				// OpenMediaItem calls this, and C# locks are reentrant on the same thread.
				IBasicVideo basicVideo = CastGraphBuilderToInterface<IBasicVideo>(graphBuilder);

				int width;

				if ((basicVideo != null) && (basicVideo.get_VideoWidth(out width) == 0))
				{
					IVideoWindow videoWindow = CastGraphBuilderToInterface<IVideoWindow>(graphBuilder);
					if (videoWindow != null)
					{
						OABool visible;
						var ret = videoWindow.get_Visible(out visible);
						// Audio is assumed, and Video is added only when the width query succeeded
						// and get_Visible returns a non-negative HRESULT. Among failures, the two
						// codes excluded below are logged as a missing-codec warning, and any
						// other code goes through ErrorHandler.
						if (ret >= 0)
						{
							result |= EContentType.Video;
						} 
						else if ((ret != 34234234) && (ret != -2147467262))
						{
							ErrorHandler.Check(ret);
						}
						else
						{
							LogWriter.AddWarning("Video stream is exist, but can't find corresponding codecs to play video. File name: " + MediaItem.Source);
						}
					}
				}
			}

			return result;
		}

		protected T CastGraphBuilderToInterface<T>() where T : class
		{
			return CastGraphBuilderToInterface<T>(GraphBuilder);
		}

		protected static T CastGraphBuilderToInterface<T>(IGraphBuilder graphBuilder) where T : class
		{
			// In debug logging mode an unsupported interface raises WarningException; otherwise
			// the explicit cast throws InvalidCastException. A null graph passes through as null.
			if (LogWriter.IsDebugMode && (graphBuilder != null) && (graphBuilder as T == null))
				throw new System.ComponentModel.WarningException("'GraphBuilder' doesn't support requested interface");
			return (T)graphBuilder;
		}
		#endregion

		#endregion

	}
}
