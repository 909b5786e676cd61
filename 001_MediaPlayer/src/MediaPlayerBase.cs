using System;
using System.Timers;
using NewHelpers.Logging;

namespace MediaPlayer
{
	/// <summary>
	/// MediaPlayer basic class
	/// Contains base implementation of interaface IMediaPlayer
	/// </summary>
	public abstract class MediaPlayerBase : System.Windows.Forms.Control, IMediaPlayer
    {
    	#region Fields

    	/// Minimal value of VolumeResult
    	public const int VolumeMin = 0;
		
    	/// Maximal value of VolumeResult
    	public const int VolumeMax = 1000;

    	/// Default value for _volume
    	public const int VolumeDefault = 900;
		
		/// Value indicates that duration is not supported by file format
		private const int DurationEmpty = -1;
		
        /// Default value for variable _timerUpdatePositionInterval
        protected const int TimerUpdatePositionIntervalDefault = 40;
        
        /// <summary>
        /// Starts at 900 of the 0..1000 range, so a new player is audible before any host sets a
        /// volume.
        /// </summary>
        private int _volume = VolumeDefault;

		/// <summary>
		/// Fields for property of the opened file
		/// </summary>
		private IMediaItem _mediaItem;
		
		/// Audio control
		private bool _isMute;
		
		private bool _isAsynchronous;
		
		private bool _isAutoStart = true;

		private bool _isLoop;

		private Helpers.EPlayState _playState;
		private Helpers.EOpenState _openState;
		
		
		private Helpers.EContentType _contentType;

		/// Fields for property of the file duration
		private long _duration;
		
		/// Fields for property of the file position
		private long _lastPosition;
		
		private readonly System.Timers.Timer _timerUpdatePosition;
		
		private IMediaPlayerVideo _video;

    	private bool _isInit;
    	private bool _isInitInternal;

    	private bool _isValid = true;
    	

    	#endregion
    	
        #region Events

		public event EventHandler<VolumeCancelEventArgs> VolumeChanging;
		public event EventHandler VolumeChanged;
		
		public event EventHandler<PositionCancelEventArgs> NewPositionSetting;
		public event EventHandler NewPositionSetted;
		
		public event EventHandler IsAsynchronousChanged;
		public event EventHandler IsAutostartChanged;
		
		public event EventHandler<PlayStateCancelEventArgs> PlayStateChanging;
		public event EventHandler PlayStateChanged;
		
		public event EventHandler<OpenStateCancelEventArgs> OpenStateChanging;		
		public event EventHandler OpenStateChanged;
		public event EventHandler<MediaItemChangeEventArgs> MediaItemChanging;
		public event EventHandler MediaItemChanged;
		
		public event EventHandler<InfoReceivedEventArgs> InfoReceived;
		
		public event EventHandler<PositionChangedArgs> PositionChanged;

		public event EventHandler ContentTypeChanged;
		
		#region --- Events for Play/Pause/Complete/Close ---

		/// <summary>
		/// Will be generated when playback completed
		/// </summary>
		public event EventHandler CompletePlayBack;

		/// <summary>
		/// Will be generated when File Closed
		/// Here user can warn user about close
		/// User can continue playback or save it status
		/// </summary>
		public event EventHandler PlayedFileClose;
		#endregion End Events for Play/Pause/Complete/Close
		
		#endregion

        #region Properties
		
		#region --- IMediaPlayerSimple ---
		
