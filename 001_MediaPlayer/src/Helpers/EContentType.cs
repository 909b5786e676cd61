using System;

namespace MediaPlayer.Helpers
{
	/// <summary>
	/// Тип контента медиафайла
	/// </summary>
	[Flags]
	public enum EContentType
	{
		/// <summary>
		/// none
		/// </summary>
		None = 0,				

		/// <summary>
		/// obj	contains audio stream(s)
		/// </summary>
		Audio = 1,              

		/// <summary>
		/// obj	contains video stream(s)
		/// </summary>
		Video = 1 << 1,              

		/// <summary>
		/// obj other types of streams
		/// </summary>
		Other = 1 << 2,              

		/// <summary>
		/// Objct has not been check  - should rely on other methods, ufi, fileextension list, etc.   
		/// </summary>
		NotSupported = 1 << 3,			
		
		/// <summary>
		/// не определен
		/// </summary>
		Undefined = 1 << 10
	}
}
