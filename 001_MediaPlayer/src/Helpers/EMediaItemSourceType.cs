namespace MediaPlayer.Helpers
{
	/// <summary>
	/// Tells where media comes from; Undefined is 1024 so new real sources can take the low
	/// numbers.
	/// </summary>
	public enum EMediaItemSourceType
	{
		/// <summary>
		/// Use LocalFixed for hard disk source
		/// </summary>
		LocalFixed = 0,

		/// <summary>
		/// Use LocalRemovable for removable source (CD/DVD/e.t.c)
		/// </summary>
		LocalRemovable = 1,

		/// <summary>
		/// Use Network for netowork source
		/// </summary>
		Network = 2,


		/// <summary>
		/// Неопределенный тип
		/// </summary>
		Undefined = 1024
	}
}