		/// <summary>
		/// Opend MediaItem
		/// </summary>
		public IMediaItem MediaItem
		{
			get
			{
				ThrowIfDisposed();
				return _mediaItem;
			}
			private set
			{
				ThrowIfDisposed();
				
				// The readiness check only runs for a non-null item on a valid player; in debug
				// mode a failed check throws, otherwise it only logs a warning and opening goes
				// on.
				if((IsValid)&&(value != null))
				{
					string debugInfo;
					if(!CheckPlayerState(out debugInfo))
					{
						string info = "Media Player is not ready for work. Debug info: " + debugInfo;

                        if(LogWriter.IsDebugMode)
							throw new Exception(info);
						
						LogWriter.AddWarning(info);
					}
				}

                // Handlers may cancel the change or replace the item through NewMediaItem, so the
                // stored item is taken from the args, not from value.
                var e = new MediaItemChangeEventArgs(_mediaItem, value);
				OnMediaItemChanging(e);
				
				if(e.Cancel)
					return; // Value not changed!

                _mediaItem = e.NewMediaItem;
				
                // A null item, passed in or substituted by a handler, means closing: the state
                // becomes Empty and OpenMediaItem is not called.
                if(_mediaItem == null)
                {
					OpenState = Helpers.EOpenState.Empty;
                    return; // closed media
                }
				
                OpenState = Helpers.EOpenState.Opening;
				
				// An invalid player never calls OpenMediaItem and always ends in Error, even when
				// the item itself is fine.
				if((IsValid)&&(OpenMediaItem(_mediaItem)))
				{
					OpenState = Helpers.EOpenState.Open;
					// MediaItemOpened runs only after OpenState is Open, so the volume it pushes
					// reaches a player that has media.
					MediaItemOpened();
					
					// InfoReceived carries Duration as it stands after OpenMediaItem, which is
					// expected to set it.
					OnInfoReceived(new InfoReceivedEventArgs(_mediaItem, Duration));
				}
				else
				{
					OpenState = Helpers.EOpenState.Error;
				}

				// MediaItemChanged is raised for both Open and Error results, but not on cancel
				// and not when the item is cleared.
				OnMediaItemChanged();
			}
		}

        /// <summary>
        /// Open media path. Same as MediaItem.Source
        /// </summary>
		public string MediaItemPath
		{
			get
			{
				ThrowIfDisposed();
				
                if (_mediaItem == null)
					return string.Empty;
				
				return _mediaItem.Source;
			}
		}

		public int Volume
		{
			get
			{
				ThrowIfDisposed();
				return _volume;
			}
			set
			{
				ThrowIfDisposed();
				
				// Values outside 0..1000 throw before any event, so VolumeChanging handlers only
				// ever see in-range requests.
				if((value < VolumeMin)||(value > VolumeMax))
					throw new ArgumentOutOfRangeException("value", "'NewVolume' should be in range from " + VolumeMin + " to " + VolumeMax);

            	VolumeCancelEventArgs e = new VolumeCancelEventArgs(_volume, _isMute, value, _isMute);
				OnVolumeChanging(e);
				
				if(e.Cancel)
					return; // value not changed!
				
				
				// A handler can alter NewVolume and NewIsMute, so the values are read back from
				// the args; a handler-supplied volume is not range-checked again.
				_volume = e.NewVolume;
				
				if(e.OldIsMute != e.NewIsMute)
					_isMute = e.NewIsMute;
				
				// The backend only hears about the change while media is Open; otherwise the value
				// is kept and pushed later by MediaItemOpened.
				if(OpenState == Helpers.EOpenState.Open)
					UpdateVolume(VolumeResult);
				
				OnVolumeChanged(); // generate event
			}
		}
		
		public bool IsMute
		{
			get
			{
				ThrowIfDisposed();
				return _isMute;
			}
			set
			{
				ThrowIfDisposed();
				
            	// Mute shares the volume events: the args keep the volume unchanged and only the
            	// mute flag differs.
            	VolumeCancelEventArgs e = new VolumeCancelEventArgs(_volume, _isMute, _volume, value);
				OnVolumeChanging(e);
				
				if(e.Cancel)
					return; // volume not changed!
				
				
				_isMute = e.NewIsMute;
				
				if(e.OldVolume != e.NewVolume)
					_volume = e.NewVolume;

                if (OpenState == Helpers.EOpenState.Open)
					UpdateVolume(VolumeResult);
				
				OnVolumeChanged(); // generate event
			}
		}
		
		/// <summary>
		/// The value sent to the backend: 0 while muted, otherwise Volume, so muting never loses
		/// the stored level.
		/// </summary>
		public int VolumeResult
		{
			get
			{
				ThrowIfDisposed();
				
				if(IsMute)
					return VolumeMin;
				
				return Volume;
			}
		}


	    public long Position
		{
			get
			{
				ThrowIfDisposed();
				return GetPosition();
			}
			set
			{
				ThrowIfDisposed();

                // Setting Position while not Open is silently ignored, with no exception and no
                // events.
                if(OpenState == Helpers.EOpenState.Open)
				{
					// Duration is -1 when the format gives no length; then only negative values
					// are rejected.
					if((value < 0)||((Duration != DurationEmpty)&&(value > Duration)))
						throw new ArgumentOutOfRangeException("value", "'Position' should be in range from 0 to Duration");

                    var e = new PositionCancelEventArgs(Position, value, Duration);
					OnNewPositionSetting(e);
					
					if(e.Cancel == true)
						return; // Position not changed!

                	// UpdatePosition and the following events use NewPosition from the args, which
                	// a handler may have changed after the range check.
                	UpdatePosition(e.NewPosition);
                	OnNewPositionSetted();
                	OnPositionChanged(new PositionChangedArgs(e.NewPosition));
				}
			}
		}
		
