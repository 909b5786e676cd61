using System;
using System.ComponentModel;

namespace MediaPlayer
{
	/// <summary>
	/// Extended MediaPlayer interface.
	/// IMediaPlayerExtended has Scaning methods
	/// </summary>
	internal interface IMediaPlayerExt : IMediaPlayer
	{
		/// <summary>
		/// Get a PlayState more detailed than PlayState
		/// </summary>
		Helpers.EPlayStateExt PlayStateExt { get; }
		
		/// <summary>
		/// Speed is a float playback rate for fast scanning in the given direction.
		/// </summary>
		void ScanForward(float speed);
		
		void ScanReverse(float speed);
	}
	
	/// <summary>
	/// Simple MediaPlayer interface
	/// IMediaPlayerSimple is the part is <see cref="MediaPlayer.IMediaPlayer"/>
	/// </summary>
	public interface IMediaPlayerSimple : IDisposable
	{
		IMediaItem MediaItem { get; }
		
		string MediaItemPath { get; }

		int Volume { get; set; }
		bool IsMute { get; set; }

		bool IsValid { get; }
		
		int VolumeResult { get; }
		
		bool IsAsynchronous { get; set; }
		bool IsAutoStart { get; set; }
		
		Helpers.EPlayState PlayState { get; }
		Helpers.EOpenState OpenState { get; }

		Helpers.EContentType ContentType { get; }

		int TimerUpdatePositionInterval { get; set; }

		long Position { get; set; }

        long Duration { get; }
        bool IsLoop { get; set; }

		IMediaPlayerVideo Video { get; }
		
		bool HasVideoStream { get; }

		#region Properties of enabled - отображение доступности кнопок в плеере
       
		/// <summary>
		/// These flags are for enabling player buttons; each reflects OpenState and PlayState at
		/// the time of the call.
		/// </summary>
		bool IsEnabledPlay { get; }
		
		bool IsEnabledPause { get; }
		
		bool IsEnabledStop { get; }
		
		bool IsEnabledClose { get; }

		bool IsEnabledVolume { get; }
	
		bool IsEnabledChangePosition { get; }

		#endregion
		
		/// <summary>
		/// Set new media path
		/// </summary>
		void Open(string mediaPath);
		/// <summary>
		/// set new media item
		/// </summary>
		void Open(IMediaItem item);
		void Close();

		void Play();
		void Pause();
		void Stop();
		void Resume();
		
		bool ToggleState();

		/// <summary>
		/// A false result means the player is not ready; debugInfo holds the reason text.
		/// </summary>
		bool CheckPlayerState(out string debugInfo);
	}
	
	/// <summary>
	/// The main MediaPlayer interface
	/// </summary>
	public interface IMediaPlayer : IMediaPlayerSimple, ISupportInitialize
	{ 
		#region Events
		
		#region prefix OnChanging-OnChanged
		event EventHandler<VolumeCancelEventArgs> VolumeChanging;
		event EventHandler VolumeChanged;

		event EventHandler<PositionCancelEventArgs> NewPositionSetting;
		event EventHandler NewPositionSetted;
		
		event EventHandler IsAsynchronousChanged;
		event EventHandler IsAutostartChanged;
		
		/// <summary>
		/// Генерируется до смены состояния play - pause  
		/// Event will be generated before 
		/// PlayState status will be changed 
		/// </summary>
		/// <see cref="MediaPlayer.IMediaPlayerSimple.PlayState"/>
		event EventHandler<PlayStateCancelEventArgs> PlayStateChanging;
		
		/// <summary>
		/// Event will be generated after 
		/// PlayState status will be changed 
		/// </summary>
		/// <see cref="MediaPlayer.IMediaPlayerSimple.PlayState"/>
		event EventHandler PlayStateChanged;
		
		
		/// <summary>
		/// Event will be generated before 
		/// OpenState status will be changed
		/// </summary>
		/// <see cref="MediaPlayer.IMediaPlayerSimple.OpenState"/>
		event EventHandler<OpenStateCancelEventArgs> OpenStateChanging;
		
		event EventHandler OpenStateChanged;

		/// <summary>
		/// Event will be generated before 
		/// MediaItem status will be changed
		/// </summary>
		/// <see cref="MediaPlayer.IMediaPlayerSimple.MediaItem"/>
		event EventHandler<MediaItemChangeEventArgs> MediaItemChanging;
		
		/// <summary>
		/// Event will be generated after 
		/// MediaItem status will be changed
		/// </summary>
		/// <see cref="MediaPlayer.IMediaPlayerSimple.MediaItem"/>
		event EventHandler MediaItemChanged;
		
		/// <summary>
		/// Yevent will be generated 
		/// when info about duration of opened media item was received
		/// </summary>
		/// <see cref="MediaPlayer.IMediaPlayerSimple.OpenState"/>
		event EventHandler<InfoReceivedEventArgs> InfoReceived;

		/// <summary>
		/// Event will be generated after 
		/// Position status of the player will be changed
		/// </summary>
		/// <see cref="MediaPlayer.IMediaPlayerSimple.Position"/>
		event EventHandler<PositionChangedArgs> PositionChanged;
		
		#endregion prefix OnChanging-OnChanged

		#region Uncategorized events

		/// <summary>
		/// Event will be generated after 
		/// ContentType status of the player will be changed
		/// </summary>
		/// <see cref="MediaPlayer.IMediaPlayerSimple.ContentType"/>
		event EventHandler ContentTypeChanged;
		
		
		#region --- Events for Play/Pause/Complete/Close ---

		/// <summary>
		/// Will be generated when playback completed
		/// </summary>
		event EventHandler CompletePlayBack;

		/// <summary>
		/// Will be generated when File Closed
		/// Here user can warn user about close
		/// User can continue playback or save it status
		/// </summary>
		event EventHandler PlayedFileClose;
		#endregion End Events for Play/Pause/Complete/Close
		#endregion
		#endregion
	}
}
