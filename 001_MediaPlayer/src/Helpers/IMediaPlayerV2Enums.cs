namespace MediaPlayer.Helpers
{
    /// <summary>
    /// Enumeration is defined current state of MediaPlayer
    /// Play, Pause, Stoped (complete)
    /// </summary>
    public enum EPlayState
	{

        /// <summary>
        /// Проигрыватель остановлен. Отмотать позицию в начало - эквивалент("ручного") стопа.
        /// Stoped - play completed. The player has files but the file ended up or played to completion, but it has not been closed
		/// </summary>
        Stopped,

		/// <summary>
        /// Воспроизведение
        /// Playing - current file is playing. Request FileOpen/Pause/Complete of file events
		/// </summary>
        Playing,

		/// <summary>
        /// Воспроизведение приостановлено.
         /// Paused - play paused. the player has file(s) and the file has not been stopped or completed 
		/// </summary>
        Paused,

        /// <summary>
        /// Неопределено
        /// Undefined - internal value
        /// </summary>
        Undefined = 1024
	}
	
	/// <summary>
    ///  Enumeration is defined a more detailed than EPlayState state of MediaPlayer
    /// Play, Pause, Stoped(complete), Fast(Quick Play), Reverse, Waiting, Loaded
    /// </summary>
	public enum EPlayStateExt
	{
        /// <summary>
        /// Проигрыватель остановлен. Отмотать позицию в начало -эквивалент ("ручного") стопа.
        /// Stoped - play completed. The player has files but the file ended up or played to completion, but it has not been closed
        /// </summary>
        Stopped,

        /// <summary>
        /// Воспроизведение
        /// Playing - current file is playing. Request FileOpen/Pause/Complete of file events
        /// </summary>
        Playing,

        /// <summary>
        /// Воспроизведение
        /// Paused - play paused. the player has file(s) and the file has not been stopped or completed 
        /// </summary>
        Paused,
		
		/// <summary>
		/// Сканирование Вперед
		/// ScanForward - The user is scanning forward in the current file. The player has file(s) and the file has not been stopped or completed 
		/// </summary>
		ScanForward,
		
		/// <summary>
		/// Сканирование Назад
		/// ScanReverse - The user is scanning backward in the current file. The player has file(s) and the file has not been stopped or completed 
		/// </summary>
		ScanReverse,
		
		/// <summary>
		/// Buffering - The buffer has gone dry causing playback to pause. Playback will resume when the buffer has some data so it can start playing again
		/// </summary>
		Buffering,
		
		/// <summary>
		/// Waiting. The buffer is waiting for the stream to become ready before it can fill up the buffer all the way
		/// </summary>
		Waiting,

        /// <summary>
        /// Неопределено
        /// Undefined - internal value
        /// </summary>
        Undefined = 1024
	}
	
	/// <summary>
    /// Enumeration is defined Open state of MediaItem
    /// Empty, opened, error open, not supported file
	/// </summary>
	public enum EOpenState
	{

        /// <summary>
        /// Закрыт
        /// Close - default - close - не читается ничего
        /// </summary>
        Empty,

        /// <summary>
        /// Открытие файла
        /// Opening the file. An open is in progress - The player has yet to determine a result for an open request.
        /// </summary>
        Opening,

		/// <summary>
        /// Открыт - валидный медиафайл / валидная цель(файл/сервер/веб-сайт/плейлист) 
        /// Open the file / valid target (file / server / website / playlist)
		/// The file has been opened or started acquisition from a capture source
		/// </summary>
        Open,

		/// <summary>
        /// Закрыт - ошибка
		/// Open failed - The open failed. This can happen if the caller requested a file or target that doesn't exist, could not parse or understand the contents, or there is no appropriate capture device available
		/// </summary>
        Error,

        /// <summary>
        /// Не поддерживается невалидный файл / цель
        /// File not supported / invalid target
		/// </summary>
        NotSupported,

        /// <summary>
        /// Неопределено
        /// Undefined - internal value
        /// </summary>
        Undefined = 1024
	}

    /// <summary>
    /// Enumeration is defined a audio type MediaItem
    /// </summary>
    public enum EAudionType
	{
		/// <summary>
		/// Values start at 1 and are not flags; 3 is Midi, not Mp3 combined with Wav.
		/// </summary>
		Mp3     = 0x1,
		Wav     = 0x2,
		Midi    = 0x3,
		Wma     = 0x4
	}
	
	/// <summary>
	/// Type of player events: Open, Pause, Complete, Close File
	/// </summary>
	public enum ERequestType
	{
		/// <summary>
		/// Occured after OpenPlayer method calling 
		/// (open Play list, load file from DVD/CD, load file from hard disk)
		/// </summary>
		OpenFile,
		
		/// <summary>
		/// Occured after ClosePlayer method calling
		/// or if user select another file for playback
		/// </summary>        
		CloseFile,
		
		/// <summary>
		/// Occured after PausePlayer method calling
		/// </summary>        
		Pause
	}

}