        public int TimerUpdatePositionInterval
        {
			get
			{
				ThrowIfDisposed();
				return (int)_timerUpdatePosition.Interval;
			}
			set
			{
				ThrowIfDisposed();
				// System.Timers.Timer throws for an interval that is zero or negative.
				_timerUpdatePosition.Interval = value;
			}
        }
		
		public bool IsAsynchronous
		{
			get 
			{
				ThrowIfDisposed();
				return _isAsynchronous;
			}
			set 
			{
				ThrowIfDisposed();
				_isAsynchronous = value;
				OnIsAsynchronousChanged();
			}
		}
		
		public bool IsAutoStart
		{
			get
			{
				ThrowIfDisposed();
				return _isAutoStart; 
			}
			set
			{
				ThrowIfDisposed();
				_isAutoStart = value;
				OnIsAutostartChanged();
			}
		}
		
		public virtual bool IsLoop
		{
			get
			{
				ThrowIfDisposed();
				return _isLoop; 
			}
			set 
			{
				ThrowIfDisposed();
				_isLoop = value;
			}
		}

		
		/// <summary>
		/// Gets status of property PlayState
		/// </summary>
		public Helpers.EPlayState PlayState
		{
			get
			{
				ThrowIfDisposed();
				return _playState;
			}
			protected set
			{
				ThrowIfDisposed();

                // While not Open, only a change to Stopped on a valid player goes through; other
                // requests are dropped without events.
                if (OpenState == Helpers.EOpenState.Open || (IsValid && value == Helpers.EPlayState.Stopped))
				{
					
                	var e = new PlayStateCancelEventArgs(_playState, value);
					OnPlayStateChanging(e);
					
					if(e.Cancel)
						return; // value not changed!

					_playState = e.NewPlayState;
                	// The bool result of UpdatePlayState is ignored, so the state is stored even
                	// if the backend fails.
                	UpdatePlayState(_playState);

                	OnPlayStateChanged();

				}
                // Приостанавливаем таймер UpdatePosition для состояния Stoped
                _timerUpdatePosition.Enabled = ((OpenState == Helpers.EOpenState.Open) && (value == Helpers.EPlayState.Playing));
				
			}
		}
		
		public virtual Helpers.EOpenState OpenState
		{
			get
			{
				ThrowIfDisposed();
				return _openState;
			}
			protected set
			{
				ThrowIfDisposed();
				
                var e = new OpenStateCancelEventArgs(_openState, value);
				OnOpenStateChanging(e);
				
				if(e.Cancel)
					return; // value not changed!
				
				_openState = e.NewOpenState;
				OnOpenStateChanged();
			}
		}

		public virtual Helpers.EContentType ContentType
		{
			get
			{
				ThrowIfDisposed();
				return _contentType;
			}
			protected set
			{
				ThrowIfDisposed();
				_contentType = value;
				OnContentTypeChanged();
			}
		}

        public bool HasVideoStream
	    {
            // ContentType is a flags value, so a mixed audio and video item also counts as having
            // video.
            get { return (ContentType & Helpers.EContentType.Video) != 0; }
	    }

        public virtual long Duration
		{
			get
			{
				ThrowIfDisposed();
				return _duration;
			}
			protected set
			{
				ThrowIfDisposed();
				
				// Anything from -1 up is accepted, where -1 means the format gives no duration; -2
				// and below throw.
				if(value < DurationEmpty)
                    throw new ArgumentOutOfRangeException("value", "'Duration' should be greater or equals to zero. Or " + DurationEmpty + " if Duration is not supported by file format");

                _duration = value;
			}
		}
		
		public bool IsValid
		{
			get { return _isValid; }
			protected set { _isValid = value; }
		}
		
		public bool IsEnabledPlay
		{
			get
			{
                return (OpenState == Helpers.EOpenState.Open) &&
                       (PlayState != Helpers.EPlayState.Playing);
			}
		}
		
		public bool IsEnabledPause
		{
			get
			{
                return (OpenState == Helpers.EOpenState.Open) &&
                       (PlayState == Helpers.EPlayState.Playing);
			}
		}
		
