namespace NewUIControls
{
	/// <summary>
	/// Class incapsulates all environment constant and some static environment helpers.
	/// </summary>
	public static class UIEnvironment
	{
		/// <summary>
		/// Starts in design mode. Only SetRunningMode clears it, and nothing here sets it back.
		/// </summary>
		private static bool _designMode = true;
		/// <summary>
		/// Dimming is off until AllowDim is called.
		/// </summary>
		private static bool _isAllowDim = false;

		public static bool DesignMode
		{
			get { return _designMode; }
		}

		public static bool IsAllowDim
		{
			get { return _isAllowDim; }
		}

		/// <summary>
		/// sets running to instruct that it's allowed to perform all main tasks
		/// </summary>
		public static void SetRunningMode()
		{
			_designMode = false;
		}

		public static void AllowDim()
		{
			_isAllowDim = true;
		}

		public static void DisableDim()
		{
			_isAllowDim = false;
		}
	}
}