		public bool IsEnabledStop
		{
			get 
			{
                return (OpenState == Helpers.EOpenState.Open) &&
                       (PlayState != Helpers.EPlayState.Stopped); 
			}
		}
		
		public bool IsEnabledClose
		{
			get 
			{
                return (OpenState != Helpers.EOpenState.Empty);
			}
		}
		
		public bool IsEnabledVolume
		{
			get
			{
				return true;
			}
		}
		
		public bool IsEnabledChangePosition
		{
			get  
			{
                return (OpenState == Helpers.EOpenState.Open);
			}
		}

		#endregion

		#endregion		
		#region interface Methods 

		readonly object _lock = new object();
	
		#region Opening - Closing

		protected MediaPlayerBase()
		{
			_timerUpdatePosition = new System.Timers.Timer(TimerUpdatePositionIntervalDefault);
			_timerUpdatePosition.Elapsed += TimerUpdatePositionElapsed;
			_timerUpdatePosition.SynchronizingObject = this;
		}
		
		/// <summary>
		/// The finalizer runs on the finalizer thread, so it does not close the media: Close may
		/// need the form thread through Invoke and touches objects that may be finalized already.
		/// </summary>
		~MediaPlayerBase()
        {
			Dispose(false);
		}

		protected override void Dispose(bool disposing)
        {
			if(IsDisposed)
				return;

            // Close runs under the lock before DisposeInternal, so the media is closed before
            // subclass resources are freed; the finalizer (disposing false) skips both.
            if (disposing)
            lock (_lock)
            {
                Close();
				
				DisposeInternal();
            }
			base.Dispose(disposing);
        }
		
		
		protected virtual void DisposeInternal()
		{
		}
		
		protected void ThrowIfDisposed()
		{
			// An invalid player never throws here, even after dispose, so it can still be read and
			// closed.
			if((IsDisposed)&&(IsValid))
                throw new System.ObjectDisposedException(this.ToString(), "Can't access to the disposed object");
		}
		
		public bool IsInit
		{
			// True during a host BeginInit/EndInit block or while Play, Pause, Stop or Resume
			// change state internally.
			get { return _isInit || IsInitInternal; }
		}

        /// <summary>
        /// Only the host init flag mutes events; internal init from Play, Pause and the like does
        /// not.
        /// </summary>
        protected bool IsInitOnly
		{
			get { return _isInit; }
		}
		
		protected bool IsInitInternal
		{
			get { return _isInitInternal; }
		}
		
		public void BeginInit() { _isInit = true; }
		public void EndInit() { _isInit = false; }
		
		protected void BeginInitInternal() { _isInitInternal = true; }
		protected void EndInitInternal() { _isInitInternal = false; }
		
		
        /// <summary>
        /// Runs on the player's own thread once it has a handle, the thread that Close marshals to,
        /// so ticks neither overlap nor race the host's Play, Stop and Close there; without a
        /// handle it runs on a thread-pool thread.
        /// </summary>
        private void TimerUpdatePositionElapsed(object sender, ElapsedEventArgs args)
        {
            long currentPosition = Position;
            // Events fire only when the position moved, so a stalled position at the end reports
            // completion once.
            if (_lastPosition != currentPosition)
            {
                OnPositionChanged(new PositionChangedArgs(currentPosition));
                // With Duration -1 the end is not known, so no position counts as finished.
                if ((Duration != DurationEmpty) && (currentPosition >= Duration))
                    InformAboutCompletePlayback();

                _lastPosition = currentPosition;
            }
        }

        /// <summary>
        /// For optimization sometimes player can't inform about ending movie (animation, etc.)
        /// </summary>
        protected virtual void InformAboutCompletePlayback()
        {
            // Stop rewinds to 0 before CompletePlayBack, so handlers see a stopped, rewound
            // player.
            Stop();
            
            OnCompletePlayBack();
            
            // With IsLoop set, the same item starts again once completion handlers are done,
            // unless one of them closed it.
            if ((OpenState == Helpers.EOpenState.Open) && IsLoop)
                Play();
        }

		
		/// <summary>
		/// This method sets new media path and opens it
		/// </summary>
		/// <param name="mediaPath">Media path</param>
		public void Open(string mediaPath)
		{
			Open(new MediaItem(mediaPath));
		}
		
		/// <summary>
		/// This method sets new media item and opens it
		/// </summary>
		public void Open(IMediaItem item)
		{
			ThrowIfDisposed();
			
			if(item == null)
				throw new ArgumentNullException("item", "'item' parameter is null.");
		
			// Close first, so the old item is stopped and cleared before the new one opens.
			Close();
				
			MediaItem = item;
			
			// Autostart runs even when opening failed; Play then goes nowhere, as PlayState
			// ignores Playing unless Open.
			if(IsAutoStart)
				Play();
		}
		
		
		/// <summary>
		/// Closes MediaItem and stops play music
		/// </summary>
		public virtual void Close()
        {
            // Обратиться к плееру в потоке формы
	        if (InvokeRequired)
	        {
	            // Close touches the video window, so it is marshalled to the control's thread; the
	            // call blocks until Close finishes there.
	            Invoke(new NewHelpers.Delegates.VoidVoid(Close));
                return;
	        }

            // Stop before clearing, because PlayState changes to anything but Stopped are refused
            // once not Open.
            PlayState = Helpers.EPlayState.Stopped;
			
			OpenState = Helpers.EOpenState.Empty;

            // Video throws when no video part was set, so every subclass must set Video for Close
            // to work.
            Video.ResetVideo();
            MediaItem = null;
			// -1 marks "no duration" after closing.
			Duration = -1;
        }

		#endregion
		#region PlayMedia - StopMedia
	
		/// <summary>
		/// If state is Stopped or Paused than play (continue playing)
		/// </summary>
		public void Play()
		{
			ThrowIfDisposed();
            // Play and Resume do the same: any state but Playing asks for Playing.
            if (PlayState != Helpers.EPlayState.Playing)
			{
				BeginInitInternal();
				PlayState = Helpers.EPlayState.Playing;
				EndInitInternal();
			}
		}
		
		/// <summary>
		/// If state is Playing than pause
		/// </summary>
		public void Pause()
		{
			ThrowIfDisposed();
            if (PlayState != Helpers.EPlayState.Paused)
			{
				BeginInitInternal();
				PlayState = Helpers.EPlayState.Paused;
				EndInitInternal();
			}
		}

		/// <summary>
		/// Stops playback
		/// </summary>
		public void Stop()
		{
			ThrowIfDisposed();

			BeginInitInternal();
            // Setting Position back to 0 only works while Open, because the Position setter
            // ignores other states.
            if (PlayState != Helpers.EPlayState.Stopped)
			{
                	PlayState = Helpers.EPlayState.Stopped;
                	Position = 0;

					if(HasVideoStream)
						Video.Repaint();
			}
			EndInitInternal();
		}
		
		/// <summary>
		/// If state is Paused than continue playing
		/// </summary>
		public void Resume()
		{
			ThrowIfDisposed();
			
            if (PlayState != Helpers.EPlayState.Playing)
			{
			 	BeginInitInternal();
				PlayState = Helpers.EPlayState.Playing;
				EndInitInternal();
		}
        }
		
		
		
		/// <summary>
		/// Switch a player to Play or Pause state
		/// </summary>
		/// <returns></returns>
		public bool ToggleState()
		{
            // Returns false without acting when nothing is open, so the host can tell whether the
            // toggle was used.
            if (OpenState != Helpers.EOpenState.Open)
				return false;
			
			switch(PlayState)
			{
                case Helpers.EPlayState.Playing:
					Pause(); break;
 
                case Helpers.EPlayState.Stopped:
                case Helpers.EPlayState.Paused:
					Play(); break;
			}
			
			return true;
		}

		#endregion
		
		#region Virtual methods
		
		private void OnInfoReceived(InfoReceivedEventArgs e)
		{
			if(IsInitOnly)
				return;

			if(InfoReceived != null)
				InfoReceived(this, e);
		}

		protected void OnCompletePlayBack()
		{
			if(CompletePlayBack != null)
				CompletePlayBack(this, System.EventArgs.Empty);
		}
		
		protected void OnContentTypeChanged()
		{
			if(IsInitOnly)
				return;
			
			if(ContentTypeChanged != null)
				ContentTypeChanged(this, System.EventArgs.Empty);
		}

		protected void OnPositionChanged(PositionChangedArgs e)
		{
			if(PositionChanged != null)
				PositionChanged(this, e);
		}
		
		
		
		protected bool IsSubscribedToPositionChanged()
		{
			return PositionChanged != null;
		}
		
		protected void OnMediaItemChanging(MediaItemChangeEventArgs e)
		{
			if(IsInitOnly)
				return;
			
			if(MediaItemChanging != null)
				MediaItemChanging(this, e);
		}
		
		protected void OnMediaItemChanged()
		{
			if(IsInitOnly)
				return;
			
			if(MediaItemChanged != null)
                MediaItemChanged(this, System.EventArgs.Empty);
		}

		protected void OnVolumeChanging(VolumeCancelEventArgs e)
		{
			if(IsInitOnly)
				return;
			
			if(VolumeChanging != null)
				VolumeChanging(this, e);
		}
		
		protected void OnVolumeChanged()
		{
			if(IsInitOnly)
				return;
			
			if(VolumeChanged != null)
                VolumeChanged(this, System.EventArgs.Empty);
		}
		
		protected void OnNewPositionSetting(PositionCancelEventArgs e)
		{
			if(IsInitOnly)
				return;
			
			if(NewPositionSetting != null)
				NewPositionSetting(this, e);
		}
		
		protected void OnNewPositionSetted()
		{
			if(IsInitOnly)
				return;
			
			if(NewPositionSetted != null)
                NewPositionSetted(this, System.EventArgs.Empty);
		}
		
		protected void OnIsAsynchronousChanged()
		{
			if(IsInitOnly)
				return;
			
			if(IsAsynchronousChanged != null)
                IsAsynchronousChanged(this, System.EventArgs.Empty);
		}
		
		protected void OnIsAutostartChanged()
		{
			if(IsInitOnly)
				return;
			
			if(IsAutostartChanged != null)
                IsAutostartChanged(this, System.EventArgs.Empty);
		}
		
		protected void OnPlayStateChanging(PlayStateCancelEventArgs e)
		{
			if(IsInitOnly)
				return;
			
			if(PlayStateChanging != null)
				PlayStateChanging(this, e);
		}
		
		protected void OnPlayStateChanged()
		{
			if(IsInitOnly)
				return;
			
			if(PlayStateChanged != null)
                PlayStateChanged(this, System.EventArgs.Empty);
		}
		
		protected void OnOpenStateChanging(OpenStateCancelEventArgs e)
		{
			if(IsInitOnly)
				return;
			
			if(OpenStateChanging != null)
                OpenStateChanging(this, e);
		}
		
		protected void OnOpenStateChanged()
		{
			if(IsInitOnly)
				return;
			
			if(OpenStateChanged != null)
                OpenStateChanged(this, System.EventArgs.Empty);
		}
		
		/// <summary>
		/// Pushes the stored volume and mute state to the backend once media has opened, since
		/// changes made while closed were not sent.
		/// </summary>
		protected virtual void MediaItemOpened()
		{
			UpdateVolume(VolumeResult);
		}
        #endregion

        #region Abstract stuff


        public IMediaPlayerVideo Video
        {
            get
            {
                if (_video == null)
                    throw new NullReferenceException("Video part not initialized. Ask developer of mediaPlayer to initialize it");
                return _video;
            }
            // The previous video part is disposed when replaced, so this control owns what is
            // assigned here.
            protected set
            {
                if (_video != null)
                    _video.Dispose();
                _video = value;
            }
        }

        /// <summary>
        /// This method must return true if Current MediaItem supports
        /// </summary>
        /// <param name="mediaItem">Media item for checking</param>
        /// <returns>True if media item correctly handled by player</returns>
        protected abstract bool OpenMediaItem(IMediaItem mediaItem);
		
		/// <summary>
		/// Called before opening a non-null item; info should describe why the player is not ready.
		/// </summary>
		public abstract bool CheckPlayerState(out string info);
        /// <summary>
        /// Update properties volume and mute
        /// </summary>
        /// <param name="volume">Volume value: 0-1000 (0x0000-0x03E8)</param>
        protected abstract void UpdateVolume(int volume);

        /// <summary>
        /// Get property position in millisec
        /// </summary>
        /// <returns></returns>
        protected abstract long GetPosition();

        /// <summary>
        /// Set property position in millisec
        /// </summary>
        /// <param name="position">Next value of position in millisec </param>
        protected abstract void UpdatePosition(long position);

        /// <summary>
        /// Set PlayState of the player
        /// </summary>
        /// <param name="playState"></param>
        protected abstract bool UpdatePlayState(Helpers.EPlayState playState);

        /// <summary>
        /// Must be implemented by subclasses alongside Position, which reads GetPosition.
        /// </summary>
        public abstract long PositionMilliseconds { get; set; }

        public abstract long DurationMilliseconds { get; }
        #endregion

        #endregion

	}
}
